/*
 * Drives a Unity window that uploads a local folder to the Steam Workshop, either as a new item or
 * as new content for one of the user's existing published items. Folder and file pickers pass
 * paths through checkFolderForErrors and a row of file checkmarks, and whether each check mark is
 * shown decides if the submit button is enabled. Form handlers fill the shared upload_params and
 * upload_params_update structs, and the submission code reads them later. Upload clicks build tags
 * and open a confirmation popup that records current_upload_action. Confirming starts asynchronous
 * Steamworks calls, whose callbacks end in GetWorkshopSubmissionResult, which picks the success,
 * error or agreement popup.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Newtonsoft.Json;
using SimpleFileBrowser;
using Steamworks;

/// <summary>
/// Start must run before any handler, because the file-check rows are built there. Rows are
/// addressed by fixed index: 0 song.tmb, 1 song.ogg, 2 background, 3 thumbnail, 4 video link, 5
/// title, 6 description, 7 preview.ogg, 8 credits file. So list_filecheck_objs must keep that
/// order.
/// </summary>
public class SteamWorkshopUploader : MonoBehaviour
{
    [SerializeField] private StringLocalizer string_localizer_filebrowser;
    [SerializeField] private StringLocalizer string_localizer_workshop;
    /// <summary>
    /// Chooses which Steamworks path clickConfirmConfirm takes, and which popups and item deletions
    /// GetWorkshopSubmissionResult applies.
    /// </summary>
    private enum upload_action { upload_new, upload_update };
    /// <summary>
    /// Written by showConfirmationWindow and read again when the asynchronous submission result
    /// arrives, so it has to stay unchanged between confirming and that callback.
    /// </summary>
    private upload_action current_upload_action = upload_action.upload_new;
    [Header("Params")] //_________________________
    [SerializeField] private bool mod_uploader;
    /// <summary>
    /// Replaced wholesale by buildItemTags before each confirmation. OnCreateItem passes it to
    /// SetItemTags for new items.
    /// </summary>
    IList<string> item_tags = new string[] { "Custom Tracks" };
    /// <summary>
    /// Cleared while the success popup animates away and set again when hideSuccessWindow's final
    /// tween completes. hideResultPopup reads it together with the loading overlay's alpha.
    /// </summary>
    private bool allow_clicks = true;
    [Header("Full window")] //_________________________
    [SerializeField] private CanvasGroup fullwindow_bg;
    [SerializeField] private GameObject fullwindow_obj;
    [SerializeField] private GameObject fullwindow_body;
    [Header("Internal object refs")] //_________________________
    [SerializeField] private InputField field_trackfolder;
    [SerializeField] private InputField field_previewimgpath;
    [SerializeField] private InputField field_itemtitle;
    [SerializeField] private InputField field_itemdescription;
    [SerializeField] private InputField field_youtube;
    [SerializeField] private Dropdown field_visibility;
    [SerializeField] private GameObject mature_check;
    [SerializeField] private GameObject btn_close_primary;
    /// <summary>
    /// Flipped by toggleMatureContent and mirrored by mature_check being active. Only OnCreateItem
    /// reads it, to add the mature content descriptor to a new item.
    /// </summary>
    private bool mature_tag = false;
    [SerializeField] private Image preview_thumbnail;
    [SerializeField] private Image preview_thumbnail_success;
    [SerializeField] private Button btn_submit;
    [SerializeField] private CanvasGroup btn_submit_canvasgroup;
    //------ File checkmarks
    private List<file_checkmark> list_filechecks = new List<file_checkmark>();
    /// <summary>
    /// Each object needs a CanvasGroup, a first child whose children 0 and 1 are the check mark and
    /// cross mark, and a second child holding a Text, because Start reads them at exactly those
    /// positions.
    /// </summary>
    [SerializeField] private List<GameObject> list_filecheck_objs = new List<GameObject>();
    /// <summary>
    /// Cached references for one checklist row. It is a value type: copies taken from the list
    /// share the same GameObjects, so toggling them through a copy shows on screen, but assigning a
    /// field of a copy leaves the list entry unchanged.
    /// </summary>
    public struct file_checkmark
    {
        public GameObject _full_obj;
        public CanvasGroup _canvasgroup;
        public GameObject _checkmark;
        public GameObject _xmark;
        public Text _text;
        public string _default_label_text;
        public bool _checked;
    }
    /// <summary>
    /// Rows queued for the pop animation. Each caller clears and refills it just before
    /// doFileBumps, so the queue only ever holds the rows touched by the latest action.
    /// </summary>
    private List<file_checkmark> list_filechecks_to_bump = new List<file_checkmark>();
    /// <summary>
    /// Compared with each file's lowercase extension without its leading dot. Any match rejects the
    /// whole folder with user error message 1.
    /// </summary>
    private string[] blocked_file_extensions = new string[] { "com", "exe", "dll", "ocx", "ps1", "ps1xml", "ps2", "ps2xml", "psc1", "psc2", "msh", "msh1", "msh2", "mshxml", "msh1xml", "msh2xml", "js", "jse", "vbs", "vb", "vbe", "cmd", "bat", "hta", "inf", "reg", "pif", "scr", "cpl", "scf", "msc", "pol", "hlp", "chm", "ws", "wsf", "wsc", "wsh", "jar", "rar", "z", "bz2", "cab", "gz", "tar", "ace", "msi", "msp", "mst", "msu", "ppkg", "bak", "tmp", "ost", "pst", "pkg", "iso", "img", "vhd", "vhdx", "application", "lock", "lck", "sln", "cs", "csproj", "resx", "config", "resources", "pdb", "manifest", "wma", "doc", "dot", "wbk", "xls", "xlt", "xlm", "xla", "ppt", "pot", "pps", "ade", "adp", "mdb", "cdb", "mda", "mdn", "mdt", "mdf", "mde", "ldb", "wps", "xlsb", "xlam", "xll", "xlw", "ppam" };
    /// <summary>
    /// Used instead of the list above when mod_uploader is true. Unlike that list, it has no "dll"
    /// entry.
    /// </summary>
    private string[] blocked_file_extensions_mods = new string[] { "com", "exe", "ocx", "ps1", "ps1xml", "ps2", "ps2xml", "psc1", "psc2", "msh", "msh1", "msh2", "mshxml", "msh1xml", "msh2xml", "js", "jse", "vbs", "vb", "vbe", "cmd", "bat", "hta", "inf", "reg", "pif", "scr", "cpl", "scf", "msc", "pol", "hlp", "chm", "ws", "wsf", "wsc", "wsh", "jar", "rar", "z", "bz2", "cab", "gz", "tar", "ace", "msi", "msp", "mst", "msu", "ppkg", "bak", "tmp", "ost", "pst", "pkg", "iso", "img", "vhd", "vhdx", "application", "lock", "lck", "sln", "cs", "csproj", "resx", "config", "resources", "pdb", "manifest", "wma", "doc", "dot", "wbk", "xls", "xlt", "xlm", "xla", "ppt", "pot", "pps", "ade", "adp", "mdb", "cdb", "mda", "mdn", "mdt", "mdf", "mde", "ldb", "wps", "xlsb", "xlam", "xll", "xlw", "ppam" };
    [Header("Baboons")] //_________________________
    [SerializeField] private GameObject baboon_l;
    [SerializeField] private GameObject baboon_r;
    [SerializeField] private CanvasGroup baboon_l_cg;
    [SerializeField] private CanvasGroup baboon_r_cg;
    //------ Steamworks related stuffs
    private const uint workshop_app_id = 0u; //the game's Steam app id goes here
    /// <summary>
    /// Kept in a field so the pending call result stays referenced until OnCreateItem is called
    /// back.
    /// </summary>
    private CallResult<CreateItemResult_t> createCallRes = null;
    /// <summary>
    /// Update handle for a newly created item, filled in OnCreateItem. updateWorkshopItem uses a
    /// local handle of the same name instead.
    /// </summary>
    private UGCUpdateHandle_t updateHandle;
    private CallResult<SubmitItemUpdateResult_t> submitResult = null;
    /// <summary>
    /// Values for a new upload, filled as the user works through the form: the sanitized content
    /// folder, the local jpg path used as the preview image, an 11-character video id or an empty
    /// string, and the title and description text.
    /// </summary>
    public struct workshop_upload_params
    {
        public string _content_folder;
        public string _thumbnailimg_url;
        public string _youtube_vidid;
        public string _title;
        public string _description;
    }
    private workshop_upload_params upload_params;
    /// <summary>
    /// Values for updating an existing item, copied from the update window by clickBtnUpdateUpload.
    /// _steamid holds the published file id as decimal text, which updateWorkshopItem parses back
    /// to a number.
    /// </summary>
    public struct workshop_upload_params_update
    {
        public string _content_folder;
        public string _steamid;
        public string _changenote;
    }
    private workshop_upload_params_update upload_params_update;
    /// <summary>
    /// Set by tryParseJson, and set to null when deserialization throws. confirmSelectTrackPath
    /// reads it only after a successful parse.
    /// </summary>
    private SongDataCustom loaded_trackdata;
    //------ SFX
    [SerializeField] private AudioClip sfx_drumroll;
    [SerializeField] private AudioClip sfx_uploadfail;
    [SerializeField] private AudioClip sfx_uploadsuccess;
    [SerializeField] private AudioClip sfx_btnyes;
    [SerializeField] private AudioClip sfx_btnno;
    [SerializeField] private AudioClip sfx_btnneutral;
    [SerializeField] private AudioClip sfx_click;
    [SerializeField] private AudioClip sfx_ting;
    [SerializeField] private AudioClip sfx_coin;
    [Header("SFX")] //_________________________
    [SerializeField] private AudioSource[] audiosources = new AudioSource[4];
    private int audiosource_index = 0;
    [Header("Update Window")] //_________________________
    [SerializeField] private GameObject btn_open_updatewindow;
    [SerializeField] private GameObject updatewindow_gameobject;
    [SerializeField] private CanvasGroup updatewindow_canvasgroup;
    [SerializeField] private GameObject updatewindow_window;
    [SerializeField] private InputField field_updatefolder;
    [SerializeField] private Dropdown field_itemid;
    [SerializeField] private InputField field_changenote;
    [SerializeField] private Button btn_submitupdate;
    [SerializeField] private CanvasGroup btn_submitupdate_cg;
    /// <summary>
    /// Makes the published-items query run only on the first open of the window.
    /// </summary>
    private bool queried_user_items = false;
    /// <summary>
    /// Parallel to field_itemid's options but shifted by one, because option 0 is the "choose an
    /// item" prompt.
    /// </summary>
    private List<string> list_user_steam_item_ids = new List<string>();
    private float update_timer = 0f;
    private UGCQueryHandle_t queryHandle;
    private CallResult<SteamUGCQueryCompleted_t> ugcQueryResult;
    [Header("Confirm Window")] //_________________________
    [SerializeField] private CanvasGroup confirm_canvasgroup;
    [SerializeField] private GameObject popup_confirm_gameobject;
    [SerializeField] private GameObject confirm_gameobject;
    [Header("Loading Window")] //_________________________
    [SerializeField] private GameObject[] loading_icons;
    [SerializeField] private CanvasGroup loading_canvasgroup;
    [SerializeField] private GameObject loading_gameobject;
    [Header("Congrats Window")] //_________________________
    [SerializeField] private GameObject popup_congrats_gameobject;
    [SerializeField] private GameObject popup_congrats_closebutton;
    [SerializeField] private ParticleSystem congrats_particles;
    [SerializeField] private GameObject popup_congrats_toots_go;
    [SerializeField] private GameObject popup_congrats_turds_go;
    [SerializeField] private CanvasGroup popup_congrats_toots_cg;
    [SerializeField] private CanvasGroup popup_congrats_turds_cg;
    [SerializeField] private Text popup_congrats_toots_txt;
    [SerializeField] private Text popup_congrats_turds_txt;
    /// <summary>
    /// Holds the new item's id after CreateItem or the target id after an update. It builds the
    /// overlay link and tells GetWorkshopSubmissionResult which new item to delete on failure.
    /// </summary>
    private PublishedFileId_t createdItemID;
    [Header("Congrats Window UPDATE")] //_________________________
    [SerializeField] private GameObject popup_congrats_update_gameobject;
    [Header("Error Window")] //_________________________
    [SerializeField] private GameObject popup_error_gameobject;
    [SerializeField] private GameObject popup_agreement_gameobject;
    [SerializeField] private Text txt_errorcode;
    [Header("SMALL Error Window")] //_________________________
    [SerializeField] private GameObject popup_usererror_go;
    [SerializeField] private GameObject popup_usererror_window_go;
    /// <summary>
    /// Chosen by index in showPopupUserError: checkFolderForErrors uses 0 for too many files, 1 for
    /// a blocked extension and 2 for a background video over the size limit.
    /// </summary>
    [SerializeField] GameObject[] popup_usererror_messages;
    [SerializeField] private CanvasGroup popup_usererror_cg;
    [Header("Events")] //_________________________
    public UnityEvent OnClose;

    void Start()
    {
        // Reads the Steam initialization flag at startup.
        bool initd = SteamManager.Initialized;

        list_filechecks.Clear();

        // The order of these options must match the value mapping in OnCreateItem: 0 public, 1
        // unlisted, 2 private, 3 friends-only.
        field_visibility.ClearOptions();
        List<string> options = new List<string>();
        options.Clear();
        options.Add(string_localizer_workshop.getLocalizedText("workshop_visibility_public")); //Public
        options.Add(string_localizer_workshop.getLocalizedText("workshop_visibility_unlisted")); //Unlisted
        options.Add(string_localizer_workshop.getLocalizedText("workshop_visibility_private")); //Private
        options.Add(string_localizer_workshop.getLocalizedText("workshop_visibility_privatefriends")); //Friends-only
        field_visibility.AddOptions(options);

        // Builds one cached struct per serialized row object, in the same order, so list indices
        // match the fixed row numbers.
        for (int i = 0; i < list_filecheck_objs.Count; i++)
        {
            GameObject filecheck_obj = list_filecheck_objs[i];
            file_checkmark filecheck = default(file_checkmark);
            filecheck._full_obj = filecheck_obj;
            filecheck._canvasgroup = filecheck_obj.transform.GetComponent<CanvasGroup>();
            filecheck._checkmark = filecheck_obj.transform.GetChild(0).GetChild(0).gameObject;
            filecheck._xmark = filecheck_obj.transform.GetChild(0).GetChild(1).gameObject;
            filecheck._text = filecheck_obj.transform.GetChild(1).GetComponent<Text>();
            list_filechecks.Add(filecheck);
        }
        // Dims every row. resetWorkshopWindow then calls resetFileCheck on each row, which raises
        // this 0.15 alpha to 0.35 straight away.
        foreach (file_checkmark fc in list_filechecks)
        {
            fc._canvasgroup.alpha = 0.15f;
            fc._text.color = Color.white;
            fc._checkmark.SetActive(false);
            fc._xmark.SetActive(false);
        }

        // Must follow the row-building loop, because resetting walks list_filechecks by index.
        resetWorkshopWindow();

        updatewindow_gameobject.SetActive(false);

        popup_agreement_gameobject.SetActive(false);
        confirm_gameobject.SetActive(false);
        popup_congrats_gameobject.SetActive(false);
        popup_congrats_update_gameobject.SetActive(false);
        popup_error_gameobject.SetActive(false);
        popup_usererror_go.SetActive(false);
        loading_gameobject.SetActive(false);

        // Stays hidden until OnUGCQueryCompleted finds at least one published item.
        btn_open_updatewindow.SetActive(false);
        fullwindow_obj.SetActive(false);
    }

    /// <summary>
    /// open=true sends the published-items query on first use, slides the body up from 1200 units
    /// below unless reduce-flashing is on, and fades the background in. open=false plays the
    /// reverse and fires OnClose when it finishes.
    /// </summary>
    public void openWorkshopUploader(bool open = true)
    {
        if (open == true)
        {
            if (queried_user_items == false)
            {
                queryUserItems();
                queried_user_items = true;
            }
            fullwindow_obj.SetActive(true);
            if (!GlobalVariables.localsettings.acc_reduceflashing)
            {
                fullwindow_body.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -1200);
                LeanTween.moveLocalY(fullwindow_body, 0, 0.15f).setEaseOutQuart();
            }
            fullwindow_bg.alpha = 0;
            LeanTween.alphaCanvas(fullwindow_bg, 1f, 0.2f).setEaseInOutQuad();
        }
        else if (open == false)
        {
            // Ignores a close request while a fade is still running. Once the closing fade starts,
            // alpha drops below 1, so a second close click also returns here.
            if (fullwindow_bg.alpha < 1) { return; }
            playSFX(sfx_btnneutral, 1f, 1f);
            if (!GlobalVariables.localsettings.acc_reduceflashing)
            {
                LeanTween.moveLocalY(fullwindow_body, 1200, 0.15f).setEaseOutQuart();
            }
            fullwindow_bg.alpha = 1;
            LeanTween.alphaCanvas(fullwindow_bg, 0f, 0.2f).setEaseInOutQuad().setOnComplete(() =>
            {
                if (OnClose != null) { OnClose.Invoke(); }
                fullwindow_obj.SetActive(false);
            });
        }
    }

    /// <summary>
    /// Asks for page 1 of the current user's published items for this app, newest update first. The
    /// answer arrives in OnUGCQueryCompleted.
    /// </summary>
    void queryUserItems()
    {
        CSteamID userSteamID = SteamUser.GetSteamID();
        queryHandle = SteamUGC.CreateQueryUserUGCRequest(
            userSteamID.GetAccountID(),         // Account ID
            EUserUGCList.k_EUserUGCList_Published, // List type (Published items)
            EUGCMatchingUGCType.k_EUGCMatchingUGCType_Items, // Matching type (Items only)
            EUserUGCListSortOrder.k_EUserUGCListSortOrder_LastUpdatedDesc, // Sort order (last updated descending)
            SteamUtils.GetAppID(),             // Publisher's App ID (can be the same as the game's App ID)
            SteamUtils.GetAppID(),             // Consumer's App ID
            1                                    // Page number (1-based index)
        );

        // The callback is created before the request is sent, and Set binds it to the returned
        // call handle.
        ugcQueryResult = CallResult<SteamUGCQueryCompleted_t>.Create(OnUGCQueryCompleted);
        SteamAPICall_t handle = SteamUGC.SendQueryUGCRequest(queryHandle);
        ugcQueryResult.Set(handle);
    }
    void OnUGCQueryCompleted(SteamUGCQueryCompleted_t result, bool bIOFailure)
    {
        // On failure the update button keeps its hidden state from Start.
        if (bIOFailure || result.m_eResult != EResult.k_EResultOK)
        {
            Debug.LogError("Failed to fetch UGC items!");
            return;
        }

        if (result.m_unNumResultsReturned > 0)
        {
            btn_open_updatewindow.SetActive(true);
        }
        else
        {
            // An empty result releases the query and keeps the update button hidden, since there
            // is nothing to update.
            SteamUGC.ReleaseQueryUGCRequest(result.m_handle);
            btn_open_updatewindow.SetActive(false);
            return;
        }

        // Rebuilds the dropdown with the prompt at option 0, so option i+1 matches list entry i.
        // Example: items "A" id 111 and "B" id 222 give options [prompt, "A (111)", "B (222)"] and
        // ids ["111", "222"]; choosing option 2 selects "222".
        field_itemid.ClearOptions();
        List<string> options = new List<string>();
        options.Clear();
        options.Add(string_localizer_workshop.getLocalizedText("workshop_update_selectitem")); //CHOOSE A WORKSHOP ITEM TO UPDATE:
        list_user_steam_item_ids.Clear();

        for (uint i = 0; i < result.m_unNumResultsReturned; i++)
        {
            SteamUGCDetails_t details;
            // A result whose details can't be read is skipped in both lists, which keeps options
            // and ids aligned.
            if (SteamUGC.GetQueryUGCResult(result.m_handle, i, out details))
            {
                options.Add(details.m_rgchTitle + " (" + details.m_nPublishedFileId + ")");
                list_user_steam_item_ids.Add(details.m_nPublishedFileId.ToString());
            }
        }
        field_itemid.AddOptions(options);

        // Releases the query handle once all details have been copied out.
        SteamUGC.ReleaseQueryUGCRequest(result.m_handle);
    }

    public void hidePopupUserError() { showPopupUserError(false, 0); }
    /// <summary>
    /// show=true activates only the message at whichmessage and pops the small window in.
    /// show=false fades it out.
    /// </summary>
    public void showPopupUserError(bool show, int whichmessage = 0)
    {
        if (show == true)
        {
            playSFX(sfx_uploadfail, 0.4f);

            for (int i = 0; i < popup_usererror_messages.Length; i++)
            {
                if (i == whichmessage)
                {
                    popup_usererror_messages[i].SetActive(true);
                }
                else
                {
                    popup_usererror_messages[i].SetActive(false);
                }
            }

            popup_usererror_go.SetActive(true);
            popup_usererror_cg.alpha = 0;
            LeanTween.alphaCanvas(popup_usererror_cg, 1f, 0.15f).setEaseInOutQuad();
            if (!GlobalVariables.localsettings.acc_reduceflashing)
            {
                // Squashes the window to near-zero height so it springs open. In reduce-flashing
                // mode the scale tween still runs, but from whatever scale the window already has.
                popup_usererror_window_go.transform.localScale = new Vector3(1, 0.001f, 1);
                LeanTween.scale(popup_usererror_window_go, Vector3.one, 0.15f).setEaseOutBack();
            }
            else
            {
                LeanTween.scale(popup_usererror_window_go, Vector3.one, 0.15f).setEaseOutBack();
            }
        }
        else if (show == false)
        {
            playSFX(sfx_click, 0.3f);
            // Hiding is ignored until the fade-in has passed 0.9 alpha. Setting 0.89 right away
            // makes repeated hide calls during the fade-out return here too. The click sound above
            // still plays on those calls.
            if (popup_usererror_cg.alpha < 0.9) { return; }
            popup_usererror_cg.alpha = 0.89f;
            LeanTween.alphaCanvas(popup_usererror_cg, 0f, 0.09f).setEaseInOutQuad();
            if (!GlobalVariables.localsettings.acc_reduceflashing)
            {
                // The object is deactivated when the squash completes. In reduce-flashing mode it
                // is deactivated immediately, so the fade-out is never seen.
                LeanTween.scale(popup_usererror_window_go, new Vector3(0.0001f, 1, 1), 0.1f).setEaseInOutQuad().setOnComplete(() => {
                    popup_usererror_go.SetActive(false);
                });
            }
            else
            {
                popup_usererror_go.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Plays on the next pooled source and moves the index on. With four sources, a call on index 3
    /// plays there and wraps the index to 0. Volume, pitch and delay are set per call, because
    /// sources are reused.
    /// </summary>
    private void playSFX(AudioClip clip, float volume = 1, float pitch = 1, float delay_seconds = 0)
    {
        AudioSource audio = audiosources[audiosource_index];
        audio.volume = volume;
        audio.pitch = pitch;
        audio.clip = clip;
        audio.PlayDelayed(delay_seconds);
        audiosource_index++;
        if (audiosource_index >= audiosources.Length) { audiosource_index = 0; }
    }

    /// <summary>
    /// Clears only the on-screen form, the thumbnail previews, the mature flag, the submit button
    /// and every row. upload_params is rewritten by the field handlers as the form is filled again.
    /// </summary>
    private void resetWorkshopWindow()
    {
        field_trackfolder.text = "";
        field_previewimgpath.text = "";
        field_itemdescription.text = "";
        field_itemtitle.text = "";
        field_youtube.text = "";
        preview_thumbnail.sprite = null;
        preview_thumbnail.gameObject.SetActive(false);
        preview_thumbnail_success.sprite = null;
        mature_tag = false;
        mature_check.SetActive(false);

        btn_close_primary.gameObject.SetActive(true);

        activateSubmitButton(false);
        for (int x = 0; x < list_filechecks.Count; x++)
        {
            resetFileCheck(x);
        }
    }

    /// <summary>
    /// Turning it on plays a higher-pitched click and springs the check from (5, 3) scale down to
    /// normal.
    /// </summary>
    public void toggleMatureContent()
    {
        mature_tag = !mature_tag;
        if (mature_tag)
        {
            playSFX(sfx_click, 0.5f, 2f);
            mature_check.SetActive(true);
            mature_check.transform.localScale = new Vector3(5, 3, 1);
            LeanTween.scale(mature_check, Vector3.one, 0.15f).setEaseOutBack();
        }
        else
        {
            playSFX(sfx_click, 0.5f, 1.5f);
            mature_check.SetActive(false);
        }
    }

    /// <summary>
    /// Enabling animates and plays a sound only when the button was not already interactable, so
    /// the per-keystroke checks don't replay it. Disabling always applies.
    /// </summary>
    void activateSubmitButton(bool activate)
    {
        if (activate && !btn_submit.interactable)
        {
            btn_submit.interactable = true;
            playSFX(sfx_ting, 0.25f, 1.25f);
            // Cancels any running tween on the button before the new pop, so two scale tweens
            // don't compete.
            LeanTween.cancel(btn_submit.gameObject);
            btn_submit.transform.localScale = new Vector3(1.25f, 1.5f, 1);
            LeanTween.scale(btn_submit.gameObject, Vector3.one, 0.25f).setEaseOutBack();
            btn_submit_canvasgroup.alpha = 1;
        }
        else if (!activate)
        {
            btn_submit.interactable = false;
            btn_submit_canvasgroup.alpha = 0.15f;
        }
    }
    
    //_________________________________________________________________________
    public void setContentPath()
    {
        // Restores default browser settings first, so filters left by setThumbnailPath don't carry
        // over to this folder picker.
        GlobalVariables.setDefaultFilebrowserSettings();

        playSFX(sfx_btnneutral, 0.6f, 1);

        // Picks a single folder, starting in the custom collections path. A choice goes to
        // confirmSelectTrackPath and a cancel to cancelSelectTrackPath.
        FileBrowser.ShowLoadDialog(this.confirmSelectTrackPath, cancelSelectTrackPath, FileBrowser.PickMode.Folders, false,
            GlobalVariables.localsettings.collections_path_custom, null, string_localizer_filebrowser.getLocalizedText("sfb_choosefolder"), string_localizer_filebrowser.getLocalizedText("sfb_ok"), string_localizer_filebrowser.getLocalizedText("sfb_folders"));
    }

    //_________________________________________________________________________
    public void openUpdateWindow()
    {
        // The main close button is hidden while the update window is open. closeUpdateWindow and
        // clickConfirmCancel bring it back.
        btn_close_primary.SetActive(false);

        playSFX(sfx_btnyes, 1);

        updatewindow_gameobject.SetActive(true);
        // Resets the update form before the fade-in, so a previous folder, item choice or change
        // note never shows again.
        resetUpdateWindow();
        updatewindow_canvasgroup.alpha = 0;
        LeanTween.alphaCanvas(updatewindow_canvasgroup, 1f, 0.15f).setEaseInOutQuart();
        updatewindow_window.transform.localScale = new Vector3(0.8f, 0.0001f, 1);
        LeanTween.scale(updatewindow_window, Vector3.one, 0.25f).setEaseOutBack();
    }
    public void closeUpdateWindow()
    {
        btn_close_primary.SetActive(true);

        playSFX(sfx_btnno, 1);
        LeanTween.alphaCanvas(updatewindow_canvasgroup, 0f, 0.15f).setEaseInOutQuart();
        updatewindow_window.transform.localScale = Vector3.one;
        // Deactivates the window only when the squash tween completes, so the closing animation is
        // visible.
        LeanTween.scale(updatewindow_window, new Vector3(0.8f, 0.00001f, 1f), 0.2f).setEaseInOutQuart().setOnComplete(() =>
        {
            updatewindow_gameobject.SetActive(false);
        });
    }
    /// <summary>
    /// Subtracting one turns the dropdown index into an index into list_user_steam_item_ids,
    /// because option 0 is the prompt. The submit button is only enabled once
    /// checkUpdateWindowProgress has seen a value above 0.
    /// </summary>
    public void clickBtnUpdateUpload()
    {
        upload_params_update._content_folder = field_updatefolder.text;
        upload_params_update._steamid = list_user_steam_item_ids[field_itemid.value - 1];
        upload_params_update._changenote = field_changenote.text;
        buildItemTags(upload_params_update._content_folder);
        showConfirmationWindow(true, upload_action.upload_update);
    }
    /// <summary>
    /// Needs a folder path and a change note of at least two characters each, and a real item
    /// chosen. A change note of "x" keeps the button disabled. Enabling animates only on the switch
    /// from disabled to enabled.
    /// </summary>
    public void checkUpdateWindowProgress()
    {
        if (field_updatefolder.text.Length > 1 && field_itemid.value > 0 && field_changenote.text.Length > 1)
        {
            if (!btn_submitupdate.interactable)
            {
                playSFX(sfx_ting, 0.25f, 1.25f);
                btn_submitupdate.transform.localScale = new Vector3(1.25f, 2f, 1);
                LeanTween.scale(btn_submitupdate.gameObject, Vector3.one, 0.16f).setEaseOutBack();
                btn_submitupdate.interactable = true;
                btn_submitupdate_cg.alpha = 1;
            }
        }
        else
        {
            if (btn_submitupdate.interactable || btn_submitupdate_cg.alpha == 1)
            {
                btn_submitupdate.interactable = false;
                btn_submitupdate_cg.alpha = 0.2f;
            }
        }
    }
    /// <summary>
    /// Setting value 0 selects the prompt option, which checkUpdateWindowProgress treats as "no
    /// item chosen".
    /// </summary>
    private void resetUpdateWindow()
    {
        btn_submitupdate.interactable = false;
        btn_submitupdate_cg.alpha = 0.2f;
        field_updatefolder.text = "";
        field_itemid.value = 0;
        field_changenote.text = "";
        upload_params_update._content_folder = "";
        upload_params_update._steamid = "";
        upload_params_update._changenote = "";
    }
    public void setUpdateContentPath()
    {
        GlobalVariables.setDefaultFilebrowserSettings();

        playSFX(sfx_btnneutral, 0.6f, 1);

        // Same single-folder picker as setContentPath, but a choice goes to
        // confirmSelectUpdatePath. Cancelling shares cancelSelectTrackPath.
        FileBrowser.ShowLoadDialog(this.confirmSelectUpdatePath, cancelSelectTrackPath, FileBrowser.PickMode.Folders, false,
            GlobalVariables.localsettings.collections_path_custom, null, string_localizer_filebrowser.getLocalizedText("sfb_choosefolder"), string_localizer_filebrowser.getLocalizedText("sfb_ok"), string_localizer_filebrowser.getLocalizedText("sfb_folders"));
    }
    /// <summary>
    /// Validates with window 1 before writing the field, so a rejected folder never appears in the
    /// update form.
    /// </summary>
    public void confirmSelectUpdatePath(string[] selected_folder)
    {
        string selected_path = removeFinalBackSlash(selected_folder[0]);
        bool error = checkFolderForErrors(selected_path, 1);
        if (error) { return; }
        field_updatefolder.text = selected_path;
        playSFX(sfx_click, 0.4f, 1.5f);
        checkUpdateWindowProgress();
    }

    /// <summary>
    /// Runs the checks in order: more than ten files (track uploads only), then bg.mp4 over 60 MB,
    /// then blocked extensions. The first failing check shows its message and the later checks are
    /// skipped. Only files directly in the folder are counted and scanned, as GetFiles does without
    /// a search option.
    /// </summary>
    bool checkFolderForErrors(string folder_path, int whichwindow)
    {
        bool error = false;

        DirectoryInfo dirInfo = new DirectoryInfo(folder_path);
        FileInfo[] foundFilesInfo = dirInfo.GetFiles();

        if (mod_uploader == false)
        {
            if (foundFilesInfo.Length > 10)
            {
                error = true;
                showPopupUserError(true, 0);
            }
        }

        if (error == false)
        {
            if (File.Exists(folder_path + "/bg.mp4"))
            {
                FileInfo fileinfo = new FileInfo(folder_path + "/bg.mp4");
                // Bytes times 0.000001 gives megabytes. A 61,000,000-byte video gives 61, which
                // fails. Exactly 60,000,000 bytes gives 60, which is not above the limit and
                // passes.
                if (((float)fileinfo.Length * 0.000001f) > 60f)
                {
                    error = true;
                    showPopupUserError(true, 2);
                }
            }
        }

        if (error == false)
        {
            foreach (FileInfo f in foundFilesInfo)
            {
                string extension = f.Extension.ToLower();
                // Drops the leading dot: ".OGG" becomes "ogg". A file with no extension gives an
                // empty string, which matches no entry.
                extension = extension.Length > 0 ? extension.Substring(1, extension.Length - 1) : extension;
                if (mod_uploader == false)
                {
                    foreach (string s in blocked_file_extensions)
                    {
                        if (extension == s)
                        {
                            error = true;
                            showPopupUserError(true, 1);
                            break;
                        }
                    }
                }
                else if (mod_uploader == true)
                {
                    foreach (string s in blocked_file_extensions_mods)
                    {
                        if (extension == s)
                        {
                            error = true;
                            showPopupUserError(true, 1);
                            break;
                        }
                    }
                }
            }
        }

        // On error, clears the form field and the stored folder of the caller's window: 0 is the
        // new-upload form, any other value the update form.
        if (error == true)
        {
            if (whichwindow == 0)
            {
                field_trackfolder.text = "";
                upload_params._content_folder = "";
            }
            else
            {
                field_updatefolder.text = "";
                upload_params_update._content_folder = "";
            }
        }

        return error;
    }

    /// <summary>
    /// Uses only the first selected path. The trailing separator is removed so that appending
    /// "/song.tmb" produces a single separator. The field is written before validation and cleared
    /// again by checkFolderForErrors if the folder is rejected.
    /// </summary>
    public void confirmSelectTrackPath(string[] selected_folder)
    {
        string selected_path = removeFinalBackSlash(selected_folder[0]);
        field_trackfolder.text = selected_path;

        bool error = checkFolderForErrors(selected_path, 0);
        if (error) { return; }

        playSFX(sfx_click, 0.4f, 1.5f);

        // Rows are queued in the order they are checked, so doFileBumps pops them one after
        // another in that order.
        list_filechecks_to_bump.Clear();
        list_filechecks_to_bump.Add(list_filechecks[0]);
        bool json_parsed = false;
        if (File.Exists(selected_path + "/song.tmb"))
        {
            //if we can parse the json we can grab the title and description for convenience buuut we don't necessarily need it
            json_parsed = tryParseJson(selected_path + "/song.tmb");
            // The tmb row passes only if the file also deserializes, because the title and
            // description below come from its data.
            setFileCheckState(0, json_parsed);
        }
        else
        {
            //dont allow this without a valid tmb
            setFileCheckState(0, false);
        }

        list_filechecks_to_bump.Add(list_filechecks[1]);
        if (File.Exists(selected_path + "/song.ogg"))
        {
            setFileCheckState(1, true);
        }
        else
        {
            setFileCheckState(1, false);
        }

        list_filechecks_to_bump.Add(list_filechecks[2]);
        // Either bg.png or bg.mp4 satisfies the background row.
        if (File.Exists(selected_path + "/bg.png"))
        {
            setFileCheckState(2, true);
        }
        else if (File.Exists(selected_path + "/bg.mp4"))
        {
            setFileCheckState(2, true);
        }
        else
        {
            setFileCheckState(2, false);
        }

        // The preview and credits rows are shown for information; checkForSubmitButtonActivation
        // skips them.
        list_filechecks_to_bump.Add(list_filechecks[7]);
        if (File.Exists(selected_path + "/preview.ogg"))
        {
            setFileCheckState(7, true);
        }
        else
        {
            setFileCheckState(7, false);
        }

        list_filechecks_to_bump.Add(list_filechecks[8]);
        if (File.Exists(selected_path + "/credits.txt") || File.Exists(selected_path + "/readme.txt") || File.Exists(selected_path + "/attribution.txt"))
        {
            setFileCheckState(8, true);
        }
        else
        {
            setFileCheckState(8, false);
        }

        // Sanitized only after the existence checks, which use the raw picked path.
        selected_path = SaverLoader.sanitizeFilepath(selected_path);
        upload_params._content_folder = selected_path;

        //build item title/desc stuffs from STM and also check the title and description textboxes
        if (json_parsed == true)
        {
            //STM ITEM TITLE
            string maybe_tracktitle = loaded_trackdata.name;
            // The title row is queued for a bump only when the track name is non-empty.
            if (maybe_tracktitle.Length > 0)
            {
                list_filechecks_to_bump.Add(list_filechecks[5]);
                setFileCheckState(5, true);
                field_itemtitle.text = maybe_tracktitle;
                upload_params._title = maybe_tracktitle;
            }
            else
            {
                setFileCheckState(5, false);
            }

            // Takes endpoint as a beat count: seconds = 60 / tempo × endpoint. Tempo 120 and
            // endpoint 250 give 0.5 × 250 = 125 seconds, so floatmins is 2, intsecs is 5, it is
            // padded to "05", and the stamp is "2:05".
            int seconds = Mathf.RoundToInt(((float)60 / (float)loaded_trackdata.tempo) * (float)loaded_trackdata.endpoint);
            float floatmins = (Mathf.Floor(seconds / 60f));
            int intsecs = seconds - (((int)floatmins) * 60);
            string secs = intsecs.ToString();
            if (intsecs < 10)
            {
                secs = "0" + secs;
            }
            string trackstamp = floatmins + ":" + secs;

            // Builds the description from author, genre, year, difficulty out of 10, the length
            // stamp and the track's own description text.
            string maybe_trackdesc = loaded_trackdata.author + " / " + loaded_trackdata.genre + " / " + loaded_trackdata.year +
            "\n" + "DIFFICULTY: " + loaded_trackdata.difficulty + " / 10" +
            "\n" + "LENGTH: " + trackstamp +
            "" + "\n" +
            "\n" + loaded_trackdata.description;

            //FUDGE IT
            if (maybe_trackdesc.Length > 0)
            {
                list_filechecks_to_bump.Add(list_filechecks[6]);
                setFileCheckState(6, true);
                field_itemdescription.text = maybe_trackdesc;
                upload_params._description = maybe_trackdesc;
            }
            else
            {
                setFileCheckState(6, false);
            }
        }

        // Animates the queued rows first, then re-evaluates the submit button against the new row
        // states.
        doFileBumps();

        checkForSubmitButtonActivation();
    }

    /// <summary>
    /// Enables submit only when every row except 4, 7 and 8 shows its check mark. The check mark
    /// being active is the only record of a row passing, so every handler must update it through
    /// setFileCheckState or resetFileCheck.
    /// </summary>
    void checkForSubmitButtonActivation()
    {
        bool maybe = true;
        for (int i = 0; i < list_filechecks.Count; i++)
        {
            //skip youtube and musicprev
            switch (i)
            {
                case 4: continue;
                case 7: continue;
            }
            if (i == 8) { continue; } //skip credits
            if (list_filechecks[i]._checkmark.activeSelf == false)
            {
                maybe = false;
                break;
            }
        }
        activateSubmitButton(maybe);
    }

    /// <summary>
    /// Hook for the form fields: re-evaluates the submit button after an edit.
    /// </summary>
    public void updatedItemDescriptionFields()
    {
        checkForSubmitButtonActivation();
    }

    /// <summary>
    /// Pass shows the check mark with white text. Fail shows the cross with reddish text. Row alpha
    /// is left alone; doFileBumps raises it to 1.
    /// </summary>
    public void setFileCheckState(int filecheck_index, bool good)
    {
        file_checkmark check = list_filechecks[filecheck_index];
        if (good == true)
        {
            check._checkmark.SetActive(true);
            check._text.color = Color.white;
            check._xmark.SetActive(false);
        }
        else
        {
            check._checkmark.SetActive(false);
            check._text.color = new Color(0.95f, 0.22f, 0.35f, 1);
            check._xmark.SetActive(true);
        }
    }

    public void setThumbnailPath()
    {
        GlobalVariables.setDefaultFilebrowserSettings();

        playSFX(sfx_btnneutral, 0.6f, 1);

        // Limits the picker to .jpg files. The next folder picker clears this through
        // setDefaultFilebrowserSettings.
        FileBrowser.SetFilters(false, new FileBrowser.Filter("JPG", ".jpg"));
        FileBrowser.SetDefaultFilter("JPG");
        FileBrowser.ShowLoadDialog(this.confirmThumbnailJpg, cancelSelectTrackPath, FileBrowser.PickMode.Files, false,
            GlobalVariables.localsettings.collections_path_custom, null, string_localizer_filebrowser.getLocalizedText("sfb_chooseimg"), string_localizer_filebrowser.getLocalizedText("sfb_ok"), ".jpg");
    }

    /// <summary>
    /// A missing file fails row 3 without a bump or a stored path. Otherwise the row label is
    /// rewritten with the measured size, the path is stored as the preview image, and the sprite
    /// loads in the background.
    /// </summary>
    private void confirmThumbnailJpg(string[] filepaths)
    {
        playSFX(sfx_click, 0.4f, 1.5f);

        string filepath = SaverLoader.sanitizeFilepath(filepaths[0]);

        field_previewimgpath.text = filepath;

        if (!File.Exists(filepath))
        {
            setFileCheckState(3, false);
            return;
        }

        //check filesize
        FileInfo fileinfo = new FileInfo(filepath);
        // The limit is 1,000,000 bytes. 1,234,567 bytes fails and shows "1.235mb!". 512,300 bytes
        // passes and shows "512kb" after rounding 512.3.
        if (fileinfo.Length > 1000000) //1mb limit
        {
            float filesize_mb = (float)fileinfo.Length * 0.000001f;
            list_filechecks[3]._text.text = "520<size=13> x </size>520 jpg, < 1mb (" + filesize_mb.ToString("F3") + "mb!)";
            setFileCheckState(3, false);
        }
        else
        {
            float filesize_kb = fileinfo.Length * 0.001f;
            list_filechecks[3]._text.text = "520<size=13> x </size>520 jpg, < 1mb (" + Mathf.RoundToInt(filesize_kb) + "kb)";
            setFileCheckState(3, true);
        }


        list_filechecks_to_bump.Clear();
        list_filechecks_to_bump.Add(list_filechecks[3]);
        doFileBumps();

        upload_params._thumbnailimg_url = filepath;

        // Row 3 has already been decided by file size. Whether the preview loads does not change
        // whether the row passes.
        StartCoroutine(tryLoadThumbnail(filepath));

        checkForSubmitButtonActivation();
    }

    /// <summary>
    /// Loads the jpg through a file URI into a non-readable texture. It makes a sprite with a
    /// bottom-left pivot at 72 pixels per unit and shows it in both the form preview and the
    /// success popup. On a request error nothing changes.
    /// </summary>
    IEnumerator tryLoadThumbnail(string filepath)
    {
        System.Uri uri = new UriBuilder(System.Uri.UriSchemeFile, string.Empty) { Path = filepath }.Uri;
        using (UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequestTexture.GetTexture(uri, true))
        {
            yield return www.SendWebRequest();
            if (www.error == null)
            {
                Texture2D texture = UnityEngine.Networking.DownloadHandlerTexture.GetContent(www);

                Sprite picture = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0), 72);

                preview_thumbnail.gameObject.SetActive(true);
                preview_thumbnail.transform.localScale = new Vector3(1.5f, 1.5f, 1);
                LeanTween.scale(preview_thumbnail.gameObject, Vector3.one, 0.2f).setEaseOutBack();
                preview_thumbnail.sprite = picture;
                preview_thumbnail_success.sprite = picture;
            }
        }
    }

    /// <summary>
    /// Neutral state: half-dimmed, with neither mark shown. checkForSubmitButtonActivation counts
    /// this as not passed.
    /// </summary>
    public void resetFileCheck(int filecheck_index)
    {
        list_filechecks[filecheck_index]._canvasgroup.alpha = 0.35f;
        list_filechecks[filecheck_index]._checkmark.SetActive(false);
        list_filechecks[filecheck_index]._xmark.SetActive(false);
        list_filechecks[filecheck_index]._text.color = Color.white;
    }

    /// <summary>
    /// whichfield 0 checks the title against row 5, and 1 checks the description against row 6. Any
    /// other value falls back to the title.
    /// </summary>
    public void parseItemDescText(int whichfield = 0)
    {
        InputField _inputfield = field_itemtitle;
        int whichfileindex = 5;
        if (whichfield == 0)
        {
            whichfileindex = 5;
            _inputfield = field_itemtitle;
        }
        else if (whichfield == 1)
        {
            whichfileindex = 6;
            _inputfield = field_itemdescription;
        }

        bool bump = false;
        list_filechecks_to_bump.Clear();
        list_filechecks_to_bump.Add(list_filechecks[whichfileindex]);
        // Empty text fails the row and bumps it. Non-empty text stores the value, and bumps only
        // when the row switches from unchecked to checked, so ordinary typing doesn't replay the
        // animation.
        if (_inputfield.text.Length < 1)
        {
            setFileCheckState(whichfileindex, false);

            bump = true;
        }
        else
        {
            if (_inputfield == field_itemtitle)
            {
                upload_params._title = field_itemtitle.text;
            }
            else if (_inputfield == field_itemdescription)
            {
                upload_params._description = field_itemdescription.text;
            }

            if (list_filechecks[whichfileindex]._checkmark.activeSelf == true)
            {
                bump = false;
            }
            else
            {
                bump = true;
                setFileCheckState(whichfileindex, true);
            }
        }

        if (bump == true)
        {
            doFileBumps();
        }
        else
        {
            list_filechecks_to_bump.Clear();
        }

        checkForSubmitButtonActivation();
    }

    /// <summary>
    /// The video link is optional. Clearing the field resets row 4 to neutral if it showed either
    /// mark, and always empties the stored id. This branch returns without calling doFileBumps.
    /// </summary>
    public void parseYoutubeURL()
    {
        if (field_youtube.text.Length < 1)
        {
            if (list_filechecks[4]._checkmark.activeSelf || list_filechecks[4]._xmark.activeSelf)
            {
                list_filechecks_to_bump.Clear();
                list_filechecks_to_bump.Add(list_filechecks[4]);
                resetFileCheck(4);
                upload_params._youtube_vidid = "";
            }
            else
            {
                upload_params._youtube_vidid = "";
            }
            return;
        }

        string vidid = getVideoID(field_youtube.text);

        list_filechecks_to_bump.Clear();
        list_filechecks_to_bump.Add(list_filechecks[4]);

        // Any non-empty text bumps row 4, and its label reports either the found id or that none
        // was found.
        if (vidid != "")
        {
            setFileCheckState(4, true);
            list_filechecks[4]._text.text = "Valid Video ID (" + vidid + ")";
            upload_params._youtube_vidid = vidid;
        }
        else
        {
            setFileCheckState(4, false);
            list_filechecks[4]._text.text = "Valid Video ID (None Found!)";
            upload_params._youtube_vidid = "";
        }

        doFileBumps();
    }

    /// <summary>
    /// Group 2 takes the text after the last matching marker, because the leading ".*" is greedy,
    /// up to the first '#', '&amp;' or '?'. Only an 11-character capture is accepted.
    /// "watch?v=AbCdEfGhIjK&amp;t=5" yields "AbCdEfGhIjK", while a 10-character capture returns an
    /// empty string.
    /// </summary>
    private string getVideoID(string video_url)
    {
        // Regular expression pattern to match YouTube video ID
        string pattern = @"^.*(youtu\.be\/|v\/|u\/\w\/|embed\/|watch\?v=|\&v=)([^#&?]*).*";

        // Match the input URL against the pattern
        Match match = Regex.Match(video_url, pattern);

        // If a match is found, extract and return the video ID
        if (match.Success && match.Groups[2].Value.Length == 11)
        {
            return match.Groups[2].Value;
        }
        else
        {
            // If no match is found, return an empty string
            return "";
        }
    }

    /// <summary>
    /// Row i jumps to 1.45 scale after 0.2 + 0.1·i seconds, plays a click, then springs back over
    /// 0.3 seconds. Three rows pop at 0.2, 0.3 and 0.4 seconds. filebump_obj is declared inside the
    /// loop, so each closure keeps its own row.
    /// </summary>
    void doFileBumps()
    {
        for (int i = 0; i < list_filechecks_to_bump.Count; i++)
        {
            list_filechecks_to_bump[i]._canvasgroup.alpha = 1f;
            GameObject filebump_obj = list_filechecks_to_bump[i]._full_obj;
            LeanTween.scale(filebump_obj, new Vector3(1.45f, 1.45f, 1), 0.01f).setEaseOutQuart().setDelay((i * 0.1f) + 0.2f).setOnComplete(() =>
            {
                playSFX(sfx_click, 0.2f, 2.25f);
                LeanTween.scale(filebump_obj, Vector3.one, 0.3f).setEaseOutBack().setOnComplete(() =>
                {
                    filebump_obj = null;
                });
            });
        }
    }

    /// <summary>
    /// Returns true when deserialization doesn't throw, leaving the parsed data in
    /// loaded_trackdata. The file itself is read before the try block.
    /// </summary>
    bool tryParseJson(string filepath)
    {
        string filecontents = File.ReadAllText(filepath);
        try
        {
            loaded_trackdata = JsonConvert.DeserializeObject<SongDataCustom>(filecontents);
        }
        catch
        {
            loaded_trackdata = null;
            return false;
        }


        return true;
    }

    /// <summary>
    /// Strips one trailing '\' or '/' only, so "tracks/song/" becomes "tracks/song".
    /// </summary>
    string removeFinalBackSlash(string filepath)
    {
        if (filepath.EndsWith("\\") || filepath.EndsWith("/"))
        {
            return filepath.Substring(0, filepath.Length - 1);
        }
        return filepath;
    }

    /// <summary>
    /// Cancel handler shared by all three pickers; it only plays the "no" sound.
    /// </summary>
    public void cancelSelectTrackPath()
    {
        playSFX(sfx_btnno, 1);
    }

    //________MAIN UPLOAD OPERATION
    public void clickUpload()
    {
        buildItemTags(upload_params._content_folder);
        showConfirmationWindow(chosen_action: upload_action.upload_new);
    }

    /// <summary>
    /// Always includes "Custom Tracks". bg.trombackground adds "Modded Background" and bg.mp4 adds
    /// "Video Background"; both files give all three tags.
    /// </summary>
    void buildItemTags(string folder)
    {
        item_tags = new string[] { "Custom Tracks" };
        bool is_custom_bg = false;
        bool is_video_bg = false;
        if (File.Exists(folder + "/bg.trombackground"))
        {
            is_custom_bg = true;
        }
        if (File.Exists(folder + "/bg.mp4"))
        {
            is_video_bg = true;
        }
        if (is_custom_bg && is_video_bg)
        {
            item_tags = new string[] { "Custom Tracks", "Modded Background", "Video Background" };
        }
        else if (is_custom_bg)
        {
            item_tags = new string[] { "Custom Tracks", "Modded Background" };
        }
        else if (is_video_bg)
        {
            item_tags = new string[] { "Custom Tracks", "Video Background" };
        }
    }

    /// <summary>
    /// Records the chosen action before showing the popup, and hides the main close button so the
    /// window can't be closed mid-confirmation. The popup is shown through showResultPopup to get
    /// the same pop-in animation.
    /// </summary>
    private void showConfirmationWindow(bool with_animation = true, upload_action chosen_action = upload_action.upload_new)
    {
        btn_close_primary.SetActive(false);

        current_upload_action = chosen_action;
        playSFX(sfx_btnyes, 1);
        confirm_gameobject.SetActive(true);
        confirm_canvasgroup.alpha = 0;
        LeanTween.alphaCanvas(confirm_canvasgroup, 1f, 0.15f).setEaseInOutQuart();
        showResultPopup(popup_confirm_gameobject);
    }

    public void clickConfirmCancel()
    {
        // Ignores the click until the confirmation fade-in has finished.
        if (confirm_canvasgroup.alpha < 1) { return; }
        playSFX(sfx_btnno, 1);
        LeanTween.alphaCanvas(confirm_canvasgroup, 0f, 0.15f).setEaseInOutQuart().setOnComplete(() =>
        {
            confirm_gameobject.SetActive(false);
        });

        if (!GlobalVariables.localsettings.acc_reduceflashing)
        {
            LeanTween.rotateZ(popup_confirm_gameobject, 15, 0.13f).setEaseInOutQuart();
            LeanTween.scaleX(popup_confirm_gameobject, 0.0001f, 0.14f).setEaseInOutQuart().setOnComplete(() =>
            {
                popup_confirm_gameobject.SetActive(false);
            });
        }
        else
        {
            popup_confirm_gameobject.SetActive(false);
        }

        // The main close button comes back only when the update window is not open, because the
        // update window keeps it hidden while it is up.
        if (!updatewindow_gameobject.activeSelf)
        {
            btn_close_primary.SetActive(true);
        }
    }

    /// <summary>
    /// Shows the loading window first, then starts the Steamworks call for the recorded action. For
    /// updates, the update window is hidden at once instead of animated.
    /// </summary>
    public void clickConfirmConfirm()
    {
        playSFX(sfx_btnneutral, 0.4f, 1.5f);
        showLoadingWindow();
        if (current_upload_action == upload_action.upload_new)
        {
            submitToWorkshop();
        }
        else if (current_upload_action == upload_action.upload_update)
        {
            updateWorkshopItem();
            updatewindow_canvasgroup.alpha = 0;
            updatewindow_gameobject.SetActive(false);
        }
    }

    /// <summary>
    /// Creates an empty community-type item. Filling and submitting it continues in OnCreateItem
    /// once Steam returns the new id.
    /// </summary>
    private void submitToWorkshop()
    {
        if (SteamManager.Initialized)
        {
            createCallRes = CallResult<CreateItemResult_t>.Create(OnCreateItem);
            SteamAPICall_t handle = SteamUGC.CreateItem(new AppId_t(workshop_app_id), EWorkshopFileType.k_EWorkshopFileTypeCommunity);
            createCallRes.Set(handle);
        }
    }

    /// <summary>
    /// Stores the new id for later deletion or linking, then sets content folder, tags, title,
    /// description, optional mature descriptor, preview image, optional video and visibility on one
    /// update handle before submitting it.
    /// </summary>
    void OnCreateItem(CreateItemResult_t pCallback, bool bIOFailure)
    {
        createdItemID = pCallback.m_nPublishedFileId;
        updateHandle = SteamUGC.StartItemUpdate(new AppId_t(workshop_app_id), pCallback.m_nPublishedFileId);

        SteamUGC.SetItemContent(this.updateHandle, upload_params._content_folder);
        SteamUGC.SetItemTags(updateHandle, item_tags);

        SteamUGC.SetItemTitle(this.updateHandle, upload_params._title);
        SteamUGC.SetItemDescription(this.updateHandle, upload_params._description);

        if (mature_tag) { SteamUGC.AddContentDescriptor(updateHandle, EUGCContentDescriptorID.k_EUGCContentDescriptor_AnyMatureContent); }

        SteamUGC.SetItemPreview(this.updateHandle, upload_params._thumbnailimg_url);

        if (upload_params._youtube_vidid != null && upload_params._youtube_vidid != "")
        {
            SteamUGC.AddItemPreviewVideo(this.updateHandle, upload_params._youtube_vidid);
        }

        // Maps dropdown index to visibility in the order Start added the options; any other index
        // falls back to public.
        if (field_visibility.value == 0) { SteamUGC.SetItemVisibility(this.updateHandle, ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPublic); }
        else if (field_visibility.value == 1) { SteamUGC.SetItemVisibility(this.updateHandle, ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityUnlisted); }
        else if (field_visibility.value == 2) { SteamUGC.SetItemVisibility(this.updateHandle, ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPrivate); }
        else if (field_visibility.value == 3) { SteamUGC.SetItemVisibility(this.updateHandle, ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityFriendsOnly); }
        else { SteamUGC.SetItemVisibility(this.updateHandle, ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPublic); }

        // Submits with a fixed change note. The result is delivered to
        // GetWorkshopSubmissionResult.
        string changenote = "First upload of Workshop item!";
        submitResult = CallResult<SubmitItemUpdateResult_t>.Create(GetWorkshopSubmissionResult);
        SteamAPICall_t submitted = SteamUGC.SubmitItemUpdate(this.updateHandle, changenote);
        submitResult.Set(submitted);
    }

    private void updateWorkshopItem()
    {
        // Parses the decimal id stored from the dropdown list. Only the content folder and the
        // change note are set on this handle.
        ulong res = ulong.Parse(upload_params_update._steamid);
        PublishedFileId_t id = new PublishedFileId_t(res);
        UGCUpdateHandle_t updateHandle = SteamUGC.StartItemUpdate(new AppId_t(workshop_app_id), id);

        SteamUGC.SetItemContent(updateHandle, upload_params_update._content_folder);

        submitResult = CallResult<SubmitItemUpdateResult_t>.Create(GetWorkshopSubmissionResult);
        SteamAPICall_t submitted = SteamUGC.SubmitItemUpdate(updateHandle, upload_params_update._changenote);
        submitResult.Set(submitted);

        // Set so viewItemOnWorkshop opens the updated item. Because the action is update,
        // GetWorkshopSubmissionResult never deletes this item.
        createdItemID = id;
    }

    public void viewItemOnWorkshop()
    {
        // Opens the Steam overlay on the community page of createdItemID.
        SteamFriends.ActivateGameOverlayToWebPage("steam://url/CommunityFilePage/" + createdItemID, EActivateGameOverlayToWebPageMode.k_EActivateGameOverlayToWebPageMode_Default);
    }


    /// <summary>
    /// The confirmation window is deactivated once the loading fade-in completes. The wobble
    /// periods 0.06, 0.07 and 0.08 seconds keep the icons out of step.
    /// </summary>
    private void showLoadingWindow()
    {
        playSFX(sfx_drumroll, 0.5f);

        loading_gameobject.SetActive(true);
        loading_canvasgroup.alpha = 0;
        LeanTween.alphaCanvas(loading_canvasgroup, 1f, 0.15f).setEaseInOutQuart().setOnComplete(() =>
        {
            confirm_gameobject.SetActive(false);
        });

        // Icons 3 and 4 are hidden again and their tweens stopped in showResultPopup's completion.
        // The pulses on 5 and 6 run until hideResultPopup or hideSuccessWindow cancels them.
        loading_icons[3].SetActive(true);
        loading_icons[4].SetActive(true);
        loading_icons[3].transform.localScale = new Vector3(0.0001f, 0.0001f, 1);
        loading_icons[4].transform.localScale = new Vector3(0.0001f, 0.0001f, 1);
        LeanTween.scale(loading_icons[3], Vector3.one, 0.25f).setEaseOutBack();
        LeanTween.scale(loading_icons[4], Vector3.one, 0.25f).setEaseOutBack();

        loading_icons[0].transform.localEulerAngles = new Vector3(0, 0, -1f);
        LeanTween.rotateZ(loading_icons[0], 1f, 0.06f).setLoopPingPong().setEaseInOutQuad();

        loading_icons[1].transform.localEulerAngles = new Vector3(0, 0, -1f);
        LeanTween.rotateZ(loading_icons[1], 1f, 0.07f).setLoopPingPong().setEaseInOutQuad();

        loading_icons[2].transform.localEulerAngles = new Vector3(0, 0, -1f);
        LeanTween.rotateZ(loading_icons[2], 1f, 0.08f).setLoopPingPong().setEaseInOutQuad();

        loading_icons[3].transform.localEulerAngles = new Vector3(0, 0, -1f);
        LeanTween.rotateZ(loading_icons[3], 1f, 0.2f).setLoopPingPong().setEaseInOutQuad();

        loading_icons[5].transform.localScale = new Vector3(1, 1, 1);
        LeanTween.scale(loading_icons[5], new Vector3(1.04f, 1.04f, 1), 1f).setLoopPingPong().setEaseInOutQuad();
        loading_icons[6].transform.localScale = new Vector3(1, 1, 1);
        LeanTween.scale(loading_icons[6], new Vector3(1.04f, 1.04f, 1), 1.2f).setLoopPingPong().setEaseInOutQuad();
    }

    /// <summary>
    /// Pops the given popup in from near-zero width with a 15° tilt over 0.15 seconds. errorcode is
    /// only shown on the error popup. On completion the congrats popup gets its extra animations,
    /// and for every popup the loading icon tweens 0 to 3 are stopped.
    /// </summary>
    private void showResultPopup(GameObject popup_to_display, string errorcode = "")
    {
        popup_to_display.SetActive(true);
        popup_congrats_closebutton.SetActive(false);
        if (popup_to_display == popup_error_gameobject)
        {
            txt_errorcode.text = errorcode;
            playSFX(sfx_uploadfail, 0.7f, 1, 0.1f);
        }
        else if (popup_to_display == popup_congrats_gameobject)
        {
            playSFX(sfx_uploadsuccess);

            baboon_l.SetActive(true);
            baboon_r.SetActive(true);
            baboon_l_cg.alpha = 0f;
            baboon_r_cg.alpha = 0f;

            popup_congrats_toots_cg.alpha = 0f;
            popup_congrats_turds_cg.alpha = 0f;
        }
        else if (popup_to_display == popup_congrats_update_gameobject)
        {
            playSFX(sfx_uploadsuccess);
        }

        popup_to_display.transform.localEulerAngles = new Vector3(0, 0, 15f);
        // Starting at 0.0001 width and 0.1 height makes the easing spring the popup open instead
        // of fading it.
        popup_to_display.transform.localScale = new Vector3(0.0001f, 0.1f, 1);
        LeanTween.scale(popup_to_display, Vector3.one, 0.15f).setEaseOutBack();
        LeanTween.rotateZ(popup_to_display, 0f, 0.15f).setEaseOutBack().setOnComplete(() =>
        {
            //leantween baboons etc
            if (popup_to_display == popup_congrats_gameobject)
            {
                baboon_l.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-550, -420);
                baboon_l.transform.GetComponent<RectTransform>().localEulerAngles = new Vector3(0, 0, 3f);
                baboon_r.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(600, -395);
                baboon_r.transform.GetComponent<RectTransform>().localEulerAngles = new Vector3(0, 0, 3f);

                LeanTween.alphaCanvas(baboon_l_cg, 0.7f, 3f);
                LeanTween.alphaCanvas(baboon_r_cg, 0.7f, 3f);

                LeanTween.rotateZ(baboon_l, -3f, 2f).setEaseInOutQuad().setLoopPingPong();
                LeanTween.moveLocalX(baboon_l, -475, 6f).setEaseInOutQuart().setLoopPingPong();
                LeanTween.moveLocalY(baboon_l, -445, 5.5f).setEaseInOutQuart().setLoopPingPong();

                LeanTween.rotateZ(baboon_r, -3f, 2.5f).setEaseInOutQuad().setLoopPingPong();
                LeanTween.moveLocalX(baboon_r, 520, 5f).setEaseInOutQuart().setLoopPingPong();
                LeanTween.moveLocalY(baboon_r, -420, 4.5f).setEaseInOutQuart().setLoopPingPong();

                if (current_upload_action == upload_action.upload_new)
                {
                    playSFX(sfx_coin, 0.5f, 1, 1.5f);

                    // Each currency award is a random 400 to 600. The counter animates up to it,
                    // and the stored value is rounded the same way: 512.4 adds 512.
                    float toots_rando = UnityEngine.Random.Range(400f, 600f);
                    float turds_rando = UnityEngine.Random.Range(400f, 600f);

                    popup_congrats_toots_go.transform.localScale = new Vector3(0.5f, 0.0001f, 1f);
                    popup_congrats_turds_go.transform.localScale = new Vector3(0.5f, 0.0001f, 1f);

                    popup_congrats_toots_go.transform.localEulerAngles = new Vector3(0, 0, -25f);
                    popup_congrats_turds_go.transform.localEulerAngles = new Vector3(0, 0, 25f);

                    LeanTween.value(0, toots_rando, 0.45f).setEaseLinear().setDelay(1f).setOnUpdate((float v) =>
                    {
                        popup_congrats_toots_txt.text = "+" + Mathf.Round(v);
                    });
                    LeanTween.alphaCanvas(popup_congrats_toots_cg, 1f, 0.15f).setDelay(1f);
                    LeanTween.rotateZ(popup_congrats_toots_go, 0f, 2.5f).setDelay(1f).setEaseLinear();
                    LeanTween.scale(popup_congrats_toots_go, Vector3.one, 0.5f).setDelay(1f).setEaseOutBack().setOnComplete(() =>
                    {
                        LeanTween.alphaCanvas(popup_congrats_toots_cg, 0f, 0.65f).setDelay(1f);
                    });

                    LeanTween.value(0, turds_rando, 0.45f).setEaseLinear().setDelay(2f).setOnUpdate((float v) =>
                    {
                        popup_congrats_turds_txt.text = "+" + Mathf.Round(v);
                    });
                    LeanTween.alphaCanvas(popup_congrats_turds_cg, 1f, 0.15f).setDelay(2f);
                    LeanTween.rotateZ(popup_congrats_turds_go, 0f, 2.5f).setDelay(2f).setEaseLinear();
                    LeanTween.scale(popup_congrats_turds_go, Vector3.one, 0.5f).setDelay(2f).setEaseOutBack().setOnComplete(() =>
                    {
                        LeanTween.alphaCanvas(popup_congrats_turds_cg, 0f, 0.65f).setDelay(1f);
                    });

                    GlobalVariables.localsave.currency_toots += Mathf.RoundToInt(toots_rando);
                    GlobalVariables.localsave.currency_turds += Mathf.RoundToInt(turds_rando);
                    // Persists the awarded currency at once, so it survives even if the popup is
                    // never closed.
                    SaverLoader.updateSavedGame();
                }

                //flower particles
                congrats_particles.gameObject.SetActive(true);
                // Changes made through this emission module reach the particle system itself. The
                // rate ramps from 0 to 250 over two seconds, and then the close button appears.
                ParticleSystem.EmissionModule particles = congrats_particles.emission;
                particles.rateOverTime = 0;
                congrats_particles.Play();
                LeanTween.value(0, 250f, 2f).setEaseLinear().setOnUpdate((float val) =>
                {
                    particles.rateOverTime = val;
                }).setOnComplete(() =>
                {
                    popup_congrats_closebutton.SetActive(true);
                    popup_congrats_closebutton.transform.localScale = new Vector3(1, 0.0001f, 1);
                    LeanTween.scaleY(popup_congrats_closebutton, 1f, 0.15f).setEaseOutQuart();
                });
            }

            //kill loading animations
            LeanTween.cancel(loading_icons[0]);
            LeanTween.cancel(loading_icons[1]);
            LeanTween.cancel(loading_icons[2]);
            LeanTween.cancel(loading_icons[3]);
            loading_icons[3].SetActive(false);
            loading_icons[4].SetActive(false);
        });
    }

    /// <summary>
    /// Returns early while the loading overlay is below full opacity, unless clicks are currently
    /// disallowed. The agreement, error and update-success popups are closed together with the
    /// overlay.
    /// </summary>
    public void hideResultPopup()
    {
        if (loading_canvasgroup.alpha < 1 && allow_clicks) { return; }

        if (popup_agreement_gameobject.activeSelf || popup_error_gameobject.activeSelf || popup_congrats_update_gameobject.activeSelf)
        {
            playSFX(sfx_btnneutral);
            GameObject popup_to_hide = popup_agreement_gameobject;
            // When several popups are active, the agreement popup wins over the error popup, which
            // wins over the update-success popup.
            if (popup_agreement_gameobject.activeSelf)
            {
                popup_to_hide = popup_agreement_gameobject;
            }
            else if (popup_error_gameobject.activeSelf)
            {
                popup_to_hide = popup_error_gameobject;
            }
            else if (popup_congrats_update_gameobject.activeSelf)
            {
                popup_to_hide = popup_congrats_update_gameobject;
            }

            LeanTween.cancel(loading_icons[5]);
            LeanTween.cancel(loading_icons[6]);

            LeanTween.alphaCanvas(loading_canvasgroup, 0f, 0.15f).setEaseInOutQuart().setOnComplete(() =>
            {
                loading_gameobject.SetActive(false);
            });
            LeanTween.rotateZ(popup_to_hide, 25f, 0.14f).setEaseInOutQuart();
            LeanTween.scaleX(popup_to_hide, 0.0001f, 0.15f).setEaseInOutQuart().setOnComplete(() =>
            {
                btn_close_primary.gameObject.SetActive(true);
                popup_to_hide.SetActive(false);
            });

        }

        // The new-item success popup is closed in two stages. Clicks are blocked, the popup
        // squashes, the close button folds away and emission stops, and hideSuccessWindow finishes
        // after 1.15 seconds.
        if (popup_congrats_gameobject.activeSelf)
        {
            allow_clicks = false;
            playSFX(sfx_ting);
            LeanTween.scale(popup_congrats_gameobject, new Vector3(1.35f, 0.9f, 1), 0.1f).setEaseOutQuart().setOnComplete(() =>
            {
                LeanTween.scale(popup_congrats_gameobject, new Vector3(1, 1, 1), 0.75f).setEaseOutBack();
            });
            LeanTween.scaleY(popup_congrats_closebutton, 0.0001f, 0.15f).setEaseOutQuart().setOnComplete(() =>
            {
                popup_congrats_closebutton.SetActive(false);
            });
            ParticleSystem.EmissionModule particles = congrats_particles.emission;
            particles.rateOverTime = 0;
            // Invoke finds the method by its name string, so renaming hideSuccessWindow breaks
            // this call.
            Invoke("hideSuccessWindow", 1.15f);
        }
    }

    /// <summary>
    /// Resets the upload form for the next item, stops the particles, pulses and baboon loops, and
    /// fades out the overlay. Clicks are allowed again only after the popup has squashed away.
    /// </summary>
    private void hideSuccessWindow()
    {
        resetWorkshopWindow();

        congrats_particles.Stop();
        congrats_particles.gameObject.SetActive(false);

        LeanTween.cancel(loading_icons[5]);
        LeanTween.cancel(loading_icons[6]);

        LeanTween.cancel(baboon_l);
        LeanTween.cancel(baboon_r);
        baboon_l.SetActive(false);
        baboon_r.SetActive(false);

        LeanTween.alphaCanvas(loading_canvasgroup, 0f, 0.15f).setEaseInOutQuart().setOnComplete(() =>
        {
            loading_gameobject.SetActive(false);
        });
        LeanTween.rotateZ(popup_congrats_gameobject, 25f, 0.14f).setEaseInOutQuart();
        LeanTween.scaleX(popup_congrats_gameobject, 0.0001f, 0.15f).setEaseInOutQuart().setOnComplete(() =>
        {
            allow_clicks = true;
            popup_congrats_gameobject.SetActive(false);
        });
    }

    //_________________________________________________________________________
    void GetWorkshopSubmissionResult(SubmitItemUpdateResult_t result, bool bIOFailure)
    {
        if (result.m_bUserNeedsToAcceptWorkshopLegalAgreement)
        {
            //check if the user needs to accept the workshop legal agreement or not - if yes, remove the item and show the agreement popup
            if (current_upload_action == upload_action.upload_new) { SteamUGC.DeleteItem(createdItemID); }
            showResultPopup(popup_agreement_gameobject);
        }
        else
        {
            //fail or success?
            if (bIOFailure || result.m_eResult != EResult.k_EResultOK)
            {
                //failed - remove item
                if (current_upload_action == upload_action.upload_new) { SteamUGC.DeleteItem(createdItemID); }
                // The error text is the enum name of the Steam result code.
                showResultPopup(popup_error_gameobject, result.m_eResult.ToString());
            }
            else
            {
                if (result.m_eResult == EResult.k_EResultOK)
                {
                    if (current_upload_action == upload_action.upload_new)
                    {
                        showResultPopup(popup_congrats_gameobject);
                    }
                    else if (current_upload_action == upload_action.upload_update)
                    {
                        showResultPopup(popup_congrats_update_gameobject);
                    }
                }
                else
                {
                    if (current_upload_action == upload_action.upload_new) { SteamUGC.DeleteItem(createdItemID); }
                    showResultPopup(popup_error_gameobject, result.m_eResult.ToString());
                }
            }

        }
    }

    //_________________________________________________________________________
    public void checkUploadStatus(UGCUpdateHandle_t handle)
    {
        // Reads the bytes processed and the total for the given update handle.
        ulong progress, total;
        SteamUGC.GetItemUpdateProgress(handle, out progress, out total);
    }

    public void redirectToLegal(CreateItemResult_t pCallback)
    {
        // Opens the Workshop legal agreement in the Steam overlay, and does nothing when Steam
        // isn't initialized.
        if (SteamManager.Initialized)
            SteamFriends.ActivateGameOverlayToWebPage("https://steamcommunity.com/sharedfiles/workshoplegalagreement", EActivateGameOverlayToWebPageMode.k_EActivateGameOverlayToWebPageMode_Default);
    }

    public void openWorkshopAgreement()
    {
        // Same overlay page as redirectToLegal, taking no parameter, for use from UI buttons.
        if (SteamManager.Initialized)
            SteamFriends.ActivateGameOverlayToWebPage("https://steamcommunity.com/sharedfiles/workshoplegalagreement", EActivateGameOverlayToWebPageMode.k_EActivateGameOverlayToWebPageMode_Default);
    }
}
