/*
 * Runs a scene where the player knocks open a hatch, a baboon pops up and talks through a
 * branching dialogue, and the player holds a button to pour a currency into a vessel until a limit
 * starts a chest reward. Start picks the treble or bass room from GlobalVariables.tootscene and
 * loads that room's balance, donated count, capacity and step size from the save. Dialogue is a
 * state machine: diagindex names the next step, playDiag renders it, and dtxt, popUpYesNo and the
 * continue button advance it. Update donates while the button is held. hitDonateLimit,
 * startChestPhase and openChestCanvas then run the reward through timed Invoke calls, and
 * doneWithChestScene resumes the talk once it is called. The working balance and donated count are
 * copied into the save only by updateTootSave, which only returnToHome calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Rewired;

public class TootVesselSceneScript : MonoBehaviour
{
	public BabbleController tombabble;
	public BabbleController benbabble;
	/// <summary>
	/// Speaker chosen in Start: benbabble in the bass room, tombabble in the treble room. dtxt
	/// passes it a babble count for each line.
	/// </summary>
	BabbleController babbler;

	public SaveIconAnimator saveanim;
	public GameObject backbtn;
	public GameObject fadepanel;
	/// <summary>
	/// Gates the Escape key. hitDonateLimit clears it and doneWithChestScene sets it again, so
	/// Escape does nothing from the vessel filling until the chest scene ends.
	/// </summary>
	bool user_can_leave = true;

	public ChestOpening chestscript;
	public GameObject chestobj;
	public GameObject fxobj;

	public GameObject bg1;
	public GameObject bg2;

	public CanvasGroup lightning;

	public Sprite turdsprite;
	public Image currency_icon;

	//TOOT CONTENTS
	public GameObject tootbarobj;
	public RectTransform barfillrect;
	public Text txt_maxtoots;
	/// <summary>
	/// Amount already in the vessel for the current room. It is reset to 0 when the chest opens and
	/// written to the save on leaving.
	/// </summary>
	int tootsdonated;
	/// <summary>
	/// Player's spendable balance in the current room's currency. Start replaces this default with
	/// the saved balance.
	/// </summary>
	int numtoots = 500;
	/// <summary>
	/// Vessel capacity. Start sets 2500 for treble and 750 for bass, so this default is never used
	/// as is.
	/// </summary>
	int maxtoots = 1500;

	public bool hatch_already_opened;
	public bool bass_room;
	/// <summary>
	/// Number of rim glows to show, taken from the room's awakening count; lightTootvesselRims
	/// clamps it to 3.
	/// </summary>
	int rims_lit = 0;
	public LatchController lc;
	public GameObject hatchclosed;
	public GameObject hatchnolock;
	public GameObject hatchopen;
	public CanvasGroup hatchcg;
	/// <summary>
	/// Start replaces this array with the AudioSource components on sfxobj, so each index follows
	/// the order of the components on that object, not this preset size.
	/// </summary>
	AudioSource[] sfx = new AudioSource[13];
	/// <summary>
	/// Filled only in the bass room, where donateToots picks one of indices 0 to 5 at random.
	/// </summary>
	AudioSource[] fartsfx = new AudioSource[6];
	public ParticleSystem hatch_dust_burst;
	/// <summary>
	/// Set when the player declines the bass intro at step 517, so a later pop-up in this scene
	/// starts at step 502 instead of 500. Step 502 clears it.
	/// </summary>
	bool bass_diag_challenge_failed = false;
	bool hatchunlocked;
	/// <summary>
	/// True while the hatch is open. It blocks further knocks and freezes the hover fade.
	/// </summary>
	bool hatchstate;
	/// <summary>
	/// Counts knocks toward knocks_required. closeHatch sets it back to 4 rather than 0.
	/// </summary>
	int hatchknocks = 0;
	/// <summary>
	/// Start replaces this with a random count that depends on whether either vessel was seen
	/// before and on the jumpscare setting.
	/// </summary>
	int knocks_required = 12;
	public GameObject bab_obj;
	public GameObject ham_bab_obj;
	public GameObject bab_parent_obj;
	public CanvasGroup tootvfade;
	public CanvasGroup toottfade;

	public Text popuptxt;
	public Text btn1txt;
	public Text btn2txt;
	/// <summary>
	/// Dialogue steps to jump to when the first or the second popup button is pressed.
	/// </summary>
	int btn1i;
	int btn2i;

	/// <summary>
	/// Localization keys. randomPhrase picks one entry at random and looks it up.
	/// </summary>
	string[] asking_for_toots = { "asking_for_toots" };
	string[] congratulate_after_chest = { "congratulate_after_chest_01", "congratulate_after_chest_02" };
	string[] asking_for_turds = { "asking_for_turds" };
	string[] done_all_awakenings_treble = { "done_all_awakenings_treble_01", "done_all_awakenings_treble_02", "done_all_awakenings_treble_03", "done_all_awakenings_treble_04" };
	string[] finished_treble_hint = { "finished_treble_hint_01", "finished_treble_hint_02", "finished_treble_hint_03", "finished_treble_hint_04", "finished_treble_hint_05" };


	string[] done_all_awakenings_bass = { "done_all_awakenings_bass_01", "done_all_awakenings_bass_02" };
	string[] finished_bass_hint = { "finished_bass_hint_01", "finished_bass_hint_02", "finished_bass_hint_03", "finished_bass_hint_04", "finished_bass_hint_05" };
	string[] postgame_intro_treble = { "postgame_intro_treble_01", "postgame_intro_treble_02", "postgame_intro_treble_03", "postgame_intro_treble_04", "postgame_intro_treble_05" };
	string[] postgame_body_treble = { "postgame_body_treble_01", "postgame_body_treble_02", "postgame_body_treble_03", "postgame_body_treble_04", "postgame_body_treble_05" };

	string[] postgame_intro_bass = { "postgame_intro_bass_01", "postgame_intro_bass_02", "postgame_intro_bass_03" };
	string[] postgame_body_bass = { "postgame_body_bass_01", "postgame_body_bass_02", "postgame_body_bass_03", "postgame_body_bass_04" };


	/// <summary>
	/// Dialogue step that playDiag consumes next. dtxt and the popup buttons store the following
	/// step here before playDiag runs again; popUpBaboon and babTalkAfterChest overwrite it with an
	/// entry point.
	/// </summary>
	int diagindex = 14;
	/// <summary>
	/// Text built up word by word by the addWord coroutines for the current line.
	/// </summary>
	string fulld = "";

	public CanvasGroup dialogueGradient;
	public GameObject dialogueBGBlocker;
	public GameObject sfxobj;
	public GameObject fartsfxobj;
	public Text diagsub;
	public CanvasGroup diagsubcanvas;
	public GameObject btn_cont_dialogue;

	public GameObject hampupilgo;
	public GameObject pupilgo;

	public NewBaboonController bpc;
	/// <summary>
	/// Lets only the first click in a popup count, because the popup stays clickable while it
	/// slides away.
	/// </summary>
	bool clickedpopupbtn = false;
	public GameObject popupobj;

	//HATCH SCENE
	public Text toottext;
	public Text clicktoottext;
	/// <summary>
	/// Held state of the donate button. tootBtnDown sets it; tootBtnUp clears it, and so does
	/// Update when donating can't continue.
	/// </summary>
	bool tootbtndown = false;
	public ParticleSystem noteparticles;
	public GameObject tootvesselgo;
	public RectTransform tootvesselr;
	public ParticleSystem glowparts;
	public ParticleSystem coinparts;
	public ParticleSystem turdparts;
	/// <summary>
	/// Particle system used for donations: turdparts in the bass room, coinparts in the treble
	/// room.
	/// </summary>
	ParticleSystem donateparts;
	public ParticleSystem rainbowparts;
	public CanvasGroup rainbowcg;

	//REDOING THE TVESSEL
	public GameObject vessel_treble_clef;
	public GameObject vessel_bass_clef;

	public CanvasGroup rimglow;
	public GameObject tvrim;
	/// <summary>
	/// Set 3 s after showTootStuff and cleared by hideTootStuff and hitDonateLimit. Update donates
	/// only while this is true.
	/// </summary>
	bool readytodonate = false;
	/// <summary>
	/// Grows by 0.9 × the frame time on each donation, up to 1, and scales the glow particle rate
	/// to at most 80 per second. It is reset when the button is released.
	/// </summary>
	private float totalholdtimer = 0;
	/// <summary>
	/// Seconds between donations while the button is held. Start and tootBtnDown set it to
	/// maxdonatelimit, so in practice it is 0.07 s.
	/// </summary>
	float donatelimit = 0.2f;
	float maxdonatelimit = 0.07f;
	/// <summary>
	/// Time since the last donation, added up in Update.
	/// </summary>
	float donatetimer = 0;
	/// <summary>
	/// Amount moved per donation: 50 in the treble room, 5 in the bass room. Update lowers it to
	/// the remaining balance when less than one step is left.
	/// </summary>
	int num_to_donate = 50;

	[SerializeField]
	Image[] hatch_images;

	[SerializeField]
	StringLocalizer localizer;

	string currency_string = "";

	[SerializeField]
	private RectTransform[] bg_rects;

	/// <summary>
	/// Sets up the room first, then the hatch, the baboon and the donation UI. Order matters: later
	/// steps read bass_room, babbler, sfx and donateparts, which are set earlier here.
	/// </summary>
	void Start(){
		// On 16:10 screens both background rects are shifted by 20 units.
		if(GlobalVariables.testScreenRatio() == 1610){
			bg_rects[0].offsetMin = new Vector2(20, 0f);
			bg_rects[0].offsetMax = new Vector2(20f, 00f);

			bg_rects[1].offsetMin = new Vector2(20, 0f);
			bg_rects[1].offsetMax = new Vector2(20f, 00f);
		}

		// Any other tootscene value leaves bass_room at its inspector value and currency_string
		// empty.
		if (GlobalVariables.tootscene == "bass"){
			currency_string = localizer.getLocalizedText("tootvessel_turds");
			bass_room = true;
		}
		else if (GlobalVariables.tootscene == "treble"){
			currency_string = localizer.getLocalizedText("tootvessel_toots");
			bass_room = false;
		}

		if(!bass_room){
			bab_obj.SetActive(true);
			ham_bab_obj.SetActive(false);
			var new_color = new Color(0.5f, 1, 1, 0.2f);
			ParticleSystem.MainModule mm = glowparts.main;
			mm.startColor = new_color;

			// treble clef, not bass clef
			vessel_bass_clef.SetActive(false);
			vessel_treble_clef.SetActive(true);
		}else if (bass_room){
			ham_bab_obj.SetActive(true);
			bab_obj.SetActive(false);

			var newc1 = new Color(0.56f, 0.14f, 0.14f, 1f);
			var newc2 = new Color(1f, 0f, 0, 1f);
			var new_color = new Color(1, 0.5f, 0, 0.2f);

			// Tints every hatch image with the bass room color.
			foreach (Image img in hatch_images)
			{
				img.color = newc1;
			}

			lightning.transform.GetComponent<Image>().color = newc2;
			ParticleSystem.MainModule mm = glowparts.main;
			mm.startColor = new_color;
			currency_icon.sprite = turdsprite;
			// Loads the fart clips from fartsfxobj; only the bass room plays them.
			fartsfx = fartsfxobj.GetComponents<AudioSource>();

			// bass clef, not treble clef
			vessel_bass_clef.SetActive(true);
			vessel_treble_clef.SetActive(false);
		}

		if(bass_room){
			donateparts = turdparts;
			maxtoots = 750;
			num_to_donate = 5;
			numtoots = GlobalVariables.localsave.currency_turds;
			tootsdonated = GlobalVariables.localsave.baboons_bass_turdsdonated;
			babbler = benbabble;

			chestscript.unlock_location = "bassbaboon";
			rims_lit = GlobalVariables.localsave.progression_bass_awakenings;
			logMessage("bass awakenings: " + GlobalVariables.localsave.progression_bass_awakenings);

			clicktoottext.text = localizer.getLocalizedText("clickandhold_turd");

		}
		else{
			donateparts = coinparts;
			maxtoots=2500;
			num_to_donate = 50;
			numtoots = GlobalVariables.localsave.currency_toots;
			tootsdonated = GlobalVariables.localsave.baboons_treble_tootsdonated;
			babbler = tombabble;
			rims_lit = GlobalVariables.localsave.progression_treble_awakenings;
			logMessage("treb awakenings: " + GlobalVariables.localsave.progression_treble_awakenings);
			clicktoottext.text = localizer.getLocalizedText("clickandhold_toot");
		}
		// Keeps the bar just short of full on entry. For example, a saved 2500 of 2500 in the
		// treble room becomes 2499, so the next donation reaches the limit and starts the reward
		// chain.
		if(tootsdonated >= maxtoots){
			tootsdonated = maxtoots-1;
		}


		// Covers the screen, then shrinks the panel away over 0.65 s after a 0.1 s delay. While
		// the panel is active, returnToHome refuses to run.
		fadepanel.SetActive(true);
		fadepanel.transform.localScale = new Vector3(2f, 2.5f, 1);
		LeanTween.scaleY(fadepanel, 0.0001f, 0.65f).setDelay(0.1f).setEaseInOutQuart().setOnComplete(delegate{
			fadepanel.SetActive(false);
		});
		showDialogueGUI(false);

		//positioning specific to 16:10 screens
		if (GlobalVariables.testScreenRatio() == 1610){
			//push baboons to fit the widescreens
			bab_obj.transform.localPosition = new Vector3(-8.90f, -14.5f, 0f);
			ham_bab_obj.transform.localPosition = new Vector3(-8.90f, -14.5f, 0f);
		}
		else{
			bab_obj.transform.localPosition = new Vector3(-9.8f, -14.5f, 0f);
			ham_bab_obj.transform.localPosition = new Vector3(-9.8f, -14.5f, 0f);
		}

		// Returning visitors who have seen either vessel. Random.Range with ints excludes the
		// upper bound, so randchance is 1 to 6 and each odd pose has a one-in-six chance. The
		// hatch opens after 2 or 3 knocks.
		if(GlobalVariables.localsave.baboons_tootvessel_seen || GlobalVariables.localsave.baboons_bass_tootvessel_seen){
			//sometimes put the baboon in a funny place
			int randchance = Mathf.FloorToInt(Random.Range(1, 7));
			if(randchance == 5){
				bab_parent_obj.transform.localPosition = new Vector3(-6.8f, -6.3f, 16f);
				bab_parent_obj.transform.localEulerAngles = new Vector3(0, 0, -53);
			}
			else if (randchance == 6){
				bab_parent_obj.transform.localPosition = new Vector3(-15.7f, 10.4f, 16f);
				bab_parent_obj.transform.localEulerAngles = new Vector3(0, 0, 150);
			}
			knocks_required = 1 + Mathf.FloorToInt(Random.Range(1, 3));
		}
		else{
			if(GlobalVariables.jumpscares){
				// First visit with jumpscares on: 7 plus a value from 7 to 13 gives 14 to 20
				// knocks.
				knocks_required = 7 + (Mathf.FloorToInt(Random.Range(7, 14)) );
			}
			else{//skipped this scene, don't want to see the BAB
				// First visit with jumpscares off: 3 or 4 knocks.
				knocks_required = 2 + Mathf.FloorToInt(Random.Range(1, 3));
			}
		}
		diagsub.text = "";
		btn_cont_dialogue.SetActive(false);
		// Must run before unlockHatch below, because that method stops sfx[8].
		sfx = sfxobj.GetComponents<AudioSource>();

		// Without the saved flag the hatch stays locked, and clickHatch opens the latch canvas
		// instead of knocking.
		if (GlobalVariables.localsave.baboons_latch_unlocked){
			unlockHatch();
		}

		if(bass_room){
			// In the bass room bpc is replaced with the bass baboon's controller. The treble room
			// keeps the inspector value.
			bpc = ham_bab_obj.GetComponent<NewBaboonController>();
			bg1.SetActive(false);
			bg2.SetActive(true);
		}
		else{
			bg1.SetActive(true);
			bg2.SetActive(false);
		}
		// Parks the toot bar below view; showTootStuff slides it up.
		tootbarobj.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, -350, 0);
		txt_maxtoots.text = maxtoots.ToString("n0");

		popupobj.transform.GetChild(0).gameObject.SetActive(false);
		// A zero duration places the popup offscreen at once.
		LeanTween.moveLocalY(popupobj, -350f, 0);
		toottfade.alpha = 0;
		tootvfade.alpha = 1;

		// Overrides the 0.2 field default, so the donation interval starts at 0.07 s.
		donatelimit = maxdonatelimit;

		setTootText(false);
		setBarPos();
		GlobalVariables.doSteamTimelineEvent(GlobalVariables.timeline_event_types.tootvessel_scene, localizer.getLocalizedText("tootvessel_baboon"));
	}
	/// <summary>
	/// Turns on the first rims_lit children of rimglow and fades the group in over 0.5 s. Children
	/// are never turned off here. rims_lit is clamped first, so 4 awakenings light 3 rims.
	/// </summary>
	private void lightTootvesselRims(){
		if(rims_lit > 3){
			rims_lit = 3;
		}

		for(int i=0; i<rims_lit; i++){
			rimglow.transform.GetChild(i).gameObject.SetActive(true);
		}

		rimglow.alpha = 0;
		LeanTween.alphaCanvas(rimglow, 1, 0.5f).setEaseInOutQuart();
	}

	private void showDialogueGUI(bool s){
		if (s){
			dialogueBGBlocker.SetActive(true);
			LeanTween.alphaCanvas(dialogueGradient, 1, 0.2f).setEaseInOutQuart();
		}else{
			dialogueBGBlocker.SetActive(false);
			LeanTween.alphaCanvas(dialogueGradient, 0, 0.2f).setEaseInOutQuart();
		}
	}

	/// <summary>
	/// Renders the step stored in diagindex. Text steps call dtxt, which stores the next step and
	/// later shows the continue button. Popup steps call popUpYesNo, which stores both branch
	/// targets. Step 999 ends by lowering the baboon and closing the hatch; step 9999 only hides
	/// the dialogue backdrop and leaves the baboon up. Every step also sets the baboon's face.
	/// </summary>
	private void playDiag(){
		diagsub.text = "";
		diagsubcanvas.alpha = 0;
		LeanTween.alphaCanvas(diagsubcanvas, 1, 0.35f).setEaseInOutQuart();
		if (diagindex == 999){
			showDialogueGUI(false);
			popDownBaboon();
		}else if (diagindex == 9999){//final dead end
			showDialogueGUI(false);
		}
		//after dialog, join the donate limit
		else if (diagindex == 2000){
			if(!bass_room){
				dtxt(loc("hit_donate_limit_toot"), 2001);
			}else{
				dtxt(loc("hit_donate_limit_turd"), 2001);
			}
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}
		else if (diagindex == 2001){
			// The chest animation starts 1 s after the last limit line.
			Invoke("startChestPhase", 1);
			showDialogueGUI(false);
		}
		//------
		else if (diagindex == 3000){//TREBLE return
			// Treble talk after the chest, chosen by babTalkAfterChest. Awakenings 1 to 3 get a
			// matching line and then step 3010; any other count gets a random congratulation that
			// leads to step 20.
			if (GlobalVariables.localsave.progression_treble_awakenings == 1){
				dtxt(loc("after_donation_first"), 3010);
			}else if (GlobalVariables.localsave.progression_treble_awakenings == 2){
				dtxt(loc("after_donation_second"), 3010);
			}else if (GlobalVariables.localsave.progression_treble_awakenings == 3){
				dtxt(loc("after_donation_third"), 3010);
			}else{//random 1-2 pair of something
				dtxt(randomPhrase(congratulate_after_chest),	20);
			}
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}else if (diagindex == 3010){
			dtxt(loc("after_filling_tootvessel_early"), 20);
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}
		//------
		else if (diagindex == 4000){//TREBLE return
			//hide the whole donate mechanism now,
			hideTootStuff();
			dtxt(loc("donated_everything"), 50);
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}else if (diagindex == 0){//first ever, TOOTMASTER string goes away but the tvessel returns upon chest return
			// First treble visit: grants the achievement, then goes 2 → 4 to a popup. Yes leads 5
			// → 10 → 11 to a second popup; no leads 8 → 9 → 999.
			AchievementSetter.setAchievement("TOOTMASTER");dtxt(loc("tootmaster_intro_01"), 2);
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}
		else if (diagindex == 2){
			dtxt(loc("tootmaster_intro_02"), 4);
			bpc.makeBaboonFace("BabFaceSkeptical");
		}
		else if (diagindex == 4){
			popUpYesNo(loc("popuptitle_01"), loc("popup_answer_yes"), loc("popup_answer_no"), 5, 8);
			bpc.makeBaboonFace("BabFaceSkeptical");
		}
		else if (diagindex == 5){
			dtxt(loc("tootmaster_intro_yes_01"), 10);
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}
		else if (diagindex == 8){
			dtxt(loc("tootmaster_intro_no_01"), 9);
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}
		else if (diagindex == 9){
			dtxt(loc("tootmaster_intro_no_02"), 999);
			bpc.makeBaboonFace("BabFaceBored");
		}
		else if (diagindex == 10){
			dtxt(loc("tootmaster_intro_yes_02"), 11);
			bpc.makeBaboonFace("BabFaceSkeptical");
		}
		else if (diagindex == 11){
			// Yes continues to the vessel intro through 12 → 22 → 14; no ends at 13 → 999.
			popUpYesNo(loc("popuptitle_02"), loc("popup_answer_yes"), loc("popup_answer_no"), 12, 13);
			bpc.makeBaboonFace("BabFaceSkeptical");
		}
		else if (diagindex == 12){
			dtxt(loc("tootmaster_intro_yes_03"), 22);
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}
		else if (diagindex == 22){
			dtxt(loc("tootmaster_intro_yes_04"), 14);
			bpc.makeBaboonFace("BabFaceSkeptical");
		}
		else if (diagindex == 13){
			dtxt(loc("tootmaster_intro_no_03"), 999);
			bpc.makeBaboonFace("BabFaceBored");
		}
		else if (diagindex == 14){
			showTootStuff();//call the light show n' tootvessel party
			//next action upon chest is close
			dtxt(loc("tootmaster_intro_tootvessel_01"), 15);
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}
		else if (diagindex == 15){
			dtxt(loc("tootmaster_intro_tootvessel_02"), 16);
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}
		else if (diagindex == 16){
			dtxt(loc("tootmaster_intro_tootvessel_03"), 17);
			bpc.makeBaboonFace("BabFaceSkeptical");
		}
		else if (diagindex == 17){
			dtxt(loc("tootmaster_intro_tootvessel_04"), 18);
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}
		else if (diagindex == 18){
			dtxt(loc("tootmaster_intro_tootvessel_05"), 19);
			bpc.makeBaboonFace("BabFaceSkeptical");
		}
		else if (diagindex == 19){
			dtxt(loc("tootmaster_intro_tootvessel_06"), 20);
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}else if (diagindex == 20){
			// Regular treble entry point from popUpBaboon and the end of every treble intro. It
			// marks the vessel seen in the save, asks for toots and stops at 9999 with the baboon
			// left up.
			showTootStuff();
			//after all this initial tootvessel speech, flag now as seen
			//will change the spawning of the tootbabs
			GlobalVariables.localsave.baboons_tootvessel_seen = true;
			dtxt(randomPhrase(asking_for_toots), 9999);
			bpc.makeBaboonFace("BabFaceSkeptical");
		}
		//------after chest, 
		else if (diagindex == 50){
			dtxt(randomPhrase(done_all_awakenings_treble), 52);
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}
		else if (diagindex == 52){
			dtxt(randomPhrase(finished_treble_hint), 999);
			bpc.makeBaboonFace("BabFaceSkeptical");
		}
		//------
		//every subsequent launch
		else if (diagindex == 543210){
			// One-time treble lore talk, chosen while the lore flag was still set; it ends at 999.
			dtxt(loc("tootmaster_end_01"), 543211);
			bpc.makeBaboonFace("BabFaceSkeptical");
		}
		else if (diagindex == 543211){
			dtxt(loc("tootmaster_end_02"), 543212);
			bpc.makeBaboonFace("BabFaceSkeptical");
		}
		else if (diagindex == 543212){
			dtxt(loc("tootmaster_end_03"), 543213);
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}
		else if (diagindex == 543213){
			dtxt(loc("tootmaster_end_04"), 543214);
			bpc.makeBaboonFace("BabFaceBored");
		}
		else if (diagindex == 543214){
			dtxt(loc("tootmaster_end_05"), 999);
			bpc.makeBaboonFace("BabFaceBored");
		}
		//------
		else if (diagindex == 543300){
			// Repeat treble postgame talk: a random intro, then a random body.
			dtxt(randomPhrase(postgame_intro_treble), 543301);
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}
		else if (diagindex == 543301){
			dtxt(randomPhrase(postgame_body_treble), 999);
			bpc.makeBaboonFace("BabFaceBored");
		}
		//------

		//bass_room branch
		else if(diagindex == 500){
			// First bass visit. Step 500 and the retry step 502 both lead to the popup at 515,
			// which branches to 516 (the story) or 517 (decline and end).
			AchievementSetter.setAchievement("BASSMASTER");
			dtxt(loc("bassmaster_intro_01"), 505);
			bpc.makeBaboonFace("BabFaceSkeptical");
		}
		else if(diagindex == 502){//if challenge failed just talk
			bass_diag_challenge_failed = false;
			dtxt(loc("bassmaster_intro_02"), 510);
			bpc.makeBaboonFace("BabFaceSkeptical");
		}
		else if(diagindex == 505){
			dtxt(loc("bassmaster_intro_03"), 510);
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}
		else if(diagindex == 510){
			dtxt(loc("bassmaster_intro_04"), 515);
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}
		else if(diagindex == 515){
			popUpYesNo(loc("popuptitle_03"), loc("popup_answer_yes"), loc("popup_answer_no"), 516, 517);
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}
		else if(diagindex == 516){
			dtxt(loc("bassmaster_intro_yes_01"), 518);
			bpc.makeBaboonFace("BabFaceSkeptical");
		}
		else if(diagindex == 517){//if challenge failed or no
			// Declining here or at the popup at 526 marks the challenge failed, so a later knock
			// in this scene restarts at 502.
			bass_diag_challenge_failed = true;
			dtxt(loc("bassmaster_intro_no_01"), 999);
			bpc.makeBaboonFace("BabFaceBored");
		}
		else if(diagindex == 518){
			dtxt(loc("bassmaster_story_01"), 520);
			bpc.makeBaboonFace("BabFaceSkeptical");
		}
		else if(diagindex == 520){
			dtxt(loc("bassmaster_story_02"), 522);
			bpc.makeBaboonFace("BabFaceBored");
		}
		else if(diagindex == 522){
			dtxt(loc("bassmaster_story_03"), 524);
			bpc.makeBaboonFace("BabFaceBored");
		}
		else if(diagindex == 524){
			dtxt(loc("bassmaster_story_04"), 526);
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}
		else if(diagindex == 526){
			// The first button at this popup goes to the decline step 517; the second continues
			// the story at 528.
			popUpYesNo(loc("popuptitle_04"), loc("popup_answer_yes"), loc("popup_answer_no"), 517, 528);
			bpc.makeBaboonFace("BabFaceSkeptical");
		}else if(diagindex == 528){
			dtxt(loc("bassmaster_story_05"), 530);
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}else if(diagindex == 530){
			dtxt(loc("bassmaster_story_06"), 532);
			bpc.makeBaboonFace("BabFaceSkeptical");
		}else if(diagindex == 532){
			dtxt(loc("bassmaster_story_07"), 534);
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}else if(diagindex == 534){
			dtxt(loc("bassmaster_story_08"), 536);
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}else if(diagindex == 536){
			dtxt(loc("bassmaster_story_09"), 538);
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}else if(diagindex == 538){
			dtxt(loc("bassmaster_story_10"), 539);
			bpc.makeBaboonFace("BabFaceBored");
		}else if(diagindex == 539){
			dtxt(loc("bassmaster_story_11"), 540);
			bpc.makeBaboonFace("BabFaceSkeptical");
		}else if(diagindex == 540){
			dtxt(loc("bassmaster_story_12"), 542);
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}
		else if(diagindex == 542){
			// Both answers lead to the same step, as they also do at the popups at 546 and 570.
			popUpYesNo(loc("popuptitle_04"), loc("popup_answer_yes"), loc("popup_answer_no"), 544, 544);
			bpc.makeBaboonFace("BabFaceSkeptical");
		}
		else if(diagindex == 544){
			dtxt(loc("bassmaster_story_13"), 546);
			bpc.makeBaboonFace("BabFaceBored");
		}
		else if(diagindex == 546){
			popUpYesNo(loc("popuptitle_05"), loc("popup_answer_notyes"), loc("popup_answer_notno"), 548, 548);
			bpc.makeBaboonFace("BabFaceSkeptical");
		}
		else if(diagindex == 548){
			dtxt(loc("bassmaster_story_14"), 550);
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}else if(diagindex == 550){
			dtxt(loc("bassmaster_story_15"), 552);
			bpc.makeBaboonFace("BabFaceSkeptical");
		}
		else if(diagindex == 552){
			dtxt(loc("bassmaster_story_16"), 554);
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}
		else if(diagindex == 554){
			dtxt(loc("bassmaster_story_17"), 556);
			bpc.makeBaboonFace("BabFaceSkeptical");
		}
		else if(diagindex == 556){
			dtxt(loc("bassmaster_story_18"), 558);
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}
		else if(diagindex == 558){
			dtxt(loc("bassmaster_story_19"), 559);
			bpc.makeBaboonFace("BabFaceSkeptical");
		}
		else if(diagindex == 559){
			dtxt(loc("bassmaster_story_20"), 560);
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}
		else if(diagindex == 560){
			dtxt(loc("bassmaster_story_21"), 562);
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}
		else if(diagindex == 562){
			dtxt(loc("bassmaster_story_22"), 564);
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}
		else if(diagindex == 564){
			dtxt(loc("bassmaster_story_23"), 566);
			bpc.makeBaboonFace("BabFaceSkeptical");
		}
		else if(diagindex == 566){
			dtxt(loc("bassmaster_story_24"), 568);
			bpc.makeBaboonFace("BabFaceEyesBored");
		}
		else if(diagindex == 568){
			dtxt(loc("bassmaster_story_25"), 570);
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}
		else if(diagindex == 570){
			popUpYesNo(loc("popuptitle_06"), loc("popup_answer_yes"), loc("popup_answer_no"), 572, 572);
			bpc.makeBaboonFace("BabFaceSkeptical");
		}
		else if(diagindex == 572){
			dtxt(loc("bassmaster_story_26"), 573);
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}
		else if(diagindex == 573){
			dtxt(loc("bassmaster_story_27"), 574);
			bpc.makeBaboonFace("BabFaceSkeptical");
		}
		else if(diagindex == 574){
			dtxt(loc("bassmaster_story_28"), 600);
			bpc.makeBaboonFace("BabFaceBored");
		}
		else if(diagindex == 600){
			// Regular bass entry point: marks the bass vessel seen, asks for turds and ends at
			// 9999 with the baboon left up.
			showTootStuff();
			//after all this initial tootvessel speech, flag now as seen
			//will change the spawning of the tootbabs
			GlobalVariables.localsave.baboons_bass_tootvessel_seen = true;
			dtxt(randomPhrase(asking_for_turds), 9999);
			bpc.makeBaboonFace("BabFaceSkeptical");
		}

		//------REPLAY
		else if(diagindex == 5000){
			// Bass talk after the chest. 1 awakening goes to 5010; 2 goes 5020 → 5022 → 5024; any
			// other count goes to 5015. Every path ends at step 600, which shows the donate UI
			// again.
			if(GlobalVariables.localsave.progression_bass_awakenings == 1){
				dtxt(loc("bass_after_donation_01"), 5010);
			}else if(GlobalVariables.localsave.progression_bass_awakenings == 2){
				dtxt(loc("bass_after_donation_02"), 5020);
			}else{
				dtxt(loc("bass_after_donation_02"), 5015);
			}
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}
		else if(diagindex == 5010){
			dtxt(loc("bass_after_donation_04"), 600);
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}
		else if(diagindex == 5015){
			dtxt(loc("bass_after_donation_05"), 600);
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}
		else if(diagindex == 5020){
			dtxt(loc("bass_after_donation_06"), 5022);
			bpc.makeBaboonFace("BabFaceSkeptical");
		}
		else if(diagindex == 5022){
			dtxt(loc("bass_after_donation_07"), 5024);
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}
		else if(diagindex == 5024){
			dtxt(loc("bass_after_donation_08"), 600);
			bpc.makeBaboonFace("BabFaceSkeptical");
		}
		//------REPLAY
		else if(diagindex == 6000){
			// Bass with 4 or more awakenings after the chest; the talk runs 6001 → 6002 → 6004 and
			// ends at 999.
			dtxt(loc("turdvessel_full_01"), 6001);
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}
		else if(diagindex == 6000){
			dtxt(loc("turdvessel_full_02"), 6001);
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}
		else if(diagindex == 6001){
			dtxt(loc("turdvessel_full_03"), 6002);
			bpc.makeBaboonFace("BabFaceSkeptical");
		}
		//------after chest, 
		else if (diagindex == 6002){
			dtxt(randomPhrase(done_all_awakenings_bass), 6004);
			bpc.makeBaboonFace("BabFaceSkeptical");
		}
		else if (diagindex == 6004){
			dtxt(randomPhrase(finished_bass_hint), 999);
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}
		//------
		//every subsequent launch
		else if (diagindex == 654321){
			// One-time bass lore talk with a popup at 654328; both answers rejoin at 654399.
			dtxt(loc("endgame_01"), 654322);
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}
		else if (diagindex == 654322){
			dtxt(loc("endgame_02"), 654323);
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}
		else if (diagindex == 654323){
			dtxt(loc("endgame_03"), 654324);
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}
		else if (diagindex == 654324){
			dtxt(loc("endgame_04"), 654325);
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}
		else if (diagindex == 654325){
			dtxt(loc("endgame_05"), 654326);
			bpc.makeBaboonFace("BabFaceSkeptical");
		}
		else if (diagindex == 654326){
			dtxt(loc("endgame_06"), 654327);
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}
		else if (diagindex == 654327){
			dtxt(loc("endgame_07"), 654328);
			bpc.makeBaboonFace("BabFaceSkeptical");
		}
		else if (diagindex == 654328){
			popUpYesNo(loc("popuptitle_07"), loc("popup_answer_yes"), loc("popup_answer_no"), 654329, 654333);
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}
		else if (diagindex == 654329){
			dtxt(loc("endgame_answeryes"), 654399);
			bpc.makeBaboonFace("BabFaceBored");
		}
		else if (diagindex == 654333){
			dtxt(loc("endgame_answerno"), 654399);
			bpc.makeBaboonFace("BabFaceBored");
		}
		else if (diagindex == 654399){
			dtxt(loc("endgame_08"), 999);
			bpc.makeBaboonFace("BabFaceBored");
		}
		//------
		else if (diagindex == 7654321){
			// Repeat bass postgame talk: a random intro, then a random body.
			dtxt(randomPhrase(postgame_intro_bass), 7654322);
			bpc.makeBaboonFace("BabFaceEyesOpen");
		}
		else if (diagindex == 7654322){
			dtxt(randomPhrase(postgame_body_bass), 999);
			bpc.makeBaboonFace("BabFaceBored");
		}

	}

	private string randomPhrase(string[] phrasearray){
		// Random.Range with int arguments excludes the maximum, so the index runs from 0 to Length
		// − 1. For example, a five-key array yields 0 to 4.
		int randindex = Mathf.FloorToInt(Random.Range(0, phrasearray.Length));
		return loc(phrasearray[randindex]);
	}

	private void contDiag(){
		// Pops the continue button in from near-zero scale. dtxt schedules this once the line has
		// had time to print.
		btn_cont_dialogue.SetActive(true);
		btn_cont_dialogue.transform.localScale = new Vector3(0.001f, 0.001f, 1f);
		LeanTween.scale(btn_cont_dialogue, new Vector3(1f, 1f, 1f), 0.21f).setEaseOutBounce();
	}

	public void click_btn_cont_diag(){
		// Ignored while the yes/no popup is open (its first child is active), so the continue
		// button can't skip a choice.
		if(!popupobj.transform.GetChild(0).gameObject.activeSelf){
		btn_cont_dialogue.SetActive(false);
		playDiag();
		}
	}

	private void popUpYesNo(string prompt, string b1txt, string b2txt, int btn1ind, int btn2ind){
		// Shows a choice; each button's index becomes the next diagindex when it is pressed. The
		// subtitle fades out and the popup slides up to y 0.
		popuptxt.text = prompt;
		btn1txt.text = b1txt;
		btn2txt.text = b2txt;

		//next curr action will be based on selected button
		btn1i = btn1ind;
		btn2i = btn2ind;

		popupobj.transform.GetChild(0).gameObject.SetActive(true);
		LeanTween.alphaCanvas(diagsubcanvas, 0, 0.25f).setEaseInOutQuart();
		clickedpopupbtn = false;
		LeanTween.moveLocalY(popupobj, 0f, 0.5f).setEaseOutQuint();
	}

	private void hideYesNo(){
		popupobj.transform.GetChild(0).gameObject.SetActive(false);
		LeanTween.moveLocalY(popupobj, -350f, 0.15f).setEaseInQuint();
	}

	public void clickPopUpYes(){
		// Jumps to the chosen step and replays the dialogue 0.8 s later, while the popup slides
		// out.
		if (!clickedpopupbtn){
			clickedpopupbtn = true;
			sfx[3].Play();
			diagindex = btn1i;
			hideYesNo();
			Invoke("playDiag", 0.8f);
		}
	}
	public void clickPopUpNo(){
		if(!clickedpopupbtn){
			clickedpopupbtn = true;
			sfx[3].Play();
			diagindex = btn2i;
			hideYesNo();
			Invoke("playDiag", 0.8f);
		}
	}

	private void showTootStuff(){
		// Lights the rims and fades out the vessel overlay at once. The toot bar slides in after 2
		// s and donating is allowed after 3 s.
		lightTootvesselRims();
		//show toot bar, count
		Invoke("readyDonation", 3f);
		LeanTween.moveLocalY(tootbarobj, -12f, 0.65f).setDelay(2).setEaseOutQuart();
		LeanTween.alphaCanvas(toottfade, 1f, 2f).setDelay(2f).setEaseInOutQuad();
		LeanTween.alphaCanvas(tootvfade, 0f, 2f).setEaseInOutQuad();
	}

	private void readyDonation(){
		readytodonate = true;
	}
	private void hideTootStuff(){
		// Stops donating at once and sends the bar far below view, further than Start's −350.
		lightTootvesselRims();
		readytodonate = false;
		LeanTween.moveLocalY(tootbarobj, -2000f, 0.65f).setEaseOutQuart();
		LeanTween.alphaCanvas(toottfade, 0f, 2f).setEaseInOutQuad();
		LeanTween.alphaCanvas(tootvfade, 1f, 2f).setEaseInOutQuad();
	}

	private void lightTootvesselDone(){
		lightTootvesselRims();
			LeanTween.alphaCanvas(toottfade, 1f, 2f).setEaseInOutQuad();
			LeanTween.alphaCanvas(tootvfade, 0f, 2f).setEaseInOutQuad();
	}

	private void updateTootSave(){
		// Copies the working balance and donated count into the current room's save fields.
		// Callers persist the save afterwards with SaverLoader.
		if(!bass_room){
			GlobalVariables.localsave.currency_toots = numtoots;
			GlobalVariables.localsave.baboons_treble_tootsdonated = tootsdonated;
		}else{
			GlobalVariables.localsave.currency_turds = numtoots;
			GlobalVariables.localsave.baboons_bass_turdsdonated = tootsdonated;
		}
	}

	public void returnToHome(){
		// Refuses while the fade panel or the latch canvas is active. Otherwise it saves, plays
		// the exit sounds, stops the music (sfx[4]) and sfx[7] and sfx[8], covers the screen and
		// slides the back button off. After 3 s it loads home from the treble room or cards from
		// the bass room.
		if (fadepanel.activeSelf || lc.gameObject.activeSelf){//dont leave while transitioning
			return;
		}
		updateTootSave();
		SaverLoader.updateSavedGame();
		saveanim.animateSave();

		sfx[3].Play();
		sfx[6].Play();
		sfx[4].Stop();
		sfx[7].Stop();
		sfx[8].Stop();
		fadepanel.SetActive(true);
		fadepanel.transform.localScale = new Vector3(2f, 0.0001f, 1);
		LeanTween.scaleY(fadepanel, 2.5f, 0.35f).setEaseInQuart();
		LeanTween.moveLocalX(backbtn.gameObject, backbtn.transform.localPosition.x - 600f, 0.35f).setEaseInOutQuad();

		if(!bass_room){
			Invoke("loadHome", 3);
		}else{
			Invoke("loadCards", 3);
		}
	}

	private void loadHome() {
		// Cancels every running tween before switching scenes.
		LeanTween.cancelAll();
		SceneManager.LoadScene("home");
	}
	private void loadCards() {
		LeanTween.cancelAll();
		SceneManager.LoadScene("cards");
	}

	public void mouseOverHatch() {
		// While the hatch is closed, its highlight goes to full opacity on hover and back to 0.25
		// when the pointer leaves. Once knockHatch opens the hatch, the highlight stays at 1.
		if (!hatchstate){
			LeanTween.alphaCanvas(hatchcg, 1f, 0.15f);
		}
	}

	public void mouseOutHatch() {
		if (!hatchstate){
			LeanTween.alphaCanvas(hatchcg, 0.25f, 0.15f);
		}
	}

	public void unlockHatch() {
		// Marks the latch unlocked in the save, swaps the locked hatch art for the unlocked art
		// and enables knocking.
		GlobalVariables.localsave.baboons_latch_unlocked = true;
		sfx[8].Stop();
		hatchclosed.SetActive(false);
		hatchnolock.SetActive(true);
		hatchunlocked = true;
	}

	private void logMessage(string msg)
    {
    }

	public void clickHatch() {
		logMessage("clicked latch");
		// A locked hatch opens the latch canvas through lc instead of counting a knock.
		if (hatchunlocked){
			knockHatch();
		}else{//in the case the baboons broke it
			lc.showHatchCanvas();
		}
	}

	public void knockHatch() {
		// Each knock below knocks_required wobbles and squashes the hatch and plays a knock at a
		// pitch of 0.9 to 1.1. The knock that reaches the count opens the hatch and calls
		// popUpBaboon. For example, with knocks_required at 3, the first two knocks wobble and the
		// third opens.
		if (!hatchstate){
			hatchknocks++;
			if (hatchknocks<knocks_required){
				// Cancels any running wobble so that rapid knocks restart from a fresh pose; the
				// int Random.Range gives a tilt from −13 to 12 degrees.
				LeanTween.cancel(hatchnolock);
				hatchnolock.transform.localEulerAngles = new Vector3(0, 0, Random.Range(-13,13));
				LeanTween.rotateZ(hatchnolock, 0, 0.2f).setEaseOutQuart();

				hatchnolock.transform.localScale = new Vector3(0.44f, 0.62f, 1f);
				LeanTween.scaleY(hatchnolock, 0.42f, 0.2f).setEaseOutQuart();

				AudioSource knocksfx = sfx[0];
				knocksfx.pitch = 1f + Random.Range(-0.1f, 0.1f);
				knocksfx.Play();
			}
			else{
				// The lightning flash needs jumpscares on and flashing not reduced.
				if(GlobalVariables.jumpscares && !GlobalVariables.localsettings.acc_reduceflashing){
					lightning.alpha = 1;
					LeanTween.alphaCanvas(lightning, 0, 0.4f).setEaseInOutQuad();
				}

				hatchcg.alpha = 1f;
				hatchstate = true;
				hatch_dust_burst.Play();

				// Jumpscares on plays the loud pair of sounds; otherwise a gentler set plays.
				if(GlobalVariables.jumpscares){
					sfx[1].Play();
					sfx[10].Play();
				}else{
					sfx[0].Play();
					sfx[15].Play();
					sfx[16].Play();
				}

				hatchclosed.SetActive(false);
				hatchnolock.SetActive(false);
				hatchopen.SetActive(true);

				hatchopen.transform.localScale = new Vector3(0.85f, 0.3f, 1f);
				LeanTween.scale(hatchopen, new Vector3(0.6f, 0.6f, 1f), 0.35f).setEaseOutBounce();

				popUpBaboon();
			}
		}
	}

	private void startMusic(){
		sfx[4].Play();
	}

	private void stopMusic(){
		sfx[4].Stop();
	}

	/// <summary>
	/// Picks the dialogue entry point by room, seen flag, awakening count, champion progress and
	/// one-time lore flag. It then raises the baboon and starts the dialogue and the music 2 s
	/// later. For example, treble, seen, 2 awakenings gives step 20. Treble, 4 awakenings,
	/// champion, lore flag set gives 543210, and the flag is cleared and saved at once so that talk
	/// plays only once.
	/// </summary>
	private void popUpBaboon(){
		//first look at whether tootvessels are active
		if(GlobalVariables.localsave.baboons_tootvessel_seen && !bass_room){//repeat treble
			if (GlobalVariables.localsave.progression_treble_awakenings < 4){//repeat regular
				diagindex = 20;
			}else if (GlobalVariables.localsave.progression_treble_awakenings >= 4 && GlobalVariables.localsave.progression_trombone_champ && GlobalVariables.localsave.lore_dump_baboon_treble){
					GlobalVariables.localsave.lore_dump_baboon_treble = false;
					saveanim.animateSave();
					SaverLoader.updateSavedGame();
				diagindex = 543210;		//this conversation only happens once after the interactions are complete
			}else if (GlobalVariables.localsave.progression_treble_awakenings >= 4 && GlobalVariables.localsave.progression_trombone_champ && !GlobalVariables.localsave.lore_dump_baboon_treble){
				diagindex = 543300;		
			}else if (GlobalVariables.localsave.progression_treble_awakenings >= 4 && !GlobalVariables.localsave.progression_trombone_champ){
				diagindex = 50;
			}
		}else if (!GlobalVariables.localsave.baboons_tootvessel_seen && !bass_room){
			diagindex = 0;
		}else if (!GlobalVariables.localsave.baboons_bass_tootvessel_seen && bass_room && !bass_diag_challenge_failed){
			diagindex = 500;
		}else if (!GlobalVariables.localsave.baboons_bass_tootvessel_seen && bass_room && bass_diag_challenge_failed){
			diagindex = 502;
		}else if (GlobalVariables.localsave.baboons_bass_tootvessel_seen && bass_room){
			if (GlobalVariables.localsave.progression_bass_awakenings < 4){//repeat regular
				diagindex = 600;
			}else if (GlobalVariables.localsave.progression_bass_awakenings >= 4 && GlobalVariables.localsave.progression_trombone_champ && GlobalVariables.localsave.lore_dump_baboon_bass){
					GlobalVariables.localsave.lore_dump_baboon_bass = false;
					saveanim.animateSave();
					SaverLoader.updateSavedGame();
				diagindex = 654321;		//this conversation only happens once after the interactions are complete
			}else if (GlobalVariables.localsave.progression_bass_awakenings >= 4 && GlobalVariables.localsave.progression_trombone_champ && !GlobalVariables.localsave.lore_dump_baboon_bass){
				diagindex = 7654321;		
			}else if (GlobalVariables.localsave.progression_bass_awakenings >= 4 && !GlobalVariables.localsave.progression_trombone_champ){
				diagindex = 6002;
			}
		}

		bpc.makeBaboonFace("BabFaceEyesOpen");
		bpc.mouthopen();

		if (!bass_room){
			LeanTween.moveLocalY(bab_obj, 4.4f, 0.5f).setEaseOutQuint();
		}else{
			LeanTween.moveLocalY(ham_bab_obj, 4.4f, 0.5f).setEaseOutQuint();
		}

		Invoke("playDiag", 2);
		Invoke("startMusic", 2 );
		sfx[2].Play();
	}

	private void popDownBaboon(){
		// Lowers the baboon back to its hidden y of −14.5, fades the subtitle and closes the hatch
		// 1 s later.
		sfx[0].Play();
		if (!bass_room){
			LeanTween.moveLocalY(bab_obj, -14.5f, 0.5f).setEaseOutQuint();
		}else{
			LeanTween.moveLocalY(ham_bab_obj, -14.5f, 0.5f).setEaseOutQuint();
		}
		LeanTween.alphaCanvas(diagsubcanvas, 0, 0.25f).setEaseInOutQuart();
		Invoke("closeHatch", 1);
	}

	private void closeHatch(){
		// Stops the music and shows the closed hatch again. With hatchknocks at 4, a
		// knocks_required of 2 to 4 means the next knock reopens; a knocks_required of 14 to 20
		// takes 10 to 16 more knocks.
		sfx[4].Stop();
		hatchknocks = 4;//return to the door already open state in case they want to chat again
		hatchstate = false;
		hatchnolock.SetActive(true);
		hatchopen.SetActive(false);
		hatchnolock.transform.localScale = new Vector3(0.44f, 0.72f, 1f);
		LeanTween.scaleY(hatchnolock, 0.42f, 0.25f).setEaseOutBounce();
		sfx[0].Play();
	}

	string loc(string s){
		return localizer.getLocalizedText(s);
	}

	//dialogue text
	private void dtxt(string dtext, int nextaction){
		//get lines required
		diagsub.text = dtext;
		// Forces a layout so that the text generator reports how many lines the full text wraps
		// to. The subtitle is then raised 20.5 units per extra line from −26.5; for example, 3
		// lines gives 14.5. The text is cleared again so it can be revealed word by word.
		Canvas.ForceUpdateCanvases();
		int numlines = diagsub.cachedTextGenerator.lines.Count;
		diagsub.gameObject.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, ((-26.5f) + ((numlines-1)*20.5f)), 0);
		diagsub.text = "";

		showDialogueGUI(true);
		// The babble count is 12% of the character count; for example, 100 characters gives 12.
		babbler.doBabbles(Mathf.FloorToInt(dtext.Length*0.12f));//speed pass in

		// Each word gets a coroutine delayed 0.03 s per word index, so words appear in order. For
		// example, the word at index 20 shows at 0.6 s.
		fulld = "";
		string[] words = dtext.Split(' ');
		int curword = 0;
		foreach (string word in words){
			StartCoroutine(addWord(word, curword));
			curword++;
		}

		// The next step is stored now. The continue button appears after 0.024 s per character
		// (2.4 s for 100 characters), and the baboon talks for 0.021 s per character.
		diagindex = nextaction;
		Invoke("contDiag", dtext.Length * 0.024f);
		float tottime = dtext.Length * 0.021f;
		bpc.talk(tottime);
	}

	private IEnumerator addWord(string word, int delayTime){
        // Appends one word and a space to the shared fulld and shows it. The order of the words
        // relies on each delay growing with the word's index.
        float waittime = delayTime * 0.03f;
        yield return new WaitForSeconds(waittime);
			fulld = fulld + word + " ";
			diagsub.text = fulld;
	}

	private void doneWithDiag(){
		bpc.makeBaboonFace("BabFaceBored");

		LeanTween.alphaCanvas(diagsubcanvas, 0, 0.45f).setEaseInOutQuart();

		logMessage("DONE with dialogue chain.");
	}

	private void Update()
    {
		var mousemove = Input.mousePosition;
		float mousespeed = 0.16f;
		float mouseY = mousemove.y / Screen.height;
		float mouseX = mousemove.x / Screen.width;
		
		if (mouseY < 0f){
			mouseY = 0f;
		}
		else if (mouseY > 1){
			mouseY = 1;
		}

		if (mouseX < 0){
			mouseX = 0;
		}
		else if (mouseX > 1){
			mouseX = 1;
		}

		mouseY -= 0.7f;
		mouseY = mouseY * mousespeed;
		mouseX -= 0.17f;
		mouseX = mouseX * mousespeed;


		// Normal case: the balance covers a full step and the vessel has room. At most one
		// donation happens per frame, once donatetimer passes donatelimit.
		if (tootbtndown && numtoots >= num_to_donate && numtoots > 0 && readytodonate && tootsdonated < maxtoots){
			donatetimer += Time.deltaTime;
			if (donatetimer > donatelimit){
				donateToots();
			}
		}else if (tootbtndown && numtoots >= num_to_donate && numtoots > 0 && readytodonate && tootsdonated >= maxtoots){
			stopDonateParticleEffects();
			tootbtndown = false;
			resetDonationStuff();
		}else if (tootbtndown && numtoots < num_to_donate && numtoots > 0 && readytodonate){
			num_to_donate = numtoots;
			donatetimer += Time.deltaTime;
			if (donatetimer > donatelimit){
				donateToots();
			}
		}else if (tootbtndown && numtoots == 0 && readytodonate){
			playSfx(9); 
			tootbtndown = false;
			resetDonationStuff();
		}

		if (Input.GetKeyDown(KeyCode.Escape) && user_can_leave){
			returnToHome();
		}
	}

	private void playSfx(int sfxi){
		sfx[sfxi].Play();
	}

	private void fadeOutSprite(SpriteRenderer sp, float startingalpha, float duration){
		// Tweens the sprite's alpha from startingalpha to 0 and writes white with that alpha on
		// each update, so any tint on the sprite is replaced.
		LeanTween.value(startingalpha, 0, duration).setEaseInOutQuad().setOnUpdate( (float val) => {                
            	sp.color = new Color( 1, 1, 1, val);
        });
	}

	private void resetDonationStuff(){
		// Clears the hold buildup and the particles and restores the timing for the next press.
		totalholdtimer = 0;
		stopDonateParticleEffects();
		donatelimit = maxdonatelimit;
		donatetimer = 0f;
	}

	private void setBarPos(){
		// The bar fill's x runs from −345 when empty to 0 when full. For example, 1250 of 2500
		// gives a ratio of 0.5 and an x of −172.5.
		float per = (float)tootsdonated/(float)maxtoots;
		barfillrect.anchoredPosition3D = new Vector3( ((-345)+(345*per)), 0f, 0f);
	}

	public void doneWithChestScene(){
		// Ends the reward: brings back the back button and Escape and relights the rims from the
		// updated awakening count. It stops the rainbow emission, fades the rainbow out over 4 s
		// and has the baboon speak after 1 s.
		backbtn.SetActive(true);
		backbtn.transform.localScale = new Vector3(0.5f, 0.00001f, 1);
		LeanTween.scale(backbtn, new Vector3(0.4f, 0.4f, 1), 0.2f).setEaseInOutQuart();
		user_can_leave = true;

		if(!bass_room){
			rims_lit = GlobalVariables.localsave.progression_treble_awakenings;
		}
		else if (bass_room){
			rims_lit = GlobalVariables.localsave.progression_bass_awakenings;
		}
		lightTootvesselRims();

		ParticleSystem.EmissionModule emissionparts_tf2 = rainbowparts.emission;
		emissionparts_tf2.rateOverTime = (float)0;
		LeanTween.alphaCanvas(rainbowcg, 0f, 4f).setEaseInQuart();

		Invoke("babTalkAfterChest", 1f);
	}

	private void babTalkAfterChest(){
		// With fewer than 4 awakenings, either room gets the post-donation talk (3000 or 5000),
		// which leads back to asking for donations. With 4 or more, the donate UI is hidden and
		// the talk uses 4000 or 6000.
		if(!bass_room){//treble
			if (GlobalVariables.localsave.progression_treble_awakenings < 4){
				diagindex = 3000;
			}else if (GlobalVariables.localsave.progression_treble_awakenings >= 4){
				hideTootStuff();
				diagindex = 4000;
			}
		}else if(bass_room){//bass
			if (GlobalVariables.localsave.progression_bass_awakenings < 4){
				diagindex = 5000;
			}else{
				hideTootStuff();
				diagindex = 6000;
			}
		}

		playDiag();
	}

	private void hitDonateLimit(){
		// Locks leaving, stops the music and starts the rainbow. It then queues step 2000 four
		// seconds later, which leads to the chest.
		user_can_leave = false;
		backbtn.SetActive(false);
		stopMusic();
		sfx[14].Play();

		ParticleSystem.EmissionModule emissionparts_tf1 = rainbowparts.emission;
		emissionparts_tf1.rateOverTime = (float)10;
		LeanTween.alphaCanvas(rainbowcg, 0.85f, 2f);

		stopDonateParticleEffects();
		readytodonate = false;
		diagindex = 2000;
		Invoke("playDiag", 4f);
	}

	private void startChestPhase(){
		// Chest timeline from this call: the chest grows in over 0.9 s. From 1 s it slides to the
		// centre and spins 720° over 3 s, and from 4.1 s it moves toward the camera for 0.5 s. The
		// chest sound plays at 4 s and openChestCanvas runs at 5.25 s.
		ParticleSystem.EmissionModule noteparticles_em = noteparticles.emission;
		ParticleSystem.MainModule noteparticles_main = noteparticles.main;
		if (!bass_room) {
			sfx[11].Play();
			noteparticles_main.startColor = new Color(0.149f, 1, 1, 1);
		} else {
			sfx[12].Play();
			noteparticles_main.startColor = new Color(0.953f, 0.219f, 0.353f, 1);
		}
		noteparticles_em.rateOverTime = (float)40;
		// The captured emission module writes through to the particle system, so setting it in the
		// callback changes the live rate. The note burst starts at 40 per second and falls to 0
		// over 2 s, starting after 1 s.
		LeanTween.value(40f, 0f, 2f).setDelay(1f).setEaseLinear().setOnUpdate( (float val) => {                
            	noteparticles_em.rateOverTime = (float)val;
        });


		// The vessel stretches wide to 1.25, then returns to 0.87 starting 0.55 s later.
		LeanTween.scaleX(tootvesselgo, 1.25f, 0.5f).setEaseOutQuint();
		LeanTween.scaleX(tootvesselgo, 0.87f, 0.5f).setDelay(0.55f).setEaseInQuart();

		chestobj.SetActive(true);
		chestobj.transform.localScale = new Vector3(0.001f,0.001f,0.001f);
		LeanTween.scale(chestobj, new Vector3(1f,1f,1f), 0.9f).setEaseOutBounce();
		chestobj.transform.localPosition = new Vector3(2.5f, 0,8);
		chestobj.transform.localEulerAngles = new Vector3(0,0,0);
		LeanTween.moveLocal(chestobj, new Vector3(0, -0.5f, 8), 3f).setEaseInOutQuint().setDelay(1f);
		LeanTween.rotateAroundLocal(chestobj, new Vector3(0, 1f, 0), 720 , 3f).setEaseInOutQuint().setDelay(1f);
		LeanTween.moveLocal(chestobj, new Vector3(0f, 1f, -0.5f), 0.5f).setEaseInQuint().setDelay(4.1f);

		sfx[13].PlayDelayed(4f);
		
		// The ray and glow sprites appear only when flashing isn't reduced; they fade out over 5 s
		// and 4 s.
		if(!GlobalVariables.localsettings.acc_reduceflashing){
			fxobj.SetActive(true);
			SpriteRenderer rayssp = fxobj.transform.GetChild(0).GetComponent<SpriteRenderer>();
			SpriteRenderer physsp =fxobj.transform.GetChild(1).GetComponent<SpriteRenderer>();

			fadeOutSprite(rayssp, 1f, 5f);
			fadeOutSprite(physsp, 1f, 4f);

			rayssp = null;
			physsp = null;
		}
		Invoke("openChestCanvas", 5.25f);
	}

	private void openChestCanvas(){
		//prepare everything for a data wipe
		tootsdonated = 0;
		setBarPos();

		chestobj.SetActive(false);
		fxobj.SetActive(false);
		chestscript.startUnlockAnim();
	}

	private void stopDonateParticleEffects(){
			// Reads donateparts, which Start assigns, so this must not run before Start.
			ParticleSystem.EmissionModule emissionparts_tf1 = glowparts.emission;
			ParticleSystem.EmissionModule emissionparts_tf2 = donateparts.emission;

			emissionparts_tf1.rateOverTime = (float)0;
			emissionparts_tf2.rateOverTime = (float)0;	
	}

	private void donateToots(){
		// Plays a donation sound. In the bass room this is a random fart clip, 0 to 5, at a pitch
		// from 0.7 to about 1.59. It adds num_to_donate to the vessel and subtracts it from the
		// balance. Reaching maxtoots starts the reward chain and clamps the count; otherwise the
		// glow builds and the vessel pulses.
		if(!bass_room){
			sfx[5].Play();
		}
		else if (bass_room){
			int rand = Random.Range(0, 6);
			fartsfx[rand].pitch = 1f + (Random.Range(-50, 100) * 0.006f);
			fartsfx[rand].Play();
		}

		logMessage("DONATING " + num_to_donate);
		tootsdonated += num_to_donate;

		// Treble example: 2480 + 50 = 2530 reaches the limit, so the count is set to 2500, while
		// the full 50 still leaves the balance below.
		if(tootsdonated >= maxtoots) {
			hitDonateLimit();
			tootsdonated = maxtoots;
		}else{
			// The buildup grows per donation, not per frame: at 60 fps each donation adds about
			// 0.015.
			totalholdtimer += Time.deltaTime*0.9f;
			if(totalholdtimer > 1){
				totalholdtimer = 1;
			}
			if (!GlobalVariables.localsettings.acc_reduceflashing){
			ParticleSystem.EmissionModule emissionparts_tf1 = glowparts.emission;
			emissionparts_tf1.rateOverTime = (float)(totalholdtimer*80f);
			}

			ParticleSystem.EmissionModule emissionparts_tf2 = donateparts.emission;
			emissionparts_tf2.rateOverTime = (float)25f;

			// Pulse: snaps to 0.89 and tweens back to 0.87 in 0.06 s.
			tootvesselr.localScale = new Vector3(0.89f, 0.89f, 1);
			LeanTween.scale(tootvesselgo, new Vector3(0.87f, 0.87f, 1), 0.06f);
		}
		donatetimer = 0;
		numtoots-= num_to_donate;
		setBarPos();
		setTootText(true);
	}
	private void setTootText(bool bounce){
		// Shows the balance with culture-specific thousands separators from the n0 format (for
		// example, 2500 as 2,500 in an English culture), followed by the room's currency word.
		if(!bass_room){
			if (numtoots == 1){
				toottext.text = numtoots.ToString("n0")+" "+currency_string;
			}else{
				toottext.text = numtoots.ToString("n0")+" "+currency_string;
			}
		}else if (bass_room){
			if (numtoots == 1){
				toottext.text = numtoots.ToString("n0")+" "+currency_string;
			}else{
				toottext.text = numtoots.ToString("n0")+" "+currency_string;
			}
		}
	}

	public void tootBtnDown(){
		donatelimit = maxdonatelimit;
		// Priming donatetimer to the limit makes the first frame after the press exceed it, so one
		// donation happens right away when the other conditions hold.
		donatetimer = donatelimit; //This  to slightly increment donate to toot count initially
		tootbtndown = true;
	}
	public void tootBtnUp(){
		// Releasing the button clears the hold buildup and the particles before the held flag
		// drops.
		resetDonationStuff();
		tootbtndown = false;
	}
}
