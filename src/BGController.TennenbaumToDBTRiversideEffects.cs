/*
 * Each method plays the numbered triggers for one background scene by starting LeanTween tweens on
 * the fg1–fg8 objects or by switching bg_objects on and off. Slots of bg_vars hold each scene's
 * toggle or cycle state, so calling the same trigger again alternates between two children, steps
 * through a sequence or swaps between showing and hiding. The same slot index means something
 * different in each method. A trigger number a method does not handle does nothing, and trigger 8
 * starts the confetti in every method shown.
 */
using UnityEngine;

public partial class BGController : MonoBehaviour {

	/// <summary>
	/// Trigger 1 steps through five groups of bg_objects, with bg_vars[0] choosing the group.
	/// Triggers 2 and 3 hide and show every layer. Trigger 4 flashes lightning, alternating between
	/// two children of fg4 by bg_vars[1].
	/// </summary>
	void doTennenbaumEffect(int trig) {
		if (trig == 1) {
			// The default range 0..6 is used when bg_vars[0] is 0 or any value outside 1..4. The
			// ranges are inclusive (0-6, 7-13, 14-20, 21-28, 29-40), so bg_objects needs at least
			// 41 entries.
			int minObjectIndex = 0;
			int maxObjectIndex = 6;
			if (bg_vars [0] == 1) {
				minObjectIndex = 7;
				maxObjectIndex = 13;
			} else if (bg_vars [0] == 2) {
				minObjectIndex = 14;
				maxObjectIndex = 20;
			} else if (bg_vars [0] == 3) {
				minObjectIndex = 21;
				maxObjectIndex = 28;
			} else if (bg_vars [0] == 4) {
				minObjectIndex = 29;
				maxObjectIndex = 40;
			}
			// Everything is hidden first so that only the chosen group is visible afterwards.
			foreach (GameObject pic in bg_objects) {
				pic.SetActive (false);
			}
			for (int i = minObjectIndex; i <= maxObjectIndex; i++) {
				bg_objects [i].SetActive (true);
			}
			// For example, with bg_vars[0] = 4 the call shows 29..40, the value becomes 5 and
			// wraps to 0, so the next call shows 0..6 again.
			bg_vars [0] = bg_vars [0] + 1;
			if (bg_vars [0] > 4) {
				bg_vars [0] = 0;
			}
		} else if (trig == 2) {
			// removes layers
			foreach (GameObject bg_obj in bg_objects) {
				bg_obj.SetActive (false);
			}
		} else if (trig == 3) {
			// adds layers back
			foreach (GameObject bg_obj in bg_objects) {
				bg_obj.SetActive (true);
			}
		} else if (trig == 4) {
			// Lightning
			if (bg_vars [1] == 0) {
				// Cancelling first stops a fade still running on this child from fighting the new
				// flash. Alternating children lets two quick strikes overlap.
				LeanTween.cancel (fg4.transform.GetChild(0).gameObject);
				// Alpha rises to 0.6 in 0.05 s, then the completion callback fades it to 0 over
				// 0.7 s.
				LeanTween.alpha (fg4.transform.GetChild(0).gameObject, 0.6f, 0.05f).setEaseOutQuart().setOnComplete(()=> {
					LeanTween.alpha (fg4.transform.GetChild(0).gameObject, 0.0f, 0.7f).setEaseInQuart ();
				});
				bg_vars [1] = 1;
			} else {
				LeanTween.cancel (fg4.transform.GetChild(1).gameObject);
				LeanTween.alpha (fg4.transform.GetChild(1).gameObject, 0.6f, 0.05f).setEaseOutQuart().setOnComplete(()=> {
					LeanTween.alpha (fg4.transform.GetChild(1).gameObject, 0.0f, 0.7f).setEaseInQuart ();
				});
				bg_vars [1] = 0;
			}
		} else if (trig == 7) {
			// Shows every layer and then fires one lightning strike, which also advances
			// bg_vars[1].
			doTennenbaumEffect (3);
			doTennenbaumEffect (4);
		} else if (trig == 8) {
			confettimaker.startConfetti ();
		}
	}

