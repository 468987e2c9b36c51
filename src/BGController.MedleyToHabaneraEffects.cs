/*
 * Turns an integer effect code into a visual change on the foreground objects fg1 to fg8, one
 * method per song, mostly by starting LeanTween alpha, move, scale or rotate tweens. Each method
 * reads and writes the shared bg_vars array as toggle flags and counters, so calling the same code
 * again alternates between an on and an off state or steps through a sequence. Each method gives
 * the bg_vars slots its own meaning, so a slot's value means something different from song to
 * song. Codes a method does not test do nothing, and a few codes call another code of the same
 * method first.
 */
using UnityEngine;

public partial class BGController : MonoBehaviour
{
    /// <summary>
    /// Codes 1, 2 and 7 are handled here. bg_vars[0] counts fireworks steps and bg_vars[1] is the
    /// image-flash toggle.
    /// </summary>
    private void doMedleyEffect(int i)
    {
    	if(i == 1)	// Fireworks
    	{
    		// Each call below 5 adds one and slides fg1 up to step*10.35. Starting from 0, the
    		// positions are 10.35, 20.7, 31.05, 41.4 and 51.75. Step 6 then moves fg1 to 62.1.
    		// Once the counter is 6, neither branch matches and later calls do nothing.
    		if(bg_vars[0] < 5.0f)
    		{
    			bg_vars[0] += 1;
    			// The next child is enabled before the slide so it is already visible as it moves
    			// in. The previous child is only disabled in the completion callback, once the
    			// slide has ended.
    			if(Mathf.FloorToInt(bg_vars[0]) == 2)
    			{
    				fg1.transform.GetChild(1).gameObject.SetActive(true);
    			}
    			else if(Mathf.FloorToInt(bg_vars[0]) == 4)
    			{
    				fg1.transform.GetChild(2).gameObject.SetActive(true);
    			}
    			LeanTween.moveLocalY(fg1, (float)(bg_vars[0])*10.35f, 0.5f).setEaseInOutQuart()
    				.setOnComplete(()=>{
    					// The callback reads bg_vars[0] when the tween ends, not when it was
    					// started. A second call within 0.5 s makes this check see the newer
    					// count.
    					if(Mathf.FloorToInt(bg_vars[0]) == 2)
    					{
    						fg1.transform.GetChild(0).gameObject.SetActive(false);
    					}
    					else if(Mathf.FloorToInt(bg_vars[0]) == 4)
    					{
    						fg1.transform.GetChild(1).gameObject.SetActive(false);
    					}
    				});
    		}
    		else if(bg_vars[0] == 5.0f)
    		{
    			bg_vars[0] += 1;
    			// Step 6 re-enables child 0 and places it at local y -77.7 before the final slide.
    			// Child 2 is hidden only after that slide completes.
    			fg1.transform.GetChild(0).gameObject.SetActive(true);
    			fg1.transform.GetChild(0).localPosition = new Vector3(0.0f, -77.7f, 0.0f);
    			LeanTween.moveLocalY(fg1, (float)(bg_vars[0])*10.35f, 0.5f).setEaseInOutQuart()
    				.setOnComplete(()=>{fg1.transform.GetChild(2).gameObject.SetActive(false);});
    		}
    	}
    	else if(i == 2)	// Image flash
    	{
    		// This toggles on each call. Children j = 0, 1, 2 of fg7 and fg8 fade together, over
    		// 0.1, 0.35 and 0.6 s respectively, so they arrive one after another.
    		if(bg_vars[1] == 0)
    		{
    			bg_vars[1] = 1;
    			for(int j=0; j<3; j+=1)
    			{
    				LeanTween.alpha(fg7.transform.GetChild(j).gameObject, 0.5f, 0.1f+j*0.25f).setEaseOutQuart();
    				LeanTween.alpha(fg8.transform.GetChild(j).gameObject, 0.5f, 0.1f+j*0.25f).setEaseOutQuart();
    			}
    		}
    		else
    		{
    			bg_vars[1] = 0;
    			for(int j=0; j<3; j+=1)
    			{
    				LeanTween.alpha(fg7.transform.GetChild(j).gameObject, 0.0f, 0.1f+j*0.25f).setEaseInOutQuad();
    				LeanTween.alpha(fg8.transform.GetChild(j).gameObject, 0.0f, 0.1f+j*0.25f).setEaseInOutQuad();
    			}
    		}
    	}
    	else if(i == 7)	// Start confetti
    	{
    		// This runs one fireworks step first. It therefore also advances bg_vars[0].
    		doMedleyEffect(1);
    		// gamecontroller is tested through Unity's object truth check before use.
    		// confettimaker is used without a test.
    		if(gamecontroller)
    		{
    			// Set Easy Mode
    			gamecontroller.goBeatless();
    		}
    		confettimaker.startConfetti();
    	}
    }

