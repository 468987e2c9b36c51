/*
 * Loops three title elements between two poses indefinitely with LeanTween. Start launches three
 * independent chains, and each step's completion callback starts the other step of its pair. The
 * two text chains take about a second per step and the image two seconds, all eased in and out.
 */
using UnityEngine;
using UnityEngine.Events;


public class TitleAnimController : MonoBehaviour
{
    public GameObject[] waveclips = new GameObject[3];
    public GameObject trombonetext;
    public GameObject champtext;
    public GameObject tromboneimg;

    private void Start()
    {
        for(int i = 0; i < waveclips.Length; i++)
        {
        }
        trombonept1();
        champpt1();
        trombonimgpt1();
    }

    void trombonept1()
    {
        // Targets are world positions; each one-second leg makes a two-second back-and-forth
        // cycle.
        LeanTween.move(trombonetext, new Vector3(-4.22f, 2.71f, 1.0f), 1.0f).setEaseInOutQuad().setOnComplete(trombonept2);
    }
    void trombonept2()
    {
        LeanTween.move(trombonetext, new Vector3(-4.65f, 2.55f, 1.0f), 1.0f).setEaseInOutQuad().setOnComplete(trombonept1);
    }

    void champpt1()
    {
        LeanTween.move(champtext, new Vector3(-3.26f, -0.18f, 0.0f), 1.15f).setEaseInOutQuad();
        // The scale tween runs 0.01 s longer than the move and carries the callback, so the next
        // step begins only after both tweens finish.
        LeanTween.scale(champtext, new Vector3(1.08f, 1.08f, 1.08f), 1.16f).setEaseInOutQuad().setOnComplete(champpt2);
    }
    void champpt2()
    {
        LeanTween.move(champtext, new Vector3(-3.63f, -0.16f, 0.0f), 1.15f).setEaseInOutQuad();
        LeanTween.scale(champtext, new Vector3(1.00f, 1.00f, 1.00f), 1.16f).setEaseInOutQuad().setOnComplete(champpt1);
    }

    void trombonimgpt1()
    {
        LeanTween.move(tromboneimg, new Vector3(-1.78f, 0.460f, 2.0f), 2.0f).setEaseInOutQuad().setOnComplete(trombonimgpt2);
    }
    void trombonimgpt2()
    {
        // Returning to the first pose restarts the two-second leg, keeping the image chain running
        // as long as the object exists.
        LeanTween.move(tromboneimg, new Vector3(0f, 1.76f, 2.0f), 2.0f).setEaseInOutQuad().setOnComplete(trombonimgpt1);
    
    }
}
