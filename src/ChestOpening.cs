/*
 * Runs a click-to-open prize chest sequence. startUnlockAnim picks a prize index from
 * unlock_location and the saved progression counters, shows the chest and prize, and after 0.8 s
 * lets clicks through. Each clickChest call counts down and shakes the chest through tweens and
 * rigidbody forces. At zero, finishClicks advances the progression in GlobalVariables.localsave,
 * saves, flashes and reveals the prize panel, and 8.25 s later showOK sets achievements and shows
 * the OK button. clickOK then calls whichever of csc or tsc is assigned, and clears screenopen
 * 0.65 s later; canclick, clickcount and screenopen carry the state between these steps.
 */
using UnityEngine;
using UnityEngine.UI;

using System;

using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

public class ChestOpening : MonoBehaviour
{
    /// <summary>
    /// Compared against "cards", "treblebaboon" and "bassbaboon"; any other value leaves the prize
    /// index at 0 and changes no progression counter.
    /// </summary>
    public string unlock_location = "";
    /// <summary>
    /// One-element placeholder: startUnlockAnim sees Length &lt; 2 and fills in the 15 localized
    /// names on first use only, so later locale changes are not picked up by this instance.
    /// </summary>
    string[] unlocknames = { "" };
	/// <summary>
	/// Indexed by the same prize index as unlocknames, so slot n must hold the image for name n.
	/// </summary>
	public Sprite[] unlockimages = new Sprite[15];

    /// <summary>
    /// csc is tested before tsc in clickOK and finishClicks, so when both are assigned only csc is
    /// used.
    /// </summary>
    public CardSceneController csc;
    public TootVesselSceneScript tsc;
	

	/// <summary>
	/// Starting click count; startUnlockAnim replaces it with 10 when acc_reducechestclicks is on.
	/// </summary>
	int maxclickcount = 99;
	/// <summary>
	/// Decremented by clickChest, which also derives effect strength from 100 - clickcount.
	/// </summary>
	int clickcount = 20;
	/// <summary>
	/// Stays true from startUnlockAnim until 0.65 s after clickOK.
	/// </summary>
	public bool screenopen;
	public Text itemnametxt;
	public Image itemimage;

	public RainbowEffect rescript;
	public GameObject itemstarburst;
	public GameObject okbtn;

	/// <summary>
	/// False during the chest's entry tween and again once finishClicks runs, so clicks in those
	/// windows are ignored.
	/// </summary>
	bool canclick;

	public CanvasGroup starburstcg;
    public Rigidbody chestbody;
    public GameObject chestobj;

    public GameObject chestpanel;
    public CanvasGroup chestcg;
	public GameObject clicktext1;
	public GameObject clicktext2;
	public GameObject clicktext3;
	public GameObject clicktext_localized;
	public GameObject clicknum;
	public Text clickcount1;
	public Text clickcount2;

    public GameObject prizepanel;

	public CanvasGroup flasher;

    public AudioSource mus_chest;
    public AudioSource sfx_clicking;
    public AudioSource sfx_chest_got;
    public AudioSource sfx_airhorn;
    public AudioSource sfx_okclick;

	string localecode = "";

