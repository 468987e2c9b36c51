/*
 * Drives a three-slot save-select screen. Start caches each slot card's child objects by fixed
 * child indexes, starts the looping background tweens and fades in, then loads slots 0 to 2 with
 * SaverLoader.tempLoad; a null result marks an empty slot. initializeData fills each card from
 * those loads. Clicking a filled slot loads it at once, and clicking an empty slot opens a yes/no
 * popup whose popup_mode sends the confirm press to either creating or deleting a save. Both paths
 * end in doEndingAnim, which sets clickedasave to lock further input, and schedules loadNextScene
 * after loadtime seconds.
 */
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System.Linq;
using UnityEngine.Localization.Components;

public class SaveSlotController : MonoBehaviour
{
    public UnityEngine.GameObject sfxobj;
    /// <summary>
    /// Filled from every AudioSource on sfxobj, in component order; sfx() plays an entry by index,
    /// so that order must match the indexes used here (0 to 6).
    /// </summary>
    private UnityEngine.AudioSource[] allsfx;

    public UnityEngine.GameObject bgwaves;
    public UnityEngine.GameObject titletext;
    public UnityEngine.GameObject dots;
    public UnityEngine.GameObject tri1;
    public UnityEngine.GameObject tri2;

    public UnityEngine.GameObject boxes;
    [UnityEngine.SerializeField()]
    private UnityEngine.RectTransform panel_cardscontainer;
    public UnityEngine.CanvasGroup fadepanel;

    public UnityEngine.UI.Text popup_prompt_text;
    public UnityEngine.GameObject fullyesnoobj;
    public UnityEngine.GameObject confirmwindow;
    /// <summary>
    /// Entry 0 is the confirm button and entry 1 the cancel button; the two popup openers retarget
    /// their table entries each time they run.
    /// </summary>
    public UnityEngine.Localization.Components.LocalizeStringEvent[] button_localizers = new UnityEngine.Localization.Components.LocalizeStringEvent[2];
    public StringLocalizer string_localizer;
    /// <summary>
    /// Slot index (0 to 2) that the open popup acts on, saved when it opens and read by the confirm
    /// handlers.
    /// </summary>
    private int save_popup_interacting;
    /// <summary>
    /// Either "deletesave" or "newsave"; clickConfirmInPopUp does nothing while it holds any other
    /// value, such as the initial empty string.
    /// </summary>
    private string popup_mode = "";

    /// <summary>
    /// Delay in seconds before loadNextScene runs, and also its branch key. It stays 1.4 when an
    /// existing save is loaded and is set to 5 when a new save is created, so the &gt; 3 test in
    /// loadNextScene tells the two apart.
    /// </summary>
    private float loadtime = 1.4f;

