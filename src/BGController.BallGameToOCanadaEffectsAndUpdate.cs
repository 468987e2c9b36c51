/*
 * Holds the per-song background effects for several tracks and the per-frame background update.
 * Each do…Effect or doMareMove method takes a step number and starts LeanTween tweens on bgplane
 * or the fg objects, or starts confetti; a number with no branch does nothing. Update runs only
 * while gamecontroller exists and is not paused. It drives continuous motion for the williamtell,
 * flightofthebumblebee and korobeiniki songnames using speeds (wtspeed, bg_vars) that grow each
 * frame up to a cap. State shared across calls is bballphotoindex for the basketball photos and
 * the bg_vars slots.
 */
using UnityEngine;
using Rewired;

public partial class BGController : MonoBehaviour
{
	private float tickspeed = 0.2f;
	private bool tickontempo = true;
	private GameObject[] allconfs = new GameObject[100];
	private ConfettiController[] allconfcs = new ConfettiController[100]; 
	public GameObject[] bgobjects = new GameObject[10];
	public Sprite[] bgimages = new Sprite[30];
	public int[] dlc_bg_spotlight_indexes = new int[]{0,1,2,3,5};
	public string songname = "";
	int bgtick = 1;
	/// <summary>
	/// Per-song scratch values: slot 0 is the bumblebee spin rate and slot 1 the korobeiniki cloud
	/// speed, both starting at 0 and growing in Update.
	/// </summary>
	private float[] bg_vars = new float[8];

	/// <summary>
	/// Update reads indexes 0 to 3 for korobeiniki, so at least four objects must be assigned
	/// before that branch runs or it throws IndexOutOfRangeException.
	/// </summary>
	private GameObject[] bg_objects = new GameObject[0];
	private SpriteRenderer[] bg_sprites = new SpriteRenderer[0];

	public struct dlc_track_variables{
		public float track_tempo;
		public int track_bpm;
		public Color note_color_start;
		public Color note_color_end;
	}


	/// <summary>
	/// Step 1 pops bgplane from 1.17 down to 1.019 over 0.1 s. In the same step fg1 flashes and
	/// shrinks to almost nothing, and fg2 is tossed up and falls. Step 2 starts confetti, and step
	/// 3 steps through the basketball photos under fg3.
	/// </summary>
	private void doBallGameEffect(int i){
		if(i == 1){ //scoreboard moves (at level end)
			// Snapping the scale before tweening makes every trigger start from the same size,
			// whatever state a previous call left.
			bgplane.transform.localScale = new Vector3(1.17f,1.17f,1f);
			LeanTween.scale(bgplane,new Vector3(1.019f,1.019f,1f),0.1f).setEaseOutQuint();
			// Cancelling first stops tweens from an earlier trigger fighting the new ones over the
			// same properties.
			LeanTween.cancel(fg1);
			LeanTween.cancel(fg2);
			fg1.transform.localScale = new Vector3(1f,1f,1f);
			LeanTween.alpha(fg1,1,0.02f);
			LeanTween.scale(fg1,new Vector3(0.01f,0.01f,0.01f),0.2f).setEaseInQuint();
			// The 0.20 s delay equals the shrink duration, so fg1 fades only once it is fully
			// shrunk.
			LeanTween.alpha(fg1,0,0.10f).setDelay(0.20f);
			fg2.transform.localPosition = new Vector3(0,0,-0.21f);
			fg2.transform.localScale = new Vector3(0.05f,0.05f,1f);
			LeanTween.moveLocalY(fg2,4.5f,0.30f).setEaseOutQuad();
			// With int arguments Random.Range excludes the maximum, so the spin is a whole number
			// of degrees from -720 to 719.
			LeanTween.rotateAroundLocal(fg2,new Vector3(0,0,1f),Random.Range(-720,720),0.6f);
			LeanTween.moveLocalX(fg2,Random.Range(-3,3),0.6f).setEaseOutQuad();
			// The fall starts at 0.30 s, when the rise ends, so up plus down take 0.6 s and match
			// the spin, drift and scale tweens.
			LeanTween.moveLocalY(fg2,-8,0.30f).setDelay(0.30f).setEaseInQuad();
			LeanTween.scale(fg2,new Vector3(1f,1f,1f),0.6f).setEaseInQuad();
		}
		if(i == 2){
			confettimaker.startConfetti();
		}
		if(i == 3){ //baskgt
			// Calls with index 0 to 8 fade in child 0 to 8 and advance the index. The tenth call
			// (index 9) fades all children out and resets to 0, so fg3 needs at least nine
			// children.
			if(bballphotoindex <= 8){
				GameObject c = fg3.transform.GetChild(bballphotoindex).gameObject;
				float al = 1;
				if(bballphotoindex == 0){
					al = 0.625f;
					// Child 0 is tinted brown and made fully transparent, then faded only to 0.625
					// instead of 1.
					c.GetComponent<SpriteRenderer>().color = new Color(0.41f,0.35f,0.30f,0);
				}
				LeanTween.alpha(c,al,0.5f).setEaseInOutQuint();
				bballphotoindex += 1;
			} else if(bballphotoindex > 8){
				float innerdelay = 0;
				foreach(Transform c in fg3.transform){
					// Each child starts 0.10 s after the previous one, so child n begins fading at
					// n × 0.10 s.
					LeanTween.alpha(c.gameObject,0,1.25f).setDelay(innerdelay).setEaseInOutQuint();
					innerdelay += 0.10f;
				}
				bballphotoindex = 0;

			}

		}

	}