    // Start is called before the first frame update
    void Start()
    {
        transform.gameObject.SetActive(true);
        okbtn.SetActive(false);

        chestobj.SetActive(false);
        chestpanel.SetActive(false);
        prizepanel.SetActive(false);

        // The locale is read once here and chooses the prompt: English codes show three separate
        // text objects, every other code shows the single localized one.
        localecode = LocalizationSettings.SelectedLocale.Identifier.Code;

        // Clears any tweens already on the prompt objects before new endless ping-pong loops are
        // attached, so pulses do not stack.
        LeanTween.cancel(clicktext1);
        LeanTween.cancel(clicktext2);
        LeanTween.cancel(clicktext3);
        LeanTween.cancel(clicktext_localized);
        
        if (localecode == "en" || localecode == "en-US" || localecode == "en-GB") {
            clicktext1.SetActive(true);
            clicktext2.SetActive(true);
            clicktext3.SetActive(true);
            clicktext_localized.SetActive(false);

        	clicktext1.transform.localScale = new Vector3(0.85f, 0.85f, 1.0f);
        	LeanTween.scale(clicktext1, new Vector3(1.0f, 1.0f, 1.0f), 0.2f).setEaseInOutQuint().setLoopPingPong();
        	
        	clicktext2.transform.localScale = new Vector3(0.85f, 0.85f, 1.0f);
        	// The 0.04 s and 0.08 s delays stagger the three pulses into a ripple across the
        	// words.
        	LeanTween.scale(clicktext2, new Vector3(1.0f, 1.0f, 1.0f), 0.2f).setDelay(0.04f).setEaseInOutQuint().setLoopPingPong();
        	
        	clicktext3.transform.localScale = new Vector3(0.85f, 0.85f, 1.0f);
        	LeanTween.scale(clicktext3, new Vector3(1.0f, 1.0f, 1.0f), 0.2f).setDelay(0.08f).setEaseInOutQuint().setLoopPingPong();
        } else {
            clicktext1.SetActive(false);
            clicktext2.SetActive(false);
            clicktext3.SetActive(false);
            clicktext_localized.SetActive(true);
            
            clicktext_localized.transform.localScale = new Vector3(0.85f, 0.85f, 1.0f);
            LeanTween.scale(clicktext_localized, new Vector3(1.0f, 1.0f, 1.0f), 0.2f).setEaseInOutQuint().setLoopPingPong();
        }

        // Endless linear spin of the starburst, one full turn every 14 s.
        LeanTween.rotateAround(itemstarburst, new Vector3(0.0f, 0.0f, 360.0f), 360.0f, 14.0f).setEaseLinear().setLoopClamp();
    }

    void logMessage(string msg) {
    }

    [SerializeField] private StringLocalizer string_localizer;

