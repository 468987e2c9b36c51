/*
 * Animates an eight-letter banner plus a large shadow letter. initializeAnim must run first: it
 * caches the first eight children, shrinks them to almost nothing and staggers their starting
 * hues. doAnimationDelayed then schedules doAnim, which pops the shadow in and makes it pulse, and
 * pops in and bobs each letter with its own delay. Unless reduced flashing is set, doAnim also
 * turns on the per-frame rainbow colour cycling in Update.
 */
using UnityEngine;
using Rewired;

using UnityEngine.UI;

public class PerfectController : MonoBehaviour
{
    [SerializeField] private Text big_s_shadow;

    private GameObject[] letter_objects = new GameObject[8];

    private float[] hues = new float[8];
    private Image[] letter_color_shapes = new Image[8];

    private bool do_rainbow_anim = true;

    void Awake()
    {
        // Keeps Update idle until doAnim runs, whatever the field initializer says.
        do_rainbow_anim = false;
    }

    public void initializeAnim()
    {
        for (int i = 0; i < 8; i++)
        {
            letter_objects[i] = transform.GetChild(i).gameObject;
            letter_objects[i].transform.localScale = new Vector3(0.00001f, 0.00001f, 1f);

            letter_color_shapes[i] = letter_objects[i].transform.GetComponent<Image>();

            // Letters start 0.12 apart in hue, so letter 3 starts at 0.36 and the colours run
            // across the word.
            hues[i] = 0.12f * i;
        }
    }

    public void doAnimationDelayed(float delay)
    {
        // Invoke finds doAnim by name.
        Invoke("doAnim", delay);
    }

    private void doAnim()
    {
        big_s_shadow.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-170f, 130f, 1f);
        big_s_shadow.transform.localScale = new Vector3(3f, 2f, 1f);
        LeanTween.scale(big_s_shadow.gameObject, new Vector3(1f, 1f, 1f), 0.15f).setEaseOutQuart().setOnComplete((System.Action)(() =>
        {
            LeanTween.scale(big_s_shadow.gameObject, new Vector3(1.2f, 1.05f, 1f), 0.4f).setEaseInOutQuad().setLoopPingPong();
        }));

        for(int i= 0; i < 8; i++)
        {
            if (!GlobalVariables.localsettings.acc_reduceflashing)
            {
                // Reduced flashing uses a milder starting height of 0.5 instead of 3.
                letter_objects[i].transform.localScale = new Vector3(0.00001f, 3f, 1f);
            }
            else
            {
                letter_objects[i].transform.localScale = new Vector3(0.00001f, 0.5f, 1f);
            }
            // Letters pop in 0.02 s apart from 0.1 s, so the last starts at 0.24 s, while their
            // looping bob is staggered 0.09 s apart.
            LeanTween.scale(letter_objects[i], new Vector3(0.5f, 0.5f, 1f),0.3f).setDelay(i * 0.02f + 0.1f).setEaseOutBack();
            LeanTween.moveLocalY(letter_objects[i], 0f, 0.4f).setDelay(i * 0.09f + 0.1f).setEaseInOutQuad().setLoopPingPong();
        }



        if (!GlobalVariables.localsettings.acc_reduceflashing)
        {
            do_rainbow_anim = true;
        }
        else
        {
            do_rainbow_anim = false;
        }
    }

    private void Update()
    {
        if (do_rainbow_anim)
        {
            for (int i = 0; i < 8; i++)
            {
                // Hue falls by 0.65 per second and wraps from 0 back to 1, so a full cycle takes
                // about 1.5 s.
                hues[i] -= Time.deltaTime * 0.65f;
                if (hues[i] <= 0)
                {
                    hues[i] = 1f;
                }
                Color temp_col = Color.HSVToRGB(hues[i], 1f, 1f);

                letter_color_shapes[i].color = temp_col;

                // The shadow letter takes the first letter's colour.
                if (i == 0)
                {
                    big_s_shadow.color = temp_col;
                }
            }
        }
    }
}