    /// <summary>
    /// bg_vars[0] is the spotlight sweep counter, bg_vars[1] the stage-light toggle, bg_vars[2] the
    /// spotlights toggle, bg_vars[3] and bg_vars[4] the lightning toggles, and bg_vars[5] the movie
    /// toggle.
    /// </summary>
    private void doToccataEffect(int i)
    {
    	if(i == 1)	// Spotlight sweep
    	{
    		// bg_vars[0] is the index of the next fg2 child to light. The sweep lights children 0
    		// to 4, one per call. After child 4 the counter is 5 and calls do nothing until code 2
    		// resets it.
    		if(bg_vars[0] < 5.0f)
    		{
    			LeanTween.alpha(fg2.transform.GetChild(Mathf.FloorToInt(bg_vars[0])).gameObject, 0.8f, 0.5f).setEaseOutQuart();
    			if(bg_vars[0] <= 4)
    			{
    				bg_vars[0] += 1;
    			}
    		}
    	}
    	else if(i == 2)	// Spotlight switch
    	{
    		// Resetting the counter here lets the next code 1 start again from child 0. Codes 3
    		// and 4 also fade fg2 children 0 to 2, so they act on the same sprites as the sweep.
    		bg_vars[0] = 0;
    		for(int j=0; j<5; j+=1)
    		{
    			LeanTween.alpha(fg2.transform.GetChild(j).gameObject, 0.0f, 0.75f).setEaseInOutQuad();
    		}
    	}
    	else if(i == 3)	// Lightning
    	{
    		if(bg_vars[3] == 0)
    		{
    			bg_vars[3] = 1;
    			LeanTween.alpha(fg2.transform.GetChild(0).gameObject, 0.6f, 0.25f).setEaseInOutQuad();
    		}
    		else
    		{
    			bg_vars[3] = 0;
    			LeanTween.alpha(fg2.transform.GetChild(0).gameObject, 0.0f, 0.75f).setEaseInOutQuad();
    		}
    	}
    	else if(i == 4)	// Lightning 2
    	{
    		if(bg_vars[4] == 0)
    		{
    			bg_vars[4] = 1;
    			LeanTween.alpha(fg2.transform.GetChild(1).gameObject, 0.6f, 0.25f).setEaseInOutQuad();
    			LeanTween.alpha(fg2.transform.GetChild(2).gameObject, 0.6f, 0.25f).setEaseInOutQuad();
    		}
    		else
    		{
    			bg_vars[4] = 0;
    			LeanTween.alpha(fg2.transform.GetChild(1).gameObject, 0.0f, 0.75f).setEaseInOutQuad();
    			LeanTween.alpha(fg2.transform.GetChild(2).gameObject, 0.0f, 0.75f).setEaseInOutQuad();
    		}
    	}
    	else if(i == 5)	// Spotlights
    	{
    		// The alpha is 0.75 when this call turns the spotlights on and stays 0 when it turns
    		// them off. It is applied to the six grandchildren under fg3's child 0.
    		float spot_alpha = 0.0f;
    		if(bg_vars[2] == 0)
    		{
    			bg_vars[2] = 1;
    			spot_alpha = 0.75f;
    		}
    		else
    		{
    			bg_vars[2] = 0;
    		}
    		for(int j=0; j<6; j+=1)
    		{
    			LeanTween.alpha(fg3.transform.GetChild(0).GetChild(j).gameObject, spot_alpha, 0.75f).setEaseInOutQuad();
    		}
    	}
    	else if(i == 6)	// Movie 1
    	{
    		// Cancelling first lets an opening or closing call interrupt the other one mid-way.
    		// The new tween then starts from fg4's current scale and alpha.
    		LeanTween.cancel(fg4);
    		if(bg_vars[5] == 0)
    		{
    			bg_vars[5] = 1;
    			LeanTween.scaleY(fg4, 7.0f, 1.0f).setEaseOutQuart();
    			LeanTween.alpha(fg4, 0.9f, 1.5f).setEaseOutQuart();
    		}
    		else
    		{
    			bg_vars[5] = 0;
    			LeanTween.scaleY(fg4, 0.1f, 1.0f).setEaseInQuart();
    			LeanTween.alpha(fg4, 0.0f, 1.0f).setEaseInQuart();
    		}
    	}
    	else if(i == 7)	// Stage lighting
    	{
    		if(bg_vars[1] == 0)
    		{
    			bg_vars[1] = 1;
    			LeanTween.alpha(fg7, 0.75f, 2.0f).setEaseInOutQuad();
    		}
    		else
    		{
    			bg_vars[1] = 0;
    			LeanTween.alpha(fg7, 0.0f, 2.0f).setEaseInOutQuad();
    		}
    	}
    	else if(i == 8)	// Start confetti
    	{
    		confettimaker.startConfetti();
    	}
    }