    public void startUnlockAnim() {
        // Names are fetched lazily here rather than in Start, in the same order as unlockimages.
        if (unlocknames.Length < 2) {
            unlocknames = new string[] {string_localizer.getLocalizedText("chestseq_item_silver_tromb"),
                                        string_localizer.getLocalizedText("chestseq_item_red_tromb"),
                                        string_localizer.getLocalizedText("chestseq_item_blue_tromb"),
                                        string_localizer.getLocalizedText("chestseq_item_green_tromb"),
                                        string_localizer.getLocalizedText("chestseq_item_pink_tromb"),
                                        string_localizer.getLocalizedText("chestseq_item_poly_tromb"),
                                        string_localizer.getLocalizedText("chestseq_item_champ_tromb"),
                                        string_localizer.getLocalizedText("chestseq_item_key_blue"),
                                        string_localizer.getLocalizedText("chestseq_item_key_red"),
                                        string_localizer.getLocalizedText("chestseq_item_char_poly"),
                                        string_localizer.getLocalizedText("chestseq_item_char_bab"),
                                        string_localizer.getLocalizedText("chestseq_item_sound_muted"),
                                        string_localizer.getLocalizedText("chestseq_item_sound_8bit"),
                                        string_localizer.getLocalizedText("chestseq_item_sound_club"),
                                        string_localizer.getLocalizedText("chestseq_item_sound_gassy")};
        }

        // Prize index. Cards use progression_demon_sets directly, so 0 gives the first name.
        // Baboon awakenings 0–3 map to fixed slots; for example treble awakenings 1 gives 11, the
        // "chestseq_item_sound_muted" entry. Counts outside 0–3 leave 0.
        int numtorename = 0;

        if (unlock_location == "cards") {
            numtorename = GlobalVariables.localsave.progression_demon_sets;
        } else if (unlock_location == "treblebaboon") {
            if (GlobalVariables.localsave.progression_treble_awakenings == 0) {
                numtorename = 9;
            } else if (GlobalVariables.localsave.progression_treble_awakenings == 1) {
                numtorename = 11;
            } else if (GlobalVariables.localsave.progression_treble_awakenings == 2) {
                numtorename = 12;
            } else if (GlobalVariables.localsave.progression_treble_awakenings == 3) {
                numtorename = 7;
            }
        } else if (unlock_location == "bassbaboon") {
            if (GlobalVariables.localsave.progression_bass_awakenings == 0) {
                numtorename = 13;
            } else if (GlobalVariables.localsave.progression_bass_awakenings == 1) {
                numtorename = 14;
            } else if (GlobalVariables.localsave.progression_bass_awakenings == 2) {
                numtorename = 10;
            } else if (GlobalVariables.localsave.progression_bass_awakenings == 3) {
                numtorename = 8;
            }
        }

        mus_chest.Play();

        screenopen = true;
        itemimage.sprite = unlockimages[numtorename];
        // The name is wrapped in two single quotes on each side.
        itemnametxt.text = ("''" +  unlocknames[numtorename] + "''");
        canclick = false;

        

        rescript.startRainbowChestOpening();
        initializeChest();
        // Set after initializeChest and before setCounterText so the counter shows the full count
        // from the first frame.
        clickcount = maxclickcount;
		if (GlobalVariables.localsettings.acc_reducechestclicks) {
            clickcount = 10;
        }

        setCounterText();

        flasher.alpha = 0.0f;

        okbtn.SetActive(false);

        chestobj.SetActive(true);
        chestpanel.SetActive(true);
        prizepanel.SetActive(false);
        

        starburstcg.alpha = 0.0f;

        chestcg.alpha = 0.0f;
        LeanTween.alphaCanvas(chestcg, 1.0f, 0.4f);

        chestpanel.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
        LeanTween.scale(chestpanel, new Vector3(1.0f, 1.0f, 1.0f), 0.5f).setEaseOutBack();

        // The body sleeps while the chest tweens up from y -20 to -1.75 over 0.5 s; activateClicks
        // wakes it at 0.8 s, after the tween has ended.
        chestbody.Sleep();
        chestobj.transform.localPosition = new Vector3(0.0f, -20.0f, 20.0f);
        LeanTween.moveLocalY(chestobj, -1.75f, 0.5f).setEaseOutBack();
        Invoke("activateClicks", 0.8f);
    }

    void activateClicks() {
        canclick = true;
        chestbody.WakeUp(); 
    }

    /// <summary>
    /// Puts the chest back at its resting pose with zero velocity, both before and after moving the
    /// transform.
    /// </summary>
    public void initializeChest() {
        chestbody.velocity = Vector3.zero;
        chestobj.transform.localPosition = new Vector3(0.0f, -1.75f, 20.0f);
        chestobj.transform.localEulerAngles = new Vector3(0, 0, 0);
        chestbody.velocity = Vector3.zero;
    }

    void setCounterText() {
        clickcount1.text = clickcount.ToString();
        clickcount2.text = clickcount.ToString();
    }
    
    public void clickOK() {
        sfx_okclick.Play();

        if (csc) {
            csc.hideDemonCanvas();
        } else if (tsc) {
            tsc.doneWithChestScene();
        }

        // A brief full flash fading over 0.5 s covers the chest objects being hidden below.
        flasher.alpha = 1.0f;
        LeanTween.alphaCanvas(flasher, 0.0f, 0.5f).setEaseOutQuint();
        
        okbtn.SetActive(false);
        chestobj.SetActive(false);
        chestpanel.SetActive(false);
        prizepanel.SetActive(false);
        // The 0.65 s delay keeps screenopen true until slightly after the 0.5 s fade ends.
        Invoke("turnOffBoolean", 0.65f);
    }

    void turnOffBoolean() {
        screenopen = false;
    }

