/*
 * Plays a save indicator. It fades a canvas in, sweeps a panel in from off screen, spins an icon
 * through three full turns and wobbles it, then after a hold sends the panel away and fades the
 * canvas out.
 */
using UnityEngine;

public class SaveIconAnimator : MonoBehaviour
{
    public bool introsave;
    public CanvasGroup savecanvas;
    public GameObject grave;
    public GameObject savetext;
    public GameObject fullpanel;

    // Start is called before the first frame update
    void Start()
    {
        savecanvas.alpha = 0f;
    }

    /// <summary>
    /// Seconds before the exit starts. Once introsave is set this becomes 3.25 on the next call,
    /// and nothing here sets it back.
    /// </summary>
    float savetimer = 1.45f;

    public void animateSave()
    {
        // Cancelling first lets a repeated call restart the sequence instead of stacking on top of
        // one still running.
        LeanTween.cancel(grave);
        LeanTween.cancel(savecanvas.gameObject);
        LeanTween.cancel(fullpanel);

        if (introsave == true) { savetimer = 3.25f; }

        fullpanel.transform.position = new Vector3(-900f, -900f, 0f);
        LeanTween.move(fullpanel, new Vector3(0f, 0f, 0f), 0.9f).setEaseOutQuint();
        LeanTween.alphaCanvas(savecanvas, 1f, 0.15f);
        LeanTween.rotateAround(grave, new Vector3(0, 0, 1), 1080f, 0.9f).setEaseInOutQuad();
        // The spin ends at 0.9 s. The wobble then turns +5, -10 and +5 degrees at 0.91, 1.12 and
        // 1.33 s, which adds up to zero, so the icon ends where it started.
        LeanTween.rotateAround(grave, new Vector3(0, 0, 1), 5f, 0.2f).setDelay(0.91f).setEaseInOutQuad();
        LeanTween.rotateAround(grave, new Vector3(0, 0, 1), -10f, 0.2f).setDelay(1.12f).setEaseInOutQuad();
        LeanTween.rotateAround(grave, new Vector3(0, 0, 1), 5f, 0.2f).setDelay(1.33f).setEaseInOutQuad();
        LeanTween.move(fullpanel, new Vector3(-900f, -900f, 0f), 0.45f).setDelay(savetimer).setEaseInQuint();
        LeanTween.alphaCanvas(savecanvas, 0f, 0.45f).setDelay(savetimer).setEaseInOutQuad();
    }
}
