/*
 * Slides four child strips in from beyond the screen edges and scrolls each one along its edge in
 * an endless loop, then slides them back out and hides them when stopped. Start caches the
 * children and picks edge offsets for the screen shape, so it must run before either start method.
 * Both start methods set champmode, and stopRainbow clears it, even when the accessibility
 * settings keep the strips from being shown.
 */
using UnityEngine;

public class RainbowEffect : MonoBehaviour
{
    GameObject rainbowbottom;
    GameObject rainbowtop;
    GameObject rainbowleft;
    GameObject rainbowright;

    public bool champmode;

    // Start is called before the first frame update
    void Start()
    {
		champmode = false;
        // The children must be ordered bottom, top, left, right at indices 0 to 3.
        rainbowbottom = this.gameObject.transform.GetChild(0).gameObject;
        rainbowtop = this.gameObject.transform.GetChild(1).gameObject;
        rainbowleft = this.gameObject.transform.GetChild(2).gameObject;
        rainbowright = this.gameObject.transform.GetChild(3).gameObject;

        // In ultrawide mode only the x offsets change. The y offsets keep their initial values of
        // 1 and 0.5.
        if (GlobalVariables.ultrawidescreen == true)
        {
            pos_x_offscreen = 2.6f;
            pos_x_onscreen = 2.1f;
        }
        else
        {
            pos_x_offscreen = 2f;
            pos_x_onscreen = 1.35f;

            pos_y_offscreen = 1f;
            pos_y_onscreen = 0.5f;
        }

        rainbowbottom.SetActive(false);
        rainbowtop.SetActive(false);
        rainbowleft.SetActive(false);
        rainbowright.SetActive(false);
    }

    /// <summary>
    /// Seconds for one scroll cycle of each strip.
    /// </summary>
    float movespeed = 0.65f;
    float pos_x_offscreen = 2f;
    float pos_x_onscreen = 1.35f;

    float pos_y_offscreen = 1f;
    float pos_y_onscreen = 0.5f;

    /// <summary>
    /// The strips leave to fixed positions of ±1 and ±2 whatever the screen mode. With
    /// reduce-flashing on, nothing is moved or hidden here.
    /// </summary>
    public void stopRainbow()
    {
		champmode = false;
        
        if (GlobalVariables.localsettings.acc_reduceflashing == false)
        {
            LeanTween.moveLocalY(rainbowbottom, -1f, 0.25f).setEaseInOutQuint();
            LeanTween.moveLocalY(rainbowtop, 1f, 0.25f).setEaseInOutQuint();

            LeanTween.moveLocalX(rainbowleft, -2f, 0.25f).setEaseInOutQuint();
            // All four slides last 0.25 s, so the right strip's completion also marks the end of
            // the others.
            LeanTween.moveLocalX(rainbowright, 2f, 0.25f).setEaseInOutQuint().setOnComplete(killAnimation);
        }
    }

    void killAnimation()
    {
        // The looping scroll tweens never finish on their own, so they are cancelled here before
        // the strips are turned off.
        cancelTweens();
        rainbowbottom.SetActive(false);
        rainbowtop.SetActive(false);
        rainbowleft.SetActive(false);
        rainbowright.SetActive(false);
    }

    void cancelTweens()
    {
        LeanTween.cancel(rainbowbottom);
        LeanTween.cancel(rainbowtop);
        LeanTween.cancel(rainbowleft);
        LeanTween.cancel(rainbowright);
    }

    public void startRainbowChestOpening()
    {
		champmode = true;
        
        if (GlobalVariables.localsettings.acc_reduceflashing == false)
        {
            rainbowbottom.SetActive(true);
            rainbowtop.SetActive(true);
            rainbowleft.SetActive(true);
            rainbowright.SetActive(true);

            // Cancelling first stops any scroll or slide-out still running, so an earlier
            // slide-out cannot later hide the strips that are starting now.
            cancelTweens();

            rainbowbottom.transform.localPosition = new Vector3(0f, -pos_y_offscreen, 0f);
            LeanTween.moveLocalY(rainbowbottom, -pos_y_onscreen, 0.45f).setEaseInOutQuint();
            // setLoopClamp replays the move from its starting value, so the strip travels 5.12
            // units left every 0.65 s and then jumps back to x = 0.
            LeanTween.moveLocalX(rainbowbottom, -5.12f, movespeed).setLoopClamp().setEaseLinear();

            rainbowtop.transform.localPosition = new Vector3(0f, pos_y_offscreen, 0f);
            LeanTween.moveLocalY(rainbowtop, pos_y_onscreen, 0.45f).setEaseInOutQuint();
            LeanTween.moveLocalX(rainbowtop, 5.12f, movespeed).setLoopClamp().setEaseLinear();

            rainbowleft.transform.localPosition = new Vector3(-pos_x_offscreen, 0f, 0f);
            LeanTween.moveLocalX(rainbowleft, -pos_x_onscreen, 0.45f).setEaseInOutQuint();
            // Side strips scroll vertically by 2.3 units, one up and the other down, while the top
            // and bottom strips scroll in opposite directions horizontally.
            LeanTween.moveLocalY(rainbowleft, 2.3f, movespeed).setLoopClamp().setEaseLinear();

            rainbowright.transform.localPosition = new Vector3(pos_x_offscreen, 0f, 0f);
            LeanTween.moveLocalX(rainbowright, pos_x_onscreen, 0.45f).setEaseInOutQuint();
            LeanTween.moveLocalY(rainbowright, -2.3f, movespeed).setLoopClamp().setEaseLinear();
        }
    }

    /// <summary>
    /// Matches startRainbowChestOpening, except that the strips also stay hidden when
    /// acc_nochamprainbow is set.
    /// </summary>
    public void startRainbowLess()
    {
	    champmode = true;
        
        if (GlobalVariables.localsettings.acc_reduceflashing == false && GlobalVariables.localsettings.acc_nochamprainbow == false)
        {
            rainbowbottom.SetActive(true);
            rainbowtop.SetActive(true);
            rainbowleft.SetActive(true);
            rainbowright.SetActive(true);

            cancelTweens();

            rainbowbottom.transform.localPosition = new Vector3(0f, -pos_y_offscreen, 0f);
            LeanTween.moveLocalY(rainbowbottom, -pos_y_onscreen, 0.45f).setEaseInOutQuint();
            LeanTween.moveLocalX(rainbowbottom, -5.12f, movespeed).setLoopClamp().setEaseLinear();

            rainbowtop.transform.localPosition = new Vector3(0f, pos_y_offscreen, 0f);
            LeanTween.moveLocalY(rainbowtop, pos_y_onscreen, 0.45f).setEaseInOutQuint();
            LeanTween.moveLocalX(rainbowtop, 5.12f, movespeed).setLoopClamp().setEaseLinear();

            rainbowleft.transform.localPosition = new Vector3(-pos_x_offscreen, 0f, 0f);
            LeanTween.moveLocalX(rainbowleft, -pos_x_onscreen, 0.45f).setEaseInOutQuint();
            LeanTween.moveLocalY(rainbowleft, 2.3f, movespeed).setLoopClamp().setEaseLinear();

            rainbowright.transform.localPosition = new Vector3(pos_x_offscreen, 0f, 0f);
            LeanTween.moveLocalX(rainbowright, pos_x_onscreen, 0.45f).setEaseInOutQuint();
            LeanTween.moveLocalY(rainbowright, -2.3f, movespeed).setLoopClamp().setEaseLinear();
        }
    }

}
