/*
 * Runs the per-song background cues: each do…Effect method takes a cue number and starts LeanTween
 * tweens on the shared objects fg1 to fg8, bgplane and img1fade, or starts confetti through
 * confettimaker. A cue number with no branch does nothing. Many branches cancel an object's tweens
 * and reset its transform before tweening, so a cue fired again mid-animation restarts from a
 * known state instead of stacking on old tweens. doBGEffect starts a looping drift on bgplane,
 * chosen by name. tickbg and manualTick alternate img1fade's alpha and flip bgtick between 1 and
 * 2.
 */
using UnityEngine;



public partial class BGController : MonoBehaviour
{

    /// <summary>
    /// Cues 1 to 4 each start an independent tween set, and they may overlap in time because only
    /// cues 1 and 3 cancel anything.
    /// </summary>
    private void doStarsStripesEffect(int i)
    {
        if (i == 1)
        {
            // Cancelling first keeps a retrigger from leaving two moveLocalX tweens fighting over
            // fg1's x, and it restarts the bob from the reset position.
            LeanTween.cancel(fg1);
            fg1.transform.localPosition = new Vector3(19, 5.2f, -0.2f);
            // The bob, tilt and traverse act on different channels, so they combine. y swings
            // between 5.2 and 4.4 every 0.45 s while x crosses from 19 to -19 over 25 s, about
            // 1.52 units per second.
            LeanTween.moveLocalY(fg1, 4.4f, 0.45f).setEaseInBack().setLoopPingPong();
            LeanTween.rotateZ(fg1, 2.5f, 0.45f).setEaseInBack().setLoopPingPong();
            LeanTween.moveLocalX(fg1, -19f, 25f).setEaseLinear();
        }
        else if (i == 2)
        {
            // Nothing is cancelled or reset here, so a second trigger continues the fade toward
            // 0.65 from whatever alpha was reached.
            LeanTween.alpha(fg2, 0.65f, 15f).setEaseInOutQuart();
        }
        else if (i == 3)
        {
            LeanTween.cancel(fg3);
            // Resetting the scale makes every flash grow from 1.75 to 2 on x and y, however far a
            // previous flash had got.
            fg3.transform.localScale = new Vector3(1.75f, 1.75f, 1.75f);

            LeanTween.alpha(fg3, 1f, 0.1f).setEaseInOutQuart();
            // The fade-out starts at 0.13 s, after the 0.1 s rise has ended, so the two alpha
            // tweens never run at the same time.
            LeanTween.alpha(fg3, 0f, 1f).setDelay(0.13f).setEaseInQuad();
            LeanTween.scale(fg3, new Vector3(2f, 2f, 1f), 1f).setEaseOutQuart();
        }
        else if (i == 4)
        {
            confettimaker.startConfetti();
        }
    }

    /// <summary>
    /// Cue 1 lifts fg1 to y=10 over 7.5 s without cancelling, so firing it again adds a second
    /// tween on the same axis.
    /// </summary>
    private void doWilliamTellEffect(int i)
    {
        if (i == 1)
            LeanTween.moveLocalY(fg1, 10f, 7.5f).setEaseInOutQuart();
        else if (i == 2)
        {
            // Fades the first three children of fg2 rather than fg2 itself, so fg2 needs at least
            // three children.
            LeanTween.alpha(fg2.gameObject.transform.GetChild(0).gameObject, 0.4f, 15f);
            LeanTween.alpha(fg2.gameObject.transform.GetChild(1).gameObject, 0.4f, 15f);
            LeanTween.alpha(fg2.gameObject.transform.GetChild(2).gameObject, 0.4f, 15f);

            LeanTween.moveLocalY(fg2, -1f, 4f).setEaseInOutQuad().setLoopPingPong();
            // setLoopClamp jumps back to the starting x after each 0.45 s run and repeats, giving
            // a constant scroll. The y tween, by contrast, sways to -1 and back on 4 s legs.
            LeanTween.moveLocalX(fg2, -3.88f, 0.45f).setEaseLinear().setLoopClamp();
        }
        else if (i == 3)
            confettimaker.startConfetti();
    }

    /// <summary>
    /// Completion callback for Skabird cue 1's fade-out. Disabling the renderer once alpha reaches
    /// 0 makes enabled == false the signal that the next cue 1 should fade in.
    /// </summary>
    private void undoBlue()
    {
        bgplane.transform.GetChild(1).GetComponent<SpriteRenderer>().enabled = false;
    }

