/*
 * Starts the timed foreground animations for a set of backgrounds. Each do…Effect method takes a
 * step number i and runs the branch that matches it; a value with no branch does nothing. The
 * branches start LeanTween tweens on the shared fg1–fg7 objects or on their children, or call
 * confettimaker.startConfetti. Some steps depend on earlier ones: a later step often cancels,
 * resets or fades out what an earlier step started. Many branches first cancel the target's
 * running tweens and reset its transform, so triggering the step again restarts it rather than
 * stacking new tweens on old ones. baboonimagecounter is the only state that carries over between
 * calls.
 */
using System;
using Steamworks;

using Rewired;

using System.Runtime.CompilerServices;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityEngine.Localization;
using UnityEngine.Networking;

using Newtonsoft.Json;
using SimpleFileBrowser;

using UnityEngine;
using Debug = UnityEngine.Debug;

public partial class BGController : MonoBehaviour
{
    /// <summary>
    /// Each if is independent and tests a different value, so at most one branch runs per call;
    /// steps 3 and 9 and above do nothing here.
    /// </summary>
    private void doJingleBellsEffect(int i)
    {        
        if (i == 1)
        {
            // Place the two children at y 7.5 and -7.5 before showing them, so the ease-out slides
            // toward y 1.15 and -1.15 start from those points.
            fg1.transform.GetChild(0).localPosition = new Vector3(-1.00f, 7.50f, 0f);
            fg1.transform.GetChild(1).localPosition = new Vector3(0.00f, -7.50f, 0f);

            fg1.transform.GetChild(0).gameObject.SetActive(true);
            fg1.transform.GetChild(1).gameObject.SetActive(true);

            LeanTween.moveLocalY(fg1.transform.GetChild(0).gameObject, 1.15f, 4f).setEaseOutQuart();
            LeanTween.moveLocalY(fg1.transform.GetChild(1).gameObject, -1.15f, 4f).setEaseOutQuart();
            // Both children pulse between their scale and 0.94 with a 2 s half-cycle; the second
            // is delayed by 2 s, one half-cycle, so the two pulse out of step.
            LeanTween.scale(fg1.transform.GetChild(0).gameObject, new Vector3(0.94f, 0.94f, 1f), 2f).setEaseInOutQuad().setLoopPingPong();
            LeanTween.scale(fg1.transform.GetChild(1).gameObject, new Vector3(0.94f, 0.94f, 1f), 2f).setEaseInOutQuad().setLoopPingPong().setDelay(2f);
        }

        if (i == 2)
        {
            // Assumes fg2 has at least four children.
            for (int j = 0; j < 4; j++)
            {
                fg2.transform.GetChild(j).gameObject.SetActive(true);

                // Each child falls to y -7 over 10 s and restarts from its start each loop; start
                // delays are 0, 2, 4 and 6 s so the four are spread out.
                LeanTween.moveLocalY(fg2.transform.GetChild(j).gameObject, -7f, 10f).setLoopClamp().setDelay(j*2);
                // Sway targets are -3 + j*3, so x = -3, 0, 3 and 6 for j = 0..3.
                LeanTween.moveLocalX(fg2.transform.GetChild(j).gameObject, -3 + j * 3f, 3f).setEaseInOutQuart().setLoopPingPong().setDelay(j * 1f);
                LeanTween.rotateAroundLocal(fg2.transform.GetChild(j).gameObject, new Vector3(0, 0, 1f), 360f, 5f).setEaseLinear().setLoopClamp();
            }
        }

        if (i == 4)
        {
            for (int j = 0; j < 3; j++)
            {
                // For child j the drop to -0.5 runs from j to j+2 s, and the fall to -10 starts at
                // j+2.05 s, just after the first tween ends, so the two moves never overlap.
                LeanTween.moveLocalY(fg5.transform.GetChild(j).gameObject, -0.5f, 2f).setEaseOutQuart().setDelay(j);
                LeanTween.moveLocalY(fg5.transform.GetChild(j).gameObject, -10f, 2f).setEaseInQuart().setDelay(j + 2.05f);
            }
        }

        if (i == 5 || i == 6)
        {
            // i - 5 maps step 5 to child 0 and step 6 to child 1. The cancel stops any fade still
            // running, so a repeat flash starts at full alpha.
            LeanTween.cancel(fg3.transform.GetChild(i - 5).gameObject);

            // The fade-in takes 0.1 s; the fade-out is delayed 0.11 s so it begins only after the
            // fade-in has finished.
            LeanTween.alpha(fg3.transform.GetChild(i - 5).gameObject, 1f, 0.1f);
            LeanTween.alpha(fg3.transform.GetChild(i - 5).gameObject, 0f, 0.8f).setEaseInQuart().setDelay(0.11f);
        }

        if (i == 7)
        {
            LeanTween.cancel(fg6);

            fg6.transform.localEulerAngles = new Vector3(0, 0, 0);
            // The integer Range excludes its upper bound, so x is a whole number from -6 to 1. The
            // rotation is reset first so the random spin below starts from zero.
            fg6.transform.localPosition = new Vector3(UnityEngine.Random.Range(-6, 2), - 9f, -0.3f);
            // The spin lasts 1.3 s, longer than the rise (0.5 s) plus the fall (delayed 0.51 s,
            // lasting 0.5 s), so the object is still turning when it lands back at y -9.
            LeanTween.rotateAround(fg6, new Vector3(0, 0, 1f), UnityEngine.Random.Range(-300, 300), 1.3f);
            LeanTween.moveLocalY(fg6, 2.65f, 0.5f).setEaseOutQuad();
            LeanTween.moveLocalY(fg6, -9f, 0.5f).setEaseInQuad().setDelay(0.51f);
        }

        if (i == 8)
        {        
            confettimaker.startConfetti();
        }
    }

