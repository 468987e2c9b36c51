/*
 * Drives the background effects for several songs, one method per song, each taking an integer
 * effect code and branching on it. Codes are ignored when no branch matches them. Each method
 * keeps its own state in the shared bg_vars slots: toggles that flip between 0 and 1, and counters
 * that step through child indices and wrap around. The meaning of a slot depends on which song
 * method reads it. Visual changes are LeanTween alpha, scale, move and rotate tweens on the
 * fg1–fg8 objects, often chained through completion callbacks. Some codes only forward to
 * gamecontroller.goBeatless or confettimaker.startConfetti.
 */
using UnityEngine;

public partial class BGController : MonoBehaviour
{
    /// <summary>
    /// Resting scale for the first child of bgplane; Tootmaker codes 60 and 61 pulse up to 1.1
    /// times this, (1.155, 1.155, 1.1), and tween back to it.
    /// </summary>
    Vector3 default_bg_zoom = new Vector3(1.05f, 1.05f, 1);

    /// <summary>
    /// Effect codes for the Rhaps song; bg_vars[0] through bg_vars[5] hold this song's layer index,
    /// toggles and spotlight counter.
    /// </summary>
    void doRhapsEffect(int i)
    {
        if (i == 1) {
            // bg_vars[0] names the visible child of fg1 (0–3); each call crossfades to the next
            // one, 0→1→2→3→0.
            if (bg_vars[0] == 0)
            {
                bg_vars[0] = 1;
                // The new layer fades in over 2 s first, and the previous one is hidden only after
                // that, so there is never a moment with neither child visible.
                LeanTween.alpha(fg1.transform.GetChild(1).gameObject, 1, 2f).setEaseInOutQuad().setOnComplete(() => { LeanTween.alpha(fg1.transform.GetChild(0).gameObject, 0, 0.1f); });
            }
            else if (bg_vars[0] == 1)
            {
                bg_vars[0] = 2;
                LeanTween.alpha(fg1.transform.GetChild(2).gameObject, 1, 2f).setEaseInOutQuad().setOnComplete(() => { LeanTween.alpha(fg1.transform.GetChild(1).gameObject, 0, 0.1f); });
            }
            else if (bg_vars[0] == 2)
            {
                bg_vars[0] = 3;
                LeanTween.alpha(fg1.transform.GetChild(3).gameObject, 1, 2f).setEaseInOutQuad().setOnComplete(() => { LeanTween.alpha(fg1.transform.GetChild(2).gameObject, 0, 0.1f); });
            }
            else if (bg_vars[0] == 3)
            {
                bg_vars[0] = 0;
                // Wrapping back to child 0 reverses the order: child 0 is snapped opaque in 0.01
                // s, then child 3 fades out over 2 s on top of it.
                LeanTween.alpha(fg1.transform.GetChild(0).gameObject, 1, 0.01f).setOnComplete(() => { LeanTween.alpha(fg1.transform.GetChild(3).gameObject, 0, 2f).setEaseInOutQuad(); });
            }
        }
        else if (i == 2)
        {
            // Cancelling first lets a toggle that arrives mid-fade start from the current alpha
            // instead of fighting the running tween.
            LeanTween.cancel(fg6);
            if (bg_vars[1] == 0)
            {
                // bg_vars[1] == 0 means fg6 is at its 0.85 alpha, so this call fades it out; the
                // else branch fades it back in.
                LeanTween.alpha(fg6, 0, 4f).setEaseInOutQuad();
                bg_vars[1] = 1;
            }
            else {
                LeanTween.alpha(fg6, 0.85f, 4f).setEaseInOutQuad();
                bg_vars[1] = 0;
            }
        }
        else if (i == 3)
        {
            // bg_vars[2] toggles fg4 between alpha 0.4 and 0 over 2 s, with no cancel of a running
            // fade.
            if (bg_vars[2] == 0)
            {
                LeanTween.alpha(fg4, 0.4f, 2f).setEaseInOutQuad();
                bg_vars[2] = 1;
            }
            else
            {
                LeanTween.alpha(fg4, 0f, 2f).setEaseInOutQuad();
                bg_vars[2] = 0;
            }
        }
        else if (i == 4)
        {
            // bg_vars[3] toggles fg5 between alpha 0.75 and 0 over 2 s.
            if (bg_vars[3] == 0)
            {
                LeanTween.alpha(fg5, 0.75f, 2f).setEaseInOutQuad();
                bg_vars[3] = 1;
            }
            else
            {
                LeanTween.alpha(fg5, 0f, 2f).setEaseInOutQuad();
                bg_vars[3] = 0;
            }
        }
        else if (i == 5)
        {
            if (bg_vars[4] == 0)
            {
                bg_vars[4] = 1;

                // The first five children of fg8 widen to x scale 2 in 1 s, and their height
                // ping-pongs toward 1.75 over 2 s per leg until cancelled.
                for (int i2 = 0; i2 < 5; i2++)
                {
                    LeanTween.scaleX(fg8.transform.GetChild(i2).gameObject, 2, 1f).setEaseInOutQuad();
                    LeanTween.scaleY(fg8.transform.GetChild(i2).gameObject, 1.75f, 2f).setEaseInOutQuad().setLoopPingPong();
                }
            }
            else
            {
                bg_vars[4] = 0;

                for (int i2 = 0; i2 < 5; i2++)
                {
                    // Cancelling is what stops the endless ping-pong tween before the children
                    // shrink back to 0.01 by 0.75.
                    LeanTween.cancel(fg8.transform.GetChild(i2).gameObject);

                    LeanTween.scaleX(fg8.transform.GetChild(i2).gameObject, 0.01f, 0.5f).setEaseInOutQuad();
                    LeanTween.scaleY(fg8.transform.GetChild(i2).gameObject, 0.75f, 0.5f).setEaseInOutQuad();

                }
            }
        }
        else if (i == 6)
        {
            // Unity's Object bool conversion makes this false when the reference is null or
            // destroyed.
            if (gamecontroller)
            {
                gamecontroller.goBeatless();
            }
        }
        else if (i == 7)
        {
            // Child 5 of fg8 holds the spotlights, and bg_vars[5] picks one before being advanced.
            // It wraps after 7, so successive calls hit spots 0,1,…,7,0.
            GameObject spot = fg8.transform.GetChild(5).GetChild((int)bg_vars[5]).gameObject;
            bg_vars[5]++;
            if (bg_vars[5] > 7)
            {
                bg_vars[5] = 0;
            }
            LeanTween.cancel(spot);
            // Quick flash to 0.85 in 0.07 s, then a 0.45 s fade out; the inner callback clears the
            // captured local once the fade ends.
            LeanTween.alpha(spot, 0.85f, 0.07f).setEaseOutQuart().setOnComplete(() =>
            {
                LeanTween.alpha(spot, 0, 0.45f).setEaseInQuart().setOnComplete(() =>
                {
                    spot = null;
                });
            });

        }
        else if (i == 8)
        {
            confettimaker.startConfetti();
        }
    }