    /// <summary>
    /// Cues 2 and 4 drop fg1's first three children to y=-3 and y=-7.5 in 0.3 s each, staggered 0.1
    /// s apart. Cue 7 has no branch.
    /// </summary>
    private void doSkabirdEffect(int i)
    {
        if (i == 1)
        {
            // Cue 1 toggles bgplane's child at index 1: if its renderer is hidden, it enables it
            // and fades it to full alpha in 0.5 s; if it is shown, it fades it out over 1 s and
            // then undoBlue disables it.
            SpriteRenderer s = bgplane.transform.GetChild(1).GetComponent<SpriteRenderer>();
            if (s.enabled == false)
            {
                s.enabled = true;
                LeanTween.alpha(bgplane.transform.GetChild(1).gameObject, 1f, 0.5f).setEaseInOutQuart();
            }
            else
                LeanTween.alpha(bgplane.transform.GetChild(1).gameObject, 0f, 1f).setEaseInOutQuart().setOnComplete(undoBlue);
        }
        else if (i == 2)
            for (int x = 0; x < 3; x++)
                LeanTween.moveLocalY(fg1.transform.GetChild(x).gameObject, -3f, 0.3f).setEaseInOutQuart().setDelay(x * 0.1f);
        else if (i == 3)
            for (int x = 0; x < 3; x++)
            {
                // Cancelling each child also stops a cue 2 or 4 drop still in progress on it. Each
                // child snaps to x-scale 1.2 and a -10° tilt, then eases back, with starts
                // staggered at 0, 0.07 and 0.14 s.
                LeanTween.cancel(fg1.transform.GetChild(x).gameObject);
                fg1.transform.GetChild(x).gameObject.transform.localScale = new Vector3(1.2f, 1f, 1f);
                fg1.transform.GetChild(x).gameObject.transform.localEulerAngles = new Vector3(0f, 0f, -10f);
                LeanTween.scaleX(fg1.transform.GetChild(x).gameObject, 1f, 0.2f).setEaseInOutQuart().setDelay(x * 0.07f);
                LeanTween.rotateZ(fg1.transform.GetChild(x).gameObject, 0f, 0.5f).setEaseInOutQuart().setDelay(x * 0.07f);
            }
        else if (i == 4)
            for (int x = 0; x < 3; x++)
                LeanTween.moveLocalY(fg1.transform.GetChild(x).gameObject, -7.5f, 0.3f).setEaseInOutQuart().setDelay(x * 0.1f);
        else if (i == 5)
        {
            // Flash on fg3: it resets to 3.5×2.15 and grows to 4.5×3.15 over 1 s. Alpha rises to
            // 0.5 in 0.1 s, then fades to 0 over 0.5 s starting at 0.12 s.
            LeanTween.cancel(fg3);
            fg3.transform.localScale = new Vector3(3.5f, 2.15f, 1f);
            LeanTween.scale(fg3, new Vector3(4.5f, 3.15f, 1f), 1f);
            LeanTween.alpha(fg3, 0.5f, 0.1f).setEaseLinear();
            LeanTween.alpha(fg3, 0f, 0.5f).setDelay(0.12f).setEaseLinear();

            for (int x = 0; x < 3; x++)
            {
                LeanTween.cancel(fg1.transform.GetChild(x).gameObject);
                fg1.transform.GetChild(x).gameObject.transform.localScale = new Vector3(1.2f, 1f, 1f);
                // Same squash as cue 3, but the tilt starts at +10° and returns in 0.3 s instead
                // of 0.5 s.
                fg1.transform.GetChild(x).gameObject.transform.localEulerAngles = new Vector3(0f, 0f, 10f);
                LeanTween.scaleX(fg1.transform.GetChild(x).gameObject, 1f, 0.2f).setEaseInOutQuart().setDelay(x * 0.07f);
                LeanTween.rotateZ(fg1.transform.GetChild(x).gameObject, 0f, 0.3f).setEaseInOutQuart().setDelay(x * 0.07f);
            }
        }
        else if (i == 6)
        {
            LeanTween.cancel(fg4);
            // z is -0.212 at both ends, so only x and y move, from (-18, -12) to (10, 10) over 2
            // s.
            fg4.transform.localPosition = new Vector3(-18f, -12f, -0.212f);
            LeanTween.moveLocal(fg4, new Vector3(10f, 10f, -0.212f), 2f).setEaseInOutQuad();
        }
        else if (i == 8)     
            confettimaker.startConfetti();
        
    }