    /// <summary>
    /// Steps 1 and 2 flash children of fg5; steps 3 and 4 send fg1 and fg2 across on opposite
    /// diagonals; steps 5 and 6 fade in fg3 and fg6.
    /// </summary>
    private void doSakuraEffect(int i)
    {
        if (i == 1 || i == 2)
        {
            // i - 1 picks child 0 or 1. Cancelling first lets a quick repeat restart the flash at
            // 0.9 alpha.
            LeanTween.cancel(fg5.transform.GetChild(i - 1).gameObject);

            LeanTween.alpha(fg5.transform.GetChild(i - 1).gameObject, 0.9f, 0.05f);
            LeanTween.alpha(fg5.transform.GetChild(i - 1).gameObject, 0f, 1f).setDelay(0.06f);
        }

        if (i == 3)
        {
            LeanTween.cancel(fg1);

            // Starts at (-1.22, 5.15) and eases to (1.22, -5.25) over 6.5 s. The fade-out starts
            // at 5.5 s and takes 1 s, so fg1 is invisible as the move ends.
            fg1.transform.localPosition = new Vector3(-1.22f, 5.15f, -0.1f);
            LeanTween.moveLocal(fg1, new Vector3(1.22f, -5.25f, -0.1f), 6.5f).setEaseInOutQuad();
            LeanTween.alpha(fg1, 1f, 1f);
            LeanTween.alpha(fg1, 0f, 1f).setDelay(5.5f);
        }

        if (i == 4)
        {
            LeanTween.cancel(fg2);

            // The mirror of step 3. Here the fade-out lasts 3 s, from 5.5 to 8.5 s, so fg2 is
            // still fading after its move ends at 6.5 s.
            fg2.transform.localPosition = new Vector3(1.22f, -5.25f, -0.11f);
            LeanTween.moveLocal(fg2, new Vector3(-1.22f, 5.15f, -0.11f), 6.5f).setEaseInOutQuad();
            LeanTween.alpha(fg2, 1f, 1f);
            LeanTween.alpha(fg2, 0f, 3f).setDelay(5.5f);
        }

        if (i == 5)
        {
            LeanTween.cancel(fg3);

            LeanTween.alpha(fg3, 0.75f, 2f);

            // Sets the step 1 and 2 flash children to fully transparent white at once rather than
            // by tween.
            fg5.transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f,0f);
            fg5.transform.GetChild(1).GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
        }

        if (i == 6)
        {
            LeanTween.cancel(fg6);

            LeanTween.alpha(fg6, 0.75f, 2f);
        }