    private void Start()
    {
        // Only the 1610 result resizes the card container, here to 1610 by 790; any other ratio
        // keeps the size from the scene.
        if (GlobalVariables.testScreenRatio() == 1610)
        {
            panel_cardscontainer.sizeDelta = new Vector2(1610, 790);
        }

        fullyesnoobj.SetActive(false);
        // The panel starts fully opaque and the fade-in tween below takes it to 0 from 0.15 s to
        // 0.5 s.
        fadepanel.alpha = 1;
        clickedasave = false;
        allsfx = sfxobj.GetComponents<UnityEngine.AudioSource>();

        // Every lookup below depends on the fixed child order of each card: under its child 2,
        // index 0 is the empty marker, 1 holds the sticker groups, 2 the stat texts, 3 the labels
        // and 7 the delete button. Reordering the hierarchy breaks these arrays.
        saveboxes[0] = boxes.transform.GetChild(0).gameObject;
        saveboxes[1] = boxes.transform.GetChild(1).gameObject;
        saveboxes[2] = boxes.transform.GetChild(2).gameObject;
        allempties[0] = boxes.transform.GetChild(0).GetChild(2).GetChild(0).gameObject;
        allempties[1] = boxes.transform.GetChild(1).GetChild(2).GetChild(0).gameObject;
        allempties[2] = boxes.transform.GetChild(2).GetChild(2).GetChild(0).gameObject;

        allTextLabels[0] = boxes.transform.GetChild(0).GetChild(2).GetChild(3).gameObject;
        allTextLabels[1] = boxes.transform.GetChild(1).GetChild(2).GetChild(3).gameObject;
        allTextLabels[2] = boxes.transform.GetChild(2).GetChild(2).GetChild(3).gameObject;
        allTextData[0] = boxes.transform.GetChild(0).GetChild(2).GetChild(2).gameObject;
        allTextData[1] = boxes.transform.GetChild(1).GetChild(2).GetChild(2).gameObject;
        allTextData[2] = boxes.transform.GetChild(2).GetChild(2).GetChild(2).gameObject;

        allDeleteButtons[0] = boxes.transform.GetChild(0).GetChild(2).GetChild(7).gameObject;
        allDeleteButtons[1] = boxes.transform.GetChild(1).GetChild(2).GetChild(7).gameObject;
        allDeleteButtons[2] = boxes.transform.GetChild(2).GetChild(2).GetChild(7).gameObject;

        allPreChampStickerGroups[0] = boxes.transform.GetChild(0).GetChild(2).GetChild(1).GetChild(0).gameObject;
        allPreChampStickerGroups[1] = boxes.transform.GetChild(1).GetChild(2).GetChild(1).GetChild(0).gameObject;
        allPreChampStickerGroups[2] = boxes.transform.GetChild(2).GetChild(2).GetChild(1).GetChild(0).gameObject;
        allChampStickerGroups[0] = boxes.transform.GetChild(0).GetChild(2).GetChild(1).GetChild(1).gameObject;
        allChampStickerGroups[1] = boxes.transform.GetChild(1).GetChild(2).GetChild(1).GetChild(1).gameObject;
        allChampStickerGroups[2] = boxes.transform.GetChild(2).GetChild(2).GetChild(1).GetChild(1).gameObject;
        allChampStickerImages[0] = allChampStickerGroups[0].transform.GetChild(3).GetComponent<Image>();
        allChampStickerImages[1] = allChampStickerGroups[1].transform.GetChild(3).GetComponent<Image>();
        allChampStickerImages[2] = allChampStickerGroups[2].transform.GetChild(3).GetComponent<Image>();

        LeanTween.moveLocal(dots, new Vector3(-1266f, 564f, 0), 1f).setLoopClamp();
        LeanTween.rotateAround(tri1, new Vector3(0, 0, 1f), 360, 40f).setLoopClamp();
        LeanTween.rotateZ(tri2, 35f, 5f).setEaseInOutQuad().setLoopPingPong();

        GameObject wave1 = bgwaves.transform.GetChild(0).gameObject;
        GameObject wave2 = bgwaves.transform.GetChild(1).gameObject;
        LeanTween.moveLocal(wave1, new Vector3(-133, -28f, 0), 2f).setLoopClamp();
        LeanTween.moveLocal(wave2, new Vector3(-68, -28f, 0), 0.65f).setLoopClamp();

        LeanTween.moveLocalX(titletext, -1300, 18f).setLoopPingPong();

        LeanTween.alphaCanvas(fadepanel, 0f, 0.35f).setDelay(0.15F).setEaseOutQuart();

        // A null entry means an empty slot; initializeData and clickBtn both branch on that.
        allsaves[0] = SaverLoader.tempLoad(0);
        allsaves[1] = SaverLoader.tempLoad(1);
        allsaves[2] = SaverLoader.tempLoad(2);

        initializeData();
    }
    /// <summary>
    /// Rebuilds each card's display from allsaves. For a filled slot it only hides the empty marker
    /// and sets the stickers and text; the labels, data and delete button are never switched back
    /// on here and rely on their active state in the scene.
    /// </summary>
    private void initializeData()
    {
        for (int i = 0; i < 3; i++)
        {
            if (allsaves[i] == null)
            {
                allTextLabels[i].SetActive(false);
                allTextData[i].SetActive(false);
                allempties[i].SetActive(true);
                allDeleteButtons[i].SetActive(false);

                allPreChampStickerGroups[i].SetActive(false);
                allChampStickerGroups[i].SetActive(false);
            }
            else if (allsaves[i] != null)
            {
                allempties[i].SetActive(false);

                // Before the champion flag, three sticker children follow their own progress
                // flags. Once the flag is set, the animated champion group replaces them, and
                // Update recolors it.
                if (!allsaves[i].progression_trombone_champ)
                {
                    allPreChampStickerGroups[i].SetActive(true);
                    allChampStickerGroups[i].SetActive(false);
                    allPreChampStickerGroups[i].transform.GetChild(1).gameObject.SetActive(allsaves[i].baboons_bass_tootvessel_seen);
                    allPreChampStickerGroups[i].transform.GetChild(2).gameObject.SetActive(allsaves[i].baboons_tootvessel_seen);
                    allPreChampStickerGroups[i].transform.GetChild(3).gameObject.SetActive(allsaves[i].progression_demon_met);

                }
                else if (allsaves[i].progression_trombone_champ)
                {
                    allPreChampStickerGroups[i].SetActive(false);
                    allChampStickerGroups[i].SetActive(true);
                }

                Text textdata_tracks = allTextData[i].transform.GetChild(0).GetComponent<Text>();
                Text textdata_toots = allTextData[i].transform.GetChild(1).GetComponent<Text>();
                Text textdata_trash = allTextData[i].transform.GetChild(2).GetComponent<Text>();
                Text textdata_cards = allTextData[i].transform.GetChild(3).GetComponent<Text>();
                Text textdata_upgrades = allTextData[i].transform.GetChild(4).GetComponent<Text>();

                textdata_tracks.text = allsaves[i].tracks_played.ToString();
                // The "n0" format adds group separators and no decimals, so 12345 shows as
                // "12,345" under an en-US culture.
                textdata_toots.text = allsaves[i].currency_toots.ToString("n0");
                textdata_trash.text = allsaves[i].currency_turds.ToString("n0");

                int cardsACQ = 0;
                // Only indexes 0 to 49 of the 100-entry array are counted. An entry counts if it
                // is positive or exactly -1, so statuses {3, 0, -1, -2} give 2.
                for (int j = 0; j < 50; j++)
                {
                    if (allsaves[i].cardcollectionstatus[j] > 0 || allsaves[i].cardcollectionstatus[j] == -1)
                    {
                        cardsACQ++;
                    }
                }
                textdata_cards.text = cardsACQ.ToString() + " / 50";

                // Sum of three counters: 2 demon sets, 1 treble and 3 bass awakenings show as 6.
                int upgsACQ = allsaves[i].progression_demon_sets + allsaves[i].progression_treble_awakenings + allsaves[i].progression_bass_awakenings;
                textdata_upgrades.text = upgsACQ.ToString();
            }
        }
    }