	/// <summary>
	/// bg_vars[0] alternates the lightning child. bg_vars[2] picks the flash strength: 0 gives
	/// alpha 0.6, and once trigger 4 sets it to 1 the flashes start at full alpha.
	/// </summary>
	void doGrymgEffect(int trig) {
		if (trig == 1) {
			// Lightning 1
			if (bg_vars [0] == 0) {
				LeanTween.cancel (fg5.transform.GetChild (0).gameObject);
				if (bg_vars [2] == 0) {
					// The colour is set at once, so the flash jumps straight to its peak, then the
					// tween below fades alpha to 0 over 0.35 s. If bg_vars[2] is neither 0 nor 1,
					// the colour is left unchanged and only the fade runs.
					fg5.transform.GetChild (0).GetComponent<SpriteRenderer> ().color = new Color(1f, 0.94f, 0.8f, 0.6f);
				} else if (bg_vars [2] == 1) {
					fg5.transform.GetChild (0).GetComponent<SpriteRenderer> ().color = new Color(1f, 0.94f, 0.8f, 1f);
				}
				LeanTween.alpha (fg5.transform.GetChild(0).gameObject, 0.0f, 0.35f).setEaseInQuart ();
				bg_vars [0] = 1;
			} else {
				LeanTween.cancel (fg5.transform.GetChild (1).gameObject);
				if (bg_vars [2] == 0) {
					fg5.transform.GetChild (1).GetComponent<SpriteRenderer> ().color = new Color(1f, 0.94f, 0.8f, 0.6f);
				} else if (bg_vars [2] == 1) {
					fg5.transform.GetChild (1).GetComponent<SpriteRenderer> ().color = new Color(1f, 0.94f, 0.8f, 1f);
				}
				LeanTween.alpha (fg5.transform.GetChild(1).gameObject, 0.0f, 0.35f).setEaseInQuart ();
				bg_vars [0] = 0;
			}
		} else if (trig == 2) {
			// Starry Night
			LeanTween.cancel (fg6);
			// Triggers 2 and 5 move fg6 along the same 15-second diagonal from (-14, -11.9) to
			// (15, 12.55) and differ only in tint: here a dark grey-blue, in trigger 5 white.
			// Resetting the position makes a retrigger start the path over.
			fg6.transform.GetComponent<SpriteRenderer> ().color = new Color(0.24f, 0.27f, 0.31f, 1f);
			fg6.transform.localPosition = new Vector3 (-14f, -11.9f, -0.15f);
			LeanTween.moveLocal (fg6, new Vector3 (15, 12.55f, -0.15f), 15f).setEaseLinear ();
		} else if (trig == 3) {
			// Blue sky darken
			LeanTween.moveLocalY(fg1, -6.1f, 7f).setEaseInOutQuad().setOnComplete(()=> {
				// After the 7-second drop to -6.1, fg1 ping-pongs between -6.1 and -2.3 without
				// end, 10 s per leg.
				LeanTween.moveLocalY (fg1, -2.3f, 10f).setEaseInOutQuad ().setLoopPingPong ();
			});
		} else if (trig == 4) {
			// Blue sky transition
			LeanTween.alpha(fg1.transform.GetChild(0).gameObject, 0.0f, 25f).setEaseInOutQuad();
			// This works as a one-way latch: nothing in this method sets bg_vars[2] back to 0, so
			// every later lightning flash uses full alpha.
			if (bg_vars [2] == 0) {
				bg_vars [2] = 1;
			}
		} else if (trig == 5) {
			// Starry Night Nr. 2
			LeanTween.cancel (fg6);
			fg6.transform.GetComponent<SpriteRenderer> ().color = new Color(1f, 1f, 1f, 1f);
			fg6.transform.localPosition = new Vector3 (-14f, -11.9f, -0.15f);
			LeanTween.moveLocal (fg6, new Vector3 (15, 12.55f, -0.15f), 15f).setEaseLinear ();
		} else if (trig == 8) {
			confettimaker.startConfetti ();
		}
	}