    /// <summary>
    /// Effect codes for the Hung dance song; bg_vars[0] holds the index (0–2) of the circle set
    /// currently shown.
    /// </summary>
    void doHungDanceEffect(int i)
    {
        if (i == 1) {
            // All five fg7 spots are reset to a warm tint at alpha 0, then fade in over 0.02 +
            // i2·0.12 s (0.02, 0.14, 0.26, 0.38, 0.50), so they peak one after another before each
            // fades out over 0.85 s.
            for (int i2 = 0; i2 < 5; i2++)
            {
                // Declared inside the loop, so each iteration's callbacks capture their own spot
                // rather than the last one.
                GameObject spot = fg7.transform.GetChild(i2).gameObject;

                LeanTween.cancel(spot);

                spot.transform.GetComponent<SpriteRenderer>().color = new Color(1, 0.89f, 0.77f, 0);

                LeanTween.alpha(spot, 0.9f, 0.02f + (i2*0.12f)).setEaseOutQuart().setOnComplete(() =>
                {
                    LeanTween.alpha(spot, 0, 0.85f).setEaseInOutQuad().setOnComplete(() =>
                    {
                        spot = null;
                    });
                });
            }
        }
        else if (i == 2 || i == 3 || i == 4)
        {
            // Codes 2, 3 and 4 map to circle sets 0, 1 and 2 (fg1, fg2, fg3); asking for the set
            // already shown does nothing.
            int j = i - 2;
            if (j == bg_vars[0])
            {
                return;
            }
            GameObject mi = null; //fg1, 2, 3 respectively
            if (i == 2)
            {
                mi = fg1;
            }
            else if (i == 3)
            {
                mi = fg2;
            }
            else if (i == 4)
            {
                mi = fg3;
            }
            // Copied into a local so the delayed callback still knows the old set after bg_vars[0]
            // is overwritten at the end of this branch.
            int previous_circle_index = Mathf.RoundToInt(bg_vars[0]);
            // Moving up: the new set is activated and its three circles fade in with 0.1 s
            // staggers (delays 0, 0.1, 0.2).
            if (j > bg_vars[0])
            {
                mi.SetActive(true);
                for (int i2 = 0; i2 < 3; i2++)
                {
                    GameObject circ = mi.transform.GetChild(i2).gameObject;
                    circ.SetActive(true);
                    circ.transform.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
                    // Per-iteration copy of the index, so only the callback of the third circle
                    // (index 2) does the cleanup.
                    int circ_index = i2;
                    LeanTween.alpha(circ, 1, 0.3f).setDelay(i2 * 0.1f).setOnComplete(()=>
                    {
                        if(circ_index == 2)
                        {
                            GameObject mi1 = null;
                            // When moving up, the previous index can only be 0 or 1, so fg1 or fg2
                            // is always the set to hide. It is hidden once the third circle is
                            // fully in, at 0.2 + 0.3 = 0.5 s.
                            if (previous_circle_index == 0)
                            {
                                mi1 = fg1;
                            }
                            else
                            {
                                mi1 = fg2;
                            }
                            for (int i3 = 0; i3 < 3; i3++)
                            {
                                mi1.transform.GetChild(i3).gameObject.SetActive(false);
                            }
                            mi1.SetActive(false);
                            mi1 = null;
                        }
                    });
                }
                mi = null;
            }
            else
            {
                GameObject circ_current = null;
                // Moving down: the current index can only be 1 or 2, so fg2 or fg3 is the set to
                // fade away. The target set is shown at full alpha at once.
                if(bg_vars[0] == 2)
                {
                    circ_current = fg3;
                }else
                {
                    circ_current = fg2;
                }
                mi.SetActive(true);
                for (int i2 = 0; i2 < 3; i2++)
                {
                    mi.transform.GetChild(i2).gameObject.SetActive(true);
                    mi.transform.GetChild(i2).GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
                }
                for (int i2 = 0; i2 < 3; i2++)
                {
                    GameObject circ = circ_current.transform.GetChild(i2).gameObject;
                    int circ_index = i2;
                    // Example going from set 2 to set 0: fg1 appears opaque, and fg3's circles
                    // fade out at 0, 0.1 and 0.2 s delays. Each circle is deactivated when done,
                    // and fg3 itself is deactivated after the last one.
                    LeanTween.alpha(circ, 0, 0.3f).setDelay(i2 * 0.1f).setOnComplete(() =>
                    {
                        circ.SetActive(false);
                        if (circ_index == 2)
                        {
                            circ_current.SetActive(false);
                        }
                    });
                }
            }
            // Recorded immediately, although the fades above are still running.
            bg_vars[0] = j;
        }
        else if (i == 5) {
            for (int i2 = 0; i2 < 5; i2++)
            {
                GameObject spot = fg7.transform.GetChild(i2).gameObject;

                LeanTween.cancel(spot);

                spot.transform.GetComponent<SpriteRenderer>().color = new Color(1, 0.89f, 0.77f, 0);

                // Same warm reset as code 1, but the delay staggers the spots by 0.06 s, and they
                // rise to 0.6 over 0.35 s before fading out over 0.35 s.
                LeanTween.alpha(spot, 0.6f, 0.35f).setDelay(i2 * 0.06f).setEaseOutQuart().setOnComplete(() =>
                {
                    LeanTween.alpha(spot, 0, 0.35f).setEaseInOutQuad().setOnComplete(() =>
                    {
                        spot = null;
                    });
                });
            }
        }
        else if (i == 6) {
            for (int i2 = 0; i2 < 5; i2++)
            {
                GameObject spot = fg7.transform.GetChild(i2).gameObject;

                LeanTween.cancel(spot);

                spot.transform.GetComponent<SpriteRenderer>().color = new Color(1, 0.89f, 0.77f, 0);

                // A short, dim pulse: all five spots reach 0.35 in 0.12 s together and fade out
                // over 0.16 s.
                LeanTween.alpha(spot, 0.35f, 0.12f).setEaseOutQuart().setOnComplete(() =>
                {
                    LeanTween.alpha(spot, 0, 0.16f).setEaseInOutQuad().setOnComplete(() =>
                    {
                        spot = null;
                    });
                });
            }
        }
        else if (i == 7)
        {
            if (gamecontroller)
            {
                gamecontroller.goBeatless();
            }
        }
        else if (i == 8)
        {
            confettimaker.startConfetti();
        }
    }

