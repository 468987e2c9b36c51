/*
 * Plays a full-screen win or fail banner. doWinAnimation and doFailAnimation set the wave color
 * and the banner word, then doAnimation moves the parts to start positions and slides them in over
 * 0.7 seconds. Two follow-ups run by name through Invoke: camerabump at 0.6 seconds shakes the
 * orthographic size, and endAnim at 2.25 seconds stretches the waves and flattens the text.
 */
using UnityEngine;

public class FailPopupController : MonoBehaviour
{
    public Camera failcam;
    public WaveController wc1, wc2;

    public GameObject failtext1, failtext2;
    public TextMesh textt, textb;
    public GameObject topwave, bottomwave, middlewave, redbg;
    
    // Start is called before the first frame update
    void Start()
    {
     
    }

    public void doWinAnimation()
    {
        // Reset to 5 on each run because camerabump leaves the size wherever its last update put
        // it.
        failcam.orthographicSize = 5f;
        Color32 setcolor = new Color32(255, 255, 255, 255);
        wc1.setColor(setcolor);
        wc2.setColor(setcolor);
        textt.text = "COMPLETE";
        textb.text = "COMPLETE";
        doAnimation();
    }

    public void doFailAnimation()
    {
        failcam.orthographicSize = 5f;
        Color32 setcolor = new Color32(0, 0, 0, 255);
        wc1.setColor(setcolor);
        wc2.setColor(setcolor);
        textt.text = "FAILURE";
        textb.text = "FAILURE";
        doAnimation();
    }

    void doAnimation()
    {
        // Start positions lie above and below where the tweens end, so every part slides toward
        // the middle.
        failtext1.transform.localPosition = new Vector3(0, 6f, 4);
        failtext2.transform.localPosition = new Vector3(0, -7f, 4);
        redbg.transform.localScale = new Vector3(0.01f, 2.5f, 1);
        redbg.transform.localPosition = new Vector3(0, 0, 6f);
        topwave.transform.localPosition = new Vector3(8, 8, 5);
        bottomwave.transform.localPosition = new Vector3(-8, -8, 5);
        middlewave.transform.localPosition = new Vector3(-6.5f, -8, 5);
        LeanTween.scaleX(redbg,25,0.7f).setEaseInQuart();
        LeanTween.moveLocalY(failtext1,-0.12f,0.7f).setEaseInQuart();
        LeanTween.moveLocalY(failtext2,-0.24f,0.7f).setEaseInQuart();
        LeanTween.moveLocalY(topwave,3.66f,0.7f).setEaseInQuart();
        LeanTween.moveLocalY(bottomwave,-3.66f,0.7f).setEaseInQuart();
        LeanTween.moveLocalY(middlewave,-2.43f,0.7f).setEaseInQuart();
        Invoke("endAnim",2.25f);
        Invoke("camerabump", 0.6f);
    }

    void camerabump()
    {
        // Swings the size from 5.2 down to 4.6 in 0.06 seconds, five times, about 0.3 seconds in
        // all.
        LeanTween.value(5.2f,4.6f,0.06f).setLoopCount(5).setEaseInOutQuart().setOnUpdate((float val) => 
        {
			failcam.orthographicSize = val;
		});
    }

    void endAnim()
    {
        LeanTween.scaleY(topwave,1.75f,0.6f).setEaseInQuint();
        LeanTween.scaleY(bottomwave,1.75f,0.6f).setEaseInQuint();
        LeanTween.scaleY(failtext1,0f,0.5f).setEaseInQuint();
        LeanTween.scaleY(failtext2,0f,0.5f).setEaseInQuint();
    }
}