	/// <summary>
	/// Steps 1–4 slide fg1–fg4 to y −4.5 and steps 5–8 slide fg5–fg8 to y +4.5, each in 0.15 s.
	/// Step 9 pushes all eight out to ±8 and resets their angles. Steps 10 and 11 tilt them, step
	/// 12 brings them back to ±4.5 and step 13 starts confetti.
	/// </summary>
	private void doMareMove(int i){
		if(i == 1){
			LeanTween.moveLocalY(fg1,-4.5f,0.15f).setEaseInOutQuart();
		}
		if(i == 2){
			LeanTween.moveLocalY(fg2,-4.5f,0.15f).setEaseInOutQuart();
		}
		if(i == 3){
			LeanTween.moveLocalY(fg3,-4.5f,0.15f).setEaseInOutQuart();
		}
		if(i == 4){
			LeanTween.moveLocalY(fg4,-4.5f,0.15f).setEaseInOutQuart();
		}
		if(i == 5){
			LeanTween.moveLocalY(fg5,4.5f,0.15f).setEaseInOutQuart();
		}
		if(i == 6){
			LeanTween.moveLocalY(fg6,4.5f,0.15f).setEaseInOutQuart();
		}
		if(i == 7){
			LeanTween.moveLocalY(fg7,4.5f,0.15f).setEaseInOutQuart();
		}
		if(i == 8){
			LeanTween.moveLocalY(fg8,4.5f,0.15f).setEaseInOutQuart();
		}
		if(i == 9){
			LeanTween.moveLocalY(fg1,-8f,0.15f).setEaseInOutQuart();
			LeanTween.moveLocalY(fg2,-8f,0.15f).setEaseInOutQuart();
			LeanTween.moveLocalY(fg3,-8f,0.15f).setEaseInOutQuart();
			LeanTween.moveLocalY(fg4,-8f,0.15f).setEaseInOutQuart();
			LeanTween.moveLocalY(fg5,8f,0.15f).setEaseInOutQuart();
			LeanTween.moveLocalY(fg6,8f,0.15f).setEaseInOutQuart();
			LeanTween.moveLocalY(fg7,8f,0.15f).setEaseInOutQuart();
			LeanTween.moveLocalY(fg8,8f,0.15f).setEaseInOutQuart();
			LeanTween.rotateZ(fg1,0f,0.15f).setEaseInOutQuart();
			LeanTween.rotateZ(fg2,0f,0.15f).setEaseInOutQuart();
			LeanTween.rotateZ(fg3,0f,0.15f).setEaseInOutQuart();
			LeanTween.rotateZ(fg4,0f,0.15f).setEaseInOutQuart();
			// fg5–fg8 sit at 180°, so the tilts of 190° and 170° in steps 10 and 11 mirror the
			// ±10° given to fg1–fg4.
			LeanTween.rotateZ(fg5,180f,0.15f).setEaseInOutQuart();
			LeanTween.rotateZ(fg6,180f,0.15f).setEaseInOutQuart();
			LeanTween.rotateZ(fg7,180f,0.15f).setEaseInOutQuart();
			LeanTween.rotateZ(fg8,180f,0.15f).setEaseInOutQuart();
		}
		if(i == 10){
			LeanTween.rotateZ(fg1,10f,0.15f).setEaseInOutQuart();
			LeanTween.rotateZ(fg2,10f,0.15f).setEaseInOutQuart();
			LeanTween.rotateZ(fg3,10f,0.15f).setEaseInOutQuart();
			LeanTween.rotateZ(fg4,10f,0.15f).setEaseInOutQuart();
			LeanTween.rotateZ(fg5,190f,0.15f).setEaseInOutQuart();
			LeanTween.rotateZ(fg6,190f,0.15f).setEaseInOutQuart();
			LeanTween.rotateZ(fg7,190f,0.15f).setEaseInOutQuart();
			LeanTween.rotateZ(fg8,190f,0.15f).setEaseInOutQuart();
		}
		if(i == 11){
			LeanTween.rotateZ(fg1,-10f,0.15f).setEaseInOutQuart();
			LeanTween.rotateZ(fg2,-10f,0.15f).setEaseInOutQuart();
			LeanTween.rotateZ(fg3,-10f,0.15f).setEaseInOutQuart();
			LeanTween.rotateZ(fg4,-10f,0.15f).setEaseInOutQuart();
			LeanTween.rotateZ(fg5,170f,0.15f).setEaseInOutQuart();
			LeanTween.rotateZ(fg6,170f,0.15f).setEaseInOutQuart();
			LeanTween.rotateZ(fg7,170f,0.15f).setEaseInOutQuart();
			LeanTween.rotateZ(fg8,170f,0.15f).setEaseInOutQuart();
		}
		if(i == 12){
			LeanTween.moveLocalY(fg1,-4.5f,0.15f).setEaseInOutQuart();
			LeanTween.moveLocalY(fg2,-4.5f,0.15f).setEaseInOutQuart();
			LeanTween.moveLocalY(fg3,-4.5f,0.15f).setEaseInOutQuart();
			LeanTween.moveLocalY(fg4,-4.5f,0.15f).setEaseInOutQuart();
			LeanTween.moveLocalY(fg5,4.5f,0.15f).setEaseInOutQuart();
			LeanTween.moveLocalY(fg6,4.5f,0.15f).setEaseInOutQuart();
			LeanTween.moveLocalY(fg7,4.5f,0.15f).setEaseInOutQuart();
			LeanTween.moveLocalY(fg8,4.5f,0.15f).setEaseInOutQuart();
		}
		if(i == 13){
			confettimaker.startConfetti();
		}
	}