    /// <summary>
    /// Effect codes for the Ritz song; bg_vars[0] is a spotlight counter and bg_vars[1] a toggle
    /// for fg7.
    /// </summary>
    void doRitzEffect(int i)
    {
        if (i == 1)
        {
            // Flashes the fg5 child named by bg_vars[0], then advances the counter, wrapping after
            // 4, so calls cycle through spots 0–4.
            GameObject spot = fg5.transform.GetChild(Mathf.RoundToInt(bg_vars[0])).gameObject;
            LeanTween.cancel(spot);
            LeanTween.alpha(spot, 0.9f, 0.05f).setEaseOutQuart().setOnComplete(() =>
            {
                LeanTween.alpha(spot, 0, 0.5f).setEaseInQuart().setOnComplete(() =>
                {
                    spot = null;
                });
            });

            bg_vars[0]++;
            if (bg_vars[0] > 4)
            {
                bg_vars[0] = 0;
            }
        }
        else if (i == 2)
        {
            for (int i2 = 0; i2 < 5; i2 ++){
 
                GameObject this_spot = fg5.transform.GetChild(i2).gameObject;
                LeanTween.cancel(this_spot);
                // All five spots flash to 0.75, each starting 0.02 s after the previous one, then
                // fade out over 0.6 s.
                LeanTween.alpha(this_spot, 0.75f, 0.05f).setEaseOutQuart().setDelay(i2* 0.02f).setOnComplete(() =>
                {
                    LeanTween.alpha(this_spot, 0, 0.6f).setEaseInQuad().setOnComplete(() =>
                    {
                        this_spot = null;
                    });
                });
            }
        }
        else if (i == 3) {
            // Eight snow children of fg6 drift 5 units right to y = 7 and spin, looping
            // indefinitely. Their durations differ per child, 10 + 0.9·i2 s (10 to 16.3) for the
            // move and 13 + 0.9·i2 s for the spin, so they fall out of step.
            for (int i2 = 0; i2 < 8; i2++){
                GameObject the_snow = fg6.transform.GetChild(i2).gameObject;

                LeanTween.moveLocal(the_snow, new Vector3(the_snow.transform.localPosition.x + 5f, 7f, 0f), 10f + (i2 * 0.9f)).setEaseLinear().setLoopClamp();
                LeanTween.rotateAroundLocal(the_snow, new Vector3(0, 0, 1), 360, 13f + (i2 * 0.9f)).setEaseLinear().setLoopClamp();
            }
        }
        else if (i == 4)
        {
            LeanTween.cancel(fg7);
            // bg_vars[1] toggles fg7: a 0.75 s fade up to 0.75, or a slower 2 s fade to 0.
            if (bg_vars[1] == 0)
            {
                LeanTween.alpha(fg7, 0.75f, 0.75f).setEaseInOutQuart();
                bg_vars[1] = 1;
            }
            else
            {
                LeanTween.alpha(fg7, 0f, 2f).setEaseInOutQuad();
                bg_vars[1] = 0;
            }
        }
        else if (i == 8)
        {
            confettimaker.startConfetti();
        }
    }

