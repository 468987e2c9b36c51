/*
 * Builds the animated background for one song: buildBG takes a song key, stores it in songname and
 * runs the single switch case that matches it. Each case starts looping LeanTween animations on
 * the fg1–fg8 objects, on bgplane and on children of fullbgobject. Ping-pong loops swing out and
 * back, and clamp loops snap back to the start and repeat. Each case also fills
 * confettimaker.confcolors with that song's palette, and may set tickontempo and tickspeed and
 * schedule a repeating manualTick call. Many cases read
 * GlobalVariables.localsettings.acc_reduceflashing and, when it is on, use far longer durations or
 * hide and fade objects instead of animating them. Cases reach objects by fixed child indices, so
 * the scene objects and their child order must be in place before this runs.
 */
using UnityEngine;
using static GlobalVariables;
using System;


public partial class BGController : MonoBehaviour
{
    /// <summary>
    /// Sets up the background for the song key s in one pass. Every case ends in break, and there
    /// is no default case, so a key that matches nothing leaves everything except songname
    /// untouched. Nothing here cancels tweens or repeating invokes started earlier, so each call
    /// adds its animations on top of whatever is already running.
    /// </summary>
    private void buildBG(string s)
    {
        // Stored before the switch, so the key is recorded even when no case matches it.
        songname = s;
        // A C# string switch compares exactly and is case-sensitive, so "Mare" would not select
        // the "mare" case.
        switch (s)
        {
            case "mare":
                // Replaces the palette with a new one-entry array, so confetti for this song can
                // only take this single colour.
                confettimaker.confcolors = new Color[1];
                confettimaker.confcolors[0] = new UnityEngine.Color(1, 1, 1, 1);
                // The bottom row fg1–fg4 sits at y = −8 with x values −6, −2.5, 1 and 4.5, which
                // are 3.5 units apart.
                fg1.transform.localPosition = new Vector3(-6f, -8f, 0);
                fg2.transform.localPosition = new Vector3(-2.5f, -8f, 0);
                fg3.transform.localPosition = new Vector3(1f, -8f, 0);
                fg4.transform.localPosition = new Vector3(4.5f, -8f, 0);
                // The top row fg5–fg8 reuses the same four x values at y = +8, so each top object
                // sits straight above its bottom partner.
                fg5.transform.localPosition = new Vector3(-6f, 8f, 0);
                fg6.transform.localPosition = new Vector3(-2.5f, 8f, 0);
                fg7.transform.localPosition = new Vector3(1f, 8f, 0);
                fg8.transform.localPosition = new Vector3(4.5f, 8f, 0);

                // A 180° turn maps (x, y) to (−x, −y), and the x scale of −1 set just below flips
                // x first, so together they map (x, y) to (x, −y). The top row is therefore a
                // vertical mirror of the bottom row, not a rotated copy.
                fg5.transform.localEulerAngles = new Vector3(0, 0, 180f);
                fg6.transform.localEulerAngles = new Vector3(0, 0, 180f);
                fg7.transform.localEulerAngles = new Vector3(0, 0, 180f);
                fg8.transform.localEulerAngles = new Vector3(0, 0, 180f);

                fg5.transform.localScale = new Vector3(-1f, 1f, 1);
                fg6.transform.localScale = new Vector3(-1f, 1f, 1);
                fg7.transform.localScale = new Vector3(-1f, 1f, 1);
                fg8.transform.localScale = new Vector3(-1f, 1f, 1);

                // Hands a named effect keyword to doBGEffect. Each case passes one of the keywords
                // seen in this method, such as "spiral", "spiralslower", "spiralslowest",
                // "bounceslow" or "bouncefast".
                doBGEffect("spiral");

                break;
            case "anthem":

                // In this case ticks are driven by a timer instead of being left on tempo:
                // tickontempo is cleared, tickspeed is set, and manualTick is then scheduled.
                tickontempo = false;
                tickspeed = 1f;
                // InvokeRepeating first calls manualTick 0.75 s after this call and then every 1
                // s, at 1.75 s, 2.75 s and so on. It finds the method by its string name, so
                // renaming manualTick needs this string changed too.
                InvokeRepeating("manualTick", 0.75f, 1f);

                // A clamp loop moves fg2 linearly to this point over 8 s, then jumps back to where
                // it started and repeats.
                LeanTween.moveLocal(fg2, new Vector3(-1.68f, 0.3f, -0.21f), 8f).setEaseLinear().setLoopClamp();

                // Writes indices 0–2 into the confcolors array that is already there without
                // allocating a new one, so that array must hold at least three entries when this
                // case runs.
                confettimaker.confcolors[0] = new UnityEngine.Color(1, 1, 1, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(1, 0, 0, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(0, 0, 1, 1);

                doBGEffect("spiralslower");

                break;
            case "skiptomylou":
                // The tickbg timer only starts when testing_animations is set. It first fires
                // after 1 s and then every 0.75 s.
                if (testing_animations) { InvokeRepeating("tickbg", 1f, 0.75f); }
                // fg1 bobs up to y 0.45 in 0.21 s and back down, while its tilt to 5° takes 0.42 s
                // each way, starting 0.05 s later. So each tilt swing spans one full up-and-down
                // bob.
                LeanTween.moveLocalY(fg1, 0.45f, 0.21f).setEaseInOutQuart().setLoopPingPong();
                LeanTween.rotateZ(fg1, 5f, 0.42f).setDelay(0.05f).setEaseInOutQuart().setLoopPingPong();

                // fg2 and fg3 swing to +15° and −15° over the same 0.5 s, mirroring each other.
                // fg4 waits 0.25 s, half a swing, before it starts its own 0.5 s ping-pong.
                LeanTween.rotateZ(fg2, 15f, 0.5f).setEaseInOutQuad().setLoopPingPong();
                LeanTween.rotateZ(fg3, -15f, 0.5f).setEaseInOutQuad().setLoopPingPong();
                LeanTween.rotateZ(fg4, 179f, 0.5f).setDelay(0.25f).setEaseInOutQuad().setLoopPingPong();

                // Writes into the existing confcolors array with no new allocation, so at least
                // three slots must already exist.
                confettimaker.confcolors[0] = new UnityEngine.Color(1f, 1f, 1f, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(0.5f, 0.5f, 0.5f, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(0.75f, 0.75f, 0.75f, 1);

                doBGEffect("spiralslower");
                break;
            case "merengue":

                // Same three-slot precondition as the cases above: indices 0–2 are overwritten in
                // place.
                confettimaker.confcolors[0] = new Color(1f, 0.75f, 1f, 1);
                confettimaker.confcolors[1] = new Color(0.5f, 1f, 1f, 1);
                confettimaker.confcolors[2] = new Color(1f, 1f, 0.5f, 1);

                doBGEffect("spiral");
                break;
            case "baboons":

                // The tick is timer driven: manualTick starts 0.5 s after setup and repeats every
                // 3 s.
                tickontempo = false;
                tickspeed = 1f;
                InvokeRepeating("manualTick", 0.5f, 3f);

                confettimaker.confcolors[0] = new Color(1f, 1f, 1f, 1);
                confettimaker.confcolors[1] = new Color(1, 1, 1, 1);
                confettimaker.confcolors[2] = new Color(1, 1, 1, 1);

                // fg1 swings down to y −1.5 over 1 s each way. Its scale pulse to (1.4, 1.52) also
                // lasts 1 s but starts 0.4 s later, so it peaks out of step with the vertical
                // swing.
                LeanTween.moveLocalY(fg1, -1.5f, 1f).setEaseInOutQuad().setLoopPingPong();
                LeanTween.scale(fg1, new Vector3(1.4f, 1.52f, 1f), 1f).setDelay(0.4f).setEaseInOutQuart().setLoopPingPong();

                doBGEffect("spiralslower");
                break;
            case "warmup":
                // No InvokeRepeating is set here and tickspeed is not assigned, so tickspeed keeps
                // whatever value it already had.
                doBGEffect("spiralslowest");
                tickontempo = false;

                // Replaces the palette with a two-colour array, so only these two colours are
                // available for confetti.
                confettimaker.confcolors = new Color[2];
                confettimaker.confcolors[0] = new UnityEngine.Color(0.5f, 0f, 0.5f, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(0f, 0.5f, 0f, 1);

                break;
            case "tundra":

                // tickspeed is 3.85 and manualTick runs every 4 s, starting 0.5 s after setup.
                tickontempo = false;
                tickspeed = 3.85f;
                InvokeRepeating("manualTick", 0.5f, 4f);

                // fg5 is the only object animated for this song: it swings to local y 2 and back
                // on a 1 s ping-pong.
                LeanTween.moveLocalY(fg5, 2, 1f).setEaseInOutQuad().setLoopPingPong();

                break;
            case "ode":

                // tickspeed is set, but no manualTick timer is scheduled in this case.
                tickontempo = false;
                tickspeed = 3.85f;

                confettimaker.confcolors = new Color[1];
                confettimaker.confcolors[0] = new UnityEngine.Color(1, 1, 1, 1);

                // The first child of bgplane scrolls linearly to x −39.9 every 15 s and snaps
                // back, while bobbing to y 2.5 and back over 16 s each way. The two motions share
                // a cycle only every LCM(15, 32) = 480 s, so the combined path only lines up again
                // after that long.
                LeanTween.moveLocalX(bgplane.transform.GetChild(0).gameObject, -39.9f, 15f).setEaseLinear().setLoopClamp();
                LeanTween.moveLocalY(bgplane.transform.GetChild(0).gameObject, 2.5f, 16f).setEaseInOutQuad().setLoopPingPong();

                break;
            case "blowfly":

                // Indices 0–2 are overwritten without reallocating, so confcolors must already
                // have at least three slots.
                confettimaker.confcolors[0] = new UnityEngine.Color(1, 1, 1, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(1, 1, 0.5f, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(1f, 0.5f, 1, 1);

                tickontempo = false;
                tickspeed = 3.85f;
                // Ticks come from a timer: the first manualTick is 0.5 s after setup, then one
                // every 4 s.
                InvokeRepeating("manualTick", 0.5f, 4f);

                // fg1 makes a full −360° turn every 8 s at constant speed, and the clamp loop
                // restarts it for continuous spinning.
                LeanTween.rotateAroundLocal(fg1, new Vector3(0, 0, 1), -360, 8f).setEaseLinear().setLoopClamp();
                // fg2 eases to x −25 and back over 10 s each way. fg3 steps linearly to x −0.44
                // each second and snaps back, which gives a short repeating shift.
                LeanTween.moveLocalX(fg2, -25f, 10f).setEaseInOutQuint().setLoopPingPong();
                LeanTween.moveLocalX(fg3, -0.44f, 1f).setEaseLinear().setLoopClamp();

                // fg4 has three loops with different periods: drift 2 s, tilt 6 s and shrink to
                // 0.94 over 3.4 s. Because the periods differ, its combined motion does not repeat
                // on a short cycle.
                LeanTween.moveLocalX(fg4, 0.4f, 2f).setEaseInOutQuad().setLoopPingPong();
                LeanTween.rotateAroundLocal(fg4, new Vector3(0, 0, 1), -6f, 6f).setEaseInOutQuad().setLoopPingPong();
                LeanTween.scale(fg4, new Vector3(0.94f, 0.94f, 1), 3.4f).setEaseInOutQuad().setLoopPingPong();

                // Children 1 and 2 of fg4 flap to −39° and +39° in 0.08 s each way, with start
                // delays of 0.2 s and 0.25 s, so the pair moves 0.05 s out of phase.
                LeanTween.rotateAroundLocal(fg4.transform.GetChild(1).gameObject, new Vector3(0, 0, 1), -39f, 0.08f).setDelay(0.2f).setEaseInOutQuad().setLoopPingPong();
                LeanTween.rotateAroundLocal(fg4.transform.GetChild(2).gameObject, new Vector3(0, 0, 1), 39f, 0.08f).setDelay(0.25f).setEaseInOutQuad().setLoopPingPong();

                // fg5 makes a full −360° turn every 10 s.
                LeanTween.rotateAroundLocal(fg5, new Vector3(0, 0, 1), -360f, 10f).setEaseLinear().setLoopClamp();

                break;
            case "alsosprach":


                // tickspeed is 1.95 and manualTick runs every 3 s from 0.5 s onward.
                doBGEffect("spiralslowest");
                tickontempo = false;
                tickspeed = 1.95f;
                InvokeRepeating("manualTick", 0.5f, 3f);

                break;
            case "gladiators":


                // Allocates a fresh three-slot palette before filling it, unlike cases that write
                // into the existing array.
                confettimaker.confcolors = new Color[3];
                confettimaker.confcolors[0] = new UnityEngine.Color(1, 0, 0, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(1, 1, 1, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(1, 1, 0, 1);
                tickontempo = false;
                tickspeed = 0.35f;

                // The tickbg debug timer starts at 1 s and repeats every 1 s, but only when
                // testing_animations is true.
                if (testing_animations) { InvokeRepeating("tickbg", 1f, 1); }

                break;
            case "godsave":

                doBGEffect("spiralslowest");
                tickontempo = false;
                // tickspeed is 1.5, and manualTick fires every 2 s starting 0.5 s after setup.
                tickspeed = 1.5f;
                InvokeRepeating("manualTick", 0.5f, 2f);

                // Indices 0–2 are written into the existing palette, so it must already have three
                // entries.
                confettimaker.confcolors[0] = new UnityEngine.Color(1, 1, 1, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(1, 0.02f, 0.2f, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(0, 0.2f, 1, 1);

                break;
            case "eine":

                doBGEffect("spiralslowest");
                // fg1 scrolls linearly to x −30.85 over 20 s and snaps back to its start each
                // loop.
                LeanTween.moveLocalX(fg1, -30.85f, 20f).setEaseLinear().setLoopClamp();

                // fg6 and fg7 share the same −30° swing with a 2 s period. fg7 starts 1.5 s later,
                // so it runs three quarters of a swing behind fg6.
                LeanTween.rotateZ(fg6, -30f, 2f).setEaseInOutQuad().setLoopPingPong();
                LeanTween.rotateZ(fg7, -30f, 2f).setDelay(1.5f).setEaseInOutQuad().setLoopPingPong();

                // This case sets tickspeed without assigning tickontempo, so tickontempo keeps the
                // value it had before.
                tickspeed = 0.35f;

                confettimaker.confcolors = new Color[3];
                confettimaker.confcolors[0] = new UnityEngine.Color(0.92f, 0.75f, 0.85f, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(1, 0.8f, 1, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(1, 1, 1, 1);
                break;
            case "sugarplum":

                doBGEffect("spiralslowest");
                tickontempo = false;
                tickspeed = 0.5f;
                // tickspeed is 0.5 and manualTick runs every 1 s from 0.5 s onward.
                InvokeRepeating("manualTick", 0.5f, 1f);

                confettimaker.confcolors = new Color[2];
                confettimaker.confcolors[0] = new UnityEngine.Color(0.91f, 0.91f, 0.81f, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(0.82f, 0.82f, 0.76f, 1);
                break;
            case "havanagila":

                // Three existing palette slots are overwritten without reallocating.
                confettimaker.confcolors[0] = new Color(1, 1, 1, 1);
                confettimaker.confcolors[1] = new Color(0.85f, 0.85f, 0.85f, 1);
                confettimaker.confcolors[2] = new Color(0.75f, 0.75f, 0.75f, 1);

                tickontempo = false;
                // bgplane moves to (−0.12, −2, 10) over 25 s on a clamp loop, snapping back each
                // time. No ease method is called on this tween.
                LeanTween.moveLocal(bgplane, new Vector3(-0.12f, -2, 10), 25f).setLoopClamp();

                // fg1 shrinks to 0.92 with a 0.75 s period and fg2 grows to 1.2 with a 0.95 s
                // period. The periods differ, so the two pulses drift in and out of step.
                LeanTween.scale(fg1, new Vector3(0.92f, 0.92f, 1), 0.75f).setEaseInOutQuart().setLoopPingPong();

                LeanTween.scale(fg2, new Vector3(1.2f, 1.2f, 1), 0.95f).setEaseInOutQuart().setLoopPingPong();


                break;
            case "ballgame":

                doBGEffect("spiralslower");

                // Indices 0–2 are written into the existing array, so three slots must already
                // exist.
                confettimaker.confcolors[0] = new UnityEngine.Color(0.75f, 0.75f, 0.75f, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(1, 0.65f, 0.65f, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(0.65f, 0.865f, 1, 1);
                // Resets the shared bballphotoindex counter to 0. The marsholst and funiculi cases
                // reset the same counter.
                bballphotoindex = 0;
                // Alpha 0 makes fg1's sprite fully transparent, while its RGB stays white.
                fg1.transform.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
                // Sets the world position, not the local one, so fg2 ends up at (100, 100)
                // whatever its parent's transform is.
                fg2.transform.position = new Vector3(100f, 100f, -0.21f);
                // Enumerating a Transform visits only its direct children, and each child must
                // have a SpriteRenderer or GetComponent returns null and the assignment fails.
                foreach (Transform t in fg3.transform)
                {
                    t.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
                }
                break;
            case "entertainer":



                // Writes three entries into the current palette in place.
                confettimaker.confcolors[0] = new UnityEngine.Color(1, 1, 1, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(1, 1, 0.85f, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(0.75f, 0.75f, 0.65f, 1);

                // Uses the "bounceslow" effect. tickontempo is not assigned here, so it keeps its
                // previous value.
                doBGEffect("bounceslow");
                tickspeed = 0.95f;
                break;
            case "starsandstripes":



                // Allocates a new three-colour palette before filling it.
                confettimaker.confcolors = new Color[3];
                confettimaker.confcolors[0] = new UnityEngine.Color(0.03f, 0.3f, 0.7f, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(0.9f, 0.18f, 0.13f, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(0.84f, 0.88f, 0.88f, 1);

                doBGEffect("spiralslower");
                tickspeed = 0.40f;
                break;
            case "ocanada":

                // Starts the slowest spiral effect and keeps the palette to two colours.
                doBGEffect("spiralslowest");



                confettimaker.confcolors = new Color[2];
                confettimaker.confcolors[0] = new UnityEngine.Color(1, 1, 1, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(1, 0.2f, 0.2f, 1);

                // fg1 fades toward alpha 0 while fg2 fades toward alpha 1, both on 1 s InOutQuint
                // ping-pongs started together. They move in opposite directions in lockstep, and
                // how much they overlap depends on the alphas they start with.
                LeanTween.alpha(fg1, 0, 1f).setEaseInOutQuint().setLoopPingPong();
                LeanTween.alpha(fg2, 1, 1).setEaseInOutQuint().setLoopPingPong();
                break;
            case "jarabe":

                doBGEffect("spiralslowest");
                tickontempo = false;



                confettimaker.confcolors = new Color[3];
                confettimaker.confcolors[0] = new UnityEngine.Color(1, 1, 1, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(1, 0.2f, 0.2f, 1);
                // The three-argument Color constructor sets alpha to 1, so this entry is as opaque
                // as the others.
                confettimaker.confcolors[2] = new UnityEngine.Color(0.09f, 0.45f, 0.26f);
                break;
            case "beethovensfifth":

                doBGEffect("spiralslowest");

                // Three olive shades that step down by 0.1 per channel from slot 0 to slot 2.
                confettimaker.confcolors = new Color[3];
                confettimaker.confcolors[0] = new UnityEngine.Color(0.78f, 0.8f, 0.63f, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(0.68f, 0.7f, 0.53f, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(0.58f, 0.6f, 0.43f, 1);

                tickontempo = false;
                tickspeed = 0.35f;

                // fg6 pulses to 1.02 scale over 2 s each way. fg8 slides diagonally to (−20.47,
                // 20.47) every 5 s and snaps back. fg7 makes a slow −360° turn every 30 s.
                LeanTween.scale(fg6, new Vector3(1.02f, 1.02f, 1), 2).setEaseInOutQuart().setLoopPingPong();
                LeanTween.moveLocal(fg8, new Vector3(-20.47f, 20.47f, -0.1f), 5).setEaseLinear().setLoopClamp();
                LeanTween.rotateAroundLocal(fg7, new Vector3(0, 0, 1), -360f, 30f).setEaseLinear().setLoopClamp();

                // The tickbg test timer, 1 s delay and 1 s repeat, runs only when
                // testing_animations is set.
                if (testing_animations) { InvokeRepeating("tickbg", 1f, 1); }

                break;
            case "williamtell":

                // New three-colour palette for this song.
                confettimaker.confcolors = new Color[3];
                confettimaker.confcolors[0] = new UnityEngine.Color(0.64f, 0.7f, 0.16f, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(0.88f, 0.42f, 0.13f, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(0.998f, 0.91f, 0.86f, 1);

                // Animates the first eight children of fg1, so fg1 needs at least eight children.
                // Each child starts 0.1·v s later than the one before it (child 0 at 0 s, child 7
                // at 0.7 s), which sends a wave across them.
                for (int v = 0; v < 8; v++)
                {

                    // Each child stretches to a Y scale of 1.02 and back in 0.25 s each way.
                    LeanTween.scaleY(fg1.transform.GetChild(v).gameObject, 1.02f, .25f).setEaseInOutQuad().setLoopPingPong().setDelay(0.1f * v);
                    // The tilt target is read once, at setup: the child's current Z angle minus 3.
                    // A child starting at 10° therefore swings between 10° and 7°.
                    LeanTween.rotateLocal(fg1.transform.GetChild(v).gameObject, new Vector3(0, 0, fg1.transform.GetChild(v).localEulerAngles.z - 3f), 0.25f).setEaseInOutQuad().setLoopPingPong().setDelay(0.1f * v);
                }




                tickontempo = false;
                tickspeed = 0.35f;
                // A one-shot, near-instant move of fg1 to local y 20. The children's tweens above
                // are local to fg1, so they keep running after it moves.
                LeanTween.moveLocalY(fg1, 20f, 0.1f).setEaseLinear();
                break;
            case "rosamunde":

                doBGEffect("spiral");

                // Allocates three palette slots and fills two of them here.
                confettimaker.confcolors = new Color[3];
                confettimaker.confcolors[0] = new UnityEngine.Color(1, 1, 1, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(0.21f, 0.8f, 1f, 1);

                // This is the only case in this method that sets tickontempo to true.
                tickontempo = true;
                tickspeed = 0.35f;

                // fg1 drifts linearly to (1.89, −1.86) over 8 s and snaps back each loop.
                LeanTween.moveLocal(fg1, new Vector3(1.89f, -1.86f, -0.05f), 8f).setEaseLinear().setLoopClamp();




                break;
            case "bluedanube":

                doBGEffect("spiralslowest");

                // fg4 swings to −45° only when reduced flashing is off. With it on, fg4 stays
                // still.
                if (!GlobalVariables.localsettings.acc_reduceflashing)
                {
                    LeanTween.rotateZ(fg4, -45, 3.0833333f).setEaseInOutQuad().setLoopPingPong();
                }


                // A single-colour palette.
                confettimaker.confcolors = new Color[1];
                confettimaker.confcolors[0] = new UnityEngine.Color(0.93f, 0.91f, 0.81f, 1);

                tickontempo = false;
                tickspeed = 0.35f;

                break;
            case "skabone":

                // Uses the "bouncefast" effect. fg2 then slides to (2.44, 0.1) every 2 s on a
                // clamp loop.
                doBGEffect("bouncefast");

                LeanTween.moveLocal(fg2, new Vector3(2.44f, 0.1f, -0.21f), 2f).setEaseLinear().setLoopClamp();

                // A four-colour palette.
                confettimaker.confcolors = new Color[4];
                confettimaker.confcolors[0] = new UnityEngine.Color(1, 0.25f, 1, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(1, 0.4f, 0, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(0, 1, 0, 1);
                confettimaker.confcolors[3] = new UnityEngine.Color(0.2f, 1, 1, 1);

                tickontempo = false;
                tickspeed = 0.35f;

                break;
            case "auld":

                doBGEffect("spiral");

                // fg3's third child rotates to 130° over 5 s and moves to x 3 over 7 s. With
                // different periods, its turn and slide drift apart over time.
                LeanTween.rotateZ(fg3.transform.GetChild(2).gameObject, 130f, 5f).setEaseInOutQuart().setLoopPingPong();
                LeanTween.moveLocalX(fg3.transform.GetChild(2).gameObject, 3, 7).setEaseInOutQuart().setLoopPingPong();
                confettimaker.confcolors = new Color[3];
                confettimaker.confcolors[0] = new Color(1, 1, 1, 1);
                confettimaker.confcolors[1] = new Color(1, 1, 0.9f, 1);
                confettimaker.confcolors[2] = new Color(1, 0.9f, 0.8f, 1);

                // fg1 makes a full +360° turn every 20 s, and fg6 sways to 15° and back.
                LeanTween.rotateAroundLocal(fg1, new Vector3(0, 0, 1), 360, 20f).setEaseLinear().setLoopClamp();
                LeanTween.rotateZ(fg6, 15f, 0.60415f).setEaseInOutQuad().setLoopPingPong();

                tickontempo = false;
                // tickspeed is 10, with no manualTick timer in this case.
                tickspeed = 10f;


                break;
            case "freeplay":

                // fg1–fg4 each move to a different point on clamp loops of 3, 1.5, 1.75 and 0.85
                // s, snapping back each time. No ease method is called on these tweens.
                LeanTween.moveLocal(fg1, new Vector3(8.32f, -12.23f, -0.18f), 3f).setLoopClamp();
                LeanTween.moveLocal(fg2, new Vector3(11.84f, -12.13f, -0.2f), 1.5f).setLoopClamp();
                LeanTween.moveLocal(fg3, new Vector3(2.22f, -14.23f, -0.1f), 1.75f).setLoopClamp();
                LeanTween.moveLocal(fg4, new Vector3(6.63f, -14.31f, -0.22f), 0.85f).setLoopClamp();
                // Both rotation axes lie along Z. An axis along −Z with −360° turns the same way
                // as an axis along +Z with +360°, so fg5 and fg6 spin in the same direction, at 2
                // s and 5 s per turn.
                LeanTween.rotateAroundLocal(fg5, new Vector3(0, 0, 360f), 360f, 2f).setLoopClamp();
                LeanTween.rotateAroundLocal(fg6, new Vector3(0, 0, -360f), -360f, 5f).setLoopClamp();
                // fg8 and fullbgobject's child 1 → child 8 ease to scale 1 and back, on 2 s and 3
                // s half-cycles.
                LeanTween.scale(fg8, new Vector3(1, 1, 1), 2f).setEaseInOutQuad().setLoopPingPong();
                LeanTween.scale(fullbgobject.transform.GetChild(1).GetChild(8).gameObject, new Vector3(1, 1, 1), 3f).setEaseInOutQuad().setLoopPingPong();

                break;
            case "einefinal":

                // manualTick first runs 0.1 s after this call, which is after buildBG has
                // returned. Setting tickontempo further down in this case therefore still takes
                // effect before the first tick.
                tickspeed = 0.55f;
                InvokeRepeating("manualTick", 0.1f, 0.6f);

                // Children 2, 3 and 4 of bgplane are held in locals for the scrolling tweens
                // below.
                GameObject fgeo = bgplane.transform.GetChild(2).gameObject;
                GameObject fgre = bgplane.transform.GetChild(3).gameObject;
                GameObject fgry = bgplane.transform.GetChild(4).gameObject;

                // All three layers scroll to x −13.88 and snap back, at speeds of about 13.88,
                // 9.44 and 7.42 units per second (13.88 divided by 1, 1.47 and 1.87 s).
                LeanTween.moveLocalX(fgeo, -13.88f, 1f).setEaseLinear().setLoopClamp();
                LeanTween.moveLocalX(fgre, -13.88f, 1.47f).setEaseLinear().setLoopClamp();
                LeanTween.moveLocalX(fgry, -13.88f, 1.87f).setEaseLinear().setLoopClamp();

                doBGEffect("bouncefast");

                // A one-entry palette of opaque black.
                confettimaker.confcolors = new Color[1];
                confettimaker.confcolors[0] = new UnityEngine.Color(0, 0, 0, 1);
                tickontempo = false;

                // A one-shot fade: after 3 s, the first child of fg1 eases to alpha 0.4 over 10 s,
                // reaching it at 13 s.
                LeanTween.alpha(fg1.transform.GetChild(0).gameObject, 0.4f, 10f).setDelay(3).setEaseInOutQuad();


                // fg1 swings on X every 0.5 s and on Y every 0.4 s. The combined motion repeats
                // every 2 s, the LCM of the 1 s and 0.8 s full cycles.
                LeanTween.moveLocalX(fg1, -2, 0.5f).setEaseInOutQuad().setLoopPingPong();
                LeanTween.moveLocalY(fg1, 1.25f, 0.4f).setEaseInOutQuad().setLoopPingPong();

                break;
            case "birthday":

                tickontempo = false;
                tickspeed = 0.55f;
                // Same timer as einefinal: tickspeed 0.55, with manualTick starting at 0.1 s and
                // repeating every 0.6 s.
                InvokeRepeating("manualTick", 0.1f, 0.6f);


                LeanTween.rotateZ(fg3, 25f, 1f).setLoopPingPong().setEaseInOutQuad();
                // Six opaque primary and secondary colours plus white.
                confettimaker.confcolors = new Color[6];
                confettimaker.confcolors[0] = new UnityEngine.Color(1, 0, 0, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(1, 1, 0, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(1, 0, 1, 1);
                confettimaker.confcolors[3] = new UnityEngine.Color(0, 1, 0, 1);
                confettimaker.confcolors[4] = new UnityEngine.Color(0, 0, 1, 1);
                confettimaker.confcolors[5] = new UnityEngine.Color(1, 1, 1, 1);
                break;
            case "areuready":

                tickontempo = false;
                tickspeed = 0.55f;
                // Uses a 0.6 s manualTick timer and the standard spiral effect.
                InvokeRepeating("manualTick", 0.1f, 0.6f);
                doBGEffect("spiral");

                confettimaker.confcolors = new Color[1];
                confettimaker.confcolors[0] = new UnityEngine.Color(0, 0, 0, 1);
                // The first two children of fg1 ease to x −0.1 and −0.45 over 8 s each way, so the
                // second child moves more than four times as far in the same time.
                LeanTween.moveLocalX(fg1.transform.GetChild(0).gameObject, -0.1f, 8).setLoopPingPong().setEaseInOutQuad();
                LeanTween.moveLocalX(fg1.transform.GetChild(1).gameObject, -0.45f, 8).setLoopPingPong().setEaseInOutQuad();

                break;
            case "killbots":




                // tickontempo is cleared, but no tick timer is started for this song.
                tickontempo = false;


                // Four greens with the green channel falling by 0.2 from 1 to 0.4.
                confettimaker.confcolors = new Color[4];
                confettimaker.confcolors[0] = new UnityEngine.Color(0, 1, 0, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(0, 0.8f, 0, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(0, 0.6f, 0, 1);
                confettimaker.confcolors[3] = new UnityEngine.Color(0, 0.4f, 0, 1);

                // bgplane's first child scrolls to x −20.45 every 85 s and snaps back. Its
                // vertical swing lasts 42 s each way, 84 s per full cycle, so the two motions
                // nearly line up each loop.
                LeanTween.moveLocalX(bgplane.transform.GetChild(0).gameObject, -20.45f, 85).setLoopClamp().setEaseLinear();
                LeanTween.moveLocalY(bgplane.transform.GetChild(0).gameObject, -1f, 42f).setLoopPingPong().setEaseInOutQuart();

                break;
            case "chopsticks":



                tickontempo = false;

                confettimaker.confcolors = new Color[2];
                confettimaker.confcolors[0] = new UnityEngine.Color(1, 1, 1, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(0.1f, 0.1f, 0.1f, 1);


                // fg2, fg3 and fg1 move on slow InOutQuart ping-pongs of 8, 5 and 10 s, so their
                // extremes rarely coincide.
                LeanTween.moveLocalX(fg2, 10, 8).setLoopPingPong().setEaseInOutQuart();
                LeanTween.rotateZ(fg3, 15, 5).setLoopPingPong().setEaseInOutQuart();
                LeanTween.rotateZ(fg1, 57, 10).setLoopPingPong().setEaseInOutQuart();

                // Lays out seven children of fg1 as a stack, so fg1 needs at least seven children.
                // For child v: grey = 0.8 − 0.1·v, y = 2·v, z = 0.01·v and scale = 1 − 0.02·v.
                // Child 0 is grey 0.8 at y 0 with scale 1, and child 6 is grey 0.2 at y 12, z
                // 0.06, with scale 0.88.
                for (int v = 0; v < 7; v++)
                {
                    fg1.transform.GetChild(v).GetComponent<SpriteRenderer>().color = new Color(0.8f - (v * 0.1f), 0.8f - (v * 0.1f), 0.8f - (v * 0.1f), 1);
                    // The small z step keeps each child at a distinct depth, so the children are
                    // drawn in a fixed order.
                    fg1.transform.GetChild(v).transform.localPosition = new Vector3(0, v * 2, v * 0.01f);
                    fg1.transform.GetChild(v).transform.localScale = new Vector3(1 - (v * 0.02f), 1 - (v * 0.02f), 1);
                    // Each child swings to x = 5 − 1.4·v over 4 s: 5 for child 0, down to −3.4 for
                    // child 6. The lower children therefore sweep right and the higher ones sweep
                    // left.
                    LeanTween.moveLocalX(fg1.transform.GetChild(v).gameObject, 5 - (v * 1.4f), 4).setLoopPingPong().setEaseInOutQuad();

                }


                break;
            case "jinglebells":

                tickontempo = false;
                doBGEffect("spiral");

                // A three-colour palette in muted cream, red and green.
                confettimaker.confcolors = new Color[3];
                confettimaker.confcolors[0] = new UnityEngine.Color(0.8f, 0.82f, 0.58f, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(0.79f, 0.25f, 0.18f, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(0.33f, 0.51f, 0.3f, 1);

                // Places fg2's first four children in a row at y 7 with x = −6 + 3·v (−6, −3, 0,
                // 3), then hides them all. None of them are visible until something activates
                // them.
                for (int v = 0; v < 4; v++)
                {

                    fg2.transform.GetChild(v).transform.localPosition = new Vector3(-6 + (v * 3), 7, 0);
                    fg2.transform.GetChild(v).gameObject.SetActive(false);
                }

                // The first two children of fg1 start hidden.
                fg1.transform.GetChild(0).gameObject.SetActive(false);
                fg1.transform.GetChild(1).gameObject.SetActive(false);
                // fg3 swings to 15° over 3 s each way.
                LeanTween.rotateZ(fg3, 15, 3f).setLoopPingPong().setEaseInOutQuart();

                break;
            case "sakura":

                tickontempo = false;
                doBGEffect("spiralslowest");

                confettimaker.confcolors = new Color[3];
                confettimaker.confcolors[0] = new UnityEngine.Color(1, 0.4f, 0.39f, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(1f, 0.5f, 0.49f, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(1, 0.3f, 0.29f, 1);

                // fg5 swings to 35°, and its first two children fade to alpha 0 within 0.1 s, so
                // only fg5 itself stays visible.
                LeanTween.rotateZ(fg5, 35, 3f).setLoopPingPong().setEaseInOutQuart();
                LeanTween.alpha(fg5.transform.GetChild(0).gameObject, 0f, 0.1f);
                LeanTween.alpha(fg5.transform.GetChild(1).gameObject, 0f, 0.1f);

                // fg4 drifts over 16 s while its first child drifts over 13 s in fg4's local
                // space. The child's on-screen path is the sum of the two motions.
                LeanTween.moveLocal(fg4, new Vector3(-1.5f, 0.5f, -0.15f), 16f).setLoopPingPong().setEaseInOutQuart();
                // The y target 0 − 3.95 is simply −3.95.
                LeanTween.moveLocal(fg4.transform.GetChild(0).gameObject, new Vector3(0.16f, 0 - 3.95f, -0.05f), 13f).setLoopPingPong().setEaseInOutQuart();


                break;
            case "taps":



                tickontempo = false;


                // The palette holds white only.
                confettimaker.confcolors = new Color[1];
                confettimaker.confcolors[0] = new UnityEngine.Color(1, 1, 1, 1);

                // fullbgobject's child 0 → child 0 drifts to x 2.3 over 60 s each way.
                LeanTween.moveLocalX(fullbgobject.transform.GetChild(0).GetChild(0).gameObject, 2.3f, 60f).setEaseLinear().setLoopPingPong();

                // fg4 and fg5 both wait 22 s and then fade over 13 s, reaching alpha 0.7 and 0.9
                // at 35 s. These fades do not loop.
                LeanTween.alpha(fg4, 0.7f, 13f).setEaseInOutQuad().setDelay(22f);

                LeanTween.alpha(fg5, 0.9f, 13f).setEaseInOutQuad().setDelay(22f);


                break;
            case "lamars":

                tickontempo = false;
                doBGEffect("spiral");
                // A three-colour palette of white, red and blue.
                confettimaker.confcolors = new Color[3];
                confettimaker.confcolors[0] = new UnityEngine.Color(1, 1, 1, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(1, 0.15f, 0.15f, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(0.05f, 0.1f, 1, 1);

                break;
            case "silentnight":

                tickontempo = false;
                doBGEffect("spiralslower");

                // fg1's first two children drift to nearby targets over the same 10 s ping-pong.
                // The second child sits 0.1 nearer in z.
                LeanTween.moveLocal(fg1.transform.GetChild(0).gameObject, new Vector3(-1, -1.5f, 0), 10).setLoopPingPong().setEaseInOutQuart();
                LeanTween.moveLocal(fg1.transform.GetChild(1).gameObject, new Vector3(-1.35f, -1.5f, -0.1f), 10).setLoopPingPong().setEaseInOutQuart();

                // fg2's first two children mirror each other, moving to x +3 and −3 over 9 s. Its
                // third child turns once every 20 s, using rotateAround instead of the
                // rotateAroundLocal used elsewhere.
                LeanTween.moveLocalX(fg2.transform.GetChild(0).gameObject, 3, 9).setLoopPingPong().setEaseInOutQuad();
                LeanTween.moveLocalX(fg2.transform.GetChild(1).gameObject, -3, 9).setLoopPingPong().setEaseInOutQuad();
                LeanTween.rotateAround(fg2.transform.GetChild(2).gameObject, new Vector3(0, 0, 1), 360f, 20f).setLoopClamp().setEaseLinear();

                // fg5 and fg6 both tilt to −20°, with periods of 3 s and 2 s.
                LeanTween.rotateZ(fg5, -20f, 3).setLoopPingPong().setEaseInOutQuad();
                LeanTween.rotateZ(fg6, -20f, 2).setLoopPingPong().setEaseInOutQuad();
                // A four-colour palette.
                confettimaker.confcolors = new Color[4];
                confettimaker.confcolors[0] = new UnityEngine.Color(1, 1, 1, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(0, 1, 1, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(0.7f, 0, 0.7f, 1);
                confettimaker.confcolors[3] = new UnityEngine.Color(0, 0.5f, 0.8f, 1);

                break;
            case "cmdrtokyo":

                tickontempo = false;
                doBGEffect("spiralslower");


                // GetComponentsInChildren collects the SpriteRenderers on fg3 itself and on its
                // active descendants, and stores them in robotsprites for the colour tween below.
                robotsprites = fg3.gameObject.GetComponentsInChildren<SpriteRenderer>();
                foreach (SpriteRenderer s1 in robotsprites)
                {
                    // Starts every collected sprite at opaque black.
                    s1.color = new Color(0, 0, 0, 1);
                }
                // Snaps fg3 to a 1.5 scale far below the view (y −15) before the tweens below
                // bring it in.
                fg3.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
                fg3.transform.localPosition = new Vector3(-0.5f, -15f, -0.25f);

                // Timeline: the rise to y −1.25 runs from 1 s to 22 s, the shrink to 0.95 from 11
                // s to 22 s, and the colour ramp from 19 s to 22 s. All three finish together at
                // 22 s.
                LeanTween.scale(fg3, new Vector3(0.95f, 0.95f, 0.95f), 11).setDelay(11).setEaseInOutQuart();
                LeanTween.moveLocalY(fg3, -1.25f, 21f).setDelay(1f).setEaseInOutQuart();
                // Tweens a plain float from 0 to 1, and each frame's value recolours the sprites.
                // The lambda reads the robotsprites field on every update, so it follows any later
                // reassignment of that field.
                LeanTween.value(0, 1, 3f).setDelay(19f).setEaseInOutQuad().setOnUpdate((float val) =>
                {
                    foreach (SpriteRenderer sprite in robotsprites)
                    {
                        // The colour scales with val toward (0.5, 0.6, 0.7). At val 0.5 the
                        // sprites are (0.25, 0.3, 0.35), and at val 1 they reach the full bluish
                        // grey.
                        sprite.color = new Color(val * 0.5f, val * 0.6f, val * 0.7f, 1f);
                    }
                }
                );

                // fg1 drifts to x −1.25 over 8 s and pulses to scale 1.04 over 7 s, so the two
                // motions slowly drift out of step.
                LeanTween.moveLocalX(fg1, -1.25f, 8).setEaseInOutQuart().setLoopPingPong();
                LeanTween.scale(fg1, new Vector3(1.04f, 1.04f, 1f), 7).setEaseInOutQuart().setLoopPingPong();


                // fg2 turns +360° every 8 s while fg7 turns −360° every 6 s, so they spin in
                // opposite directions.
                LeanTween.rotateAroundLocal(fg2, new Vector3(0, 0, 1), 360f, 8f).setLoopClamp().setEaseLinear();
                LeanTween.rotateAroundLocal(fg7, new Vector3(0, 0, 1), -360f, 6f).setLoopClamp().setEaseLinear();

                // A magenta ramp: the first four entries fade the green channel from 1 to 0, and
                // the last two darken the result.
                confettimaker.confcolors = new Color[6];
                confettimaker.confcolors[0] = new UnityEngine.Color(1, 1, 1, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(1, 0.7f, 1, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(1, 0.4f, 1, 1);
                confettimaker.confcolors[3] = new UnityEngine.Color(1, 0, 1, 1);
                confettimaker.confcolors[4] = new UnityEngine.Color(0.8f, 0, 0.8f, 1);
                confettimaker.confcolors[5] = new UnityEngine.Color(0.6f, 0, 0.6f, 1);
                break;
            case "marsholst":

                // Resets both shared counters, bballphotoindex and baboonimagecounter, to 0.
                bballphotoindex = 0;
                baboonimagecounter = 0;

                tickontempo = false;
                tickspeed = 1;
                // tickspeed is 1, with manualTick starting at 0.1 s and repeating every 1.1 s.
                InvokeRepeating("manualTick", 0.1f, 1.1f);
                doBGEffect("spiralslower");

                // Snaps fg1 to scale 1.6, then shrinks it once to 0.85 over 10 s. There is no
                // loop, so it stays at 0.85.
                fg1.transform.localScale = new Vector3(1.6f, 1.6f, 1f);
                LeanTween.scale(fg1, new Vector3(.85f, .85f, 1), 10).setEaseInOutQuad();


                // A single opaque red.
                confettimaker.confcolors = new Color[1];
                confettimaker.confcolors[0] = new UnityEngine.Color(1f, 0f, 0f, 1);
                break;
            case "funiculi":
                // Resets bballphotoindex to 0, as the ballgame and marsholst cases also do.
                bballphotoindex = 0;
                tickontempo = false;
                doBGEffect("spiral");
                // A three-colour palette.
                confettimaker.confcolors = new Color[3];
                confettimaker.confcolors[0] = new UnityEngine.Color(0.8f, 0, 0, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(0, 0.8f, 0, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(0.9f, 0.9f, 0.9f, 1);

                break;
            case "gymnopedie":

                tickontempo = false;
                // fg6 and fg7 swing in opposite directions (+25° and −25°) with periods of 2.6667
                // s and 3.6667 s, so their timing keeps changing.
                LeanTween.rotateZ(fg6, 25f, 2.6667f).setEaseInOutQuad().setLoopPingPong();
                LeanTween.rotateZ(fg7, -25f, 3.6667f).setEaseInOutQuad().setLoopPingPong();

                // fg1 starts at (0.7, 0.4). It swings to x −0.7 over 8 s, and to y −0.4 over 9 s
                // after a 2 s delay.
                fg1.transform.localPosition = new Vector3(0.7f, 0.4f, -0.1f);
                LeanTween.moveLocalX(fg1, -0.7f, 8f).setLoopPingPong().setEaseInOutQuad();
                LeanTween.moveLocalY(fg1, -0.4f, 9f).setDelay(2).setLoopPingPong().setEaseInOutQuad();

                // For each of fg1's first four children, the scale pulse and the fade-in start at
                // v·4 s: 0, 4, 8 and 12 s.
                for (int v = 0; v < 4; v++)
                {
                    LeanTween.scale(fg1.transform.GetChild(v).gameObject, new Vector3(1.95f, 1.95f, 1), 5f).setDelay(v * 4).setEaseInOutQuart().setLoopPingPong();
                    // The fade on the last child runs from 12 s to 16 s, and its onComplete calls
                    // resetGymnopedieBG once. That callback is passed as a method reference, not
                    // by name.
                    if (v == 3)
                    {
                        LeanTween.alpha(fg1.transform.GetChild(v).gameObject, 1f, 4f).setDelay(v * 4).setEaseInOutQuart().setOnComplete(resetGymnopedieBG);
                    }
                    else
                    {
                        LeanTween.alpha(fg1.transform.GetChild(v).gameObject, 1f, 4f).setDelay(v * 4).setEaseInOutQuart();
                    }

                }

                // Three greys stepping down by 0.1.
                confettimaker.confcolors = new Color[3];
                confettimaker.confcolors[0] = new UnityEngine.Color(1, 1, 1, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(0.9f, 0.9f, 0.9f, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(0.8f, 0.8f, 0.8f, 1);

                break;
            case "omacdonald":

                tickontempo = false;
                doBGEffect("spiral");


                // fg2's first child turns +360° every 10 s.
                LeanTween.rotateAroundLocal(fg2.transform.GetChild(0).gameObject, new Vector3(0, 0, 1), 360f, 10f).setLoopClamp().setEaseLinear();
                // Each of fg4's first eight children gets its own random start delay between 0.01
                // and 0.99 s, so their 1 s wobbles fall out of sync. fg4 needs at least eight
                // children.
                for (int j = 0; j < 8; j++)
                {
                    LeanTween.rotateZ(fg4.transform.GetChild(j).gameObject, 5f, 1f).setDelay(UnityEngine.Random.Range(0.01f, 0.99f)).setLoopPingPong().setEaseInOutQuart();

                }
                // fg1's first two children slide in opposite directions (−0.25 and +0.25), with
                // the second starting 0.4 s later. Their 0.5 s scale pulses are offset by 0.2 s.
                LeanTween.moveLocalX(fg1.transform.GetChild(0).gameObject, -0.25f, 1f).setEaseInOutQuad().setLoopPingPong();
                LeanTween.moveLocalX(fg1.transform.GetChild(1).gameObject, 0.25f, 1f).setEaseInOutQuad().setLoopPingPong().setDelay(0.4f);
                LeanTween.scale(fg1.transform.GetChild(0).gameObject, new Vector3(0.9f, 0.9f, 1), 0.5f).setEaseInOutQuad().setLoopPingPong();
                LeanTween.scale(fg1.transform.GetChild(1).gameObject, new Vector3(0.9f, 0.9f, 1), 0.5f).setEaseInOutQuad().setLoopPingPong().setDelay(0.2f);


                // A four-colour palette.
                confettimaker.confcolors = new Color[4];
                confettimaker.confcolors[0] = new Color(1, 1, 1, 1);
                confettimaker.confcolors[1] = new Color(0.8f, 0.8f, 0.8f, 1);
                confettimaker.confcolors[2] = new Color(1f, 0f, 0f, 1);
                confettimaker.confcolors[3] = new Color(1f, 0.3f, 0.3f, 1);

                break;
            case "sailorshornpipe":


                tickontempo = false;
                doBGEffect("spiral");

                // For fg1's first three children, the x target is −1.25 − 1.25·j (−1.25, −2.5,
                // −3.75), the y target is the child's current y plus 0.35, and the bob delays are
                // 0, 0.33 and 0.66 s.
                for (int j = 0; j < 3; j++)
                {
                    LeanTween.moveLocalX(fg1.transform.GetChild(j).gameObject, -1.25f - (1.25f * j), 6f).setLoopPingPong().setEaseInOutQuad();
                    LeanTween.moveLocalY(fg1.transform.GetChild(j).gameObject, fg1.transform.GetChild(j).localPosition.y + 0.35f, 1f).setDelay(j * 0.33f).setLoopPingPong().setEaseInOutQuad();


                }

                // fg2 bobs to y −4.5, squashes to a Y scale of 0.55 starting 0.3 s later, and
                // tilts to −5°, all with InOutQuint easing.
                LeanTween.moveLocalY(fg2, -4.5f, 1f).setLoopPingPong().setEaseInOutQuint();
                LeanTween.scaleY(fg2, 0.55f, 1f).setLoopPingPong().setDelay(0.3f).setEaseInOutQuint();
                LeanTween.rotateZ(fg2, -5f, 2f).setLoopPingPong().setEaseInOutQuint();

                // A one-shot slide of fg2 to x −1 over 8 s. It does not loop.
                LeanTween.moveLocalX(fg2, -1f, 8f).setEaseInOutQuint();
                // A five-colour palette.
                confettimaker.confcolors = new Color[5];
                confettimaker.confcolors[0] = new UnityEngine.Color(1, 1, 1, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(1, 0.8f, 0.8f, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(0.8f, 1, 1, 1);
                confettimaker.confcolors[3] = new UnityEngine.Color(0.8f, 0.8f, 1, 1);
                confettimaker.confcolors[4] = new UnityEngine.Color(0.2f, 0.6f, 1, 1);

                // fg3 turns once every 5 s. fg4 drifts to (−19, −2) over 30 s and snaps back each
                // loop.
                LeanTween.rotateAroundLocal(fg3, new Vector3(0, 0, 1), 360, 5f).setEaseLinear().setLoopClamp();
                LeanTween.moveLocal(fg4, new Vector3(-19f, -2f, -0.06f), 30f).setEaseLinear().setLoopClamp();



                break;
            case "stjamestrombonery":

                tickontempo = false;

                // Caches the Animator on fg1's first child in bg_animator. GetComponent returns
                // null if that child has none.
                bg_animator = fg1.transform.GetChild(0).GetComponent<Animator>();
                // fg3 drifts to x −1 over 4 s each way.
                LeanTween.moveLocalX(fg3, -1f, 4f).setEaseInOutQuad().setLoopPingPong();
                // Five near-black shades.
                confettimaker.confcolors = new Color[5];
                confettimaker.confcolors[0] = new UnityEngine.Color(0, 0, 0, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(0.05f, 0.05f, 0.05f, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(0.05f, 0.05f, 0.1f, 1);
                confettimaker.confcolors[3] = new UnityEngine.Color(0.05f, 0.1f, 0.1f, 1);
                confettimaker.confcolors[4] = new UnityEngine.Color(0.07f, 0.13f, 0.13f, 1);
                break;
            case "odannyboy":

                tickontempo = false;

                // This song gets a five-green palette and no animations in this method.
                confettimaker.confcolors = new Color[5];
                confettimaker.confcolors[0] = new UnityEngine.Color(0.2f, 1, 0, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(0.23f, 1, 0.13f, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(0.36f, 1, 0.26f, 1);
                confettimaker.confcolors[3] = new UnityEngine.Color(0.1f, 0.8f, 0f, 1);
                confettimaker.confcolors[4] = new UnityEngine.Color(0.1f, 0.6f, 0, 1);

                break;
            case "hallomountainking":

                tickontempo = false;
                doBGEffect("spiralslower");
                // Starts fg1 opaque black, then fades it to alpha 0 over 15 s after a 5 s delay,
                // so it is fully transparent at 20 s.
                fg1.transform.GetComponent<SpriteRenderer>().color = new Color(0f, 0f, 0f, 1f);
                LeanTween.alpha(fg1, 0f, 15).setDelay(5).setEaseInOutQuad();

                // fg7 moves on Y over 15 s and on X over 11 s, which gives a slowly shifting path.
                LeanTween.moveLocalY(fg7, -7.75f, 15f).setEaseInOutQuad().setLoopPingPong();
                LeanTween.moveLocalX(fg7, 3.5f, 11).setEaseInOutQuad().setLoopPingPong();

                // Animates fg5's first five children: each child's own first child squashes to a Y
                // scale of 0 and back every 0.07 s, starting 0.1·v s later. Each child also dips 2
                // units below its starting y, starting 0.3·v s later (0 to 1.2 s).
                for (int v = 0; v < 5; v++)
                {
                    LeanTween.scaleY(fg5.transform.GetChild(v).GetChild(0).gameObject, 0, 0.07f).setEaseLinear().setDelay(v * 0.1f).setLoopPingPong();
                    LeanTween.moveLocalY(fg5.transform.GetChild(v).gameObject, fg5.transform.GetChild(v).localPosition.y - 2, 1f).setDelay(v * 0.3f).setEaseInOutQuad().setLoopPingPong();
                }

                // fg4 rocks to 1° over 2 s, and fg6 swings to −15° over 2 s.
                LeanTween.rotateZ(fg4, 1, 2).setEaseInOutQuart().setLoopPingPong();
                LeanTween.rotateZ(fg6, -15, 2f).setEaseInOutQuad().setLoopPingPong();
                // Four reds that darken from slot 0 to slot 3.
                confettimaker.confcolors = new Color[4];
                confettimaker.confcolors[0] = new UnityEngine.Color(1, 0.2f, 0, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(0.8f, 0.1f, 0, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(0.6f, 0.05f, 0, 1);
                confettimaker.confcolors[3] = new UnityEngine.Color(0.4f, 0.03f, 0, 1);
                // Unity objects convert to false when null or destroyed, so goBeatless is only
                // called while a game controller is attached.
                if (gamecontroller)
                {
                    gamecontroller.goBeatless();
                }
                break;
            case "flightofthebumblebee":


                tickontempo = false;
                doBGEffect("spiralslower");
                // The two children of fg4's first child flap between their start rotations and
                // −145° and 510° every 0.05 s each way.
                LeanTween.rotateLocal(fg4.transform.GetChild(0).GetChild(0).gameObject, new Vector3(0, 0, -145), 0.05f).setEaseLinear().setLoopPingPong();
                LeanTween.rotateLocal(fg4.transform.GetChild(0).GetChild(1).gameObject, new Vector3(0, 0, 510), 0.05f).setEaseLinear().setLoopPingPong();

                // Four yellow shades.
                confettimaker.confcolors = new Color[4];
                confettimaker.confcolors[0] = new UnityEngine.Color(1, 0.9f, 0, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(1, 0.9f, 0.2f, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(1, 0.9f, 0.4f, 1);
                confettimaker.confcolors[3] = new UnityEngine.Color(0.8f, 0.7f, 0, 1);

                // Writes slot 0 of the existing bg_vars array without allocating, so bg_vars must
                // already have at least one element.
                bg_vars[0] = 1f;
                break;
            case "wpmarch":

                tickontempo = false;
                doBGEffect("spiralslower");

                // A three-colour palette.
                confettimaker.confcolors = new Color[3];
                confettimaker.confcolors[0] = new UnityEngine.Color(0.88f, 0.84f, 0.78f, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(0.17f, 0.38f, 0.55f, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(0.78f, 0.33f, 0.24f, 1);

                // fg4, fg1 and fg2 each drift on X and Y with different periods (7/13, 15/21 and
                // 9/15 s), so their paths keep changing shape.
                LeanTween.moveLocalX(fg4, -8f, 7).setLoopPingPong().setEaseInOutQuart();
                LeanTween.moveLocalY(fg4, -5f, 13f).setLoopPingPong().setEaseInOutQuart();

                LeanTween.moveLocalX(fg1, -1.3f, 15f).setLoopPingPong().setEaseInOutQuart();
                LeanTween.moveLocalY(fg1, 2.5f, 21f).setLoopPingPong().setEaseInOutQuart();

                LeanTween.moveLocalX(fg2, 1f, 9f).setLoopPingPong().setEaseInOutQuart();
                LeanTween.moveLocalY(fg2, 0.75f, 15f).setLoopPingPong().setEaseInOutQuart();

                // fg3 drifts linearly to (15, 4.5) over 25 s and snaps back each loop.
                LeanTween.moveLocal(fg3, new Vector3(15f, 4.5f, -0.2f), 25f).setLoopClamp().setEaseLinear();

                // fg6 and fg7 share a 2 s swing to 30°, with fg6 starting 0.75 s later.
                LeanTween.rotateZ(fg6, 30f, 2f).setLoopPingPong().setDelay(0.75f).setEaseInOutQuad();
                LeanTween.rotateZ(fg7, 30f, 2f).setLoopPingPong().setEaseInOutQuad();

                break;
            case "saintsgomarchingin":

                tickontempo = false;
                doBGEffect("spiral");

                // fg4 and fg5 both swing to 20°, on 2 s and 3 s half-cycles.
                LeanTween.rotateZ(fg4, 20f, 2f).setLoopPingPong().setEaseInOutQuad();
                LeanTween.rotateZ(fg5, 20f, 3f).setLoopPingPong().setEaseInOutQuad();

                // A two-colour palette.
                confettimaker.confcolors = new Color[2];
                confettimaker.confcolors[0] = new UnityEngine.Color(0.88f, 0.84f, 0.78f, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(0.78f, 0.33f, 0.24f, 1);
                break;
            case "barberofseville":

                tickontempo = false;



                // fg5 swings to 20° over 2 s.
                LeanTween.rotateZ(fg5, 20f, 2f).setLoopPingPong().setEaseInOutQuad();

                // fg1 drifts over 17 s and fg3 over 6 s, each to its own target and back.
                LeanTween.moveLocal(fg1, new Vector3(0.5f, 4.44f, -0.1f), 17f).setEaseInOutQuart().setLoopPingPong();
                LeanTween.moveLocal(fg3, new Vector3(2.5f, 2.95f, -0.2f), 6f).setEaseInOutQuad().setLoopPingPong();

                // fg8 moves on X every 1.395 s and on Y every 1 s, so its path keeps shifting.
                LeanTween.moveLocalX(fg8, -3f, 1.395f).setLoopPingPong().setEaseInOutQuad();
                LeanTween.moveLocalY(fg8, 3f, 1).setLoopPingPong().setEaseInOutQuad();

                // A three-colour palette.
                confettimaker.confcolors = new Color[3];
                confettimaker.confcolors[0] = new UnityEngine.Color(0.78f, 0.75f, 0.71f, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(0.31f, 0.53f, 0.58f, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(0.61f, 0.34f, 0.3f, 1);
                break;
            case "dbtriverside":

                tickontempo = false;
                // fg1, fg4 and fg5 all use 9 s X swings and 7 s Y swings, so the three objects
                // reach their extremes together.
                LeanTween.moveLocalX(fg1, 0.15f, 9).setEaseInOutQuart().setLoopPingPong();
                LeanTween.moveLocalX(fg4, 0.6f, 9f).setEaseInOutQuart().setLoopPingPong();

                LeanTween.moveLocalX(fg5, 2.76f, 9).setEaseInOutQuart().setLoopPingPong();

                LeanTween.moveLocalY(fg1, -0.9f, 7).setEaseInOutQuart().setLoopPingPong();
                LeanTween.moveLocalY(fg4, 0f, 7).setEaseInOutQuart().setLoopPingPong();
                LeanTween.moveLocalY(fg5, 2.4f, 7).setEaseInOutQuart().setLoopPingPong();

                // fg3 turns once every 30 s. fg2 drifts linearly to (13.25, 1.75) over 27 s and
                // snaps back.
                LeanTween.rotateAroundLocal(fg3, new Vector3(0, 0, 1), 360, 30f).setEaseLinear().setLoopClamp();
                LeanTween.moveLocal(fg2, new Vector3(13.25f, 1.75f, -0.15f), 27f).setEaseLinear().setLoopClamp();

                // fg7's 0.854 s delay is exactly half of the 1.708 s swing, and its angle is the
                // opposite of fg6's, so the two rock in counter-phase.
                LeanTween.rotateZ(fg6, 30f, 1.708f).setEaseInOutQuad().setLoopPingPong();
                LeanTween.rotateZ(fg7, -30f, 1.708f).setDelay(0.854f).setEaseInOutQuad().setLoopPingPong();

                confettimaker.confcolors = new Color[3];
                confettimaker.confcolors[0] = new UnityEngine.Color(1, 1, 1, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(1, 1, 0.9f, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(1, 1, 0.8f, 1);
                break;
            case "hinonacional":
                tickontempo = false;
                // fg1 moves on X every 9 s and on Y every 10 s.
                LeanTween.moveLocalX(fg1, 1.25f, 9f).setEaseInOutQuart().setLoopPingPong();
                LeanTween.moveLocalY(fg1, -0.75f, 10f).setEaseInOutQuart().setLoopPingPong();

                // fg5 swings to 25°. fg3 drifts to (1.2, −1) over 25 s each way.
                LeanTween.rotateZ(fg5, 25f, 1.95122f).setEaseInOutQuad().setLoopPingPong();
                LeanTween.moveLocal(fg3, new Vector3(1.2f, -1f, -0.2f), 25).setEaseInOutQuad().setLoopPingPong();
                // A four-colour palette.
                confettimaker.confcolors = new Color[4];
                confettimaker.confcolors[0] = new UnityEngine.Color(0.1f, 0.7f, 0, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(0.2f, 0.9f, 0, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(1f, 1f, 0, 1);
                confettimaker.confcolors[3] = new UnityEngine.Color(0f, 0f, 0.6f, 1);
                break;
            case "hotrsun":

                tickontempo = false;
                doBGEffect("spiral");

                // Moves fg1's parent rather than fg1 itself, so fg1 and any sibling under that
                // parent move together.
                fg1.transform.parent.localPosition = new Vector3(-0.65f, -0.5f, 10f);
                // Snaps fg7 to its starting point.
                fg7.transform.localPosition = new Vector3(3f, -11f, -0.8f);

                // fg8 turns −360° every 45 s and fg5 every 25 s. No ease method is called on these
                // tweens.
                LeanTween.rotateAroundLocal(fg8, new Vector3(0, 0, 1), -360, 45f).setLoopClamp();
                LeanTween.rotateAroundLocal(fg5, new Vector3(0, 0, 1), -360, 25f).setLoopClamp();

                // fg1's parent then drifts to x 0.65 and back over 15 s each way.
                LeanTween.moveLocalX(fg1.transform.parent.gameObject, 0.65f, 15f).setLoopPingPong().setEaseInOutQuad();

                confettimaker.confcolors = new Color[3];
                confettimaker.confcolors[0] = new UnityEngine.Color(1, 1, 1, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(1, 1, 0.9f, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(0.9f, 0.85f, 0.75f, 1);
                break;
            case "crtmountain":
                tickontempo = false;
                doBGEffect("spiral");
                // The else-if checks the opposite of this condition, so exactly one of the two
                // branches runs. The reduced-flashing branch runs the same moves over 9 s and 12 s
                // instead of 3 s and 2.15 s.
                if (!GlobalVariables.localsettings.acc_reduceflashing)
                {
                    LeanTween.moveLocalY(fg1, 0.25f, 3).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalX(fg1, 0.75f, 2.15f).setEaseInOutQuad().setLoopPingPong();
                }
                else if (GlobalVariables.localsettings.acc_reduceflashing)
                {
                    LeanTween.moveLocalY(fg1, 0.25f, 9).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalX(fg1, 0.75f, 12f).setEaseInOutQuad().setLoopPingPong();
                }

                // Snaps fg1's first child to (−14.5, −5), then shakes it with 0.15 s tilts and
                // 0.14 s bobs. The two periods differ, so the shake is irregular.
                fg1.transform.GetChild(0).transform.localPosition = new Vector3(-14.5f, -5f, -0.02f);
                LeanTween.rotateLocal(fg1.transform.GetChild(0).gameObject, new Vector3(0, 0, -3f), 0.15f).setEaseInOutQuad().setLoopPingPong();
                LeanTween.moveLocalY(fg1.transform.GetChild(0).gameObject, -4, 0.14f).setEaseInOutQuad().setLoopPingPong();

                // fg1's second child tilts to 95° every 0.13 s and bobs every 0.12 s.
                LeanTween.rotateLocal(fg1.transform.GetChild(1).gameObject, new Vector3(0, 0, 95), 0.13f).setEaseInOutQuad().setLoopPingPong();
                LeanTween.moveLocalY(fg1.transform.GetChild(1).gameObject, -4.5f, 0.12f).setEaseInOutQuad().setLoopPingPong();

                // fg3 tilts to 35° every 0.15 s and bobs to y 2 every 0.75 s.
                LeanTween.rotateLocal(fg3, new Vector3(0, 0, 35), 0.15f).setEaseInOutQuad().setLoopPingPong();
                LeanTween.moveLocalY(fg3, 2, 0.75f).setEaseInOutQuad().setLoopPingPong();

                // fg4 moves on Y every 2 s and on X every 3.15 s.
                LeanTween.moveLocalY(fg4, 1, 2f).setEaseInOutQuad().setLoopPingPong();
                LeanTween.moveLocalX(fg4, 3.6f, 3.15f).setEaseInOutQuad().setLoopPingPong();


                // A three-colour palette.
                confettimaker.confcolors = new Color[3];
                confettimaker.confcolors[0] = new UnityEngine.Color(1, 1, 1, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(1, 1, 0.9f, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(0.9f, 0.85f, 0.75f, 1);
                break;
            case "molihua":
                tickontempo = false;
                doBGEffect("spiral");

                // With reduced flashing off, fg1's first child scrolls to x −42.41 over 55 s while
                // fg3 and fg4 turn every 39 s and 27 s.
                if (!GlobalVariables.localsettings.acc_reduceflashing)
                {
                    LeanTween.moveLocalX(fg1.transform.GetChild(0).gameObject, -42.41f, 55f).setEaseLinear().setLoopClamp();
                    LeanTween.moveLocalY(fg1.transform.GetChild(0).gameObject, 0.6f, 5f).setEaseInOutQuad().setLoopPingPong();

                    LeanTween.rotateAroundLocal(fg3, new Vector3(0, 0, 1), 360, 39f).setEaseLinear().setLoopClamp();

                    LeanTween.rotateAroundLocal(fg4, new Vector3(0, 0, 1), 360, 27f).setEaseLinear().setLoopClamp();
                }
                else if (GlobalVariables.localsettings.acc_reduceflashing)
                {
                    // With reduced flashing on, the same motions use 199 s, 20 s, 379 s and 311 s,
                    // which is several times slower.
                    LeanTween.moveLocalX(fg1.transform.GetChild(0).gameObject, -42.41f, 199f).setEaseLinear().setLoopClamp();
                    LeanTween.moveLocalY(fg1.transform.GetChild(0).gameObject, 0.6f, 20f).setEaseInOutQuad().setLoopPingPong();

                    LeanTween.rotateAroundLocal(fg3, new Vector3(0, 0, 1), 360, 379f).setEaseLinear().setLoopClamp();

                    LeanTween.rotateAroundLocal(fg4, new Vector3(0, 0, 1), 360, 311f).setEaseLinear().setLoopClamp();

                }


                // A three-colour palette.
                confettimaker.confcolors = new Color[3];
                confettimaker.confcolors[0] = new UnityEngine.Color(1, 1, 1, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(1, 1, 0.9f, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(0.9f, 0.85f, 0.75f, 1);
                break;
            case "nobmountain":
                tickontempo = false;

                if (!GlobalVariables.localsettings.acc_reduceflashing)
                {

                    // fg1 turns once every 60 s.
                    LeanTween.rotateAroundLocal(fg1, new Vector3(0, 0, 1), 360, 60f).setEaseLinear().setLoopClamp();

                    // fg2 turns −252° while its first child turns +200° over the same 19 s,
                    // linearly. Both turn about Z, so the child's net rotation is −52° per cycle.
                    LeanTween.rotateAroundLocal(fg2, new Vector3(0, 0, 1), -252, 19f).setEaseLinear().setLoopClamp();

                    LeanTween.rotateAroundLocal(fg2.transform.GetChild(0).gameObject, new Vector3(0, 0, 1), 200f, 19f).setEaseLinear().setLoopClamp();

                    LeanTween.rotateAroundLocal(fg7, new Vector3(0, 0, 1), -360, 25f).setEaseLinear().setLoopClamp();


                    // fg5 eases to x 0 and back over 10 s.
                    LeanTween.moveLocalX(fg5, 0f, 10f).setEaseInOutQuad().setLoopPingPong();

                    // fg6's first child sweeps to x 40 every 1.75 s and snaps back, while bobbing
                    // to y 2 over 3 s. This runs only when reduced flashing is off.
                    LeanTween.moveLocalX(fg6.transform.GetChild(0).gameObject, 40, 1.75f).setEaseLinear().setLoopClamp();
                    LeanTween.moveLocalY(fg6.transform.GetChild(0).gameObject, 2f, 3f).setEaseInOutQuad().setLoopPingPong();
                }
                else
                {

                    // Reduced-flashing versions are much slower. Here fg2 turns −252° and its
                    // child +252° over the same 115 s, so the net is 0° and the child keeps its
                    // on-screen orientation while its parent turns.
                    LeanTween.rotateAroundLocal(fg1, new Vector3(0, 0, 1), 360, 120).setEaseLinear().setLoopClamp();

                    LeanTween.rotateAroundLocal(fg2, new Vector3(0, 0, 1), -252, 115f).setEaseLinear().setLoopClamp();

                    LeanTween.rotateAroundLocal(fg2.transform.GetChild(0).gameObject, new Vector3(0, 0, 1), 252f, 115f).setEaseLinear().setLoopClamp();

                    LeanTween.rotateAroundLocal(fg7, new Vector3(0, 0, 1), -360, 95f).setEaseLinear().setLoopClamp();


                    LeanTween.moveLocalX(fg5, 0f, 20f).setEaseInOutQuad().setLoopPingPong();

                    // A one-shot move of fg5 to y −6.25 over 12 s.
                    LeanTween.moveLocalY(fg5, -6.25f, 12f).setEaseInOutQuart();
                }

                // Five browns that darken from slot 0 to slot 4.
                confettimaker.confcolors = new Color[5];
                confettimaker.confcolors[0] = new UnityEngine.Color(0.5f, 0.1f, 0, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(0.4f, 0.09f, 0, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(0.3f, 0.07f, 0, 1);
                confettimaker.confcolors[3] = new UnityEngine.Color(0.2f, 0.05f, 0, 1);
                confettimaker.confcolors[4] = new UnityEngine.Color(0.1f, 0.05f, 0, 1);
                break;
            case "arirang":
                tickontempo = false;

                if (!GlobalVariables.localsettings.acc_reduceflashing)
                {
                    // With reduced flashing off, fg1 and fg2 turn slowly (90 s and 60 s) while
                    // drifting over 6.5–7.5 s. fg3 drifts, fg4 spins every 20 s and fg5 swings.
                    LeanTween.rotateAroundLocal(fg1, new Vector3(0, 0, 1), 360, 90f).setEaseLinear().setLoopClamp();
                    LeanTween.moveLocalX(fg1, -1.75f, 6.5f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalY(fg1, 1.75f, 7.5f).setEaseInOutQuad().setLoopPingPong();

                    LeanTween.rotateAroundLocal(fg2, new Vector3(0, 0, 1), 360, 60f).setEaseLinear().setLoopClamp();
                    LeanTween.moveLocalX(fg2, -1f, 6.5f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalY(fg2, -4, 7f).setEaseInOutQuad().setLoopPingPong();

                    LeanTween.moveLocalX(fg3, -0.25f, 7f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalY(fg3, 4, 9f).setEaseInOutQuad().setLoopPingPong();

                    LeanTween.rotateAroundLocal(fg4, new Vector3(0, 0, 1), -360, 20f).setEaseLinear().setLoopClamp();

                    LeanTween.rotateZ(fg5, 25f, 3.06666f).setEaseInOutQuad().setLoopPingPong();

                }
                else if (GlobalVariables.localsettings.acc_reduceflashing)
                {
                    // With reduced flashing on, fg1 turns every 390 s and drifts over 66.5 s and
                    // 77.5 s. fg2 turns every 260 s and drifts over 57 s.
                    LeanTween.rotateAroundLocal(fg1, new Vector3(0, 0, 1), 360, 390).setEaseLinear().setLoopClamp();
                    LeanTween.moveLocalX(fg1, 1.75f, 66.5f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalY(fg1, 1.75f, 77.5f).setEaseInOutQuad().setLoopPingPong();

                    LeanTween.rotateAroundLocal(fg2, new Vector3(0, 0, 1), 360, 260).setEaseLinear().setLoopClamp();
                    LeanTween.moveLocalY(fg2, 3, 57f).setEaseInOutQuad().setLoopPingPong();
                }

                // fg3 and fg4 are hidden after both branches, so they stay out of view whichever
                // branch ran.
                fg4.SetActive(false);
                fg3.SetActive(false);


                // A five-colour palette.
                confettimaker.confcolors = new Color[5];
                confettimaker.confcolors[0] = new UnityEngine.Color(1, 0.95f, 0.9f, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(1, 1, 1, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(.73f, .26f, 0f, 1);
                confettimaker.confcolors[3] = new UnityEngine.Color(1, 0.1f, 0f, 1);
                confettimaker.confcolors[4] = new UnityEngine.Color(0.11f, 0.51f, 0.79f, 1);
                break;
            case "godrymg":
                tickontempo = false;

                if (!GlobalVariables.localsettings.acc_reduceflashing)
                {

                    // fg1 drifts to x 2 over 6 s. fg2, fg3 and fg4 each fall linearly on Y every
                    // 9, 7.5 and 6 s, snapping back while swaying on X.
                    LeanTween.moveLocalX(fg1, 2f, 6).setEaseInOutQuad().setLoopPingPong();

                    LeanTween.moveLocalY(fg2, -6.15f, 9).setEaseLinear().setLoopClamp();
                    LeanTween.moveLocalX(fg2, 0, 8f).setEaseInOutQuad().setLoopPingPong();

                    LeanTween.moveLocalY(fg3, -5.05f, 7.5f).setEaseLinear().setLoopClamp();
                    LeanTween.moveLocalX(fg3, 1, 7f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalY(fg4, -5.08f, 6).setEaseLinear().setLoopClamp();
                    LeanTween.moveLocalX(fg4, 1, 6f).setEaseInOutQuad().setLoopPingPong();
                }
                else
                {
                    // In the reduced-flashing branch the same falling motions take 19, 16.5 and 13
                    // s.
                    LeanTween.moveLocalY(fg2, -6.15f, 19).setEaseLinear().setLoopClamp();
                    LeanTween.moveLocalX(fg2, 0, 18f).setEaseInOutQuad().setLoopPingPong();

                    LeanTween.moveLocalY(fg3, -5.05f, 16.5f).setEaseLinear().setLoopClamp();
                    LeanTween.moveLocalX(fg3, 1, 16f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalY(fg4, -5.08f, 13).setEaseLinear().setLoopClamp();
                    LeanTween.moveLocalX(fg4, 1, 13f).setEaseInOutQuad().setLoopPingPong();

                    // fg1 first eases once to y −6.10 over 10 s. Its onComplete then starts a 25 s
                    // ping-pong to y −2.3, so the slow bob only begins after the first move ends.
                    LeanTween.moveLocalY(fg1, -6.10f, 10).setEaseInOutQuad().setOnComplete(delegate ()
                    {
                        LeanTween.moveLocalY(fg1, -2.3f, 25).setEaseInOutQuad().setLoopPingPong();
                    });

                    // One-shot fade of fg1's first child to alpha 0 over 20 s.
                    LeanTween.alpha(fg1.transform.GetChild(0).gameObject, 0, 20).setEaseInOutQuad();
                }
                // Six colours: white, grey and two shades each of red and green.
                confettimaker.confcolors = new Color[6];
                confettimaker.confcolors[0] = new UnityEngine.Color(1, 1, 1, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(0.8f, 0.8f, 0.8f, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(.9f, .1f, .1f, 1);
                confettimaker.confcolors[3] = new UnityEngine.Color(0.5f, 0f, 0f, 1);
                confettimaker.confcolors[4] = new UnityEngine.Color(0f, 1f, 0f, 1);
                confettimaker.confcolors[5] = new UnityEngine.Color(0f, 0.5f, 0f, 1);
                break;
            case "otennenbaum":

                tickontempo = false;

                // Replaces bg_objects with fg1's first 41 children, each hidden. GetChild needs an
                // index below childCount, so fg1 must have at least 41 children.
                bg_objects = new GameObject[41];
                for (int v = 0; v < 41; v++)
                {
                    bg_objects[v] = fg1.transform.GetChild(v).gameObject;
                    bg_objects[v].SetActive(false);
                }

                if (!GlobalVariables.localsettings.acc_reduceflashing)
                {

                    // With reduced flashing off, tickspeed is 1.85 and manualTick runs every 2 s
                    // starting 0.01 s after setup.
                    tickspeed = 1.85f;
                    InvokeRepeating("manualTick", 0.01f, 2f);

                    doBGEffect("spiral");

                    // fg1 turns −360° every 40 s.
                    LeanTween.rotateAroundLocal(fg1, new Vector3(0, 0, 1), -360, 40f).setEaseLinear().setLoopClamp();
                    // fg3's first three children each rise to y 16.5 over 13, 17 and 14 s and snap
                    // back, spinning on 10, 15 and 11 s cycles. The middle one spins the opposite
                    // way.
                    LeanTween.moveLocal(fg3.transform.GetChild(0).gameObject, new Vector3(1.42f, 16.5f, 0f), 13f).setEaseLinear().setLoopClamp();
                    LeanTween.rotateAroundLocal(fg3.transform.GetChild(0).gameObject, new Vector3(0, 0, 1), 360, 10f).setEaseLinear().setLoopClamp();

                    LeanTween.moveLocal(fg3.transform.GetChild(1).gameObject, new Vector3(4.7f, 16.5f, 0f), 17f).setEaseLinear().setLoopClamp();
                    LeanTween.rotateAroundLocal(fg3.transform.GetChild(1).gameObject, new Vector3(0, 0, 1), -360, 15f).setEaseLinear().setLoopClamp();

                    LeanTween.moveLocal(fg3.transform.GetChild(2).gameObject, new Vector3(11.2f, 16.5f, 0f), 14f).setEaseLinear().setLoopClamp();
                    LeanTween.rotateAroundLocal(fg3.transform.GetChild(2).gameObject, new Vector3(0, 0, 1), 360, 11f).setEaseLinear().setLoopClamp();

                    // fg2 drifts linearly to (7.88, 13.35) over 42 s, snapping back, while
                    // swinging to −15° over 21 s.
                    LeanTween.moveLocal(fg2, new Vector3(7.88f, 13.35f, -0.15f), 42f).setEaseLinear().setLoopClamp();
                    LeanTween.rotateZ(fg2, -15, 21).setEaseInOutQuart().setLoopPingPong();
                }
                else if (GlobalVariables.localsettings.acc_reduceflashing)
                {
                    // The reduced-flashing branch uses the slowest spiral effect, with no tick
                    // timer.
                    doBGEffect("spiralslowest");

                    // doTennenbaumEffect is called twice in a row with the argument 1.
                    doTennenbaumEffect(1);
                    doTennenbaumEffect(1);

                    // fg1 turns every 120 s and fg2 drifts over 60 s, instead of 40 s and 42 s.
                    LeanTween.rotateAroundLocal(fg1, new Vector3(0, 0, 1), -360, 120).setEaseLinear().setLoopClamp();
                    LeanTween.moveLocal(fg2, new Vector3(7.88f, 13.35f, -0.15f), 60f).setEaseLinear().setLoopClamp();
                }

                // The same six-colour palette as godrymg.
                confettimaker.confcolors = new Color[6];
                confettimaker.confcolors[0] = new UnityEngine.Color(1, 1, 1, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(0.8f, 0.8f, 0.8f, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(.9f, .1f, .1f, 1);
                confettimaker.confcolors[3] = new UnityEngine.Color(0.5f, 0f, 0f, 1);
                confettimaker.confcolors[4] = new UnityEngine.Color(0f, 1f, 0f, 1);
                confettimaker.confcolors[5] = new UnityEngine.Color(0f, 0.5f, 0f, 1);
                break;
            case "habanera":

                tickontempo = false;
                // Replaces bg_objects with a new 41-slot array.
                bg_objects = new GameObject[41];

                if (!GlobalVariables.localsettings.acc_reduceflashing)
                {

                    // fg1 drifts to (−1.3, −0.4) on 8 s and 9 s swings.
                    LeanTween.moveLocalX(fg1, -1.3f, 8f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalY(fg1, -0.4f, 9f).setEaseInOutQuad().setLoopPingPong();

                    // fg1's first three children swing to −110° over 1.75, 1.85 and 1.95 s, so
                    // they fan in and out of step.
                    LeanTween.rotateZ(fg1.transform.GetChild(0).gameObject, -110f, 1.75f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.rotateZ(fg1.transform.GetChild(1).gameObject, -110f, 1.85f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.rotateZ(fg1.transform.GetChild(2).gameObject, -110f, 1.95f).setEaseInOutQuad().setLoopPingPong();

                    // fg1's fourth and fifth children slide on X every 3 s and 7 s. They make
                    // quick EaseInQuart hops on Y (0.2 s and 0.3 s) and small tilts.
                    LeanTween.moveLocalX(fg1.transform.GetChild(3).gameObject, 3.25f, 3f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalY(fg1.transform.GetChild(3).gameObject, -1.88f, 0.2f).setEaseInQuart().setLoopPingPong();
                    LeanTween.rotateZ(fg1.transform.GetChild(3).gameObject, -1f, 0.4f).setEaseInOutQuad().setLoopPingPong();

                    LeanTween.moveLocalX(fg1.transform.GetChild(4).gameObject, 4.5f, 7f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalY(fg1.transform.GetChild(4).gameObject, -3.75f, 0.3f).setEaseInQuart().setLoopPingPong();
                    LeanTween.rotateZ(fg1.transform.GetChild(4).gameObject, -2f, 0.5f).setEaseInOutQuad().setLoopPingPong();

                    // fg5 and fg6 swing to 30° over 3 s and 2 s.
                    LeanTween.rotateZ(fg5, 30, 3f).setEaseInOutQuad().setLoopPingPong();

                    LeanTween.rotateZ(fg6, 30, 2f).setEaseInOutQuad().setLoopPingPong();
                }
                else if (GlobalVariables.localsettings.acc_reduceflashing)
                {

                    // In the reduced-flashing branch the same moves are stretched: for example the
                    // child swings take 10.75–10.95 s instead of 1.75–1.95 s.
                    LeanTween.moveLocalX(fg1, -1.3f, 18f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalY(fg1, -0.4f, 22f).setEaseInOutQuad().setLoopPingPong();
                    // One-shot fade of fg3 to alpha 0.25 over 30 s, in this branch only.
                    LeanTween.alpha(fg3, 0.25f, 30f).setEaseInOutQuad();
                    LeanTween.rotateZ(fg1.transform.GetChild(0).gameObject, -110f, 10.75f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.rotateZ(fg1.transform.GetChild(1).gameObject, -110f, 10.85f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.rotateZ(fg1.transform.GetChild(2).gameObject, -110f, 10.95f).setEaseInOutQuad().setLoopPingPong();

                    LeanTween.moveLocalX(fg1.transform.GetChild(3).gameObject, 3.25f, 8).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalY(fg1.transform.GetChild(3).gameObject, -1.88f, 3f).setEaseInQuart().setLoopPingPong();
                    LeanTween.rotateZ(fg1.transform.GetChild(3).gameObject, -1f, 6f).setEaseInOutQuad().setLoopPingPong();

                    LeanTween.moveLocalX(fg1.transform.GetChild(4).gameObject, 4.5f, 14f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalY(fg1.transform.GetChild(4).gameObject, -3.75f, 3f).setEaseInQuart().setLoopPingPong();
                    LeanTween.rotateZ(fg1.transform.GetChild(4).gameObject, -2f, 5f).setEaseInOutQuad().setLoopPingPong();
                }

                // A four-colour palette.
                confettimaker.confcolors = new Color[4];
                confettimaker.confcolors[0] = new UnityEngine.Color(1, 1, 1, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(0.8f, 0.8f, 0.8f, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(1, 1, 0.5f, 1);
                confettimaker.confcolors[3] = new UnityEngine.Color(1, 1, 0.7f, 1);

                break;

            case "skyzeremix":

                tickontempo = false;
                // Stores eight sprites in bg_sprites: indices 0–3 are the first four children of
                // fg1's first child, and 4–7 are the first four children of fg2's first child.
                bg_sprites = new SpriteRenderer[] {
                fg1.transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>(),
                fg1.transform.GetChild(0).GetChild(1).GetComponent<SpriteRenderer>(),
                fg1.transform.GetChild(0).GetChild(2).GetComponent<SpriteRenderer>(),
                fg1.transform.GetChild(0).GetChild(3).GetComponent<SpriteRenderer>(),
                fg2.transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>(),
                fg2.transform.GetChild(0).GetChild(1).GetComponent<SpriteRenderer>(),
                fg2.transform.GetChild(0).GetChild(2).GetComponent<SpriteRenderer>(),
                fg2.transform.GetChild(0).GetChild(3).GetComponent<SpriteRenderer>()
            };

                if (!GlobalVariables.localsettings.acc_reduceflashing)
                {
                    // The two layers scroll to x −8.82 every 3 s and 5 s and snap back, so the
                    // second layer moves at 3/5 of the first layer's speed.
                    LeanTween.moveLocalX(fg1.transform.GetChild(0).gameObject, -8.82f, 3f).setEaseLinear().setLoopClamp();
                    LeanTween.moveLocalX(fg2.transform.GetChild(0).gameObject, -8.82f, 5f).setEaseLinear().setLoopClamp();

                    // fg5 turns −360° every 15 s, and fg4 swings to −70° over 4 s.
                    LeanTween.rotateAroundLocal(fg5, new Vector3(0, 0, 1), -360, 15f).setEaseLinear().setLoopClamp();

                    LeanTween.rotateZ(fg4, -70f, 4f).setEaseInOutQuad().setLoopPingPong();

                    // fg3's first four children drift to far-apart targets on 6, 7, 8 and 9 s
                    // ping-pongs.
                    LeanTween.moveLocal(fg3.transform.GetChild(0).gameObject, new Vector3(-9.7f, 17, 0), 6f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocal(fg3.transform.GetChild(1).gameObject, new Vector3(18.9f, 1.7f, 0), 7f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocal(fg3.transform.GetChild(2).gameObject, new Vector3(-10.6f, -14.9f, 0), 8f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocal(fg3.transform.GetChild(3).gameObject, new Vector3(4.5f, -11.3f, 0), 9f).setEaseInOutQuad().setLoopPingPong();


                    // fg3's fifth child drifts while tilting on X to −35° and on Z to −25°.
                    LeanTween.moveLocal(fg3.transform.GetChild(4).gameObject, new Vector3(-7.9f, 1.8f, -0.25f), 6f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.rotateX(fg3.transform.GetChild(4).gameObject, -35f, 8f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.rotateZ(fg3.transform.GetChild(4).gameObject, -25f, 7f).setEaseInOutQuad().setLoopPingPong();
                }
                else if (GlobalVariables.localsettings.acc_reduceflashing)
                {
                    // In the reduced-flashing branch the scrolls take 30 s and 45 s, fg5 turns
                    // every 60 s, and the fg3 children move over 16–30 s. fg4 does not swing.
                    LeanTween.moveLocalX(fg1.transform.GetChild(0).gameObject, -8.82f, 30).setEaseLinear().setLoopClamp();
                    LeanTween.moveLocalX(fg2.transform.GetChild(0).gameObject, -8.82f, 45f).setEaseLinear().setLoopClamp();

                    LeanTween.rotateAroundLocal(fg5, new Vector3(0, 0, 1), -360, 60f).setEaseLinear().setLoopClamp();

                    LeanTween.moveLocal(fg3.transform.GetChild(0).gameObject, new Vector3(-9.7f, 17, 0), 16f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocal(fg3.transform.GetChild(1).gameObject, new Vector3(18.9f, 1.7f, 0), 18f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocal(fg3.transform.GetChild(2).gameObject, new Vector3(-10.6f, -14.9f, 0), 20f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocal(fg3.transform.GetChild(3).gameObject, new Vector3(4.5f, -11.3f, 0), 22f).setEaseInOutQuad().setLoopPingPong();

                    LeanTween.moveLocal(fg3.transform.GetChild(4).gameObject, new Vector3(-7.9f, 1.8f, -0.25f), 26f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.rotateX(fg3.transform.GetChild(4).gameObject, -35f, 28f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.rotateZ(fg3.transform.GetChild(4).gameObject, -25f, 30f).setEaseInOutQuad().setLoopPingPong();
                }

                // Five colours running from yellow-green to pink.
                confettimaker.confcolors = new Color[5];
                confettimaker.confcolors[0] = new UnityEngine.Color(0.76f, 0.98f, 0.13f, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(0.81f, 0.8f, 0.3f, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(0.89f, 0.6f, 0.43f, 1);
                confettimaker.confcolors[3] = new UnityEngine.Color(0.93f, 0.43f, 0.63f, 1);
                confettimaker.confcolors[4] = new UnityEngine.Color(0.99f, 0.25f, 0.8f, 1);
                break;

            case "hellomababy":

                tickontempo = false;
                if (!GlobalVariables.localsettings.acc_reduceflashing)
                {
                    // fg1 drifts on X over 15 s and on Y over 21 s, and swings to −25° over 20 s.
                    LeanTween.moveLocalX(fg1, -4f, 15f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalY(fg1, -4f, 21f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.rotateZ(fg1, -25f, 20f).setEaseInOutQuad().setLoopPingPong();

                    // fg4 squashes to a Y scale of 0.82 and back over 1 s each way.
                    LeanTween.scaleY(fg4, 0.82f, 1f).setEaseInOutQuad().setLoopPingPong();

                    // fg2's first child drifts on X over 11 s and on Y over 7 s, and tilts over 15
                    // s.
                    LeanTween.moveLocalX(fg2.transform.GetChild(0).gameObject, -2f, 11f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalY(fg2.transform.GetChild(0).gameObject, 1.3f, 7f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.rotateZ(fg2.transform.GetChild(0).gameObject, 18f, 15f).setEaseInOutQuad().setLoopPingPong();

                    // fg3's first two children tilt in opposite directions (−70° and +70°) over
                    // 0.9 s and 0.8 s.
                    LeanTween.rotateZ(fg3.transform.GetChild(0).gameObject, -70, 0.9f).setEaseInOutQuad().setLoopPingPong();

                    // The hop target is read once at setup as the child's current y plus 1.75, so
                    // the child bobs between its start height and 1.75 above it.
                    LeanTween.moveLocalY(fg3.transform.GetChild(0).gameObject, fg3.transform.GetChild(0).localPosition.y + 1.75f, 0.3f).setEaseOutQuad().setLoopPingPong();

                    LeanTween.rotateZ(fg3.transform.GetChild(1).gameObject, 70, 0.8f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalY(fg3.transform.GetChild(1).gameObject, fg3.transform.GetChild(1).localPosition.y + 1.75f, 0.2f).setEaseOutQuad().setLoopPingPong();

                    // fg4 and fg5 drift to their targets over 5.5 s and 6.5 s.
                    LeanTween.moveLocal(fg4, new Vector3(-6.01f, 7.62f, -0.8f), 5.5f).setEaseInOutQuad().setLoopPingPong();

                    LeanTween.moveLocal(fg5, new Vector3(-4f, -1.2f, -0.22f), 6.5f).setEaseInOutQuad().setLoopPingPong();

                    LeanTween.rotateZ(fg7, 25, 1f).setEaseInOutQuad().setLoopPingPong();
                }
                else if (GlobalVariables.localsettings.acc_reduceflashing)
                {
                    // In the reduced-flashing branch fg1's drifts take 27 s and 37 s, and fg3's
                    // children get no tweens.
                    LeanTween.moveLocalX(fg1, -4f, 27f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalY(fg1, -4f, 37f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.rotateZ(fg1, -25f, 17f).setEaseInOutQuad().setLoopPingPong();

                    LeanTween.moveLocalX(fg2.transform.GetChild(0).gameObject, -2f, 21f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalY(fg2.transform.GetChild(0).gameObject, 0f, 29f).setEaseInOutQuad().setLoopPingPong();

                    LeanTween.moveLocal(fg4, new Vector3(-6.01f, 7.62f, -0.8f), 15.5f).setEaseInOutQuad().setLoopPingPong();

                    LeanTween.moveLocal(fg5, new Vector3(-4f, -1.2f, -0.22f), 26.5f).setEaseInOutQuad().setLoopPingPong();

                    // fg7's 1 s swing to 25° is the same in both branches.
                    LeanTween.rotateZ(fg7, 25, 1f).setEaseInOutQuad().setLoopPingPong();
                }
                // fg3 is hidden whichever branch ran.
                fg3.SetActive(false);

                // A single white colour.
                confettimaker.confcolors = new Color[1];
                confettimaker.confcolors[0] = new UnityEngine.Color(1, 1, 1, 1);
                break;
            case "korobeiniki":

                tickontempo = false;
                // bg_vars is replaced with five zeros.
                bg_vars = new float[5];
                if (!GlobalVariables.localsettings.acc_reduceflashing)
                {

                    LeanTween.moveLocalX(fg1, -1f, 17).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalY(fg1, -2.8f, 13f).setEaseInOutQuad().setLoopPingPong();

                    // fg2's drift tweens are set up here, then fg2 is deactivated.
                    LeanTween.moveLocalX(fg2, -7, 11f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalY(fg2, -5.6f, 9f).setEaseInOutQuad().setLoopPingPong();
                    fg2.SetActive(false);
                    // fg4's first two children turn −360° every 4 s and 5 s.
                    LeanTween.rotateAroundLocal(fg4.transform.GetChild(0).gameObject, new Vector3(0, 0, 1), -360f, 4).setEaseLinear().setLoopClamp();
                    LeanTween.rotateAroundLocal(fg4.transform.GetChild(1).gameObject, new Vector3(0, 0, 1), -360f, 5).setEaseLinear().setLoopClamp();

                    bg_objects = null;
                    // bg_objects is rebuilt to hold exactly fg3's first four children, in index
                    // order.
                    bg_objects = new GameObject[4];

                    bg_objects[0] = fg3.transform.GetChild(0).gameObject;
                    bg_objects[1] = fg3.transform.GetChild(1).gameObject;
                    bg_objects[2] = fg3.transform.GetChild(2).gameObject;
                    bg_objects[3] = fg3.transform.GetChild(3).gameObject;



                    // Sets slot 1 of the five-slot bg_vars allocated above to 0.5. The other slots
                    // stay 0.
                    bg_vars[1] = 0.5f;
                    // fg6 and fg7 get swing tweens and are then deactivated.
                    LeanTween.rotateZ(fg6, 25f, 1f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.rotateZ(fg7, 20f, 1.1f).setEaseInOutQuad().setLoopPingPong();
                    fg6.SetActive(false);
                    fg7.SetActive(false);
                }
                else if (GlobalVariables.localsettings.acc_reduceflashing)
                {
                    // In the reduced-flashing branch fg1 drifts over 60 s and 50 s.
                    LeanTween.moveLocalX(fg1, -1f, 60).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalY(fg1, -2.8f, 50f).setEaseInOutQuad().setLoopPingPong();

                    // fg2 is activated and faded to alpha 0.1 within 0.1 s. fg4 is hidden.
                    fg2.SetActive(true);
                    LeanTween.alpha(fg2, 0.1f, 0.1f);

                    fg4.SetActive(false);

                    bg_objects = null;
                    // The same four fg3 children are stored in bg_objects, then snapped to fixed
                    // local positions.
                    bg_objects = new GameObject[4];

                    bg_objects[0] = fg3.transform.GetChild(0).gameObject;
                    bg_objects[1] = fg3.transform.GetChild(1).gameObject;
                    bg_objects[2] = fg3.transform.GetChild(2).gameObject;
                    bg_objects[3] = fg3.transform.GetChild(3).gameObject;

                    bg_objects[0].transform.localPosition = new Vector3(-2.7f, 2.76f, 0);
                    bg_objects[1].transform.localPosition = new Vector3(4.47f, 0.62f, -0.01f);
                    bg_objects[2].transform.localPosition = new Vector3(-4.63f, -2.02f, -0.04f);
                    bg_objects[3].transform.localPosition = new Vector3(5.31f, -3.02f, -0.06f);

                    // fg6 and fg7 are hidden in this branch too.
                    fg6.SetActive(false);
                    fg7.SetActive(false);
                }

                // A five-colour palette.
                confettimaker.confcolors = new Color[5];
                confettimaker.confcolors[0] = new UnityEngine.Color(0.62f, 0.27f, 0.4f, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(0.54f, 0.18f, 0.17f, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(0.28f, 0.59f, 0.44f, 1);
                confettimaker.confcolors[3] = new UnityEngine.Color(0.56f, 0.49f, 0.41f, 1);
                confettimaker.confcolors[4] = new UnityEngine.Color(0.9f, 0.57f, 0.01f, 1);
                break;
            case "fourseasonssummer":
                tickontempo = false;
                // bg_vars is replaced with five zeros.
                bg_vars = new float[5];
                if (!GlobalVariables.localsettings.acc_reduceflashing)
                {
                    // fg1–fg4 turn −360° every 33, 9, 7 and 8 s, so the four spins never line up
                    // on a short cycle.
                    LeanTween.rotateAroundLocal(fg1, new Vector3(0, 0, 1), -360, 33f).setEaseLinear().setLoopClamp();
                    LeanTween.rotateAroundLocal(fg2, new Vector3(0, 0, 1), -360, 9f).setEaseLinear().setLoopClamp();
                    LeanTween.rotateAroundLocal(fg3, new Vector3(0, 0, 1), -360, 7f).setEaseLinear().setLoopClamp();
                    LeanTween.rotateAroundLocal(fg4, new Vector3(0, 0, 1), -360, 8f).setEaseLinear().setLoopClamp();



                    // fg5 swings to −55° over 1 s.
                    LeanTween.rotateZ(fg5, -55, 1f).setLoopPingPong().setEaseInOutQuad();


                    // fg8's second child gets X and Y drifts of 3 s and 4 s, and is then
                    // deactivated.
                    LeanTween.moveLocalX(fg8.transform.GetChild(1).gameObject, -4, 3).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalY(fg8.transform.GetChild(1).gameObject, -0.75f, 4).setEaseInOutQuad().setLoopPingPong();

                    fg8.transform.GetChild(1).gameObject.SetActive(false);
                }
                else if (GlobalVariables.localsettings.acc_reduceflashing)
                {
                    // In the reduced-flashing branch only fg1–fg3 turn, every 93, 50 and 27 s. fg7
                    // fades once to alpha 0.3 over 5 s.
                    LeanTween.rotateAroundLocal(fg1, new Vector3(0, 0, 1), -360, 93f).setEaseLinear().setLoopClamp();
                    LeanTween.rotateAroundLocal(fg2, new Vector3(0, 0, 1), -360, 50f).setEaseLinear().setLoopClamp();
                    LeanTween.rotateAroundLocal(fg3, new Vector3(0, 0, 1), -360, 27f).setEaseLinear().setLoopClamp();
                    LeanTween.alpha(fg7, 0.3f, 5).setEaseInOutQuad();


                    // fg8's second child drifts over 30 s and 40 s and fades once to alpha 0.12
                    // over 10 s.
                    LeanTween.moveLocalX(fg8.transform.GetChild(1).gameObject, -4, 30).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalY(fg8.transform.GetChild(1).gameObject, -0.75f, 40).setEaseInOutQuad().setLoopPingPong();

                    LeanTween.alpha(fg8.transform.GetChild(1).gameObject, 0.12f, 10).setEaseInOutQuad();
                }
                // Five colours from black through dark reds.
                confettimaker.confcolors = new Color[5];
                confettimaker.confcolors[0] = new UnityEngine.Color(0f, 0f, 0f, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(0.2f, 0.1f, 0, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(0.4f, 0.1f, 0, 1);
                confettimaker.confcolors[3] = new UnityEngine.Color(0.5f, 0.1f, 0, 1);
                confettimaker.confcolors[4] = new UnityEngine.Color(.6f, .1f, 0, 1);
                break;
            case "toccatafugue":
                doBGEffect("spiralslower");

                tickontempo = false;
                // bg_vars is replaced with six zeros.
                bg_vars = new float[6];
                if (!GlobalVariables.localsettings.acc_reduceflashing)
                {
                    // fg1 drifts to x 0 over 5 s and to y 2 over 6 s.
                    LeanTween.moveLocalX(fg1, 0, 5f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalY(fg1, 2f, 6f).setEaseInOutQuad().setLoopPingPong();

                    // fg2's first five children each slide 1.4 units and snap back, over 1.5,
                    // 1.75, 1.8, 2 and 2.1 s. Their speeds therefore fall from about 0.93 to about
                    // 0.67 units per second.
                    LeanTween.moveLocalX(fg2.transform.GetChild(0).gameObject, -1.4f, 1.5f).setEaseLinear().setLoopClamp();
                    LeanTween.moveLocalX(fg2.transform.GetChild(1).gameObject, -1.4f, 1.75f).setEaseLinear().setLoopClamp();
                    LeanTween.moveLocalX(fg2.transform.GetChild(2).gameObject, -1.4f, 1.8f).setEaseLinear().setLoopClamp();
                    LeanTween.moveLocalX(fg2.transform.GetChild(3).gameObject, -1.4f, 2f).setEaseLinear().setLoopClamp();
                    LeanTween.moveLocalX(fg2.transform.GetChild(4).gameObject, -1.4f, 2.1f).setEaseLinear().setLoopClamp();

                    // fg3's first child rises to y 4 every 1 s and snaps back.
                    LeanTween.moveLocalY(fg3.transform.GetChild(0).gameObject, 4, 1f).setEaseLinear().setLoopClamp();

                    // fg7 drifts on X over 3 s and on Y over 4 s.
                    LeanTween.moveLocalX(fg7, -1, 3).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalY(fg7, 0, 4).setEaseInOutQuad().setLoopPingPong();
                }
                else if (GlobalVariables.localsettings.acc_reduceflashing)
                {
                    // In the reduced-flashing branch fg1 drifts over 11 s and 13 s, and fg3's
                    // first child rises every 7 s.
                    LeanTween.moveLocalX(fg1, 0, 11f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalY(fg1, 2f, 13f).setEaseInOutQuad().setLoopPingPong();

                    LeanTween.moveLocalY(fg3.transform.GetChild(0).gameObject, 4, 7f).setEaseLinear().setLoopClamp();

                    // Fades the first six children of fg3's first child to alpha 0.4 over 5 s, so
                    // that child needs at least six children.
                    for (int v = 0; v < 6; v++)
                    {
                        LeanTween.alpha(fg3.transform.GetChild(0).GetChild(v).gameObject, 0.4f, 5).setEaseInOutQuad();
                    }

                    // fg7 drifts over 17 s and 21 s and fades once to full alpha over 15 s.
                    LeanTween.moveLocalX(fg7, -1, 17).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalY(fg7, 0, 21).setEaseInOutQuad().setLoopPingPong();

                    LeanTween.alpha(fg7, 1f, 15).setEaseInOutQuad();
                }

                // Five greys stepping from black by 0.1.
                confettimaker.confcolors = new Color[5];
                confettimaker.confcolors[0] = new UnityEngine.Color(0f, 0f, 0f, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(0.1f, 0.1f, 0.1f, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(0.2f, 0.2f, 0.2f, 1);
                confettimaker.confcolors[3] = new UnityEngine.Color(0.3f, 0.3f, 0.3f, 1);
                confettimaker.confcolors[4] = new UnityEngine.Color(0.4f, 0.4f, 0.4f, 1);
                break;
            case "tchampmedley":
                tickontempo = false;

                // fg3 starts opaque black and fades to alpha 0 over 7 s after a 1.5 s delay, in
                // both branches, so it is clear at 8.5 s.
                fg3.transform.GetComponent<SpriteRenderer>().color = new Color(0f, 0f, 0f, 1f);
                LeanTween.alpha(fg3, 0f, 7).setDelay(1.5f).setEaseInOutQuad();

                // fg7 and fg8 swing only when reduced flashing is off.
                if (!GlobalVariables.localsettings.acc_reduceflashing)
                {
                    LeanTween.rotateZ(fg7, 35f, 2.25f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.rotateZ(fg8, 25f, 2f).setEaseInOutQuad().setLoopPingPong();
                }
                // A five-colour palette.
                confettimaker.confcolors = new Color[5];
                confettimaker.confcolors[0] = new UnityEngine.Color(0.95f, 0.22f, 0.35f, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(0.15f, 1f, 1f, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(1f, 1f, 1f, 1);
                confettimaker.confcolors[3] = new UnityEngine.Color(1f, 1f, 0f, 1);
                confettimaker.confcolors[4] = new UnityEngine.Color(0.95f, 0.63f, 0.03f, 1);
                break;
            case "cancanoffenbach":
                doBGEffect("spiral");

                // bg_vars is replaced with five zeros.
                bg_vars = new float[5];
                tickontempo = false;

                if (!GlobalVariables.localsettings.acc_reduceflashing)
                {
                    // fg1's first two children scroll to x −30.58 over 11 s and 13 s. Because
                    // these clamp loops use InOut easing, the scroll slows at each end before
                    // snapping back.
                    LeanTween.moveLocalX(fg1.transform.GetChild(0).gameObject, -30.58f, 11f).setEaseInOutQuad().setLoopClamp();
                    LeanTween.moveLocalX(fg1.transform.GetChild(1).gameObject, -30.58f, 13).setEaseInOutQuad().setLoopClamp();
                    LeanTween.moveLocalY(fg1.transform.GetChild(0).gameObject, 2.66f, 5f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalY(fg1.transform.GetChild(1).gameObject, -3.48f, 5f).setEaseInOutQuad().setLoopPingPong();

                    // fg1's third child swings to y 6.46 over 9 s.
                    LeanTween.moveLocalY(fg1.transform.GetChild(2).gameObject, 6.46f, 9f).setEaseInOutQuad().setLoopPingPong();

                    // fg3, fg4 and fg7 get 1.75–1.95 s swings. fg3 and fg4 are hidden right after
                    // this.
                    LeanTween.rotateZ(fg3, -25f, 1.75f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.rotateZ(fg4, -30f, 1.95f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.rotateZ(fg7, 25f, 1.75f).setEaseInOutQuad().setLoopPingPong();

                    // fg8 drifts linearly to (14, 13) over 25 s and snaps back.
                    LeanTween.moveLocal(fg8, new Vector3(14f, 13f, -0.23f), 25f).setEaseLinear().setLoopClamp();

                    fg3.SetActive(false);
                    fg4.SetActive(false);

                    // Animates the first four children of fg5, each with its own start delay.
                    for (int v = 0; v < 4; v++)
                    {
                        // currentdancer is declared inside the loop body, so each closure below
                        // captures its own child, not the last one.
                        GameObject currentdancer = fg5.transform.GetChild(v).gameObject;
                        // adj = (v + 1)·0.1 gives delays of 0.1, 0.2, 0.3 and 0.4 s, so the four
                        // children move in a staggered line.
                        float adj = (v + 1) * 0.1f;
                        LeanTween.moveLocalY(currentdancer, 1.5f, 0.4f).setEaseInOutQuart().setDelay(adj).setLoopPingPong();
                        LeanTween.rotateZ(currentdancer, -25f, 0.4f).setEaseInOutQuart().setDelay(adj).setLoopPingPong();


                        // Each child's first two children turn to −5° and 105° on the same 0.4 s
                        // timing as the child itself.
                        LeanTween.rotateLocal(currentdancer.transform.GetChild(0).gameObject, new Vector3(0f, 0f, -5f), 0.4f).setDelay(adj).setEaseInOutQuad().setLoopPingPong();
                        LeanTween.rotateLocal(currentdancer.transform.GetChild(1).gameObject, new Vector3(0f, 0f, 105f), 0.4f).setDelay(adj).setEaseInOutQuad().setLoopPingPong();
                        // The tween's visible change is only the step to an X scale of 1.0001.
                        // With setOnCompleteOnRepeat(true), its onComplete fires every 0.4 s loop
                        // and swaps the active state of the child's third and fourth children,
                        // alternating which one is shown.
                        LeanTween.scaleX(currentdancer.transform.GetChild(2).gameObject, 1.0001f, 0.4f).setEaseLinear().setDelay(adj).setLoopClamp().setOnCompleteOnRepeat(true).setOnComplete(delegate ()
                        {
                            currentdancer.transform.GetChild(2).gameObject.SetActive(!currentdancer.transform.GetChild(2).gameObject.activeSelf);
                            currentdancer.transform.GetChild(3).gameObject.SetActive(!currentdancer.transform.GetChild(3).gameObject.activeSelf);
                        });
                    }
                    // fg5 as a whole bobs to y 1 over 1.5 s.
                    LeanTween.moveLocalY(fg5, 1, 1.5f).setEaseInOutQuad().setLoopPingPong();

                }
                else if (GlobalVariables.localsettings.acc_reduceflashing)
                {

                    // In the reduced-flashing branch fg5–fg7 are hidden, and fg3 and fg4 swing
                    // slowly (11 s and 13 s) with their first two children faded to alpha 0.25.
                    fg5.SetActive(false);
                    fg6.SetActive(false);
                    fg7.SetActive(false);
                    LeanTween.rotateZ(fg3, -25f, 11).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.rotateZ(fg4, -30f, 13).setEaseInOutQuad().setLoopPingPong();

                    LeanTween.alpha(fg3.transform.GetChild(0).gameObject, 0.25f, 0.25f);
                    LeanTween.alpha(fg3.transform.GetChild(1).gameObject, 0.25f, 0.25f);
                    LeanTween.alpha(fg4.transform.GetChild(0).gameObject, 0.25f, 0.25f);
                    LeanTween.alpha(fg4.transform.GetChild(1).gameObject, 0.25f, 0.25f);


                    // fg1 is snapped to (−0.25, 0) and its first two children scroll linearly over
                    // 45 s and 55 s.
                    fg1.transform.localPosition = new Vector3(-0.25f, 0, -0.1f);
                    LeanTween.moveLocalX(fg1.transform.GetChild(0).gameObject, -30.58f, 45f).setEaseLinear().setLoopClamp();
                    LeanTween.moveLocalX(fg1.transform.GetChild(1).gameObject, -30.58f, 55).setEaseLinear().setLoopClamp();
                    LeanTween.moveLocalY(fg1.transform.GetChild(0).gameObject, 2.66f, 20f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalY(fg1.transform.GetChild(1).gameObject, -3.48f, 20f).setEaseInOutQuad().setLoopPingPong();
                }
                // A five-colour palette.
                confettimaker.confcolors = new Color[5];
                confettimaker.confcolors[0] = new UnityEngine.Color(0.65f, 0.22f, 0.35f, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(0.15f, 0.5f, 0.5f, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(0.9f, 0.8f, 0.8f, 1);
                confettimaker.confcolors[3] = new UnityEngine.Color(0.8f, 0.8f, 0, 1);
                confettimaker.confcolors[4] = new UnityEngine.Color(0.75f, 0.63f, 0.03f, 1);
                break;
            case "hungrapnotwo":

                tickontempo = false;
                if (!GlobalVariables.localsettings.acc_reduceflashing)
                {
                    // fg1 drifts on X over 9.95 s and on Y over 7.65 s.
                    LeanTween.moveLocalX(fg1, -1.3f, 9.95f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalY(fg1, -1.5f, 7.65f).setEaseInOutQuad().setLoopPingPong();

                    // fg7 makes a full −360° turn each second, and fg6 swings to 55° over 20 s.
                    LeanTween.rotateAroundLocal(fg7, new Vector3(0, 0, 1), -360f, 1).setEaseLinear().setLoopClamp();
                    LeanTween.rotateZ(fg6, 55, 20f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.rotateZ(fg2.transform.GetChild(0).gameObject, -1, 3f).setEaseInOutQuad().setLoopPingPong();

                    // fg2's second to fourth children each drift on X and Y with slightly
                    // different periods (3.65–5.19 s), so their paths do not repeat exactly.
                    LeanTween.moveLocalX(fg2.transform.GetChild(1).gameObject, -6.42f, 3.95f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalY(fg2.transform.GetChild(1).gameObject, -2.25f, 3.65f).setEaseInOutQuad().setLoopPingPong();

                    LeanTween.moveLocalX(fg2.transform.GetChild(2).gameObject, 2.5f, 4.25f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalY(fg2.transform.GetChild(2).gameObject, -5.5f, 4.9f).setEaseInOutQuad().setLoopPingPong();

                    LeanTween.moveLocalX(fg2.transform.GetChild(3).gameObject, -2.25f, 5).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalY(fg2.transform.GetChild(3).gameObject, 1.15f, 5.19f).setEaseInOutQuad().setLoopPingPong();

                    // The second child of fg2's fourth child spins once per second.
                    LeanTween.rotateAroundLocal(fg2.transform.GetChild(3).GetChild(1).gameObject, new Vector3(0, 0, 1), -360f, 1).setEaseLinear().setLoopClamp();

                    // fg4's first five children are snapped to −15°, then swing to −55° over 6 s
                    // with start delays of v·0.75 s (0 to 3 s).
                    for (int v = 0; v < 5; v++)
                    {
                        fg4.transform.GetChild(v).localEulerAngles = new Vector3(0, 0, -15);
                        LeanTween.rotateZ(fg4.transform.GetChild(v).gameObject, -55, 6f).setDelay(v * 0.75f).setEaseInOutQuad().setLoopPingPong();
                    }

                }
                else if (GlobalVariables.localsettings.acc_reduceflashing)
                {

                    // In the reduced-flashing branch fg1, fg6 and fg7 are hidden. fg2 is shown,
                    // and several of its sprites fade in to full alpha within 0.1 s.
                    fg1.SetActive(false);

                    fg7.SetActive(false);
                    fg6.SetActive(false);
                    fg2.SetActive(true);
                    LeanTween.alpha(fg2.transform.GetChild(0).gameObject, 1, 0.1f).setEaseInOutQuart();
                    LeanTween.alpha(fg2.transform.GetChild(1).gameObject, 1, 0.1f).setEaseInOutQuad();
                    LeanTween.alpha(fg2.transform.GetChild(2).gameObject, 1, 0.1f).setEaseInOutQuad();
                    LeanTween.alpha(fg2.transform.GetChild(3).GetChild(2).gameObject, 1, 0.1f).setEaseInOutQuad();
                    LeanTween.alpha(fg2.transform.GetChild(3).GetChild(0).gameObject, 1, 0.1f).setEaseInOutQuad();
                    // The reduced-flashing versions of the fg2 child drifts take 9–16.9 s.
                    LeanTween.rotateZ(fg2.transform.GetChild(0).gameObject, -1, 9f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalX(fg2.transform.GetChild(1).gameObject, -6.42f, 13.95f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalY(fg2.transform.GetChild(1).gameObject, -2.25f, 15.65f).setEaseInOutQuad().setLoopPingPong();

                    LeanTween.moveLocalX(fg2.transform.GetChild(2).gameObject, 2.75f, 14.25f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalY(fg2.transform.GetChild(2).gameObject, -4.5f, 16.9f).setEaseInOutQuad().setLoopPingPong();

                    LeanTween.moveLocalX(fg2.transform.GetChild(3).gameObject, -2.25f, 15).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalY(fg2.transform.GetChild(3).gameObject, 1.15f, 12.19f).setEaseInOutQuad().setLoopPingPong();

                }
                // A three-colour palette.
                confettimaker.confcolors = new Color[3];
                confettimaker.confcolors[0] = new UnityEngine.Color(0.65f, 0.22f, 0.35f, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(0.99f, 0.99f, 0.6f, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(0.5f, 0.99f, 0.99f, 1);
                break;
            case "carolofthebells":

                tickontempo = false;
                if (!GlobalVariables.localsettings.acc_reduceflashing)
                {
                    // fg1 drifts on X over 8 s and on Y over 11 s.
                    LeanTween.moveLocalX(fg1, -1, 8f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalY(fg1, -2f, 11).setEaseInOutQuart().setLoopPingPong();

                    // fg3 falls to y −4.98 every 9 s, snapping back, while swaying on X over 7 s.
                    LeanTween.moveLocalY(fg3, -4.98f, 9).setLoopClamp().setEaseLinear();
                    LeanTween.moveLocalX(fg3, -1, 7).setLoopPingPong().setEaseInOutQuad();

                    // fg4 turns −360° every 3 s.
                    LeanTween.rotateAroundLocal(fg4, new Vector3(0, 0, 1), -360f, 3).setLoopClamp().setEaseLinear();

                    LeanTween.moveLocalX(fg2, 0, 4f).setEaseInOutQuad().setLoopPingPong();
                    // Uses fg2's children 1–3; child 0 is skipped. Each child starts v·0.15 s
                    // later (0, 0.15, 0.3 s) and its own first child 0.3 s after that (0.3, 0.45,
                    // 0.6 s), so each pair swings in sequence.
                    for (int v = 0; v < 3; v++)
                    {
                        LeanTween.rotateZ(fg2.transform.GetChild(v + 1).gameObject, -15, 1.5f).setDelay(v * 0.15f).setEaseInOutQuad().setLoopPingPong();
                        LeanTween.rotateZ(fg2.transform.GetChild(v + 1).GetChild(0).gameObject, -65, 1.5f).setDelay((v * 0.15f) + 0.3f).setEaseInOutQuad().setLoopPingPong();
                    }
                }
                else if (GlobalVariables.localsettings.acc_reduceflashing)
                {
                    // In the reduced-flashing branch the fg1 and fg3 motions are ten times slower.
                    LeanTween.moveLocalX(fg1, -1, 80f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalY(fg1, -2f, 110).setEaseInOutQuart().setLoopPingPong();

                    LeanTween.moveLocalY(fg3, -4.98f, 90).setLoopClamp().setEaseLinear();
                    LeanTween.moveLocalX(fg3, -1, 70).setLoopPingPong().setEaseInOutQuad();

                    // The same three fg2 children swing over 10.5 s, with delays of v·0.5 s and
                    // v·0.5 + 0.5 s.
                    for (int v = 0; v < 3; v++)
                    {
                        LeanTween.rotateZ(fg2.transform.GetChild(v + 1).gameObject, -15, 10.5f).setDelay(v * 0.5f).setEaseInOutQuad().setLoopPingPong();
                        LeanTween.rotateZ(fg2.transform.GetChild(v + 1).GetChild(0).gameObject, -65, 10.5f).setDelay((v * 0.5f) + 0.5f).setEaseInOutQuad().setLoopPingPong();
                    }

                    // fg7 is set to alpha 0.75, and fg4 and fg5 are hidden.
                    LeanTween.alpha(fg7, 0.75f, 0.1f);
                    fg4.SetActive(false);
                    fg5.SetActive(false);
                }
                // Three greys stepping down by 0.1.
                confettimaker.confcolors = new Color[3];
                confettimaker.confcolors[0] = new UnityEngine.Color(1, 1, 1, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(0.9f, 0.9f, 0.9f, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(0.8f, 0.8f, 0.8f, 1);
                break;
            case "ochanukah":

                tickontempo = false;
                if (!GlobalVariables.localsettings.acc_reduceflashing)
                {
                    // fg1 drifts to (2, −3) over 27 s.
                    LeanTween.moveLocal(fg1, new Vector3(2, -3, 0), 27).setEaseInOutQuad().setLoopPingPong();

                    // fg2's first two children turn every 49 s and 89 s.
                    LeanTween.rotateAroundLocal(fg2.transform.GetChild(0).gameObject, new Vector3(0, 0, 1), 360f, 49).setEaseLinear().setLoopClamp();
                    LeanTween.rotateAroundLocal(fg2.transform.GetChild(1).gameObject, new Vector3(0, 0, 1), 360f, 89).setEaseLinear().setLoopClamp();

                    // fg3's first three children drift linearly to their targets and snap back,
                    // each spinning. The first waits 1 s and the third waits 5 s, so they do not
                    // set off together.
                    LeanTween.moveLocal(fg3.transform.GetChild(0).gameObject, new Vector3(3, 11f, 0), 23f).setDelay(1).setEaseLinear().setLoopClamp();
                    LeanTween.rotateAroundLocal(fg3.transform.GetChild(0).gameObject, new Vector3(0, 0, 1), 360f, 15).setDelay(1).setEaseLinear().setLoopClamp();


                    LeanTween.moveLocal(fg3.transform.GetChild(1).gameObject, new Vector3(0.75f, 7.5f, -0.1f), 15).setEaseLinear().setLoopClamp();
                    LeanTween.rotateAroundLocal(fg3.transform.GetChild(1).gameObject, new Vector3(0, 0, 1), 360f, 11f).setEaseLinear().setLoopClamp();

                    LeanTween.moveLocal(fg3.transform.GetChild(2).gameObject, new Vector3(11, 7.5f, -0.2f), 19f).setDelay(5).setEaseLinear().setLoopClamp();
                    LeanTween.rotateAroundLocal(fg3.transform.GetChild(2).gameObject, new Vector3(0, 0, 1), 360f, 13f).setDelay(5f).setEaseLinear().setLoopClamp();
                }
                else if (GlobalVariables.localsettings.acc_reduceflashing)
                {
                    // In the reduced-flashing branch fg1 drifts over 59 s, and fg2's children turn
                    // every 199 s and 439 s.
                    LeanTween.moveLocal(fg1, new Vector3(2, -3, 0), 59).setEaseInOutQuad().setLoopPingPong();

                    LeanTween.rotateAroundLocal(fg2.transform.GetChild(0).gameObject, new Vector3(0, 0, 1), 360f, 199).setEaseLinear().setLoopClamp();
                    LeanTween.rotateAroundLocal(fg2.transform.GetChild(1).gameObject, new Vector3(0, 0, 1), 360f, 439).setEaseLinear().setLoopClamp();

                    // fg3, fg4, fg5 and fg8 are hidden in this branch.
                    fg3.SetActive(false);
                    fg4.SetActive(false);
                    fg5.SetActive(false);
                    fg8.SetActive(false);
                }
                // Three greys stepping down by 0.1.
                confettimaker.confcolors = new Color[3];
                confettimaker.confcolors[0] = new UnityEngine.Color(1, 1, 1, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(0.9f, 0.9f, 0.9f, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(0.8f, 0.8f, 0.8f, 1);
                break;
            case "potritz":

                tickontempo = false;
                if (!GlobalVariables.localsettings.acc_reduceflashing)
                {
                    // fg1's second child mirrors the first, moving to the negated targets (−1.35
                    // and 5.23 against 1.35 and −5.23) 1 s later.
                    LeanTween.moveLocalX(fg1.transform.GetChild(0).gameObject, 1.35f, 3f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalY(fg1.transform.GetChild(0).gameObject, -5.23f, 9).setEaseInOutQuad().setLoopPingPong();

                    LeanTween.moveLocalX(fg1.transform.GetChild(1).gameObject, -1.35f, 3f).setDelay(1).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalY(fg1.transform.GetChild(1).gameObject, 5.23f, 9).setDelay(1).setEaseInOutQuad().setLoopPingPong();

                    // fg2's two children slide on 4 s clamp loops to x 1.14 and 7.9.
                    LeanTween.moveLocalX(fg2.transform.GetChild(1).gameObject, 1.14f, 4f).setEaseLinear().setLoopClamp();
                    LeanTween.moveLocalX(fg2.transform.GetChild(0).gameObject, 7.9f, 4f).setEaseLinear().setLoopClamp();

                    // fg3's first child scrolls to x −35 every 40 s.
                    LeanTween.moveLocalX(fg3.transform.GetChild(0).gameObject, -35, 40f).setEaseLinear().setLoopClamp();

                }
                else if (GlobalVariables.localsettings.acc_reduceflashing)
                {
                    // In the reduced-flashing branch the same moves take ten times longer.
                    LeanTween.moveLocalX(fg1.transform.GetChild(0).gameObject, 1.35f, 30f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalY(fg1.transform.GetChild(0).gameObject, -5.23f, 90).setEaseInOutQuad().setLoopPingPong();

                    LeanTween.moveLocalX(fg1.transform.GetChild(1).gameObject, -1.35f, 30).setDelay(1).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalY(fg1.transform.GetChild(1).gameObject, 5.23f, 90).setDelay(1).setEaseInOutQuad().setLoopPingPong();

                    LeanTween.moveLocalX(fg2.transform.GetChild(1).gameObject, 1.14f, 40f).setEaseLinear().setLoopClamp();
                    LeanTween.moveLocalX(fg2.transform.GetChild(0).gameObject, 7.9f, 40f).setEaseLinear().setLoopClamp();

                    // fg3, fg5 and fg6 are hidden in this branch.
                    fg3.SetActive(false);
                    fg5.SetActive(false);
                    fg6.SetActive(false);
                }
                // A four-colour palette.
                confettimaker.confcolors = new Color[4];
                confettimaker.confcolors[0] = new UnityEngine.Color(.92f, 0.7f, .5f, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(0.9f, 0.85f, .73f, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(.98f, 0.8f, .43f, 1);
                confettimaker.confcolors[3] = new UnityEngine.Color(0.98f, 0.98f, .95f, 1);
                break;
            case "rhapsodyinblue":

                tickontempo = false;
                if (!GlobalVariables.localsettings.acc_reduceflashing)
                {

                    // fg1 drifts on X over 7 s and on Y over 13 s.
                    LeanTween.moveLocalX(fg1, 0.3f, 7f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalY(fg1, 0, 13f).setEaseInOutQuad().setLoopPingPong();

                    // fg2 drifts linearly to (22, 13) over 41 s and snaps back.
                    LeanTween.moveLocal(fg2, new Vector3(22f, 13f, -0.5f), 41f).setEaseLinear().setLoopClamp();

                    // fg3's first two children drift on X over 13 s and 15 s, fg5 turns every 23
                    // s, and fg4 bobs to y 1.1 over 15 s.
                    LeanTween.moveLocalX(fg3.transform.GetChild(0).gameObject, 3.95f, 13f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalX(fg3.transform.GetChild(1).gameObject, 5, 15f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.rotateAroundLocal(fg5, new Vector3(0, 0, 1), 360f, 23f).setEaseLinear().setLoopClamp();

                    LeanTween.moveLocalY(fg4, 1.1f, 15f).setEaseInOutQuad().setLoopPingPong();
                }
                else if (GlobalVariables.localsettings.acc_reduceflashing)
                {

                    // In the reduced-flashing branch fg1's drifts double to 14 s and 26 s.
                    LeanTween.moveLocalX(fg1, 0.3f, 14f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.moveLocalY(fg1, 0, 26f).setEaseInOutQuad().setLoopPingPong();

                    // fg1's fourth child is shown at full alpha and its first three children are
                    // hidden.
                    fg1.transform.GetChild(3).gameObject.SetActive(true);
                    LeanTween.alpha(fg1.transform.GetChild(3).gameObject, 1, 0.1f);

                    fg1.transform.GetChild(0).gameObject.SetActive(false);
                    fg1.transform.GetChild(1).gameObject.SetActive(false);
                    fg1.transform.GetChild(2).gameObject.SetActive(false);

                    // fg6 and fg4 are set to alpha 0.5 and 0.22 within 0.1 s.
                    LeanTween.alpha(fg6, 0.5f, 0.1f);
                    LeanTween.alpha(fg4, 0.22f, 0.1f);

                    // fg8's first five children are faded to alpha 0.3 and stretched to 2 × 1.75
                    // scale, each within 0.1 s.
                    for (int v = 0; v < 5; v++)
                    {
                        LeanTween.alpha(fg8.transform.GetChild(v).gameObject, 0.3f, 0.1f);
                        LeanTween.scaleX(fg8.transform.GetChild(v).gameObject, 2f, 0.1f);
                        LeanTween.scaleY(fg8.transform.GetChild(v).gameObject, 1.75f, 0.1f);
                    }

                    // fg2's drift slows from 41 s to 57 s, and fg3 is hidden.
                    LeanTween.moveLocal(fg2, new Vector3(22f, 13f, -0.5f), 57f).setEaseLinear().setLoopClamp();
                    fg3.SetActive(false);
                }
                // Four warm whites, each channel falling by 0.05 per slot.
                confettimaker.confcolors = new Color[4];
                confettimaker.confcolors[0] = new UnityEngine.Color(1, 0.95f, 0.9f, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(0.95f, 0.9f, 0.85f, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(0.9f, 0.85f, 0.8f, 1);
                confettimaker.confcolors[3] = new UnityEngine.Color(0.85f, 0.8f, 0.75f, 1);
                break;
            case "hungdancenofive":

                tickontempo = false;
                if (!GlobalVariables.localsettings.acc_reduceflashing)
                {

                    // The first three children of fg1, fg2 and fg3 each turn once every 20 + 6·v s
                    // (20, 26 and 32 s). Matching children of the three objects stay aligned.
                    for (int v = 0; v < 3; v++)
                    {
                        LeanTween.rotateAroundLocal(fg1.transform.GetChild(v).gameObject, new Vector3(0, 0, 1), 360f, 20 + (v * 6)).setLoopClamp();
                        LeanTween.rotateAroundLocal(fg2.transform.GetChild(v).gameObject, new Vector3(0, 0, 1), 360f, 20 + (v * 6)).setLoopClamp();
                        LeanTween.rotateAroundLocal(fg3.transform.GetChild(v).gameObject, new Vector3(0, 0, 1), 360f, 20 + (v * 6)).setLoopClamp();
                    }

                    // fg5 and fg6 turn every 53 s and 31 s.
                    LeanTween.rotateAroundLocal(fg5, new Vector3(0, 0, 1), 360f, 53).setLoopClamp();

                    LeanTween.rotateAroundLocal(fg6, new Vector3(0, 0, 1), 360f, 31).setLoopClamp();

                    // fg4 grows to 1.75 scale over 13 s and swings to −20° over 17 s.
                    LeanTween.scale(fg4, new Vector3(1.75f, 1.75f, 1), 13f).setEaseInOutQuad().setLoopPingPong();
                    LeanTween.rotateZ(fg4, -20f, 17).setEaseInOutQuad().setLoopPingPong();
                }
                else if (GlobalVariables.localsettings.acc_reduceflashing)
                {
                    // In the reduced-flashing branch the child turns take 170 + 15·v s (170, 185
                    // and 200 s).
                    for (int v = 0; v < 3; v++)
                    {
                        LeanTween.rotateAroundLocal(fg1.transform.GetChild(v).gameObject, new Vector3(0, 0, 1), 360f, 170 + (v * 15)).setLoopClamp();
                        LeanTween.rotateAroundLocal(fg2.transform.GetChild(v).gameObject, new Vector3(0, 0, 1), 360f, 170 + (v * 15)).setLoopClamp();
                        LeanTween.rotateAroundLocal(fg3.transform.GetChild(v).gameObject, new Vector3(0, 0, 1), 360f, 170 + (v * 15)).setLoopClamp();
                    }

                    LeanTween.rotateAroundLocal(fg5, new Vector3(0, 0, 1), 360f, 167).setLoopClamp();

                    LeanTween.rotateAroundLocal(fg6, new Vector3(0, 0, 1), 360f, 71).setLoopClamp();

                    // fg4 is snapped to 1.75 scale instead of pulsing.
                    fg4.transform.localScale = new Vector3(1.75f, 1.75f, 1);
                }
                // A three-colour palette.
                confettimaker.confcolors = new Color[3];
                confettimaker.confcolors[0] = new UnityEngine.Color(0.95f, 0.95f, 0.9f, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(0.8f, 0.1f, 0.1f, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(0.1f, 0.45f, 0.25f, 1);
                break;

            case "skeletonrag":

                tickontempo = false;
                if (!GlobalVariables.localsettings.acc_reduceflashing)
                {
                    // fg1 drifts and tilts, and fg2 drifts on 17 s and 23 s cycles.
                    LeanTween.moveLocalY(fg1, 0, 10f).setLoopPingPong().setEaseInOutQuad();
                    LeanTween.rotateZ(fg1, -2f, 13).setLoopPingPong().setEaseInOutQuad();
                    LeanTween.moveLocalY(fg2, 3f, 17f).setLoopPingPong().setEaseInOutQuad();
                    LeanTween.moveLocalX(fg2, 2f, 23f).setLoopPingPong().setEaseInOutQuad();

                    // fg3's first child shakes with a 0.16 s tilt and a 0.15 s bob while scrolling
                    // to x −15 every 18 s.
                    LeanTween.rotateZ(fg3.transform.GetChild(0).gameObject, -4f, 0.16f).setLoopPingPong().setEaseInOutQuad();
                    LeanTween.moveLocalY(fg3.transform.GetChild(0).gameObject, -4.5f, 0.15f).setLoopPingPong().setEaseInOutQuart();
                    LeanTween.moveLocalX(fg3.transform.GetChild(0).gameObject, -15, 18f).setLoopClamp().setEaseLinear();

                    // fg6's first two children turn every 50 s and 31 s.
                    LeanTween.rotateAroundLocal(fg6.transform.GetChild(0).gameObject, new Vector3(0, 0, 1), 360, 50f).setLoopClamp().setEaseLinear();
                    LeanTween.rotateAroundLocal(fg6.transform.GetChild(1).gameObject, new Vector3(0, 0, 1), 360, 31f).setLoopClamp().setEaseLinear();

                    // Two children of fg3's second child flip their Y scale to −1 and back every
                    // 0.16 s.
                    LeanTween.scaleY(fg3.transform.GetChild(1).GetChild(0).gameObject, -1f, 0.16f).setLoopPingPong().setEaseInOutQuart();
                    LeanTween.scaleY(fg3.transform.GetChild(1).GetChild(2).gameObject, -1f, 0.16f).setLoopPingPong().setEaseInOutQuart();
                    // fg3's second child hops and tilts quickly and scrolls to x 15 every 13 s,
                    // opposite to the first child.
                    LeanTween.moveLocalY(fg3.transform.GetChild(1).gameObject, 0.65f, 0.14f).setLoopPingPong().setEaseOutQuad();
                    LeanTween.rotateZ(fg3.transform.GetChild(1).gameObject, -1f, 0.12f).setLoopPingPong().setEaseInOutQuad();
                    LeanTween.moveLocalX(fg3.transform.GetChild(1).gameObject, 15, 13f).setLoopClamp().setEaseLinear();

                    // The first child of each of fg7's first five children rises to y 1.095 and
                    // snaps back, over 0.5 + 0.2·v s (0.5, 0.7, 0.9, 1.1 and 1.3 s).
                    for (int v = 0; v < 5; v++)
                    {
                        LeanTween.moveLocalY(fg7.transform.GetChild(v).GetChild(0).gameObject, 1.095f, 0.5f + (v * 0.2f)).setLoopClamp().setEaseLinear();
                    }

                    // Animates fg4's first three children as jointed figures.
                    for (int v = 0; v < 3; v++)
                    {
                        GameObject currentskele = fg4.transform.GetChild(v).gameObject;
                        // Child v uses a base duration of 0.55 + 0.034·v s (0.55, 0.584, 0.618)
                        // and a delay of 1 + 0.1·v s (1.0, 1.1, 1.2).
                        float currentdur = 0.55f + (v * 0.034f);
                        float currentdelay = 1f + (v * 0.1f);
                        LeanTween.rotateLocal(currentskele, new Vector3(0, 0, -15f), currentdur).setDelay(currentdelay).setEaseInOutQuart().setLoopPingPong();
                        // Each deeper part adds 0.01 s to its duration (from +0.01 to +0.07), so
                        // the parts drift apart in phase over time instead of moving as one piece.
                        LeanTween.rotateLocal(currentskele.transform.GetChild(1).gameObject, new Vector3(0, 0, -20f), currentdur + 0.01f).setDelay(currentdelay).setEaseInOutQuart().setLoopPingPong();
                        LeanTween.rotateLocal(currentskele.transform.GetChild(1).GetChild(0).gameObject, new Vector3(0, 0, -20f), currentdur + 0.02f).setDelay(currentdelay).setEaseInOutQuart().setLoopPingPong();
                        LeanTween.rotateLocal(currentskele.transform.GetChild(1).GetChild(0).GetChild(0).gameObject, new Vector3(0, 0, -10f), currentdur + 0.03f).setDelay(currentdelay).setEaseInOutQuart().setLoopPingPong();
                        LeanTween.rotateLocal(currentskele.transform.GetChild(1).GetChild(1).gameObject, new Vector3(0, 0, 0f), currentdur + 0.04f).setDelay(currentdelay).setEaseInOutQuart().setLoopPingPong();
                        LeanTween.rotateLocal(currentskele.transform.GetChild(1).GetChild(1).GetChild(0).gameObject, new Vector3(0, 0, 0f), currentdur + 0.05f).setDelay(currentdelay).setEaseInOutQuart().setLoopPingPong();
                        LeanTween.rotateLocal(currentskele.transform.GetChild(1).GetChild(2).gameObject, new Vector3(0, 0, -45f), currentdur + 0.06f).setDelay(currentdelay).setEaseInOutQuart().setLoopPingPong();
                        LeanTween.rotateLocal(currentskele.transform.GetChild(1).GetChild(2).GetChild(0).gameObject, new Vector3(0, 0, 50f), currentdur + 0.07f).setDelay(currentdelay).setEaseInOutQuart().setLoopPingPong();
                    }


                }
                else if (GlobalVariables.localsettings.acc_reduceflashing)
                {

                    // The reduced-flashing branch keeps fg1, fg2 and fg6 the same, but slows fg3's
                    // children to 3–63 s.
                    LeanTween.moveLocalY(fg1, 0, 10f).setLoopPingPong().setEaseInOutQuad();
                    LeanTween.rotateZ(fg1, -2f, 13).setLoopPingPong().setEaseInOutQuad();
                    LeanTween.moveLocalY(fg2, 3f, 17f).setLoopPingPong().setEaseInOutQuad();
                    LeanTween.moveLocalX(fg2, 2f, 23f).setLoopPingPong().setEaseInOutQuad();

                    LeanTween.rotateZ(fg3.transform.GetChild(0).gameObject, -4f, 3.1f).setLoopPingPong().setEaseInOutQuad();
                    LeanTween.moveLocalY(fg3.transform.GetChild(0).gameObject, -4.5f, 3f).setLoopPingPong().setEaseInOutQuart();
                    LeanTween.moveLocalX(fg3.transform.GetChild(0).gameObject, -15, 63f).setLoopClamp().setEaseLinear();

                    LeanTween.rotateAroundLocal(fg6.transform.GetChild(0).gameObject, new Vector3(0, 0, 1), 360, 50f).setLoopClamp().setEaseLinear();
                    LeanTween.rotateAroundLocal(fg6.transform.GetChild(1).gameObject, new Vector3(0, 0, 1), 360, 31f).setLoopClamp().setEaseLinear();

                    LeanTween.scaleY(fg3.transform.GetChild(1).GetChild(0).gameObject, -1f, 15f).setLoopPingPong().setEaseInOutQuart();
                    LeanTween.scaleY(fg3.transform.GetChild(1).GetChild(2).gameObject, -1f, 15f).setLoopPingPong().setEaseInOutQuart();
                    LeanTween.moveLocalX(fg3.transform.GetChild(1).gameObject, 15, 53f).setLoopClamp().setEaseLinear();
                    // fg4's first three children and fg4 itself are hidden, along with fg7 and
                    // fg8.
                    for (int v = 0; v < 3; v++)
                    {
                        fg4.transform.GetChild(v).gameObject.SetActive(false);
                    }
                    fg4.SetActive(false);
                    fg7.SetActive(false);
                    fg8.SetActive(false);
                }
                // A three-colour palette.
                confettimaker.confcolors = new Color[3];
                confettimaker.confcolors[0] = new UnityEngine.Color(.43f, 0.79f, .43f, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(0.9f, 0.56f, .32f, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(.38f, 0.22f, .5f, 1);
                break;
            case "dansemacabre":

                tickontempo = false;
                if (!GlobalVariables.localsettings.acc_reduceflashing)
                {
                    // fg2's and fg3's first children scroll to x −29 over 36 s and 39 s. fg5 turns
                    // every 5 s and fg7 every 37 s.
                    LeanTween.moveLocalX(fg2.transform.GetChild(0).gameObject, -29f, 36).setLoopClamp().setEaseLinear();
                    LeanTween.moveLocalX(fg3.transform.GetChild(0).gameObject, -29f, 39).setLoopClamp().setEaseLinear();
                    LeanTween.rotateAroundLocal(fg5, new Vector3(0, 0, 1), 360f, 5).setLoopClamp().setEaseLinear();
                    LeanTween.rotateAroundLocal(fg7, new Vector3(0, 0, 1), 360f, 37).setLoopClamp().setEaseLinear();
                }
                else if (GlobalVariables.localsettings.acc_reduceflashing)
                {
                    // In the reduced-flashing branch the scrolls take 59 s and 67 s, fg7 turns
                    // every 77 s, and fg5 does not turn.
                    LeanTween.moveLocalX(fg2.transform.GetChild(0).gameObject, -29f, 59).setLoopClamp().setEaseLinear();
                    LeanTween.moveLocalX(fg3.transform.GetChild(0).gameObject, -29f, 67).setLoopClamp().setEaseLinear();
                    LeanTween.rotateAroundLocal(fg7, new Vector3(0, 0, 1), 360f, 77).setLoopClamp().setEaseLinear();
                }
                // Four near-black blues, with blue rising 0.1 per slot.
                confettimaker.confcolors = new Color[4];
                confettimaker.confcolors[0] = new UnityEngine.Color(0f, 0, 0.1f, 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(0f, 0, 0.2f, 1);
                confettimaker.confcolors[2] = new UnityEngine.Color(0f, 0, 0.3f, 1);
                confettimaker.confcolors[3] = new UnityEngine.Color(0f, 0, 0.4f, 1);
                break;
            case "tootmaker_custom":


                tickontempo = false;
                // Records the local scale of bgplane's first child in default_bg_zoom before
                // anything else changes it.
                default_bg_zoom = bgplane.transform.GetChild(0).transform.localScale;
                confettimaker.confcolors = new Color[2];
                // The confetti colours come from the first three entries of gamecontroller's
                // note_c_start and note_c_end arrays, used as RGB with alpha 1. Unlike the
                // hallomountainking case, this case does not check gamecontroller first, so it
                // must be set.
                confettimaker.confcolors[0] = new UnityEngine.Color(gamecontroller.note_c_start[0], gamecontroller.note_c_start[1], gamecontroller.note_c_start[2], 1);
                confettimaker.confcolors[1] = new UnityEngine.Color(gamecontroller.note_c_end[0], gamecontroller.note_c_end[1], gamecontroller.note_c_end[2], 1);
                break;


            case "paid_dlc":

                tickontempo = false;
                // With reduced flashing on, fg1's Animator plays at a tenth of its normal speed.
                if (GlobalVariables.localsettings.acc_reduceflashing)
                {
                    if (GlobalVariables.localsettings.acc_reduceflashing)
                    {
                        fg1.GetComponent<Animator>().speed = 0.1f;
                    }
                }

                // The palette is sized to the number of children of fullbgobject's child 1 → child
                // 11. With no children, confcolors becomes an empty array.
                int sprlen = fullbgobject.transform.GetChild(1).GetChild(11).childCount;

                confettimaker.confcolors = new Color[sprlen];
                for (int i = 0; i < sprlen; i++)
                {
                    // Each slot takes the current colour of the matching child's SpriteRenderer,
                    // so every child there needs a SpriteRenderer.
                    confettimaker.confcolors[i] = fullbgobject.transform.GetChild(1).GetChild(11).GetChild(i).GetComponent<SpriteRenderer>().color;
                }

                break;
        }
    }
}