    public void clickChest() {
        if (canclick) {
            float clickeffect = 1.0f;
            // Grows as clicks are used up: with 99 clicks the first click gives 1 and the last
            // gives 99; with the reduced count of 10 the first gives 90.
            int randomnum = 100 - clickcount;

            //click sound
            sfx_clicking.pitch = UnityEngine.Random.Range(0.8f, 1.2f);
            sfx_clicking.time = 0.0f;
            sfx_clicking.Play();
            // Volume rises from 0.2525 at randomnum 1 to 0.4975 at 99; it is set after Play, so it
            // applies to the sound just started.
            sfx_clicking.volume = 0.25f + (randomnum*0.0025f);

            //click effect
            LeanTween.cancel(starburstcg.gameObject);
            if (!GlobalVariables.localsettings.acc_reduceflashing) {
                starburstcg.transform.localScale = new Vector3(5.0f, 5.0f, 1.0f);
                LeanTween.scale(starburstcg.gameObject, new Vector3(9.0f, 9.0f, 1.0f), 0.13f).setEaseOutQuad();
                starburstcg.alpha = 0.48f;
            } else {
                starburstcg.alpha = 0.05f;
            }
            LeanTween.alphaCanvas(starburstcg, 0.0f, 0.13f).setEaseInOutQuad();

            // Capped at 1: 71 gives 0.994 and 72 gives 1.008, clamped to 1, so full shake starts
            // once clickcount falls to 28; with 10 clicks the first already gives 1.26, clamped to
            // 1.
            clickeffect = randomnum * 0.014f;
            if (clickeffect > 1.0f) {
                clickeffect = 1.0f;
            }
            
            
            if (!GlobalVariables.localsettings.acc_reduceflashing) {
                // Counter pops larger as clicks pile up, e.g. randomnum 50 gives scale 1.7, then
                // eases back to 1 in 0.15 s.
                clicknum.transform.localScale = new Vector3(1.2f + randomnum * 0.01f, 1.2f + randomnum * 0.01f, 1.0f);
            } else {
                clicknum.transform.localScale = new Vector3(1.2f, 1.2f, 1.0f);
            }
            LeanTween.scale(clicknum, new Vector3(1.0f, 1.0f, 1.0f), 0.15f).setEaseOutQuint();

            if (!GlobalVariables.localsettings.acc_reduceflashing) {
                chestpanel.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
                // Random panel tilt of up to ±35° times clickeffect, tweened back to 0 in 0.1 s;
                // reduced flashing limits it to ±1°.
                chestpanel.transform.localEulerAngles = new Vector3(0.0f, 0.0f, UnityEngine.Random.Range(-35.0f * clickeffect, 35.0f * clickeffect));
            } else {
                chestpanel.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                chestpanel.transform.localEulerAngles = new Vector3(0.0f, 0.0f, UnityEngine.Random.Range(-1.0f * clickeffect, 1.0f * clickeffect));
            }
            LeanTween.rotateZ(chestpanel, 0.0f, 0.1f).setEaseOutQuint();
            LeanTween.scale(chestpanel, new Vector3(1.0f, 1.0f, 1.0f), 0.1f).setEaseOutQuint();

            if (!GlobalVariables.localsettings.acc_reduceflashing) {
                chestobj.transform.localScale = new Vector3(7.0f, 7.0f, 7.0f);
                // Integer Random.Range excludes its upper bound, so each spin component lies in
                // [-2000, 1999] times clickeffect; the forward push is always 1000 times
                // clickeffect.
                chestbody.angularVelocity = new Vector3(UnityEngine.Random.Range(-2000, 2000) * clickeffect, UnityEngine.Random.Range(-2000, 2000) * clickeffect, UnityEngine.Random.Range(-2000, 2000) * clickeffect);
                chestbody.AddForce(new Vector3(UnityEngine.Random.Range(-1000, 1000) * clickeffect, UnityEngine.Random.Range(-600, 600) * clickeffect, 1000.0f * clickeffect));
            } else {
                chestobj.transform.localScale = new Vector3(5.0f, 5.0f, 5.0f);
                chestbody.angularVelocity = new Vector3(UnityEngine.Random.Range(-100, 100) * clickeffect, UnityEngine.Random.Range(-2000, 2000) * clickeffect, UnityEngine.Random.Range(-2000, 2000) * clickeffect);
                chestbody.AddForce(new Vector3(UnityEngine.Random.Range(-100, 100) * clickeffect, UnityEngine.Random.Range(-600, 600) * clickeffect, 1000.0f * clickeffect));
            }
            // The chest is popped to 7, or 5 with reduced flashing, then shrinks to 4 in 0.1 s on
            // every click.
            LeanTween.scale(chestobj, new Vector3(4.0f, 4.0f, 4.0f), 0.1f).setEaseOutQuad();

            clickcount--;
            setCounterText();

            // finishClicks clears canclick, so this branch runs once per opening.
            if (clickcount < 1) {
                finishClicks();
            }
        }
    }