    /// <summary>
    /// Effect codes for the Chanukah song; bg_vars[1] picks the next spotlight and bg_vars[0]
    /// toggles fg7.
    /// </summary>
    void doChanukahEffect(int i)
    {
        if (i == 1)
        {
            // The light sits on the first child of each fg4 child. The callback rebuilds the same
            // path from the captured spotindex.
            int spotindex = Mathf.FloorToInt(bg_vars[1]);

            LeanTween.cancel(fg4.transform.GetChild(spotindex).GetChild(0).gameObject);
            LeanTween.alpha(fg4.transform.GetChild(spotindex).GetChild(0).gameObject, 0.65f, 0.05f).setEaseOutQuart().setOnComplete(() =>
            {
                LeanTween.alpha(fg4.transform.GetChild(spotindex).GetChild(0).gameObject, 0, 0.6f).setEaseInQuad();
            });
            // The next index follows the order 0→2→1→3→0; any other stored value also leads back
            // to 0.
            if (spotindex == 0)
            {
                bg_vars[1] = 2;
            }
            else if (spotindex == 2)
            {
                bg_vars[1] = 1;
            }
            else if (spotindex == 1)
            {
                bg_vars[1] = 3;
            }
            else
            {
                bg_vars[1] = 0;
            }
        }
        else if (i == 2)
        {
            for (int i2 = 0; i2 < 4; i2++)
            {
                GameObject this_spot = fg4.transform.GetChild(i2).GetChild(0).gameObject;
                LeanTween.cancel(this_spot);
                // All four spots flash to 0.75 with 0.07 s staggers, then fade out over 0.6 s.
                LeanTween.alpha(this_spot, 0.75f, 0.05f).setEaseOutQuart().setDelay(i2 * 0.07f).setOnComplete(() =>
                {
                    LeanTween.alpha(this_spot, 0, 0.6f).setEaseInQuad().setOnComplete(() =>
                    {
                        this_spot = null;
                    });
                });
            }
        }
        else if (i == 3)
        {
            LeanTween.cancel(fg5);
            // A single flash of fg5 to 0.75 in 0.15 s, fading out over 1 s.
            LeanTween.alpha(fg5, 0.75f, 0.15f).setEaseOutQuart().setOnComplete(() =>
            {
                LeanTween.alpha(fg5, 0, 1f).setEaseInQuad();
            });
        }
        else if (i == 4)
        {
            LeanTween.cancel(fg7);
            if (bg_vars[0] == 0)
            {
                bg_vars[0] = 1;
                LeanTween.alpha(fg7, 0.85f, 1f).setEaseInOutQuad();
            }
            else
            {
                bg_vars[0] = 0;
                LeanTween.alpha(fg7, 0f, 1f).setEaseInOutQuad();
            }
        }
        else if (i == 5)
        {
            if (gamecontroller)
            {
                gamecontroller.goBeatless();
            }
        }
        else if (i == 6)
        {

            // Moves fg8 to a fixed local position over 5 s while it turns one full circle in the
            // same time; the tweens do not loop.
            LeanTween.moveLocal(fg8, new Vector3(3.5f, 7.5f, -0.9f), 5f).setEaseLinear();
            LeanTween.rotateAroundLocal(fg8, new Vector3(0, 0, 1), 360, 5f).setEaseLinear();

        }
        else if (i == 8)
        {
            confettimaker.startConfetti();
        }
    }