	/// <summary>
	/// bg_vars[0] through bg_vars[3] act as separate toggles for triggers 1 through 4.
	/// </summary>
	void doArirangEffect(int trig) {
		if (trig == 1) {
			//flash close-up
			if (bg_vars [0] == 0) {
				// Unlike the lightning in the other scenes, no cancel runs first, so a quick
				// retrigger on the same child overlaps the fade already running.
				LeanTween.alpha (fg5.transform.GetChild(0).gameObject, 1f, 0.05f).setEaseOutQuart().setOnComplete(()=> {
					LeanTween.alpha (fg5.transform.GetChild(0).gameObject, 0.0f, 0.6f).setEaseInQuad ();
				});
				bg_vars [0] = 1;
			} else {
				LeanTween.alpha (fg5.transform.GetChild(1).gameObject, 1f, 0.05f).setEaseOutQuart().setOnComplete(()=> {
					LeanTween.alpha (fg5.transform.GetChild(1).gameObject, 0.0f, 0.6f).setEaseInQuad ();
				});
				bg_vars [0] = 0;
			}
		} else if (trig == 2) {
			// hills
			if (bg_vars [1] == 0) {
				//transition to show
				fg3.SetActive(true);
				// fg3 is activated before it fades in, since an inactive object would not be drawn
				// while its alpha rises.
				LeanTween.alpha (fg3, 0.5f, 2f).setEaseInOutQuad ();
				bg_vars [1] = 1;
			} else {
				//transition to hide
				LeanTween.alpha (fg3, 0.0f, 2f).setEaseInOutQuad ().setOnComplete( () => {
					// Deactivation waits for the completion callback so that the fade-out is seen
					// to the end.
					fg3.SetActive (false);
				});
				bg_vars [1] = 0;
			}
		} else if (trig == 3) {
			// Copy of Base During Basic Presentation
			if (bg_vars [2] == 0) {
				//transition to show
				fg4.SetActive(true);
				LeanTween.alpha (fg4, 1f, 1f).setEaseInOutQuad ();
				bg_vars [2] = 1;
			} else {
				//transition to hide
				LeanTween.alpha (fg4, 0.0f, 1f).setEaseInOutQuad ().setOnComplete( () => {
					fg4.SetActive (false);
				});
				bg_vars [2] = 0;
			}
		} else if (trig == 4) {
			// rock zoom plus wind
			if (bg_vars [3] == 0) {
				//transition to hide
				fg7.SetActive(true);
				// The order is reversed compared with triggers 2 and 3: the first call (bg_vars[3]
				// == 0) fades fg7 out and hides it, and the next call shows it again at 0.65.
				LeanTween.alpha (fg7, 0.0f, 1f).setEaseInOutQuad ().setOnComplete( () => {
					fg7.SetActive (false);
				});
				bg_vars [3] = 1;
			} else {
				//transition to show
				fg7.SetActive (true);
				LeanTween.alpha (fg7, 0.65f, 1f).setEaseInOutQuad ();
				bg_vars [3] = 0;
			}
		} else if (trig == 6) {
			// hills top
			LeanTween.alpha (fg3, 0.65f, 2f).setEaseInOutQuad ();
			// Only the first four children of fg2 are dimmed to 0.25, so fg2 needs at least four
			// children.
			for (int i = 0; i < 4; i++) {
				LeanTween.alpha (fg2.transform.GetChild (i).gameObject, 0.25f, 2f).setEaseInOutQuad ();
			}
		} else if (trig == 7) {
			fg6.SetActive (true);
			// fg6 starts at a tiny non-zero scale, then grows with an overshoot to 0.9 over 4 s
			// while spinning 1080 degrees (three turns) in 3 s.
			fg6.transform.localScale = new Vector3 (0.0001f, 0.0001f, 1f);
			LeanTween.scale (fg6, new Vector3 (0.9f, 0.9f, 1f), 4f).setEaseOutBack ();
			LeanTween.rotateAroundLocal(fg6, new Vector3(0, 0, 1), 1080, 3f).setEaseOutQuart ();
		} else if (trig == 8) {
			confettimaker.startConfetti ();
		}
	}