        if (i == 8)
        {
            confettimaker.startConfetti();
        }
    }

    private void doChopstickEffect(int i)
    {
        // i - 1 picks child 0 or 1 of fg3. The fade-in takes 0.1 s and the fade-out is delayed
        // 0.11 s, so the two do not overlap.
        if (i == 1 || i == 2)
        {
            LeanTween.cancel(fg3.transform.GetChild(i - 1).gameObject);

            LeanTween.alpha(fg3.transform.GetChild(i - 1).gameObject, 0.75f, 0.1f);
            LeanTween.alpha(fg3.transform.GetChild(i - 1).gameObject, 0f, 0.7f).setDelay(0.11f);
        }

        if (i == 3)
        {
            for (int j = 0; j < 4; j++)
            {
                // Fades each of the first four children of fg4 to a faint 0.14 alpha over 3 s.
                LeanTween.alpha(fg4.transform.GetChild(j).gameObject, 0.14f, 3f);
            }

            // The parent sways to x -2 and back every 5 s. At the same time it climbs to y 10.58
            // over 16 s and jumps back to its start each loop.
            LeanTween.moveLocalX(fg4.gameObject, -2f, 5f).setEaseInOutQuad().setLoopPingPong();
            LeanTween.moveLocalY(fg4.gameObject, 10.58f, 16f).setEaseLinear().setLoopClamp();
        }

        if (i == 4)
        {
            LeanTween.cancel(fg5);

            LeanTween.alpha(fg5, 0.75f, 1.5f);
            // Fades fg5 in while it spins a full turn every 5 s, looping. Step 5 fades it back out
            // but leaves the spin running.
            LeanTween.rotateAroundLocal(fg5, Vector3.forward, 360f, 5f).setEaseLinear().setLoopClamp();
        }

        if (i == 5)
        {
            LeanTween.alpha(fg5, 0f, 1.5f);
        }

        if (i == 8)
        {
            confettimaker.startConfetti();
        }
    }

    private void doKillbotsEffect(int i)
    {
        if (i == 1)
        {
            // Slowly zooms fg2 to 1.2x over 20 s while its first child drifts to local (5, 5).
            LeanTween.scale(fg2.gameObject, new Vector3(1.20f, 1.20f, 1f), 20f).setEaseInOutQuint();
            LeanTween.moveLocal(fg2.transform.GetChild(0).gameObject, new Vector3(5f,5f,0), 20).setEaseInOutQuart();
        }

        if (i == 2)
        {
            // Cancels fg2's tweens so the scale from step 1 does not fight the new scale; x and y
            // then move with different easings over the same 14 s.
            LeanTween.cancel(fg2);

            LeanTween.moveLocalX(fg2.gameObject, 9.75f, 14f).setEaseInOutQuad();
            LeanTween.moveLocalY(fg2.gameObject, -8.5f, 14f).setEaseInOutQuint();
            LeanTween.scale(fg2.gameObject, new Vector3(0.85f, 0.85f, 1f), 14f).setEaseInOutQuint();
        }

        if (i == 3)
        {
            // em is the emission module of fg4's particle system. The tween raises rateOverTime
            // linearly from 0 to 25 over 10 s, written on each update.
            var em = fg4.GetComponent<ParticleSystem>().emission;
            LeanTween.value(0f,25f,10f).setEaseLinear().setOnUpdate((float val) =>
            {
                em.rateOverTime = val;
            });

        }

        if (i == 4)
        {
            // Assumes fg5 has at least five children.
            for (int j = 0; j < 5; j++)
            {
                LeanTween.rotateX(fg5.transform.GetChild(j).gameObject, -13f, 0.4f).setLoopPingPong();
                LeanTween.rotateZ(fg5.transform.GetChild(j).gameObject, 4f, 3f).setDelay(j*0.5f).setLoopPingPong();
                // First rise targets are 3.5 - j*1.5: 3.5, 2, 0.5, -1 and -2.5 for j = 0..4, each
                // starting j s in and lasting 4 s.
                LeanTween.moveLocalY(fg5.transform.GetChild(j).gameObject, 3.5f - j*1.5f, 4f).setDelay(j).setEaseInOutQuart();
                // The x target is read now from the child's current x, minus 1, so it depends on
                // where the child stands at the time of the call.
                LeanTween.moveLocalX(fg5.transform.GetChild(j).gameObject, fg5.transform.GetChild(j).localPosition.x - 1f, 4f).setDelay(j*0.5f).setLoopPingPong().setEaseInOutQuart();
                // Starts at j + 4.1 s, just after the first rise ends at j + 4 s, then swings
                // between that height and 4 - j*1.5 (4, 2.5, 1, -0.5, -2) without end.
                LeanTween.moveLocalY(fg5.transform.GetChild(j).gameObject, 4f - j * 1.5f, 4f + (j*0.1f)).setDelay(j + 4.1f).setEaseInOutQuart().setLoopPingPong();
            }
        }

        if (i == 5)
        {
            LeanTween.moveLocal(fg3.transform.GetChild(0).gameObject, new Vector3(5f, 5f, 0), 16).setEaseInOutQuart();
            LeanTween.moveLocal(fg3.gameObject, new Vector3(-1f, 0f, -0.15f), 11).setEaseInOutQuart();
            LeanTween.scale(fg3.gameObject, new Vector3(1.75f, 1.75f, 1f), 20f).setEaseInOutQuart();
        }

        if (i == 6)
        {
            LeanTween.moveLocalY(fg6.gameObject, 2f, 5f).setEaseInOutQuad();
            LeanTween.moveLocalX(fg6.gameObject, -5f, 6f).setEaseInOutQuad().setLoopPingPong();
            LeanTween.rotateZ(fg6.gameObject, -1f, 0.2f).setEaseInOutQuad().setLoopPingPong();
        }

        if (i == 7)
        {
            for (int j = 0; j < 5; j++)
            {
                // Cancels the endless loops from step 4 so they do not fight the exit tweens
                // below.
                LeanTween.cancel(fg5.transform.GetChild(j).gameObject);

                // Each child moves to its parent's origin, tilts and shrinks almost to nothing.
                // Starts are staggered by 0.6 s, so the last child starts at 2.4 s and is done at
                // 6.4 s.
                LeanTween.moveLocal(fg5.transform.GetChild(j).gameObject, Vector3.zero, 4f).setEaseInOutQuart().setDelay(j*0.6f);
                LeanTween.rotateZ(fg5.transform.GetChild(j).gameObject, 25f, 4f).setEaseInOutQuart().setDelay(j * 0.6f);
                LeanTween.scale(fg5.transform.GetChild(j).gameObject, new Vector3(0.00001f, 0.00001f, 0f), 4f).setEaseInOutQuint().setDelay(j * 0.6f);
            }
        }

        if (i == 8)
        {
            confettimaker.startConfetti();
        }
    }

    private void doAreUReadyEffect(int i)
    {
        if (i == 1)
        {
            LeanTween.moveLocalY(fg1, -5.15f, 10f).setEaseInOutQuad();
        }

        if (i == 2)
        {
            LeanTween.cancel(fg2);

            // Resets fg2 to y -12 and throws it up to y 10 in 1 s. The cancel makes a repeat start
            // again from the bottom.
            fg2.transform.localPosition = new Vector3(0f, -12f, -0.25f);
            LeanTween.moveLocalY(fg2, 10f, 1f).setEaseOutQuad();
        }

        if (i == 3)
        {
            LeanTween.cancel(fg3);

            // Places the burst at a random point within ±5 by ±3 with a random angle.
            fg3.transform.localPosition = new Vector3(UnityEngine.Random.Range(-5f, 5f), UnityEngine.Random.Range(-3f, 3f), -0.05f);
            fg3.transform.localEulerAngles = new Vector3(0f, 0f, UnityEngine.Random.Range(0f, 365f));
            // Scale is reset to 1 because the previous burst left it at 5.
            fg3.transform.localScale = new Vector3(1f, 1f, 1f);
            // Alpha peaks at 0.6 after 0.1 s and reaches 0 by 0.31 s, while the scale grows to 5
            // and the angle turns by a random amount over 0.3 s.
            LeanTween.alpha(fg3, 0.6f, 0.1f);
            LeanTween.alpha(fg3, 0f, 0.2f).setDelay(0.11f);
            LeanTween.scale(fg3, new Vector3(5f, 5f, 1f), 0.3f).setEaseOutQuad();
            LeanTween.rotateZ(fg3, UnityEngine.Random.Range(-180f, 180f), 0.3f).setEaseOutQuad();
        }

        if (i == 4)
        {
            // Stops both children's pulse loops and resets their scale, so a repeat of step 4
            // pulses from scale 1 rather than from wherever the last loop stopped.
            LeanTween.cancel(fg4.transform.GetChild(0).gameObject);
            LeanTween.cancel(fg4.transform.GetChild(1).gameObject);

            fg4.transform.GetChild(0).localScale = new Vector3(1f, 1f, 1f);
            fg4.transform.GetChild(1).localScale = new Vector3(1f, 1f, 1f);

            LeanTween.alpha(fg4.transform.GetChild(0).gameObject, 1f, 0.5f);
            LeanTween.alpha(fg4.transform.GetChild(1).gameObject, 1f, 0.5f);
            // The pulse is wider than it is tall (1.1 by 1.02); the second child lags by 0.15 s.
            LeanTween.scale(fg4.transform.GetChild(0).gameObject, new Vector3(1.1f, 1.02f, 1f), 0.4f).setEaseInOutQuart().setLoopPingPong();
            LeanTween.scale(fg4.transform.GetChild(1).gameObject, new Vector3(1.1f, 1.02f, 1f), 0.4f).setDelay(0.15f).setEaseInOutQuart().setLoopPingPong();
        }

        if (i == 5)
        {
            // Fades the step 4 children out over 3 s. Their pulse loops are not cancelled here and
            // keep running.
            LeanTween.alpha(fg4.transform.GetChild(0).gameObject, 0f, 3f);
            LeanTween.alpha(fg4.transform.GetChild(1).gameObject, 0f, 3f);
        }
    }

    private void doOdeEffect(int i)
    {
        if (i == 1)
        {
            // fg1 and fg2 spin in opposite directions, at 10 s and 12 s per turn.
            LeanTween.alpha(fg1, 1f, 3f);
            LeanTween.rotateAroundLocal(fg1, Vector3.forward, 360f, 10f).setEaseLinear().setLoopClamp();
        }

        if (i == 2)
        {
            LeanTween.alpha(fg2, 0.3f, 3f);
            LeanTween.rotateAroundLocal(fg2, Vector3.forward, -360f, 12f).setEaseLinear().setLoopClamp();
        }

        if (i == 3)
        {
            // All three rise to y 12 at different speeds (38, 47 and 56 s), so they spread apart
            // as they climb.
            LeanTween.moveLocalY(fg3, 12f, 38f).setEaseLinear();
            LeanTween.moveLocalY(fg4, 12f, 47f).setEaseLinear();
            LeanTween.moveLocalY(fg5, 12f, 56f).setEaseLinear();

            // Each parent rocks 3 degrees; its two children swing +15 and -15 degrees on a much
            // shorter cycle. Each group uses slightly different periods so the three fall out of
            // step.
            LeanTween.rotateZ(fg3, 3f, 0.5f).setEaseInOutQuad().setLoopPingPong();
            LeanTween.rotateZ(fg3.transform.GetChild(0).gameObject, 15f, 0.12f).setEaseInOutQuad().setLoopPingPong();
            LeanTween.rotateZ(fg3.transform.GetChild(1).gameObject, -15f, 0.12f).setEaseInOutQuad().setLoopPingPong();

            LeanTween.rotateZ(fg4, 3f, 0.6f).setEaseInOutQuad().setLoopPingPong();
            LeanTween.rotateZ(fg4.transform.GetChild(0).gameObject, 15f, 0.13f).setEaseInOutQuad().setLoopPingPong();
            LeanTween.rotateZ(fg4.transform.GetChild(1).gameObject, -15f, 0.13f).setEaseInOutQuad().setLoopPingPong();

            LeanTween.rotateZ(fg5, 3f, 0.65f).setEaseInOutQuad().setLoopPingPong();
            LeanTween.rotateZ(fg5.transform.GetChild(0).gameObject, 15f, 0.14f).setEaseInOutQuad().setLoopPingPong();
            LeanTween.rotateZ(fg5.transform.GetChild(1).gameObject, -15f, 0.14f).setEaseInOutQuad().setLoopPingPong();
        }

        if (i == 4)
        {            
            confettimaker.startConfetti();
        }
    }

    private void doBirthdayEffect(int i)
    {
        if (i == 1)
        {
            LeanTween.cancel(fg1);

            fg1.transform.localEulerAngles = new Vector3(0, 0, 0);
            // Same toss as the earlier random-x launch: x is a whole number from -6 to 1, starting
            // from y -8 and returning there.
            fg1.transform.localPosition = new Vector3(UnityEngine.Random.Range(-6, 2), -8f, -0.3f);
            LeanTween.rotateAround(fg1, new Vector3(0, 0, 1f), UnityEngine.Random.Range(-300,300), 1.3f);
            LeanTween.moveLocalY(fg1, 2.65f, 0.5f).setEaseOutQuad();
            LeanTween.moveLocalY(fg1, -8f, 0.5f).setEaseInQuad().setDelay(0.51f);
        }

        if (i == 2)
        {
            for (int j = 0; j < 3; j++)
            {
                var fg = fg2.transform.GetChild(j).gameObject;

                LeanTween.cancel(fg);

                // Keeps each child's x and resets only y and z, so repeated triggers relaunch from
                // the same columns.
                fg.transform.localPosition = new Vector3(fg.transform.localPosition.x, -8, -0.25f);
                fg.transform.localEulerAngles = new Vector3(0, 0, -4f);
                // Rocks between -4 and 4 degrees; the start delays of 0, 0.2 and 0.4 s keep the
                // three children out of step.
                LeanTween.rotateZ(fg, 4f, 0.25f).setDelay(j * 0.2f).setEaseInOutQuad().setLoopPingPong();
                // Rises to y 8 over 9, 11.5 and 14 s for j = 0, 1, 2.
                LeanTween.moveLocalY(fg, 8, 9f + j * 2.5f).setEaseLinear();

                fg = null;
            }
        }

        if (i == 3)
        {
            // Child 0 is shown from 0 to 0.1 s and fades from 0.5 to 0.7 s; child 1 follows 0.2 s
            // behind at each stage.
            LeanTween.alpha(fg3.transform.GetChild(0).gameObject, 1f, 0.1f);
            LeanTween.alpha(fg3.transform.GetChild(1).gameObject, 1f, 0.1f).setDelay(0.2f);
            LeanTween.alpha(fg3.transform.GetChild(0).gameObject, 0f, 0.2f).setDelay(0.5f);
            LeanTween.alpha(fg3.transform.GetChild(1).gameObject, 0f, 0.2f).setDelay(0.7f);
        }

        if (i == 4)
        {
            LeanTween.cancel(fg4);

            // Sweeps fg4 straight across from x -15 to x 15 in 0.6 s; the cancel and reset make
            // each repeat start again from the left.
            fg4.transform.localPosition = new Vector3(-15, 0, -0.01f);
            LeanTween.moveLocalX(fg4, 15, 0.6f).setEaseLinear();
        }

        if (i == 5)
        {
            confettimaker.startConfetti();
        }
    }

    private void doRosamundeEffect(int i)
    {
        if (i == 1)
        {
            // The four children spin in alternating directions at 3, 6, 9 and 11 s per turn.
            LeanTween.rotateAroundLocal(fg4.transform.GetChild(0).gameObject, new Vector3(0, 0, 1f), 360f, 3f).setLoopClamp();
            LeanTween.rotateAroundLocal(fg4.transform.GetChild(1).gameObject, new Vector3(0, 0, 1f), -360f, 6f).setLoopClamp();
            LeanTween.rotateAroundLocal(fg4.transform.GetChild(2).gameObject, new Vector3(0, 0, 1f), 360f, 9f).setLoopClamp();
            LeanTween.rotateAroundLocal(fg4.transform.GetChild(3).gameObject, new Vector3(0, 0, 1f), -360f, 11f).setLoopClamp();
            // The parent drifts to x -19 over 23 s and jumps back to its start each loop, while
            // bobbing down to y -3 every 7 s.
            LeanTween.moveLocalX(fg4.gameObject, -19.00f, 23f).setLoopClamp();
            LeanTween.moveLocalY(fg4.gameObject, -3f, 7f).setLoopPingPong().setEaseInOutQuart();
        }

        if (i == 2)
        {
            // Turns once every 30 s while fading up to 0.65 alpha over 5 s.
            LeanTween.rotateAround(fg3, new Vector3(0, 0, 1f), 360f, 30f).setEaseLinear().setLoopClamp();

            LeanTween.alpha(fg3, 0.65f, 5f).setEaseInOutQuad();
        }

        if (i == 3)
        {
            
            confettimaker.startConfetti();
        }

        if (i == 5)
        {
            // Steps 5, 6 and 7 toss fg5, fg6 and fg7 the same way. The integer Range gives x from
            // -6 to 5, and the spin takes up to ±700 degrees over 1.3 s.
            LeanTween.cancel(fg5);

            fg5.transform.localPosition = new Vector3(UnityEngine.Random.Range(-6,6), -7.5f, -0.3f);
            LeanTween.rotateAround(fg5, new Vector3(0, 0, 1f), UnityEngine.Random.Range(-700, 700), 1.3f);
            LeanTween.moveLocalY(fg5, 2.65f, 0.5f).setEaseOutQuad();
            LeanTween.moveLocalY(fg5, -7.5f, 0.5f).setEaseInQuad().setDelay(0.51f);
        }

        if (i == 6)
        {
            LeanTween.cancel(fg6);

            fg6.transform.localPosition = new Vector3(UnityEngine.Random.Range(-6, 6), -7.5f, -0.3f);
            LeanTween.rotateAround(fg6, new Vector3(0, 0, 1f), UnityEngine.Random.Range(-700, 700), 1.3f);
            LeanTween.moveLocalY(fg6, 2.65f, 0.5f).setEaseOutQuad();
            LeanTween.moveLocalY(fg6, -7.5f, 0.5f).setEaseInQuad().setDelay(0.51f);
        }

        if (i == 7)
        {
            LeanTween.cancel(fg7);

            fg7.transform.localPosition = new Vector3(UnityEngine.Random.Range(-6, 6), -7.5f, -0.3f);
            LeanTween.rotateAround(fg7, new Vector3(0, 0, 1f), UnityEngine.Random.Range(-700, 700), 1.3f);
            LeanTween.moveLocalY(fg7, 2.65f, 0.5f).setEaseOutQuad();
            LeanTween.moveLocalY(fg7, -7.5f, 0.5f).setEaseInQuad().setDelay(0.51f);
        }
    }

    private void doJarabeEffect(int i)
    {
        if (i == 1)
        {
            // Only the second child of fg1 moves, easing down to y -3.75 over 8 s.
            LeanTween.moveLocalY(fg1.transform.GetChild(1).gameObject, -3.75f, 8f).setEaseOutQuint();
        }

        if (i == 2)
        {
            for (int j = 0; j < 4; j++)
            {
                // For j = 0..3 the sway targets are x -0.5, -0.35, -0.2 and -0.05, the tilts are
                // -25.2 to -25.8 degrees, and the rise ends at y 0.25, 1.45, 2.65 and 3.85. Each
                // child starts 0.35 s after the one before.
                LeanTween.moveLocalX(fg2.transform.GetChild(j).gameObject, -0.5f + (j*0.15f), 1.5f).setDelay(j*0.35f).setEaseInOutQuad().setLoopPingPong();
                LeanTween.rotateZ(fg2.transform.GetChild(j).gameObject, -25f - (j + 1) * 0.2f, 1.75f).setDelay(j * 0.35f).setEaseInOutQuad().setLoopPingPong();
                LeanTween.moveLocalY(fg2.transform.GetChild(j).gameObject, 0.25f + (j*1.2f), 3.5f).setDelay(j * 0.35f).setEaseOutQuint();
            }
        }

        if (i == 3)
        {
            LeanTween.alpha(fg3, 1f, 5f);
            LeanTween.rotateAroundLocal(fg3, Vector3.forward, 360f, 15f).setLoopClamp();
        }

        if (i == 4)
        {
            confettimaker.startConfetti();
        }

        if (i == 5)
        {
            // The two children cross in opposite directions (to x 11 over 13 s and x -11 over 15
            // s), each bouncing quickly to y -3.5 and tilting as it goes.
            LeanTween.moveLocalX(fg4.transform.GetChild(0).gameObject, 11f, 13f).setEaseInOutQuad().setLoopPingPong();
            LeanTween.moveLocalY(fg4.transform.GetChild(0).gameObject, -3.50f, 0.23f).setEaseInOutQuad().setLoopPingPong();
            LeanTween.rotateZ(fg4.transform.GetChild(0).gameObject, 1.3f, 0.45f).setEaseInOutQuad().setLoopPingPong();

            LeanTween.moveLocalX(fg4.transform.GetChild(1).gameObject, -11f, 15f).setEaseInOutQuad().setLoopPingPong();
            LeanTween.moveLocalY(fg4.transform.GetChild(1).gameObject, -3.50f, 0.19f).setEaseInOutQuad().setLoopPingPong();
            LeanTween.rotateZ(fg4.transform.GetChild(1).gameObject, 1.4f, 0.55f).setEaseInOutQuad().setLoopPingPong();
        }
    }

    private void doAuldEffect(int i)
    {
        if (i == 1)
        {
            // Steps 1 and 2 fade in fg2 and fg1 over 5 s each.
            LeanTween.alpha(fg2, 1f, 5f);
        }

        if (i == 2)
        {
            LeanTween.alpha(fg1, 1f, 5f);
        }

        if (i == 3)
        {
            // Each child blinks to full alpha and back once a second; the second child starts 0.5
            // s later, half a blink, so the two alternate.
            LeanTween.alpha(fg4.transform.GetChild(0).gameObject, 1f, 0.5f).setLoopPingPong().setEaseLinear();

            LeanTween.alpha(fg4.transform.GetChild(1).gameObject, 1f, 0.5f).setLoopPingPong().setEaseLinear().setDelay(0.5f);
        }

        if (i == 4)
        {
            // The blink loops from step 3 must be cancelled first, or they would keep raising the
            // alpha during this 2 s fade to 0.
            LeanTween.cancel(fg4.transform.GetChild(0).gameObject);
            LeanTween.cancel(fg4.transform.GetChild(1).gameObject);

            LeanTween.alpha(fg4.transform.GetChild(0).gameObject, 0f, 2f);
            LeanTween.alpha(fg4.transform.GetChild(1).gameObject, 0f, 2f);
        }

        if (i == 5)
        {
            LeanTween.alpha(fg3.transform.GetChild(0).gameObject, 1f, 0.25f);
            LeanTween.alpha(fg3.transform.GetChild(1).gameObject, 0.5f, 0.25f);
            // Child 0 pulses to 1.87x every 0.3 s and child 1 to 1.65x every 0.6 s, at alpha 1 and
            // 0.5.
            LeanTween.scale(fg3.transform.GetChild(0).gameObject, new Vector3(1.87f, 1.87f, 1f), 0.3f).setEaseInOutQuart().setLoopPingPong();
            LeanTween.scale(fg3.transform.GetChild(1).gameObject, new Vector3(1.65f, 1.65f, 1f), 0.6f).setEaseInOutQuart().setLoopPingPong();
        }

        if (i == 6)
        {
            LeanTween.rotateAroundLocal(fg5, new Vector3(0,0,1f), 360f, 10f).setEaseLinear().setLoopClamp();
            LeanTween.alpha(fg5, 1f, 10f);
        }

        if (i == 7)
        {
            // The four children light up 0.1 s apart. Each starts fading 0.05 s after its own
            // fade-in ends; for example, child 0 is on from 0 to 0.1 s and fades from 0.15 to 0.65
            // s.
            LeanTween.alpha(fg6.transform.GetChild(0).gameObject, 1f, 0.1f);
            LeanTween.alpha(fg6.transform.GetChild(1).gameObject, 1f, 0.1f).setDelay(0.1f);
            LeanTween.alpha(fg6.transform.GetChild(2).gameObject, 1f, 0.1f).setDelay(0.2f);
            LeanTween.alpha(fg6.transform.GetChild(3).gameObject, 1f, 0.1f).setDelay(0.3f);

            LeanTween.alpha(fg6.transform.GetChild(0).gameObject, 0f, 0.5f).setDelay(0.15f);
            LeanTween.alpha(fg6.transform.GetChild(1).gameObject, 0f, 0.5f).setDelay(0.25f);
            LeanTween.alpha(fg6.transform.GetChild(2).gameObject, 0f, 0.5f).setDelay(0.35f);
            LeanTween.alpha(fg6.transform.GetChild(3).gameObject, 0f, 0.5f).setDelay(0.45f);
        }

        if (i == 8)
        {
            confettimaker.startConfetti();
        }
    }

    private void doBaboonEffect(int i)
    {
        if (i == 1)
        {
            LeanTween.cancel(fg2);

            // Throws fg2 from y -15 up to y 15 in 0.65 s; the cancel and reset let a repeat start
            // from the bottom again.
            fg2.transform.localPosition = new Vector3(0, -15f, -0.15f);
            LeanTween.moveLocalY(fg2, 15f, 0.65f).setEaseOutQuad();
        }

        if (i == 2)
        {
            // baboonimagecounter picks which child of fg3 to flash. It is read before being
            // advanced, so fg3 must have at least 12 children (indexes 0 to 11).
            LeanTween.alpha(fg3.transform.GetChild(baboonimagecounter).gameObject,1f,0.1f);
            LeanTween.alpha(fg3.transform.GetChild(baboonimagecounter).gameObject, 0f, 0.5f).setDelay(0.15f).setEaseInQuart();

            // The child starts at 0.2x and grows to 1.3x in 0.5 s as it flashes to alpha 1 and
            // fades out from 0.15 s.
            fg3.transform.GetChild(baboonimagecounter).gameObject.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
            LeanTween.scale(fg3.transform.GetChild(baboonimagecounter).gameObject, new Vector3(1.3f, 1.3f, 1f), 0.5f).setEaseOutQuart();

            // Advances the counter so the next step 2 uses the next child; after child 11 it
            // becomes 12 and is reset to 0.
            baboonimagecounter++;

            if (baboonimagecounter > 11)
                baboonimagecounter = 0;
        }

        if (i == 3)
        {
            confettimaker.startConfetti();
        }

        if(i == 4)
        {
            // Spins one full turn backwards every 0.65 s, looping, while fading to 0.25 alpha.
            LeanTween.rotateAround(fg4, new Vector3(0 , 0, 1f),-360f, 0.65f).setLoopClamp();

            LeanTween.alpha(fg4, 0.25f, 1.5f).setEaseInOutQuart();
        }
    }

    private void doGodSaveEffect(int i)
    {
        if (i == 1)
        {
            // Steps 1 and 2 fade fg1 and fg2 in over 1.5 s.
            LeanTween.alpha(fg1, 1f, 1.5f).setEaseInOutQuart();
        }

        if (i == 2)
        {
            LeanTween.alpha(fg2, 1f, 1.5f).setEaseInOutQuart();
        }

        if (i == 3)
        {
            // Cross-fades: the fg1 and fg2 brought in by steps 1 and 2 go out while fg3 comes in,
            // all over the same 1.5 s.
            LeanTween.alpha(fg1, 0f, 1.5f).setEaseInOutQuart();
            LeanTween.alpha(fg2, 0f, 1.5f).setEaseInOutQuart();
            LeanTween.alpha(fg3, 1f, 1.5f).setEaseInOutQuart();
        }

        if (i == 4)
        {
            confettimaker.startConfetti();
        }
    }
}