    void finishClicks() {
        if (unlock_location == "cards") {
            // Demon sets are clamped at 7; reaching exactly 6 also calls csc.setGridSprites.
            GlobalVariables.localsave.progression_demon_sets++;
            if (GlobalVariables.localsave.progression_demon_sets > 7) {
				GlobalVariables.localsave.progression_demon_sets = 7;
			} else if (GlobalVariables.localsave.progression_demon_sets == 6) {
                csc.setGridSprites();
            }
            
            GlobalVariables.localsave.lore_dump_demon = true;
        } else if (unlock_location == "treblebaboon") {
            GlobalVariables.localsave.progression_treble_awakenings++;
            GlobalVariables.localsave.lore_dump_baboon_treble = true;
        } else if (unlock_location == "bassbaboon") {
            GlobalVariables.localsave.progression_bass_awakenings++;
            GlobalVariables.localsave.lore_dump_baboon_bass = true;
        }

        // Progression and lore flags are changed before this save call, so the save includes this
        // opening.
        SaverLoader.updateSavedGame();

        if (csc) {
            csc.saveanim.animateSave();
        } else if (tsc) {
            tsc.saveanim.animateSave();
        }

        rescript.stopRainbow();
        mus_chest.Stop();
        
        sfx_chest_got.Play();
        sfx_airhorn.Play();

        canclick = false;

        // Reduced flashing swaps the white flash for black; both fade from full over 5 s after a
        // 0.25 s delay.
        if (GlobalVariables.localsettings.acc_reduceflashing) {
            flasher.transform.GetComponent<Image>().color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
            
        } else {
            flasher.transform.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        }
        
        flasher.alpha = 1.0f;
        LeanTween.alphaCanvas(flasher, 0.0f, 5.0f).setEaseInOutQuint().setDelay(0.25f);

        prizepanel.SetActive(true);

        chestobj.SetActive(false);
        // Waits 8.25 s before showOK, so the OK button appears after the 5.25 s flash has
        // finished.
        Invoke("showOK", 8.25f);
    }

    void showOK() {

        // The counters are checked on every opening whatever unlock_location was, so an
        // achievement can be set again; COLOR_ONE needs exactly 1 demon set.
        if (GlobalVariables.localsave.progression_demon_sets == 1) {
            AchievementSetter.setAchievement("COLOR_ONE");
        } else if (GlobalVariables.localsave.progression_demon_sets == 7) {
            AchievementSetter.setAchievement("COLOR_ALL");
        }
        // SOUND_ONE needs treble awakenings above 1 or bass above 0; SOUND_ALL needs treble above
        // 2 and bass above 1.
        if (GlobalVariables.localsave.progression_treble_awakenings > 1 || GlobalVariables.localsave.progression_bass_awakenings > 0) {
            AchievementSetter.setAchievement("SOUND_ONE");
        }
        if (GlobalVariables.localsave.progression_treble_awakenings > 2 && GlobalVariables.localsave.progression_bass_awakenings > 1) {
            AchievementSetter.setAchievement("SOUND_ALL");
        }

        okbtn.SetActive(true);
        okbtn.transform.localScale = new Vector3(1.75f, 1.75f, 1.0f);
        LeanTween.scale(okbtn, new Vector3(1.0f, 1.0f, 1.0f), 0.2f).setEaseOutBounce();
    }
}
