/*
 * Runs a track-selection menu. It copies the chosen collection's tracks into a working list,
 * filters and sorts that list, and shows seven slot buttons around the selected track, along with
 * its details, difficulty stars, a five-spoke graph and its top scores. Start shows or hides
 * buttons based on saved progress and screen ratio, loads and sorts the list, then fills the view.
 * Every kind of navigation (slot buttons, wheel, arrow keys, letter search, the random spin) ends
 * in advanceSongs, which moves songindex with wraparound and redraws through populateSongNames.
 * songindex, lastindex, alltrackslist, the btntimer debounce and the randomizing and back_clicked
 * flags are shared by all handlers and decide which input is accepted. Play, back and the
 * confirmation modal write results to GlobalVariables or the save data before fadeOut schedules a
 * scene load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Steamworks;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelSelectController : MonoBehaviour {
	private void Start() {
		// In dev mode the saved game, settings and level data are loaded here. tracks_played is
		// then forced to 45, which passes both the greater-than-zero check and the 40-track turbo
		// check below, so every gated button appears.
		if (this.dev_mode) {
			SaverLoader.loadSavedGame();
			GlobalVariables.localsave.tracks_played = 45;
			SaverLoader.tryToLoadSettings(false);
			SaverLoader.loadLevelData();
		}
		// Indices 0 to 4 match the sort modes handled in sortTracks (default, difficulty, alpha,
		// length, tag), and index 5 is the prefix of the sort label. sortTracks reads these
		// indices, so this array must be built before it is first called at the end of Start.
		this.sort_text_localized = new string[] {
			this.string_localizer.getLocalizedText("trackselect_sort_default"),
			this.string_localizer.getLocalizedText("trackselect_sort_difficulty"),
			this.string_localizer.getLocalizedText("trackselect_sort_alpha"),
			this.string_localizer.getLocalizedText("trackselect_sort_length"),
			this.string_localizer.getLocalizedText("trackselect_sort_tracktag"),
			this.string_localizer.getLocalizedText("trackselect_sort")
		};
		// The pool of sound sources for doSfx is every AudioSource component on this one object,
		// so the pool size depends on the scene setup rather than on the initial array of five.
		this.audiosources = this.parent_allaudiosources.GetComponents<AudioSource>();
		// Starting the debounce at 0.51 seconds makes favorite, back and sort clicks ignored until
		// Update has counted it down to zero. Next and previous need it to be exactly zero.
		this.btntimer = 0.51f;
		this.sortdrop.SetActive(false);
		// The collections music starts at volume 0 so that openedCollectionsWindow only has to
		// tween volumes and never has to start playback.
		if (GlobalVariables.menu_music) {
			this.bgmus.Play();
			this.collectionsmus.volume = 0f;
			this.collectionsmus.Play();
		}
		this.random_rainbow.SetActive(false);

		// A player with no finished tracks sees a stripped menu. A negative count matches neither
		// branch, and the buttons keep their scene defaults.
		if (GlobalVariables.localsave.tracks_played == 0) {
			this.btnrandom.SetActive(false);
			this.sortbutton.SetActive(false);
			this.btn_steamleaderboard.SetActive(false);
			this.btnturbo.SetActive(false);
			this.btnpractice.SetActive(false);
			this.btnpractice_timer.SetActive(false);
			this.btn_collections_full.SetActive(false);
			this.btn_collections_tooltip.SetActive(false);
			this.btn_fav_full.SetActive(false);
			this.btn_fav_interactable.SetActive(false);
		}
		else if (GlobalVariables.localsave.tracks_played > 0) {
			this.btnrandom.SetActive(true);
			this.sortbutton.SetActive(true);
			this.btn_steamleaderboard.SetActive(true);
			// Turbo unlocks after 40 played tracks or when the progression flag is set. Its inner
			// graphic (child 2, then child 0) pulses and slides forever in ping-pong loops.
			if (GlobalVariables.localsave.tracks_played >= 40 || GlobalVariables.localsave.progression_trombone_champ) {
				this.btnturbo.SetActive(true);
				LeanTween.scaleY(this.btnturbo.transform.GetChild(2).GetChild(0).gameObject, 2f, 0.6f).setEaseInOutQuad().setLoopPingPong();
				LeanTween.moveLocalX(this.btnturbo.transform.GetChild(2).GetChild(0).gameObject, -185f, 3f).setEaseInOutQuad().setLoopPingPong();
			}
			else {
				this.btnturbo.SetActive(false);
			}
			// When collections are disabled, only the collection button is hidden. The thumbnail
			// is not set and the tooltip is left as it is.
			if (GlobalVariables.localsettings.collections_disable) {
				this.btn_collections_full.SetActive(false);
			}
			else {
				if (!this.btn_collections_full.activeSelf) {
					this.btn_collections_full.SetActive(true);
				}
				// The flag is cleared before the animation starts, so the intro plays once for
				// each time another scene sets it. The button stays locked until the tooltip's
				// closing scale ends, which is 1.75 s of delay plus 0.15 s, about 1.9 s after
				// Start.
				if (GlobalVariables.show_trackselect_collection_anim) {
					GlobalVariables.show_trackselect_collection_anim = false;
					this.btn_collections_full.GetComponent<TooltipBtnLockable>().locked = true;
					RectTransform component = this.btn_collections_full.transform.GetComponent<RectTransform>();
					component.anchoredPosition = new Vector2(850f, component.anchoredPosition.y);
					float temp_target_x;
					// When testScreenRatio returns 1610 the button slides to x 328, otherwise to
					// 336. The layout block further down places it at 328 for the same ratio.
					if (GlobalVariables.testScreenRatio() != 1610) {
						temp_target_x = 336f;
					}
					else {
						temp_target_x = 328f;
					}
					LeanTween.moveLocalX(this.btn_collections_full, temp_target_x, 0.5f).setEaseInOutQuart().setDelay(0.2f);
					LeanTween.scale(this.btn_collections_full.transform.GetChild(1).gameObject, new Vector3(1.45f, 1.45f, 1f), 0.5f).setEaseInOutQuart().setDelay(0.2f).setOnComplete(delegate() {
						LeanTween.scale(this.btn_collections_full.transform.GetChild(1).gameObject, Vector3.one, 0.6f).setEaseInOutQuad();
					});
					this.btn_collections_tooltip.SetActive(true);
					this.btn_collections_tooltip.transform.localScale = new Vector3(0.001f, 0.001f, 1f);
					LeanTween.scale(this.btn_collections_tooltip, Vector3.one, 0.45f).setEaseOutBack().setDelay(0.35f);
					LeanTween.scale(this.btn_collections_tooltip, new Vector3(0.75f, 1E-05f, 1f), 0.15f).setDelay(1.75f).setEaseInOutQuart().setOnComplete(delegate() {
						this.btn_collections_full.GetComponent<TooltipBtnLockable>().locked = false;
						this.btn_collections_tooltip.SetActive(false);
					});
				}
				else {
					this.btn_collections_tooltip.SetActive(false);
				}
				this.setCollectionThumbnailSprite();
			}
			// The practice button shows whatever practicemode speed is left over from earlier
			// scenes, such as an 80% badge.
			this.setPracticeButtonState(GlobalVariables.practicemode);
		}
		// Classroom mode hides the leaderboard button after the progress checks, so it wins over
		// their result.
		if (GlobalVariables.classroom_mode) {
			this.btn_steamleaderboard.SetActive(false);
		}
		// The slot-machine object holds at least two sources: index 0 loops during the spin and
		// index 1 plays when it stops.
		this.sfx_slotmachine = this.sfx_slotmachine_obj.GetComponents<AudioSource>();
		this.icon_nostream_icon = this.icon_nostream.transform.GetChild(0).gameObject;
		// Every tooltip starts hidden. showToolTip uses index 0 for the no-stream icon, 1 for
		// turbo and 2 for practice.
		foreach (GameObject gameObject in this.tooltips) {
			gameObject.SetActive(false);
		} if (GlobalVariables.localsettings.streamer_mode) {
			this.flag_streammode.SetActive(true);
			LeanTween.alphaCanvas(this.flag_streammode.transform.GetChild(1).GetComponent<CanvasGroup>(), 0.15f, 0.7f).setEaseInQuint().setLoopPingPong();
			// Children 3, 4 and 5 of the streamer flag pulse in alpha, each 0.2 s after the one
			// before, which makes a staggered blink.
			for (int i = 0; i < 3; i++) {
				this.flag_streammode.transform.GetChild(i + 3).GetComponent<CanvasGroup>().alpha = 0f;
				LeanTween.alphaCanvas(this.flag_streammode.transform.GetChild(i + 3).GetComponent<CanvasGroup>(), 0.8f, 0.7f).setEaseInQuint().setDelay(0.2f * (float) i).setLoopPingPong();
			}
		}
		else {
			this.flag_streammode.SetActive(false);
		}
		// If the saved collection index is past the end of the list, or points to an empty
		// collection, the menu falls back to collection 0. Short-circuit evaluation means the list
		// is never indexed when the index is out of range.
		if (GlobalVariables.chosen_collection_index >= GlobalVariables.all_track_collections.Count || GlobalVariables.all_track_collections[GlobalVariables.chosen_collection_index].all_tracks.Count == 0) {
			GlobalVariables.chosen_collection_index = 0;
			this.setCollectionThumbnailSprite();
		}
		// First-time players get collection 0 loaded whatever the saved index says, but
		// chosen_collection_index itself is left unchanged.
		if (GlobalVariables.localsave.tracks_played == 0) {
			this.loadTracklist(GlobalVariables.all_track_collections[0]);
		}
		else {
			this.loadTracklist(GlobalVariables.all_track_collections[GlobalVariables.chosen_collection_index]);
		}
		this.checkForSongsToHide();
		this.checkCollectionSScores();
		this.gamespeedslider.value = GlobalVariables.gamescrollspeed;
		this.setTurboButtonState(GlobalVariables.turbomode);
		// This restores the last selection and resets it to 0 if the list has since shrunk.
		// sortTracks(…, false) at the end of Start reads levelselect_index again and sets
		// songindex from it.
		this.songindex = GlobalVariables.levelselect_index;
		if (this.songindex >= this.alltrackslist.Count) {
			this.songindex = 0;
		}
		this.logMessage("first time in this menu?: " + GlobalVariables.localsave.first_time_in_tracklist.ToString());
		// The first-visit flag is cleared and saved later (hideFirstTimePop saves the game).
		// Classroom mode skips the popup, and other players get it with a bounce-in from 1.1
		// scale.
		if (GlobalVariables.localsave.first_time_in_tracklist) {
			if (GlobalVariables.classroom_mode) {
				GlobalVariables.localsave.first_time_in_tracklist = false;
				this.first_time_popupcanvas.SetActive(false);
			}
			else {
				// pophidden is set to false here so that hideFirstTimePop will accept the dismiss
				// click. Its default of true makes that method do nothing when no popup was shown.
				this.songindex = 0;
				GlobalVariables.localsave.first_time_in_tracklist = false;
				this.first_time_popupcanvas.SetActive(true);
				this.btn_fav_full.SetActive(false);
				this.btn_fav_interactable.SetActive(false);
				this.pophidden = false;
				this.first_time_popupcanvas.transform.localScale = new Vector3(1.1f, 1.1f, 1f);
				LeanTween.scale(this.first_time_popupcanvas, new Vector3(1f, 1f, 1f), 0.75f).setDelay(0.08f).setEaseOutBounce();
			}
		}
		else if (!GlobalVariables.localsave.first_time_in_tracklist) {
			this.first_time_popupcanvas.SetActive(false);
		}
		this.modal_confirm_container.SetActive(false);
		// For ratio 1610 the canvas scaler matches width (0) and several widgets get fixed
		// positions. Ultrawide screens only move the title and the back button.
		if (GlobalVariables.testScreenRatio() == 1610) {
			this.main_canvas_scaler.matchWidthOrHeight = 0f;
			this.btn_collections_full.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(328f, -190f, 0f);
			this.btn_collections_tooltip.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(334f, -146f, 0f);
			this.flag_streammode.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-43f, -28f, 0f);
			this.backbutton.gameObject.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(65f, -8f, 0f);
			this.scenetitle.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(307f, -38f, 0f);
			this.graphobj.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(22f, -25f, 0f);
			this.sortbutton.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-245f, 28f, 0f);
			this.sortdrop.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-396f, -1f, 0f);
		}
		else if (GlobalVariables.ultrawidescreen) {
			this.scenetitle.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(265f, -49f, 0f);
			this.backbutton.gameObject.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-70f, -32f, 0f);
		}
		// The fader begins as a full-screen cover, collapses vertically over 0.5 s and is then
		// deactivated so it no longer blocks input. fadeOut later reverses this.
		this.fader.SetActive(true);
		this.fader.transform.localScale = new Vector3(11.75f, 10.6f, 1f);
		LeanTween.scaleY(this.fader, 0.0001f, 0.5f).setEaseInOutQuart().setOnComplete(delegate() {
			this.fader.SetActive(false);
		});
		LeanTween.scale(this.scenetitle, new Vector3(1.23f, 1.14f, 1f), 0.75f).setEaseInBounce().setLoopPingPong();
		LeanTween.rotateZ(this.bgshape, 65f, 4f).setEaseInOutQuart().setLoopPingPong();
		// Unity's object-to-bool test starts the dot scrolling only when both references are
		// assigned and not destroyed.
		if (this.bgdots && this.bgdots2) {
			LeanTween.moveLocal(this.bgdots, new Vector3(-57.5f, 139f, 0f), 1.25f).setLoopClamp();
			LeanTween.moveLocal(this.bgdots2, new Vector3(252.5f, 95f, 0f), 0.35f).setLoopClamp();
		}
		if (GlobalVariables.ultrawidescreen) {
			LeanTween.moveLocal(this.bgdots_ultrawide, new Vector3(-595f, 24f, 0f), 3f).setLoopClamp();
		}
		// The button panel starts 425 units to the right and eases to 0 over 0.5 s.
		this.buttonspanel.anchoredPosition3D = new Vector3(425f, 0f, 0f);
		LeanTween.value(425f, 0f, 0.5f).setEaseOutQuart().setOnUpdate(delegate(float val) {
			this.buttonspanel.anchoredPosition3D = new Vector3(val, 0f, 0f);
		});
		// The next and prev buttons slide in from ±245 to ±button_y. For ratio 1610, next ends at
		// y −232 and prev at y 232, otherwise at ∓213.
		int button_y = 213;
		if (GlobalVariables.testScreenRatio() == 1610) {
			button_y = 232;
		}
		this.nextbtn.anchoredPosition3D = new Vector3(-209f, -245f, 0f);
		LeanTween.value(-245f, -button_y, 1.5f).setEaseOutQuart().setOnUpdate(delegate(float val) {
			this.nextbtn.anchoredPosition3D = new Vector3(-209f, val, 0f);
		});
		this.prevbtn.anchoredPosition3D = new Vector3(-86f, 245f, 0f);
		LeanTween.value(245f, button_y, 1.5f).setEaseOutQuart().setOnUpdate(delegate(float val) {
			this.prevbtn.anchoredPosition3D = new Vector3(-86f, val, 0f);
		});
		this.flashPlay();
		// Components of each of the seven slot buttons are cached here: child 2 is the label,
		// child 0/1 the grade text, child 0/2 the heart, and child 1 is the S marker, which starts
		// hidden. populateSongNames reads these arrays, so this loop must run before sortTracks
		// below.
		for (int j = 0; j < 7; j++) {
			this.btnlabels[j] = this.btns[j].gameObject.transform.GetChild(2).gameObject.GetComponent<Text>();
			this.btnscores[j] = this.btns[j].gameObject.transform.GetChild(0).GetChild(1).gameObject.GetComponent<Text>();
			this.btnhearts[j] = this.btns[j].gameObject.transform.GetChild(0).GetChild(2).gameObject;
			this.btns[j].gameObject.transform.GetChild(1).gameObject.SetActive(false);
		}
		// Slot buttons 0 to 6 map to clickTestButton through separate wrappers. Next and prev get
		// their own handlers.
		this.ui_testbtn0.onClick.AddListener(new UnityAction(this.clickSongBtn0));
		this.ui_testbtn1.onClick.AddListener(new UnityAction(this.clickSongBtn1));
		this.ui_testbtn2.onClick.AddListener(new UnityAction(this.clickSongBtn2));
		this.ui_testbtn3.onClick.AddListener(new UnityAction(this.clickSongBtn3));
		this.ui_testbtn4.onClick.AddListener(new UnityAction(this.clickSongBtn4));
		this.ui_testbtn5.onClick.AddListener(new UnityAction(this.clickSongBtn5));
		this.ui_testbtn6.onClick.AddListener(new UnityAction(this.clickSongBtn6));
		this.ui_btnnext.onClick.AddListener(new UnityAction(this.clickNext));
		this.ui_btnprev.onClick.AddListener(new UnityAction(this.clickPrev));
		// With anim false, the sort keeps the restored levelselect_index and redraws without
		// flash, sound or clip.
		this.sortTracks(GlobalVariables.sortmode, false);
		// The redraw above calls populateScores(false), which writes random numbers, so this call
		// replaces them with the selected track's real scores.
		this.populateScores(true);
		// The preview clip is requested here because populateSongNames only requests one when
		// animating fully.
		this.clipPlayer.checkForClip(this.alltrackslist[this.songindex], false);
		// Writes the slider value (set from gamescrollspeed above) back to the global and
		// refreshes the percentage label.
		this.changeSpeedSlider();
	}

	/// <summary>
	/// Removes entries from the working list only; the collection's own list stays intact. For the
	/// default, all and favorites collections it drops two progression-locked trackrefs until the
	/// progression flag is set, and in streamer mode it also drops every trackref in
	/// streaming_unfriendly_songs. After each RemoveAt, i is decremented so the element that moved
	/// into slot i is checked next.
	/// </summary>
	public void checkForSongsToHide() {
		bool streamer_mode = GlobalVariables.localsettings.streamer_mode;
		string collection_id = GlobalVariables.all_track_collections[GlobalVariables.chosen_collection_index]._unique_id;
		bool hides_tracks = false;
		// hides_tracks is true exactly when the collection id is one of the three built-in ids
		// also tested on the progression-lock line.
		if (collection_id == "default" || collection_id == "all" || collection_id == "favorites") {
			hides_tracks = true;
		}
		for (int i = 0; i < this.alltrackslist.Count; i++) {
			if (i >= this.alltrackslist.Count) {
				break;
			}
			if ((collection_id == "default" || collection_id == "all" || collection_id == "favorites") && (this.alltrackslist[i].trackref == "einefinal" || this.alltrackslist[i].trackref == "tchampmedley")) {
				if (!GlobalVariables.localsave.progression_trombone_champ) {
					this.alltrackslist.RemoveAt(i);
					i--;
					continue;
				}
			}
			if (streamer_mode && hides_tracks) {
				for (int j = 0; j < this.streaming_unfriendly_songs.Length; j++) {
					if (i >= this.alltrackslist.Count) {
						break;
					}
					if (this.streaming_unfriendly_songs[j] == this.alltrackslist[i].trackref) {
						this.alltrackslist.RemoveAt(i);
						i--;
						break;
					}
				}
			}
		}
	}
	private void setCollectionThumbnailSprite() {
		this.btn_collections_sprite.sprite = GlobalVariables.all_track_collections[GlobalVariables.chosen_collection_index]._art;
	}
	/// <summary>
	/// Reloads the working list from chosen_collection_index, filters it, and resets the selected,
	/// saved and previous indices to 0. With skip_sort true nothing here redraws the slots, so the
	/// caller has to do it.
	/// </summary>
	public void selectNewCollection(bool skip_sort = false) {
		this.loadTracklist(GlobalVariables.all_track_collections[GlobalVariables.chosen_collection_index]);
		this.checkForSongsToHide();
		this.setCollectionThumbnailSprite();
		GlobalVariables.levelselect_index = 0;
		this.songindex = 0;
		this.lastindex = 0;
		if (!skip_sort) {
			this.sortTracks(GlobalVariables.sortmode, true);
		}
		this.checkCollectionSScores();
	}
	/// <summary>
	/// The S nub shows when the collection's S count is at least its full track count. For example,
	/// 12 S grades in a 12-track collection show it. The count comes from the collection, not from
	/// the filtered working list.
	/// </summary>
	private void checkCollectionSScores() {
		if (GlobalVariables.all_track_collections[GlobalVariables.chosen_collection_index]._num_s_scores >= GlobalVariables.all_track_collections[GlobalVariables.chosen_collection_index].all_tracks.Count) {
			this.showCollectionSNub(true);
			return;
		}
		this.showCollectionSNub(false);
	}
	/// <summary>
	/// Existing tweens are cancelled and the angles zeroed before the spin restarts, so repeated
	/// calls do not stack rotations. Child 1 and child 2 turn in opposite directions, one full turn
	/// every 12 s.
	/// </summary>
	private void showCollectionSNub(bool show) {
		this.btn_collections_s_nub.SetActive(show);
		if (!show) {
			return;
		}
		GameObject spinner = this.btn_collections_s_nub.transform.GetChild(1).gameObject;
		GameObject counter_spinner = this.btn_collections_s_nub.transform.GetChild(2).gameObject;
		LeanTween.cancel(spinner);
		LeanTween.cancel(counter_spinner);
		spinner.transform.localEulerAngles = Vector3.zero;
		counter_spinner.transform.localEulerAngles = Vector3.zero;
		LeanTween.rotateAroundLocal(spinner, new Vector3(0f, 0f, 1f), 360f, 12f).setEaseLinear().setLoopClamp();
		LeanTween.rotateAroundLocal(counter_spinner, new Vector3(0f, 0f, 1f), -360f, 12f).setEaseLinear().setLoopClamp();
	}
	private void logMessage(string msg) {
	}
	/// <summary>
	/// Even whichstate values mean pointer-enter and odd values mean pointer-exit. 0/1 is the
	/// random button, 2/3 turbo (tooltip 1) and 4/5 practice (tooltip 2). The random button has no
	/// tooltip, so tooltip_index stays at the 99 sentinel.
	/// </summary>
	public void hoverSmallButton(int whichstate) {
		GameObject button = null;
		bool hovering = true;
		int tooltip_index = 99;
		if (whichstate == 0 || whichstate == 1) {
			button = this.btnrandom;
		}
		else if (whichstate == 2 || whichstate == 3) {
			button = this.btnturbo;
			tooltip_index = 1;
		}
		else if (whichstate == 4 || whichstate == 5) {
			button = this.btnpractice;
			tooltip_index = 2;
		}

		switch (whichstate) {
			case 1:
			case 3:
			case 5:
				hovering = false;
				break;
		}
		// The random button rests at 0.33 scale and turbo and practice at 0.24. Hovering grows
		// them by 10%, so 0.24 becomes 0.264.
		Vector3 button_scale = new Vector3(0.33f, 0.33f, 1f);
		if (button == this.btnturbo || button == this.btnpractice) {
			button_scale = new Vector3(0.24f, 0.24f, 1f);
		}
		if (tooltip_index != 99) {
			this.showToolTip(tooltip_index, hovering);
		}
		if (hovering) {
			LeanTween.scale(button, button_scale * 1.1f, 0.1f).setEaseOutQuart();
		}
		else {
			LeanTween.scale(button, button_scale, 0.1f).setEaseOutQuart();
		}
	}
	/// <summary>
	/// A z-angle of exactly 0 works as the debounce. Each click tilts the button to 5° and tweens
	/// it back over 0.1 s, and clicks during that wobble are ignored.
	/// </summary>
	public void toggleTurboMode() {
		if (this.btnturbo.transform.localEulerAngles.z == 0f) {
			this.doSfx(this.sfx_click, 1f, 1f);
			this.btnturbo.transform.localEulerAngles = new Vector3(0f, 0f, 5f);
			this.btnturbo.transform.localScale = new Vector3(0.45f, 0.3f, 1f);
			LeanTween.scale(this.btnturbo, new Vector3(0.25f, 0.25f, 1f), 0.1f).setEaseOutQuart();
			LeanTween.rotateZ(this.btnturbo, 0f, 0.1f).setEaseOutQuart();
			// Turbo and practice exclude each other: turning turbo on resets any slowed practice
			// speed to 1 and updates that button.
			if (GlobalVariables.turbomode) {
				GlobalVariables.turbomode = false;
			}
			else {
				GlobalVariables.turbomode = true;
				if (GlobalVariables.practicemode < 1f) {
					GlobalVariables.practicemode = 1f;
					this.setPracticeButtonState(GlobalVariables.practicemode);
				}
			}
			this.setTurboButtonState(GlobalVariables.turbomode);
		}
	}
	/// <summary>
	/// Each click lowers the practice speed by 0.1 while it is above 0.5 (1.0, 0.9, 0.8 and so on),
	/// and otherwise wraps back to 1. Changing the speed always turns turbo off. The same 0.12 s
	/// tilt-back acts as a debounce, as it does for turbo.
	/// </summary>
	public void togglePracticeMode() {
		if (this.btnpractice.transform.localEulerAngles.z == 0f) {
			this.doSfx(this.sfx_click, 1f, 1f);
			this.btnpractice.transform.localEulerAngles = new Vector3(0f, 0f, 5f);
			this.btnpractice.transform.localScale = new Vector3(0.45f, 0.3f, 1f);
			LeanTween.scale(this.btnpractice, new Vector3(0.25f, 0.25f, 1f), 0.1f).setEaseOutQuart();
			LeanTween.rotateZ(this.btnpractice, 0f, 0.12f).setEaseOutQuart();
			if (GlobalVariables.practicemode > 0.5f) {
				GlobalVariables.practicemode -= 0.1f;
			}
			else {
				GlobalVariables.practicemode = 1f;
			}
			if (GlobalVariables.turbomode) {
				GlobalVariables.turbomode = false;
				this.setTurboButtonState(false);
			}
			this.setPracticeButtonState(GlobalVariables.practicemode);
		}
	}
	/// <summary>
	/// Any speed below 1 shows the timer badge with the speed as a whole percent, so 0.8 reads
	/// "80%". It also brightens the icon and label (children 1 and 4) and shows child 5. A speed of
	/// 1 or more hides the badge and dims them to 0.4 grey.
	/// </summary>
	private void setPracticeButtonState(float practicemode_speed) {
		if (practicemode_speed < 1f) {
			this.btnpractice_timer.SetActive(true);
			// The first step down, 0.9, pops the badge in from a taller 3×5 scale. Later steps use
			// a smaller 1.5 pop.
			if (practicemode_speed == 0.9f) {
				this.btnpractice_timer.transform.localScale = new Vector3(3f, 5f, 1f);
			}
			else {
				this.btnpractice_timer.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
			}
			LeanTween.scale(this.btnpractice_timer, new Vector3(1f, 1f, 1f), 0.12f).setEaseOutQuart();
			this.btnpractice_timer.transform.GetChild(2).GetComponent<Text>().text = Mathf.Round(practicemode_speed * 100f).ToString() + "<size=12>%</size>";
			this.btnpractice.transform.GetChild(1).GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
			this.btnpractice.transform.GetChild(4).GetComponent<Text>().color = new Color(1f, 1f, 1f, 1f);
			this.btnpractice.transform.GetChild(5).gameObject.SetActive(true);
			return;
		}
		this.btnpractice_timer.SetActive(false);
		this.btnpractice.transform.GetChild(1).GetComponent<Image>().color = new Color(0.4f, 0.4f, 0.4f, 1f);
		this.btnpractice.transform.GetChild(4).GetComponent<Text>().color = new Color(0.4f, 0.4f, 0.4f, 1f);
		this.btnpractice.transform.GetChild(5).gameObject.SetActive(false);
	}
	/// <summary>
	/// Turbo on brightens children 1, 3 and 4, makes the pulsing graphic 30% visible and shows
	/// child 5. Off dims children 1 and 4 to 0.4 grey and child 3 to 0.2, and makes the pulse
	/// graphic fully transparent.
	/// </summary>
	private void setTurboButtonState(bool on) {
		if (on) {
			this.btnturbo.transform.GetChild(1).GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
			this.btnturbo.transform.GetChild(4).GetComponent<Text>().color = new Color(1f, 1f, 1f, 1f);
			this.btnturbo.transform.GetChild(2).GetChild(0).GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.3f);
			this.btnturbo.transform.GetChild(3).GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
			this.btnturbo.transform.GetChild(5).gameObject.SetActive(true);
			return;
		}
		this.btnturbo.transform.GetChild(1).GetComponent<Image>().color = new Color(0.4f, 0.4f, 0.4f, 1f);
		this.btnturbo.transform.GetChild(4).GetComponent<Text>().color = new Color(0.4f, 0.4f, 0.4f, 1f);
		this.btnturbo.transform.GetChild(2).GetChild(0).GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
		this.btnturbo.transform.GetChild(3).GetComponent<Image>().color = new Color(0.2f, 0.2f, 0.2f, 1f);
		this.btnturbo.transform.GetChild(5).gameObject.SetActive(false);
	}
	public void hoverOverNoStreamTooltip() {
		this.hoversfx.Play();
		this.showToolTip(0, true);
		LeanTween.scale(this.icon_nostream_icon, new Vector3(0.22f, 0.22f, 1f), 0.08f).setEaseOutQuint();
	}
	public void hoverOutNoStreamTooltip() {
		this.showToolTip(0, false);
		LeanTween.scale(this.icon_nostream_icon, new Vector3(0.2f, 0.2f, 1f), 0.08f).setEaseOutQuint();
	}
	/// <summary>
	/// Showing restarts the pop-in from near-zero scale and −30°. Earlier tweens are cancelled
	/// first so a quick hide-and-show does not leave old tweens running. Hiding is instant
	/// deactivation.
	/// </summary>
	private void showToolTip(int tooltipindex, bool show) {
		GameObject tooltip = this.tooltips[tooltipindex];
		if (show) {
			tooltip.transform.localScale = new Vector3(0.001f, 0.001f, 1f);
			tooltip.transform.localEulerAngles = new Vector3(0f, 0f, -30f);
			tooltip.SetActive(true);
			LeanTween.cancel(tooltip);
			LeanTween.scale(tooltip, new Vector3(1f, 1f, 1f), 0.12f).setEaseOutQuart();
			LeanTween.rotateZ(tooltip, 0f, 0.12f).setEaseOutQuart();
			return;
		}
		tooltip.SetActive(false);
	}

	/// <summary>
	/// The spin schedules 25 chooseRandomTrack calls 0.1 s apart (0 to 2.4 s), then doneRandomizing
	/// at 2.5 s, which schedules showButtonsAfterRandomizing 0.9 s later. randomizing stays true
	/// for about 3.4 s and blocks navigation, favorites and hover effects.
	/// </summary>
	public void clickRandomTrack() {
		if (!this.randomizing) {
			this.randomizing = true;
			this.clipPlayer.cancelCrossfades();
			this.btn_fav_full.SetActive(false);
			if (!GlobalVariables.localsettings.acc_reduceflashing) {
				this.fullpanel.transform.localScale = new Vector3(1.4f, 1.6f, 1f);
				LeanTween.scale(this.fullpanel.gameObject, new Vector3(1.34f, 1.34f, 1f), 0.15f).setEaseOutQuart();
				this.random_rainbow.SetActive(true);
				LeanTween.rotateAroundLocal(this.random_rainbow, new Vector3(0f, 0f, 1f), -720f, 10f).setEaseLinear();
			}
			this.sfx_slotmachine[0].Play();
			if (GlobalVariables.localsettings.streamer_mode) {
				this.flag_streammode.SetActive(false);
			}
			this.bgmus.volume = 0f;
			this.playbtnobj.SetActive(false);
			this.backbutton_canvas.transform.GetComponent<CanvasGroup>().alpha = 0.2f;
			this.btnrandom.SetActive(false);
			this.btnturbo.SetActive(false);
			this.btnpractice.SetActive(false);
			this.btnpractice_timer.SetActive(false);
			this.btn_steamleaderboard.SetActive(false);
			// The delete button is shrunk rather than deactivated, so it stays invisible even
			// though each spin step's showDeleteButtonIfCustomtrack toggles its active state. Its
			// scale is restored at the end.
			this.btn_del_full.transform.localScale = new Vector3(0.00001f, 0.00001f, 1f);
			this.btn_del_scores.SetActive(false);
			if (this.btn_collections_full.activeSelf) {
				this.btn_collections_full.SetActive(false);
			}
			this.closeSortDropdown();
			this.sortbutton.SetActive(false);
			for (int i = 0; i < 25; i++) {
				base.Invoke("chooseRandomTrack", (float) i * 0.1f);
			}
			// This string-named Invoke depends on the method name staying exactly
			// "doneRandomizing".
			base.Invoke("doneRandomizing", 2.5f);
		}
	}

	/// <summary>
	/// Each spin step jumps forward 1 to 99 tracks, since the int Range excludes its upper bound.
	/// With do_full_anim false there is no click sound and no clip, and the scores get random
	/// filler.
	/// </summary>
	private void chooseRandomTrack() {
		int times = UnityEngine.Random.Range(1, 100);
		this.advanceSongs(times, false);
	}

	/// <summary>
	/// Stops the spin. The real scores replace the random filler, the looping slot sound gives way
	/// to the stop sound, and the clip player is asked for the final track's clip with its second
	/// flag set to true.
	/// </summary>
	private void doneRandomizing() {
		this.veryQuickFlash();
		this.populateScores(true);
		this.btn_fav_full.SetActive(true);
		LeanTween.cancel(this.random_rainbow);
		this.random_rainbow.SetActive(false);
		this.sfx_slotmachine[0].Stop();
		this.sfx_slotmachine[1].Play();
		if (!GlobalVariables.localsettings.acc_reduceflashing) {
			this.fullpanel.transform.localScale = new Vector3(1.38f, 1.38f, 1f);
			LeanTween.scale(this.fullpanel.gameObject, new Vector3(1.34f, 1.34f, 1f), 0.15f).setEaseOutQuart();
		}
		this.clipPlayer.checkForClip(this.alltrackslist[this.songindex], true);
		base.Invoke("showButtonsAfterRandomizing", 0.9f);
	}

	/// <summary>
	/// Clears randomizing and brings the hidden buttons back using the same unlock rules as Start:
	/// sort and leaderboard after one played track, and turbo after 40 or with the progression
	/// flag.
	/// </summary>
	private void showButtonsAfterRandomizing() {
		this.randomizing = false;
		this.playbtnobj.transform.localScale = new Vector3(1f, 0.001f, 1f);
		this.playbtnobj.SetActive(true);
		LeanTween.scaleY(this.playbtnobj, 1f, 0.12f).setEaseOutQuart();
		if (GlobalVariables.localsettings.streamer_mode) {
			this.flag_streammode.SetActive(true);
		}
		LeanTween.alphaCanvas(this.backbutton_canvas, 1f, 0.15f);
		// The leaderboard button returns only for tracks that are not json_format, matching what
		// populateScores does.
		if (GlobalVariables.localsave.tracks_played > 0) {
			this.sortbutton.SetActive(true);
		}
		if (GlobalVariables.localsave.tracks_played > 0) {
			if (this.alltrackslist[this.songindex].json_format) {
				this.btn_steamleaderboard.SetActive(false);
			}
			else {
				this.btn_steamleaderboard.SetActive(true);
			}
		}
		if (!GlobalVariables.localsettings.collections_disable) {
			this.btn_collections_full.SetActive(true);
			this.btn_collections_full.transform.localScale = new Vector3(0.75f, 0.0001f, 1f);
			LeanTween.scale(this.btn_collections_full, Vector3.one, 0.15f).setEaseOutBack();
		}
		this.btnrandom.transform.localScale = new Vector3(0.333f, 0.0001f, 1f);
		this.btnrandom.SetActive(true);
		LeanTween.scaleY(this.btnrandom, 0.33f, 0.11f).setEaseOutQuart().setDelay(0.07f);
		if (GlobalVariables.localsave.tracks_played >= 40 || GlobalVariables.localsave.progression_trombone_champ) {
			this.btnturbo.transform.localScale = new Vector3(0.25f, 0.0001f, 1f);
			this.btnturbo.SetActive(true);
			LeanTween.scaleY(this.btnturbo, 0.25f, 0.11f).setEaseOutQuart().setDelay(0.12f);
		}
		else {
			this.btnturbo.SetActive(false);
		}
		this.btnpractice.SetActive(true);
		this.setPracticeButtonState(GlobalVariables.practicemode);
		this.btn_del_full.transform.localScale = new Vector3(1f, 1f, 1f);
	}

	/// <summary>
	/// Only json_format tracks get a delete button.
	/// </summary>
	private void showDeleteButtonIfCustomtrack() {
		if (this.alltrackslist[this.songindex].json_format) {
			this.btn_del_full.SetActive(true);
			return;
		}
		this.btn_del_full.SetActive(false);
	}

	/// <summary>
	/// Hover changes are ignored during the spin, which also hides the favorite button.
	/// </summary>
	public void hoverFavoriteButton(bool hovering) {
		if (hovering && !this.randomizing) {
			LeanTween.cancel(this.btn_fav_full);
			LeanTween.scale(this.btn_fav_full, new Vector3(1.15f, 1.15f, 1f), 0.15f).setEaseOutQuart();
			this.btn_fav_hover.alpha = 1f;
			return;
		}
		if (!hovering && !this.randomizing) {
			LeanTween.cancel(this.btn_fav_full);
			LeanTween.scale(this.btn_fav_full, new Vector3(1f, 1f, 1f), 0.15f).setEaseOutQuart();
			this.btn_fav_hover.alpha = 0f;
		}
	}

	public void hoverDeleteTrackButton(bool hovering) {
		if (hovering && !this.randomizing) {
			this.btn_del_hover.alpha = 1f;
			return;
		}
		if (!hovering && !this.randomizing) {
			this.btn_del_hover.alpha = 0f;
		}
	}

	/// <summary>
	/// Tracks in the collection with id "default" cannot be deleted, so the click does nothing
	/// there.
	/// </summary>
	public void clickDeleteTrackButton() {
		if (GlobalVariables.all_track_collections[GlobalVariables.chosen_collection_index]._unique_id != "default") {
			this.doConfirmationModal(true, LevelSelectController.modal_actions.delete_track);
		}
	}

	public void clickDeleteScoresButton() {
		this.doConfirmationModal(true, LevelSelectController.modal_actions.delete_scores);
	}

	/// <summary>
	/// The overlay page address is built from the last path segment of the track's folder, which is
	/// used as the item's identifier.
	/// </summary>
	public void viewItemOnWorkshop() {
		SteamFriends.ActivateGameOverlayToWebPage("steam://url/CommunityFilePage/"+Path.GetFileName(this.alltrackslist[this.songindex].track_folder), EActivateGameOverlayToWebPageMode.k_EActivateGameOverlayToWebPageMode_Default);
	}

	/// <summary>
	/// When shown, it records the action that clickConfirmationOK will carry out, resets the body
	/// to the default content, and fades and scales in. For delete_track it then decides whether
	/// the track is a workshop item and swaps the content to match. Hiding fades out over 0.15 s
	/// and deactivates the container when the fade completes.
	/// </summary>
	private void doConfirmationModal(bool show, LevelSelectController.modal_actions modal_action = LevelSelectController.modal_actions.delete_track) {
		if (show) {
			this.doSfx(this.sfx_click, 1f, 1f);
			this.current_modal_action = modal_action;
			if (this.modal_confirm_body_content_workshop.activeSelf) {
				this.modal_confirm_body_content_workshop.SetActive(false);
			}
			if (!this.modal_confirm_body_content_default.activeSelf) {
				this.modal_confirm_body_content_default.SetActive(true);
			}
			this.modal_confirm_container.SetActive(true);
			this.modal_confirm_cg.alpha = 0f;
			LeanTween.alphaCanvas(this.modal_confirm_cg, 1f, 0.15f).setEaseOutQuart();
			this.modal_confirm_body.transform.localScale = new Vector3(0.5f, 0.0001f, 1f);
			LeanTween.scale(this.modal_confirm_body, Vector3.one, 0.19f).setEaseOutBack();
			// A track counts as a workshop item in three cases. The first is when the collection
			// id is "steamworkshop". The second is when, in the all or favorites collections, the
			// track folder's parent is named with the fixed string below. The third is when, in
			// any other collection, the sanitized workshop folder equals the sanitized parent
			// path.
			if (modal_action == LevelSelectController.modal_actions.delete_track) {
				bool is_workshop_item = false;
				if (GlobalVariables.all_track_collections[GlobalVariables.chosen_collection_index]._unique_id == "steamworkshop") {
					is_workshop_item = true;
				}
				else if (GlobalVariables.all_track_collections[GlobalVariables.chosen_collection_index]._unique_id == "all" || GlobalVariables.all_track_collections[GlobalVariables.chosen_collection_index]._unique_id == "favorites") {
					if (Directory.GetParent(this.alltrackslist[this.songindex].track_folder).Name == "STEAM_APP_ID") {
						is_workshop_item = true;
					}
				}
				else if (GlobalVariables.workshop_folder != string.Empty && SaverLoader.sanitizeFilepath(GlobalVariables.workshop_folder) == SaverLoader.sanitizeFilepath(Directory.GetParent(this.alltrackslist[this.songindex].track_folder).FullName)) {
					is_workshop_item = true;
				}
				// Delete-track uses the large 1440×510 body, because it may show a file path.
				// Score deletion and last-track use 900×440 and hide the path.
				this.modal_confirm_body.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(1440f, 510f);
				if (is_workshop_item) {
					if (!this.modal_confirm_body_content_workshop.activeSelf) {
						if (this.modal_confirm_body_content_default.activeSelf) {
							this.modal_confirm_body_content_default.SetActive(false);
						}
						this.modal_confirm_body_content_workshop.SetActive(true);
						// The in-modal workshop delete button is offered only when the platform
						// client is initialized.
						if (SteamManager.Initialized) {
							this.btn_workshop_deletetrack.SetActive(true);
						}
						else {
							this.btn_workshop_deletetrack.SetActive(false);
						}
					}
					if (this.modal_confirm_body_content_default.activeSelf) {
						this.modal_confirm_body_content_default.SetActive(false);
						return;
					}
				}
				else if (!is_workshop_item) {
					if (this.modal_confirm_body_content_workshop.activeSelf) {
						this.modal_confirm_body_content_workshop.SetActive(false);
					}
					if (!this.modal_confirm_body_content_default.activeSelf) {
						this.modal_confirm_body_content_default.SetActive(true);
					}
					this.modal_confirm_txthead.text = this.string_localizer.getLocalizedText("popup_conf_deltrack_head");
					this.modal_confirm_txtdesc.text = this.string_localizer.getLocalizedText("popup_conf_deltrack_body");
					this.modal_confirm_filepath.gameObject.SetActive(true);
					this.modal_confirm_filepath.text = SaverLoader.sanitizeFilepath(this.alltrackslist[this.songindex].track_folder);
					return;
				}
			}
			else {
				if (modal_action == LevelSelectController.modal_actions.delete_scores) {
					this.modal_confirm_txthead.text = this.string_localizer.getLocalizedText("popup_conf_delscores_head");
					this.modal_confirm_txtdesc.text = this.string_localizer.getLocalizedText("popup_conf_delscores_body");
					this.modal_confirm_body.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(900f, 440f);
					this.modal_confirm_filepath.gameObject.SetActive(false);
					return;
				}
				if (modal_action == LevelSelectController.modal_actions.delete_last_track) {
					this.modal_confirm_txthead.text = this.string_localizer.getLocalizedText("popup_conf_lasttrack_head");
					this.modal_confirm_txtdesc.text = this.string_localizer.getLocalizedText("popup_conf_lasttrack_body");
					this.modal_confirm_body.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(900f, 440f);
					this.modal_confirm_filepath.gameObject.SetActive(false);
					return;
				}
			}
		}
		else {
			LeanTween.alphaCanvas(this.modal_confirm_cg, 0f, 0.15f).setEaseOutQuart().setOnComplete(delegate() {
				this.modal_confirm_container.SetActive(false);
			});
		}
	}

	/// <summary>
	/// Performs whatever current_modal_action was set by the last shown modal.
	/// </summary>
	public void clickConfirmationOK() {
		if (this.current_modal_action == LevelSelectController.modal_actions.delete_scores) {
			this.doSfx(this.sfx_click, 1f, 1f);
			this.doConfirmationModal(false, LevelSelectController.modal_actions.delete_track);
			// Deleting scores clears the track's in-memory grades and removes the first save entry
			// whose tracktag matches. Then the score arrays are reloaded, the game is saved, and
			// the S count and the slot 0 grade and marker are refreshed.
			this.alltrackslist[this.songindex].user_scores = null;
			string trackref = this.alltrackslist[this.songindex].trackref;
			for (int i = 0; i < GlobalVariables.localsave_scores.Count; i++) {
				if (GlobalVariables.localsave_scores[i].tracktag == trackref) {
					GlobalVariables.localsave_scores.RemoveAt(i);
					break;
				}
			}
			SaverLoader.loadLocalScoresIntoArray();
			SaverLoader.updateSavedGame();
			SaverLoader.refreshCollectionSCount();
			this.checkCollectionSScores();
			this.btnscores[0].text = this.pullLetterScore(this.alltrackslist[this.songindex]);
			this.btns[0].gameObject.transform.GetChild(1).gameObject.SetActive(this.checkForS(this.alltrackslist[this.songindex]));
			this.populateScores(true);
			return;
		}
		if (this.current_modal_action == LevelSelectController.modal_actions.delete_track) {
			// If this is the collection's only track, the OK click does not delete. It re-shows
			// the modal as delete_last_track, so a second confirmation is needed. The count is the
			// collection's, not the filtered list's.
			if (GlobalVariables.all_track_collections[GlobalVariables.chosen_collection_index].all_tracks.Count == 1) {
				this.doConfirmationModal(true, LevelSelectController.modal_actions.delete_last_track);
				return;
			}
			this.doSfx(this.sfx_click, 1f, 1f);
			this.doConfirmationModal(false, LevelSelectController.modal_actions.delete_track);
			GlobalVariables.track_collection_loader.deleteTrack(this.alltrackslist[this.songindex]);
			// After removal, songindex is clamped so that deleting the last entry selects the new
			// last one. With 5 tracks at index 4, the list becomes 4 and the index 3.
			// advanceSongs(0, …) then redraws without moving.
			this.alltrackslist.RemoveAt(this.songindex);
			if (this.songindex >= this.alltrackslist.Count) {
				this.songindex--;
			}
			this.advanceSongs(0, true);
			return;
		}
		else if (this.current_modal_action == LevelSelectController.modal_actions.delete_last_track) {
			// Deleting a collection's last track refreshes the collection chooser and switches to
			// collection 0, which resets the selection.
			this.doSfx(this.sfx_click, 1f, 1f);
			this.doConfirmationModal(false, LevelSelectController.modal_actions.delete_track);
			GlobalVariables.track_collection_loader.deleteTrack(this.alltrackslist[this.songindex]);
			this.collection_chooser.refreshCollectionList();
			this.collection_chooser.setUpCollectionThumbnails();
			GlobalVariables.chosen_collection_index = 0;
			this.selectNewCollection(false);
		}
	}

	public void clickConfirmationCancel() {
		this.doSfx(this.sfx_slidedown, 1f, 1f);
		this.doConfirmationModal(false, LevelSelectController.modal_actions.delete_track);
	}

	/// <summary>
	/// The favorite toggle is debounced for 0.15 s and ignored during the spin. update_save_on_back
	/// is set so that clickBack writes the changed favorites to disk.
	/// </summary>
	public void clickFavoriteButton() {
		if (this.btntimer > 0f || this.randomizing) {
			return;
		}
		this.btntimer = 0.15f;
		if (!this.update_save_on_back) {
			this.update_save_on_back = true;
		}
		bool was_favorite = this.isFavorite(this.alltrackslist[this.songindex]);
		if (was_favorite) {
			this.alltrackslist[this.songindex].is_favorite = false;
			this.doSfx(this.sfx_click, 1f, 0.5f);
			this.btn_fav_on.alpha = 0f;
			this.btn_fav_hover.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
			LeanTween.scale(this.btn_fav_hover.gameObject, Vector3.one, 0.16f).setEaseOutQuart();
			this.btn_collections_full.transform.GetChild(1).localEulerAngles = new Vector3(0f, 0f, 35f);
			LeanTween.rotateZ(this.btn_collections_full.transform.GetChild(1).gameObject, 0f, 0.15f).setEaseOutBack();
			this.btn_collections_full.transform.localScale = new Vector3(1f, 0.5f, 1f);
			LeanTween.scaleY(this.btn_collections_full, 1f, 0.15f).setEaseOutBounce();
			this.btn_collections_heart.SetActive(true);
			LeanTween.cancel(this.btn_collections_heart);
			this.btn_collections_heart.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-5f, 5f);
			this.btn_collections_heart.transform.localScale = new Vector3(0.001f, 0.001f, 1f);
			LeanTween.scale(this.btn_collections_heart, new Vector3(1f, 1f, 1f), 0.1f).setEaseOutQuart();
			LeanTween.moveLocal(this.btn_collections_heart, new Vector3(-5f, 82f, 0f), 0.3f).setEaseOutQuart().setOnComplete(delegate
			{
				LeanTween.scale(this.btn_collections_heart, new Vector3(0.75f, 0.0001f, 0.0001f), 0.15f).setEaseInQuart().setOnComplete(delegate
				{
					this.btn_collections_heart.SetActive(false);
				});
			});
			this.btnhearts[0].SetActive(false);
			// Only the first matching trackref is removed from the saved favorites.
			for (int i = 0; i < GlobalVariables.localsave_favtracks.Count; i++) {
				if (GlobalVariables.localsave_favtracks[i] == this.alltrackslist[this.songindex].trackref) {
					GlobalVariables.localsave_favtracks.RemoveAt(i);
					break;
				}
			}
			return;
		}
		else if (!was_favorite) {
			this.alltrackslist[this.songindex].is_favorite = true;
			this.particles_favorite.Play();
			this.doSfx(this.sfx_favorite, 0.35f, UnityEngine.Random.Range(1f, 1.1f));
			this.btn_fav_on.alpha = 1f;
			this.btn_fav_on.transform.localScale = new Vector3(1.5f, 2.5f, 1f);
			LeanTween.scale(this.btn_fav_on.gameObject, Vector3.one, 0.16f).setEaseOutQuart();
			LeanTween.cancel(this.btn_fav_burst);
			this.btn_fav_burst_group.alpha = 1f;
			this.btn_fav_burst.transform.localScale = Vector3.one;
			LeanTween.scale(this.btn_fav_burst, new Vector3(5f, 5f, 1f), 0.25f).setEaseOutQuart();
			LeanTween.alphaCanvas(this.btn_fav_burst_group, 0f, 0.35f).setEaseInQuad();
			LeanTween.cancel(this.collections_fav_burst);
			this.collections_fav_burst_group.alpha = 1f;
			this.collections_fav_burst.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
			LeanTween.scale(this.collections_fav_burst, new Vector3(5f, 5f, 1f), 0.25f).setEaseOutQuart();
			LeanTween.alphaCanvas(this.collections_fav_burst_group, 0f, 0.35f).setEaseInQuad();
			this.btnhearts[0].SetActive(true);
			this.btnhearts[0].transform.localScale = new Vector3(1f, 0.0001f, 1f);
			LeanTween.scaleY(this.btnhearts[0], 1f, 0.15f).setEaseOutBack();
			this.btn_collections_full.transform.GetChild(1).localEulerAngles = new Vector3(0f, 0f, -35f);
			LeanTween.rotateZ(this.btn_collections_full.transform.GetChild(1).gameObject, 0f, 0.15f).setEaseOutBack();
			this.btn_collections_heart.SetActive(true);
			LeanTween.cancel(this.btn_collections_heart);
			this.btn_collections_heart.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-5f, 65f);
			this.btn_collections_heart.transform.localScale = new Vector3(0.0001f, 1f, 1f);
			LeanTween.scale(this.btn_collections_heart, new Vector3(2f, 2f, 1f), 0.1f).setEaseOutQuart().setOnComplete(delegate
			{
				LeanTween.scale(this.btn_collections_heart, new Vector3(1f, 1f, 1f), 0.1f).setEaseInQuart();
			});
			LeanTween.moveLocal(this.btn_collections_heart, new Vector3(-5f, 5f, 0f), 0.35f).setEaseOutBack().setOnComplete(delegate
			{
				LeanTween.scale(this.btn_collections_heart, new Vector3(0.75f, 0.0001f, 0.0001f), 0.15f).setDelay(0.08f).setEaseInQuart().setOnComplete(delegate
				{
					this.btn_collections_heart.SetActive(false);
				});
			});
			// The Contains check keeps the saved favorites list free of duplicate trackrefs.
			if (!GlobalVariables.localsave_favtracks.Contains(this.alltrackslist[this.songindex].trackref)) {
				GlobalVariables.localsave_favtracks.Add(this.alltrackslist[this.songindex].trackref);
			}
		}
	}

	private void checkForFavoriteButtonActivation() {
		bool is_favorite = this.isFavorite(this.alltrackslist[this.songindex]);
		if (is_favorite) {
			this.btn_fav_on.alpha = 1f;
			return;
		}
		if (!is_favorite) {
			this.btn_fav_on.alpha = 0f;
		}
	}

	/// <summary>
	/// pophidden makes sure only one dismiss acts. It saves the game, so the cleared first-visit
	/// flag persists, and collapses the popup before hidePop deactivates it.
	/// </summary>
	public void hideFirstTimePop() {
		if (!this.pophidden) {
			SaverLoader.updateSavedGame();
			this.pophidden = true;
			GlobalVariables.localsave.first_time_in_tracklist = false;
			LeanTween.scale(this.first_time_popupcanvas, new Vector3(1f, 0.001f, 1f), 0.2f).setOnComplete(new Action(this.hidePop)).setEaseInQuart();
			this.doSfx(this.sfx_slidedown, 1f, 1f);
		}
	}

	/// <summary>
	/// The label shows the slider value as a rounded percent, so 0.85 reads "85%". Any rounded
	/// value above 99 gets the localized default suffix, so values from about 0.995 up are marked
	/// as default.
	/// </summary>
	public void changeSpeedSlider() {
		GlobalVariables.gamescrollspeed = this.gamespeedslider.value;
		float percent = Mathf.Round(this.gamespeedslider.value * 100f);
		this.label_speed_slider.text = percent.ToString() + "%";
		if (percent > 99f) {
			this.label_speed_slider.text = percent.ToString() + "% (" + this.string_localizer.getLocalizedText("trackselect_sort_default") + ")";
		}
	}

	private void hidePop() {
		this.first_time_popupcanvas.SetActive(false);
	}

	/// <summary>
	/// Needs btntimer to be exactly zero, which Update guarantees by clamping. The 0.065 s timer
	/// limits both wheel and key repeats to one step per roughly 65 ms.
	/// </summary>
	private void clickNext() {
		if (this.btntimer == 0f && !this.randomizing) {
			this.btntimer = 0.065f;
			this.advanceSongs(1, true);
		}
	}

	private void clickPrev() {
		if (this.btntimer == 0f && !this.randomizing) {
			this.btntimer = 0.065f;
			this.advanceSongs(-1, true);
		}
	}

	private void veryQuickFlash() {
		if (!GlobalVariables.localsettings.acc_reduceflashing) {
			this.flasher.alpha = 0.15f;
			LeanTween.cancel(this.flasher.gameObject);
			LeanTween.alphaCanvas(this.flasher, 0f, 0.15f).setEaseOutQuad();
		}
	}

	/// <summary>
	/// The fader grows back to cover the screen in 0.25 s. All tweens are cancelled 0.05 s before
	/// the scene loads, so with a 0.65 s delay the cancel happens at 0.6 s and the load at 0.65 s.
	/// Both Invoke calls depend on the method names.
	/// </summary>
	private void fadeOut(string scene_name, float load_delay) {
		if (this.save_settings_on_leave) {
			SaverLoader.saveUpdatedSettings(GlobalVariables.localsettings);
		}
		this.nextscene = scene_name;
		this.veryQuickFlash();
		this.fader.SetActive(true);
		this.fader.transform.localScale = new Vector3(11.75f, 0.0001f, 1f);
		LeanTween.scaleY(this.fader, 11f, 0.25f).setEaseInOutQuart();
		base.Invoke("killTweens", load_delay - 0.05f);
		base.Invoke("loadScene", load_delay);
	}

	private void killTweens() {
		LeanTween.cancelAll();
	}

	private void loadScene() {
		LeanTween.cancelAll();
		SceneManager.LoadScene(this.nextscene);
	}

	/// <summary>
	/// Once back_clicked is set, no movement is allowed. The sign of dir picks the step and its
	/// size picks the repeat count, so dir 0 keeps the index but still redraws, which delete and
	/// search rely on. A backward step plays the click at a slightly higher pitch.
	/// </summary>
	private void advanceSongs(int dir, bool do_full_anim) {
		if (do_full_anim) {
			this.closeSortDropdown();
		}
		if (!this.back_clicked) {
			this.lastindex = this.songindex;
			int step = 1;
			if (dir > 0) {
				step = 1;
			}
			else {
				step = -1;
			}
			if (do_full_anim && step == 1) {
				this.doSfx(this.sfx_click, 0.75f, 1f);
			}
			else if (do_full_anim && step == -1) {
				this.doSfx(this.sfx_click, 0.75f, 1.05f);
			}
			// The slot panel jumps 60 units against the direction of travel and eases back. Its x
			// offset is 0.4 of that, so moving forward starts at (−24, −60). Hover sounds are
			// muted for those 0.08 s.
			if (!GlobalVariables.localsettings.acc_reduceflashing) {
				float offset = 0f;
				if (dir < 0) {
					offset = 60f;
				}
				else {
					offset = -60f;
				}
				float xmult = 0.4f;
				this.btnspanelr.anchoredPosition3D = new Vector3(offset * xmult, offset, 0f);
				this.ready_for_hoversfx = false;
				LeanTween.value(offset, 0f, 0.08f).setEaseOutQuart().setOnUpdate(delegate(float val) {
					this.btnspanelr.anchoredPosition3D = new Vector3(val * xmult, val, 0f);
				}).setOnComplete(delegate {
					this.ready_for_hoversfx = true;
				});
			}
			LeanTween.value(-60f, -30f, 0.15f).setEaseOutQuart().setOnUpdate(delegate(float val) {
				this.pointerarrow.anchoredPosition3D = new Vector3(val, 0f, 0f);
			});
			// Each step wraps around. With 10 tracks, moving +3 from index 8 goes 9, 0, 1.
			int last_index = this.alltrackslist.Count - 1;
			for (int i = 0; i < Mathf.Abs(dir); i++) {
				this.songindex += step;
				if (this.songindex > last_index) {
					this.songindex = 0;
				}
				else if (this.songindex < 0) {
					this.songindex = last_index;
				}
			}
			// Players with no finished tracks stay locked to track 0 unless classroom mode is on.
			if (GlobalVariables.localsave.tracks_played == 0 && !GlobalVariables.classroom_mode) {
				this.songindex = 0;
				this.lastindex = 0;
			}
			this.populateSongNames(do_full_anim);
		}
	}

	/// <summary>
	/// Sets back_clicked first so that further navigation, back and play input do nothing while the
	/// scene fades out.
	/// </summary>
	public void clickPlay() {
		if (!this.back_clicked) {
			this.back_clicked = true;
			this.bgmus.Stop();
			this.clipPlayer.cancelCrossfades();
			this.doSfx(this.sfx_musend, 1f, 1f);
			LeanTween.moveX(this.playbtnobj, 640f, 0.6f).setEaseInQuart();

			// json_format tracks set the custom-track flag and clear customtrack_paths. Other
			// tracks only clear the flag.
			if (this.alltrackslist[this.songindex].json_format) {
				GlobalVariables.playing_custom_track = true;
				GlobalVariables.customtrack_paths = null;
			}
			else {
				GlobalVariables.playing_custom_track = false;
			}

			// The index, trackref and track data are handed to the next scene through
			// GlobalVariables. Players with no finished tracks go to the tutorial instead of the
			// loader.
			GlobalVariables.levelselect_index = this.songindex;
			GlobalVariables.chosen_track = this.alltrackslist[this.songindex].trackref;
			GlobalVariables.chosen_track_data = this.alltrackslist[this.songindex];
			if (GlobalVariables.localsave.tracks_played < 1) {
				this.fadeOut("tutorial", 0.65f);
			}
			else {
				this.fadeOut("loader", 0.65f);
			}
		}
	}

	/// <summary>
	/// Saves only when favorites changed. Practice and turbo are reset so they do not carry over,
	/// and the player-count global chooses the single- or multiplayer character scene.
	/// </summary>
	public void clickBack() {
		if (!this.back_clicked && this.btntimer <= 0f && !this.randomizing) {
			if (this.update_save_on_back) {
				SaverLoader.updateSavedGame();
			}
			this.clipPlayer.cancelCrossfades();
			GlobalVariables.levelselect_index = this.songindex;
			GlobalVariables.practicemode = 1f;
			GlobalVariables.turbomode = false;
			this.back_clicked = true;
			this.bgmus.Stop();
			this.doSfx(this.sfx_slidedown, 1f, 1f);
			LeanTween.moveLocalX(this.backbutton.gameObject, this.backbutton.transform.localPosition.x - 600f, 0.35f).setEaseInOutQuad();
			if (GlobalVariables.numplayers == 1) {
				this.fadeOut("charselect", 0.35f);
			}
			else if (GlobalVariables.numplayers > 1) {
				this.fadeOut("charselect_mp", 0.35f);
			}
		}
	}

	/// <summary>
	/// Round-robin over the pooled sources lets overlapping sounds play without cutting each other
	/// off. After the last source the index wraps to 0.
	/// </summary>
	public void doSfx(AudioClip aud, float volume = 1f, float pitch = 1f) {
		AudioSource obj = this.audiosources[this.sfx_index];
		this.sfx_index++;
		if (this.sfx_index >= this.audiosources.Length) {
			this.sfx_index = 0;
		}
		obj.clip = aud;
		obj.volume = volume;
		obj.pitch = pitch;
		obj.Play();
	}

	/// <summary>
	/// Toggles the sort dropdown with the same 0.15 s debounce. Opening pops it in vertically, and
	/// closing shrinks it and deactivates it at the end.
	/// </summary>
	public void clickSortDrop() {
		if (this.btntimer == 0f) {
			this.btntimer = 0.15f;
			if (!this.sortdrop.activeSelf) {
				this.doSfx(this.sfx_click, 1f, 1f);
				LeanTween.cancel(this.sortdrop);
				this.sortdrop.transform.localScale = new Vector3(1f, 0.001f, 1f);
				this.sortdrop.SetActive(true);
				LeanTween.scaleY(this.sortdrop, 1f, 0.15f).setEaseOutBack();
				return;
			}
			if (this.sortdrop.activeSelf) {
				this.doSfx(this.sfx_click, 1f, 1f);
				LeanTween.cancel(this.sortdrop);
				LeanTween.scaleY(this.sortdrop, 0.001f, 0.15f).setEaseInQuart().setOnComplete(delegate() {
					this.sortdrop.SetActive(false);
				});
			}
		}
	}

	/// <summary>
	/// Does nothing while the sort button is hidden (first visit, or during the spin). Otherwise it
	/// plays the shrink-and-deactivate tween even if the dropdown is already closed.
	/// </summary>
	private void closeSortDropdown() {
		if (!this.sortbutton.activeSelf) {
			return;
		}
		LeanTween.cancel(this.sortdrop);
		LeanTween.scaleY(this.sortdrop, 0.001f, 0.15f).setEaseInQuart().setOnComplete(delegate() {
			this.sortdrop.SetActive(false);
		});
	}

	public void clickSortDefault() {
		this.sortTracks("default", true);
	}

	public void clickSortDiff() {
		this.sortTracks("difficulty", true);
	}

	public void clickSortAlpha() {
		this.sortTracks("alpha", true);
	}

	public void clickSortLength() {
		this.sortTracks("length", true);
	}

	public void clickSortTag() {
		this.sortTracks("tag", true);
	}

	/// <summary>
	/// Opening the collections window makes the clip player forget its last clip and stop
	/// crossfades, then cross-fades the menu music to 0 and the collections music up to 0.25 over
	/// 0.18 s. Closing fades the collections music down from 0.25 and the menu music up from 0 to
	/// 1.
	/// </summary>
	public void openedCollectionsWindow(bool opened) {
		float collections_volume = 0.25f;
		if (opened) {
			this.closeSortDropdown();
			this.clipPlayer.forgetLastLoadedClip();
			this.clipPlayer.cancelCrossfades();
			this.doSfx(this.sfx_slideup, 1f, 1f);
			if (GlobalVariables.menu_music) {
				LeanTween.value(this.bgmus.volume, 0f, 0.18f).setOnUpdate(delegate(float val) {
					this.bgmus.volume = val;
				});
				LeanTween.value(0f, collections_volume, 0.18f).setOnUpdate(delegate(float val) {
					this.collectionsmus.volume = val;
				});
			}
		}
		else if (GlobalVariables.menu_music) {
			LeanTween.value(collections_volume, 0f, 0.18f).setOnUpdate(delegate(float val) {
				this.collectionsmus.volume = val;
			});
			LeanTween.value(0f, 1f, 0.18f).setOnUpdate(delegate(float val) {
				this.bgmus.volume = val;
			});
		}
	}

	/// <summary>
	/// The mode is saved globally so Start can reapply it. "favorites" sorts like alpha. An
	/// unrecognised mode leaves the order unchanged and the label ends with an empty name.
	/// List.Sort is not stable, so tracks with equal keys may change order between sorts.
	/// </summary>
	private void sortTracks(string sortcriteria, bool anim) {
		GlobalVariables.sortmode = sortcriteria;
		if (anim) {
			this.doSfx(this.sfx_click, 1f, 1f);
			this.closeSortDropdown();
			this.clipPlayer.cancelCrossfades();
			this.btnspanel.transform.localScale = new Vector3(0.001f, 1f, 1f);
			LeanTween.scaleX(this.btnspanel, 1f, 0.2f).setEaseOutQuart();
		}
		string sort_name = "";
		if (sortcriteria == "default") {
			sort_name = this.sort_text_localized[0];
			this.alltrackslist.Sort((SingleTrackData t1, SingleTrackData t2) => t1.sort_order.CompareTo(t2.sort_order));
		}
		else if (sortcriteria == "difficulty") {
			sort_name = this.sort_text_localized[1];
			this.alltrackslist.Sort((SingleTrackData t1, SingleTrackData t2) => t1.difficulty.CompareTo(t2.difficulty));
		}
		else if (sortcriteria == "alpha" || sortcriteria == "favorites") {
			sort_name = this.sort_text_localized[2];
			this.alltrackslist.Sort((SingleTrackData t1, SingleTrackData t2) => string.Compare(t1.trackname_short, t2.trackname_short));
		}
		else if (sortcriteria == "length") {
			sort_name = this.sort_text_localized[3];
			this.alltrackslist.Sort((SingleTrackData t1, SingleTrackData t2) => t1.length.CompareTo(t2.length));
		}
		else if (sortcriteria == "tag") {
			sort_name = this.sort_text_localized[4];
			this.alltrackslist.Sort((SingleTrackData t1, SingleTrackData t2) => t1.trackref.CompareTo(t2.trackref));
		}
		this.sortlabel.text = this.sort_text_localized[5] + " " + sort_name;
		// An animated sort (user choice or collection change) jumps to the first track. An
		// unanimated one restores levelselect_index and falls back to 0 if that is past the end.
		if (anim) {
			this.songindex = 0;
		}
		else {
			this.songindex = GlobalVariables.levelselect_index;
			if (this.songindex >= this.alltrackslist.Count) {
				this.songindex = 0;
			}
		}
		this.populateSongNames(anim);
	}

	/// <summary>
	/// Score slot 0 is passed as the last score when the track has grades, otherwise 0.
	/// </summary>
	public void clickLeaderboardsButton() {
		int last_score = 0;
		if (this.alltrackslist[this.songindex].user_scores != null) {
			last_score = this.alltrackslist[this.songindex].user_scores.scores[0];
		}
		this.leaderboardmanager.openWindow(this.alltrackslist[this.songindex].trackref, this.alltrackslist[this.songindex].trackname_long, last_score);
	}

	/// <summary>
	/// btntimer counts down and is clamped at 0 so the exact-zero checks in clickNext and clickPrev
	/// can pass. All input below is ignored while the leaderboard, collections window or
	/// confirmation modal is open.
	/// </summary>
	private void Update() {
		if (this.btntimer > 0f) {
			this.btntimer -= Time.deltaTime;
			if (this.btntimer < 0f) {
				this.btntimer = 0f;
			}
		}
		if (!this.leaderboardmanager.window_open && this.collection_chooser.window_state == CollectionChooser.window_states.closed && !this.modal_confirm_container.activeSelf) {
			// Wheel movement beyond ±0.65 per frame steps once, with up meaning previous. It is
			// checked before the keys, so a wheel step and a key can both act in the same frame.
			if (Input.mouseScrollDelta.y > 0.65f) {
				this.clickPrev();
			}
			else if (Input.mouseScrollDelta.y < -0.65f) {
				this.clickNext();
			}
			// Keys are tested in priority order: Escape, then next arrows, then previous arrows,
			// then Enter, and only if none of these was pressed does letter search run.
			if (Input.GetKeyDown(KeyCode.Escape) && !this.randomizing && !this.back_clicked) {
				this.clickBack();
				return;
			}
			if (Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.RightArrow)) {
				this.clickNext();
				return;
			}
			if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.LeftArrow)) {
				this.clickPrev();
				return;
			}
			if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)) {
				if (!this.randomizing && !this.back_clicked) {
					this.clickPlay();
					return;
				}
			}
			else if (Input.anyKeyDown && !this.leaderboardmanager.window_open) {
				// Only a single lowercase letter or digit starts a search. Frames whose input
				// string has more than one character, or an uppercase letter, are ignored.
				string inputString = Input.inputString;
				if (inputString == "a" || inputString == "b" || inputString == "c" || inputString == "d" || inputString == "e" || inputString == "f" || inputString == "g" || inputString == "h" || inputString == "i" || inputString == "j" || inputString == "k" || inputString == "l" || inputString == "m" || inputString == "n" || inputString == "o" || inputString == "p" || inputString == "q" || inputString == "r" || inputString == "s" || inputString == "t" || inputString == "u" || inputString == "v" || inputString == "w" || inputString == "x" || inputString == "y" || inputString == "z" || inputString == "1" || inputString == "2" || inputString == "3" || inputString == "4" || inputString == "5" || inputString == "6" || inputString == "7" || inputString == "8" || inputString == "9" || inputString == "0") {
					this.searchForSongName(inputString);
				}
			}
		}
	}

	/// <summary>
	/// Searches forward from the track after the current one to the end, then wraps from 0 up to
	/// just before the current one. It matches the first character of the short or long name
	/// without regard to case. The current track is skipped, so pressing "a" repeatedly cycles
	/// through every A track; for [Apple, Banana, Avocado] at index 0, one press picks 2 and the
	/// next picks 0.
	/// </summary>
	private void searchForSongName(string startingletter) {
		bool found = false;
		for (int i = this.songindex + 1; i < this.alltrackslist.Count; i++) {
			if (this.alltrackslist[i].trackname_short[0].ToString().ToUpper() != startingletter.ToUpper()) {
				if (this.alltrackslist[i].trackname_long[0].ToString().ToUpper() != startingletter.ToUpper()) {
					continue;
				}
			}
			found = true;
			this.songindex = i;
			this.advanceSongs(0, true);
			break;
		}
		if (!found) {
			for (int j = 0; j < this.songindex; j++) {
				if (this.alltrackslist[j].trackname_short[0].ToString().ToUpper() != startingletter.ToUpper()) {
					if (this.alltrackslist[j].trackname_long[0].ToString().ToUpper() != startingletter.ToUpper()) {
						continue;
					}
				}
				found = true;
				this.songindex = j;
				this.advanceSongs(0, true);
				return;
			}
		}
	}

	/// <summary>
	/// Redraws everything for songindex. It fills the detail texts, stars, the plus-difficulty
	/// label, the stream flag and the seven slots, then the graph and scores. With full animation
	/// it adds the flash, pop-ins, title slide and clip request. Without it, it does quick pops and
	/// writes random scores, as used in the spin.
	/// </summary>
	private void populateSongNames(bool do_full_anim) {
		if (do_full_anim) {
			this.veryQuickFlash();
		}
		int slot_index = this.songindex;
		this.longsongtitle.text = this.alltrackslist[this.songindex].trackname_long;
		this.longsongtitle_dropshadow.text = this.alltrackslist[this.songindex].trackname_long;
		this.songdesctext.text = this.alltrackslist[this.songindex].desc;
		this.songcomposer.text = this.alltrackslist[this.songindex].artist;
		this.songyear.text = this.alltrackslist[this.songindex].year;
		this.songgenre.text = this.alltrackslist[this.songindex].genre;
		this.songtempo.text = this.alltrackslist[this.songindex].tempo.ToString() + "<size=14>bpm</size>";
		// length is in seconds. For example, 125 gives minutes 2 and seconds 5, padded to "2:05".
		int length_seconds = this.alltrackslist[this.songindex].length;
		float minutes = Mathf.Floor(length_seconds / 60f);
		int seconds = length_seconds - (int) minutes * 60;
		string seconds_text = seconds.ToString();
		if (seconds < 10) {
			seconds_text = "0" + seconds_text;
		}
		this.songduration.text = string.Concat(minutes, ":", seconds_text);
		// Stars are difficulty clamped to 1..10 and rounded up, so difficulty 0 shows 1 star and
		// 12 shows 10. All ten are cleared first, then the first N are lit.
		int stars = Mathf.CeilToInt(Mathf.Clamp(this.alltrackslist[this.songindex].difficulty, 1, 10));
		foreach (Image image in this.diffstars) {
			image.color = new Color(1f, 1f, 1f, 0f);
			image.fillAmount = 1f;
		}
		for (int j = 0; j < stars; j++) {
			this.diffstars[j].color = new Color(1f, 1f, 1f, 1f);
			if (do_full_anim) {
				this.diffstars_bgs[j].transform.localScale = new Vector3(0.5f, 0.0001f, 1f);
				LeanTween.cancel(this.diffstars_bgs[j].gameObject);
				LeanTween.scale(this.diffstars_bgs[j].gameObject, Vector3.one, 0.1f).setDelay(j * 0.01f).setEaseOutQuart();
			}
			else if (!do_full_anim) {
				this.diffstars_bgs[j].transform.localScale = Vector3.one;
			}
		}
		// Above 10, the excess is shown as "+N" in both label texts and capped at 9999. For
		// example, difficulty 12 shows "+2".
		if (this.alltrackslist[this.songindex].difficulty > 10) {
			int extra_difficulty = Mathf.RoundToInt(this.alltrackslist[this.songindex].difficulty - 10);
			if (extra_difficulty > 9999) {
				extra_difficulty = 9999;
			}
			this.diff_txt[0].gameObject.SetActive(true);
			if (do_full_anim) {
				LeanTween.cancel(this.diff_txt[0].gameObject);
				this.diff_txt[0].transform.localScale = new Vector3(0.5f, 0.0001f, 1f);
				LeanTween.scale(this.diff_txt[0].gameObject, new Vector3(0.6f, 0.6f, 1f), 0.1f).setDelay(0.11f).setEaseOutBack();
			}
			else if (!do_full_anim) {
				this.diff_txt[0].transform.localScale = Vector3.one;
			}
			this.diff_txt[0].text = "+" + extra_difficulty.ToString();
			this.diff_txt[1].text = "+" + extra_difficulty.ToString();
		}
		else if (this.alltrackslist[this.songindex].difficulty <= 10 && this.diff_txt[0].gameObject.activeSelf) {
			this.diff_txt[0].gameObject.SetActive(false);
		}
		// Paid DLC, and custom tracks in streamer mode, switch to the second flag text and show
		// the no-stream icon. Other tracks keep the first text and show the icon only when listed
		// in streaming_unfriendly_songs.
		bool show_nostream = false;
		if (this.alltrackslist[this.songindex].is_paid_dlc || (GlobalVariables.localsettings.streamer_mode && this.alltrackslist[this.songindex].json_format)) {
			this.stream_flag_txt[0].SetActive(false);
			this.stream_flag_txt[1].SetActive(true);
			show_nostream = true;
		}
		else {
			this.stream_flag_txt[1].SetActive(false);
			this.stream_flag_txt[0].SetActive(true);
			for (int i = 0; i < this.streaming_unfriendly_songs.Length; i++) {
				if (this.streaming_unfriendly_songs[i] == this.alltrackslist[this.songindex].trackref) {
					show_nostream = true;
					break;
				}
			}
		}
		this.icon_nostream.SetActive(show_nostream);
		if (show_nostream && do_full_anim) {
			LeanTween.cancel(this.icon_nostream_icon);
			this.icon_nostream_icon.transform.localScale = new Vector3(0.35f, 0.35f, 1f);
			this.icon_nostream_icon.transform.localEulerAngles = new Vector3(0f, 0f, -5f);
			LeanTween.scale(this.icon_nostream_icon, new Vector3(0.2f, 0.2f, 1f), 0.15f).setEaseOutQuint();
			LeanTween.rotateZ(this.icon_nostream_icon, -1f, 0.15f).setEaseInOutQuint().setLoopPingPong().setLoopCount(5);
		}
		// Slot 0 is the selected track and slots 1 to 3 are the next three. Slots 6, 5 and 4 are
		// one, two and three tracks back, which matches clickTestButton's −1, −2, −3 for those
		// slots. With 10 tracks at index 1, slots 1–3 show 2, 3, 4 and slots 6, 5, 4 show 0, 9, 8.
		this.btnlabels[0].text = this.alltrackslist[slot_index].trackname_short;
		this.btnscores[0].text = this.pullLetterScore(this.alltrackslist[slot_index]);
		this.btns[0].gameObject.transform.GetChild(1).gameObject.SetActive(this.checkForS(this.alltrackslist[slot_index]));
		this.btnhearts[0].SetActive(this.isFavorite(this.alltrackslist[slot_index]));
		this.checkForFavoriteButtonActivation();
		this.showDeleteButtonIfCustomtrack();
		for (int k = 1; k < 4; k++) {
			slot_index = this.incrementIndexCounter(slot_index, 1);
			this.btnlabels[k].text = this.alltrackslist[slot_index].trackname_short;
			this.btnscores[k].text = this.pullLetterScore(this.alltrackslist[slot_index]);
			this.btnhearts[k].SetActive(this.isFavorite(this.alltrackslist[slot_index]));
			this.btns[k].gameObject.transform.GetChild(1).gameObject.SetActive(this.checkForS(this.alltrackslist[slot_index]));
		}
		// slot_index is reset to the selected index so the backward walk starts from the current track,
		// not from where the forward walk stopped.
		slot_index = this.songindex;
		for (int l = 6; l > 3; l--) {
			slot_index = this.incrementIndexCounter(slot_index, -1);
			this.btnlabels[l].text = this.alltrackslist[slot_index].trackname_short;
			this.btnscores[l].text = this.pullLetterScore(this.alltrackslist[slot_index]);
			this.btnhearts[l].SetActive(this.isFavorite(this.alltrackslist[slot_index]));
			this.btns[l].gameObject.transform.GetChild(1).gameObject.SetActive(this.checkForS(this.alltrackslist[slot_index]));
		}
		// The graph runs before populateScores because both read songindex, and the graph also
		// needs lastindex from the move that caused this redraw.
		this.updateGraph(do_full_anim);
		this.populateScores(do_full_anim);
		if (do_full_anim) {
			this.songtitlebar.transform.localScale = new Vector3(1f, 0.01f, 1f);
			LeanTween.scaleY(this.songtitlebar, 1f, 0.2f).setEaseOutQuart();
			if (!GlobalVariables.ultrawidescreen) {
				this.songtitle.anchoredPosition3D = new Vector3(-360f, this.songtitle.anchoredPosition3D.y, 0f);
				LeanTween.value(-360f, 22f, 0.1f).setEaseOutQuart().setOnUpdate(delegate(float val) {
					this.songtitle.anchoredPosition3D = new Vector3(val, this.songtitle.anchoredPosition3D.y, 0f);
				});
			}
			else {
				this.songtitle.transform.localScale = new Vector3(1f, 0.001f, 0f);
				LeanTween.scaleY(this.songtitle.gameObject, 1f, 0.08f);
			}
		}
		else {
			this.songtitlebar.transform.localScale = new Vector3(1f, 0.5f, 1f);
			LeanTween.scaleY(this.songtitlebar, 1f, 0.08f).setEaseOutQuart();
			this.songtitle.transform.localScale = new Vector3(1f, 0.001f, 0f);
			LeanTween.scaleY(this.songtitle.gameObject, 1f, 0.08f);
		}
		// A preview clip is requested only on full redraws, so the 25 spin steps do not each start
		// loading one.
		if (do_full_anim) {
			this.clipPlayer.checkForClip(this.alltrackslist[this.songindex], false);
		}
	}

	/// <summary>
	/// True only when the letter grade is exactly "S" in either case. The grade string must not be
	/// null when scores exist.
	/// </summary>
	private bool checkForS(SingleTrackData trackData) {
		if (trackData.user_scores != null) {
			if (trackData.user_scores.letter_grade.ToUpper() == "S") {
				return true;
			}
			return false;
		}
		else {
			return false;
		}
	}

	private bool isFavorite(SingleTrackData trackData) {
		return trackData.is_favorite;
	}

	/// <summary>
	/// Returns "-" for tracks without any recorded scores.
	/// </summary>
	private string pullLetterScore(SingleTrackData trackData) {
		string result = "-";
		if (trackData.user_scores != null) {
			result = trackData.user_scores.letter_grade;
		}
		return result;
	}

	/// <summary>
	/// A full update shows the leaderboard button only for tracks that are not json_format. It
	/// lists up to five scores with group separators, shows "-" for zero or missing ones, and
	/// offers score deletion only when at least one score is positive. Then the five labels stagger
	/// in, 0.03 s apart.
	/// </summary>
	private void populateScores(bool do_full_anim) {
		if (do_full_anim) {
			SingleTrackData singleTrackData = this.alltrackslist[this.songindex];
			if (singleTrackData.json_format) {
				this.btn_steamleaderboard.SetActive(false);
			}
			else {
				this.btn_steamleaderboard.SetActive(true);
			}
			if (singleTrackData.user_scores == null) {
				this.btn_del_scores.SetActive(false);
				this.topscores[0].text = "-";
				this.topscores[1].text = "-";
				this.topscores[2].text = "-";
				this.topscores[3].text = "-";
				this.topscores[4].text = "-";
			}
			else {
				bool no_scores = true;
				for (int i = 0; i < 5; i++) {
					if (singleTrackData.user_scores.scores[i] > 0) {
						no_scores = false;
						this.topscores[i].text = singleTrackData.user_scores.scores[i].ToString("n0");
					}
					else {
						this.topscores[i].text = "-";
					}
				}
				if (no_scores) {
					this.btn_del_scores.SetActive(false);
				}
				else {
					this.btn_del_scores.SetActive(true);
				}
			}
			for (int j = 0; j < 5; j++) {
				this.topscores[j].gameObject.transform.localScale = new Vector3(0.001f, 0.5f, 1f);
				LeanTween.cancel(this.topscores[j].gameObject);
				LeanTween.scaleX(this.topscores[j].gameObject, 0.5f, 0.06f).setDelay((float) j * 0.03f).setEaseOutQuart();
			}
			return;
		}
		// Without full animation the five labels get slot-machine filler. Range(0,10) gives 0..9,
		// so values 5..9 (half the cases) show a number up to 9,999,998 and the rest a number
		// under 1000.
		for (int k = 0; k < 5; k++) {
			if (UnityEngine.Random.Range(0, 10) > 4) {
				this.topscores[k].text = UnityEngine.Random.Range(0, 9999999).ToString("n0");
			}
			else {
				this.topscores[k].text = UnityEngine.Random.Range(0, 1000).ToString("n0");
			}
		}
	}

	/// <summary>
	/// The graph morphs from the previous track's points to the current ones. The start points
	/// become zeros when lastindex is past the end or that track has no graph yet. Missing target
	/// points are generated from difficulty and stored on the shared track object, so later visits
	/// reuse them.
	/// </summary>
	private void updateGraph(bool do_full_anim) {
		int[] from_points = new int[5];
		if (do_full_anim) {
			if (this.lastindex >= this.alltrackslist.Count) {
				from_points = new int[5];
			}
			else if (this.alltrackslist[this.lastindex].graphpoints == null) {
				from_points = new int[5];
			}
			else {
				from_points = this.alltrackslist[this.lastindex].graphpoints;
			}
		}
		int[] to_points = this.alltrackslist[this.songindex].graphpoints;
		if (to_points == null) {
			this.alltrackslist[this.songindex].graphpoints = GlobalVariables.track_collection_loader.makeSongGraph(this.alltrackslist[this.songindex].difficulty, "");
			to_points = this.alltrackslist[this.songindex].graphpoints;
		}
		float morph_time = 0.1f;
		// Only the five points from to_points are used. graphpoints arrays are assumed to hold at
		// least five entries.
		if (do_full_anim && from_points != null) {
			// Each of the five spokes tweens separately over 0.1 s with an ease-out-back
			// overshoot, and each update writes its LineRenderer position through getGraphVector.
			LeanTween.value(from_points[0], to_points[0], morph_time).setEaseOutBack().setOnUpdate(delegate(float val) {
				this.graphline.SetPosition(0, this.getGraphVector(0, val));
			});
			LeanTween.value(from_points[1], to_points[1], morph_time).setEaseOutBack().setOnUpdate(delegate(float val) {
				this.graphline.SetPosition(1, this.getGraphVector(1, val));
			});
			LeanTween.value(from_points[2], to_points[2], morph_time).setEaseOutBack().setOnUpdate(delegate(float val) {
				this.graphline.SetPosition(2, this.getGraphVector(2, val));
			});
			LeanTween.value(from_points[3], to_points[3], morph_time).setEaseOutBack().setOnUpdate(delegate(float val) {
				this.graphline.SetPosition(3, this.getGraphVector(3, val));
			});
			LeanTween.value(from_points[4], to_points[4], morph_time).setEaseOutBack().setOnUpdate(delegate(float val) {
				this.graphline.SetPosition(4, this.getGraphVector(4, val));
			});
			return;
		}
		// Without animation the line jumps straight to the target points.
		for (int i = 0; i < 5; i++) {
			this.graphline.SetPosition(i, this.getGraphVector(i, to_points[i]));
		}
	}

	/// <summary>
	/// pointval is a percentage of the spoke length. For example, point 1 at value 50 gives (0, 32,
	/// 0). Any index outside 0–4 maps to the origin.
	/// </summary>
	private Vector3 getGraphVector(int whichpoint, float pointval) {
		int spoke_x = 0;
		int spoke_y = 0;
		if (whichpoint == 0) {
			spoke_x = -60;
			spoke_y = 20;
		}
		else if (whichpoint == 1) {
			spoke_x = 0;
			spoke_y = 64;
		}
		else if (whichpoint == 2) {
			spoke_x = 61;
			spoke_y = 20;
		}
		else if (whichpoint == 3) {
			spoke_x = 38;
			spoke_y = -50;
		}
		else if (whichpoint == 4) {
			spoke_x = -38;
			spoke_y = -50;
		}
		return new Vector3(spoke_x * (pointval * 0.01f), spoke_y * (pointval * 0.01f), 0f);
	}

	/// <summary>
	/// Applies the same wraparound as advanceSongs for one step. For players with no finished
	/// tracks (outside classroom mode) it returns 0, so all seven slots show track 0.
	/// </summary>
	private int incrementIndexCounter(int indexcounter, int addnum) {
		if (GlobalVariables.localsave.tracks_played == 0 && !GlobalVariables.classroom_mode) {
			return 0;
		}
		int last_index = this.alltrackslist.Count - 1;
		indexcounter += addnum;
		if (indexcounter > last_index) {
			indexcounter = 0;
		}
		else if (indexcounter < 0) {
			indexcounter = last_index;
		}
		return indexcounter;
	}

	private void clickSongBtn0() {
		this.clickTestButton(0);
	}

	private void clickSongBtn1() {
		this.clickTestButton(1);
	}

	private void clickSongBtn2() {
		this.clickTestButton(2);
	}

	private void clickSongBtn3() {
		this.clickTestButton(3);
	}

	private void clickSongBtn4() {
		this.clickTestButton(4);
	}

	private void clickSongBtn5() {
		this.clickTestButton(5);
	}

	private void clickSongBtn6() {
		this.clickTestButton(6);
	}

	/// <summary>
	/// Slot 0 is already selected, so clicking it does nothing. Slots 1–3 move forward by their
	/// number and slots 4–6 move back by 3, 2 and 1.
	/// </summary>
	private void clickTestButton(int btnnum) {
		if (!this.randomizing) {
			if (btnnum == 1) {
				this.advanceSongs(1, true);
				return;
			}
			if (btnnum == 2) {
				this.advanceSongs(2, true);
				return;
			}
			if (btnnum == 3) {
				this.advanceSongs(3, true);
				return;
			}
			if (btnnum == 4) {
				this.advanceSongs(-3, true);
				return;
			}
			if (btnnum == 5) {
				this.advanceSongs(-2, true);
				return;
			}
			if (btnnum == 6) {
				this.advanceSongs(-1, true);
			}
		}
	}

	/// <summary>
	/// btnbgs has room for nine backgrounds while only the seven slots have labels, so indices 7
	/// and above only recolor their background. The hover sound waits for ready_for_hoversfx, which
	/// advanceSongs clears during its panel jolt.
	/// </summary>
	public void hoverBtn(int btnnum) {
		if (!this.randomizing) {
			this.btnbgs[btnnum].color = new Color(1f, 1f, 1f, 1f);
			if (this.ready_for_hoversfx) {
				this.hoversfx.Play();
			}
			if (btnnum < 7) {
				this.btnlabels[btnnum].color = new Color(1f, 1f, 1f, 1f);
			}
		}
	}

	/// <summary>
	/// Restores the resting background colour and the grey label.
	/// </summary>
	public void unHoverBtn(int btnnum) {
		if (!this.randomizing) {
			this.btnbgs[btnnum].color = new Color32(byte.MaxValue, 54, 92, byte.MaxValue);
			if (btnnum < 7) {
				this.btnlabels[btnnum].color = new Color(0.35f, 0.35f, 0.35f, 1f);
			}
		}
	}

	/// <summary>
	/// playhovering stops flashPlay from restarting its pulse while the pointer is over Play.
	/// </summary>
	public void hoverPlay() {
		this.hoversfx.Play();
		this.playhovering = true;
		LeanTween.value(0f, 1f, 0.08f).setEaseOutQuart().setOnUpdate(delegate(float val) {
			this.playhover.color = new Color(1f, 1f, 1f, val);
		});
	}

	public void unHoverPlay() {
		this.playhovering = false;
		LeanTween.value(1f, 0f, 0.08f).setEaseOutQuart().setOnUpdate(delegate(float val) {
			this.playhover.color = new Color(1f, 1f, 1f, val);
		});
	}

	/// <summary>
	/// The Play button squashes once, and then its flash image loops its alpha between 0 and 1
	/// every second. The null check stops the update from touching a destroyed image.
	/// </summary>
	private void flashPlay() {
		if (!this.playhovering) {
			this.playbtnobj.transform.localScale = new Vector3(1f, 1.1f, 1f);
			LeanTween.scaleY(this.playbtnobj, 1f, 0.25f).setEaseInOutQuad();
			LeanTween.value(0f, 1f, 1f).setEaseInQuart().setOnUpdate(delegate(float val) {
				if (this.playflash) {
					this.playflash.color = new Color(0.95f, 0.22f, 0.35f, val);
				}
			}).setLoopPingPong();
		}
	}

	/// <summary>
	/// Copies the references into a new list, so filtering, sorting and removal here never change
	/// the collection's list. Changes to the track objects themselves (favorite, scores, graph) are
	/// shared with the collection.
	/// </summary>
	public void loadTracklist(TrackCollection source_trackcollection) {
		this.alltrackslist.Clear();
		for (int i = 0; i < source_trackcollection.all_tracks.Count; i++) {
			this.alltrackslist.Add(source_trackcollection.all_tracks[i]);
		}
	}

	/// <summary>
	/// When enabled, Start loads the save, settings and level data itself and fakes 45 played
	/// tracks.
	/// </summary>
	[Header("CHECK THIS WHEN EDITING / TESTING")]
	public bool dev_mode;

	[Header("---")]
	[SerializeField]
	private LevelSelectClipPlayer clipPlayer;

	private bool favorites_only;

	/// <summary>
	/// Set by clickPlay or clickBack and never cleared in this class. Once set, it blocks
	/// navigation and repeat play or back input until the scene changes.
	/// </summary>
	private bool back_clicked;

	private bool playhovering;

	private bool randomizing;

	[SerializeField]
	private GameObject bgdots;

	[SerializeField]
	private GameObject bgdots2;

	[SerializeField]
	private GameObject bgdots_ultrawide;

	/// <summary>
	/// Set when favorites change so that clickBack saves the game once on the way out.
	/// </summary>
	private bool update_save_on_back;

	/// <summary>
	/// true means no popup is awaiting dismissal. Start sets it to false only when it shows the
	/// first-visit popup.
	/// </summary>
	private bool pophidden = true;

	[Header("Popups")]
	public GameObject first_time_popupcanvas;

	public CollectionChooser collection_chooser;

	public Slider gamespeedslider;

	public Text label_speed_slider;

	[SerializeField]
	private AudioSource parent_allaudiosources;

	/// <summary>
	/// Replaced in Start by the components found on parent_allaudiosources.
	/// </summary>
	private AudioSource[] audiosources = new AudioSource[5];

	/// <summary>
	/// Next pool index for doSfx, which wraps at the pool length.
	/// </summary>
	private int sfx_index;

	public AudioSource bgmus;

	public AudioSource collectionsmus;

	public AudioSource hoversfx;

	[Header("SFX")]
	[SerializeField]
	private AudioClip sfx_click;

	public AudioClip sfx_slideup;

	public AudioClip sfx_slidedown;

	[SerializeField]
	private AudioClip sfx_musend;

	[SerializeField]
	private AudioClip sfx_titleswish;

	[SerializeField]
	private AudioClip sfx_favorite;

	public AudioClip[] sfx_collection_scroll;

	public GameObject sfx_slotmachine_obj;

	private AudioSource[] sfx_slotmachine;

	public GameObject random_rainbow;

	public GameObject bgshape;

	public RectTransform buttonspanel;

	public RectTransform prevbtn;

	public RectTransform nextbtn;

	public GameObject songtitlebar;

	public RectTransform songtitle;

	public RectTransform fullpanel;

	public CanvasGroup flasher;

	public GameObject fader;

	public Image[] diffstars = new Image[10];

	[SerializeField]
	private Image[] diffstars_bgs = new Image[10];

	[SerializeField]
	private Text[] diff_txt = new Text[2];

	/// <summary>
	/// Debounce countdown in seconds. Handlers set it, Update lowers it to a floor of 0, and
	/// next/prev need exactly 0 while other handlers accept any value of 0 or less.
	/// </summary>
	private float btntimer;

	[SerializeField]
	private CanvasScaler main_canvas_scaler;

	public GameObject scenetitle;

	public Text longsongtitle;

	public Text longsongtitle_dropshadow;

	public Text songdesctext;

	public Text songgenre;

	public Text songyear;

	public Text songcomposer;

	public Text songduration;

	public Text songtempo;

	public Button ui_btnnext;

	public Button ui_btnprev;

	public Button ui_testbtn0;

	public Button ui_testbtn1;

	public Button ui_testbtn2;

	public Button ui_testbtn3;

	public Button ui_testbtn4;

	public Button ui_testbtn5;

	public Button ui_testbtn6;

	public GameObject icon_nostream;

	private GameObject icon_nostream_icon;

	[SerializeField]
	private GameObject[] stream_flag_txt;

	public GameObject flag_streammode;

	public GameObject btnspanel;

	public RectTransform btnspanelr;

	public RectTransform pointerarrow;

	public Image playhover;

	public Button playbtn;

	public GameObject playbtnobj;

	public Image playflash;

	public GameObject btn_steamleaderboard;

	public GameObject btnrandom;

	public GameObject btnturbo;

	public GameObject btnpractice;

	public GameObject btnpractice_timer;

	[Header("Collections Button")]
	[SerializeField]
	private GameObject btn_collections_full;

	[SerializeField]
	private Image btn_collections_sprite;

	[SerializeField]
	private GameObject btn_collections_heart;

	[SerializeField]
	private GameObject collections_fav_burst;

	[SerializeField]
	private CanvasGroup collections_fav_burst_group;

	[SerializeField]
	private GameObject btn_collections_tooltip;

	[SerializeField]
	private GameObject btn_collections_s_nub;

	public Button backbutton;

	public CanvasGroup backbutton_canvas;

	[Header("Confirm Modal")]
	[SerializeField]
	private GameObject modal_confirm_container;

	[SerializeField]
	private GameObject modal_confirm_body;

	[SerializeField]
	private GameObject modal_confirm_body_content_workshop;

	[SerializeField]
	private GameObject btn_workshop_deletetrack;

	[SerializeField]
	private GameObject modal_confirm_body_content_default;

	[SerializeField]
	private Text modal_confirm_txthead;

	[SerializeField]
	private Text modal_confirm_txtdesc;

	[SerializeField]
	private InputField modal_confirm_filepath;

	[SerializeField]
	private CanvasGroup modal_confirm_cg;

	/// <summary>
	/// Stays at delete_track until a modal is shown, and is read by clickConfirmationOK.
	/// </summary>
	private LevelSelectController.modal_actions current_modal_action;

	[Header("Favorite Button")]
	[SerializeField]
	private GameObject btn_fav_full;

	[SerializeField]
	private GameObject btn_fav_interactable;

	[SerializeField]
	private GameObject btn_fav_burst;

	[SerializeField]
	private CanvasGroup btn_fav_burst_group;

	[SerializeField]
	private CanvasGroup btn_fav_hover;

	[SerializeField]
	private CanvasGroup btn_fav_on;

	[SerializeField]
	private ParticleSystem particles_favorite;

	[Header("Delete Button")]
	[SerializeField]
	private GameObject btn_del_full;

	[SerializeField]
	private CanvasGroup btn_del_hover;

	[SerializeField]
	private GameObject btn_del_scores;

	private string nextscene = "";

	public LineRenderer graphline;

	public GameObject graphobj;

	public Text[] topscores = new Text[5];

	/// <summary>
	/// The filtered, sorted working copy of the chosen collection. All indices in this class refer
	/// to it.
	/// </summary>
	private List<SingleTrackData> alltrackslist = new List<SingleTrackData>();

	public int highestscore;

	/// <summary>
	/// The previous selected index, recorded by advanceSongs so updateGraph can morph from that
	/// track's graph.
	/// </summary>
	private int lastindex;

	/// <summary>
	/// The selected position in alltrackslist, kept within 0..Count−1 by wraparound and clamping.
	/// </summary>
	private int songindex;

	/// <summary>
	/// Seven slot backgrounds plus two more entries, which hoverBtn indexes by button number.
	/// </summary>
	public Image[] btnbgs = new Image[9];

	/// <summary>
	/// Filled in Start from each slot button's children; index matches the slot number used in
	/// populateSongNames.
	/// </summary>
	private Text[] btnlabels = new Text[7];

	private Text[] btnscores = new Text[7];

	private GameObject[] btnhearts = new GameObject[7];

	public GameObject[] btns = new GameObject[7];

	public GameObject sortdrop;

	public GameObject sortbutton;

	public Text sortlabel;

	public LeaderboardManager leaderboardmanager;

	/// <summary>
	/// A single-entry placeholder that Start replaces with six localized strings before any sort
	/// runs.
	/// </summary>
	private string[] sort_text_localized = new string[] {
		""
	};

	public StringLocalizer string_localizer;

	public GameObject[] tooltips = new GameObject[3];

	/// <summary>
	/// Cleared during advanceSongs's 0.08 s panel jolt so hovering slots as they move past stays
	/// silent.
	/// </summary>
	private bool ready_for_hoversfx = true;

	public bool save_settings_on_leave;

	/// <summary>
	/// Trackrefs flagged as unsuitable for streaming. They get the no-stream icon, and in streamer
	/// mode they are removed from the built-in collections.
	/// </summary>
	public string[] streaming_unfriendly_songs = new string[] {
		"starsandstripes",
		"ode",
		"wpmarch"
	};

	/// <summary>
	/// Which action the shared confirmation modal performs on OK. delete_last_track is reached only
	/// through a confirmed delete_track on a one-track collection.
	/// </summary>
	private enum modal_actions
	{
		delete_track,
		delete_scores,
		delete_last_track
	}
}