    /// <summary>
    /// Cues 2 to 5 map to fg5's children 0 to 3 through i - 2. For example, cue 4 bursts child 2.
    /// </summary>
    private void doDanubeEffect(int i)
    {
        if(i==1)
            LeanTween.alpha(fg4, 0.8f, 5f).setEaseInOutQuart();
        else if (i > 1 && i < 6)
        {
            LeanTween.cancel(fg5.transform.GetChild(i - 2).gameObject);
            // Each burst starts small at 0.15 and grows to 1.75 in 0.2 s. Alpha rises to 0.8 in
            // 0.05 s, then fades out over 1 s starting at 0.07 s.
            fg5.transform.GetChild(i - 2).transform.localScale = new Vector3(0.15f, 0.15f, 1f);
            LeanTween.scale(fg5.transform.GetChild(i - 2).gameObject, new Vector3(1.75f, 1.75f, 1f), 0.2f).setEaseOutQuart();
            LeanTween.alpha(fg5.transform.GetChild(i - 2).gameObject, 0.8f, 0.05f).setEaseInOutQuad();
            LeanTween.alpha(fg5.transform.GetChild(i - 2).gameObject, 0f, 1f).setDelay(0.07f).setEaseInQuart();
       }
        else if(i == 6)
        {
            LeanTween.alpha(fg6, 0.3f, 3f).setEaseInOutQuart();
            // The x and y sways have different leg lengths, 9 s and 7 s (round trips of 18 s and
            // 14 s), so fg6 traces a shifting path rather than a straight line.
            LeanTween.moveLocalX(fg6, -3.3f, 9f).setEaseInOutQuad().setLoopPingPong();
            LeanTween.moveLocalY(fg6, 2f, 7f).setEaseInOutQuad().setLoopPingPong();
       }
        else if (i == 7)
            confettimaker.startConfetti();
        else if (i == 8)
        {
            // setLoopClamp restarts each full turn, so fg1's two children spin forever, one turn
            // per 7 s and per 6 s.
            LeanTween.rotateAround(fg1.transform.GetChild(0).gameObject, new Vector3(0f, 0f, 1f), 360f, 7f).setEaseLinear().setLoopClamp();
            LeanTween.rotateAround(fg1.transform.GetChild(1).gameObject, new Vector3(0f, 0f, 1f), 360f, 6f).setEaseLinear().setLoopClamp();
            LeanTween.alpha(fg1.transform.GetChild(0).gameObject, 0.23f, 2f).setEaseInOutQuart();
            LeanTween.alpha(fg1.transform.GetChild(1).gameObject, 0.23f, 2f).setEaseInOutQuart();

            // fg2 and fg3 rock 50° out and back on 2 s and 3 s legs while their two children fade
            // to 0.29.
            LeanTween.rotateAround(fg2, new Vector3(0f, 0f, 1f), 50f, 2f).setEaseInOutQuad().setLoopPingPong();

            LeanTween.alpha(fg2.transform.GetChild(0).gameObject, 0.29f, 2f).setEaseInOutQuart();
            LeanTween.alpha(fg2.transform.GetChild(1).gameObject, 0.29f, 2f).setEaseInOutQuart();

            LeanTween.rotateAround(fg3, new Vector3(0f, 0f, 1f), 50f, 3f).setEaseInOutQuad().setLoopPingPong();

            LeanTween.alpha(fg3.transform.GetChild(0).gameObject, 0.29f, 2f).setEaseInOutQuart();
            LeanTween.alpha(fg3.transform.GetChild(1).gameObject, 0.29f, 2f).setEaseInOutQuart();
        }
    }

