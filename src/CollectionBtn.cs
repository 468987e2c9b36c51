/*
 * One thumbnail button in the collection chooser grid. It keeps its own outline and hover-glow
 * tweens, and on a valid click it reports its btn_index to CollectionChooser.selectCollection. The
 * button also records its anchored position, which the chooser uses to place the selection arrow.
 * The chosen flag is shared state: the button sets it on click, and the chooser clears it on every
 * other button.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectionBtn : MonoBehaviour
{
    /// <summary>
    /// selectCollection treats this value as a position in the chooser's button and
    /// loaded-collection arrays, so it has to match this button's order under the holder.
    /// </summary>
    public int btn_index;
    /// <summary>
    /// Holds the collection's global _index, set by setUpCollectionThumbnails; it is distinct from
    /// btn_index once the settings hide some collections.
    /// </summary>
    public int collection_index;
    [HideInInspector]
    public bool chosen;
    [SerializeField]
    private CollectionChooser chooser_script;
    [HideInInspector]
    public Vector2 rect_position;
    private GameObject this_obj;
    [SerializeField]
    private GameObject outline;
    [SerializeField]
    private GameObject hover_glow;
    [SerializeField]
    private Image thumbnail;

    void Awake()
    {
        // Read once in Awake; the chooser places its arrow 50 units below this point, so moving
        // the button later leaves the arrow at the old spot.
        rect_position = transform.GetComponent<RectTransform>().anchoredPosition;
        this_obj = this.gameObject;
        // 0.85 is the resting "not active" outline size; showActiveState grows it to 1 and shrinks
        // it back.
        outline.transform.localScale = new Vector3(0.85f,0.85f,1f);
    }

    public void setThumbnail(Sprite thumb) {
        thumbnail.sprite = thumb;
    }

    public void showHoverState(bool on) {
        if(on) {
            // The start scale is set before each tween so every toggle replays the whole 0.15s
            // grow or shrink, and cancel stops a half-finished opposite tween from fighting the
            // new one.
            hover_glow.transform.localScale = new Vector3(0.85f,0.85f,1f);
            LeanTween.cancel(hover_glow);
            LeanTween.scale(hover_glow,new Vector3(1f,1f,1f),0.15f).setEaseOutQuart();
        } else if(!on) {
            hover_glow.transform.localScale = new Vector3(1f,1f,1f);
            LeanTween.cancel(hover_glow);
            LeanTween.scale(hover_glow,new Vector3(0.85f,0.85f,1f),0.15f).setEaseOutQuart();
        }
    }

    public void clickCollectionBtn() {
        // A click is ignored when this button is already chosen, when the chooser is still
        // animating a previous selection (ready_for_click false), or when the window is not fully
        // open, which includes the opening and closing animations.
        if(chosen || !chooser_script.ready_for_click || chooser_script.window_state != CollectionChooser.window_states.open) {
            return;
        }

        // chosen is set before selectCollection runs, so the chooser skips its own
        // showActiveState(true) for this button and the call just below does it instead.
        chosen = true;
        chooser_script.selectCollection(btn_index);
        showActiveState(true);
    }

    public void showActiveState(bool show) {
        if(show) {
            LeanTween.cancel(outline);
            LeanTween.scale(outline,new Vector3(1f,1f,1f),0.1f).setEaseOutQuart();
        } else if(!show) {
            LeanTween.cancel(outline);
            LeanTween.scale(outline,new Vector3(0.85f,0.85f,1f),0.1f).setEaseOutQuart();
        }
    }
}