	void doNobmEffect(int trig) {
		if (trig == 1) {
			// bg_vars[0] toggles fg5 between y = -6.25 and y = 5.25, taking 4 s each way.
			if (bg_vars [0] == 0) {
				LeanTween.moveLocalY (fg5, -6.25f, 4f).setEaseInOutQuart ();
				bg_vars [0] = 1;
			} else {
				LeanTween.moveLocalY (fg5, 5.25f, 4f).setEaseInOutQuart ();
				bg_vars [0] = 0;
			}
		} else if (trig == 2) {
			// SSS pieces
			if (bg_vars [1] == 0) {
				// The three pieces are activated before fading up to 0.23.
				fg6.transform.GetChild (0).GetChild (0).gameObject.SetActive (true);
				fg6.transform.GetChild (0).GetChild (1).gameObject.SetActive (true);
				fg6.transform.GetChild (0).GetChild (2).gameObject.SetActive (true);
				//transition to show
				LeanTween.alpha (fg6.transform.GetChild (0).GetChild (0).gameObject, 0.23f, 3f).setEaseInOutQuad ();
				LeanTween.alpha (fg6.transform.GetChild (0).GetChild (1).gameObject, 0.23f, 3f).setEaseInOutQuad ();
				LeanTween.alpha (fg6.transform.GetChild (0).GetChild (2).gameObject, 0.23f, 3f).setEaseInOutQuad ();
				bg_vars [1] = 1;
			} else {
				//transition to hide
				LeanTween.alpha (fg6.transform.GetChild (0).GetChild (0).gameObject, 0.0f, 3f).setEaseInOutQuad ();
				LeanTween.alpha (fg6.transform.GetChild (0).GetChild (1).gameObject, 0.0f, 3f).setEaseInOutQuad ();
				// The third piece fades over 3.15 s, a little longer than the other two at 3 s, so
				// its callback deactivates all three only after every fade has ended.
				LeanTween.alpha (fg6.transform.GetChild (0).GetChild (2).gameObject, 0.0f, 3.15f).setEaseInOutQuad ().setOnComplete(() => {
					fg6.transform.GetChild (0).GetChild (0).gameObject.SetActive (false);
					fg6.transform.GetChild (0).GetChild (1).gameObject.SetActive (false);
					fg6.transform.GetChild (0).GetChild (2).gameObject.SetActive (false);
				});
				bg_vars [1] = 0;
			}
		} else if (trig == 3) {
			// Poke - FG_Petals
			LeanTween.cancel (fg4);
			// Each poke mirrors fg4 by flipping its x scale between 2 and -2. Any other x value
			// becomes 2. The exact float comparison holds because this code writes only these two
			// values.
			if (fg4.transform.localScale.x == 2f) {
				fg4.transform.localScale = new Vector3 (-2f, 1.75f, 1f);
			} else {
				fg4.transform.localScale = new Vector3 (2f, 1.75f, 1f);
			}
			LeanTween.alpha (fg4, 1f, 0.05f).setOnComplete(()=> {
				LeanTween.alpha(fg4, 0.0f, 0.5f).setEaseInOutQuad();
			});
		} else if (trig == 4) {
			// Hands Fade In
			fg8.transform.GetChild (0).gameObject.SetActive (true);
			fg8.transform.GetChild (1).gameObject.SetActive (true);
			// Both hands are reset off-screen at x = ±18 with a ±20 degree tilt, then slide in to
			// x = ±4 over 3 s.
			fg8.transform.GetChild (0).localPosition = new Vector3 (18f, 0, -0.1f);
			fg8.transform.GetChild (1).localPosition = new Vector3 (-18f, 0, 0f);
			fg8.transform.GetChild (0).localEulerAngles = new Vector3 (0f, 0f, -20f);
			fg8.transform.GetChild (1).localEulerAngles = new Vector3 (0f, 0f, 20f);
			LeanTween.moveLocalX (fg8.transform.GetChild (0).gameObject, 4f, 3f).setEaseOutQuad ();
			LeanTween.moveLocalX (fg8.transform.GetChild (1).gameObject, -4f, 3f).setEaseOutQuad ();
			// The bob and tilt loops repeat without end. The second hand starts 1.5 s later and
			// its tilt period is 3.75 s rather than 3.5 s, so the two hands stay out of step.
			LeanTween.moveLocalY (fg8.transform.GetChild (0).gameObject, -4.65f, 3f).setEaseInOutQuad ().setLoopPingPong();
			LeanTween.moveLocalY (fg8.transform.GetChild (1).gameObject, -4.65f, 3f).setEaseInOutQuad ().setDelay(1.5f).setLoopPingPong();
			LeanTween.rotateZ (fg8.transform.GetChild (0).gameObject, 0f, 3.5f).setEaseInOutQuad ().setLoopPingPong();
			LeanTween.rotateZ (fg8.transform.GetChild (1).gameObject, 0f, 3.75f).setEaseInOutQuad ().setDelay(1.5f).setLoopPingPong();
		} else if (trig == 5) {
			//SSS
			LeanTween.moveLocalX(fg8.transform.GetChild(0).gameObject, 18f, 2f).setEaseInQuad();
			// The second hand leaves in 2.15 s against 2 s for the first. Its callback cancels
			// every tween on both hands, including the endless loops from trigger 4, before
			// deactivating them.
			LeanTween.moveLocalX (fg8.transform.GetChild (1).gameObject, -18f, 2.15f).setEaseInQuad ().setOnComplete(()=> {
				LeanTween.cancel (fg8.transform.GetChild (0).gameObject);
				LeanTween.cancel (fg8.transform.GetChild (1).gameObject);
				fg8.transform.GetChild(0).gameObject.SetActive(false);
				fg8.transform.GetChild(1).gameObject.SetActive(false);
			});
		} else if (trig == 6) {
			// Poke + Fade
			float fadeTime = 0.5f;
			// LeanTween.value drives the grey level of fg5 from 0.3 down to 0.1 while alpha stays
			// 1, so fg5 darkens as fg4 flashes. Trigger 7 does the same from 0.4 over 2 s, with a
			// 0.7 s fade.
			LeanTween.value (0.3f, 0.1f, fadeTime).setEaseInOutQuad().setOnUpdate ((float v) => {
				fg5.GetComponent<SpriteRenderer> ().color = new Color (v, v, v, 1f);
			});
			LeanTween.alpha (fg4, 1f, 0.05f).setOnComplete(()=> {
				LeanTween.alpha(fg4, 0.0f, 0.5f).setEaseInOutQuad();
			});
		} else if (trig == 7) {
			// Poke + Slow Fade
			float fadeTime = 2f;
			LeanTween.value (0.4f, 0.1f, fadeTime).setEaseInOutQuad().setOnUpdate ((float v) => {
				fg5.GetComponent<SpriteRenderer> ().color = new Color (v, v, v, 1f);
			});
			LeanTween.alpha (fg4, 1f, 0.05f).setOnComplete(()=> {
				LeanTween.alpha(fg4, 0.0f, 0.7f).setEaseInOutQuad();
			});
		} else if (trig == 8) {
			confettimaker.startConfetti ();
		}
	}

