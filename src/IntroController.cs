/*
 * Animates a title screen: it fades in from black, swings and widens the camera, scrolls wave and
 * pattern images, slides two title halves in and pops the buttons up. About a second later the
 * titles switch to a gentle ping-pong drift. Update spins the trombone and two spirals at fixed
 * rates. Hover callbacks grow or shrink a button until clickStart sets a flag, so the exit
 * animation runs once: flash, shrink, slide out and fade to black, then the home scene loads 0.8 s
 * later.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class IntroController : MonoBehaviour
{

    /// <summary>
    /// Set once by clickStart; afterwards hover scaling stops and further start clicks are ignored.
    /// </summary>
    private bool clickedsomething;
    public Camera trombonecam;

    public GameObject camfade;
    public GameObject camflash;

    public GameObject bgspiral1;
    public GameObject bgspiral2;
    public GameObject bgpattern;
    public GameObject trombone;
    public GameObject topwave;
    public GameObject bottomwave;
    public GameObject titletop;
    public GameObject titlebottom;

    public GameObject btn_start;
    public GameObject btn_quit;
    // Start is called before the first frame update
    void Start()
    {
        camfade.SetActive(true);
        clickedsomething = false;

        // Fades the black cover out over 1 s.
        LeanTween.alpha(camfade, 0f, 1f).setEaseInOutQuart();
        LeanTween.value(-16f, 0f, 1f).setEaseInOutQuint().setOnUpdate((float val) =>
        {
            trombonecam.transform.eulerAngles = new Vector3(0f, val, 0f);
        });


        LeanTween.value(19f, 70f, 2f).setEaseInOutQuint().setOnUpdate((float val) =>
        {
            trombonecam.fieldOfView = val;
        });


        // setLoopClamp restarts each move from its start point, so waves and pattern scroll in
        // repeating loops.
        LeanTween.moveLocal(topwave, new Vector3(617f, 129f, 0f), 1f).setLoopClamp();
        LeanTween.moveLocal(bottomwave, new Vector3(-811f, -197f, 0f), 1.5f).setLoopClamp();
        LeanTween.moveLocal(bgpattern, new Vector3(-408.9f, -358f, 0f), 15f).setEaseLinear().setLoopClamp();

        RectTransform toptitle = titletop.GetComponent<RectTransform>();
        RectTransform bottomtitle = titlebottom.GetComponent<RectTransform>();

        // Titles start at the same offscreen points doLeaveAnimation sends them back to.
        toptitle.anchoredPosition3D = new Vector3(1540, 760, 0);
        bottomtitle.anchoredPosition3D = new Vector3(1661, 102, 0);

        // Buttons start at near-zero scale and pop in at 0.75 s and 0.95 s.
        btn_start.transform.localScale = new Vector3(0.0001f, 0.0001f, 1f);
        btn_quit.transform.localScale = new Vector3(0.0001f, 0.0001f, 1f);

        LeanTween.scale(btn_start, new Vector3(1f, 1f, 1f), 0.25f).setDelay(0.75f).setEaseOutBack();
        LeanTween.scale(btn_quit, new Vector3(1f, 1f, 1f), 0.25f).setDelay(0.95f).setEaseOutBack();

        LeanTween.moveLocal(titletop, new Vector3(0f, 0f, 0f), 1f).setEaseInOutQuart();
        LeanTween.moveLocal(titlebottom, new Vector3(56f, -288f, 0f), 1f).setEaseInOutQuart();

        // Runs just after the 1 s slide-in ends, so the drift begins from the landed positions.
        Invoke("introtext", 1.01f);

    }

    public void hoverStart()
    {
        hvrbtn(btn_start, true);
    }

    public void hoverOutStart()
    {
        hvrbtn(btn_start, false);
    }

    public void hoverQuit()
    {
        hvrbtn(btn_quit, true);
    }

    public void hoverOutQuit()
    {
        hvrbtn(btn_quit, false);
    }

    /// <summary>
    /// Scales to 1.2 on hover and back to 1 on leave, over 0.12 s.
    /// </summary>
    private void hvrbtn(GameObject btn, bool over)
    {
        if (!clickedsomething)
        {
            if (over == true)
            {
                LeanTween.scale(btn, new Vector3(1.2f, 1.2f, 1f), 0.12f).setEaseOutBack();
            }
            else if (over == false)
            {
                LeanTween.scale(btn, new Vector3(1f, 1f, 1f), 0.12f).setEaseOutBack();
            }
        }
        
    }

    private void introtext()
    {
        // Each title drifts a few units from where it landed and back; the bottom one lags by 0.1
        // s.
        LeanTween.moveLocal(titletop, new Vector3(24f, 11f, 0f), 1f).setEaseInOutQuart().setLoopPingPong();
        LeanTween.moveLocal(titlebottom, new Vector3(46f, -301f, 0f), 1f).setDelay(0.1f).setEaseInOutQuart().setLoopPingPong();
    }

    // Update is called once per frame
    void Update()
    {
        // Rotation rates are in degrees per second.
        trombone.transform.Rotate(new Vector3(0f, 0f, 55f * Time.deltaTime));
        bgspiral1.transform.Rotate(new Vector3(0f, 0f, 180f * Time.deltaTime));
        bgspiral2.transform.Rotate(new Vector3(0f, 0f, 283f * Time.deltaTime));
    }

    public void clickStart()
    {
        if (clickedsomething == false)
        {
            clickedsomething = true;
            doLeaveAnimation();
        }
    }

    void doLeaveAnimation()
    {
        // do the flash
        LeanTween.alpha(camflash, 1f, 0f);
        // Snaps the flash fully opaque, then fades it out twice at 0.1 s each.
        LeanTween.alpha(camflash, 0f, 0.1f).setEaseInQuint().setLoopClamp().setLoopCount(2);

        LeanTween.scale(btn_start, new Vector3(0.001f, 0.001f, 1f), 0.25f).setEaseInOutQuart();
        LeanTween.scale(btn_quit, new Vector3(0.001f, 0.001f, 1f), 0.25f).setDelay(0.15f).setEaseInOutQuart();

        // Stops the endless drift so it doesn't move the titles while the exit tweens run.
        LeanTween.cancel(titletop);
        LeanTween.cancel(titlebottom);
        LeanTween.moveLocal(titletop, new Vector3(1540, 760, 0), 0.45f).setEaseInQuart();
        LeanTween.moveLocal(titlebottom, new Vector3(1661, 102, 0), 0.45f).setEaseInQuart();

        LeanTween.move(trombone, new Vector3(1.75f, 4.25f, -2.5f), 0.5f).setEaseInQuart();
        LeanTween.alpha(camfade, 1f, 0.25f).setDelay(0.5f);
        Invoke("goToTitle", 0.8f);
    }
    void goToTitle()
    {
        // Clears every running tween, including the endless loops, before switching scenes.
        LeanTween.cancelAll();
        SceneManager.LoadScene("home");
    }
}
