/*
 * Starts the visual effects for each song's background. Each method takes an integer cue i and
 * starts LeanTween animations on the objects fg1 to fg7 or their children, such as alpha fades,
 * moves, rotations, scales and colour ramps. Some cues also call gamecontroller, confettimaker or
 * bg_animator. Looping tweens (setLoopPingPong, setLoopClamp) keep running until something cancels
 * them on that object, so a cue can leave motion running that later cues build on. bg_vars[0] and
 * bballphotoindex carry state from one call to the next, and resetGymnopedieBG restarts itself
 * through a completion callback.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

public partial class BGController : MonoBehaviour
{
	/// <summary>
	/// Cue 1 flashes one of the three children of fg5 in turn, with bg_vars[0] as the rotating
	/// index. For example, when bg_vars[0] is 2, child 2 flashes, the index goes to 3, and because
	/// 3 &gt; 2 it wraps back to 0.
	/// </summary>
	private void doBarberofSevilleEffect(int i){
		if(i == 1){
			GameObject thespotlight = fg5.transform.GetChild((int)bg_vars[0]).gameObject;
			// Cancelling first stops an earlier fade-out on this child from fighting the new
			// flash.
			LeanTween.cancel(thespotlight);
			// Rises to 0.65 in 0.08s, and the completion callback then fades it to 0 over 0.25s,
			// so the flash lasts about a third of a second.
			LeanTween.alpha(thespotlight, 0.65f, 0.08f).setOnComplete(()=>{
				LeanTween.alpha(thespotlight, 0f, 0.25f).setEaseInQuart();
				thespotlight = null;
			});
			bg_vars[0]++;
			if(bg_vars[0] > 2f){
				bg_vars[0] = 0f;
			}
		} else if(i == 2){
			LeanTween.cancel(fg2);
			// The cancel above and this reset make every cue 2 start the 14s diagonal move from
			// the same point, even if the last move was still running.
			fg2.transform.localPosition = new Vector3(5.43f, -7.72f, -0.15f);
			LeanTween.moveLocal(fg2, new Vector3(-5.83f, 1.84f, -0.15f), 14f).setEaseInOutQuad();
			// Fades in over 4s and starts fading out at 10s, so it is gone at 14s, when the move
			// ends.
			LeanTween.alpha(fg2, 0.95f, 4f);
			LeanTween.alpha(fg2, 0f, 4f).setDelay(10f); 
		} else if(i == 3){
			LeanTween.alpha(fg4, 0.8f, 5f);
			// Both axes ping-pong forever, with periods of 5s and 6s, so the path drifts in and
			// out of step.
			LeanTween.moveLocalX(fg4, 0f, 5f).setEaseInOutQuad().setLoopPingPong();
			LeanTween.moveLocalY(fg4, -1f, 6f).setEaseInOutQuad().setLoopPingPong();
		} else if(i == 4){
			// One full turn every 11s for fg6 and every 23s for fg7, repeated with a linear ease
			// so the spin speed stays even.
			LeanTween.rotateAroundLocal(fg6, new Vector3(0f,0f,1f), -360f, 11f).setEaseLinear().setLoopClamp();
			LeanTween.rotateAroundLocal(fg7, new Vector3(0f,0f,1f), -360f, 23f).setEaseLinear().setLoopClamp();
			LeanTween.alpha(fg6, 0.2f, 5f);
			LeanTween.alpha(fg7, 0.2f, 5f);
		} else if(i == 5){
			gamecontroller.goBeatless();
			LeanTween.cancel(fg5.transform.GetChild(0).gameObject);
			LeanTween.cancel(fg5.transform.GetChild(1).gameObject);
			LeanTween.cancel(fg5.transform.GetChild(2).gameObject);
			// All three children flash to 0.9 in 0.1s. Their fade-outs start at 0.15, 0.25 and
			// 0.35s, after the flash, so they go dark in order 0, 1, 2.
			LeanTween.alpha(fg5.transform.GetChild(0).gameObject, 0.9f, 0.1f);
			LeanTween.alpha(fg5.transform.GetChild(1).gameObject, 0.9f, 0.1f);
			LeanTween.alpha(fg5.transform.GetChild(2).gameObject, 0.9f, 0.1f);
			LeanTween.alpha(fg5.transform.GetChild(0).gameObject, 0f, 0.3f).setDelay(0.15f);
			LeanTween.alpha(fg5.transform.GetChild(1).gameObject, 0f, 0.3f).setDelay(0.25f);
			LeanTween.alpha(fg5.transform.GetChild(2).gameObject, 0f, 0.3f).setDelay(0.35f);
		} else if(i == 6){
			LeanTween.cancel(fg5.transform.GetChild(0).gameObject);
			LeanTween.cancel(fg5.transform.GetChild(1).gameObject);
			LeanTween.cancel(fg5.transform.GetChild(2).gameObject);
			// Same staggered pattern as cue 5, with a lower peak of 0.7, an ease-in fade, and no
			// goBeatless call.
			LeanTween.alpha(fg5.transform.GetChild(0).gameObject, 0.7f, 0.1f);
			LeanTween.alpha(fg5.transform.GetChild(1).gameObject, 0.7f, 0.1f);
			LeanTween.alpha(fg5.transform.GetChild(2).gameObject, 0.7f, 0.1f);
			LeanTween.alpha(fg5.transform.GetChild(0).gameObject, 0f, 0.3f).setEaseInQuart().setDelay(0.15f);
			LeanTween.alpha(fg5.transform.GetChild(1).gameObject, 0f, 0.3f).setEaseInQuart().setDelay(0.25f);
			LeanTween.alpha(fg5.transform.GetChild(2).gameObject, 0f, 0.3f).setEaseInQuart().setDelay(0.35f);
		} else if(i == 8){
			confettimaker.startConfetti();
		}
	}

	/// <summary>
	/// Cues 1 and 2 run one pattern on fg1 and fg2. Each cancels the object, resets its position
	/// and makes it transparent, fades it to 0.75, bobs it on Y, and slides it on X over 8s or 13s
	/// before fading it out.
	/// </summary>
	private void doSGMarchingEffect(int i){
		if(i == 1){
			LeanTween.cancel(fg1);
			fg1.transform.localPosition = new Vector3(1f, -1f, -0.1f);
			// The colour is set straight to transparent white so the fade-in always starts from
			// alpha 0, whatever state the last cue left behind.
			fg1.transform.GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f,0f);
			LeanTween.cancel(fg1);
			LeanTween.alpha(fg1, 0.75f, 2f);
			// The Y bob keeps looping after the X slide's fade-out. Only the cancel at the start
			// of the next cue 1 stops it.
			LeanTween.moveLocalY(fg1, -3f, 2f).setEaseInOutQuad().setLoopPingPong();
			LeanTween.moveLocalX(fg1, -0.9f, 8f).setEaseInOutQuart().setOnComplete(()=>{
				LeanTween.alpha(fg1, 0f, 2f).setEaseInOutQuart();
			});
		} else if(i == 2){
			LeanTween.cancel(fg2);
			fg2.transform.localPosition = new Vector3(-1.35f, -0.6f, -0.15f);
			fg2.transform.GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f,0f);
			LeanTween.cancel(fg2);
			LeanTween.alpha(fg2, 0.75f, 2f);
			LeanTween.moveLocalY(fg2, -2f, 2f).setEaseInOutQuad().setLoopPingPong();
			LeanTween.moveLocalX(fg2, 1.25f, 13f).setEaseInOutQuart().setOnComplete(()=>{
				LeanTween.alpha(fg2, 0f, 2f).setEaseInOutQuart();
			});
		} else if(i == 3){
			// Cue 3 flashes the first two children of fg4 up and down in 0.3s each, with the
			// second one 0.05s behind.
			LeanTween.alpha(fg4.transform.GetChild(0).gameObject, 0.95f, 0.3f).setEaseOutQuad().setOnComplete(()=>{
				LeanTween.alpha(fg4.transform.GetChild(0).gameObject, 0f, 0.3f).setEaseInQuad();
			});
			LeanTween.alpha(fg4.transform.GetChild(1).gameObject, 0.95f, 0.3f).setDelay(0.05f).setEaseOutQuad().setOnComplete(()=>{
				LeanTween.alpha(fg4.transform.GetChild(1).gameObject, 0f, 0.3f).setEaseInQuad();
			});
		} else if(i == 4){
			LeanTween.alpha(fg5.transform.GetChild(0).gameObject, 0.95f, 0.3f).setEaseOutQuad().setOnComplete(()=>{
				LeanTween.alpha(fg5.transform.GetChild(0).gameObject, 0f, 0.3f).setEaseInQuad();
			});
			LeanTween.alpha(fg5.transform.GetChild(1).gameObject, 0.95f, 0.3f).setDelay(0.05f).setEaseOutQuad().setOnComplete(()=>{
				LeanTween.alpha(fg5.transform.GetChild(1).gameObject, 0f, 0.3f).setEaseInQuad();
			});
		} else if(i == 5){
			// Cue 5 fades fg3 and its first child in over 3s, and cue 6 fades both back to 0.
			LeanTween.alpha(fg3, 0.9f, 3f).setEaseOutQuart();
			LeanTween.alpha(fg3.transform.GetChild(0).gameObject, 0.75f, 3f).setEaseOutQuart();
		} else if(i == 6){
			LeanTween.alpha(fg3, 0f, 3f).setEaseOutQuart();
			LeanTween.alpha(fg3.transform.GetChild(0).gameObject, 0f, 3f).setEaseOutQuart();
		} else if(i == 8){
			confettimaker.startConfetti();
		}
	}

	private void doWashingtonPostEffect(int i){
		if(i == 1){
			LeanTween.alpha(fg5, 0.75f, 1.5f).setEaseInOutQuad();
		}
		if(i == 2){
			LeanTween.alpha(fg5, 0f, 1.5f).setEaseInOutQuad();
		}
		if(i == 3){
			// Child 0 reaches 0.8 at 0.1s and starts fading at 0.15s. Child 1 runs from 0.05 to
			// 0.15s and starts fading at 0.2s. So each holds at its peak for 0.05s before a 0.71s
			// fade.
			LeanTween.alpha(fg6.transform.GetChild(0).gameObject, 0.8f, 0.1f);
			LeanTween.alpha(fg6.transform.GetChild(1).gameObject, 0.8f, 0.1f).setDelay(0.05f);
			LeanTween.alpha(fg6.transform.GetChild(0).gameObject, 0f, 0.71f).setDelay(0.15f);
			LeanTween.alpha(fg6.transform.GetChild(1).gameObject, 0f, 0.71f).setDelay(0.2f);
		}
		if(i == 4){
			// Cue 4 repeats the cue 3 pattern on the children of fg7.
			LeanTween.alpha(fg7.transform.GetChild(0).gameObject, 0.8f, 0.1f);
			LeanTween.alpha(fg7.transform.GetChild(1).gameObject, 0.8f, 0.1f).setDelay(0.05f);
			LeanTween.alpha(fg7.transform.GetChild(0).gameObject, 0f, 0.71f).setDelay(0.15f);
			LeanTween.alpha(fg7.transform.GetChild(1).gameObject, 0f, 0.71f).setDelay(0.2f);
		}
		 else if(i == 8){
			confettimaker.startConfetti();
		}
	}

	private void doBumbleBeeEffect(int i){
		if(i == 1){
			//HIP HOP ALL OVER THE PLACE
			LeanTween.rotateLocal(fg4.transform.GetChild(0).gameObject, new Vector3(0f,0f,-9f), 1f).setEaseInOutQuad().setLoopPingPong();
			// The child rocks to -9 degrees every 1s and swings to x -12 every 5s. Both loops run
			// until cancelled.
			LeanTween.moveLocalX(fg4.transform.GetChild(0).gameObject, -12f, 5f).setEaseInOutQuad().setLoopPingPong();
			
			// A chain on fg4 runs to -90 over 0 to 8s, to -40 over 8.01 to 12.01s, and from 12.10s
			// ping-pongs toward -85. The small gaps keep each stage from starting before the one
			// before it ends.
			LeanTween.rotateZ(fg4, -90f, 8f).setEaseInOutQuad();
			LeanTween.rotateZ(fg4, -40f, 4f).setEaseInOutQuad().setDelay(8.010f);
			LeanTween.rotateZ(fg4, -85f, 8f).setEaseInOutQuad().setDelay(12.10f).setLoopPingPong();
		} else if(i == 8){
			confettimaker.startConfetti();
		}
	}

	private void doMountainKingEffect(int i){
		// First Troll
		if(i == 1){
			// Cue 1 raises fg4 to y -9 with an ease-out, and cue 2 drops it to -19.5 with an
			// ease-in.
			LeanTween.moveLocalY(fg4, -9f, 0.3f).setEaseOutQuart();
		} else if(i == 2){
			LeanTween.moveLocalY(fg4, -19.5f, 0.3f).setEaseInQuart();
		} else if(i == 3){
			//2nd Troll
			SpriteRenderer trollsprite = fg4.transform.GetComponent<SpriteRenderer>();
			
			// Ramps the RGB of the sprite from 1 to 0 over 0.6s with alpha held at 1, so the
			// sprite turns black while staying opaque.
			LeanTween.value(1f, 0f, 0.6f).setEaseLinear().setOnUpdate((float val)=>{
				trollsprite.color = new Color(val,val,val,1f);
			});
			// fg2 flashes to full in 0.04s and fades out over 0.7s from 0.09s.
			LeanTween.alpha(fg2, 1f, 0.04f);
			LeanTween.alpha(fg2, 0f, 0.7f).setDelay(0.09f).setEaseInOutQuad();
		} else if(i == 4){
			// One full turn every 15s, looping.
			LeanTween.rotateAroundLocal(fg5, new Vector3(0f,0f,1f), -360f, 15f).setEaseLinear().setLoopClamp();
		} else if(i == 5){
			//3rd Troll
			LeanTween.alpha(fg3, 0.3f, 3f);
			
			// Setting -3 degrees first makes the ping-pong to +3 a symmetric sway of ±3 degrees.
			fg4.transform.localEulerAngles = new Vector3(0f,0f,-3f);
			LeanTween.rotateZ(fg4, 3f, 0.75f).setEaseInOutQuad().setLoopPingPong();
			LeanTween.scaleY(fg4, 1.25f, 1f).setEaseInOutQuart().setLoopPingPong();
		} else if(i == 6 || i == 7){
			//lights
			LeanTween.alpha(fg6.transform.GetChild(i-6).gameObject, 0.7f, 0.05f);
			// i-6 maps cue 6 to child 0 and cue 7 to child 1. Each flashes to 0.7 in 0.05s and
			// fades over 0.9s from 0.09s.
			LeanTween.alpha(fg6.transform.GetChild(i-6).gameObject, 0f, 0.9f).setDelay(0.09f);
		} else if(i == 8){
			confettimaker.startConfetti();
		}
	}

	private void doDannyBoyEffect(int i){
		if(i == 1){
			//moon
			LeanTween.cancel(fg2);
			// After the cancel, forcing alpha to 0 lets the 6s fade-in start from nothing.
			fg2.transform.GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f,0f);
			LeanTween.alpha(fg2, 0.75f, 6f);
			fg2.transform.localPosition = new Vector3(-6.45f, -4.75f, -0.25f);
			// The moon rises to y 0 over 10s, sinks to -1 from 10.10s, and fades out from 25s. The
			// fade ends at 30s, when the linear 30s move across to x 6.45 also ends.
			LeanTween.moveLocalY(fg2, 0f, 10f).setEaseInOutQuad();
			LeanTween.moveLocalY(fg2, -1f, 10f).setDelay(10.10f).setEaseInOutQuad();
			LeanTween.alpha(fg2, 0f, 5f).setDelay(25f);
			LeanTween.moveLocalX(fg2, 6.45f, 30f).setEaseLinear();
		} else if(i == 2){
			//bg lines
			LeanTween.alpha(fg3, 1f, 0.9f);
			// fg3 fades in and turns once every 15s, looping.
			LeanTween.rotateAroundLocal(fg3, new Vector3(0f,0f,1f), 360f, 15f).setLoopClamp().setEaseLinear();
		} else if(i == 3){
			//some rotating lines
			LeanTween.alpha(fg1.transform.GetChild(2).gameObject, 0.25f, 2f);
			// Child 2 of fg1 fades to 0.25 and turns once every 25s.
			LeanTween.rotateAroundLocal(fg1.transform.GetChild(2).gameObject, new Vector3(0f,0f,1f), 360f, 25f).setLoopClamp().setEaseLinear();
		} else if(i == 4){
			//halo
			LeanTween.alpha(fg1.transform.GetChild(1).gameObject, 1f, 5f);
			// Cue 4 brings in children 1 and 5 and fades out fg3 and child 2. The rotations
			// started in cues 2 and 3 are not cancelled, so they keep turning while hidden.
			LeanTween.alpha(fg1.transform.GetChild(5).gameObject, 1f, 5f);
			LeanTween.alpha(fg3, 0f, 2f);
			
			LeanTween.alpha(fg1.transform.GetChild(2).gameObject, 0f, 2f);
			LeanTween.alpha(fg1.transform.GetChild(3).gameObject, 0.5f, 2f);
			// Child 3 fades to half alpha and turns once every 15s.
			LeanTween.rotateAroundLocal(fg1.transform.GetChild(3).gameObject, new Vector3(0f,0f,1f), 360f, 15f).setLoopClamp().setEaseLinear();
			
			LeanTween.alpha(fg4, 0.4f, 2f);
			// fg4 ping-pongs its scale to (10, 50, 1) every 3s while turning once every 30s.
			LeanTween.scale(fg4, new Vector3(10f,50f,1f), 3f).setEaseInOutQuad().setLoopPingPong();
			LeanTween.rotateAroundLocal(fg4, new Vector3(0f,0f,1f), 360f, 30f).setLoopClamp().setEaseLinear();
			
		} else if(i == 8){
			confettimaker.startConfetti();
		}
	}

	private void doStJamesEffect(int i){
		if(i == 1){
			//light song is starting
			LeanTween.value(0f, 1f, 1f).setEaseInOutQuart().setOnUpdate((float val)=>{
				// Cue 1 ramps the weight of animator layer 1 from 0 to 1 over 1s, and cue 2 ramps
				// it back down over 3s.
				bg_animator.SetLayerWeight(1, val);
			});
			// Plays the stjames_face_sing state while the layer weight is still rising.
			bg_animator.Play("stjames_face_sing");
			
			LeanTween.alpha(fg2.transform.GetChild(2).gameObject, 1f, 2f);
			// Children 2 and 3 of fg2 fade to 1 and 0.15 together; cue 2 fades both out, and cue 7
			// fades only child 2.
			LeanTween.alpha(fg2.transform.GetChild(3).gameObject, 0.15f, 2f);
		} else if(i == 2){
			//light song is done
			LeanTween.value(1f, 0f, 3f).setEaseInOutQuart().setOnUpdate((float val)=>{
				bg_animator.SetLayerWeight(1, val);
			});
			LeanTween.alpha(fg2.transform.GetChild(2).gameObject, 0f, 2f);
			LeanTween.alpha(fg2.transform.GetChild(3).gameObject, 0f, 2f);
		} else if(i == 3){
			// Cue 3 replays the face state without changing the layer weight.
			bg_animator.Play("stjames_face_sing");
		} else if(i == 5){
			//hangup flash
			LeanTween.alpha(fg3, 0.9f, 1f).setEaseOutQuart();
			// The fade-out starts at 0.65s, while the 1s fade-in is still running, so the two
			// alpha tweens overlap on fg3.
			LeanTween.alpha(fg3, 0f, 2f).setDelay(0.65f).setEaseInQuart();
		} else if(i == 6){
			//floating mariners
			fg4.transform.localPosition = new Vector3(2f, -7f, -5.3f);
			// Cue 6 resets the position and tilt each time. fg4 fades to 0.35 over 4s, fades out
			// over 10s from 4.1s, and in 15s rises from y -7 to -4 while turning to 20 degrees on
			// z.
			fg4.transform.localEulerAngles = new Vector3(0f, -10f, 0f);
			LeanTween.alpha(fg4, 0.35f, 4f).setEaseInOutQuart();
			LeanTween.alpha(fg4, 0f, 10f).setDelay(4.1f).setEaseInOutQuart();
			LeanTween.moveLocalY(fg4, -4f, 15f).setEaseLinear();
			LeanTween.rotateZ(fg4, 20f, 15f).setEaseLinear();
		} else if(i == 7){
			LeanTween.alpha(fg2.transform.GetChild(2).gameObject, 0f, 10f);
			
		}
         else if(i == 8){
			confettimaker.startConfetti();
		}
	}

	private void doHornpipeEffect(int i){
		if(i == 1){
			//fade to water type
			LeanTween.alpha(fg3, 1f, 2f);
			
			// The renderers are fetched once here, so the per-frame update only sets colours.
			SpriteRenderer boat = fg2.transform.GetComponent<SpriteRenderer>();
			SpriteRenderer wave1 = fg1.transform.GetChild(0).GetComponent<SpriteRenderer>();
			SpriteRenderer wave2 = fg1.transform.GetChild(1).GetComponent<SpriteRenderer>();
			SpriteRenderer wave3 = fg1.transform.GetChild(2).GetComponent<SpriteRenderer>();
			
			// val runs from 1 to 0.2 over 2s. The boat's red is scaled by 1.4 and its green by
			// 1.2, so at 0.2 it ends at (0.28, 0.24, 0.2). The waves keep their 0.3, 0.6 and 1
			// shade ratios. This Color constructor sets alpha to 1, so these sprites are also
			// forced fully opaque.
			LeanTween.value(1f, 0.2f, 2f).setEaseLinear().setOnUpdate((float val)=>{
				boat.color = new Color(val * 1.4f, val * 1.2f, val); //this is done to make it a better night color
				wave1.color = new Color(val * 0.3f, val * 0.3f, val * 0.3f);
				wave2.color = new Color(val * 0.6f, val * 0.6f, val * 0.6f);
				wave3.color = new Color(val, val, val);
			});
		} else if(i == 2){
			LeanTween.alpha(fg3, 0f, 2f);
			
			SpriteRenderer boat = fg2.transform.GetComponent<SpriteRenderer>();
			SpriteRenderer wave1 = fg1.transform.GetChild(0).GetComponent<SpriteRenderer>();
			SpriteRenderer wave2 = fg1.transform.GetChild(1).GetComponent<SpriteRenderer>();
			SpriteRenderer wave3 = fg1.transform.GetChild(2).GetComponent<SpriteRenderer>();
			
			// Cue 2 mirrors cue 1, ramping back from 0.2 to 1 and fading fg3 out.
			LeanTween.value(0.2f, 1f, 2f).setEaseLinear().setOnUpdate((float val)=>{
				boat.color = new Color(val * 1.4f, val * 1.2f, val); //this is done to make it a better day color
				wave1.color = new Color(val * 0.3f, val * 0.3f, val * 0.3f);
				wave2.color = new Color(val * 0.6f, val * 0.6f, val * 0.6f);
				wave3.color = new Color(val, val, val);
			});
		} else if(i == 7){
			//moonlight
			confettimaker.startConfetti();
			// Here confetti fires on cue 7, because this method uses cue 8 for the boat exit.
			LeanTween.alpha(fg4, 0f, 3f);
			
			SpriteRenderer boat = fg2.transform.GetComponent<SpriteRenderer>();
			SpriteRenderer wave1 = fg1.transform.GetChild(0).GetComponent<SpriteRenderer>();
			SpriteRenderer wave2 = fg1.transform.GetChild(1).GetComponent<SpriteRenderer>();
			SpriteRenderer wave3 = fg1.transform.GetChild(2).GetComponent<SpriteRenderer>();
			LeanTween.alpha(fg5, 0.5f, 2f);
			LeanTween.alpha(fg6, 0.5f, 2f);
			// fg5 and fg6 ping-pong to y 11.5 with 15s and 17s periods, so they slowly drift out
			// of step.
			LeanTween.moveLocalY(fg5, 11.5f, 15f).setEaseInOutQuad().setLoopPingPong();
			LeanTween.moveLocalY(fg6, 11.5f, 17f).setEaseInOutQuad().setLoopPingPong();
			
			// Darkens everything to 0.15. The boat is scaled evenly here, without the tint used in
			// cues 1 and 2.
			LeanTween.value(1f, 0.15f, 2f).setEaseLinear().setOnUpdate((float val)=>{
				boat.color = new Color(val, val, val);
				wave1.color = new Color(val * 0.3f, val * 0.3f, val * 0.3f);
				wave2.color = new Color(val * 0.6f, val * 0.6f, val * 0.6f);
				wave3.color = new Color(val, val, val);
			});
		} else if(i == 8){
			//sanic boom
			LeanTween.moveLocalX(fg2, 20f, 10f).setEaseInQuad();
			
			// Cue 8 sends the boat to x 20 over 10s. Over the same 10s, fg7 rises to y 11, scales
			// to unit size and turns to 15 degrees.
			LeanTween.moveLocalY(fg7, 11f, 10f).setEaseLinear();
			LeanTween.scale(fg7, new Vector3(1f,1f,1f), 10f).setEaseLinear();
			LeanTween.rotateZ(fg7, 15f, 10f).setEaseLinear();
		}
	}

	private void doMacDonaldEffect(int i){
		if(i == 1){
			//Starts Farmer with Balls
			LeanTween.alpha(fg1.transform.GetChild(0).gameObject, 1f, 0.25f);
			// Cue 1 fades the two children in at different speeds, and cue 2 fades them out with
			// the speeds swapped.
			LeanTween.alpha(fg1.transform.GetChild(1).gameObject, 1f, 0.50f); 
		} else if(i == 2){
			//Starts Finale
			LeanTween.alpha(fg1.transform.GetChild(0).gameObject, 0f, 0.5f);
			LeanTween.alpha(fg1.transform.GetChild(1).gameObject, 0f, 0.25f);
		} else if(i == 3){
			//Background and circle
			LeanTween.rotateAroundLocal(fg3, new Vector3(0f,0f,1f), 360f, 5f);
			// Cue 3 turns fg3 once over 5s. It is not looped, so it stops after one turn.
			LeanTween.alpha(fg3, 1f, 2f);
		} else if(i == 4){
			//tractor
			LeanTween.alpha(fg5, 0.5f, 1f);
			// fg5 fades to half alpha and ping-pongs on X every 5s and on Y every 11s. This cue
			// also fires the confetti.
			LeanTween.moveLocalX(fg5, 1f, 5f).setEaseInOutQuad().setLoopPingPong();
			LeanTween.moveLocalY(fg5, 3f, 11f).setEaseInOutQuad().setLoopPingPong();
			confettimaker.startConfetti();
		} else if(i > 4){
			// Cues above 4 pick a pair of fg4 children at (i-5)*2, and bballphotoindex chooses
			// between the two on alternate calls. For example, i = 6 selects child 3 when the flag
			// is 0, then child 2 on the next call. fg4 needs at least (i-5)*2+2 children.
			int ballindex = (i - 5) * 2;
			if(bballphotoindex == 0){
				ballindex++;
				bballphotoindex = 1;
			} else {
				bballphotoindex = 0;
			}
			// The ball pops up to y -6 in 0.18s, waits until 0.40s, then drops to -15 by 0.58s.
			LeanTween.moveLocalY(fg4.transform.GetChild(ballindex).gameObject, -6f, 0.18f).setEaseOutQuint();
			LeanTween.moveLocalY(fg4.transform.GetChild(ballindex).gameObject, -15f, 0.18f).setDelay(0.40f).setEaseInQuint();
		}
	}

	private void doGymnopedieEffect(int i){
		if(i == 1){
			// Cue 1 flashes child 0 of fg6 and cue 2 flashes child 0 of fg7. Each reaches 0.75 in
			// 0.08s and fades over 1s from 0.09s.
			LeanTween.alpha(fg6.transform.GetChild(0).gameObject, 0.75f, 0.08f);
			LeanTween.alpha(fg6.transform.GetChild(0).gameObject, 0f, 1f).setDelay(0.09f).setEaseInOutQuad();
		} else if(i == 2){
			LeanTween.alpha(fg7.transform.GetChild(0).gameObject, 0.75f, 0.08f);
			LeanTween.alpha(fg7.transform.GetChild(0).gameObject, 0f, 1f).setDelay(0.09f).setEaseInOutQuad();
		} else if(i == 3){
			// Cue 3 brings fg3 to 0.3 over 5s, and cue 4 later takes it to full over 10s.
			LeanTween.alpha(fg3, 0.3f, 5f);
		} else if(i == 4){
			gamecontroller.goBeatless();
			LeanTween.alpha(fg2, 0f, 0.15f);
			LeanTween.rotateAroundLocal(fg4, new Vector3(0f,0f,1f), 360f, 20f).setEaseLinear().setLoopClamp();
			// fg4 must have at least 25 children, or GetChild fails partway through the loop.
			for(int a = 0;  a < 25;  a++){
				// Scale and alpha durations are drawn at random once per child on each call, so
				// the 25 children pulse out of step.
				LeanTween.scale(fg4.transform.GetChild(a).gameObject, new Vector3(0.85f,0.85f,1f), UnityEngine.Random.Range(0.25f,0.65f)).setEaseInOutQuad().setLoopPingPong();
				LeanTween.alpha(fg4.transform.GetChild(a).gameObject, 0.35f, UnityEngine.Random.Range(0.10f,0.25f)).setLoopPingPong();
			}
			// fg5 turns once every 3s while fading to 0.3.
			LeanTween.rotateAroundLocal(fg5, new Vector3(0f,0f,1f), 360f, 3f).setEaseLinear().setLoopClamp();
			LeanTween.alpha(fg5, 0.3f, 0.15f);
			LeanTween.alpha(fg3, 1f, 10f);
		} else if(i == 8){
			confettimaker.startConfetti();
		}
	}

	/// <summary>
	/// Hides children 1 and 2 of fg1 almost at once and fades child 3 out over 4s. Then child a
	/// fades in from 0.1 + a*4 seconds, that is at 4.1, 8.1 and 12.1s, for 4s each. Child 3's tween
	/// calls this method again when it completes at 16.1s, so the cycle repeats about every 16
	/// seconds until its tweens are cancelled.
	/// </summary>
	private void resetGymnopedieBG(){
		LeanTween.alpha(fg1.transform.GetChild(1).gameObject, 0f, 0.001f);
		LeanTween.alpha(fg1.transform.GetChild(2).gameObject, 0f, 0.001f);
		LeanTween.alpha(fg1.transform.GetChild(3).gameObject, 0f, 4f).setEaseInOutQuart();
		for(int a = 1;  a < 4;  a++){
			if(a == 3){
				LeanTween.alpha(fg1.transform.GetChild(a).gameObject, 1f, 4f).setDelay(0.1f + a * 4).setEaseInOutQuart().setOnComplete(resetGymnopedieBG);
			} else {
				LeanTween.alpha(fg1.transform.GetChild(a).gameObject, 1f, 4f).setDelay(0.1f + a * 4).setEaseInOutQuart();
			}
		}
	}
}
