/*
 * Runs the pop-up window for choosing a track collection on the level-select screen. On start it
 * builds a filtered list of the loaded collections and binds one thumbnail button to each; the
 * window then moves closed -> open -> closing -> closed, and input is accepted only while it is
 * open. Clicks, the mouse wheel and the arrow keys all go through selectCollection, which updates
 * the background, the carousel of covers, the arrow and the metadata. It clears ready_for_click
 * during its animations and sets it again when the last tween finishes. Closing either discards
 * the choice or writes it to GlobalVariables and the save data, then tells LevelSelectController.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CollectionChooser : MonoBehaviour
{
    [Header("Scene Refs")]
    [SerializeField]
    private Image btn_levelselect_collectionsprite;
    [SerializeField]
    private LevelSelectController script_levelselect;
    [SerializeField]
    private Text txt_collection_tooltip_name;
    [SerializeField]
    private GameObject txt_collection_tooltip;
    [SerializeField]
	private StringLocalizer string_localizer;

    [Header("Internal Refs")]
    [SerializeField]
    private GameObject ui_collectionswindow;
    [SerializeField]
    private GameObject btn_ok;
    [SerializeField]
	private CanvasGroup ui_collection_bgblocker;
    public RectTransform arrow;
    [SerializeField]
    private Transform collection_btns_holder;
    /// <summary>
    /// Filled in Start from the holder's children in child order; index i is paired with
    /// all_collections[i] by setUpCollectionThumbnails.
    /// </summary>
    private CollectionBtn[] all_collection_btns;
    /// <summary>
    /// Index 0 shows the current collection's art; index 1 is a temporary copy of the previous art
    /// that collapses away during a manual selection.
    /// </summary>
    public Image[] bg_images;
    [SerializeField]
    private GameObject[] all_visualizer_albums;
    [SerializeField]
    private Image[] all_visualizer_uiimages;
    public GameObject all_covers;
    public GameObject obj_metadata;
    public GameObject obj_thumbnail;
    [SerializeField]
    private GameObject scanlines;
    [SerializeField]
    private GameObject noise;
    private RectTransform noise_rect;
    private Vector2 noise_pos;

    private int chosen_index = -1; //Not the same as the collection index! This is its position in the array of LOADED collections, which is generated on game startup.

    [Header("Refs-Bottom")]
    [SerializeField]
    private GameObject all_metadata;
    [SerializeField]
    private Text txt_collection_name;
    [SerializeField]
    private Text txt_collection_desc;
    [SerializeField]
    private Text txt_collection_meta;
    [SerializeField]
    private Image selected_collection_art;
	/// <summary>
	/// Localized labels for the metadata line, fetched once in Start when either one is still
	/// empty.
	/// </summary>
	private string string_tracks = string.Empty;
	private string string_runtime = string.Empty;

	[HideInInspector]
    public bool ready_for_click = true;
    /// <summary>
    /// Only the open state accepts input; opening and closing are both guarded on this value, so a
    /// second open or close during a transition is ignored.
    /// </summary>
    public window_states window_state;
    public enum window_states {
        open,
        closing,
        closed
    };

    /// <summary>
    /// The visible subset of GlobalVariables.all_track_collections, in the same order; chosen_index
    /// and button indices refer to positions in this list.
    /// </summary>
    private List<TrackCollection> all_collections = new List<TrackCollection>();

    void Start()
    {
        // With collections disabled the window, the blocker and the tooltip are hidden, and the
        // method returns before any list or button is built.
        if(GlobalVariables.localsettings.collections_disable) {
            window_state = window_states.closed;
            ui_collectionswindow.SetActive(false);
            ui_collection_bgblocker.gameObject.SetActive(false);
            txt_collection_tooltip.SetActive(false);
            return;
        }

        refreshCollectionList();
        noise_rect = noise.GetComponent<RectTransform>();

        //Build list of all the buttons
        all_collection_btns = new CollectionBtn[(collection_btns_holder.childCount-1)];
        for(int i=0;i<(collection_btns_holder.childCount-1);i++) {
            all_collection_btns[i] = collection_btns_holder.GetChild(i).GetComponent<CollectionBtn>();
            all_collection_btns[i].gameObject.SetActive(false);
        }

        initCollectionSelector();

        if(txt_collection_tooltip_name != null) {
            txt_collection_tooltip_name.text = GlobalVariables.all_track_collections[GlobalVariables.chosen_collection_index]._name;
        }
		
		if(string_tracks == string.Empty || string_runtime == string.Empty) {
			string_tracks = string_localizer.getLocalizedText("collections_numtracks");
			string_runtime = string_localizer.getLocalizedText("collections_runtime");
		}

        window_state = window_states.closed;
        ui_collectionswindow.SetActive(false);
        ui_collection_bgblocker.gameObject.SetActive(false);
    }

    public void refreshCollectionList() {
        all_collections.Clear();
        foreach(TrackCollection c in GlobalVariables.all_track_collections) {
            // Each hide setting removes one built-in collection by its unique id, and the
            // remaining collections keep their global order; this is why positions here can differ
            // from _index.
            if(GlobalVariables.localsettings.collections_hide_allcollections && c._unique_id == "all") { continue; }
            if(GlobalVariables.localsettings.collections_hide_tootmakercollection && c._unique_id == "tootmaker") { continue; }
            if(GlobalVariables.localsettings.collections_hide_favoritescollection && c._unique_id == "favorites") { continue; }
            all_collections.Add(c);
        }
    }

    /// <summary>
    /// Swaps in the object that the global list now holds for collection_id, at the same position,
    /// so a collection reloaded elsewhere shows its new contents without changing the indices. It
    /// returns silently when the id is missing from either list, for example when that collection
    /// is hidden by the settings.
    /// </summary>
    public void refreshCollection(string collection_id) {
        //Find this collection in the full list
        int collindex = -1;
        for(int i=0;i<GlobalVariables.all_track_collections.Count;i++) {
            if(GlobalVariables.all_track_collections[i]._unique_id == collection_id) {
                collindex = i;
                break;
            }
        }
        if(collindex == -1) { return; }

        //Find this collection in the game instance's array
        int mostrecentindex = -1;
        for(int i=0;i<all_collections.Count;i++) {
            if(all_collections[i]._unique_id == collection_id) {
                mostrecentindex = i;
                break;
            }
        }
        if(mostrecentindex == -1) { return; }

        all_collections.RemoveAt(mostrecentindex);
        all_collections.Insert(mostrecentindex,GlobalVariables.all_track_collections[collindex]);
    }

    void Update()
    {
        // Input is read only while the window is fully open, not during the opening or closing
        // tweens.
        if(window_state != window_states.open) {
            return;
        }
        //Scroll through collectinos with mouse wheel
        if(Input.mouseScrollDelta.y > 0.65f) {
            scrollCollection(-1);
        } else if(Input.mouseScrollDelta.y < -0.65f) {
            scrollCollection(1);
        }

        //Keyboard handling
        //Close window
        if(Input.GetKeyDown(KeyCode.Escape)) {
            closeCollectionsWindow(true);
            return;
        }

        if(Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.DownArrow)) {
            scrollCollection(1);
            return;
        }

        if(Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.UpArrow)) {
            scrollCollection(-1);
            return;
        }

        // Enter confirms only when the current collection has at least one track, which matches
        // selectCollection hiding the OK button for empty collections.
        if((Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)) && all_collections[chosen_index].all_tracks.Count > 0) {
            closeCollectionsWindow(false);
            return;
        }
    }

    /// <summary>
    /// Converts the global chosen collection index (an _index) into its position in all_collections
    /// by a linear search.
    /// </summary>
    private void setIndexToChosenCollection() {
        chosen_index = -1;
        for(int i=0;i<all_collections.Count;i++) {
            if(all_collections[i]._index == GlobalVariables.chosen_collection_index) {
                chosen_index = i;
                break;
            }
        }

        //This should NEVER happen
        if(chosen_index == -1) {
            // Falls back to the first loaded collection, for example when the saved choice is a
            // collection the current settings hide.
            chosen_index = 0;
        }
    }

    public void openCollectionsWindow() {
        // Returns unless the window is fully closed, so repeated clicks during the open or close
        // animation have no effect.
        if(window_state != window_states.closed) { return; }
        
        //Favorites collection must be manually reloaded from disk before opening window (in case it was changed in another scene, e.g. in the post-track menu)
        if(!GlobalVariables.localsettings.collections_hide_favoritescollection) {
            GlobalVariables.track_collection_loader.buildFavoritesCollection(true);
            refreshCollection("favorites");
        }

        if(!GlobalVariables.localsave.has_interacted_with_collection_chooser) {
            GlobalVariables.localsave.has_interacted_with_collection_chooser = true;
        }
        
        script_levelselect.openedCollectionsWindow(true);

        //Open window
        ui_collectionswindow.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-2000f,0f,0f);
        ui_collectionswindow.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        ui_collectionswindow.SetActive(true);

        //Bg blocker
        ui_collection_bgblocker.alpha = 0f;
        ui_collection_bgblocker.gameObject.SetActive(true);

        // Forces a non-manual select, so the metadata, arrow and background are placed instantly
        // and ready_for_click is not touched.
        setIndexToChosenCollection(); //Get the number we're after here before calling selectCollection
        selectCollection(chosen_index,false,0,true);

        // Album 0 is skipped because doCoverAnim drives its scale. Each other album bounces
        // between 0.97 and 1 with a delay of (i-1)*0.1s, for example album 3 starts 0.2s after
        // album 1, so the bounces ripple.
        for(int i=0;i<all_visualizer_albums.Length;i++) {
            if(i == 0) {
                continue;
            } else {
                //Setup idle imaage bounce
                LeanTween.cancel(all_visualizer_albums[i].gameObject);
                all_visualizer_albums[i].transform.localScale = new Vector3(0.97f,0.97f,1f);
                LeanTween.scale(all_visualizer_albums[i],new Vector3(1f,1f,1f),0.4f).setDelay((i-1)*0.1f).setEaseInOutQuad().setLoopPingPong();
            }
        }

        LeanTween.moveLocalX(ui_collectionswindow,0f,0.2f).setEaseOutQuint();
        // The window only becomes interactive when the 0.2s blocker fade completes; until then
        // both Update and the buttons ignore input.
        LeanTween.alphaCanvas(ui_collection_bgblocker,1f,0.2f).setEaseInOutQuad().setOnComplete(()=> {
            window_state = window_states.open;
            ready_for_click = true;
        });
    }

    public void closeCollectionsWindow(bool canceled) {
        if(window_state != window_states.open) { return; }
        // Set at once so that Update and the buttons stop accepting input while the exit tween
        // plays; hideWindow later sets it to closed.
        window_state = window_states.closing;

        // Cancel path: the global choice is left as it was, and the window tilts 15 degrees and
        // drops off the bottom (-1080) as the blocker fades.
        if(canceled) {
            script_levelselect.doSfx(script_levelselect.sfx_slidedown);
            script_levelselect.openedCollectionsWindow(false);
            chosen_index = GlobalVariables.chosen_collection_index;

            LeanTween.cancel(ui_collectionswindow);
            LeanTween.rotateZ(ui_collectionswindow,15f,0.19f).setEaseInQuart();
            LeanTween.moveLocalY(ui_collectionswindow,-1080f,0.19f).setEaseInQuart();
            LeanTween.alphaCanvas(ui_collection_bgblocker,0f,0.2f).setEaseInOutQuad().setOnComplete(()=> {
                hideWindow();
            });
            return;
        }

        if(!canceled) {
            script_levelselect.doSfx(script_levelselect.sfx_slideup);
            script_levelselect.openedCollectionsWindow(false);
            bool changed_collection = false;
            //set the collection index!
            int clicked_collection_index = all_collections[chosen_index]._index;
            GlobalVariables.localsave.chosen_collection = all_collections[chosen_index]._unique_id;

            if(clicked_collection_index != GlobalVariables.chosen_collection_index) {
                GlobalVariables.chosen_collection_index = clicked_collection_index;
                changed_collection = true;
            }
            
            // LevelSelectController is asked to load a new collection only when the global index
            // actually changed, so confirming the current collection causes no re-sort.
            if(changed_collection) {
                script_levelselect.selectNewCollection(skip_sort: false); //Global::If we changed collections, no matter how else we change collections (i.e. shuffling), they'll get re-sorted regardless of settings
            }

            if(txt_collection_tooltip_name != null) {
                txt_collection_tooltip_name.text = GlobalVariables.all_track_collections[GlobalVariables.chosen_collection_index]._name;
            }

            LeanTween.cancel(ui_collectionswindow);
            // The confirm path exits to the right at x=2000, while the cancel path falls downward.
            LeanTween.moveLocalX(ui_collectionswindow,2000f,0.2f).setEaseInQuart();
            LeanTween.alphaCanvas(ui_collection_bgblocker,0f,0.22f).setEaseInOutQuad().setOnComplete(()=> {
                hideWindow();
            });
        }
    }

    /// <summary>
    /// Called from both close tweens once the fade ends; this is the only place where the state
    /// returns to closed, which makes the window openable again.
    /// </summary>
    private void hideWindow() {
        window_state = window_states.closed;
        ui_collection_bgblocker.gameObject.SetActive(false);
        ui_collectionswindow.gameObject.SetActive(false);
    }

    /// <summary>
    /// Binds button i to all_collections[i] in order, for example with three visible collections
    /// buttons 0 to 2 are shown and the rest stay hidden. Every button is first deactivated so
    /// buttons left over from an earlier, longer list do not remain visible.
    /// </summary>
    public void setUpCollectionThumbnails() {
        int i = 0;
        foreach(CollectionBtn c in all_collection_btns) {
            //Set all to inactive to reset the i number
            c.gameObject.SetActive(false);
        }
        foreach(TrackCollection c in all_collections) {
            all_collection_btns[i].collection_index = c._index; //used to get cover art thumbnail
            all_collection_btns[i].gameObject.SetActive(true);
            all_collection_btns[i].setThumbnail(c._art);
            i += 1;
        }
    }

    public void initCollectionSelector() {

        setUpCollectionThumbnails();

        // With reduced flashing on, the scanlines and noise are switched off and none of the
        // looping effect tweens are started.
        if(GlobalVariables.localsettings != null && GlobalVariables.localsettings.acc_reduceflashing) {
            scanlines.SetActive(false);
            noise.SetActive(false);
        } else {
            //Setup Scanlines
            LeanTween.rotateZ(bg_images[0].gameObject,15f,4f).setEaseInOutQuad().setLoopPingPong();

            // The scanlines move to y=4.5 every 0.1s and snap back on each loop (clamp), which
            // gives a continuous crawl.
            LeanTween.moveLocalY(scanlines,4.5f,0.1f).setEaseLinear().setLoopClamp();
            
            //Setup noise
            LeanTween.value(0f,1f,0.1f).setLoopClamp().setEaseLinear().setOnCompleteOnRepeat(true).setOnComplete(()=> {
                noise_rect.anchoredPosition = new Vector2(Random.Range(-55,55),Random.Range(-98,260));
            });
        }
        
        setIndexToChosenCollection();
        selectCollection(chosen_index,false);
    }

    /// <summary>
    /// Moves to the collection before or after the current one, wrapping at both ends. Its own
    /// doCoverAnim runs after the one inside selectCollection and, because doCoverAnim cancels and
    /// restarts, its direction is the one shown; at a wrap such as the last item -&gt; 0, the index
    /// comparison inside selectCollection would pick the opposite way.
    /// </summary>
    public void scrollCollection(int scroll_increment) {
        // Ignored while a previous manual selection is still animating.
        if(!ready_for_click) { return; }
        int new_index = scrollIndex(chosen_index,scroll_increment);
        selectCollection(new_index,true,0,true);

        //Do cover animation
        if(scroll_increment < 0) {
            doCoverAnim(-1);
        } else {
            doCoverAnim(1);
        }
    }

    /// <summary>
    /// Steps one place at a time so any distance wraps correctly. Example with 5 collections: start
    /// 0, increment -2 -&gt; step 1 gives -1 and wraps to 4, step 2 gives 3, so it returns 3. An
    /// increment of 0 returns the start unchanged.
    /// </summary>
    private int scrollIndex(int starting_value,int scroll_increment) {
        int array_length = all_collections.Count;
        int final_index = starting_value;
        int scroll_direction = 1;
        if(scroll_increment < 0) {
            scroll_direction = -1;
        }
        for(int i=0;i<Mathf.Abs(scroll_increment);i++) {
            final_index = final_index + scroll_direction;
            if(final_index < 0) {
                final_index = array_length - 1;
            } else if(final_index >= array_length) {
                final_index = 0;
            }
        }

        return final_index;

    }

    //this is called directly by the Collection Buttons
    public void selectCollection(int clicked_button_index,bool manually_clicked_by_user = true,int cover_anim_direction = 0,bool force_select = false) {
        //Already selected
        if(!force_select) {
            if(clicked_button_index == chosen_index) { return; }
            if(!ready_for_click) { return; }
        }
        
        if(manually_clicked_by_user) {
            ready_for_click = false;
        }

        //Animate BG fancily!
        if(manually_clicked_by_user) {
            //setup static noise image, then animate it down
            bg_images[1].gameObject.SetActive(true);
            // The old art is copied onto the overlay, which then collapses vertically in 0.19s
            // while the base image shows the new art squashed from 2x height back to 1x, so the
            // old cover appears to fold away.
            bg_images[1].sprite = bg_images[0].sprite;
            bg_images[1].transform.localScale = new Vector3(1f,1f,1f);
            LeanTween.scaleY(bg_images[1].gameObject,0.0001f,0.19f).setEaseInOutQuad().setOnComplete(()=> {
                bg_images[1].gameObject.SetActive(false);
            });

            bg_images[0].sprite = all_collections[clicked_button_index]._art;
            bg_images[0].transform.localScale = new Vector3(1f,2f,1f);
            LeanTween.scaleY(bg_images[0].gameObject,1f,0.19f).setEaseInOutQuad();
        } else { //If it's done automatically by the scene, we don't need the fanciness
            bg_images[1].gameObject.SetActive(false);
            bg_images[0].gameObject.SetActive(true);
            bg_images[0].sprite = all_collections[clicked_button_index]._art;
            bg_images[0].transform.localScale = new Vector3(1f,1f,1f);
        }

        //Scene setup: by setting these directly, the slide-out animation isn't used
        if(!manually_clicked_by_user) {
            // For scene-driven selects the metadata is written at once; manual selects write it in
            // the thumbnail tween callback, while it is off screen.
            setCollectionMetadata(clicked_button_index);
        }

        //Do cover animation
        if(manually_clicked_by_user && cover_anim_direction == 0) {
            // Direction is chosen by comparing raw indices: a higher index slides the covers from
            // the right and a lower one from the left. Both directions play the same scroll sound.
            if(clicked_button_index > chosen_index) {
                doCoverAnim(1);
                script_levelselect.doSfx(script_levelselect.sfx_collection_scroll[0]);
            } else {
                doCoverAnim(-1);
                script_levelselect.doSfx(script_levelselect.sfx_collection_scroll[0]);
            }
        }

        //Only can select a collection with 1 or more tracks
        if(all_collections[clicked_button_index].all_tracks.Count == 0) {
            btn_ok.gameObject.SetActive(false);
        } else {
            if(!btn_ok.gameObject.activeSelf && all_collections[clicked_button_index].all_tracks.Count > 0) {
                btn_ok.gameObject.SetActive(true);
                btn_ok.transform.localScale = new Vector3(1f,0.001f,1f);
                LeanTween.scaleY(btn_ok,1f,0.13f).setEaseOutBack();
            }
        }

        // Updated only after the direction comparison above, which needs the previous value.
        chosen_index = clicked_button_index;

        all_visualizer_uiimages[0].sprite = all_collections[chosen_index]._art;
        // scrollIndex wraps around, so with fewer than seven collections some slots repeat; for
        // example with 2 collections, slots 1 and 3 both show the other collection and slot 2
        // shows the current one again.
        all_visualizer_uiimages[1].sprite = all_collections[scrollIndex(chosen_index,1)]._art;
        all_visualizer_uiimages[2].sprite = all_collections[scrollIndex(chosen_index,2)]._art;
        all_visualizer_uiimages[3].sprite = all_collections[scrollIndex(chosen_index,3)]._art;
        all_visualizer_uiimages[4].sprite = all_collections[scrollIndex(chosen_index,-1)]._art;
        all_visualizer_uiimages[5].sprite = all_collections[scrollIndex(chosen_index,-2)]._art;
        all_visualizer_uiimages[6].sprite = all_collections[scrollIndex(chosen_index,-3)]._art;

        //Setup thumbnail buttons:
        //deactivate all who arent chosen
        foreach(CollectionBtn c in all_collection_btns) {
            // Every other button loses its outline and its chosen flag. The target button grows
            // its outline only when it is not already chosen; a button that was clicked set chosen
            // itself and animates its own outline.
            if(c.btn_index != clicked_button_index) {
                c.showActiveState(false);
                c.chosen = false;
            }
        }
        if(!all_collection_btns[clicked_button_index].chosen) {
            all_collection_btns[clicked_button_index].showActiveState(true);
        }

        //Setup Arrow selector
        CollectionBtn selectedbtn = all_collection_btns[clicked_button_index];
        // The arrow goes 50 units below the button's anchored position as recorded in
        // CollectionBtn.Awake; it tweens for manual selects and snaps into place otherwise.
        Vector3 final_arrow_position = new Vector3(selectedbtn.rect_position.x,selectedbtn.rect_position.y-50f,0f);
        if(manually_clicked_by_user) {
            LeanTween.cancel(arrow.gameObject);
            LeanTween.moveLocal(arrow.gameObject,final_arrow_position,0.15f).setEaseOutQuart();
        } else {
            arrow.localPosition = final_arrow_position;
        }


        //Do Metadata animation
        if(manually_clicked_by_user) {
            LeanTween.cancel(all_metadata);
            // The metadata block drops to -130, jumps to y=130 out of view, then slides down to 0,
            // so it seems to leave downward and come back in from above in about 0.16s.
            LeanTween.moveLocalY(all_metadata,-130f,0.08f).setEaseOutQuad().setOnComplete(()=> {
                //Set pos
                all_metadata.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(165f,130);
                LeanTween.moveLocalY(all_metadata,0f,0.08f).setEaseOutQuad();
            });

            //move thumbnail (paper)!
            LeanTween.cancel(obj_thumbnail);
            // The thumbnail follows the same drop-and-return, and the text is swapped while it is
            // hidden. ready_for_click is set again only when the return slide ends, about 0.18s
            // after the start.
            LeanTween.moveLocalY(obj_thumbnail,-140,0.08f).setEaseOutQuad().setOnComplete(()=> {
                setCollectionMetadata(clicked_button_index);
                obj_thumbnail.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(80f,140);
                LeanTween.moveLocalY(obj_thumbnail,0f,0.1f).setEaseOutQuad().setOnComplete(()=> {
                    ready_for_click = true;
                });
            });
        }
    }

    /// <summary>
    /// The description row is hidden when the text is null or empty. The meta line reads like
    /// "&lt;tracks label&gt;: 12  /  &lt;runtime label&gt;: &lt;formatted runtime&gt;", and the
    /// slash is wrapped in a translucent white rich-text colour tag.
    /// </summary>
    private void setCollectionMetadata(int collection_index) {
        txt_collection_name.text = all_collections[collection_index]._name;
        if(all_collections[collection_index]._description != null && all_collections[collection_index]._description != "" && all_collections[collection_index]._description != string.Empty) {
            txt_collection_desc.gameObject.SetActive(true);
            txt_collection_desc.text = all_collections[collection_index]._description;
        } else {
            txt_collection_desc.text = string.Empty;
            txt_collection_desc.gameObject.SetActive(false);
        }
        txt_collection_meta.text = string_tracks+": "+all_collections[collection_index]._trackcount+"<color=#FFFFFF44>  /  </color>"+string_runtime+": "+GlobalVariables.getHoursMinutes(all_collections[collection_index]._runtime);
        selected_collection_art.sprite = all_collections[collection_index]._art;
    }

    /// <summary>
    /// The covers jump 400 units to the side given by direction (+1 is right, -1 is left) and ease
    /// back to centre in 0.2s, while the centre album pops from 0.7x to full size; cancel restarts
    /// the tween cleanly on rapid scrolls.
    /// </summary>
    private void doCoverAnim(int direction = 1) {
        LeanTween.cancel(all_covers);

        all_covers.transform.localPosition = new Vector3(400f * direction,0f,0f);
        LeanTween.moveLocalX(all_covers,0f,0.2f).setEaseOutQuad();

        all_visualizer_albums[0].transform.localScale = new Vector3(0.7f,0.7f,1f);
        LeanTween.scale(all_visualizer_albums[0],new Vector3(1f,1f,1f),0.2f).setEaseOutQuad();
    }
}