	void doMoLiHuaEffect(int trig) {
		if (trig == 1) {
			// flowers spawn tap
			// Poke - Fireflies
			LeanTween.cancel (fg5);
			// fg5 jumps to 0.9 in 0.05 s and fg6 in 0.15 s, then both fade out over 1.5 s.
			LeanTween.alpha (fg5, 0.9f, 0.05f).setOnComplete(()=> {
				LeanTween.alpha (fg5, 0.0f, 1.5f).setEaseInOutQuad ();
			});
			// Poke - Sakura petals
			LeanTween.cancel (fg6);
			LeanTween.alpha (fg6, 0.9f, 0.15f).setOnComplete(()=> {
				LeanTween.alpha (fg6, 0.0f, 1.5f).setEaseInOutQuad ();
			});
		} else if (trig == 2) {
			// flowers toggle
			if (bg_vars [0] == 0) {
				// Each call flashes only one of fg5 and fg6, alternating by bg_vars[0]. Any value
				// other than 0 or 1 makes this trigger do nothing.
				LeanTween.cancel (fg5);
				LeanTween.alpha (fg5, 0.9f, 0.05f).setOnComplete(()=> {
					LeanTween.alpha (fg5, 0.0f, 1.15f).setEaseInOutQuad ();
				});
				bg_vars [0] = 1;
			} else if (bg_vars [0] == 1) {
				LeanTween.cancel (fg6);
				LeanTween.alpha (fg6, 0.9f, 0.05f).setOnComplete(()=> {
					LeanTween.alpha (fg6, 0.0f, 1.15f).setEaseInOutQuad ();
				});
				bg_vars [0] = 0;
			}
		} else if (trig == 8) {
			confettimaker.startConfetti ();
		}
	}