    public void clickDeleteSave(int whichsave)
    {
        sfx(1);

        popup_mode = "deletesave";
        button_localizers[0].StringReference.TableEntryReference = "saveslot_delete_yes";
        button_localizers[1].StringReference.TableEntryReference = "saveslot_delete_no";
        popup_prompt_text.text = string_localizer.getLocalizedText("saveslot_popup_delete");
        save_popup_interacting = whichsave;
        fullyesnoobj.SetActive(true);
        fullyesnoobj.transform.localScale = new Vector3(1, 1, 1);
        // Cancelling first stops an earlier scale tween from fighting the new one; the window then
        // pops from 0.01 to full size in 0.15 s.
        LeanTween.cancel(confirmwindow);
        confirmwindow.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
        LeanTween.scale(confirmwindow, new Vector3(1, 1, 1), 0.15f).setEaseOutQuint();
    }
    private void clickNewSave(int whichsave)
    {
        popup_mode = "newsave";
        button_localizers[0].StringReference.TableEntryReference = "saveslot_new_yes";
        button_localizers[1].StringReference.TableEntryReference = "saveslot_new_no";
        // The index is zero-based, so slot 0 is shown to the player as slot 1, placed between two
        // localized fragments.
        popup_prompt_text.text = string_localizer.getLocalizedText("saveslot_popup_new_01") + (whichsave + 1) + string_localizer.getLocalizedText("saveslot_popup_new_02");
        save_popup_interacting = whichsave;
        fullyesnoobj.SetActive(true);
        fullyesnoobj.transform.localScale = new Vector3(1, 1, 1);
        LeanTween.cancel(confirmwindow);
        confirmwindow.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
        LeanTween.scale(confirmwindow, new Vector3(1, 1, 1), 0.15f).setEaseOutQuint();
    }
    public void clickConfirmInPopUp()
    {
        if (popup_mode == "deletesave")
        {
            confirmDeleteSave();
        }
        else if (popup_mode == "newsave")
        {
            confirmCreateNewSave();
        }
    }
    private void confirmCreateNewSave()
    {
        // Must be set before doEndingAnim schedules loadNextScene, which reads both the delay and
        // the branch from this value.
        loadtime = 5f;
        sfx(5);
        // The global index is set before createNewSave, which takes no slot argument.
        SaverLoader.global_saveindex = save_popup_interacting;
        SaverLoader.createNewSave();
        clickCancelPopUp();

        clickedasave = true;
        doEndingAnim(save_popup_interacting);
    }
    public void confirmDeleteSave()
    {
        sfx(4);
        SaverLoader.deleteSavedGame(save_popup_interacting);
        clickCancelPopUp();
        // Reloads the slot so initializeData redraws it from whatever tempLoad now returns; a null
        // result shows the card as empty.
        allsaves[save_popup_interacting] = SaverLoader.tempLoad(save_popup_interacting);
        initializeData();
    }
    public void clickCancelPopUp()
    {
        sfx(2);
        LeanTween.cancel(fullyesnoobj);
        // The popup shrinks over 0.15 s; hideWindow runs at 0.16 s, just after the tween ends, to
        // deactivate the popup and restore its scale so the next opening starts at full size.
        LeanTween.scale(fullyesnoobj, new Vector3(0.001f, 0.0001f, 1f), 0.15f).setEaseOutQuint();
        this.Invoke("hideWindow", 0.16f);
    }
    private void hideWindow()
    {
        fullyesnoobj.transform.localScale = new Vector3(1, 1, 1);
        fullyesnoobj.SetActive(false);
    }