	private void doTundraEffect(int i){
		if(i == 1){
			LeanTween.alpha(fg1,0.50f,2);
			LeanTween.alpha(fg2,0.50f,2);
			// Each ping-pongs for 12 s in the opposite direction to the other, so the two layers
			// drift apart and back.
			LeanTween.moveLocalY(fg1,-4,12).setEaseInOutQuad().setLoopPingPong();
			LeanTween.moveLocalY(fg2,4,12).setEaseInOutQuad().setLoopPingPong();
		}
		if(i == 2){
			LeanTween.alpha(fg3.gameObject.transform.GetChild(0).gameObject,0.80f,2);
			LeanTween.alpha(fg3.gameObject.transform.GetChild(1).gameObject,0.80f,2);
			// The duration works out to 4 s. setLoopClamp restarts from the starting x on every
			// loop, giving a repeating scroll to x −20.
			LeanTween.moveLocalX(fg3,-20,(20.0f/5.0f)).setEaseLinear().setLoopClamp();
		}
		if(i == 3){
			LeanTween.alpha(fg4.gameObject.transform.GetChild(0).gameObject,0.50f,1);
			LeanTween.alpha(fg4.gameObject.transform.GetChild(1).gameObject,0.50f,1);
			LeanTween.moveLocalX(fg4.gameObject.transform.GetChild(0).gameObject,0,5).setEaseInOutQuad().setLoopPingPong();
			// The Y loops start 2.5 s late, half the 5 s X period, so the two children trace
			// offset paths instead of moving diagonally.
			LeanTween.moveLocalY(fg4.gameObject.transform.GetChild(0).gameObject,1.5f,5).setDelay(2.5f).setEaseInOutQuad().setLoopPingPong();
			LeanTween.moveLocalX(fg4.gameObject.transform.GetChild(1).gameObject,-1.25f,5).setEaseInOutQuad().setLoopPingPong();
			LeanTween.moveLocalY(fg4.gameObject.transform.GetChild(1).gameObject,-1.1f,5).setDelay(2.5f).setEaseInOutQuad().setLoopPingPong();
		}
		if(i == 4){
			Vector3 l = fg5.transform.localPosition;
			// Setting x to −18 first makes every trigger sweep the full −18 to 18 range in 2 s,
			// regardless of where fg5 was left.
			l.x = -18;
			fg5.transform.localPosition = l;
			LeanTween.moveLocalX(fg5.gameObject,18,2).setEaseOutQuint();
		}
		if(i == 5){
			fg6.SetActive(true);
			LeanTween.rotateZ(fg6,-45,11).setEaseInOutQuad();
			LeanTween.moveLocal(fg6,new Vector3(9,6,-0.15f),11).setEaseLinear();
		}
	}

