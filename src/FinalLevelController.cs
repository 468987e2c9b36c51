/*
 * Plays an end-of-game cutscene that shows a series of slides, skips the ones whose condition the
 * player already meets, and then returns to the home scene. Start works out which slides are
 * pending from global state. It either jumps straight to the closing credits or schedules
 * doFinalAnimation, which caches the slides and animates the sprite. beginText then starts
 * advanceSlide, which reschedules itself until no pending slide is left and hands off to
 * doneWithAnim and loadScene. Every step is chained with Invoke delays, and each sound effect is
 * picked by its position in the AudioSource list on sfx.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FinalLevelController : MonoBehaviour
{
    public GameObject blocker;
    public ParticleSystem bgparts;
    public GameObject trazom;
    public GameObject trazom2;

    public GameObject sfx;

    public GameObject littleshine;

    public CanvasGroup textfade;

    /// <summary>
    /// Index i matches child i of allslides, and true means the slide is shown. Start sets entries
    /// 1 to 3. Entry 0 is never read by the skip loop, because slide 0 is always shown first.
    /// </summary>
    public bool[] slidestates = new bool[4];//starting baboon, trombone donut, skeleton card
    GameObject[] slides = new GameObject[4];
    /// <summary>
    /// Index of the slide advanceSlide shows next; it moves past every entry whose state is false.
    /// </summary>
    int slidenum = 0;
    float slidetime = 4.0f;
    public GameObject allslides;

    void Start()
    {
        // The blocker stays active for the 0.5 s before doFinalAnimation hides it.
        blocker.SetActive(true);
        if(GlobalVariables.bab_qty_loaded>0 && GlobalVariables.bab_pref_loaded>0 && GlobalVariables.chosen_character==9)
        {
            slidestates[1] = false;
        }
        else
        {
            slidestates[1] = true;
        }

        if(GlobalVariables.chosen_trombone==7)
        {
            slidestates[2] = false;
        }
        else
        {
            slidestates[2] = true;
        }

        if(GlobalVariables.localsave.cardcollectionstatus[36]>9 || GlobalVariables.localsave.cardcollectionstatus_gold[36]>0)
        {
            slidestates[3] = false;
        }
        else
        {
            slidestates[3] = true;
        }

        if(!slidestates[1] && !slidestates[2] && !slidestates[3])
        {//bypassing this cutscene because there are no new items to show
            SceneManager.LoadScene("closing_credits");
            // Returning here also skips the Invoke below, so no animation is ever started.
            return;
        }

        Invoke("doFinalAnimation", 0.5f);
    }

    void doFinalAnimation()
    {
        blocker.SetActive(false);
        LeanTween.value(500f, 0f, 0.5f).setEaseLinear().setOnUpdate((float val)=> {
            var em = bgparts.emission;
            em.rateOverTime = val;
        });
        
        littleshine.SetActive(false);

        // Sources are picked by their order among the AudioSource components on sfx, so it needs
        // at least four: 3 here, 0 at text start, 1 for each later slide, 2 at the end.
        sfx.GetComponents<AudioSource>()[3].Play();

        trazom.transform.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
        // The slides array is filled only here, four seconds before beginText first calls
        // advanceSlide, which reads it.
        for(int i=0; i<4; i++)
        {
            slides[i] = allslides.transform.GetChild(i).gameObject;
        }

        LeanTween.alpha(trazom, 0.5f, 0.25f).setEaseInOutQuad();
        LeanTween.rotateAround(trazom, new Vector3(0f,0f,1f), -1800f, 5.0f).setEaseOutQuad();
        LeanTween.moveLocalZ(trazom, 150f, 6.0f).setEaseOutQuad();
        LeanTween.alpha(trazom, 0f, 5.0f).setDelay(1.0f);

        Invoke("beginText", 4.0f);
    }

    void beginText()
    {
        sfx.GetComponents<AudioSource>()[0].Play();
        advanceSlide();
    }

    void advanceSlide()
    {
        // Slide 0 gets only the text-start sound that beginText plays.
        if(slidenum>0)
        {
            sfx.GetComponents<AudioSource>()[1].Play();
        }

        // Text starts hidden on every slide and fades in over one second below.
        textfade.alpha = 0f;
        for(int i=0; i<slides.Length; i++)
        {
            if(i==slidenum)
            {
                slides[i].SetActive(true);
                slides[i].transform.localScale = new Vector3(1.25f, 1.25f, 1.0f);
                slides[i].transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0.0f, -50.0f, 0.0f);
                slides[i].transform.GetComponent<RectTransform>().localEulerAngles = new Vector3(40.0f, 0.0f, 0.0f);
                LeanTween.scale(slides[i], new Vector3(1.0f, 1.0f, 1.0f), 2.0f).setEaseOutQuart();
                LeanTween.moveLocalY(slides[i], 0.0f, 3.0f).setEaseOutQuart();
                LeanTween.rotateX(slides[i], 0f, 3.0f).setEaseOutQuart();
            }
            else
            {
                slides[i].SetActive(false);
            }
        }

        LeanTween.alphaCanvas(textfade, 1f, 1f).setEaseInOutQuart();
        if(slidenum==0)
        {//start slow particle animation in background
            // The first slide stays up 6.5 s; later ones stay 4.75 s.
            slidetime = 6.5f;
            LeanTween.value(0f, 100f, 2f).setEaseInQuad().setDelay(5f).setOnUpdate((float val)=> {
                var em = bgparts.emission;
                em.rateOverTime = val;
            });
        }
        else
        {
            slidetime = 4.75f;
        }
        slidenum++;
        // Skips slides whose state is false. Example with states 1 to 3 set to false, true, false:
        // after slide 0, slidenum 1 is false and becomes 2, which is true, so slide 2 shows. Next
        // time, 3 is false and becomes 4, past the array, and the loop keeps counting until its
        // ten passes end.
        for(int i=0; i<10; i++)
        {
            if(slidenum<slidestates.Length && slidestates[slidenum])
            {//a slide that this player has not yet earned
                break;
            }
            slidenum++;
        }

        // The text fade-out begins 1.1 s before the next step and lasts 1 s. With 4.75 s it runs
        // from 3.65 s to 4.65 s, ending just before the next slide or the finale.
        if(slidenum>=slides.Length)
        {
            LeanTween.alphaCanvas(textfade, 0f, 1f).setDelay(slidetime-1.1f).setEaseInOutQuad();
            Invoke("doneWithAnim", slidetime);
        }
        else
        {
            LeanTween.alphaCanvas(textfade, 0f, 1f).setDelay(slidetime-1.1f).setEaseInOutQuad();
            Invoke("advanceSlide", slidetime);
        }
    }

    void doneWithAnim()
    {
        sfx.GetComponents<AudioSource>()[2].Play();
        littleshine.SetActive(true);
        LeanTween.alpha(littleshine, 0.8f, 0.2f).setEaseOutQuad();
        LeanTween.alpha(littleshine, 0f, 1f).setDelay(0.22f).setEaseInQuad();
        LeanTween.scale(littleshine, new Vector3(0.01f, 0.01f, 1f), 1.0f).setEaseInOutQuad();

        LeanTween.alpha(trazom2, 0.4f, 0.2f).setDelay(0.3f).setEaseInOutQuart().setOnComplete(()=>{
            LeanTween.alpha(trazom2, 0f, 2f).setEaseInOutQuad();
        });
        LeanTween.scale(trazom2, new Vector3(1.2f, 1.2f, 1f), 2f).setDelay(0.3f).setEaseOutQuart();
        

        // Ramps the particles from 100, the rate the first slide's tween reached, down to zero.
        LeanTween.value(100f, 0f, 2f).setEaseLinear().setOnUpdate((float val)=> {
                var em = bgparts.emission;
                em.rateOverTime = val;
            });
        Invoke("loadScene", 5.0f);
    }

    void loadScene()
    {
        SceneManager.LoadScene("home");
    }
}