    /// <summary>
    /// Set once a slot is chosen; it blocks further clicks, hovers and press animations while the
    /// ending animation and scene load run.
    /// </summary>
    private bool clickedasave;
    private void doEndingAnim(int buttonindex)
    {
        allsfx[6].Stop();
        for (int i = 0; i < 3; i++)
        {
            if (i != buttonindex)
            {
                GameObject thisbox = saveboxes[i];
                // Each unchosen box squashes vertically, then horizontally 0.15 s later, staggered
                // by index. Box 2 starts at 0.12 s and 0.27 s and has fully collapsed at 0.47 s.
                LeanTween.scaleY(thisbox, 0.001f, 0.2f).setEaseInQuad().setDelay(i * 0.06f);
                LeanTween.scaleX(thisbox, 0.001f, 0.2f).setEaseInQuad().setDelay(i * 0.06f + 0.15f);
            }
        }

        GameObject theirbox = saveboxes[buttonindex];
        theirbox.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        LeanTween.rotateAround(theirbox, new Vector3(0, 0, 1f), 360f, 0.35f).setEaseOutQuart();
        // The fade to opaque runs from 0.65 s to 1.05 s, so it ends before even the shorter 1.4 s
        // load delay.
        LeanTween.alphaCanvas(fadepanel, 1f, 0.4f).setEaseInQuart().setDelay(0.65f);

        this.Invoke("loadNextScene", loadtime);
    }
    private void loadNextScene()
    {
        // A delay above 3 s means a new save was just created, which leads to the story scene (or
        // home in classroom mode). A loaded save gets 1.4 s and goes to home or the title screen.
        if (loadtime > 3f)
        {
            if (!GlobalVariables.classroom_mode)
            {
                SceneManager.LoadScene("first_time_story");
            }
            else
            {
                SceneManager.LoadScene("home");
            }
        }
        else
        {
            if (GlobalVariables.skiptitlescreen || GlobalVariables.classroom_mode)
            {
                SceneManager.LoadScene("home");
            }
            else
            {
                SceneManager.LoadScene("titlescreen");
            }
        }
    }
    public void clickBtn(int buttonindex)
    {
        // An empty slot only opens the confirmation popup; clickedasave stays false until the
        // player confirms.
        if (allsaves[buttonindex] == null)
        {
            if (!clickedasave)
            {
                sfx(1);
                clickNewSave(buttonindex);
            }
        }
        else if (allsaves[buttonindex] != null)
        {
            if (!clickedasave)
            {
                clickedasave = true;

                sfx(3);
                // The global index must be set before loadSavedGame, which takes no slot argument.
                SaverLoader.global_saveindex = buttonindex;
                SaverLoader.loadSavedGame();
                clickCancelPopUp();
                SaverLoader.loadAllSaveHighScores(false, false);
                AchievementSetter.checkAllCheevos();


                doEndingAnim(buttonindex);
            }
        }
    }
    /// <summary>
    /// Adds a default score row for every track reference name (column 2 of data_tracktitles) that
    /// no score row holds in column 0. New rows go at the first row whose name is empty or null, or
    /// at row 0 if no such row exists. The rebuild copies the first 100 rows, so it needs at least
    /// that many. Rows whose names already exist are left unchanged.
    /// </summary>
    private void checkScores()
    {
        //merge new songs into legacy saves
        int insertindex = 0;
        for (int i = 0; i < GlobalVariables.localsave.data_trackscores.Length; i++)
        {
            if (GlobalVariables.localsave.data_trackscores[i][0] == "" || GlobalVariables.localsave.data_trackscores[i][0] == null)
            {
                insertindex = i;
                break;
            }
        }

        List<string> songstoadd = new List<string>();
        for (int i = 0; i < GlobalVariables.data_tracktitles.Length; i++)
        {
            string referencename = GlobalVariables.data_tracktitles[i][2];

            bool existsinscores = false;
            for (int j = 0; j < GlobalVariables.localsave.data_trackscores.Length; j++)
            {
                if (GlobalVariables.localsave.data_trackscores[j][0] == referencename)
                {
                    existsinscores = true;
                    break;
                }
            }

            if (!existsinscores)
            {
                songstoadd.Add(referencename);
            }
        }
        if (songstoadd.Count > 0)
        {
            List<string[]> newlist = new List<string[]>();
            for (int i = 0; i < 100; i++)
            {
                newlist.Add(GlobalVariables.localsave.data_trackscores[i]);
            }

            for (int i = 0; i < songstoadd.Count; i++)
            {
                string[] songdata = { songstoadd[i], "-", "0", "0", "0", "0", "0" };
                // Each insert goes at the same index and pushes earlier inserts down, so songs A
                // then B end up with B at insertindex and A after it. Each new row is the name,
                // "-" and five zeros.
                newlist.Insert(insertindex, songdata);
            }

            string[][] finallists = newlist.ToArray();

            GlobalVariables.localsave.data_trackscores = finallists;
            // The save is written only when at least one song was added.
            SaverLoader.updateSavedGame();
        }
    }

