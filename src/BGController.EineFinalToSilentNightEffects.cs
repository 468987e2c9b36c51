/*
 * Per-song background effects for BGController: each do…Effect method takes an integer code and,
 * for the codes it handles, starts LeanTween fades, moves, scales or rotations on fg1–fg8 and
 * their children, or starts confetti; other codes do nothing. Several codes start endless loops
 * that a later code cancels or reverses, so the result depends on the order in which codes arrive.
 * Two fields carry state between calls: bballphotoindex, read and written by both
 * doMarsHolstEffect and doCmdrTokyoEffect, and baboonimagecounter, which cycles through fg6's
 * children. Within this file, cmdrTokyoBurst and stoplibertyanim run only as tween completion
 * callbacks.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class BGController : MonoBehaviour
{
    /// <summary>
    /// Each code is tested by its own if, so codes 1–8 each run exactly one branch.
    /// </summary>
    void doEineFinalEffect(int effect)
    {
        // Codes 1–3 share a pattern: snap fg2 and fg3 to alpha 0 in 0.02s, then ping-pong them
        // between 0 and 0.25 forever. The 0.1s delay lets the snap finish first. Legs get shorter
        // as the code rises: 0.6s, 0.2s, then 0.1s.
        if (effect == 1)
        {
            // Cancelling first stops loops left by an earlier code 1–3 from fighting the new ones;
            // code 4 relies on the same cancel to stop the pulsing before fading out.
            LeanTween.cancel(fg2);
            LeanTween.cancel(fg3);
            LeanTween.alpha(fg2, 0.0f, 0.02f);
            LeanTween.alpha(fg3, 0.0f, 0.02f);
            // fg3 starts exactly one leg after fg2 (0.7 − 0.1 = 0.6s here, 0.2s for code 2, 0.1s
            // for code 3), so fg3 rises while fg2 falls.
            LeanTween.alpha(fg2, 0.25f, 0.6f).setDelay(0.1f).setLoopPingPong().setEaseInOutQuad();
            LeanTween.alpha(fg3, 0.25f, 0.6f).setDelay(0.7f).setLoopPingPong().setEaseInOutQuad();
        }
        if (effect == 2)
        {
            LeanTween.cancel(fg2);
            LeanTween.cancel(fg3);
            LeanTween.alpha(fg2, 0.0f, 0.02f);
            LeanTween.alpha(fg3, 0.0f, 0.02f);
            LeanTween.alpha(fg2, 0.25f, 0.2f).setDelay(0.1f).setLoopPingPong().setEaseInOutQuint();
            LeanTween.alpha(fg3, 0.25f, 0.2f).setDelay(0.3f).setLoopPingPong().setEaseInOutQuint();
        }
        if (effect == 3)
        {
            LeanTween.cancel(fg2);
            LeanTween.cancel(fg3);
            LeanTween.alpha(fg2, 0.0f, 0.02f);
            LeanTween.alpha(fg3, 0.0f, 0.02f);
            LeanTween.alpha(fg2, 0.25f, 0.1f).setDelay(0.1f).setLoopPingPong().setEaseInOutQuint();
            LeanTween.alpha(fg3, 0.25f, 0.1f).setDelay(0.2f).setLoopPingPong().setEaseInOutQuint();
        }
        if (effect == 4)
        {
            LeanTween.cancel(fg2);
            LeanTween.cancel(fg3);
            LeanTween.alpha(fg2, 0.0f, 0.1f);
            LeanTween.alpha(fg3, 0.0f, 0.1f);
        }

        if (effect == 5)
        {
            // Integer Random.Range excludes its max, so randomchildindex and randomcolorindex are
            // 0–2 and scale is 0 or 1; FloorToInt leaves them unchanged. Index 0 keeps white, 1
            // gives red, 2 the blue tint. fg5 needs at least three children.
            int randomchildindex = Mathf.FloorToInt(Random.Range(0, 3));
            int scale = Mathf.FloorToInt(Random.Range(0, 2));
            int randomcolorindex = Mathf.FloorToInt(Random.Range(0, 3));
            Color randomcolor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            if (randomcolorindex == 1)
            {
                randomcolor = new Color(1.0f, 0, 0f, 1.0f);
            }else if (randomcolorindex == 2)
            {
                randomcolor = new Color(0, 0.75f, 1f, 1.0f);
            }
            // Setting the colour with alpha 1 makes the chosen child fully visible at once;
            // cancelling its earlier fade means a quick repeat restarts the 0.75s fade from full
            // instead of continuing the old one.
            SpriteRenderer stagedarts = fg5.transform.GetChild(randomchildindex).GetComponent<SpriteRenderer>();
            stagedarts.color = randomcolor;
            float randomheight = UnityEngine.Random.Range(-3.9f, 3.9f);
            LeanTween.cancel(fg5.transform.GetChild(randomchildindex).gameObject);
            LeanTween.alpha(fg5.transform.GetChild(randomchildindex).gameObject, 0, 0.75f).setEaseInQuad();
            // Scale 1 keeps x at +1.75, while 0 mirrors the sprite horizontally with −1.75; the
            // child is then placed at x 0 and a random height in [−3.9, 3.9].
            if (scale == 1)
            {
                stagedarts.gameObject.transform.localScale = new Vector3(1.75f, 1.75f, 1f);
            }
            else
            {
                stagedarts.gameObject.transform.localScale = new Vector3(-1.75f, 1.75f, 1f);
            }
            stagedarts.gameObject.transform.localPosition = new Vector3(0f, randomheight, 0f);

        }

        if(effect == 6)
        {
            // fg1's two children crossfade over 0.3s (child 0 to 0, child 1 to 0.6), then after a
            // 2s delay swap back over 1s (child 0 to 0.4, child 1 to 0).
            LeanTween.alpha(fg1.transform.GetChild(0).gameObject, 0f, 0.3f).setEaseInOutQuad();
            LeanTween.alpha(fg1.transform.GetChild(1).gameObject, 0.6f, 0.3f).setEaseInOutQuad();
            LeanTween.alpha(fg1.transform.GetChild(0).gameObject, 0.4f, 1f).setEaseInOutQuint().setDelay(2f);
            LeanTween.alpha(fg1.transform.GetChild(1).gameObject, 0f, 1f).setEaseInOutQuint().setDelay(2f);
        }

        if(effect == 7)
        {
            confettimaker.startConfetti();
            LeanTween.alpha(fg4.transform.GetChild(0).gameObject, 0.35f, 0.3f).setEaseInOutQuad();
            LeanTween.alpha(fg4.transform.GetChild(1).gameObject, 0.35f, 0.3f).setEaseInOutQuad();
            // Both fg4 children spin a negative full turn about z forever, child 0 every 0.45s and
            // child 1 every 0.333s, so their angles drift apart.
            LeanTween.rotateAround(fg4.transform.GetChild(0).gameObject, Vector3.forward, -360, 0.45f).setEaseLinear().setLoopClamp();
            LeanTween.rotateAround(fg4.transform.GetChild(1).gameObject, Vector3.forward, -360, 0.333f).setEaseLinear().setLoopClamp();
        }

        if(effect == 8)
        {
            // Endless pulse of fg1 to 1.4 scale and back with 0.25s legs; nothing in this method
            // cancels it.
            LeanTween.scale(fg1, new Vector3(1.4f, 1.4f, 1f), 0.25f).setEaseInOutQuart().setLoopPingPong();
        }


    }

    /// <summary>
    /// Codes 1–5 form one else-if chain, 6 stands alone, and 7–8 form a second chain, so at most
    /// one branch runs per call.
    /// </summary>
    void doMarsHolstEffect(int effect) {
        if(effect == 1)
        {
            // Slow changes: child 0 fades out over 10s while fg1 turns to 32° about z over 60s.
            LeanTween.alpha(fg1.transform.GetChild(0).gameObject, 0.0f, 10f);
            LeanTween.rotateZ(fg1, 32, 60f).setEaseInOutQuad();
        }
        else
            if( effect == 2)
        {
            LeanTween.alpha(fg2, 0.35f, 10f);
            LeanTween.alpha(fg3, 0.15f, 10f);

            // fg2 and fg3 spin forever at different rates, one turn per 15s and per 6s.
            LeanTween.rotateAround(fg2, Vector3.forward, -360, 15f).setEaseLinear().setLoopClamp();
            LeanTween.rotateAround(fg3, Vector3.forward, -360, 6f).setEaseLinear().setLoopClamp();
        }
        else if(effect == 3)
        {
            // fg4 is snapped to its start point, then drifts linearly to (12, 8.13) over 50s with
            // z held at −0.05.
            fg4.transform.localPosition = new Vector3(-12.65f, -5f, -0.05f);
            LeanTween.moveLocal(fg4, new Vector3(12f, 8.13f, -0.05f), 50f).setEaseLinear();
        }
        else if (effect == 4)
        {
            LeanTween.alpha(fg5, 0.5f, 10f).setEaseInOutQuad();
            // X and Y ping-pong with equal 11s legs and the same ease, so fg5 goes back and forth
            // along one straight line. fg1 moves to (2.5, −6.5) in 11s, then, 0.1s after that
            // ends, back to (0, −4.59) over 13s.
            LeanTween.moveLocalX(fg5, 3.8f, 11f).setEaseInOutQuad().setLoopPingPong();
            LeanTween.moveLocalY(fg5, -11.55f, 11f).setEaseInOutQuad().setLoopPingPong();

            LeanTween.moveLocal(fg1, new Vector3(2.5f, -6.5f, -0.5f), 11f).setEaseInOutQuad();
            LeanTween.moveLocal(fg1, new Vector3(0f, -4.59f, -0.5f), 13f).setEaseInOutQuad().setDelay(11.1f);
        }
        else if (effect == 5)
        {
            LeanTween.alpha(fg5, 0.45f, 1f).setEaseLinear();
        }

        if (effect == 6)
        {
            LeanTween.alpha(fg1.transform.GetChild(0).gameObject, 0.85f, 5f);
        }


        if (effect == 7)
        {
            LeanTween.alpha(fg1.transform.GetChild(0).gameObject, 0f, 5f);
        }
        else if(effect == 8)
        {
            // bballphotoindex acts as a one-shot flag here: only the first code 8 while it is 0
            // fades fg5 out and calls goBeatless, and later beats skip this. Within this file it
            // goes back to 0 only in doCmdrTokyoEffect (code 1, and code 3's second branch).
            if(bballphotoindex == 0)
            {
                bballphotoindex = 1;
                LeanTween.cancel(fg5);
                LeanTween.alpha(fg5, 0f, 0.5f).setEaseLinear();
                // The Unity object test skips the call when gamecontroller is unassigned or
                // destroyed.
                if(gamecontroller)
                {
                    gamecontroller.goBeatless();
                }
            }

            // Cancelling and resetting to 0.9 before easing to 0.85 makes each beat restart the
            // same small shrink instead of continuing a half-done one.
            LeanTween.cancel(fg1);
            fg1.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
            LeanTween.scale(fg1, new Vector3(0.85f, 0.85f, 1f), 0.5f).setEaseOutQuad();

            // Flashes one fg6 child: alpha 1 in 0.1s, then a 0.5s fade out from 0.11s. The counter
            // then advances 0→1→2→0, so consecutive beats rotate through three children and fg6
            // needs at least three.
            LeanTween.cancel(fg6.transform.GetChild(baboonimagecounter).gameObject);
            LeanTween.alpha(fg6.transform.GetChild(baboonimagecounter).gameObject, 1f, 0.1f);
            LeanTween.alpha(fg6.transform.GetChild(baboonimagecounter).gameObject, 0, 0.5f).setDelay(0.11f).setEaseInQuart();
            baboonimagecounter++;
            if(baboonimagecounter > 2)
            {
                baboonimagecounter = 0;
            }
        }
    }

    /// <summary>
    /// Else-if chain on codes 1–8. Codes 1 and 2 fade fg1 to 0.65 and back to 0, each cancelling
    /// the other's fade first.
    /// </summary>
    void doFuniculiEffect(int effect)
    {
        if (effect == 1)
        {
            LeanTween.cancel(fg1);
            LeanTween.alpha(fg1, 0.65f, 2f);
        }
        else if(effect == 2)
        {
            LeanTween.cancel(fg1);
            LeanTween.alpha(fg1, 0f, 2f);

        }else if(effect == 3)
        {
            LeanTween.cancel(fg2);
            // fg2 is placed at y 3.75 and eased down to −3.75 over 8s. It fades in over 2s and
            // from 7s fades out over 2s, so it is gone at 9s, one second after the move ends.
            fg2.transform.localPosition = new Vector3(0f, 3.75f, -0.2f);
            LeanTween.alpha(fg2, 0.85f, 2f);
            LeanTween.moveLocalY(fg2, -3.75f, 8f).setEaseInOutQuad();
            LeanTween.alpha(fg2, 0f, 2f).setDelay(7f);
        }else if(effect == 4)
        {
            // Thirteen fg3 children light up in a 0.08s stagger (child 12 starts at 0.96s), and
            // each fades out 6s after its own start, so the wave goes out in the same order. fg3
            // needs at least 13 children.
            for(int i = 0; i < 13; i++)
            {
                LeanTween.alpha(fg3.transform.GetChild(i).gameObject, 1f, 0.5f).setDelay(i*0.08f);
                LeanTween.alpha(fg3.transform.GetChild(i).gameObject, 0, 0.5f).setDelay(i * 0.08f+6f);
            }

        }else if(effect == 5)
        {
            LeanTween.alpha(fg4, 1.0f, 3f);
            // Turns fg4 a full circle every 15s, with no end.
            LeanTween.rotateAroundLocal(fg4, Vector3.forward, 360f, 15f).setEaseLinear().setLoopClamp();
        }else if(effect == 6)
        {
            LeanTween.alpha(fg5, 1f, 1f);
            // Scale is reset to 2 and grown to 2.5 over 3s; the fade out runs from 2s to 3s, so it
            // ends as the growth ends.
            fg5.transform.localScale = new Vector3(2f, 2f, 1f);
            LeanTween.scale(fg5, new Vector3(2.5f, 2.5f, 1f), 3f);
            LeanTween.alpha(fg5, 0f, 1f).setDelay(2f);
        }else if(effect == 7)
        {
            LeanTween.alpha(fg6, 1f, 2f);
            // Same reset and grow as code 6, but slower and with no fade out, so fg6 stays
            // visible.
            fg6.transform.localScale = new Vector3(2f, 2f, 1f);
            LeanTween.scale(fg6, new Vector3(2.75f, 2.75f, 1f), 8f).setEaseOutQuad();
            

        }else if(effect == 8)
        {
            confettimaker.startConfetti();
        }

    }

    /// <summary>
    /// Codes are separate ifs; code 7 calling back into code 3 is the only case where two branches
    /// run in one call.
    /// </summary>
    void doCmdrTokyoEffect(int effect)
    {
        if(effect == 1)
        {
            // Resetting the flag makes the next code 3 take its first branch, the wide pose.
            bballphotoindex = 0;


            // Swings fg3's children 0 and 1 and their first children to fixed angles and lowers
            // fg3 to y −1.9 in 0.65s; this matches code 3's second pose.
            float rotateintime = 0.65f;
            LeanTween.rotateLocal(fg3.transform.GetChild(0).gameObject, new Vector3(0f, 0f, -45f), rotateintime).setEaseOutQuart();
            LeanTween.rotateLocal(fg3.transform.GetChild(1).gameObject, new Vector3(0f, 0f, 45f), rotateintime).setEaseOutQuart();
            LeanTween.rotateLocal(fg3.transform.GetChild(0).GetChild(0).gameObject, new Vector3(0f, 0f, 50f), rotateintime).setEaseOutQuart();
            LeanTween.rotateLocal(fg3.transform.GetChild(1).GetChild(0).gameObject, new Vector3(0f, 0f, 50f), rotateintime).setEaseOutQuart();
            LeanTween.moveLocalY(fg3, -1.9f, rotateintime).setEaseOutQuart();

            // Darkens all robotsprites over 1s by scaling a blue-grey base: at val 1 the colour is
            // (0.5, 0.6, 0.7), and at val 0.02 it is (0.01, 0.012, 0.014); alpha stays 1.
            LeanTween.value(1f, 0.02f, 1f).setEaseInOutQuart().setOnUpdate((float val) =>
            {
                foreach (SpriteRenderer sr in robotsprites)
                {
                    sr.color = new Color(val * 0.5f, val * 0.6f, val * 0.7f, 1f);
                }
            });
        }
        if (effect == 2)
        {
            // Returns every joint turned by codes 1 and 3 to 0° over 2s, sets fg3 to y −1.25, and
            // brightens robotsprites from 0.02 back to the full base colour.
            float rotateintime = 2f;

            LeanTween.rotateLocal(fg3.transform.GetChild(2).GetChild(0).GetChild(0).GetChild(0).gameObject, new Vector3(0f, 0f, -15f), rotateintime).setEaseOutQuart();
            LeanTween.rotateLocal(fg3.transform.GetChild(2).GetChild(0).GetChild(0).GetChild(1).gameObject, new Vector3(0f, 0f, 15f), rotateintime).setEaseOutQuart();
            LeanTween.rotateLocal(fg3.transform.GetChild(2).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(0).gameObject, new Vector3(0f, 0f, -35f), rotateintime).setEaseOutQuart();
            LeanTween.rotateLocal(fg3.transform.GetChild(2).GetChild(0).GetChild(0).GetChild(1).GetChild(0).GetChild(0).gameObject, new Vector3(0f, 0f, -35f), rotateintime).setEaseOutQuart();
            LeanTween.rotateLocal(fg3.transform.GetChild(2).GetChild(0).gameObject, new Vector3(0f, 0f, 0f), rotateintime).setEaseOutQuart();
            LeanTween.rotateLocal(fg3.transform.GetChild(2).GetChild(0).GetChild(0).gameObject, new Vector3(0f, 0f, 0f), rotateintime).setEaseOutQuart();
            LeanTween.rotateLocal(fg3.transform.GetChild(2).GetChild(0).GetChild(0).GetChild(2).gameObject, new Vector3(0f, 0f, 0f), rotateintime).setEaseOutQuart();
            LeanTween.rotateLocal(fg3.transform.GetChild(2).GetChild(0).GetChild(0).GetChild(2).GetChild(0).gameObject, new Vector3(0f, 0f, 0f), rotateintime).setEaseOutQuart();
            LeanTween.rotateLocal(fg3.transform.GetChild(0).gameObject, new Vector3(0f, 0f, 0f), rotateintime).setEaseOutQuart();
            LeanTween.rotateLocal(fg3.transform.GetChild(1).gameObject, new Vector3(0f, 0f, 0f), rotateintime).setEaseOutQuart();
            LeanTween.rotateLocal(fg3.transform.GetChild(0).GetChild(0).gameObject, new Vector3(0f, 0f, 0f), rotateintime).setEaseOutQuart();
            LeanTween.rotateLocal(fg3.transform.GetChild(1).GetChild(0).gameObject, new Vector3(0f, 0f, 0f), rotateintime).setEaseOutQuart();
            LeanTween.moveLocalY(fg3, -1.25f, rotateintime).setEaseOutQuart();

            LeanTween.value(0.02f, 1f, 2f).setEaseInOutQuart().setOnUpdate((float val) =>
            {
                foreach (SpriteRenderer sr in robotsprites)
                {
                    sr.color = new Color(val * 0.5f, val * 0.6f, val * 0.7f, 1f);
                }
            });
        }
        if (effect == 3)
        {
            float rotateintime = 0.1f;

            // Fast random pose in 0.1s. Integer Random.Range gives whole-degree angles; for
            // example, this joint gets −25 to 49.
            LeanTween.rotateLocal(fg3.transform.GetChild(2).GetChild(0).GetChild(0).GetChild(0).gameObject, new Vector3(0f, 0f, (float)Random.Range(-25, 50)), rotateintime).setEaseOutQuart();
            LeanTween.rotateLocal(fg3.transform.GetChild(2).GetChild(0).GetChild(0).GetChild(1).gameObject, new Vector3(0f, 0f, (float)Random.Range(25, -50)), rotateintime).setEaseOutQuart();
            LeanTween.rotateLocal(fg3.transform.GetChild(2).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(0).gameObject, new Vector3(0f, 0f, (float)Random.Range(-40, 20)), rotateintime).setEaseOutQuart();
            LeanTween.rotateLocal(fg3.transform.GetChild(2).GetChild(0).GetChild(0).GetChild(1).GetChild(0).GetChild(0).gameObject, new Vector3(0f, 0f, (float)Random.Range(-40, 20)), rotateintime).setEaseOutQuart();
            // One random angle from −20 to 19 goes to all four joints under child 2, so those
            // turns match.
            float randomarmangle = UnityEngine.Random.Range(-20, 20);
            LeanTween.rotateLocal(fg3.transform.GetChild(2).GetChild(0).gameObject, new Vector3(0f, 0f, randomarmangle), rotateintime).setEaseOutQuart();
            LeanTween.rotateLocal(fg3.transform.GetChild(2).GetChild(0).GetChild(0).gameObject, new Vector3(0f, 0f, randomarmangle), rotateintime).setEaseOutQuart();
            LeanTween.rotateLocal(fg3.transform.GetChild(2).GetChild(0).GetChild(0).GetChild(2).gameObject, new Vector3(0f, 0f, randomarmangle), rotateintime).setEaseOutQuart();
            LeanTween.rotateLocal(fg3.transform.GetChild(2).GetChild(0).GetChild(0).GetChild(2).GetChild(0).gameObject, new Vector3(0f, 0f, randomarmangle), rotateintime).setEaseOutQuart();
            
            
            // Alternates between two poses on each call. With the flag at 0 it takes the wide pose
            // (±65°, 80°, y −2.5) and sets 1; otherwise it takes code 1's pose (±45°, 50°, y −1.9)
            // and sets 0. doMarsHolstEffect code 8 reads the same field.
            if (bballphotoindex == 0)
            {
                LeanTween.rotateLocal(fg3.transform.GetChild(0).gameObject, new Vector3(0f, 0f, -65f), rotateintime).setEaseOutQuart();
                LeanTween.rotateLocal(fg3.transform.GetChild(1).gameObject, new Vector3(0f, 0f, 65f), rotateintime).setEaseOutQuart();
                LeanTween.rotateLocal(fg3.transform.GetChild(0).GetChild(0).gameObject, new Vector3(0f, 0f, 80f), rotateintime).setEaseOutQuart();
                LeanTween.rotateLocal(fg3.transform.GetChild(1).GetChild(0).gameObject, new Vector3(0f, 0f, 80f), rotateintime).setEaseOutQuart();
                LeanTween.moveLocalY(fg3, -2.5f, rotateintime).setEaseOutQuart();
                bballphotoindex = 1;
            }
            else
            {
                LeanTween.rotateLocal(fg3.transform.GetChild(0).gameObject, new Vector3(0f, 0f, -45f), rotateintime).setEaseOutQuart();
                LeanTween.rotateLocal(fg3.transform.GetChild(1).gameObject, new Vector3(0f, 0f, 45f), rotateintime).setEaseOutQuart();
                LeanTween.rotateLocal(fg3.transform.GetChild(0).GetChild(0).gameObject, new Vector3(0f, 0f, 50f), rotateintime).setEaseOutQuart();
                LeanTween.rotateLocal(fg3.transform.GetChild(1).GetChild(0).gameObject, new Vector3(0f, 0f, 50f), rotateintime).setEaseOutQuart();
                LeanTween.moveLocalY(fg3, -1.9f, rotateintime).setEaseOutQuart();
                bballphotoindex = 0;
            }
        }
        if(effect == 4)
        {
            // fg6 child 0 fades in over 7s while pulsing to 3.5 scale with 0.13s legs and spinning
            // every 0.25s; when the fade completes, cmdrTokyoBurst runs.
            LeanTween.alpha(fg6.transform.GetChild(0).gameObject, 0.9f, 7f).setEaseInQuad().setOnComplete(cmdrTokyoBurst);
            LeanTween.scale(fg6.transform.GetChild(0).gameObject, new Vector3(3.5f, 3.5f, 1f), 0.13f).setLoopPingPong().setEaseInOutQuad();
            LeanTween.rotateAround(fg6.transform.GetChild(0).gameObject, Vector3.forward, -360, 0.25f).setLoopClamp().setEaseLinear();

        }

        if(effect == 5)
        {
            // Starts loops that code 6 stops: fg3 pulses slightly, and five fg5 children blink to
            // 0.75 in a 0.07s stagger.
            LeanTween.alpha(fg7, 1f, 0.1f);
            LeanTween.scale(fg3, new Vector3(0.99f, 0.99f, 1f), 0.15f).setLoopPingPong().setEaseInOutQuart();
            for (int i = 0; i < 5; i++)
            {
                LeanTween.alpha(fg5.transform.GetChild(i).gameObject, 0.75f, 0.15f).setDelay(0.07f*i).setLoopPingPong();
            }
        }

        if (effect == 6)
        {
            LeanTween.alpha(fg7, 0, 0.1f);
            // Cancels every tween on fg3 itself, including code 5's pulse and any code 3 move
            // still running, and on each fg5 child, before settling fg3 at 0.95 and fading the
            // children out.
            LeanTween.cancel(fg3);
            LeanTween.scale(fg3, new Vector3(0.95f, 0.95f, 1f), 0.15f).setEaseInOutQuart();
            for (int i = 0; i < 5; i++)
            {
                LeanTween.cancel(fg5.transform.GetChild(i).gameObject);
                LeanTween.alpha(fg5.transform.GetChild(i).gameObject, 0, 0.15f);
            }
        }

        if (effect == 7)
        {
            // Flashes fg8 at a random angle between −45° and 90°: alpha 1 in 0.05s, then a 0.35s
            // fade from 0.06s. The call to code 3 also poses the figure and flips the pose flag.
            LeanTween.cancel(fg8);
            fg8.transform.localEulerAngles = new Vector3(0f, 0f, Random.Range(-45f, 90f));
            LeanTween.alpha(fg8, 1, 0.05f);
            LeanTween.alpha(fg8, 0, 0.35f).setEaseInQuad().setDelay(0.06f);
            doCmdrTokyoEffect(3);

        }
        if (effect == 8)
        {
            confettimaker.startConfetti();
        }



    }

    /// <summary>
    /// Completion callback for code 4's fade. It shows fg8 upright and opaque, then fades it over
    /// 2s.
    /// </summary>
    void cmdrTokyoBurst()
    {
        fg8.transform.localEulerAngles = new Vector3(0, 0, 0);
        fg8.transform.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
        LeanTween.alpha(fg8, 0, 2f);

        // Cancelling stops child 0's endless scale and spin loops before it is set to opaque white
        // and faded over 2s.
        LeanTween.cancel(fg6.transform.GetChild(0).gameObject);
        fg6.transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
        LeanTween.alpha(fg6.transform.GetChild(0).gameObject, 0f, 2f);

        // Child 1 flashes in, fades over 4s from 0.1s, stretches in y to 1, and shakes to 95° on z
        // with 0.03s ping-pong legs.
        LeanTween.alpha(fg6.transform.GetChild(1).gameObject, 1f, 0.05f);
        LeanTween.alpha(fg6.transform.GetChild(1).gameObject, 0f, 4f).setEaseInOutQuad().setDelay(0.1f);
        LeanTween.scaleY(fg6.transform.GetChild(1).gameObject, 1f, 4f).setEaseInOutQuad();
        LeanTween.rotateZ(fg6.transform.GetChild(1).gameObject, 95, 0.03f).setLoopPingPong();
        
    }

    /// <summary>
    /// Else-if chain; codes 6 and 7 have no branch.
    /// </summary>
    void doLaMarsEffect(int effect)
    {
        if(effect == 1)
        {
            LeanTween.alpha(fg3, 1f, 1f);
            LeanTween.rotateAroundLocal(fg3, Vector3.forward, 360f, 20f).setEaseLinear().setLoopClamp();
        }
        else if (effect == 2)
        {
            LeanTween.alpha(fg4, 0.85f, 5f);
            // This move loops with no end of its own; code 3's fade completes into
            // stoplibertyanim, which cancels it.
            LeanTween.moveLocal(fg4, new Vector3(-1f, 0.13f, -0.15f), 20f).setEaseInOutQuad().setLoopPingPong();
        }
        else if (effect == 3)
        {
            LeanTween.alpha(fg4, 0f, 5f).setOnComplete(stoplibertyanim);
        }
        else if (effect == 4)
        {
            LeanTween.alpha(fg5, 0.5f, 5f);
            
            
        }
        else if (effect == 5)
        {
            LeanTween.alpha(fg5, 0.85f, 2f);
            // fg6 starts at a near-zero scale and is activated, then grows to 1 while turning
            // three full circles over 5s. Both tweens use the same ease, so the spin slows as fg6
            // reaches full size.
            fg6.transform.localScale = new Vector3(0.0001f, 0.0001f, 1f);
            fg6.gameObject.SetActive(true);
            LeanTween.scale(fg6, new Vector3(1f, 1f, 1f), 5f).setEaseOutQuart();
            LeanTween.rotateAroundLocal(fg6, Vector3.forward, 3*360, 5f).setEaseOutQuart();
        }
        else if (effect == 8)
        {
            confettimaker.startConfetti();
        }
    }

    /// <summary>
    /// Cancels all tweens on fg4, including code 2's endless move.
    /// </summary>
    void stoplibertyanim()
    {
        LeanTween.cancel(fg4);
    }

    /// <summary>
    /// Only codes 1, 3, 5, 7 and 8 have branches.
    /// </summary>
    void doSilentNightEffect(int effect)
    {
        if (effect == 1)
        {
            LeanTween.moveLocal(fg4, new Vector3(21.67f, 10.19f, -0.15f), 30f).setEaseLinear();
        }
        else if (effect == 3)
        {
            LeanTween.cancel(fg7);
            // fg7 flashes to 0.65 in 0.1s, then fades over 2s starting at 0.11s, just after the
            // flash ends.
            LeanTween.alpha(fg7, 0.65f, 0.1f).setEaseOutQuart();
            LeanTween.alpha(fg7, 0.0f, 2f).setEaseInQuart().setDelay(0.11f);
            // Six fg5 children and four fg6 children each fade in and, 0.01s after their own
            // fade-in ends, fade back out; staggers of 0.07s and 0.11s turn this into a sweep.
            for (int i = 0; i < 6; i++)
            {
                LeanTween.alpha(fg5.transform.GetChild(i).gameObject, 0.75f, 0.75f).setEaseInOutQuint().setDelay(i * 0.07f);
                LeanTween.alpha(fg5.transform.GetChild(i).gameObject, 0, 0.75f).setEaseInOutQuint().setDelay(i * 0.07f + 0.76f);
            }
            for (int i = 0; i < 4; i++)
            {
                LeanTween.alpha(fg6.transform.GetChild(i).gameObject, 0.5f, 0.85f).setEaseInOutQuint().setDelay(i * 0.11f);
                LeanTween.alpha(fg6.transform.GetChild(i).gameObject, 0, 0.85f).setEaseInOutQuint().setDelay(i * 0.11f + 0.86f);
            }
        }
        else if (effect == 5)
        {
            if (gamecontroller)
            {
                gamecontroller.goBeatless();
            }
            // fg1's bob down and squash share one period, so they stay in step; fg7's pulse below
            // uses the same period.
            LeanTween.moveLocalY(fg1, -3.05f, 0.23255815f).setLoopPingPong().setEaseInQuad();
            LeanTween.scaleY(fg1, 0.92f, 0.23255815f).setLoopPingPong().setEaseInQuad();
            LeanTween.alpha(fg2.transform.GetChild(0).gameObject, 0.55f, 1f);
            LeanTween.alpha(fg2.transform.GetChild(1).gameObject, 0.55f, 1f);
            LeanTween.alpha(fg3, 0.35f, 1f);
            LeanTween.rotateAroundLocal(fg3, Vector3.forward, 360f, 1.25f).setLoopClamp().setEaseLinear();
            // Endless blinking of fg5 and fg6 children in 0.3s and 0.2s staggers.
            for (int i = 0; i < 6; i++)
            {
                LeanTween.alpha(fg5.transform.GetChild(i).gameObject, 0.75f, 0.25f).setEaseInOutQuint().setLoopPingPong().setDelay(i * 0.3f);
            }
            for (int i = 0; i < 4; i++)
            {
                LeanTween.alpha(fg6.transform.GetChild(i).gameObject, 0.5f, 0.4f).setEaseInOutQuint().setLoopPingPong().setDelay(i * 0.2f);
            }

            // Cancelling stops code 3's fade on fg7 from fighting the new loop.
            LeanTween.cancel(fg7);
            LeanTween.alpha(fg7, 0.8f, 0.23255815f).setEaseOutQuart().setLoopPingPong();
        }
        else if (effect == 7)
        {
            // Two fg8 children pulse scale with 2s legs, child 1 delayed by 1s (half a leg), so
            // they are out of step. fg8 rises to y 10 over 15s and spins every 13s.
            LeanTween.scale(fg8.transform.GetChild(0).gameObject, new Vector3(0.8f, 0.8f, 1f), 2f).setLoopPingPong().setEaseInOutQuart();
            LeanTween.scale(fg8.transform.GetChild(1).gameObject, new Vector3(0.8f, 0.8f, 1f), 2f).setDelay(1f).setLoopPingPong().setEaseInOutQuart();
            LeanTween.moveLocalY(fg8, 10f, 15f).setEaseLinear();
            LeanTween.rotateAroundLocal(fg8, Vector3.forward, 360f, 13f).setLoopClamp().setEaseLinear();
        }
        else if (effect == 8)
        {
            confettimaker.startConfetti();
        }
    }

}