	void doCrtmountainEffect(int trig) {
		if (trig == 1) {
			// Start-up - Fall Leaves movement
			if (fg1.transform.GetChild(0).localPosition.x == -14.5f) {
				LeanTween.moveLocalX (fg1.transform.GetChild(0).gameObject, 14.5f, 10f).setEaseLinear().setOnComplete(()=> {
					fg1.transform.GetChild(0).localPosition = new Vector3(-14.5f, -5f, -0.02f);
				});
			}
		} else if (trig == 2) {
			// Start-up - MilkyWay
			LeanTween.alpha(fg4, 0.95f, 1f).setEaseInOutQuart();
			// Trigger 3 undoes these two fades.
			LeanTween.alpha(fg1.transform.GetChild(2).gameObject, 1f, 1f).setEaseInOutQuart();
			// Falling Star
			if (fg3.transform.localPosition.x == -11f) {
				LeanTween.alpha (fg3, 1f, 0.1f);
				LeanTween.moveLocalX (fg3, 11f, 11f).setEaseLinear().setOnComplete(()=> {
					fg3.transform.localPosition = new Vector3(-11f, -2f, -0.3f);
				});
			}
		} else if (trig == 3) {
			// Milkyway Luma
			LeanTween.alpha(fg4, 0f, 1f).setEaseInOutQuart();
			LeanTween.alpha(fg1.transform.GetChild(2).gameObject, 0f, 1f).setEaseInOutQuart();
			// The star fades out over 0.5 s, but its movement tween is not cancelled and still
			// finishes and resets its position.
			LeanTween.alpha(fg3, 0f, 0.5f);
		} else if (trig == 4) {
			// Thunder + Sakura Burst
			if (bg_vars [0] == 0) {
				// The thunder flash alternates between two children of fg5 by bg_vars[0], rising
				// to full alpha in 0.05 s and fading over 0.35 s.
				LeanTween.cancel (fg5.transform.GetChild(0).gameObject);
				LeanTween.alpha (fg5.transform.GetChild(0).gameObject, 1f, 0.05f).setOnComplete(()=> {
					LeanTween.alpha (fg5.transform.GetChild(0).gameObject, 0.0f, 0.35f);
				});
				bg_vars [0] = 1;
			} else {
				LeanTween.cancel (fg5.transform.GetChild(1).gameObject);
				LeanTween.alpha (fg5.transform.GetChild(1).gameObject, 1f, 0.05f).setOnComplete(()=> {
					LeanTween.alpha (fg5.transform.GetChild(1).gameObject, 0.0f, 0.35f);
				});
				bg_vars [0] = 0;
			}
		} else if (trig == 8) {
			confettimaker.startConfetti ();
		}
	}