    private void sfx(int whichsfx)
    {
        allsfx[whichsfx].Play();
    }

    public void mouseDownOnBtn(int boxindex)
    {
        if (clickedasave) { return; }
        LeanTween.cancel(saveboxes[boxindex]);
        // Pressing tilts the box 1 degree and squashes it to 1.045 by 0.97; mouseUpOnBtn undoes
        // both.
        LeanTween.rotateZ(saveboxes[boxindex], 1f, 0.1f).setEaseOutQuart();
        LeanTween.scale(saveboxes[boxindex], new Vector3(1.045f, 0.970f, 1f), 0.11f).setEaseOutQuart();
    }

    public void mouseUpOnBtn(int boxindex)
    {
        LeanTween.cancel(saveboxes[boxindex]);
        // The angle is snapped back at once because the rotate tween was just cancelled, but the
        // scale eases back over 0.11 s.
        saveboxes[boxindex].transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        LeanTween.scale(saveboxes[boxindex], new Vector3(1f, 1f, 1f), 0.11f).setEaseOutQuart();
    }

    public void hoverBtn(int buttonindex)
    {
        if (!clickedasave)
        {
            sfx(0);
            for (int i = 0; i < 3; i++)
            {
                GameObject thisbox = saveboxes[i];
                LeanTween.cancel(thisbox);
                if (i == buttonindex)
                {
                    // The hovered box returns to full size and all others shrink to 0.95, so
                    // exactly one box stands out.
                    LeanTween.scale(thisbox, new Vector3(1.00f, 1.00f, 1f), 0.1f).setEaseOutQuart();
                }
                else
                {
                    LeanTween.scale(thisbox, new Vector3(0.95f, 0.95f, 1f), 0.1f).setEaseOutQuart();
                }
            }
        }
    }

    /// <summary>
    /// Indexed by slot 0 to 2; null marks an empty slot.
    /// </summary>
    private SavedCardCollection[] allsaves = new SavedCardCollection[3];

    private GameObject[] saveboxes = new GameObject[3];
    private GameObject[] allTextLabels = new GameObject[3];
    private GameObject[] allTextData = new GameObject[3];
    private GameObject[] allempties = new GameObject[3];
    private GameObject[] allDeleteButtons = new GameObject[3];
    private GameObject[] allPreChampStickerGroups = new GameObject[3];
    private GameObject[] allChampStickerGroups = new GameObject[3];
    private Image[] allChampStickerImages = new Image[3];

    /// <summary>
    /// Starting hues a third apart, so the three champion stickers never show the same color at the
    /// same moment.
    /// </summary>
    private float[] champstickerhues = { 0f, 0.33f, 0.66f };
    private void Update()
    {
        for (int i = 0; i < 3; i++)
        {
            // Hue rises 0.1 per second, a full cycle in about 10 s, and resets to 0 once it passes
            // 1. It keeps advancing even when the sticker is hidden.
            champstickerhues[i] += Time.deltaTime * 0.1f;
            if (champstickerhues[i] > 1f)
            {
                champstickerhues[i] = 0f;
            }
            if (allChampStickerGroups[i].activeSelf)
            {
                // Saturation 0.5 and value 1 give pastel colors for the champion sticker.
                allChampStickerImages[i].color = UnityEngine.Color.HSVToRGB(champstickerhues[i], 0.5f, 1f);
            }
        }
    }
}