    /// <summary>
    /// Effect codes for the Carol of the Bells song, with the same spotlight order as Chanukah but
    /// on fg5.
    /// </summary>
    void doCarolOfTheBellsEffect(int i)
    {
        if (i == 1)
        {
            int spotindex = Mathf.FloorToInt(bg_vars[1]);

            LeanTween.cancel(fg5.transform.GetChild(spotindex).GetChild(0).gameObject);
            LeanTween.alpha(fg5.transform.GetChild(spotindex).GetChild(0).gameObject, 0.65f, 0.05f).setEaseOutQuart().setOnComplete(() =>
            {
                LeanTween.alpha(fg5.transform.GetChild(spotindex).GetChild(0).gameObject, 0, 0.6f).setEaseInQuad();
            });
            // Same 0→2→1→3→0 order as doChanukahEffect, stored in bg_vars[1].
            if (spotindex == 0)
            {
                bg_vars[1] = 2;
            }
            else if (spotindex == 2)
            {
                bg_vars[1] = 1;
            }
            else if (spotindex == 1)
            {
                bg_vars[1] = 3;
            }
            else
            {
                bg_vars[1] = 0;
            }
        }
        else if (i == 2)
        {
            for (int i2 = 0; i2 < 4; i2++)
            {
                GameObject this_spot = fg5.transform.GetChild(i2).GetChild(0).gameObject;
                LeanTween.cancel(this_spot);
                // Four spots flash with 0.05 s staggers before fading out over 0.6 s.
                LeanTween.alpha(this_spot, 0.75f, 0.05f).setEaseOutQuart().setDelay(i2 * 0.05f).setOnComplete(() =>
                {
                    LeanTween.alpha(this_spot, 0, 0.6f).setEaseInQuad().setOnComplete(() =>
                    {
                        this_spot = null;
                    });
                });
            }
        }
        else if (i == 5)
        {
            // bg_vars[0] swings fg7 between alpha 0.88 and 0.35 over 2.5 s; fg7 never fades fully
            // out on this code.
            if (bg_vars[0] == 0)
            {
                bg_vars[0] = 1;
                LeanTween.alpha(fg7, 0.88f, 2.5f).setEaseInOutQuad();
            }
            else
            {
                bg_vars[0] = 0;
                LeanTween.alpha(fg7, 0.35f, 2.5f).setEaseInOutQuad();
            }
        }
        else if (i == 6)
        {
            LeanTween.cancel(fg6);
            // A bright flash of fg6 to full alpha in 0.05 s, fading out over 0.8 s.
            LeanTween.alpha(fg6, 1, 0.05f).setEaseOutQuart().setOnComplete(() =>
            {
                LeanTween.alpha(fg6, 0f, 0.8f).setEaseInQuad();
            });
        }
         else if (i == 8)
         {
            confettimaker.startConfetti();
         }
    }