    private void doHavaNagilaEffect(int i)
    {
        if (i == 1)
        {
            LeanTween.cancel(fg3);
            // rotateAround turns relative to the current angle. Resetting to 0 after the cancel
            // means each trigger ends at -180° rather than wherever an interrupted spin had left
            // fg3.
            fg3.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            fg3.transform.localScale = new Vector3(2f, 2.5f, 1f);
            LeanTween.rotateAround(fg3, new Vector3(0f, 0f, 1.0f), -180f, 0.6f).setEaseOutQuart();
            LeanTween.scale(fg3, new Vector3(1.25f, 1.25f, 1.25f), 0.5f).setEaseOutQuart();
        }
        else if (i == 2)
        {
            // Cue 2 starts an endless spin on fg4, one turn per 4 s, and a 25° swing on fg6, with
            // no cancel.
            LeanTween.rotateAround(fg4, new Vector3(0f, 0f, 1.0f), -360f, 4f).setEaseLinear().setLoopClamp();
            LeanTween.alpha(fg6.transform.GetChild(0).gameObject, 0.95f, 1f);
            LeanTween.alpha(fg6.transform.GetChild(1).gameObject, 0.95f, 1f);
            LeanTween.rotateZ(fg6, 25f, 2f).setEaseInOutQuart().setLoopPingPong();
            LeanTween.alpha(fg4, 0.7f, 1f).setEaseInOutQuart();
       }
        else if (i == 3)
        {
            // Cue 3 only fades out what cue 2 faded in. The spin and swing tweens from cue 2 keep
            // running at zero alpha.
            LeanTween.alpha(fg4, 0f, 1f).setEaseInOutQuart();
            LeanTween.alpha(fg6.transform.GetChild(0).gameObject, 0f, 1f);
            LeanTween.alpha(fg6.transform.GetChild(1).gameObject, 0f, 1f);
        }
        else if (i == 4)
            confettimaker.startConfetti();
        else if (i == 5)
        {
            LeanTween.alpha(fg7, 0.3f, 4f);
            // fg7 and fg8 spin in opposite directions, one turn per 7 s and per 5 s, while fading
            // to 0.3.
            LeanTween.rotateAround(fg7, new Vector3(0f, 0f, 1.0f), -360f, 7f).setEaseLinear().setLoopClamp();

            LeanTween.alpha(fg8, 0.3f, 4f);
            LeanTween.rotateAround(fg8, new Vector3(0f, 0f, 1.0f), 360f, 5f).setEaseLinear().setLoopClamp();
        }
            
    }

    private void doMerengueEffect(int i)
    {
        if (i == 1)
        {
            LeanTween.cancel(fg1);
            // Same flash pattern as Stars Stripes cue 3, with a lower peak of 0.65 and the
            // fade-out starting at 0.15 s.
            fg1.transform.localScale = new Vector3(1.75f, 1.75f, 1.75f);
            LeanTween.scale(fg1, new Vector3(2f, 2f, 2f), 1f).setEaseOutQuad();
            LeanTween.alpha(fg1, 0.65f, 0.1f).setEaseOutQuad();
            LeanTween.alpha(fg1, 0f, 1f).setEaseOutQuad().setDelay(0.15f);
        }
        else if (i == 2)
        {
            LeanTween.cancel(fg2);
            // fg2 snaps to y=-15 and sweeps up to y=15 in 0.65 s.
            fg2.transform.localPosition = new Vector3(0f, -15f, -0.21f);
            LeanTween.moveLocalY(fg2, 15f, 0.65f).setEaseOutQuad();
        }
        else if (i == 3)
        {
            LeanTween.cancel(fg3);
            // Random.Range with int arguments excludes the maximum, so the start x is one of -2,
            // -1, 0 or 1. fg3 rises to y=2 in 0.6 s and falls to y=-7 from 0.62 s to 1.22 s, while
            // the 500° spin lasts 1.3 s.
            fg3.transform.localPosition = new Vector3(Random.Range(-2, 2), -6.6f, -0.21f);
            LeanTween.rotateAround(fg3, new Vector3(0f, 0f, 1f), 500f, 1.3f);
            LeanTween.moveLocalY(fg3, 2f, 0.6f).setEaseOutQuart();
            LeanTween.moveLocalY(fg3, -7f, 0.6f).setEaseInQuart().setDelay(0.62f);
        }
        else if (i == 4)
        {
            LeanTween.cancel(fg4);
            // Same toss for fg4: it rises to 2.75 in 0.5 s and falls from 0.52 s to 1.02 s, with a
            // -200° spin over 1.3 s.
            fg4.transform.localPosition = new Vector3(Random.Range(-2, 2), -6.6f, -0.21f);
            LeanTween.rotateAround(fg4, new Vector3(0f, 0f, 1f), -200f, 1.3f);
            LeanTween.moveLocalY(fg4, 2.75f, 0.5f).setEaseOutQuart();
            LeanTween.moveLocalY(fg4, -7f, 0.5f).setEaseInQuart().setDelay(0.52f);
        }
        else if (i == 5)     
            confettimaker.startConfetti();
        
    }