    private void doFourSeasonsEffect(int i)
    {
    	if(i == 1)	// Movie flash 1
    	{
    		// The flash rises to 0.5 in 0.1 s and then fades out over 0.75 s, chained through the
    		// completion callback.
    		LeanTween.alpha(fg4, 0.5f, 0.1f).setEaseOutQuart()
    			.setOnComplete(()=>{LeanTween.alpha(fg4, 0.0f, 0.75f).setEaseInQuad();});
    	}
    	else if(i == 2)	// Movie flash 2
    	{
    		LeanTween.cancel(fg6);
    		LeanTween.alpha(fg6, 0.5f, 0.05f).setEaseOutQuart()
    			.setOnComplete(()=>{LeanTween.alpha(fg6, 0.0f, 1.25f).setEaseInQuad();});
    	}
    	else if(i == 3)	// Lasers
    	{
    		for(int j=0; j<5; j+=1)
    		{
    			// thislaser is declared inside the loop, so each callback closes over its own
    			// laser. The delays j*0.05 start the five flashes at 0, 0.05, 0.1, 0.15 and 0.2 s.
    			GameObject thislaser = fg5.transform.GetChild(j).gameObject;
    			LeanTween.cancel(thislaser);
    			LeanTween.alpha(thislaser, 0.25f, 0.05f).setEaseOutQuart().setDelay(j*0.05f)
    				.setOnComplete(()=>{
    					LeanTween.alpha(thislaser, 0.0f, 0.6f).setEaseInQuad();
    					// Setting it to null only clears the variable captured by this closure.
    					// The laser object is unaffected.
    					thislaser = null;
    				});
    		}
    	}
    	else if(i == 4)	// Red lights
    	{
    		LeanTween.cancel(fg7);
    		if(bg_vars[0] == 0)
    		{
    			bg_vars[0] = 1;
    			LeanTween.alpha(fg7, 0.75f, 1.0f).setEaseInOutQuad();
    		}
    		else
    		{
    			bg_vars[0] = 0;
    			LeanTween.alpha(fg7, 0.0f, 1.0f).setEaseInOutQuad();
    		}
    	}
    	else if(i == 5)	// Spotlight effects
    	{
    		// Both cancels stop the endless ping-pong tweens left running by an earlier on-call
    		// before new tweens start.
    		LeanTween.cancel(fg8);
    		LeanTween.cancel(fg8.transform.GetChild(1).gameObject);
    		if(bg_vars[1] == 0)
    		{
    			bg_vars[1] = 1;
    			LeanTween.alpha(fg8.transform.GetChild(0).gameObject, 0.82f, 2.0f).setEaseInOutQuad();
    			fg8.transform.GetChild(1).gameObject.SetActive(true);
    			// The scale is reset to 1 so the scale loop always pulses from the same base,
    			// between 1 and 1.65 over 10 s. The alpha loop pulses toward 0.11 over 6 s.
    			fg8.transform.GetChild(1).localScale = new Vector3(1.0f, 1.0f, 1.0f);
    			LeanTween.alpha(fg8.transform.GetChild(1).gameObject, 0.11f, 6.0f).setEaseInOutQuad().setLoopPingPong();
    			LeanTween.scale(fg8.transform.GetChild(1).gameObject, new Vector3(1.65f, 1.65f, 1.0f), 10.0f).setEaseInOutQuad().setLoopPingPong();
    		}
    		else
    		{
    			bg_vars[1] = 0;
    			LeanTween.alpha(fg8.transform.GetChild(0).gameObject, 0.5f, 2.0f).setEaseInOutQuad();
    			// Child 1 is deactivated only after it has faded, so it stays visible during the 2
    			// s fade.
    			LeanTween.alpha(fg8.transform.GetChild(1).gameObject, 0.0f, 2.0f).setEaseInOutQuad()
    				.setOnComplete(()=>{fg8.transform.GetChild(1).gameObject.SetActive(false);});
    		}
    	}
    	else if(i == 6)	// Movie flash 3
    	{
    		LeanTween.alpha(fg4, 0.35f, 0.01f).setEaseOutQuart()
    			.setOnComplete(()=>{LeanTween.alpha(fg4, 0.0f, 0.25f).setEaseInQuad();});
    	}
    	else if(i == 8)	// Start confetti
    	{
    		confettimaker.startConfetti();
    	}
    }