    /// <summary>
    /// Effect codes 50–61 for the Tootmaker song. Every code except 59 does nothing while video_bg
    /// is set. bg_vars[0] through bg_vars[5] are counters and toggles for the individual layers.
    /// </summary>
    void doTootmakerEffect(int i)
    {
        if (i == 50)
        {
            if (video_bg)
            {
                return;
            }
            
            int spotnum = 0;

            // bg_vars[0] selects one of the fg4 children 0–2 and wraps after 2, so calls rotate
            // through the three lights.
            spotnum = Mathf.RoundToInt(bg_vars[0]);
            LeanTween.cancel(fg4.transform.GetChild(spotnum).gameObject);
            LeanTween.alpha(fg4.transform.GetChild(spotnum).gameObject, 0.75f, 0.03f).setEaseOutQuad().setOnComplete(() =>
            {
                LeanTween.alpha(fg4.transform.GetChild(spotnum).gameObject, 0, 0.65f).setEaseInQuad();
            });

            bg_vars[0]++;
            if (bg_vars[0] > 2)
            {
                bg_vars[0] = 0;
            }
        }
        else if (i == 51)
        {
            if (video_bg)
            {
                return;
            }
            // spotnum is declared inside the loop, so each callback keeps its own index. The
            // fade-out lasts 0.5 − spotnum·0.1 s: 0.5, 0.4 and 0.3 s.
            for (int i2 = 0; i2 < 3; i2++)
            {
                int spotnum = 0;
                spotnum = i2;
                LeanTween.cancel(fg4.transform.GetChild(spotnum).gameObject);
                LeanTween.alpha(fg4.transform.GetChild(spotnum).gameObject, 0.75f, 0.03f).setEaseOutQuad().setOnComplete(() =>
                {
                    LeanTween.alpha(fg4.transform.GetChild(spotnum).gameObject, 0, 0.5f - (spotnum * 0.1f)).setEaseInQuad();
                });
            }
        }
        else if (i == 52)
        {
            if (video_bg)
            {
                return;
            }
            int spotnum = 0;

            // Same rotation as code 50, but over the five fg6 children using bg_vars[1].
            spotnum = Mathf.RoundToInt(bg_vars[1]);
            LeanTween.cancel(fg6.transform.GetChild(spotnum).gameObject);
            LeanTween.alpha(fg6.transform.GetChild(spotnum).gameObject, 0.75f, 0.03f).setEaseOutQuad().setOnComplete(() =>
            {
                LeanTween.alpha(fg6.transform.GetChild(spotnum).gameObject, 0, 0.65f).setEaseInQuad();
            });

            bg_vars[1]++;
            if (bg_vars[1] > 4)
            {
                bg_vars[1] = 0;
            }
        }
        else if (i == 53)
        {
            if (video_bg)
            {
                return;
            }
            for (int i2 = 0; i2 < 5; i2++)
            {
                int spotnum = 0;
                spotnum = i2;
                LeanTween.cancel(fg6.transform.GetChild(spotnum).gameObject);
                // The fade-in time grows with the index, 0.03 + i2·0.045 s (0.03 up to 0.21), so
                // the five lights peak in sequence before fading out over 0.5 s.
                LeanTween.alpha(fg6.transform.GetChild(spotnum).gameObject, 0.75f, 0.03f + (i2 * 0.045f)).setEaseOutQuad().setOnComplete(() =>
                {
                    LeanTween.alpha(fg6.transform.GetChild(spotnum).gameObject, 0, 0.5f).setEaseInQuad();
                });
            }
        }
        else if (i == 54)
        {
            if (video_bg)
            {
                return;
            }
            // bg_vars[2] toggles fg3 between alpha 0.95 and 0 over 1 s.
            if (bg_vars[2] == 0)
            {
                LeanTween.cancel(fg3);
                LeanTween.alpha(fg3, 0.95f, 1f).setEaseOutQuad();
                bg_vars[2] = 1;
            }
            else
            {
                LeanTween.cancel(fg3);
                LeanTween.alpha(fg3, 0, 1f).setEaseInQuad();
                bg_vars[2] = 0;
            }
        }
        else if (i == 55)
        {
            if (video_bg)
            {
                return;
            }
            // All three children are cancelled before either branch runs, so a toggle always
            // restarts them from their current alpha.
            LeanTween.cancel(fg5.transform.GetChild(0).gameObject);
            LeanTween.cancel(fg5.transform.GetChild(1).gameObject);
            LeanTween.cancel(fg5.transform.GetChild(2).gameObject);
            if (bg_vars[3] == 0)
            {
                // Switching on raises two children to 0.93 and the third to 0.7; switching off
                // fades all three to 0.
                LeanTween.alpha(fg5.transform.GetChild(0).gameObject, 0.93f, 0.35f).setEaseOutQuad();
                LeanTween.alpha(fg5.transform.GetChild(1).gameObject, 0.93f, 0.35f).setEaseOutQuad();
                LeanTween.alpha(fg5.transform.GetChild(2).gameObject, 0.7f, 0.35f).setEaseOutQuad();
                bg_vars[3] = 1;
            }
            else
            {
                LeanTween.alpha(fg5.transform.GetChild(0).gameObject, 0, 0.35f).setEaseInQuad();
                LeanTween.alpha(fg5.transform.GetChild(1).gameObject, 0, 0.35f).setEaseInQuad();
                LeanTween.alpha(fg5.transform.GetChild(2).gameObject, 0, 0.35f).setEaseInQuad();
                bg_vars[3] = 0;
            }
        }
        else if (i == 56)
        {
            if (video_bg)
            {
                return;
            }
            // bg_vars[4] toggles fg2 between full alpha and 0 over 2 s.
            if (bg_vars[4] == 0)
            {
                LeanTween.cancel(fg2);
                LeanTween.alpha(fg2, 1f, 2f).setEaseInOutQuad();
                bg_vars[4] = 1;
            }
            else
            {
                LeanTween.cancel(fg2);
                LeanTween.alpha(fg2, 0, 2f).setEaseInQuad();
                bg_vars[4] = 0;
            }
        }
        else if (i == 57)
        {
            if (video_bg)
            {
                return;
            }
            // bg_vars[5] toggles fg1 between full alpha and 0 over 2 s.
            if (bg_vars[5] == 0)
            {
                LeanTween.cancel(fg1);
                LeanTween.alpha(fg1, 1f, 2f).setEaseInOutQuad();
                bg_vars[5] = 1;
            }
            else
            {
                LeanTween.cancel(fg1);
                LeanTween.alpha(fg1, 0, 2f).setEaseInQuad();
                bg_vars[5] = 0;
            }
        }
        else if (i == 58)
        {
            if (video_bg)
            {
                return;
            }
            confettimaker.startConfetti();
        }
        else if (i == 59)
        {
            if (gamecontroller)
            {
                gamecontroller.goBeatless();
            }
        }else if (i == 60)
        {
            if (video_bg)
            {
                return;
            }
            // Cancelling lets a new pulse start from whatever scale an interrupted pulse left
            // behind; the pulse always settles back on default_bg_zoom.
            LeanTween.cancel(bgplane.transform.GetChild(0).gameObject);
            // Fast beat pulse: 0.03 s up to 1.1× the rest scale, then 0.2 s back down.
            LeanTween.scale(bgplane.transform.GetChild(0).gameObject, default_bg_zoom * 1.1f, 0.03f).setEaseOutQuad().setOnComplete(() =>
            {
                LeanTween.scale(bgplane.transform.GetChild(0).gameObject, default_bg_zoom, 0.2f).setEaseInOutQuad();
            });
        }
        else if (i == 61)
        {
            if (video_bg)
            {
                return;
            }
            LeanTween.cancel(bgplane.transform.GetChild(0).gameObject);
            // Slow swell with the same target: 1 s up, then 2 s back to the rest scale.
            LeanTween.scale(bgplane.transform.GetChild(0).gameObject, default_bg_zoom * 1.1f, 1f).setEaseInOutQuad().setOnComplete(() =>
            {
                LeanTween.scale(bgplane.transform.GetChild(0).gameObject, default_bg_zoom, 2f).setEaseInOutQuad();
            });
        }
    }