    private void doSkipEffect(int i)
    {
        // Cues 1 and 2 slide fg1 to x=-1.75 and x=-18 in 0.5 s. Neither cancels, so cue 2 fired
        // during cue 1 leaves two x tweens running at once.
        if (i == 1)
            LeanTween.moveLocalX(fg1, -1.75f, 0.5f).setEaseOutQuint();
        else if (i == 2)
            LeanTween.moveLocalX(fg1, -18f, 0.5f).setEaseOutQuint();
        else if (i == 3)
            confettimaker.startConfetti();
        else if (i == 4)
        {
            // Flashes both children of fg2: alpha reaches 1 in 0.08 s, then fades to 0 over 1 s
            // starting at 0.1 s. Cue 5 does the same for fg3.
            LeanTween.alpha(fg2.transform.GetChild(0).gameObject, 1f, 0.08f).setEaseLinear();
            LeanTween.alpha(fg2.transform.GetChild(1).gameObject, 1f, 0.08f).setEaseLinear();
            LeanTween.alpha(fg2.transform.GetChild(0).gameObject, 0f, 1f).setEaseLinear().setDelay(0.1f);
            LeanTween.alpha(fg2.transform.GetChild(1).gameObject, 0f, 1f).setEaseLinear().setDelay(0.1f);
        }
        else if (i == 5)
        {
            LeanTween.alpha(fg3.transform.GetChild(0).gameObject, 1f, 0.08f).setEaseLinear();
            LeanTween.alpha(fg3.transform.GetChild(1).gameObject, 1f, 0.08f).setEaseLinear();
            LeanTween.alpha(fg3.transform.GetChild(0).gameObject, 0f, 1f).setEaseLinear().setDelay(0.1f);
            LeanTween.alpha(fg3.transform.GetChild(1).gameObject, 0f, 1f).setEaseLinear().setDelay(0.1f);
        }
        else if (i == 6)
        {
            // Half-strength flash on fg4: alpha reaches 0.5 in 0.1 s, then fades to 0 over 0.75 s
            // starting at 0.15 s.
            LeanTween.alpha(fg4, 0.5f, 0.1f).setEaseLinear();
            LeanTween.alpha(fg4, 0f, 0.75f).setEaseLinear().setDelay(0.15f);
        }
    }

    private void doSugarPlumEffect(int i)
    {
        if (i == 1)
        {
            // fg1 and fg2 head in opposite x directions on 13 s and 11 s legs while bobbing
            // quickly on 0.15 s and 0.12 s legs.
            LeanTween.moveLocalX(fg1, -13f, 13f).setEaseInOutQuad().setLoopPingPong();
            LeanTween.moveLocalY(fg1, -0.9f, 0.15f).setEaseInOutQuad().setLoopPingPong();

            LeanTween.moveLocalX(fg2, 13f, 11f).setEaseInOutQuad().setLoopPingPong();
            LeanTween.moveLocalY(fg2, -0.7f, 0.12f).setEaseInOutQuad().setLoopPingPong();
        }
        else if (i == 2)
            confettimaker.startConfetti();
    }

