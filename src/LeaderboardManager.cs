/*
 * Shows a Steam leaderboard for one track in a sliding window with three tabs: friends, around the
 * user and global. openWindow stores the track reference and pending score, then selects tab 0;
 * each tab click looks the leaderboard up by name through SteamUserStats, and the find callback
 * may upload the pending score before downloading up to 15 entries. The download callback copies
 * entries into LeaderboardDataset and fills the 15 cached score rows, or shows an error panel. The
 * readytoclick and tabs_locked flags gate tab clicks and closing while requests and animations
 * run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Steamworks;

public class LeaderboardManager : MonoBehaviour
{
    /// <summary>
    /// Leaderboard handle from the last find callback, used for both upload and download requests.
    /// </summary>
    private SteamLeaderboard_t s_currentLeaderboard;
    /// <summary>
    /// Set by every find callback, including failed ones, and checked by UpdateScore before
    /// uploading.
    /// </summary>
    private bool s_initialized = false;

    private CallResult<LeaderboardFindResult_t> m_findResult = new CallResult<LeaderboardFindResult_t>();
    private CallResult<LeaderboardScoreUploaded_t> m_uploadResult = new CallResult<LeaderboardScoreUploaded_t>();
    private CallResult<LeaderboardScoresDownloaded_t> m_downloadResult = new CallResult<LeaderboardScoresDownloaded_t>();

    /// <summary>
    /// Chosen by clickTab and read by GetLeaderBoardData to pick the download range.
    /// </summary>
    private ELeaderboardDataRequest requestType;

    public GameObject fullwindow;
    public Text txt_trackname;
    private int score_to_submit; //0 if we're not trying to submit

    public CanvasGroup bgblocker;
    public GameObject loadingspinner;
    public GameObject scoreboard;

    /// <summary>
    /// Set when Steam or the leaderboard can't be reached so tabs stop responding; cleared by
    /// openWindow and a successful find.
    /// </summary>
    private bool tabs_locked = false;

    /// <summary>
    /// Index of the selected tab; openWindow sets 999 so no real tab matches it.
    /// </summary>
    int activetab;

    /// <summary>
    /// False until the first tab click after opening, which plays the open sound instead of the tab
    /// sound.
    /// </summary>
    public bool window_open = false;

    // Data structure to hold leaderboard data
    public struct LeaderboardData
    {
        public string username;
        public int rank;
        public int score;
    }

    // Container to hold the data set
    List<LeaderboardData> LeaderboardDataset = new List<LeaderboardData>();

    string leaderboardName = "";

    /// <summary>
    /// Row objects and their text fields, taken from the scoreboard's first 15 children in Awake.
    /// </summary>
    GameObject[] scores = new GameObject[15];
    ScoreListing[] scorelistings = new ScoreListing[15];

    /// <summary>
    /// Each tab uses child 0 for its label Text and child 2 for its glow-line Image.
    /// </summary>
    public GameObject[] tabs = new GameObject[3];

    /// <summary>
    /// Gates tab clicks and closing; false for 0.5 s after a tab switch and after closing until the
    /// next openWindow.
    /// </summary>
    private bool readytoclick = true;
    public GameObject[] errors = new GameObject[2]; //leaderboard offline, leaderboard no scores

    public GameObject helppanel;

    private AudioSource sfx = new AudioSource();

    public AudioClip[] clips = new AudioClip[3];

    /// <summary>
    /// Maps a leaderboard name to the highest score checkScore will upload for it.
    /// </summary>
    private Dictionary<string, int> base_game_max_scores = new Dictionary<string, int>();

    // Store label, ranks, and score text fields per row.
    struct ScoreListing
    {
        public Text txt_ranknum, txt_username, txt_score;
    }

    /// <summary>
    /// Hides the window and this object at load, caches the 15 rows and empties them, so openWindow
    /// finds a blank board.
    /// </summary>
    void Awake()
    {
        populateMaxScores();

        fullwindow.SetActive(false);
        transform.gameObject.SetActive(false);

        // Needs scoreboard to have at least 15 children, each with Text components on children 1
        // to 3.
        for (int i = 0; i < 15; i++)
        {
            scores[i] = scoreboard.transform.GetChild(i).gameObject;
            ScoreListing tempsc = new ScoreListing();
            tempsc.txt_ranknum = scoreboard.transform.GetChild(i).GetChild(1).GetComponent<Text>();
            tempsc.txt_username = scoreboard.transform.GetChild(i).GetChild(2).GetComponent<Text>();
            tempsc.txt_score = scoreboard.transform.GetChild(i).GetChild(3).GetComponent<Text>();

            scorelistings[i] = tempsc;
        }

        // Replaces the field's initial value with this object's AudioSource, which playSfx plays
        // every clip through.
        sfx = transform.GetComponent<AudioSource>();

        clearScoreboard();
    }

    private void populateMaxScores()
    {
        // Cleared first because Dictionary.Add throws on a key already present, so a second call
        // would fail.
        base_game_max_scores.Clear();

        // Keys must equal the trackref given to openWindow, since checkScore looks up
        // leaderboardName.
        base_game_max_scores.Add("alsosprach", 1253420);
        base_game_max_scores.Add("anthem", 3224000);
        base_game_max_scores.Add("areuready", 5041200);
        base_game_max_scores.Add("arirang", 5026400);
        base_game_max_scores.Add("auld", 8252800);
        base_game_max_scores.Add("baboons", 3610200);
        base_game_max_scores.Add("ballgame", 4450300);
        base_game_max_scores.Add("barberofseville", 10619110);
        base_game_max_scores.Add("beethovensfifth", 7301130);
        base_game_max_scores.Add("birthday", 5759400);
        base_game_max_scores.Add("blowfly", 7202180);
        base_game_max_scores.Add("bluedanube", 8894000);
        base_game_max_scores.Add("cancanoffenbach", 12371620);
        base_game_max_scores.Add("carolofthebells", 14508990);
        base_game_max_scores.Add("chopsticks", 5656200);
        base_game_max_scores.Add("cmdrtokyo", 5589440);
        base_game_max_scores.Add("crtmountain", 9371800);
        base_game_max_scores.Add("dansemacabre", 16918380);
        base_game_max_scores.Add("dbtriverside", 6552230);
        base_game_max_scores.Add("eine", 8293800);
        base_game_max_scores.Add("einefinal", 9476300);
        base_game_max_scores.Add("entertainer", 4986300);
        base_game_max_scores.Add("flightofthebumblebee", 10619190);
        base_game_max_scores.Add("fourseasonssummer", 15766960);
        base_game_max_scores.Add("funiculi", 7061390);
        base_game_max_scores.Add("gladiators", 5007200);
        base_game_max_scores.Add("godrymg", 9388600);
        base_game_max_scores.Add("godsave", 2430700);
        base_game_max_scores.Add("gymnopedie", 5355100);
        base_game_max_scores.Add("habanera", 12587400);
        base_game_max_scores.Add("hallomountainking", 11188080);
        base_game_max_scores.Add("havanagila", 9519800);
        base_game_max_scores.Add("hellomababy", 10080940);
        base_game_max_scores.Add("hinonacional", 7162600);
        base_game_max_scores.Add("hotrsun", 5919910);
        base_game_max_scores.Add("hungrapnotwo", 18497070);
        base_game_max_scores.Add("hungdancenofive", 9740540);
        base_game_max_scores.Add("jarabe", 8118960);
        base_game_max_scores.Add("jinglebells", 7633170);
        base_game_max_scores.Add("killbots", 4378900);
        base_game_max_scores.Add("korobeiniki", 12599980);
        base_game_max_scores.Add("lamars", 4064510);
        base_game_max_scores.Add("mare", 4571600);
        base_game_max_scores.Add("marsholst", 6311790);
        base_game_max_scores.Add("merengue", 5526900);
        base_game_max_scores.Add("molihua", 4386000);
        base_game_max_scores.Add("nobmountain", 9059690);
        base_game_max_scores.Add("ocanada", 2824100);
        base_game_max_scores.Add("ochanukah", 13239370);
        base_game_max_scores.Add("odannyboy", 4213700);
        base_game_max_scores.Add("ode", 5662660);
        base_game_max_scores.Add("omacdonald", 6356500);
        base_game_max_scores.Add("otennenbaum", 7004400);
        base_game_max_scores.Add("potritz", 13592950);
        base_game_max_scores.Add("rosamunde", 6287300);
        base_game_max_scores.Add("rhapsodyinblue", 15240770);
        base_game_max_scores.Add("sailorshornpipe", 9361520);
        base_game_max_scores.Add("saintsgomarchingin", 5707640);
        base_game_max_scores.Add("sakura", 3078300);
        base_game_max_scores.Add("silentnight", 6197220);
        base_game_max_scores.Add("skabone", 12907700);
        base_game_max_scores.Add("skeletonrag", 12550610);
        base_game_max_scores.Add("skiptomylou", 4777900);
        base_game_max_scores.Add("skyzeremix", 11435150);
        base_game_max_scores.Add("starsandstripes", 10565400);
        base_game_max_scores.Add("stjamestrombonery", 5014320);
        base_game_max_scores.Add("sugarplum", 4906740);
        base_game_max_scores.Add("taps", 712920);
        base_game_max_scores.Add("tchampmedley", 14730780);
        base_game_max_scores.Add("toccatafugue", 10662320);
        base_game_max_scores.Add("tundra", 3766800);
        base_game_max_scores.Add("warmup", 2618000);
        base_game_max_scores.Add("williamtell", 8072500);
        base_game_max_scores.Add("wpmarch", 8818480);

        base_game_max_scores.Add("cresurrections", 11494790);
        base_game_max_scores.Add("cscatteredandlost", 14930340);
        base_game_max_scores.Add("cspiritofhospitality", 6069760);
        base_game_max_scores.Add("cstarjump", 12015710);
        base_game_max_scores.Add("cconfrontingmyself", 13815990);
        base_game_max_scores.Add("cfirststeps", 9418800);
        base_game_max_scores.Add("cheartofthemountain", 10818560);
        base_game_max_scores.Add("cmadandtheo", 7655540);
        base_game_max_scores.Add("creachforthesummit", 13943290);
        base_game_max_scores.Add("creflection", 7250440);

        base_game_max_scores.Add("utdrworldrev", 8306220);
        base_game_max_scores.Add("utdrasgore", 10776030);
        base_game_max_scores.Add("utdrbattlehero", 10572380);
        base_game_max_scores.Add("utdrbigshot", 10649340);
        base_game_max_scores.Add("utdrbonetrousle", 5071560);
        base_game_max_scores.Add("utdrcybersworld", 11007160);
        base_game_max_scores.Add("utdrdummy", 12323140);
        base_game_max_scores.Add("utdrhopesdreams", 12430010);
        base_game_max_scores.Add("utdrkillerqueen", 8824590);
        base_game_max_scores.Add("utdrmegalo", 13118160);
        base_game_max_scores.Add("utdrmetalcrusher", 5238880);
        base_game_max_scores.Add("utdrpandpalace", 7266380);
        base_game_max_scores.Add("utdrrudebust", 6076060);
        base_game_max_scores.Add("utdrscarletf", 7193980);
        base_game_max_scores.Add("utdrblackknife", 5745880);
        base_game_max_scores.Add("utdrdsancnnight", 10526350);
        base_game_max_scores.Add("utdrthirdsanc", 23271540);
        base_game_max_scores.Add("utdrtvworld", 9039370);
        base_game_max_scores.Add("utdritstvtime", 12820650);
        base_game_max_scores.Add("utdrguardian", 16002080);
        base_game_max_scores.Add("utdrsword", 6878280);

        base_game_max_scores.Add("ptyeehawdb", 9569350);
        base_game_max_scores.Add("ptbyebyethere", 13589610);
        base_game_max_scores.Add("ptcoldspaghetti", 10939250);
        base_game_max_scores.Add("ptdeservioli", 15295480);
        base_game_max_scores.Add("ptetwahwahs", 12329360);
        base_game_max_scores.Add("ptfuniculiholiday", 4857760);
        base_game_max_scores.Add("ptgoodeatin", 13487990);
        base_game_max_scores.Add("ptitspizzatime", 13314600);
        base_game_max_scores.Add("ptkidsmenu", 15625340);
        base_game_max_scores.Add("ptoreganomirage", 13125640);
        base_game_max_scores.Add("ptpizzadeluxe", 7885460);
        base_game_max_scores.Add("ptpumpinhs", 7554370);
        base_game_max_scores.Add("ptputonashow", 10833110);
        base_game_max_scores.Add("ptunexpectancy", 16181220);
    }

    private void playSfx(int clip_index) //0 = open, 1 = confirm, 2 = cancel
    {
        // Only one clip sounds at a time, since each call reuses the same source.
        sfx.clip = clips[clip_index];
        sfx.Play();
    }

    /// <summary>
    /// Stores the track and pending score, clears errors, help and rows, slides the window up from
    /// 1200 units below in 0.35 s while the backdrop fades to 0.75, then loads the friends tab.
    /// </summary>
    public void openWindow(string trackref, string trackname, int score)
    {
        leaderboardName = trackref;
        score_to_submit = score;

        txt_trackname.text = trackname;
        bgblocker.alpha = 0;

        fullwindow.transform.localPosition = new Vector3(0, -1200, 0);

        errors[0].SetActive(false);
        errors[1].SetActive(false);
        errors[2].SetActive(false);

        helppanel.SetActive(false);

        clearScoreboard();

        transform.gameObject.SetActive(true);
        fullwindow.SetActive(true);
        playSfx(0);

        LeanTween.moveLocalY(fullwindow, 0, 0.35f).setEaseOutQuint();
        LeanTween.alphaCanvas(bgblocker, 0.75f, 0.35f).setEaseInOutQuad();

        // 999 matches no tab, so the clickTab(0) call below passes its already-active check even
        // when tab 0 was last used.
        activetab = 999;

        // Needed because closeWindow leaves readytoclick false and a failed connection leaves
        // tabs_locked true.
        readytoclick = true;

        tabs_locked = false;

        clickTab(0);
    }

    /// <summary>
    /// Ignored during the 0.5 s tab cool-down; the window drops back down in 0.2 s and both objects
    /// are deactivated once the 0.21 s backdrop fade completes.
    /// </summary>
    public void closeWindow()
    {
        if (readytoclick)
        {
            playSfx(2);
            window_open = false;
            readytoclick = false;
            LeanTween.moveLocalY(fullwindow, -1200, 0.2f).setEaseInQuint();
            LeanTween.alphaCanvas(bgblocker, 0, 0.21f).setEaseInOutQuad().setOnComplete(deacGameobjects);
        }
    }

    /// <summary>
    /// Starts the spinner, then either shows error 0 when Steam isn't initialized or asks Steam
    /// asynchronously for the leaderboard named leaderboardName.
    /// </summary>
    private void connectToLeaderboards()
    {
        //turn on loading window
        loadingspinner.SetActive(true);
        // Cancelling first keeps repeated tab clicks from stacking spin tweens; the loop turns the
        // spinner one full circle per second.
        LeanTween.cancel(loadingspinner);
        LeanTween.rotateAroundLocal(loadingspinner, new Vector3(0, 0, 1), -360, 1).setLoopClamp();

        if (!SteamManager.Initialized)
        {
            displayFailState(0);
            return;
        }

        SteamAPICall_t handle = SteamUserStats.FindLeaderboard(leaderboardName);
        m_findResult.Set(handle, OnLeaderboardFindResult);
    }
    /// <summary>
    /// Runs when the find request completes; a missing leaderboard, a zero handle or an I/O failure
    /// shows error 1 and locks the tabs.
    /// </summary>
    private void OnLeaderboardFindResult(LeaderboardFindResult_t pCallback, bool failure)
    {
        s_currentLeaderboard = pCallback.m_hSteamLeaderboard;
        s_initialized = true;

        if (pCallback.m_bLeaderboardFound == 0 || pCallback.m_hSteamLeaderboard.m_SteamLeaderboard == 0 || failure)
        {
            displayFailState(1);
            return;
        }
        
        tabs_locked = false;

        // Uploads only a positive score while GlobalVariables.practicemode is 1, then zeroes
        // score_to_submit so later tab switches in this window don't submit again.
        if (score_to_submit > 0 && GlobalVariables.practicemode == 1)
        {
            checkScore(score_to_submit);

            score_to_submit = 0;

            // The download is requested right after the upload call, without waiting for its
            // result.
            GetLeaderBoardData();
        }
        else
        {
            GetLeaderBoardData();
        }
    }

    /// <summary>
    /// Called when the closing backdrop fade completes.
    /// </summary>
    void deacGameobjects()
    {
        transform.gameObject.SetActive(false);
        fullwindow.SetActive(false);
    }

    /// <summary>
    /// Empties all 15 rows and hides them; populateScoreBoard reactivates the ones it fills.
    /// </summary>
    private void clearScoreboard()
    {
        foreach (ScoreListing sl in scorelistings)
        {
            sl.txt_ranknum.text = "";
            sl.txt_username.text = "";
            sl.txt_score.text = "";
        }

        foreach (GameObject s in scores) {
          s.SetActive(false);
        }
    }

    /// <summary>
    /// Only opens a hidden panel, growing it from almost zero height to full in 0.1 s.
    /// </summary>
    public void clickHelp()
    {
        if(!helppanel.activeSelf)
        {
            playSfx(2);
            helppanel.transform.localScale = new Vector3(1, 0.0001f, 1);
            helppanel.SetActive(true);

            LeanTween.scaleY(helppanel, 1, 0.1f).setEaseOutQuint();
        }
    }

    /// <summary>
    /// Shrinks the panel in 0.1 s but deactivates it 1.95 s later; until then it stays active, so
    /// clickHelp does nothing.
    /// </summary>
    public void closeHelp()
    {
        LeanTween.scaleY(helppanel, 0.0001f, 0.1f).setEaseOutQuint();
        playSfx(2);
        // Invoke finds the method by name, so renaming deachelp needs this string changed too.
        Invoke("deachelp", 1.95f);
    }

    private void deachelp()
    {
        helppanel.SetActive(false);
    }

    /// <summary>
    /// Fills at most 15 rows from LeaderboardDataset; extra entries are ignored.
    /// </summary>
    private void populateScoreBoard()
    {
        clearScoreboard();

        for (int i = 0; i < LeaderboardDataset.Count; i++)
        {
            if(i < 15)
            {
                ScoreListing sl = scorelistings[i];

                sl.txt_ranknum.text = LeaderboardDataset[i].rank.ToString();
                sl.txt_username.text = LeaderboardDataset[i].username.ToString();
                // "n0" adds the current culture's group separators and no decimals.
                sl.txt_score.text = LeaderboardDataset[i].score.ToString("n0");

                scores[i].SetActive(true);
                scores[i].transform.localScale = new Vector3(1, 0.0001f, 1);
                // Rows pop in 0.01 s apart, so row 14 starts after 0.14 s.
                LeanTween.scaleY(scores[i], 1, 0.2f).setDelay(i * 0.01f).setEaseOutBounce();

            }
        }
    }

    /// <summary>
    /// Does nothing when the tab is already active, within 0.5 s of the last switch, or while tabs
    /// are locked.
    /// </summary>
    public void clickTab(int tabindex) //0 = friends, 1 = around user, 2 = global
    {
        if (tabindex != activetab && readytoclick && !tabs_locked)
        {
            if (!window_open)
            {
                playSfx(0);
                window_open = true;
            }
            else
            {
                playSfx(2);
            }

            clearScoreboard();

            errors[0].SetActive(false);
            errors[1].SetActive(false);
            errors[2].SetActive(false);

            // Blocks further clicks and closing for 0.5 s; reactivateClicks is called by name.
            readytoclick = false;
            Invoke("reactivateClicks", 0.5f);
            if (tabindex == 0)
            {
                requestType = ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends;
            }
            else if (tabindex == 1)
            {
                requestType = ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser;
            }
            else if (tabindex == 2)
            {
                requestType = ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal;
            }

            activetab = tabindex;
            // Animation starts before the request, so the tab highlights while the spinner runs.
            animateTab(tabindex);
            connectToLeaderboards();
        }
    }

    /// <summary>
    /// Highlights the chosen tab, with a yellow glow line popping from 1.2 by 3.5 down to normal
    /// size and a white full-size label, and dims the rest to grey with labels at 80% scale; 999
    /// dims all three.
    /// </summary>
    private void animateTab(int tabindex)
    {
        if (tabindex != 999)
        {
            GameObject glowline = tabs[tabindex].transform.GetChild(2).gameObject;
            LeanTween.cancel(glowline);
            glowline.transform.localScale = new Vector3(1.2f, 3.5f, 1);
            LeanTween.scale(glowline, new Vector3(1, 1, 1), 0.2f).setEaseOutQuart();
            tabs[tabindex].transform.GetChild(2).GetComponent<Image>().color = new Color(1f, 1f, 0.0f, 1f);

            GameObject tabtext = tabs[tabindex].transform.GetChild(0).gameObject;
            LeanTween.cancel(tabtext);
            LeanTween.scale(tabtext, new Vector3(1f, 1f, 1f), 0.2f).setEaseOutBounce();
            tabtext.transform.GetComponent<Text>().color = new Vector4(1f, 1f, 1f, 1f);
        }

        for(int i = 0; i < 3; i++)
        {
            if(i != tabindex)
            {
                tabs[i].transform.GetChild(2).GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1f);

                GameObject tabtext = tabs[i].transform.GetChild(0).gameObject;
                LeanTween.cancel(tabtext);
                LeanTween.scale(tabtext, new Vector3(0.8f, 0.8f, 1f), 0.2f).setEaseOutQuart();
                tabtext.transform.GetComponent<Text>().color = new Vector4(0.4f, 0.4f, 0.4f, 1f);
            }
        }
    }

    private void reactivateClicks()
    {
        readytoclick = true;
    }

    /// <summary>
    /// Uploads only when leaderboardName is in base_game_max_scores and score does not exceed its
    /// limit: for "taps", 712920 is sent but 712921 is not, and unknown names are never sent.
    /// </summary>
    private void checkScore(int score)
    {
        int score_to_update = score;
        int max_score = 0;

        if(base_game_max_scores.TryGetValue(leaderboardName, out max_score))
        {
            if (score <= max_score)
            {
                UpdateScore(score_to_update);
            }
        }
    }

    /// <summary>
    /// Skipped when no find callback has arrived yet; KeepBest has Steam keep the higher of the
    /// stored and new score, and no extra details are attached.
    /// </summary>
    private void UpdateScore(int score)
    {
        if (s_initialized)
        {
            SteamAPICall_t handle = SteamUserStats.UploadLeaderboardScore(s_currentLeaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, score, null, 0);
            m_uploadResult.Set(handle, OnLeaderboardUploadResult);

        }

    }

    /// <summary>
    /// Stops the spinner and shows error panel whichstate: 0 when Steam isn't initialized, 1 when
    /// the leaderboard isn't found, 2 when a download has no entries. States 0 and 1 lock and dim
    /// every tab; state 2 leaves them usable so another tab can be tried. The panel bounces from
    /// near-zero to full size in 0.5 s.
    /// </summary>
    private void displayFailState(int whichstate)
    {
        LeanTween.cancel(loadingspinner);
        loadingspinner.SetActive(false);

        if(whichstate != 2)
        {
            tabs_locked = true;
            animateTab(999);
        }

        errors[whichstate].transform.localScale = new Vector3(0.001f, 0.001f, 1f);
        errors[whichstate].SetActive(true);
        LeanTween.scale(errors[whichstate], new Vector3(1f, 1f, 1f), 0.5f).setEaseOutBounce();
    }
    private void OnLeaderboardUploadResult(LeaderboardScoreUploaded_t pCallback, bool failure)
    {
        
    }

    /// <summary>
    /// Requests entries for the current requestType: global and friends ask for ranks 1 to entries,
    /// while around-user asks for offsets -7 to 7, up to seven above and below the user plus the
    /// user, 15 rows in all.
    /// </summary>
    public void GetLeaderBoardData(int entries = 15)
    {
        // check type
        switch (requestType)
        {
            case ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal:
                SteamAPICall_t handle0 = SteamUserStats.DownloadLeaderboardEntries(s_currentLeaderboard, requestType, 1, entries);
                m_downloadResult.Set(handle0, OnLeaderboardDownloadResult);
                break;

            case ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser:
                SteamAPICall_t handle1 = SteamUserStats.DownloadLeaderboardEntries(s_currentLeaderboard, requestType, -7, 7);
                m_downloadResult.Set(handle1, OnLeaderboardDownloadResult);
                break;

            case ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends:
                SteamAPICall_t handle2 = SteamUserStats.DownloadLeaderboardEntries(s_currentLeaderboard, requestType, 1, entries);
                m_downloadResult.Set(handle2, OnLeaderboardDownloadResult);
                break;

            default:
                break;
        }
    }
    /// <summary>
    /// Copies each downloaded entry's user display name, global rank and score into
    /// LeaderboardDataset, stops the spinner, and then fills the rows or shows error 2 when nothing
    /// came back.
    /// </summary>
    private void OnLeaderboardDownloadResult(LeaderboardScoresDownloaded_t pCallback, bool failure)
    {
        // Local variables to store the leaderboard data
        LeaderboardEntry_t leaderboardEntry;
        // Cleared first so a previous tab's rows don't carry over.
        LeaderboardDataset.Clear(); // Resets the set

        // Loop through earch highscore entry in order to gain  access to the data
        for (int index = 0; index < pCallback.m_cEntryCount; index++)
        {
            // Get the downloaded entry
            SteamUserStats.GetDownloadedLeaderboardEntry(pCallback.m_hSteamLeaderboardEntries, index, out leaderboardEntry, null, 0);

            LeaderboardData score_to_add = new LeaderboardData();

            score_to_add.username = SteamFriends.GetFriendPersonaName(leaderboardEntry.m_steamIDUser);
            score_to_add.rank = leaderboardEntry.m_nGlobalRank;
            score_to_add.score = leaderboardEntry.m_nScore;

            LeaderboardDataset.Add(score_to_add); // Adds the data to our set
        }

        LeanTween.cancel(loadingspinner);
        loadingspinner.SetActive(false);

        if (pCallback.m_cEntryCount > 0)
        {
            populateScoreBoard();
        }
        else
        {
            displayFailState(2);
        }
        
    }
}
