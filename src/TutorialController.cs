/*
 * Runs a five-page tutorial slideshow where each page pairs a string with the sprite at the same
 * index. Start swaps in localized strings, fades the cover away, starts looping background motion
 * and shows page 0. prevSlide and nextSlide step slidenum and dim whichever arrow can go no
 * further; reaching the last page reveals the play button once. endTutorial locks input, fades the
 * cover back in and loads the gameplay scene after 1.25 s.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

using UnityEngine.SceneManagement;

public class TutorialController : MonoBehaviour {

	/// <summary>
	/// Cleared by endTutorial so no button acts during the scene transition.
	/// </summary>
	bool buttons_clickable = true;
	/// <summary>
	/// Replaced in Start by localized strings; its length sets the page count, so tutorial_images
	/// needs at least as many entries.
	/// </summary>
	private string[] tutorial_text = {
		"<color=#FFFF00>Move the MOUSE forward and back</color> to move the SLIDE." + "\n" + "(You can adjust the controls in the settings menu!)",
		"<color=#FFFF00>Use THE MOUSE BUTTON or MOST KEYBOARD KEYS to TOOT!</color>" + "\n" + "(Using the keyboard may be easier on your wrists!)",
		"If you play well, you build combos and increase your <color=#FFFF00>CHAMP meter</color>! This is how you get big points!",
		"Watch the <color=#FFFF00>BREATH METER!</color> If you hold a note for too long, you'll run out of breath.",
		"Most of all, <color=#FFFF00>have fun</color> and enjoy the beautiful, succulent music you will soon create!",
	};
	public Sprite[] tutorial_images = new Sprite[5];
	public GameObject[] bgobjects = new GameObject[4];

	[Header("LOC TESTING")]
	public bool force_locale_change = false;
	public int locale_index = 0;

	[Header("---")]
	public GameObject fadeout;
	public GameObject btn_play;
	public bool btn_play_shown = false;
	public CanvasGroup[] button_canvases;
	public Text tutorial_textfield;
	public Image tutorial_imagefield;
	int slidenum = 0;
	public Text tutorial_pagecounter;
	public AudioSource music, sfx;
	public AudioClip[] audioclips;

	public StringLocalizer string_localizer;

	void Awake(){
		if(force_locale_change){
			// Done in Awake so the forced locale is in place before Start fetches the strings.
			LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.Locales[locale_index];
		}
	}

	void Start(){
		// fetch the tutorial text, since it won't localize in time on its own in Awake
		tutorial_text = new string[]{
			string_localizer.getLocalizedText("tutorial_pc_01"),
			string_localizer.getLocalizedText("tutorial_pc_02"),
			string_localizer.getLocalizedText("tutorial_pc_03"),
			string_localizer.getLocalizedText("tutorial_pc_04"),
			string_localizer.getLocalizedText("tutorial_pc_05")
		};
		fadeout.SetActive(true);
		// The cover collapses to almost no height over 0.5 s, then hideFadeOut deactivates it.
		LeanTween.scaleY(fadeout, 0.00001f, 0.5f).setEaseInQuart().setOnComplete(hideFadeOut);

		LeanTween.rotateZ(bgobjects[0], 15f, 11f).setEaseInOutQuad().setLoopPingPong();
		LeanTween.rotateZ(bgobjects[1], 35f, 7f).setEaseInOutQuad().setLoopPingPong();
		LeanTween.rotateZ(bgobjects[2], 35f, 10f).setEaseInOutQuad().setLoopPingPong();
		LeanTween.scale(bgobjects[3], new Vector3(0.97f,0.97f,1f), 0.75f).setEaseInOutQuart().setLoopPingPong();

		btn_play.SetActive(false);
		// button_canvases[0] is the back arrow and [1] the forward arrow, so the back arrow starts
		// dimmed on page 0.
		enableButton(button_canvases[0], false);
		setSlide(0);
	}

	void hideFadeOut(){
		fadeout.SetActive(false);
	}

	/// <summary>
	/// anim gives the direction: 1 for next, -1 for previous, 0 for no slide-in. The text starts 50
	/// px and the image 25 px to that side, then both ease back to x 0.
	/// </summary>
	void setSlide(int anim){
		if(anim != 0){
			// flip text box
			var textrect = tutorial_textfield.gameObject.transform.GetComponent<RectTransform>();
			LeanTween.cancel(tutorial_textfield.gameObject);
			textrect.anchoredPosition3D = new Vector3(50 * anim, -235f, 0f);
			LeanTween.moveLocalX(tutorial_textfield.gameObject, 0f, 0.5f).setEaseOutQuart();
			// flip image
			var imgrect = tutorial_imagefield.gameObject.transform.GetComponent<RectTransform>();
			LeanTween.cancel(tutorial_imagefield.gameObject);
			imgrect.anchoredPosition3D = new Vector3(25 * anim, 40f, 0f);
			LeanTween.moveLocalX(tutorial_imagefield.gameObject, 0f, 0.5f).setEaseOutQuart();
		}
		// set the page counter
		tutorial_pagecounter.text = (slidenum+1) + " / " + tutorial_text.Length;
		// update text
		tutorial_textfield.text = tutorial_text[slidenum];
		// update image
		tutorial_imagefield.sprite = tutorial_images[slidenum];
	}

	public void prevSlide(){
		// On the first page a press only plays the reject clip 0.
		if(slidenum > 0 && buttons_clickable){
			slidenum--;
			enableButton(button_canvases[1], true);
			playSFX(1);
			if(slidenum < 1){
				enableButton(button_canvases[0], false);
			}
			setSlide(-1);
		}
		else if(slidenum == 0 && buttons_clickable){
			// do the BAH lol
			playSFX(0);
		}
	}

	/// <summary>
	/// Clip indices used here: 0 reject, 1 page turn, 2 start.
	/// </summary>
	void playSFX(int whichclip){
		sfx.clip = audioclips[whichclip];
		sfx.Play();
	}

	void enableButton(CanvasGroup btn_canvas, bool active){
		if(active){
			btn_canvas.alpha = 1f;
		}
		else{
			// Disabled arrows are only dimmed to 0.2 alpha; clicks are still refused by the
			// slidenum checks in prevSlide and nextSlide.
			btn_canvas.alpha = 0.2f;
		}
	}

	public void nextSlide(){
		if(slidenum < tutorial_text.Length - 1 && buttons_clickable){
			slidenum++;
			enableButton(button_canvases[0], true);
			playSFX(1);
			// btn_play_shown makes the play button pop in only the first time the last page is
			// reached, not after going back and forward again.
			if(slidenum == tutorial_text.Length - 1){
				// play button
				if(!btn_play_shown){
					btn_play_shown = true;
					btn_play.SetActive(true);
					// The button starts wide and flat at 4 by 0.0001 and eases to full size in 0.2
					// s.
					btn_play.transform.localScale = new Vector3(4f,0.0001f,1f);
					LeanTween.scale(btn_play, new Vector3(1f,1f,1f), 0.2f).setEaseInOutQuart();
				}
				enableButton(button_canvases[1], false);
			}
			setSlide(1);
		}
		else if(slidenum == tutorial_text.Length - 1 && buttons_clickable){
			// do the BAH lol
			playSFX(0);
		}
	}

	public void endTutorial(){
		// Stops a second press from starting another fade and scene load.
		if(!buttons_clickable){return;}
		buttons_clickable = false;
		// disable all buttons
		enableButton(button_canvases[1], false);
		enableButton(button_canvases[0], false);
		// load to gameplay
		fadeout.SetActive(true);
		music.Stop();
		playSFX(2);
		LeanTween.scaleY(fadeout, 1f, 0.5f).setEaseInOutQuart();
		// Invoke finds the method by name, so loadNextScene must keep that name; the 1.25 s delay
		// covers the 0.5 s fade and the start sound.
		Invoke("loadNextScene", 1.25f);
	}

	public void loadNextScene(){
		// The scene named "gameplay" must be in the build's scene list for LoadScene to find it.
		SceneManager.LoadScene("gameplay");
	}

}