    private void doWarmupEffect(int i)
    {
        if (i == 1){
            // tickbg and manualTick also tween img1fade's alpha, so a later tick overrides this
            // fade-in.
            LeanTween.alpha(img1fade, 1f, 0.75f).setEaseInOutQuart();
            LeanTween.rotateAround(fg1.transform.GetChild(0).gameObject, new Vector3(0f, 0f, 1.0f),
                360f, 10f).setEaseLinear().setLoopClamp();
            LeanTween.rotateAround(fg1.transform.GetChild(1).gameObject, new Vector3(0f, 0f, 1.0f),
                360f, 12f).setEaseLinear().setLoopClamp();
            LeanTween.alpha(fg1.transform.GetChild(0).gameObject, 0.68f, 0.75f).setEaseInOutQuart();
            LeanTween.alpha(fg1.transform.GetChild(1).gameObject, 0.68f, 0.78f).setEaseInOutQuart();

            // The rock pairs use slightly unequal leg lengths, 4 s against 4.1 s and 5 s against
            // 5.1 s, so each pair slowly drifts out of step.
            LeanTween.rotateAround(fg2, new Vector3(0f, 0f, 1.0f), 50f, 4f).setEaseInOutQuad().setLoopPingPong();
            LeanTween.alpha(fg2.transform.GetChild(0).gameObject, 0.5f, 0.75f).setEaseInOutQuart();
            LeanTween.alpha(fg2.transform.GetChild(1).gameObject, 0.5f, 0.75f).setEaseInOutQuart();

            LeanTween.rotateAround(fg3, new Vector3(0f, 0f, 1.0f), 50f, 4.1f).setEaseInOutQuad().setLoopPingPong();
            LeanTween.alpha(fg3.transform.GetChild(0).gameObject, 0.5f, 0.75f).setEaseInOutQuart();
            LeanTween.alpha(fg3.transform.GetChild(1).gameObject, 0.5f, 0.75f).setEaseInOutQuart();

            LeanTween.rotateAround(fg4, new Vector3(0f, 0f, 1.0f), -40f, 5f).setEaseInOutQuad().setLoopPingPong();
            LeanTween.alpha(fg4.transform.GetChild(0).gameObject, 0.25f, 0.75f).setEaseInOutQuart();
            LeanTween.alpha(fg4.transform.GetChild(1).gameObject, 0.25f, 0.75f).setEaseInOutQuart();

            LeanTween.rotateAround(fg5, new Vector3(0f, 0f, 1.0f), -40f, 5.1f).setEaseInOutQuad().setLoopPingPong();
            LeanTween.alpha(fg5.transform.GetChild(0).gameObject, 0.25f, 0.75f).setEaseInOutQuart();
            LeanTween.alpha(fg5.transform.GetChild(1).gameObject, 0.25f, 0.75f).setEaseInOutQuart();
        }
        else if (i == 2)
            confettimaker.startConfetti();
        else if (i == 3)
        {
            LeanTween.alpha(fg6.transform.GetChild(0).gameObject, 0.2f, 0.75f).setEaseInOutQuart();
            LeanTween.alpha(fg6.transform.GetChild(1).gameObject, 0.2f, 0.75f).setEaseInOutQuart();

            // Each child of fg6 pulses toward 0.85 and back every 0.75 s, with the second child
            // starting 0.3 s behind the first.
            LeanTween.scale(fg6.transform.GetChild(0).gameObject, new Vector3(0.85f, 0.85f, 1f), 
                0.75f).setEaseInOutQuad().setLoopPingPong();

            LeanTween.scale(fg6.transform.GetChild(1).gameObject, new Vector3(0.85f, 0.85f, 1f), 
                0.75f).setDelay(0.3f).setEaseInOutQuad().setLoopPingPong();
        } 
    }

    private void doFifthEffect(int i)
    {
        if (i == 1)
        {
            // Same layout as Warmup cue 1, but the rocks are faster (legs of 2/2.1 s and 4/4.1 s),
            // the fades take 0.5 s, and fg1's and fg2's children reach lower alphas.
            LeanTween.alpha(img1fade, 1f, 0.75f).setEaseInOutQuart();
            LeanTween.rotateAround(fg1.transform.GetChild(0).gameObject, new Vector3(0f, 0f, 1.0f), 360f, 10f)
                .setEaseLinear().setLoopClamp();
            LeanTween.rotateAround(fg1.transform.GetChild(1).gameObject, new Vector3(0f, 0f, 1.0f), 360f, 12f)
                .setEaseLinear().setLoopClamp();
            LeanTween.alpha(fg1.transform.GetChild(0).gameObject, 0.48f, 0.5f).setEaseInOutQuart();
            LeanTween.alpha(fg1.transform.GetChild(1).gameObject, 0.48f, 0.5f).setEaseInOutQuart();

            LeanTween.rotateAround(fg2, new Vector3(0f, 0f, 1.0f), 50f, 2f).setEaseInOutQuad().setLoopPingPong();
            LeanTween.alpha(fg2.transform.GetChild(0).gameObject, 0.35f, 0.5f).setEaseInOutQuart();
            LeanTween.alpha(fg2.transform.GetChild(1).gameObject, 0.35f, 0.5f).setEaseInOutQuart();

            LeanTween.rotateAround(fg3, new Vector3(0f, 0f, 1.0f), 50f, 2.1f).setEaseInOutQuad().setLoopPingPong();
            LeanTween.alpha(fg3.transform.GetChild(0).gameObject, 0.35f, 0.5f).setEaseInOutQuart();
            LeanTween.alpha(fg3.transform.GetChild(1).gameObject, 0.35f, 0.5f).setEaseInOutQuart();

            LeanTween.rotateAround(fg4, new Vector3(0f, 0f, 1.0f), -40f, 4f).setEaseInOutQuad().setLoopPingPong();
            LeanTween.alpha(fg4.transform.GetChild(0).gameObject, 0.25f, 0.5f).setEaseInOutQuart();
            LeanTween.alpha(fg4.transform.GetChild(1).gameObject, 0.25f, 0.5f).setEaseInOutQuart();

            LeanTween.rotateAround(fg5, new Vector3(0f, 0f, 1.0f), -40f, 4.1f).setEaseInOutQuad().setLoopPingPong();
            LeanTween.alpha(fg5.transform.GetChild(0).gameObject, 0.25f, 0.5f).setEaseInOutQuart();
            LeanTween.alpha(fg5.transform.GetChild(1).gameObject, 0.25f, 0.5f).setEaseInOutQuart();
        }
        else if (i == 2)
            confettimaker.startConfetti();

        else if (i == 3) { 
            // Reaches grandchildren, so fg8's first child needs at least four children, each
            // fading to 0.2 over 2 s.
            LeanTween.alpha(fg8.transform.GetChild(0).GetChild(0).gameObject, 0.2f, 2f).setEaseInOutQuart();
            LeanTween.alpha(fg8.transform.GetChild(0).GetChild(1).gameObject, 0.2f, 2f).setEaseInOutQuart();
            LeanTween.alpha(fg8.transform.GetChild(0).GetChild(2).gameObject, 0.2f, 2f).setEaseInOutQuart();
            LeanTween.alpha(fg8.transform.GetChild(0).GetChild(3).gameObject, 0.2f, 2f).setEaseInOutQuart();
        }
    }