	void doHotrsunEffect(int trig) {
		if (trig == 1) {
			// Startup
			LeanTween.moveLocalY(fg1.transform.parent.gameObject, -4.5f, 10f).setEaseInOutQuart();
			LeanTween.moveLocalY(fg2, 4.07f, 10f).setEaseInOutQuad();
			LeanTween.alpha(fg6, 0.3f, 10f).setEaseInOutQuad();
			LeanTween.alpha(fg4, 0.4f, 10f).setEaseInOutQuad();
			LeanTween.alpha(fg5, 0.5f, 10f).setEaseInOutQuad();
			LeanTween.alpha(fg8, 0f, 5f).setEaseInOutQuad();
			// start-up only - petals
			LeanTween.cancel (fg7);
			// The petals are reset to their start point so each call runs the full 20-second
			// drift.
			fg7.transform.localPosition = new Vector3 (3f, -11f, -0.8f);
			LeanTween.moveLocal (fg7, new Vector3 (-4f, 16, -0.8f), 20f).setEaseLinear ();
		} else if (trig == 2) {
			// End
			LeanTween.moveLocalY(fg1.transform.parent.gameObject, -0.5f, 7f).setEaseInOutQuart();
			LeanTween.moveLocalY(fg2, 1.68f, 7f).setEaseInOutQuad();
			LeanTween.alpha(fg6, 0.85f, 7f).setEaseInOutQuad();
			LeanTween.alpha(fg4, 0f, 7f).setEaseInOutQuad();
			LeanTween.alpha(fg5, 0f, 7f).setEaseInOutQuad();
			LeanTween.alpha(fg8, 0.9f, 7f).setEaseInOutQuad();
		} else if (trig == 8) {
			// cue confetti
			LeanTween.alpha(fg4, 0.9f, 1.55844f).setEaseInOutQuad().setLoopPingPong();
			LeanTween.alpha(fg5, 1f, 10f).setEaseInOutQuad();
			LeanTween.alpha(fg6, 0f, 10f).setEaseInOutQuad();
			// petals
			LeanTween.cancel (fg7);
			fg7.transform.localPosition = new Vector3 (3f, -11f, -0.8f);
			// This restarts the same petal path that trigger 1 uses.
			LeanTween.moveLocal (fg7, new Vector3 (-4f, 16, -0.8f), 20f).setEaseLinear ();
			confettimaker.startConfetti();
		}
	}