    private void doKorobeinikiEffect(int i)
    {
    	if(i == 1)	// Redflash 1
    	{
    		// The else-if tests 0 and 1 exactly, so any other value in bg_vars[2] makes this code
    		// do nothing. When on, fg1 dims to 0.5 while fg2 rises to full alpha.
    		if(bg_vars[2] == 0)
    		{
    			bg_vars[2] = 1;
    			LeanTween.alpha(fg1, 0.5f, 1.0f).setEaseInOutQuad();
    			// fg2 must be active before its fade-in is visible. Its deactivation on the way
    			// out waits for the fade callback.
    			fg2.SetActive(true);
    			LeanTween.alpha(fg2, 1.0f, 1.0f).setEaseInOutQuad();
    		}
    		else if(bg_vars[2] == 1)
    		{
    			bg_vars[2] = 0;
    			LeanTween.alpha(fg1, 1.0f, 1.0f).setEaseInOutQuad();
    			LeanTween.alpha(fg2, 0.0f, 1.0f).setEaseInOutQuad()
    				.setOnComplete(()=>{fg2.SetActive(false);});
    		}
    	}
    	else if(i == 2)	// Movie gag
    	{
    		fg5.SetActive(true);
    		// Cancelling and snapping back to x -20 restarts the gag from the left edge if it is
    		// triggered again. It then crosses linearly to x 20 over 15 s and hides itself.
    		LeanTween.cancel(fg5);
    		fg5.transform.localPosition = new Vector3(-20.0f, -2.0f, -0.38f);
    		LeanTween.moveLocal(fg5, new Vector3(20.0f, 4.0f, -0.38f), 15.0f).setEaseLinear()
    			.setOnComplete(()=>{fg5.SetActive(false);});
    	}
    	else if(i == 3)	// Doom flash
    	{
    		if(bg_vars[0] == 0)
    		{
    			bg_vars[0] = 1;
    			fg6.SetActive(true);
    			fg7.SetActive(true);
    			// The four layers use durations from 0.15 to 0.3 s, so they finish in sequence
    			// rather than all at once.
    			LeanTween.alpha(fg6.transform.GetChild(0).gameObject, 0.75f, 0.15f);
    			LeanTween.alpha(fg6.transform.GetChild(1).gameObject, 0.75f, 0.2f);
    			LeanTween.alpha(fg7.transform.GetChild(0).gameObject, 0.7f, 0.25f);
    			LeanTween.alpha(fg7.transform.GetChild(1).gameObject, 0.7f, 0.3f);
    		}
    		else if(bg_vars[0] == 1)
    		{
    			bg_vars[0] = 0;
    			LeanTween.alpha(fg6.transform.GetChild(0).gameObject, 0.0f, 0.15f);
    			LeanTween.alpha(fg6.transform.GetChild(1).gameObject, 0.0f, 0.2f)
    				.setOnComplete(()=>{fg6.SetActive(false);});
    			LeanTween.alpha(fg7.transform.GetChild(0).gameObject, 0.0f, 0.25f);
    			LeanTween.alpha(fg7.transform.GetChild(1).gameObject, 0.0f, 0.3f)
    				.setOnComplete(()=>{fg7.SetActive(false);});
    		}
    	}
    	else if(i == 4)	// Screen flash
    	{
    		if(bg_vars[3] == 0)
    		{
    			bg_vars[3] = 1;
    			fg8.SetActive(true);
    			LeanTween.alpha(fg8.transform.GetChild(0).gameObject, 0.8f, 1.0f).setEaseInOutQuad();
    			LeanTween.alpha(fg8.transform.GetChild(1).gameObject, 0.75f, 2.5f).setEaseInOutQuad();
    		}
    		else if(bg_vars[3] == 1)
    		{
    			bg_vars[3] = 0;
    			LeanTween.alpha(fg8.transform.GetChild(0).gameObject, 0.0f, 0.35f).setEaseInOutQuad();
    			LeanTween.alpha(fg8.transform.GetChild(1).gameObject, 0.0f, 0.25f).setEaseInOutQuad()
    				.setOnComplete(()=>{fg8.SetActive(false);});
    		}
    	}
    	else if(i == 5)	// Tempo change
    	{
    		// This method only writes bg_vars[1]: 0.5 on one call and 15 on the next, following
    		// the toggle in bg_vars[4]. Nothing in this method reads that value.
    		if(bg_vars[4] == 0)
    		{
    			bg_vars[4] = 1;
    			bg_vars[1] = 0.5f;
    		}
    		else
    		{
    			bg_vars[4] = 0;
    			bg_vars[1] = 15.0f;
    		}
    	}
    	else if(i == 7)	// Easy mode
    	{
    		// Unlike the Medley version, gamecontroller is not tested before this call.
    		gamecontroller.goBeatless();
    	}
    	else if(i == 8)	// Start confetti
    	{
    		confettimaker.startConfetti();
    	}
    }