    private void doBlowflyEffect(int i)
    {
        if (i == 1)
        {
            // Cue 1 fades fg3's three children to 0.25. Cues 2 and 3 ease fg4 to y=0 and fade fg5
            // in, both over 3 s.
            LeanTween.alpha(fg3.transform.GetChild(0).gameObject, 0.25f, 1f).setEaseInOutQuad();
            LeanTween.alpha(fg3.transform.GetChild(1).gameObject, 0.25f, 1f).setEaseInOutQuad();
            LeanTween.alpha(fg3.transform.GetChild(2).gameObject, 0.25f, 1f).setEaseInOutQuad();
        }
            
        else if(i==2)
            LeanTween.moveLocalY(fg4, 0f, 3f).setEaseOutQuart();
        else if(i == 3)
            LeanTween.alpha(fg5, 1f, 3f).setEaseInOutQuad();
        else if (i == 4)
            confettimaker.startConfetti();
    }

    private void doEineEffect(int i)
    {
        if(i == 1)
        {
            // The cancel drops any older 3 s fade-out that would otherwise pull alpha down against
            // the new 0.2 s rise.
            LeanTween.cancel(fg4);
            LeanTween.alpha(fg4, 0.75f, 0.2f).setEaseInOutQuart();
            LeanTween.alpha(fg4, 0f, 3f).setDelay(0.25f).setEaseInOutQuart();
        }
        else if(i == 2)
        {
            LeanTween.cancel(fg5);
            // The scale shrink takes 0.6 s. The fade-out starts at 0.12 s and also lasts 0.6 s, so
            // it ends at 0.72 s, after the shrink.
            fg5.transform.localScale = new Vector3(4f, 4f, 1f);
            LeanTween.alpha(fg5, 1f, 0.1f).setEaseInOutQuart();
            LeanTween.alpha(fg5, 0f, 0.6f).setDelay(0.12f).setEaseInQuart();
            LeanTween.scale(fg5, new Vector3(3.8f, 3.8f, 1f), 0.6f).setEaseLinear();
        }

        else if (i == 3)
        {
            // Cues 3 and 4 flash only the first child of fg6 and fg7, and cancel only that child's
            // tweens.
            LeanTween.cancel(fg6.transform.GetChild(0).gameObject);
            LeanTween.alpha(fg6.transform.GetChild(0).gameObject, 1f, 0.1f).setEaseInOutQuart();
            LeanTween.alpha(fg6.transform.GetChild(0).gameObject, 0f, 1f).setDelay(0.12f).setEaseInQuart();
        }
        else if (i == 4)
        {
            LeanTween.cancel(fg7.transform.GetChild(0).gameObject);
            LeanTween.alpha(fg7.transform.GetChild(0).gameObject, 1f, 0.1f).setEaseInOutQuart();
            LeanTween.alpha(fg7.transform.GetChild(0).gameObject, 0f, 1f).setDelay(0.12f).setEaseInQuart();
        }
        else if (i == 5)
            confettimaker.startConfetti();
        else if (i == 6)
        {
            LeanTween.alpha(fg2, 0.5f, 5f).setEaseInOutQuart();
            // fg3's alpha and scale ping-pong on the same 3 s leg, so the brightening and growing
            // stay in phase.
            LeanTween.alpha(fg3, 0.65f, 3f).setEaseInOutQuart().setLoopPingPong();
            LeanTween.scale(fg3, new Vector3(1.45f, 1.45f, 3.33f), 3f).setEaseInOutQuart().setLoopPingPong();
        }
    }