	void doHinoEffect(int trig) {
		if (trig == 1) {
			// left flash
			if (bg_vars [0] == 0) {
				LeanTween.cancel (fg5.transform.GetChild(0).gameObject);
				LeanTween.cancel (fg5.transform.GetChild(1).gameObject);
				LeanTween.alpha (fg5.transform.GetChild(0).gameObject, 0.65f, 0.05f).setOnComplete(()=> {
					LeanTween.alpha (fg5.transform.GetChild(0).gameObject, 0.0f, 0.45f);
				});
				LeanTween.alpha (fg5.transform.GetChild(1).gameObject, 0.65f, 0.05f).setOnComplete(()=> {
					LeanTween.alpha (fg5.transform.GetChild(1).gameObject, 0.0f, 0.45f);
				});
				bg_vars [0] = 1;
			} else if( bg_vars [0] == 1) {
				// right flash
				LeanTween.cancel (fg5.transform.GetChild(2).gameObject);
				LeanTween.cancel (fg5.transform.GetChild(3).gameObject);
				LeanTween.alpha (fg5.transform.GetChild(2).gameObject, 0.65f, 0.05f).setOnComplete(()=> {
					LeanTween.alpha (fg5.transform.GetChild(2).gameObject, 0.0f, 0.45f);
				});
				LeanTween.alpha (fg5.transform.GetChild(3).gameObject, 0.65f, 0.05f).setOnComplete(()=> {
					LeanTween.alpha (fg5.transform.GetChild(3).gameObject, 0.0f, 0.45f);
				});
				bg_vars [0] = 2;
			} else if( bg_vars [0] == 2) {
				// back flash
				LeanTween.cancel (fg5.transform.GetChild(4).gameObject);
				LeanTween.alpha (fg5.transform.GetChild(4).gameObject, 0.85f, 0.05f).setOnComplete(()=> {
					LeanTween.alpha (fg5.transform.GetChild(4).gameObject, 0.0f, 0.45f);
				});
				bg_vars [0] = 0;
			}
		} else if (trig == 2) {
			// start up - flower petals
			LeanTween.cancel (fg2);
			LeanTween.alpha (fg2, 0.75f, 3f);
			// The petals fade up to 0.75 while moving. They are reset first, then ping-pong
			// between the two points with 25 s per leg.
			fg2.transform.localPosition = new Vector3 (-0.95f, -4.9f, -0.2f);
			LeanTween.moveLocal (fg2, new Vector3 (1.3f, 3.9f, -0.2f), 25f).setEaseInOutQuad().setLoopPingPong();
		} else if (trig == 3) {
			// color wash
			if (bg_vars [1] == 0) {
				// bg_vars[1] toggles the colour wash between fully shown and hidden, 2 s each way.
				LeanTween.alpha (fg3, 1f, 2f);
				bg_vars [1] = 1;
			} else {
				LeanTween.alpha (fg3, 0.0f, 2f);
				bg_vars [1] = 0;
			}
		} else if (trig == 4) {
			// leaves, SSS fade down
			LeanTween.alpha (fg4, 0.7f, 4f);
		} else if (trig == 5) {
			// SSS border in
			LeanTween.alpha (fg6, 1f, 3f).setEaseOutQuart();
			// fg6 grows to unit scale from whatever scale it has while fading in, both over 3 s.
			LeanTween.scale (fg6, new Vector3 (1f, 1f, 1f), 3f).setEaseOutQuart();
		} else if (trig == 8) {
			confettimaker.startConfetti ();
		}
	}

	void doDBTRiversideEffect(int trig) {
		if (trig == 1) {
			// The four children pulse to 0.9 and back with periods of 0.45, 0.4, 0.35 and 0.3 s,
			// so the flashing drifts out of step.
			LeanTween.alpha (fg6.transform.GetChild (0).gameObject, 0.9f, 0.45f).setLoopPingPong();
			LeanTween.alpha (fg6.transform.GetChild (1).gameObject, 0.9f, 0.4f).setLoopPingPong();
			LeanTween.alpha (fg7.transform.GetChild (0).gameObject, 0.9f, 0.35f).setLoopPingPong();
			LeanTween.alpha (fg7.transform.GetChild (1).gameObject, 0.9f, 0.3f).setLoopPingPong();
		} else if (trig == 2) {
			// stop flashing
			LeanTween.cancel (fg6.transform.GetChild (0).gameObject);
			LeanTween.cancel (fg6.transform.GetChild (1).gameObject);
			LeanTween.cancel (fg7.transform.GetChild (0).gameObject);
			LeanTween.cancel (fg7.transform.GetChild (1).gameObject);
			LeanTween.alpha (fg6.transform.GetChild (0).gameObject, 0f, 1f);
			LeanTween.alpha (fg6.transform.GetChild (1).gameObject, 0f, 1f);
			LeanTween.alpha (fg7.transform.GetChild (0).gameObject, 0f, 1f);
			LeanTween.alpha (fg7.transform.GetChild (1).gameObject, 0f, 1f);
		} else if (trig == 3) {
			// serenity night flash
			LeanTween.alpha (fg8, 0.9f, 1.5f).setEaseInOutQuad();
		} else if (trig == 4) {
			// remove serenity flash
			LeanTween.alpha (fg8, 0f, 1.5f).setEaseInOutQuad();
		} else if (trig == 8) {
			// Triggers 3 and 4 only raise and lower fg8, so this is the one extra action.
			confettimaker.startConfetti ();
		}
	}


}