    private void doMaBabyEffect(int i)
    {
    	if(i == 1)	// Spotlight flash
    	{
    		// The index is captured before the toggle below, so the fade-out callback acts on the
    		// same child that flashed. Successive calls alternate between child 0 and child 1,
    		// each jumping to 0.85 in 0.01 s and fading over 0.5 s.
    		int which_spotlight = (int)bg_vars[0];
    		// Code 3's strobe uses these same two children, so this cancel also stops a running
    		// strobe loop on the chosen child.
    		LeanTween.cancel(fg7.transform.GetChild(which_spotlight).gameObject);
    		LeanTween.alpha(fg7.transform.GetChild(which_spotlight).gameObject, 0.85f, 0.01f)
    			.setOnComplete(()=>{LeanTween.alpha(fg7.transform.GetChild(which_spotlight).gameObject, 0.0f, 0.5f).setEaseInQuad();});
    		if(bg_vars[0] == 0)
    		{
    			bg_vars[0] = 1;
    		}
    		else if(bg_vars[0] == 1)
    		{
    			bg_vars[0] = 0;
    		}
    	}
    	else if(i == 2)	// Truck red flash
    	{
    		LeanTween.cancel(fg6);
    		// Each call snaps the truck back to its start and sends it to (13, 4) over 15 s. It is
    		// never deactivated here.
    		fg6.transform.localPosition = new Vector3(-13.25f, -2.39f, -0.6f);
    		LeanTween.moveLocal(fg6, new Vector3(13.0f, 4.0f, -0.6f), 15.0f).setEaseLinear();
    	}
    	else if(i == 3)	// Strobe flash
    	{
    		if(bg_vars[1] == 0)
    		{
    			bg_vars[1] = 1;
    			LeanTween.cancel(fg7.transform.GetChild(0).gameObject);
    			LeanTween.cancel(fg7.transform.GetChild(1).gameObject);
    			// Both loops ping-pong every 0.1 s, and the 0.1 s delay on child 1 puts the two
    			// lights out of phase.
    			LeanTween.alpha(fg7.transform.GetChild(0).gameObject, 0.75f, 0.1f).setEaseLinear().setLoopPingPong();
    			LeanTween.alpha(fg7.transform.GetChild(1).gameObject, 0.75f, 0.1f).setEaseLinear().setDelay(0.1f).setLoopPingPong();
    		}
    		else
    		{
    			bg_vars[1] = 0;
    			LeanTween.cancel(fg7.transform.GetChild(0).gameObject);
    			LeanTween.cancel(fg7.transform.GetChild(1).gameObject);
    			LeanTween.alpha(fg7.transform.GetChild(0).gameObject, 0.0f, 0.1f);
    			LeanTween.alpha(fg7.transform.GetChild(1).gameObject, 0.0f, 0.1f);
    		}
    	}
    	else if(i == 4)	// Vent roll in
    	{
    		if(bg_vars[2] == 0)
    		{
    			bg_vars[2] = 1;
    			fg3.SetActive(true);
    			// The vent starts at y 14.5 and drops to 0 in 0.5 s.
    			fg3.transform.localPosition = new Vector3(0.0f, 14.5f, -0.3f);
    			LeanTween.moveLocalY(fg3, 0.0f, 0.5f).setEaseOutQuad();
    		}
    		else
    		{
    			bg_vars[2] = 0;
    			LeanTween.cancel(fg3);
    			// After the cancel, snapping to y 0 finishes any half-done roll-in, so the exit
    			// always starts from the rest position.
    			fg3.transform.localPosition = new Vector3(0.0f, 0.0f, -0.3f);
    			LeanTween.moveLocalY(fg3, 14.5f, 0.5f).setEaseOutQuad()
    				.setOnComplete(()=>{fg3.SetActive(false);});
    		}
    	}
    	else if(i == 7)	// Easy mode starts
    	{
    		// There is no toggle here, so calling this again only repeats the same fade-ins.
    		fg8.SetActive(true);
    		LeanTween.alpha(fg8.transform.GetChild(0).gameObject, 0.95f, 0.5f).setEaseInOutQuad();
    		LeanTween.alpha(fg8.transform.GetChild(1).gameObject, 0.7f, 1.0f).setEaseInOutQuad();
    	}
    	else if(i == 8)	// Start confetti
    	{
    		confettimaker.startConfetti();
    	}
    }

