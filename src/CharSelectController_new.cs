/*
 * Runs the screen where the player picks a character, trombone color, sound pack, vibe and extra
 * toggles, then fades out to the next scene. Awake loads the custom trombone materials from the
 * save when they are unlocked. Start fills the button and puppet arrays from child objects,
 * applies the progression locks, and replays the saved choices through chooseChar, chooseTromb and
 * chooseSoundPack. Every choice is written to the controller's own field, to GlobalVariables, to
 * its multiplayer slot 0 and to localsave. A shared clicktimer, counted down in Update, spaces out
 * clicks and key presses; setting it to 999 blocks all input once the screen starts leaving.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;
using UnityEngine.UI;

using SimpleFileBrowser;
using System;
using UnityEngine.Localization.Settings;

// handles the character select and color choice screen

public class CharSelectController_new : MonoBehaviour
{

	/// <summary>
	/// When set, Awake loads save slot 0 and the settings itself, so localsave is filled before the
	/// code below reads it.
	/// </summary>
	public bool dev_mode = false;


	/// <summary>
	/// Scene loaded by loadNextScene; clickOk and clickBack set it before the fade-out starts.
	/// </summary>
	string scenetarget = "home";

	public GameObject[] bgobjs;
	public GameObject sfx_objs;
	AudioSource[] all_sfx;
	public AudioSource[] music_audsource;

	public GameObject puppets_container;
	/// <summary>
	/// Filled in Start from the first ten children of puppets_container, in child order.
	/// </summary>
	GameObject[] all_puppets_gameobjects = new GameObject[10];
	Animator[] all_puppets_animators = new Animator[10];

	public CanvasGroup locked_color;

	[SerializeField]
	GameObject backbutton;


	public GameObject all_char_buttons_container;
	/// <summary>
	/// Index i is child i of all_char_buttons_container; the index is also the character id stored
	/// in GlobalVariables.
	/// </summary>
	CharSelectButtonController[] all_char_button_controllers = new CharSelectButtonController[10];
	public GameObject all_tromb_buttons_container;
	/// <summary>
	/// Only slots 0 to 8 are filled: slots 0–7 take children 0–7, and slot 8, the custom trombone,
	/// takes child 9, so child 8 is never used.
	/// </summary>
	CharSelectButtonController[] all_tromb_button_controllers = new CharSelectButtonController[10];

	public GameObject all_sfx_buttons_container;
	CharSelectButtonController[] all_sfx_buttons = new CharSelectButtonController[6];

	[SerializeField]
	GameObject[] workshopbuttons = new GameObject[2];

	public CharSelectCheckboxController[] all_vibe_buttons = new CharSelectCheckboxController[2];
	public CharSelectCheckboxController[] all_extras_buttons = new CharSelectCheckboxController[2];

	/// <summary>
	/// These three fields mirror the current choice so that clicking the button that is already
	/// selected does nothing.
	/// </summary>
	private int chosen_puppet;
	private int chosen_color;
	private int chosen_soundpack;

	public Text[] text_labels;
	public GameObject[] text_label_gameobjects;

	/// <summary>
	/// The placeholder entry is replaced in Start by ten localized names, indexed like the puppets.
	/// </summary>
	List<string> char_names = new List<string>{
		""
	};
	/// <summary>
	/// Replaced in Start by localized names; index 8 must stay the literal "custom", which
	/// showLabel uses to detect the custom trombone.
	/// </summary>
	List<string> tromb_names = new List<string>{
		"Brass", "Silver", "Red", "Blue", "Green", "Pink", "Polygon", "Champ", "Custom"
	};

	public GameObject tromb_object;
	/// <summary>
	/// Z angle of the spinning trombone in degrees; Update advances it and chooseTromb resets it to
	/// 0.
	/// </summary>
	float tromb_rotation;
	/// <summary>
	/// Countdown in seconds that gates input: handlers act only at zero or below. Short values
	/// (0.25–0.75) space out clicks, and 999 marks the screen as leaving.
	/// </summary>
	private float clicktimer = 0.4f;

	/// <summary>
	/// Start shuffles this list and then puts "HappyIdle" first, giving 11 entries that chooseChar
	/// plays in turn.
	/// </summary>
	List<string> animations = new List<string>{
		"Running",
		"FightIdle",
		"FormalBow",
		"HotIdle",
		"HipHopDance",
		"Stretch",
		"RunWideArms",
		"WaveDance",
		"Bugs",
		"Walking"
	};

	public MeshRenderer[] trombone_meshes = new MeshRenderer[2];
	public Material[] tromb_materials = new Material[8];

	private int animation_index = 0;

	public GameObject[] ok_btn_elements = new GameObject[3];

	public GameObject[] fadein_fadeout = new GameObject[2];

	public StringLocalizer string_localizer;


	public GameObject tromb_workshop;

	[SerializeField]
	TromboneCustomizer tromb_workshop_script;






	/// <summary>
	/// The fade objects start active so that the fade-out tweens in Start reveal the screen from a
	/// covered state.
	/// </summary>
	void Awake()
	{
		// --------------------- dev mode
		if (dev_mode)
		{
			SaverLoader.global_saveindex = 0;
			SaverLoader.loadSavedGame();
			SaverLoader.tryToLoadSettings(false);
		}

		if (GlobalVariables.localsave.progression_trombone_champ == true)
		{
			// Only players with the champion progression get the custom materials loaded;
			// otherwise the global custom materials stay as they were.
			loadCustomMats();
		}

		tromb_workshop.SetActive(false);
		fadein_fadeout[0].SetActive(true);
		fadein_fadeout[1].SetActive(true);

		clicktimer = 0.4f;
	}

	/// <summary>
	/// Points the three global custom materials at the workshop's materials, then writes the saved
	/// values into them. Saved values are percentages scaled by 0.01, so a red of 50 gives 0.5, and
	/// metallic and glossiness are scaled the same way. Only the pattern material takes a saved
	/// alpha; the first two are always opaque.
	/// </summary>
	public void loadCustomMats()
	{
		GlobalVariables.custom_material_01 = tromb_workshop_script.tromb_mats[0];
		GlobalVariables.custom_material_02 = tromb_workshop_script.tromb_mats[1];
		GlobalVariables.custom_material_03 = tromb_workshop_script.tromb_mats[2];



		// loads the LocalSave versions of the custom trom values:

		// handle 1st part colors
		GlobalVariables.custom_material_01.color = new Color(
			GlobalVariables.localsave.chosen_custom_color_r * 0.01f, 
			GlobalVariables.localsave.chosen_custom_color_g * 0.01f, 
			GlobalVariables.localsave.chosen_custom_color_b * 0.01f, 
			1);
		GlobalVariables.custom_material_01.SetFloat("_Metallic", GlobalVariables.localsave.chosen_custom_color_met * 0.01f);                      
		GlobalVariables.custom_material_01.SetFloat("_Glossiness", GlobalVariables.localsave.chosen_custom_color_gloss * 0.01f);

		// next
		GlobalVariables.custom_material_02.color = new Color(
			GlobalVariables.localsave.chosen_custom_color2_r * 0.01f, 
			GlobalVariables.localsave.chosen_custom_color2_g * 0.01f, 
			GlobalVariables.localsave.chosen_custom_color2_b * 0.01f, 
			1);
		GlobalVariables.custom_material_02.SetFloat("_Metallic", GlobalVariables.localsave.chosen_custom_color2_met * 0.01f);                      
		GlobalVariables.custom_material_02.SetFloat("_Glossiness", GlobalVariables.localsave.chosen_custom_color2_gloss * 0.01f);


		// pattern stuff
		GlobalVariables.custom_material_03.color = new Color(
			GlobalVariables.localsave.chosen_pattern_color_r * 0.01f, 
			GlobalVariables.localsave.chosen_pattern_color_g * 0.01f, 
			GlobalVariables.localsave.chosen_pattern_color_b * 0.01f, 
			GlobalVariables.localsave.chosen_pattern_color_a * 0.01f);
		GlobalVariables.custom_material_03.SetFloat("_Metallic", GlobalVariables.localsave.chosen_pattern_color_met * 0.01f);                      
		GlobalVariables.custom_material_03.SetFloat("_Glossiness", GlobalVariables.localsave.chosen_pattern_color_gloss * 0.01f);

		// chosen_pattern is 1-based and 0 means no pattern, so pattern 3 uses tromb_texes[2], and
		// its tiling comes from the saved scale on both axes.
		if (GlobalVariables.localsave.chosen_pattern > 0)
		{
			GlobalVariables.custom_material_03.SetTexture(
				"_MainTex",
				tromb_workshop_script.tromb_texes[GlobalVariables.localsave.chosen_pattern - 1]);
			GlobalVariables.custom_material_03.mainTextureScale = new Vector2(
				GlobalVariables.localsave.chosen_pattern_color_scale,
				GlobalVariables.localsave.chosen_pattern_color_scale);
		}
		else
		{
			GlobalVariables.custom_material_03.SetTexture(
				"_MainTex",
				null);
		}

	}

	/// <summary>
	/// Applies the same layout as the custom branch of chooseTromb: the first mesh gets the pattern
	/// material as a second layer only when a pattern is chosen, and the second mesh gets
	/// custom_material_02.
	/// </summary>
	public void reApplyCustomTromboneMaterials()
	{
		if (GlobalVariables.localsave.chosen_pattern > 0)
		{
			trombone_meshes[0].materials = new Material[]{ GlobalVariables.custom_material_01, GlobalVariables.custom_material_03 };
		}
		else
		{
			trombone_meshes[0].materials = new Material[]{ GlobalVariables.custom_material_01 };
		}

		trombone_meshes[1].materials = new Material[]{ GlobalVariables.custom_material_02 };

	}

	/// <summary>
	/// Scales the three OK button parts up on hover and back down otherwise. Elements 0 and 1 keep
	/// a negative x scale, which keeps them mirrored. The check below skips the hover while
	/// clicktimer holds the 999 set by clickOk or clickBack.
	/// </summary>
	public void hoverOKBtn(bool is_hovering)
	{
		// this function is for the angled OK button

		// only run if the scene is not transitioning away already
		if (clicktimer < 100f)
		{
			if (is_hovering == true)
			{
				playSfx(3);
				LeanTween.scale(ok_btn_elements[0], new Vector3(-1.08f, 1.08f, 1), 0.12f).setEaseOutQuart();
				LeanTween.scale(ok_btn_elements[1], new Vector3(-0.91f, 0.91f, 1), 0.12f).setEaseOutQuart();
				LeanTween.scale(ok_btn_elements[2], new Vector3(0.9f, 0.9f, 1), 0.12f).setEaseOutQuart();
			}
			else
			{
				LeanTween.scale(ok_btn_elements[0], new Vector3(-1.02f, 1.02f, 1), 0.12f).setEaseInQuart();
				LeanTween.scale(ok_btn_elements[1], new Vector3(-0.9f, 0.9f, 1), 0.12f).setEaseInQuart();
				LeanTween.scale(ok_btn_elements[2], new Vector3(0.8f, 0.8f, 1), 0.12f).setEaseInQuart();
			}
		}
	}





	/// <summary>
	/// The order here matters: the arrays are filled before initializeLocks runs, and the locks are
	/// set before the saved choices are selected.
	/// </summary>
	void Start()
	{

		char_names.Clear();
		char_names.Add(string_localizer.getLocalizedText("characterselect_char_01"));
		char_names.Add(string_localizer.getLocalizedText("characterselect_char_02"));
		char_names.Add(string_localizer.getLocalizedText("characterselect_char_03"));
		char_names.Add(string_localizer.getLocalizedText("characterselect_char_04"));
		char_names.Add(string_localizer.getLocalizedText("characterselect_char_05"));
		char_names.Add(string_localizer.getLocalizedText("characterselect_char_06"));
		char_names.Add(string_localizer.getLocalizedText("characterselect_char_07"));
		char_names.Add(string_localizer.getLocalizedText("characterselect_char_08"));
		char_names.Add(string_localizer.getLocalizedText("characterselect_char_09"));
		char_names.Add(string_localizer.getLocalizedText("characterselect_char_10"));


		tromb_names.Clear();
		tromb_names.Add(string_localizer.getLocalizedText("characterselect_color_brass"));
		tromb_names.Add(string_localizer.getLocalizedText("characterselect_color_silver"));
		tromb_names.Add(string_localizer.getLocalizedText("characterselect_color_red"));
		tromb_names.Add(string_localizer.getLocalizedText("characterselect_color_blue"));
		tromb_names.Add(string_localizer.getLocalizedText("characterselect_color_green"));
		tromb_names.Add(string_localizer.getLocalizedText("characterselect_color_pink"));
		tromb_names.Add(string_localizer.getLocalizedText("characterselect_color_poly"));
		tromb_names.Add(string_localizer.getLocalizedText("characterselect_color_champ"));
		// Left unlocalized because showLabel compares against this exact string to switch to the
		// player's custom trombone name.
		tromb_names.Add("custom");
		// this has no translation because it just checks a name


		all_sfx = this.sfx_objs.GetComponents<AudioSource>();

		// fade out stuff when starting
		LeanTween.scaleY(fadein_fadeout[0], 0.0001f, 0.45f).setEaseInOutQuart();
		// When the horizontal fade finishes, hideFadeCanvas deactivates both fade objects;
		// doFadeOut cancels this tween if the player leaves before it ends.
		LeanTween.scaleX(fadein_fadeout[1], 0.0001f, 0.5f).setEaseInOutQuart().setOnComplete(hideFadeCanvas);

		// Hidden at start; doLockedEffect flashes it briefly when a locked button is clicked.
		locked_color.alpha = 0f; // adjust locked color timer

		// spinning background start
		LeanTween.rotateAroundLocal(bgobjs[0], new Vector3(0, 0, 1), -360, 60).setEaseLinear().setLoopClamp();
		// Objects 0 and 4 turn in opposite directions, one full turn every 60 seconds; object 7
		// turns about a diagonal axis every 500 seconds.
		LeanTween.rotateAroundLocal(bgobjs[4], new Vector3(0, 0, 1), 360, 60).setEaseLinear().setLoopClamp();
		LeanTween.rotateAroundLocal(bgobjs[7], new Vector3(1, -1, 0), 360, 500).setEaseLinear().setLoopClamp();

		// the English specific character and colorchoice short backgrounds

		if (LocalizationSettings.SelectedLocale.LocaleName == "English (en)")
		{

			// The English locale shows objects 2 and 3, which slide in from y 250 and then pulse;
			// any other locale shows object 6, which drops from 750 to 450 instead.
			bgobjs[2].SetActive(true);
			bgobjs[3].SetActive(true);
			bgobjs[6].SetActive(false);

			if (GlobalVariables.classroom_mode == true) // toggles classroom specific text
			{
				bgobjs[3].transform.GetComponent<Text>().text = "YOUR CHARACTER";
				bgobjs[3].transform.GetChild(0).GetComponent<Text>().text = "YOUR CHARACTER";
			}


			bgobjs[2].transform.localPosition = new Vector3(135,250,0);
			bgobjs[3].transform.localPosition = new Vector3(-41,250,0);

			LeanTween.moveLocalY(bgobjs[2], 3f, 0.75f).setDelay(0.15f).setEaseOutQuart();
			LeanTween.moveLocalY(bgobjs[3], -78f, 0.75f).setEaseOutQuart();


			LeanTween.scale(bgobjs[2], new Vector3(0.94f, 0.94f, 1), 1f).setLoopPingPong().setEaseInOutQuart();
			LeanTween.scale(bgobjs[3], new Vector3(0.94f, 0.94f, 1), 1f).setDelay(0.4f).setLoopPingPong().setEaseInOutQuart();

		}
		else
		{

			bgobjs[2].SetActive(false);
			bgobjs[3].SetActive(false);
			bgobjs[6].SetActive(true);

			bgobjs[6].transform.localPosition = new Vector3(bgobjs[6].transform.localPosition.x,750,0);
			LeanTween.moveLocalY(bgobjs[6], 450f, 0.75f).setEaseOutQuart();

			LeanTween.scale(bgobjs[6], new Vector3(0.95f, 0.95f, 1), 1f).setLoopPingPong().setEaseInOutQuart();
		}




		// shuffle animation names
		animations.Shuffle();
		// Inserted after the shuffle, so the first character shown always plays HappyIdle and the
		// rest of the order varies.
		animations.Insert(0,"HappyIdle");

		for (int i = 0; i < 10; i++)
		{
			this.all_puppets_gameobjects[i] = this.puppets_container.transform.GetChild(i).gameObject;
			this.all_puppets_animators[i] = this.puppets_container.transform.GetChild(i).GetComponent<Animator>();
			// Animators start disabled; chooseChar enables only the animator of the puppet on
			// screen.
			this.all_puppets_animators[i].enabled = false;

			this.all_char_button_controllers[i] = this.all_char_buttons_container.transform.GetChild(i).GetComponent<CharSelectButtonController>();
			// All characters start unlocked; initializeLocks then locks slots 8 and 9 based on
			// progression.
			this.all_char_button_controllers[i].unlockBtn();
		}

		for (int i = 0; i < (10 - 2); i++)
		{
			this.all_tromb_button_controllers[i] = this.all_tromb_buttons_container.transform.GetChild(i).GetComponent<CharSelectButtonController>();
			this.all_tromb_button_controllers[i].deselectBtn();
			this.all_tromb_button_controllers[i].unlockBtn();
		}
		// The custom trombone button sits at child 9 but goes into slot 8, so that slot matches
		// tromb_names index 8 and the chooseTromb(8) branch.
		this.all_tromb_button_controllers[(10 - 2)] = this.all_tromb_buttons_container.transform.GetChild((10 - 1)).GetComponent<CharSelectButtonController>();
		this.all_tromb_button_controllers[(10 - 2)].deselectBtn();
		this.all_tromb_button_controllers[(10 - 2)].unlockBtn();


		for (int i = 0; i < (6); i++)
		{
			this.all_sfx_buttons[i] = this.all_sfx_buttons_container.transform.GetChild(i).GetComponent<CharSelectButtonController>();
			this.all_sfx_buttons[i].deselectBtn();
			this.all_sfx_buttons[i].unlockBtn();
		}

		// The rainbow toggle appears only with 10 or more regular copies of card 36 or at least
		// one gold copy; when hidden it is deselected but GlobalVariables.show_toot_rainbow is
		// left unchanged.
		if (GlobalVariables.localsave.cardcollectionstatus[36] >= 10 || GlobalVariables.localsave.cardcollectionstatus_gold[36] > 0)
		{
			this.all_extras_buttons[0].gameObject.SetActive(true);
			this.all_extras_buttons[0].selectBtn(GlobalVariables.show_toot_rainbow);
		}
		else
		{
			this.all_extras_buttons[0].selectBtn(false);
			this.all_extras_buttons[0].gameObject.SetActive(false);
		}

		if (GlobalVariables.localsave.progression_trombone_champ == true)
		{
			this.all_extras_buttons[1].gameObject.SetActive(true);
			this.all_extras_buttons[1].selectBtn(GlobalVariables.show_long_trombone);

			// Champion players get workshopbuttons[1]; workshopbuttons[0] is hidden here and shown
			// again by chooseTromb when the custom trombone is selected.
			workshopbuttons[0].SetActive(false);
			workshopbuttons[1].SetActive(true);
		}
		else
		{
			this.all_extras_buttons[1].selectBtn(false);
			this.all_extras_buttons[1].gameObject.SetActive(false);

			workshopbuttons[0].SetActive(false);
			workshopbuttons[1].SetActive(false);

		}



		// When only the long-trombone toggle is visible, it is moved to (275, -420, -50).
		if (this.all_extras_buttons[0].gameObject.activeSelf == false &&
			this.all_extras_buttons[1].gameObject.activeSelf == true)
		{
			// if the long tromb button is at the far right
			//and the first button doesn't exist yet
			this.all_extras_buttons[1].gameObject.transform.localPosition = 
				new Vector3(275f,-420f,-50f);
		}


		initializeLocks();


		bool menu_music_toggle = GlobalVariables.menu_music;
		// Both tracks start together; crossfadeMusic later only changes their volumes.
		if (menu_music_toggle == true)
		{
			music_audsource[0].Play();
			music_audsource[1].Play();
		}
		


		// The saved choices go through the choose methods without lock checks, so a saved index is
		// applied even if its button is locked.
		all_char_button_controllers[GlobalVariables.chosen_character].selectBtn();
		chooseChar(GlobalVariables.chosen_character);

		all_tromb_button_controllers[GlobalVariables.chosen_trombone].selectBtn();
		chooseTromb(GlobalVariables.chosen_trombone);


		all_sfx_buttons[GlobalVariables.chosen_soundset].selectBtn();
		chooseSoundPack(GlobalVariables.chosen_soundset);


		if (GlobalVariables.chosen_vibe == 0) 
		{
			all_vibe_buttons[0].selectBtn(true);
			all_vibe_buttons[1].selectBtn(false);
		}
		else 
		{
			all_vibe_buttons[0].selectBtn(false);
			all_vibe_buttons[1].selectBtn(true);
		}


	}


	/// <summary>
	/// Fades between the two music sources over 0.5 seconds. Entering the workshop takes source 0
	/// from 1 to 0 and source 1 from 0 to 0.4; leaving reverses both.
	/// </summary>
	public void crossfadeMusic(bool workshop)
	{
		if (workshop == true)
		{
			LeanTween.value(1,0,0.5f).setEaseLinear().setOnUpdate(
				(float val) =>
				{
					this.music_audsource[0].volume = val;
				}
			);
				
			LeanTween.value(0,0.4f,0.5f).setEaseLinear().setOnUpdate(
				(float val) =>
				{
					this.music_audsource[1].volume = val;
				}
			);
		}
		else
		{
			LeanTween.value(0,1,0.5f).setEaseLinear().setOnUpdate(
				(float val) =>
				{
					this.music_audsource[0].volume = val;
				}
			);
				
			LeanTween.value(0.4f,0,0.5f).setEaseLinear().setOnUpdate(
				(float val) =>
				{
					this.music_audsource[1].volume = val;
				}
			);
		}
	}



	public void showTrombWorkshop()
	{
		// Opens only if the workshop is closed and no click cooldown is running; the workshop
		// script is activated before its materials load and its window shows.
		if (tromb_workshop.activeSelf == false && clicktimer <= 0f)
		{
			clicktimer = 0.25f;
			playSfx(0);
			crossfadeMusic(true);

			tromb_workshop.SetActive(true);
			tromb_workshop_script.loadMaterials();
			tromb_workshop_script.showWindow();
		}
	}




	/// <summary>
	/// Indices used here: 0 click, 1 OK, 2 locked, 3 OK hover, 4 back, in the order of the
	/// AudioSource components on sfx_objs.
	/// </summary>
	public void playSfx(int sfx_index)
	{
		all_sfx[sfx_index].Play();
	}


	/// <summary>
	/// Starts the exit. Destinations "freeplay" and "einefinal" go straight to gameplay, and every
	/// other destination goes to level select. The scene loads when doFadeOut's tween completes.
	/// </summary>
	public void clickOk()
	{
		if (clicktimer <= 0)
		{
			// 999 keeps every handler blocked and makes hoverOKBtn ignore hovers for the rest of
			// the scene's life.
			clicktimer = 999;

			music_audsource[0].Stop();
			music_audsource[1].Stop();
			playSfx(1);

			LeanTween.scaleY(ok_btn_elements[0], 0.0001f, 0.11f).setEaseLinear();
			LeanTween.scaleY(ok_btn_elements[3], 0.0001f, 0.11f).setEaseLinear();

			// Ultrawide screens use a larger x target (875 instead of 500) so the OK parts slide
			// fully off screen.
			float squish_target = 500f;
			if (GlobalVariables.ultrawidescreen == true)
			{
				squish_target = 875f;
			}

			LeanTween.moveLocalX(ok_btn_elements[1], squish_target, 0.19f).setEaseInQuart();
			LeanTween.moveLocalX(ok_btn_elements[2], squish_target, 0.11f).setEaseInQuart();


			if (GlobalVariables.scene_destination == "freeplay" 
				|| GlobalVariables.scene_destination == "einefinal")
			{
				scenetarget = "gameplay";
			}
			else
			{
				scenetarget = "levelselect";
			}



			doFadeOut();
		}
	}



	/// <summary>
	/// Colors 1–7 are locked and then colors 0 through progression_demon_sets are unlocked. With 2
	/// demon sets, colors 0, 1 and 2 are open. Color 8 (custom) is never locked here and keeps the
	/// unlock from Start. Sound packs 0 and 1 also stay unlocked from Start.
	/// </summary>
	void initializeLocks()
	{
		for (int i = 1; i < (10 - 2); i++)
		{
			all_tromb_button_controllers[i].lockBtn();
		}

		for (int i = 0; i < GlobalVariables.localsave.progression_demon_sets + 1; i++)
		{
			all_tromb_button_controllers[i].unlockBtn();
		}



		// Character 8 needs at least one treble awakening; character 9 needs at least three bass
		// awakenings.
		if (GlobalVariables.localsave.progression_treble_awakenings > 0)
		{
			all_char_button_controllers[(10 - 2)].unlockBtn();
		}
		else
		{
			all_char_button_controllers[(10 - 2)].lockBtn();
		}

		if (GlobalVariables.localsave.progression_bass_awakenings > 2)
		{
			all_char_button_controllers[(10 - 1)].unlockBtn();
		}
		else
		{
			all_char_button_controllers[(10 - 1)].lockBtn();
		}



		// Sound packs 2 and 3 need more than one and more than two treble awakenings; packs 4 and
		// 5 need more than zero and more than one bass awakening.
		if (GlobalVariables.localsave.progression_treble_awakenings > 1)
		{
			all_sfx_buttons[2].unlockBtn();
		}
		else
		{
			all_sfx_buttons[2].lockBtn();
		}

		if (GlobalVariables.localsave.progression_treble_awakenings > 2)
		{
			all_sfx_buttons[3].unlockBtn();
		}
		else
		{
			all_sfx_buttons[3].lockBtn();
		}

		if (GlobalVariables.localsave.progression_bass_awakenings > 0)
		{
			all_sfx_buttons[4].unlockBtn();
		}
		else
		{
			all_sfx_buttons[4].lockBtn();
		}

		if (GlobalVariables.localsave.progression_bass_awakenings > 1)
		{
			all_sfx_buttons[5].unlockBtn();
		}
		else
		{
			all_sfx_buttons[5].lockBtn();
		}


	}



	void hideFadeCanvas()
	{
		fadein_fadeout[0].SetActive(false);
		fadein_fadeout[1].SetActive(false);
	}


	/// <summary>
	/// Unlike the other handlers this does not check or set clicktimer; index 0 turns manual dance
	/// off and any other index turns it on.
	/// </summary>
	public void clickDanceBtn(int dance_index)
	{
		if (dance_index == 0)
		{
			GlobalVariables.localsave.manual_dance = false;
		}
		else
		{
			GlobalVariables.localsave.manual_dance = true;
		}
		playSfx(0);


		screenShake(3f);
	}



	/// <summary>
	/// Ignores a click on the vibe that is already selected, and keeps the two vibe buttons
	/// mutually exclusive.
	/// </summary>
	public void clickVibeButton(int vibe_index)
	{
		if (clicktimer <= 0f)
		{
			if (all_vibe_buttons[vibe_index].is_selected == false)
			{
				playSfx(0);

				GlobalVariables.chosen_vibe = vibe_index;
				// Writes the choice to the global, to the multiplayer slot 0, and to the save, in
				// the same way as the other choose paths.
				GlobalVariables.chosen_vibe_mp[0] = vibe_index;
				GlobalVariables.localsave.chosen_vibe = vibe_index;
				addClickTimer();


				screenShake(3f);

				if (vibe_index == 0 && all_vibe_buttons[0].is_selected == false)
				{
					all_vibe_buttons[0].selectBtn(true);
					all_vibe_buttons[1].selectBtn(false);
				}
				else if (vibe_index == 1 && all_vibe_buttons[1].is_selected == false)
				{
					all_vibe_buttons[0].selectBtn(false);
					all_vibe_buttons[1].selectBtn(true);
				}
			}
		}
	}


	/// <summary>
	/// Toggles the extra selected by the index: 0 controls the rainbow effect and 1 controls the
	/// long trombone, and each flips both the button and its GlobalVariables flag.
	/// </summary>
	public void clickExtraButton(int button_index)
	{
		if (all_extras_buttons[button_index].is_selected == false && clicktimer <= 0f)
		{
			playSfx(0);
			addClickTimer();
			screenShake(-1f);

			all_extras_buttons[button_index].selectBtn(true);

			// logic 0
			if (button_index == 0)
			{
				GlobalVariables.show_toot_rainbow = true;
			}
			// logic 1
			else if (button_index == 1)
			{
				GlobalVariables.show_long_trombone = true;
			}

		}
		else if (all_extras_buttons[button_index].is_selected == true && clicktimer <= 0f)
		{
			playSfx(0);
			addClickTimer();
			screenShake(-1f);

			all_extras_buttons[button_index].selectBtn(false);

			// logic 0
			if (button_index == 0)
			{
				GlobalVariables.show_toot_rainbow = false;
			}
			// logic 1
			else if (button_index == 1)
			{
				GlobalVariables.show_long_trombone = false;
			}

		}


	}


	/// <summary>
	/// Clicking the current character does nothing. Clicking a locked one shakes the screen harder
	/// (20) and plays the locked effect. Any other click switches the character through chooseChar.
	/// </summary>
	public void clickCharButton(int btn_index)
	{
		if (clicktimer <= 0f)
		{
			if (btn_index != chosen_puppet 
				&& all_char_button_controllers[btn_index].locked == false)
			{
				playSfx(0);
				addClickTimer();
				screenShake(3f);

				chooseChar(btn_index);
			}
			else if (all_char_button_controllers[btn_index].locked == true && clicktimer <= 0f)
			{
				addClickTimer();
				screenShake(20f);
				doLockedEffect();
			}
		}

	}

	/// <summary>
	/// Same flow as clickCharButton but for trombone colors, with the shake going the other way
	/// (-3).
	/// </summary>
	public void clickTrombButton(int whichcolor)
	{
		if (clicktimer <= 0f)
		{
			if (whichcolor != this.chosen_color && this.all_tromb_button_controllers[whichcolor].locked == false)
			{
				playSfx(0);
				addClickTimer();
				screenShake(-3f);

				chooseTromb(whichcolor);

			}
			else if (this.all_tromb_button_controllers[whichcolor].locked == true && clicktimer <= 0f)
			{
				addClickTimer();
				screenShake(20f);
				doLockedEffect();
			}
		}

	}


	/// <summary>
	/// The locked sound always plays; the red flash (alpha 0.3 fading to 0 over 0.25 seconds) is
	/// skipped when reduced flashing is on.
	/// </summary>
	public void doLockedEffect()
	{
		playSfx(2);

		if (GlobalVariables.localsettings.acc_reduceflashing == false)
		{
			locked_color.alpha = 0.3f; // adjust locked color timer
			LeanTween.alphaCanvas(locked_color, 0.00f, 0.25f).setEaseInOutQuad();
		}
	}

	public void clickBack()
	{
		if (clicktimer <= 0f)
		{

			// Slides the back button 600 units left while the screen fades; clicktimer 999 blocks
			// further input until the scene changes.
			LeanTween.moveLocalX(backbutton, backbutton.transform.localPosition.x - 600f, 0.35f).setEaseInOutQuad();
			clicktimer = 999;
			scenetarget = "home";
			music_audsource[0].Stop();
			music_audsource[1].Stop();
			playSfx(4);
			doFadeOut();
		}
	}

	/// <summary>
	/// Cancelling the tweens stops Start's fade-in tween if it is still running, so its completion
	/// cannot hide the fade objects during the fade-out. The scene loads when the vertical tween
	/// completes, 0.5 seconds after the call.
	/// </summary>
	void doFadeOut()
	{
		fadein_fadeout[0].SetActive(true);
		fadein_fadeout[1].SetActive(true);
		LeanTween.cancel(fadein_fadeout[1]);
		LeanTween.cancel(fadein_fadeout[0]);

		LeanTween.scaleX(fadein_fadeout[1], 1.75f, 0.3f).setDelay(0.1f).setEaseInOutQuart();
		LeanTween.scaleY(fadein_fadeout[0], 1.9f, 0.4f).setDelay(0.1f).setEaseInOutQuart().setOnComplete(loadNextScene);

	}

	void loadNextScene()
	{
		SceneManager.LoadScene(scenetarget);
	}




	/// <summary>
	/// Same pattern as the character and trombone handlers; here the locked branch does not recheck
	/// clicktimer, since the outer check already holds.
	/// </summary>
	public void clickSfxButton(int sfx_choice)
	{
		if (clicktimer <= 0f)
		{
			if (chosen_soundpack != sfx_choice && all_sfx_buttons[sfx_choice].locked == false)
			{
				playSfx(0);
				addClickTimer();
				screenShake(-3f);
				chooseSoundPack(sfx_choice);
			}
			else if (all_sfx_buttons[sfx_choice].locked == true)
			{
				addClickTimer();
				screenShake(-20f);
				doLockedEffect();
			}
		}
	}

	public void refreshCustomTrombLabel()
	{
		// Index 8 is the custom entry, so this refreshes the label to show the current custom
		// trombone name.
		showLabel(tromb_names, 8);
	}

	/// <summary>
	/// Chooses the target by list reference, not by contents: char_names fills labels 0 and 1,
	/// tromb_names fills labels 2 and 3, and any other list leaves curr_transform null so nothing
	/// animates.
	/// </summary>
	void showLabel(List<string> labels, int chosen_index)
	{
		GameObject curr_transform = null;





		if (labels == char_names)
		{
			text_labels[0].text = char_names[chosen_index];
			text_labels[1].text = char_names[chosen_index];
			curr_transform = text_label_gameobjects[0];
		}
		else if (labels == tromb_names)
		{

			if (tromb_names[chosen_index] == "custom")
			{
				// A custom name that is null, empty, or still "custom" falls back to the localized
				// default label.
				if (GlobalVariables.localsave.custom_tromb_name == null 
					|| GlobalVariables.localsave.custom_tromb_name == ""
					|| GlobalVariables.localsave.custom_tromb_name == "custom")
				{
					text_labels[2].text = string_localizer.getLocalizedText("characterselect_color_custom");
					text_labels[3].text = string_localizer.getLocalizedText("characterselect_color_custom");
				}
				else
				{
					text_labels[2].text = GlobalVariables.localsave.custom_tromb_name;
					text_labels[3].text = GlobalVariables.localsave.custom_tromb_name;
				}
			}
			else
			{
				text_labels[2].text = tromb_names[chosen_index];
				text_labels[3].text = tromb_names[chosen_index];
			}
			curr_transform = text_label_gameobjects[1];
		}




		// The label pops from a squashed (0.5, 5) scale to normal over 0.15 seconds, starting from
		// a random z tilt between -60 and 60 and settling at -10 for characters or 5 for colors.
		if (curr_transform != null)
		{
			curr_transform.transform.localScale = new Vector3(0.5f, 5f, 1f);
			LeanTween.scale(curr_transform, new Vector3(1, 1, 1), 0.15f).setEaseOutBack();
			if (labels == char_names)
			{
				curr_transform.transform.localEulerAngles = new Vector3(-25, 25, UnityEngine.Random.Range(-60,60));
				LeanTween.rotateZ(curr_transform, -10, 0.15f).setEaseOutQuart();
			}
			else if (labels == tromb_names)
			{
				curr_transform.transform.localEulerAngles = new Vector3(25, 25, UnityEngine.Random.Range(-60,60));
				LeanTween.rotateZ(curr_transform, 5, 0.15f).setEaseOutQuart();
			}
		}


	}

	/// <summary>
	/// Does not check locks, because Start uses it to restore the saved character. Only the chosen
	/// puppet stays active and animated; it rises from a -90 x tilt and a 0.25 y squash.
	/// </summary>
	void chooseChar(int puppet_choice)
	{
		this.chosen_puppet = puppet_choice;
		GlobalVariables.chosen_character = puppet_choice;
		GlobalVariables.chosen_characters_mp[0] = puppet_choice;
		GlobalVariables.localsave.chosen_character = puppet_choice;



		showLabel(char_names, puppet_choice);


		for (int i = 0; i < 10; i++)
		{
			if (i != this.chosen_puppet)
			{
				this.all_char_button_controllers[i].deselectBtn();
			}
		}


		this.all_char_button_controllers[puppet_choice].selectBtn();


		for (int i = 0; i < 10; i++)
		{
			this.all_puppets_gameobjects[i].SetActive(false);
			this.all_puppets_animators[i].enabled = false;
		}
		GameObject curr_puppet_go = this.all_puppets_gameobjects[puppet_choice];
		curr_puppet_go.SetActive(true);
		curr_puppet_go.transform.localEulerAngles = new Vector3(-90,-45,0);
		curr_puppet_go.transform.localScale = new Vector3(2,0.25f,2);
		LeanTween.rotateX(curr_puppet_go,0,0.5f).setEaseOutQuart();
		LeanTween.scaleY(curr_puppet_go,2f,0.35f).setEaseOutBack();

		this.all_puppets_animators[puppet_choice].enabled = true;

		// Steps through the 11 animations in order and wraps to 0 at the end, so each character
		// switch plays the next animation.
		this.all_puppets_animators[puppet_choice].Play(this.animations[animation_index]);
		this.animation_index++;
		if (this.animation_index >= this.animations.Count)
		{
			this.animation_index = 0;
		}


	}



	/// <summary>
	/// Selects the sound pack without lock checks and updates all six buttons so only the chosen
	/// one shows as selected.
	/// </summary>
	void chooseSoundPack(int sfx_choice)
	{

		this.chosen_soundpack = sfx_choice;
		GlobalVariables.chosen_soundset = sfx_choice;
		GlobalVariables.chosen_soundset_mp[0] = sfx_choice;
		GlobalVariables.localsave.chosen_soundset = sfx_choice;


		for (int i = 0; i < 6; i++)
		{
			if (i != this.chosen_soundpack)
			{
				this.all_sfx_buttons[i].deselectBtn();
			}
		}

		this.all_sfx_buttons[chosen_soundpack].selectBtn();

	}

	/// <summary>
	/// Tilts bgobjs[1] to the given z angle and eases it back to 0 over 0.15 seconds; the sign sets
	/// the direction. Nothing happens with reduced flashing on.
	/// </summary>
	void screenShake(float shakeamount)
	{
		if (GlobalVariables.localsettings.acc_reduceflashing == false)
		{
			bgobjs[1].transform.localEulerAngles = new Vector3(1,1,shakeamount);
			LeanTween.rotateZ(bgobjs[1],0,0.15f).setEaseOutQuart();
		}
	}


	/// <summary>
	/// Selects a trombone color without lock checks. Colors 0–5 put their own material on the first
	/// mesh and material 1 on the second; for example, color 3 uses materials 3 and 1. Colors 6 and
	/// 7 use their own material on both meshes. Color 8 uses the global custom materials and shows
	/// the workshop button.
	/// </summary>
	void chooseTromb(int tromb_choice)
	{
		this.chosen_color = tromb_choice;
		GlobalVariables.chosen_trombone = tromb_choice;
		GlobalVariables.chosen_trombone_mp[0] = tromb_choice;
		GlobalVariables.localsave.chosen_trombone = tromb_choice;


		showLabel(tromb_names, tromb_choice);


		// Covers slots 0–8, the filled part of the button array.
		for (int i = 0; i < (10 - 1); i++)
		{
			if (i != this.chosen_color)
			{
				this.all_tromb_button_controllers[i].deselectBtn();
			}
		}
		this.all_tromb_button_controllers[this.chosen_color].selectBtn();




		// color change
		tromb_rotation = 0f;
		LeanTween.cancel(tromb_object);
		tromb_object.transform.localPosition = new Vector3(0,0,-5);
		tromb_object.transform.localScale = new Vector3(1,1,0.05f);
		LeanTween.moveLocalZ(tromb_object, 0, 0.4f).setEaseOutBack();
		LeanTween.scaleZ(tromb_object, 1f, 0.4f).setEaseOutBack();

		if (tromb_choice != 8)
		{
			workshopbuttons[0].SetActive(false);

			this.trombone_meshes[0].materials = new Material[]{this.tromb_materials[tromb_choice]};

			if (tromb_choice < 6)
			{
				this.trombone_meshes[1].materials = new Material[]{this.tromb_materials[1]};
			}

			if (tromb_choice == 6 || tromb_choice == 7)
			{
				this.trombone_meshes[1].materials = new Material[]{this.tromb_materials[tromb_choice]};
			}	
		}
		else
		{

			workshopbuttons[0].SetActive(true);

			// sources the material stat data from GlobalVariables
			// to set up the trombone mesh parts here
			if (GlobalVariables.localsave.chosen_pattern > 0)
			{
				this.trombone_meshes[0].materials = new Material[]{
				GlobalVariables.custom_material_01, 
				GlobalVariables.custom_material_03};
			}
			else
			{
				this.trombone_meshes[0].materials = new Material[]{
				GlobalVariables.custom_material_01};
			}


			this.trombone_meshes[1].materials = new Material[]{
				GlobalVariables.custom_material_02};
		}

	}







	/// <summary>
	/// Sets the shared 0.25-second cooldown used after each accepted click.
	/// </summary>
	void addClickTimer()
	{
		clicktimer  = 0.25f;
	}




	/// <summary>
	/// While the cooldown runs, keys are ignored. After it ends, Return confirms and Escape backs
	/// out; when the workshop is open, both keys go to the workshop and set a longer cooldown
	/// instead.
	/// </summary>
	void Update()
	{

		if (clicktimer > 0f)
		{
			clicktimer -= Time.deltaTime;
		}
		else if (clicktimer <= 0f)
		{

			if (Input.GetKeyDown(KeyCode.Return))
			{
				if (tromb_workshop.activeSelf == false)
				{
					clickOk();
				}
				else
				{
					clicktimer = 0.45f;
					tromb_workshop_script.saveAndExit();
				}
			}
			else if (Input.GetKeyDown(KeyCode.Escape))
			{
				if (tromb_workshop.activeSelf == false)
				{
					clickBack();
				}
				else
				{
					clicktimer = 0.75f;
					tromb_workshop_script.cancelAndExit();
				}
			}
		}




		// Spins the trombone at 40 degrees per second and wraps just past 360, so one turn takes 9
		// seconds.
		tromb_object.transform.localEulerAngles = new Vector3(0,0,tromb_rotation);
		// increase 
		tromb_rotation += Time.deltaTime * 40f;
		if (tromb_rotation > 360f)
		{
			tromb_rotation = 0f;
		}
	}
}
