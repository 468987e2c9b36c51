/*
 * Plays a sequence of text slides, one per child of textslides_obj, each optionally paired by
 * index with a voiceover. Start hides every slide and zeroes both canvas groups. Each
 * advanceStoryFrame call then shows the next slide; from the second slide on, it fades out the
 * current one first. textslide_index is the shared cursor: doStoryTextAnim shows the slide at that
 * index and increments it. After the last slide, the value 999 marks the sequence as finished.
 */
using UnityEngine;

public class TextSlidesController : MonoBehaviour
{
    GameObject[] alltextslides = new GameObject[10];
    AudioSource[] allvoiceovers = new AudioSource[10];

    public GameObject textslides_obj;
    public GameObject voiceovers_obj;
    CanvasGroup textslides_canvasgroup;
    CanvasGroup textslide_dropshad;

    /// <summary>
    /// Counts the slides shown so far, which is also the index of the next one; set to 999 once
    /// everything fades out.
    /// </summary>
    int textslide_index;

    // Start is called before the first frame update
    void Start()
    {
        if (textslides_obj)
        {
            // The drop shadow is taken as the first child of the slides' parent and must carry a
            // CanvasGroup.
            textslide_dropshad = textslides_obj.transform.parent.GetChild(0).GetComponent<CanvasGroup>();
            textslide_dropshad.alpha = 0;
            textslides_canvasgroup = textslides_obj.transform.GetComponent<CanvasGroup>();
            textslides_canvasgroup.alpha = 0;
            for (int i = 0; i < textslides_obj.transform.childCount; i++)
            {
                alltextslides[i] = textslides_obj.transform.GetChild(i).gameObject;
                alltextslides[i].SetActive(false);
            }
        }
        if (voiceovers_obj)
        {
            // Replaces the array with the AudioSource components on that object in component
            // order; voiceover n plays with slide n.
            allvoiceovers = voiceovers_obj.transform.GetComponents<AudioSource>();
        }
    }

    public void advanceStoryFrame()
    {
        // Runs while slides remain; 999 passes neither branch, so calls after the end do nothing.
        if (textslide_index < textslides_obj.transform.childCount && textslide_index != 999)
        {
            if (textslide_index == 0)
            {
                //play voiceover
                if (allvoiceovers[textslide_index])
                {
                    // First slide: the voiceover starts after 0.25 s, the shadow fades in over 3
                    // s, and the slide appears with no fade-out before it.
                    allvoiceovers[textslide_index].PlayDelayed(0.25f);
                }
                LeanTween.alphaCanvas(textslide_dropshad, 1, 3);
                doStoryTextAnim();
            }
            else
            {
                //play voiceover
                if (allvoiceovers[textslide_index])
                {
                    allvoiceovers[textslide_index].PlayDelayed(0.85f);
                }
                // Later slides fade the current one out over 0.6 s before showing the next, so the
                // index advances 0.6 s after the call.
                LeanTween.alphaCanvas(textslides_canvasgroup, 0, 0.6f).setOnComplete(doStoryTextAnim);
            }
        }
        else if(textslide_index == textslides_obj.transform.childCount && textslide_index != 999)
        {
            // Reached on the call after the last slide was shown; the sentinel blocks further
            // calls while both groups fade out over 3 s.
            textslide_index = 999;
            LeanTween.alphaCanvas(textslides_canvasgroup, 0, 3);
            LeanTween.alphaCanvas(textslide_dropshad, 0, 3);
        }
    }

    void doStoryTextAnim()
    {
        // Snaps the block 10 units down almost at once, then eases it back to 0 over 1 s after a
        // 0.02 s delay.
        LeanTween.moveLocalY(textslides_obj, -10, 0.01f);
        LeanTween.moveLocalY(textslides_obj, 0, 1f).setDelay(0.02f).setEaseOutQuad();
        textslides_canvasgroup.alpha = 0;
        // Activates only the slide at the current index and deactivates the others.
        for (int i = 0; i < textslides_obj.transform.childCount; i++)
            {
                alltextslides[i] = textslides_obj.transform.GetChild(i).gameObject;
                if (i == textslide_index)
                {
                    alltextslides[i].SetActive(true);
                }
                else
                {
                    alltextslides[i].SetActive(false);
                }
            }
            LeanTween.alphaCanvas(textslides_canvasgroup, 1, 0.6f);
            textslide_index += 1;
    }
}