	private void doGladiatorEffect(int i){ //0:0 00.0t
		if(i == 1){
			// bgplane turns once every 30 s while fg1 counter-turns half a turn every 4 s, both
			// looping.
			LeanTween.rotateAroundLocal(bgplane,new Vector3(0,0,360),360,30).setLoopClamp();
			LeanTween.rotateAroundLocal(fg1,new Vector3(0,0,-180),-180,4).setLoopClamp();
			LeanTween.moveLocalY(fg2,-2.85f,0.35f).setLoopPingPong().setEaseInOutQuart();
		}
		if(i == 2){ //0:22 36.5t
			LeanTween.moveLocalX(fg3,-11,20).setEaseLinear();
			LeanTween.moveLocalY(fg3,1.95f,0.15f).setEaseOutQuart().setLoopPingPong();
		}
		if(i == 3){ //0:30 49.3t
			LeanTween.moveLocalX(fg4,14,25).setEaseLinear();
			LeanTween.rotateZ(fg4,-4f,0.5f).setEaseInOutQuart().setLoopPingPong();
			LeanTween.moveLocalY(fg4,-0.95f,0.25f).setEaseOutQuart().setLoopPingPong();
		}
		if(i == 4){
			confettimaker.startConfetti();
		}
	}

	private void doAnthemEffect(int effectind){
		if(effectind == 1){ //2:39 159.0f
			//sol pre.
			LeanTween.cancel(fg1);
			// fg1 is reset to scale 1.75 and flashed to full alpha in 0.05 s. It then fades over 1
			// s from 0.065 s while growing to 2.2 over 1.5 s.
			fg1.transform.localScale = new Vector3(1.75f,1.75f,1);
			LeanTween.alpha(fg1,1,0.05f);
			LeanTween.alpha(fg1,0,1).setDelay(0.065f);
			LeanTween.scale(fg1,new Vector3(2.2f,2.2f,1),1.5f).setEaseOutQuint();
		}
		if(effectind == 2){
			fg2.SetActive(true);
			// Only the first seven children are faded to 0.3 over 3 s, so fg2 must have at least
			// seven.
			for (int i = 0; i < 7; i++) {
				GameObject tmpcc = fg2.transform.GetChild(i).gameObject;
				LeanTween.alpha(tmpcc,0.3f,3);
			}
		}
		if(effectind == 3){
			confettimaker.startConfetti();
		}
		if(effectind == 4){
			LeanTween.alpha(fg3,1,4);
		}
		if(effectind == 5){
			// fg4 is shrunk to a near-zero scale before activation so it appears as a dot and
			// grows to 1.65 over 8 s.
			fg4.transform.localScale = new Vector3(0.0001f,0.0001f,1);
			fg4.SetActive(true);
			LeanTween.scale(fg4,new Vector3(1.65f,1.65f,1),8).setEaseInOutQuart();
		}
	}