    /// <summary>
    /// Effect codes for the Hung rap song; bg_vars[0] through bg_vars[3] are toggles and a light
    /// counter.
    /// </summary>
    void doHungRapEffect(int i)
    {
        if (i == 1)
        {
            // bg_vars[2] toggles fg7 between alpha 0.35 and 0 over 1 s.
            if (bg_vars[2] == 0)
            {
                LeanTween.alpha(fg7, 0.35f, 1f).setEaseInOutQuad();
                bg_vars[2] = 1;
            }
            else
            {
                LeanTween.alpha(fg7, 0f, 1f).setEaseInOutQuad();
                bg_vars[2] = 0;
            }
        }
        // Starts a separate if-chain from the code 1 test above; for code 1 none of its branches
        // match, so the outcome is the same.
        if (i == 2)
        {
            // fg2 is activated before its children fade in, with delays 0–4 s. The last fade ends
            // at 4 + 3 = 7 s, and only then are fg1, fg7 and fg6 stopped and deactivated.
            fg2.SetActive(true);
            LeanTween.alpha(fg2.transform.GetChild(0).gameObject, 1f, 5f).setEaseInOutQuart();
            LeanTween.alpha(fg2.transform.GetChild(1).gameObject, 1f, 3f).setDelay(1f).setEaseInOutQuad();
            LeanTween.alpha(fg2.transform.GetChild(2).gameObject, 1f, 3f).setDelay(2f).setEaseInOutQuad();
            LeanTween.alpha(fg2.transform.GetChild(3).transform.GetChild(2).gameObject, 1f, 3f).setDelay(3f).setEaseInOutQuad();
            LeanTween.alpha(fg2.transform.GetChild(3).transform.GetChild(0).gameObject, 1f, 3f).setDelay(4f).setEaseInOutQuad().setOnComplete(()=>
            {
                LeanTween.cancel(fg1);
                LeanTween.cancel(fg7);
                LeanTween.cancel(fg6);
                fg1.SetActive(false);
                fg7.SetActive(false);
                fg6.SetActive(false);
            });
        }
        else if (i == 3)
        {
            if (bg_vars[0] == 0)
            {
                // bg_vars[0] toggles one nested child of fg2 between alpha 0.3 and 0 over 0.5 s.
                LeanTween.alpha(fg2.transform.GetChild(3).transform.GetChild(1).gameObject, 0.3f, 0.5f).setEaseInOutQuad();
                bg_vars[0] = 1;
            }
            else
            {
                LeanTween.alpha(fg2.transform.GetChild(3).transform.GetChild(1).gameObject, 0f, 0.5f).setEaseInOutQuad();
                bg_vars[0] = 0;
            }
        }
        else if (i == 4)
        {
            // bg_vars[1] picks which fg4 light flashes; it wraps after 4, giving a cycle of five.
            int light_index = (int)bg_vars[1];
            LeanTween.cancel(fg4.transform.GetChild(light_index).GetChild(0).gameObject);
            LeanTween.alpha(fg4.transform.GetChild(light_index).GetChild(0).gameObject, 0.5f, 0.02f).setEaseOutQuad().setOnComplete(() =>
            {
                LeanTween.alpha(fg4.transform.GetChild(light_index).GetChild(0).gameObject, 0f, 0.5f).setEaseInQuad();
            });
            bg_vars[1]++;
            if(bg_vars[1] > 4)
            {
                bg_vars[1] = 0;
            }
        }
        else if (i == 5)
        {
            // bg_vars[3] toggles fg6: a quick 0.3 s rise to 0.2, or a slower 0.75 s fade to 0.
            if (bg_vars[3] == 0)
            {
                LeanTween.cancel(fg6);
                LeanTween.alpha(fg6, 0.2f, 0.3f).setEaseOutQuad();
                bg_vars[3] = 1;
            }
            else
            {
                LeanTween.cancel(fg6);
                LeanTween.alpha(fg6, 0f, 0.75f).setEaseInQuad();
                bg_vars[3] = 0;
            }
        }
        else if (i == 10)
        {
            if (gamecontroller)
            {
                gamecontroller.goBeatless();
            }
        }
        else if (i == 8)
        {
            confettimaker.startConfetti();
        }

    }