    private void doBGEffect(string effect)
    {
        // Names are compared exactly, so case matters. The checks are separate ifs, but the names
        // differ, so at most one branch runs, and an unknown name does nothing.
        if (effect == "spiral")
        {
            bgplane.transform.localScale = new Vector3(1.019f, 1.019f, 1f);
            bgplane.transform.localPosition = new Vector3(0.7f, 0.4f, 10f);
            // x swings between 0.7 and -0.7 on 4 s legs. y starts 2 s later, a quarter of the 8 s
            // round trip, so bgplane traces a loop rather than a diagonal line.
            LeanTween.moveLocalX(bgplane, -0.7f, 4f).setLoopPingPong().setEaseInOutQuad();
            LeanTween.moveLocalY(bgplane, -0.4f, 4f).setDelay(2f).setLoopPingPong().setEaseInOutQuad();
        } 
        if (effect == "bouncefast")
        {
            bgplane.transform.localScale = new Vector3(1.019f, 1.019f, 1f);
            bgplane.transform.localPosition = new Vector3(0.7f, 0.4f, 10f);
            LeanTween.moveLocalX(bgplane, -0.7f, 3f).setLoopPingPong().setEaseInOutQuart();
            // Uses 3 s legs with y delayed by 1 s, a third of a leg, rather than spiral's half-leg
            // offset.
            LeanTween.moveLocalY(bgplane, -0.4f, 3f).setDelay(1f).setLoopPingPong().setEaseInOutQuart();
        }
        if(effect == "bounceslow")
            LeanTween.moveLocalY(bgplane, -0.11f, 8f).setLoopPingPong().setEaseInOutQuad();
        if (effect == "spiralslower")
        {
            bgplane.transform.localScale = new Vector3(1.019f, 1.019f, 1f);
            bgplane.transform.localPosition = new Vector3(0.7f, 0.4f, 10f);
            // The same quarter-cycle offset as spiral on 16 s legs. Both this branch and
            // spiralslowest set identical values.
            LeanTween.moveLocalX(bgplane, -0.7f, 16f).setLoopPingPong().setEaseInOutQuad();
            LeanTween.moveLocalY(bgplane, -0.4f, 16f).setDelay(8f).setLoopPingPong().setEaseInOutQuad();
        }
        if (effect == "spiralslowest")
        {
            bgplane.transform.localScale = new Vector3(1.019f, 1.019f, 1f);
            bgplane.transform.localPosition = new Vector3(0.7f, 0.4f, 10f);
            LeanTween.moveLocalX(bgplane, -0.7f, 16f).setLoopPingPong().setEaseInOutQuad();
            LeanTween.moveLocalY(bgplane, -0.4f, 16f).setDelay(8f).setLoopPingPong().setEaseInOutQuad();
        }
    }

    public void tickbg()
    {
        // Ticks only when tickontempo is true. bgtick 1 fades img1fade to 0 and sets bgtick to 2;
        // any other value fades to 1 and sets 1, so a bgtick of 0 first fades to opaque. Each fade
        // lasts tickspeed seconds.
        if (tickontempo)
        {
            if (bgtick == 1)
            {
                LeanTween.alpha(img1fade, 0f, tickspeed).setEaseInOutQuad();
                bgtick = 2;
            }
            else
            {
                LeanTween.alpha(img1fade, 1f, tickspeed).setEaseInOutQuad();
                bgtick = 1;
            }
        }
    }

    /// <summary>
    /// The same img1fade toggle as tickbg, without the tickontempo check, and it shares bgtick, so
    /// mixing calls keeps one alternation.
    /// </summary>
    private void manualTick()
    {
        if(bgtick == 1)
        {
            LeanTween.alpha(img1fade, 0f, tickspeed).setEaseInOutQuad();
            bgtick = 2;
        }
        else
        {
            LeanTween.alpha(img1fade, 1f, tickspeed).setEaseInOutQuad();
            bgtick = 1;
        }
    }
}
