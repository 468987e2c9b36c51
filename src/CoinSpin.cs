/*
 * Spins a two-sided coin endlessly. One face turns edge-on about Y, then the other face turns from
 * edge-on to facing out, each in 0.75 seconds, with four callbacks chaining back to the start for
 * a 3 second cycle. A shine canvas flashes up 0.5 seconds into each turn-away and fades 0.15
 * seconds later.
 */
using UnityEngine;

public class CoinSpin : MonoBehaviour
{
    public GameObject cfront;
    public CanvasGroup shinef;
    public GameObject cback;
    public CanvasGroup shineb;

    // Start is called before the first frame update
    void Start()
    {
        // The back starts edge-on, so only the front shows at first.
        LeanTween.rotateY(cback, 90, 0.0f);
        pt1();
    }

    private void pt1()
    {
        LeanTween.rotateY(cfront, 90, 0.75f).setEaseInQuart().setOnComplete(pt2);
        LeanTween.alphaCanvas(shinef, 0.75f, 0.15f).setDelay(0.5f).setEaseOutQuart().setOnComplete(shinefoff);
    }
    private void pt2()
    {
        LeanTween.rotateY(cback, 0, 0.75f).setEaseOutQuart().setOnComplete(pt3);
    }
    private void pt3()
    {
        LeanTween.rotateY(cback, 90, 0.75f).setEaseInQuart().setOnComplete(pt4);
        LeanTween.alphaCanvas(shineb, 0.75f, 0.15f).setDelay(0.5f).setEaseOutQuart().setOnComplete(shineboff);
    }
    private void pt4()
    {
        LeanTween.rotateY(cfront, 0, 0.75f).setEaseOutQuart().setOnComplete(pt1);
    }
    private void shinefoff()
    {
        LeanTween.alphaCanvas(shinef, 0, 0.15f).setEaseOutQuart();
    }
    private void shineboff()
    {
        LeanTween.alphaCanvas(shineb, 0, 0.15f).setEaseOutQuart();
    }
}