    private void doSkyzeRemixEffect(int i)
    {
    	if(i == 1)
    	{
    		// This uses the same alternation as Ma Baby code 1, but on fg4's two children, with a
    		// 0.02 s rise and a 0.2 s fade.
    		int which_spotlight = (int)bg_vars[0];
    		LeanTween.cancel(fg4.transform.GetChild(which_spotlight).gameObject);
    		LeanTween.alpha(fg4.transform.GetChild(which_spotlight).gameObject, 1.0f, 0.02f)
    			.setOnComplete(()=>{LeanTween.alpha(fg4.transform.GetChild(which_spotlight).gameObject, 0.0f, 0.2f).setEaseInQuad();});
    		if(bg_vars[0] == 0)
    		{
    			bg_vars[0] = 1;
    		}
    		else if(bg_vars[0] == 1)
    		{
    			bg_vars[0] = 0;
    		}
    	}
    	else if(i == 2)
    	{
    		LeanTween.cancel(fg4.transform.GetChild(0).gameObject);
    		LeanTween.cancel(fg4.transform.GetChild(1).gameObject);
    		// Codes 2 and 3 start and stop an endless alternating strobe on the same two fg4
    		// children, with a 0.1 s offset between them.
    		LeanTween.alpha(fg4.transform.GetChild(0).gameObject, 1.0f, 0.2f).setLoopPingPong();
    		LeanTween.alpha(fg4.transform.GetChild(1).gameObject, 1.0f, 0.2f).setDelay(0.1f).setLoopPingPong();
    	}
    	else if(i == 3)
    	{
    		LeanTween.cancel(fg4.transform.GetChild(0).gameObject);
    		LeanTween.cancel(fg4.transform.GetChild(1).gameObject);
    		LeanTween.alpha(fg4.transform.GetChild(0).gameObject, 0.0f, 0.2f);
    		LeanTween.alpha(fg4.transform.GetChild(1).gameObject, 0.0f, 0.2f);
    	}
    	else if(i == 4)	// Big flash
    	{
    		LeanTween.cancel(fg6);
    		LeanTween.alpha(fg6, 1.0f, 0.05f).setOnComplete(()=>{LeanTween.alpha(fg6, 0.0f, 0.5f).setEaseInQuad();});
    		// Each flash flips the sign of fg6's x scale, between 5.66 and -5.66, so consecutive
    		// flashes appear mirrored.
    		if(bg_vars[1] == 0)
    		{
    			fg6.transform.localScale = new Vector3(5.66f, 5.66f, 1.0f);
    			bg_vars[1] = 1;
    		}
    		else if(bg_vars[1] == 1)
    		{
    			fg6.transform.localScale = new Vector3(-5.66f, 5.66f, 1.0f);
    			bg_vars[1] = 0;
    		}
    	}
    	else if(i == 5)	// Spotlights switch
    	{
    		// Every switch first fires the big flash from code 4.
    		doSkyzeRemixEffect(4);
    		LeanTween.cancel(fg1.transform.GetChild(0).gameObject);
    		LeanTween.cancel(fg2.transform.GetChild(0).gameObject);
    		// Both strips are reset to x -60 and loop-clamp toward -8.82, so they jump back and
    		// rescroll every cycle. When bg_vars[2] is 0 the cycles take 1.0 and 1.5 s, otherwise
    		// 3.0 and 5.0 s.
    		fg1.transform.GetChild(0).localPosition = new Vector3(-60.0f, -3.45f, 0.0f);
    		fg2.transform.GetChild(0).localPosition = new Vector3(-60.0f, 3.45f, 0.0f);
    		if(bg_vars[2] == 0)
    		{
    			for(int j=0; j<4; j+=1)
    			{
    				fg3.transform.GetChild(j).GetComponent<SpriteRenderer>().color = new Color(0.72f, 0.0f, 0.35f, 0.75f);
    			}
    			LeanTween.moveLocalX(fg1.transform.GetChild(0).gameObject, -8.82f, 1.0f).setEaseLinear().setLoopClamp();
    			LeanTween.moveLocalX(fg2.transform.GetChild(0).gameObject, -8.82f, 1.5f).setEaseLinear().setLoopClamp();
    			// bg_sprites is recoloured in one step, with no tween.
    			foreach(SpriteRenderer sprite in bg_sprites)
    			{
    				sprite.color = new Color(0.1f, 0.1f, 0.1f, 1.0f);
    			}
    			fg5.transform.GetComponent<SpriteRenderer>().color = new Color(1.0f, 0.0f, 0.58f, 0.35f);
    			bg_vars[2] = 1;
    		}
    		else
    		{
    			for(int j=0; j<4; j+=1)
    			{
    				fg3.transform.GetChild(j).GetComponent<SpriteRenderer>().color = new Color(0.25f, 0.13f, 0.33f, 0.5f);
    			}
    			LeanTween.moveLocalX(fg1.transform.GetChild(0).gameObject, -8.82f, 3.0f).setEaseLinear().setLoopClamp();
    			LeanTween.moveLocalX(fg2.transform.GetChild(0).gameObject, -8.82f, 5.0f).setEaseLinear().setLoopClamp();
    			foreach(SpriteRenderer sprite in bg_sprites)
    			{
    				sprite.color = new Color(0.184f, 0.026f, 0.27f, 1.0f);
    			}
    			fg5.transform.GetComponent<SpriteRenderer>().color = new Color(0.0f, 1.0f, 0.93f, 0.22f);
    			bg_vars[2] = 0;
    		}
    	}
    	else if(i == 6)	// Green screen effect
    	{
    		// This effect does not touch bg_vars[2]. The next code 5 therefore picks its palette
    		// from whatever value that flag already held.
    		doSkyzeRemixEffect(4);
    		LeanTween.cancel(fg1.transform.GetChild(0).gameObject);
    		LeanTween.cancel(fg2.transform.GetChild(0).gameObject);
    		fg1.transform.GetChild(0).localPosition = new Vector3(-60.0f, -3.45f, 0.0f);
    		fg2.transform.GetChild(0).localPosition = new Vector3(-60.0f, 3.45f, 0.0f);
    		LeanTween.moveLocalX(fg1.transform.GetChild(0).gameObject, -8.82f, 0.85f).setEaseLinear().setLoopClamp();
    		LeanTween.moveLocalX(fg2.transform.GetChild(0).gameObject, -8.82f, 1.2f).setEaseLinear().setLoopClamp();
    		for(int j=0; j<4; j+=1)
    		{
    			fg3.transform.GetChild(j).GetComponent<SpriteRenderer>().color = new Color(0.75f, 1.0f, 0.0f, 0.75f);
    		}
    		// v runs from 0.1 to 1 over 10 s, and each update sets the background sprites to grey
    		// v with alpha 1 - 0.75v. At the start that is grey 0.1 with alpha 0.925. At v = 0.55
    		// it is alpha 0.5875, and at the end white with alpha 0.25.
    		LeanTween.value(0.1f, 1.0f, 10.0f).setEaseInOutQuad().setOnUpdate(
    			(float v)=>{
    				foreach(SpriteRenderer sprite in bg_sprites)
    				{
    					sprite.color = new Color(v, v, v, 1.0f - (v*0.75f));
    				}
    			}
    		);
    		// fg5 is set fully transparent with the green tint first, so its 4 s fade to 0.8
    		// starts from zero.
    		fg5.transform.GetComponent<SpriteRenderer>().color = new Color(0.59f, 1.0f, 0.25f, 0.0f);
    		LeanTween.alpha(fg5, 0.8f, 4.0f);

    		// Both fg4 spotlight sprites are set transparent immediately instead of through a
    		// fade.
    		fg4.transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
    		fg4.transform.GetChild(1).GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
    	}
    	else if(i == 8)	// Start confetti
    	{
    		confettimaker.startConfetti();
    	}
    }