	private void doSprachEffect(int effectind){
		if(effectind == 1){
			LeanTween.alpha(fg1,0.85f,0.4f).setEaseInOutQuart();
		}
		if(effectind == 2){
			LeanTween.alpha(fg2,0.85f,0.4f).setEaseInOutQuart();
		}
		if(effectind == 3){
			LeanTween.alpha(fg3,0.75f,0.4f).setEaseInOutQuart();
		}
		if(effectind == 4){
			// fg4 starts as a thin strip at 0.05 height and opens vertically to 2 over 10 s while
			// fading in.
			fg4.transform.localScale = new Vector3(2,0.05f,1);
			LeanTween.scaleY(fg4,2,10).setEaseInOutQuad();
			LeanTween.alpha(fg4,0.75f,10);
		}
		if(effectind == 5){
			LeanTween.alpha(fg1,0,0.75f).setEaseInQuad();
			LeanTween.alpha(fg2,0,0.75f).setEaseInQuad();
			LeanTween.alpha(fg3,0,0.75f).setEaseInQuad();
			LeanTween.alpha(fg4,0,0.75f).setEaseInQuad();
		}
	}

	private void doEntertainerEffect(int effectind){
		if(effectind == 1){
			// The 0.05 s move places fg2 at y −5.23 before the delayed 20 s rise to 5.2 and fade
			// to 0.65 begin.
			LeanTween.moveLocalY(fg2,-5.23f,0.05f);
			LeanTween.moveLocalY(fg2,5.2f,20).setDelay(0.05f).setEaseInOutQuart();
			LeanTween.alpha(fg2,0.65f,1).setDelay(0.05f);
		}
		if(effectind == 2){
			LeanTween.alpha(fg2,0,2).setEaseInOutQuart();
		}
		if(effectind == 3){ //this is the “big” star animation
			LeanTween.alpha(fg1,1,4).setEaseInOutQuart();
		}
		if(effectind == 4){
			confettimaker.startConfetti();
		}
	}

	private void doOCanadaEffect(int effectind){
		if(effectind == 1){ //3:23 203f
			// Steps 1–3 each fade one layer (fg3, fg4, fg5) fully in over 1 s, and step 4 starts
			// confetti.
			LeanTween.alpha(fg3,1,1).setEaseInOutQuart();
		}
		if(effectind == 2){//3:28 210f
			LeanTween.alpha(fg4,1,1).setEaseInOutQuart();
		}
		if(effectind == 3){//3:32 216f
			LeanTween.alpha(fg5,1,1).setEaseInOutQuart();
		}
		if(effectind == 4){
			confettimaker.startConfetti();
		}
	}