    /// <summary>
    /// Effect codes for the Can Can song; bg_vars[0] through bg_vars[4] hold its alternation state
    /// and toggles.
    /// </summary>
    void doCanCanEffect(int i)
    {
        if (i == 1)
        {
            // bg_vars[0] alternates the flash between the two fg7 children, so successive calls
            // light child 0, child 1, child 0, and so on.
            if (bg_vars[0] == 0)
            {
                LeanTween.cancel(fg7.transform.GetChild(0).gameObject);
                LeanTween.alpha(fg7.transform.GetChild(0).gameObject, 0.95f, 0.05f).setEaseOutQuart().setOnComplete(() =>
                {
                    LeanTween.alpha(fg7.transform.GetChild(0).gameObject, 0f, 0.5f).setEaseInQuad();
                });
                bg_vars[0] = 1;
            }
            else
            {
                LeanTween.cancel(fg7.transform.GetChild(1).gameObject);
                LeanTween.alpha(fg7.transform.GetChild(1).gameObject, 0.95f, 0.05f).setEaseOutQuart().setOnComplete(() =>
                {
                    LeanTween.alpha(fg7.transform.GetChild(1).gameObject, 0f, 0.5f).setEaseInQuad();
                });
                bg_vars[0] = 0;
            }
        }
        else if (i == 2)
        {
            if (bg_vars[1] == 0)
            {
                // The parents must be active for their children to show. They are turned on before
                // the children fade up to 0.75.
                fg3.SetActive(true);
                fg4.SetActive(true);
                LeanTween.alpha(fg3.transform.GetChild(0).gameObject, 0.75f, 0.25f);
                LeanTween.alpha(fg3.transform.GetChild(1).gameObject, 0.75f, 0.25f);
                LeanTween.alpha(fg4.transform.GetChild(0).gameObject, 0.75f, 0.25f);
                LeanTween.alpha(fg4.transform.GetChild(1).gameObject, 0.75f, 0.25f);
                bg_vars[1] = 1;
            }
            else
            {
                // Fade-outs are staggered at 0.2, 0.3, 0.4 and 0.5 s. The parents are deactivated
                // only in the callback of the longest one, so no child is cut off early.
                LeanTween.alpha(fg3.transform.GetChild(0).gameObject, 0f, 0.2f);
                LeanTween.alpha(fg3.transform.GetChild(1).gameObject, 0f, 0.3f);
                LeanTween.alpha(fg4.transform.GetChild(0).gameObject, 0f, 0.4f);
                LeanTween.alpha(fg4.transform.GetChild(1).gameObject, 0f, 0.5f).setOnComplete(()=>
                {
                    fg3.SetActive(false);
                    fg4.SetActive(false);
                });
                bg_vars[1] = 0;
            }
        }
        else if (i == 3)
        {
            if (bg_vars[2] == 0)
            {
                // bg_vars[2] slides fg5 in to local x 1.25, or back out to x 30, in 0.5 s.
                LeanTween.moveLocalX(fg5, 1.25f, 0.5f).setEaseOutQuart();
                bg_vars[2] = 1;
            }
            else
            {
                LeanTween.moveLocalX(fg5, 30f, 0.5f).setEaseInQuart();
                bg_vars[2] = 0;
            }
        }
        else if (i == 4)
        {
            
        }
        else if (i == 5)
        {
            // bg_vars[4] toggles the third child of fg1 between alpha 0.75 and 0 over 0.5 s.
            if (bg_vars[4] == 0)
            {
                LeanTween.alpha(fg1.transform.GetChild(2).gameObject, 0.75f, 0.5f);
                bg_vars[4] = 1;
            }
            else
            {
                LeanTween.alpha(fg1.transform.GetChild(2).gameObject, 0f, 0.5f);
                bg_vars[4] = 0;
            }
        }
        else if (i == 8)
        {
            confettimaker.startConfetti();
        }
    }
}