    private void doHabaneraEffect(int i)
    {
    	if(i == 1)	// Flash flames
    	{
    		// bg_vars[1] is set to 1 by code 7, which raises the flash peak from 0.5 to 0.75 here
    		// and the steady level in code 3 from 0.35 to 0.5.
    		float flame_alpha = 0.5f;
    		if(bg_vars[1] == 1)
    		{
    			flame_alpha = 0.75f;
    		}
    		GameObject spot_obj = fg5.transform.GetChild(0).gameObject;
    		// bg_vars[0] cycles 0, 1, 2, 3, 0 and picks fg5 child 0, fg5 child 1, fg6 child 0 and
    		// fg6 child 1 in turn. Any other value keeps the preset fg5 child 0 and leaves the
    		// counter unchanged.
    		if(bg_vars[0] == 0)
    		{
    			spot_obj = fg5.transform.GetChild(0).gameObject;
    			bg_vars[0] = 1;
    		}
    		else if(bg_vars[0] == 1)
    		{
    			spot_obj = fg5.transform.GetChild(1).gameObject;
    			bg_vars[0] = 2;
    		}
    		else if(bg_vars[0] == 2)
    		{
    			spot_obj = fg6.transform.GetChild(0).gameObject;
    			bg_vars[0] = 3;
    		}
    		else if(bg_vars[0] == 3)
    		{
    			spot_obj = fg6.transform.GetChild(1).gameObject;
    			bg_vars[0] = 0;
    		}

    		// The cancel restarts a flame that is still fading from its current alpha instead of
    		// letting two tweens compete.
    		LeanTween.cancel(spot_obj);
    		LeanTween.alpha(spot_obj, flame_alpha, 0.05f).setEaseOutQuart()
    			.setOnComplete(()=>{LeanTween.alpha(spot_obj, 0.0f, 0.65f).setEaseInQuad();spot_obj=null;});

    	}
    	else if(i == 2)	// Flash flames 2
    	{
    		float flame_alpha = 0.5f;
    		if(bg_vars[1] == 1)
    		{
    			flame_alpha = 0.75f;
    		}

    		// All four flames are cancelled and then flash together, each rising in 0.05 s and
    		// fading over 1 s.
    		LeanTween.cancel(fg5.transform.GetChild(0).gameObject);
    		LeanTween.cancel(fg5.transform.GetChild(1).gameObject);
    		LeanTween.cancel(fg6.transform.GetChild(0).gameObject);
    		LeanTween.cancel(fg6.transform.GetChild(1).gameObject);
    		LeanTween.alpha(fg5.transform.GetChild(0).gameObject, flame_alpha, 0.05f).setEaseOutQuart()
    			.setOnComplete(()=>{LeanTween.alpha(fg5.transform.GetChild(0).gameObject, 0.0f, 1.0f).setEaseOutQuad();});
    		LeanTween.alpha(fg5.transform.GetChild(1).gameObject, flame_alpha, 0.05f).setEaseOutQuart()
    			.setOnComplete(()=>{LeanTween.alpha(fg5.transform.GetChild(1).gameObject, 0.0f, 1.0f).setEaseOutQuad();});
    		LeanTween.alpha(fg6.transform.GetChild(0).gameObject, flame_alpha, 0.05f).setEaseOutQuart()
    			.setOnComplete(()=>{LeanTween.alpha(fg6.transform.GetChild(0).gameObject, 0.0f, 1.0f).setEaseOutQuad();});
    		LeanTween.alpha(fg6.transform.GetChild(1).gameObject, flame_alpha, 0.05f).setEaseOutQuart()
    			.setOnComplete(()=>{LeanTween.alpha(fg6.transform.GetChild(1).gameObject, 0.0f, 1.0f).setEaseOutQuad();});
    	}
    	else if(i == 3)	// Set flames
    	{
    		float flame_alpha = 0.35f;
    		if(bg_vars[1] == 1)
    		{
    			flame_alpha = 0.5f;
    		}

    		LeanTween.cancel(fg5.transform.GetChild(0).gameObject);
    		LeanTween.cancel(fg5.transform.GetChild(1).gameObject);
    		LeanTween.cancel(fg6.transform.GetChild(0).gameObject);
    		LeanTween.cancel(fg6.transform.GetChild(1).gameObject);
    		// These tweens have no fade-out, so the flames hold this level until another code
    		// changes it.
    		LeanTween.alpha(fg5.transform.GetChild(0).gameObject, flame_alpha, 2.0f).setEaseOutQuart();
    		LeanTween.alpha(fg5.transform.GetChild(1).gameObject, flame_alpha, 2.0f).setEaseOutQuart();
    		LeanTween.alpha(fg6.transform.GetChild(0).gameObject, flame_alpha, 2.0f).setEaseOutQuart();
    		LeanTween.alpha(fg6.transform.GetChild(1).gameObject, flame_alpha, 2.0f).setEaseOutQuart();
    	}
    	else if(i == 4)	// Extinguish flames
    	{
    		LeanTween.cancel(fg5.transform.GetChild(0).gameObject);
    		LeanTween.cancel(fg5.transform.GetChild(1).gameObject);
    		LeanTween.cancel(fg6.transform.GetChild(0).gameObject);
    		LeanTween.cancel(fg6.transform.GetChild(1).gameObject);
    		LeanTween.alpha(fg5.transform.GetChild(0).gameObject, 0.0f, 0.75f).setEaseOutQuart();
    		LeanTween.alpha(fg5.transform.GetChild(1).gameObject, 0.0f, 0.75f).setEaseOutQuart();
    		LeanTween.alpha(fg6.transform.GetChild(0).gameObject, 0.0f, 0.75f).setEaseOutQuart();
    		LeanTween.alpha(fg6.transform.GetChild(1).gameObject, 0.0f, 0.75f).setEaseOutQuart();
    	}
    	else if(i == 7)	// Easy mode starts
    	{
    		// fg3 fades out while fg4 fades to 0.4 and turns -360 degrees every 25 s, looping
    		// endlessly.
    		LeanTween.cancel(fg3);
    		LeanTween.alpha(fg3, 0.0f, 4.0f);
    		LeanTween.alpha(fg4, 0.4f, 4.0f);
    		LeanTween.rotateAroundLocal(fg4, new Vector3(0f,0f,1f), -360.0f, 25.0f).setEaseLinear().setLoopClamp();
    		// Nothing in this method sets bg_vars[1] back to 0, so the brighter flames remain
    		// after this code.
    		bg_vars[1] = 1;
    	}
    	else if(i == 8)	// Start confetti
    	{
    		confettimaker.startConfetti();
    	}
    }
}