	// Update is called once per frame
	void Update()
	{
		// Nothing here runs without a gamecontroller or while it is paused, so wtspeed and bg_vars
		// also stop growing during a pause.
		if(gamecontroller != null){
			if(!gamecontroller.paused){
				if(songname == "williamtell" && !GlobalVariables.localsettings.acc_disablesongbgs){
					if(bgplane && fg1){
						// bgplane scrolls left by wtspeed units per second with y pinned to 0 and
						// z to 11.
						bgplane.transform.localPosition = new Vector3(bgplane.transform.localPosition.x - (wtspeed * Time.deltaTime),0,11);
						// Past −12.64 it jumps back to 0, so the scroll repeats as a loop.
						if(bgplane.transform.localPosition.x < -12.64f){ //cabin is -12.46 to -12.88.  wheel is -11.83 - -13.12
							bgplane.transform.localPosition = new Vector3(0,0,11);
						}
						// fg1 spins at seven times the scroll speed in degrees per second.
						fg1.transform.localEulerAngles = new Vector3(0,0,fg1.transform.localEulerAngles.z + ((wtspeed*7) * Time.deltaTime));
						// The speed rises by 0.1 per second of unpaused play, so it gains 10 every
						// 100 s until clamped at 50.
						wtspeed += 0.1f * Time.deltaTime;
						if(wtspeed > 50){wtspeed = 50;}
					}
				}
				// Unlike the other two songs, this branch ignores acc_disablesongbgs. Only fg1 is
				// checked although fg2 and fg3 are also used.
				if(songname == "flightofthebumblebee"){
					if(fg1){
						// The three layers spin at 1, 1.5 and 3 times bg_vars[0]. Growing at 0.17
						// per second from 0, the rate reaches the 50 cap after about 294 s.
						fg1.transform.localEulerAngles = new Vector3(0,0,fg1.transform.localEulerAngles.z + (bg_vars[0] * Time.deltaTime));
						fg2.transform.localEulerAngles = new Vector3(0,0,fg2.transform.localEulerAngles.z + ((bg_vars[0]*1.5f) * Time.deltaTime));
						fg3.transform.localEulerAngles = new Vector3(0,0,fg3.transform.localEulerAngles.z + ((bg_vars[0]*3) * Time.deltaTime));
						bg_vars[0] += 0.17f * Time.deltaTime;
						if(bg_vars[0] > 50){bg_vars[0] = 50;}
					}
				} else if(songname == "korobeiniki" && !GlobalVariables.localsettings.acc_reduceflashing && !GlobalVariables.localsettings.acc_disablesongbgs){
					//bg_objects[] <— moving clouds.
					if(fg3){
						//increase speed over time
						if(bg_vars[1] < 20){
							// The check comes before the add, so the speed can end slightly above
							// 20. From 0 it takes about 500 s to get there.
							bg_vars[1] += 0.04f * Time.deltaTime;
						}
						// The four clouds move right at 1, 1.25, 1.75 and 2.25 times the speed.
						// Each bobs on a sine of its own x around heights 2.5, −1, −2 and −3. On
						// wrap they return to −15, −12.5, −15 and −18.5; the z of 0 set on wrap is
						// replaced by each cloud's own z on the next frame.
						bg_objects[0].transform.localPosition = new Vector3(bg_objects[0].transform.localPosition.x + (bg_vars[1]*1f) * Time.deltaTime,2.5f + Mathf.Sin(bg_objects[0].transform.localPosition.x * 0.75f),0);
						if(bg_objects[0].transform.localPosition.x > 15){
							bg_objects[0].transform.localPosition = new Vector3(-15,2.5f,0);
						}
						bg_objects[1].transform.localPosition = new Vector3(bg_objects[1].transform.localPosition.x + (bg_vars[1]*1.25f) * Time.deltaTime,-1f + Mathf.Sin(bg_objects[1].transform.localPosition.x * 0.75f),-0.015f);
						if(bg_objects[1].transform.localPosition.x > 12.5f){
							bg_objects[1].transform.localPosition = new Vector3(-12.5f,-1f,0);
						}
						bg_objects[2].transform.localPosition = new Vector3(bg_objects[2].transform.localPosition.x + (bg_vars[1]*1.75f) * Time.deltaTime,-2f + Mathf.Sin(bg_objects[2].transform.localPosition.x * 0.75f),-0.03f);
						if(bg_objects[2].transform.localPosition.x > 15f){
							bg_objects[2].transform.localPosition = new Vector3(-15,-2f,0);
						}
						bg_objects[3].transform.localPosition = new Vector3(bg_objects[3].transform.localPosition.x + (bg_vars[1]*2.25f) * Time.deltaTime,-3f + Mathf.Sin(bg_objects[3].transform.localPosition.x * 0.75f),-0.06f);
						if(bg_objects[3].transform.localPosition.x > 18.5f){
							bg_objects[3].transform.localPosition = new Vector3(-18.5f,-3,0);
						}
					}
				}
				// The backslash toggle only works once fully loaded, outside animation testing and
				// while unpaused.
				if(fullyloaded && !testing_animations && Input.GetKeyDown(KeyCode.Backslash)){
					toggleFreeplayBG();
				}
			}
		}
	}


}
