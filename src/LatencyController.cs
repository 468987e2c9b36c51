/*
 * Calibrates a latency offset in milliseconds against a repeating one-second beat: a dot sweeps
 * across, a sound and glow play at half a second plus avg_latency, and each key press or button
 * click pulls avg_latency toward the press's timing error. avg_latency, its label and
 * slider_latency are kept in step; confirm passes the value to HomeController and stores the radio
 * group's scroll mode in global settings.
 */
using UnityEngine;
using UnityEngine.UI;

public class LatencyController : MonoBehaviour
{
    public HomeController hc;
    [SerializeField] private RectTransform dot_rect;
    [SerializeField] private CanvasGroup beat_glow;
    [SerializeField] private GameObject beat_lines;
    private float beat_timer; //should go from 0 - 1
    [SerializeField] private RadioButtonGroup scrolling_mode_radio_buttons;

    /// <summary>
    /// Each flag lets its event happen once per cycle; both are re-armed when beat_timer passes 1.
    /// </summary>
    private bool readyforvisualbeat = true, readyforbeat = true;
    public Slider slider_latency;
    private bool btnhovering = false;
    public Text avg_latency_text, btn_text;
    public int avg_latency;
    public AudioSource[] sfx = new AudioSource[] { };

    private void Update()
    {
        if (gameObject.activeSelf)
        {
            beat_timer += Time.deltaTime * 1;
            // The dot's x runs from 250 at timer 0 through 0 at 0.5 to -250 at 1, crossing centre
            // on the beat.
            dot_rect.anchoredPosition3D = new Vector3(500 * -(beat_timer - 0.5f), 5, 0);

            if (beat_timer >= 0.5f && readyforbeat)
            {
                readyforbeat = false;
            }

            // With avg_latency 40 the sound and glow fire at timer 0.54; a negative value moves
            // them before the centre crossing.
            if (beat_timer >= 0.5f + (avg_latency * 0.001f) && readyforvisualbeat)
            {
                readyforvisualbeat = false;
                doBeat(0);
                playSfx(1);
            }

            // Both flags re-arm and the cycle restarts; any overshoot past 1 is dropped.
            if (beat_timer > 1)
            {
                readyforvisualbeat = true;
                readyforbeat = true;
                beat_timer = 0;
            }

            // Any letter key or Space counts as a tap.
            if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.B) || Input.GetKeyDown(KeyCode.C) || Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.E) || Input.GetKeyDown(KeyCode.F) || Input.GetKeyDown(KeyCode.G)
                || Input.GetKeyDown(KeyCode.H) || Input.GetKeyDown(KeyCode.I) || Input.GetKeyDown(KeyCode.J) || Input.GetKeyDown(KeyCode.K) || Input.GetKeyDown(KeyCode.L) || Input.GetKeyDown(KeyCode.M) || Input.GetKeyDown(KeyCode.N)
                || Input.GetKeyDown(KeyCode.O) || Input.GetKeyDown(KeyCode.P) || Input.GetKeyDown(KeyCode.Q) || Input.GetKeyDown(KeyCode.R) || Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.T) || Input.GetKeyDown(KeyCode.U)
                || Input.GetKeyDown(KeyCode.V) || Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.X) || Input.GetKeyDown(KeyCode.Y) || Input.GetKeyDown(KeyCode.Z) || Input.GetKeyDown(KeyCode.Space))
            {
                // While the pointer is over the beat button, a key press in the same frame as a
                // left-button press is not counted here.
                if(!btnhovering)
                {
                    doBeat(1);
                }
                else
                {
                    if(!Input.GetMouseButtonDown(0))
                    {
                        doBeat(1);
                    }
                }
            }
        }
    }

    public void clickBeatButton()
    {
        doBeat(1);
    }

    private void playSfx(int whichsound)
    {
        // playSfx(1) in Update needs at least two entries in sfx.
        sfx[whichsound].Play();
    }

    // Update display text
    public void setLatencyText()
    {
        avg_latency_text.text = (avg_latency).ToString() + "<size=14>ms</size>";
    }

    public void mouseOverButton()
    {
        btnhovering = true;
    }

    public void mouseOutButton()
    {
        btnhovering = false;
    }

    public void clickReset()
    {
        avg_latency = 0;
        setLatencyText();
        setLatencySlider();
        // Resetting also checks the first scroll-mode radio button; nothing is saved until
        // clickConfirm.
        scrolling_mode_radio_buttons.checkButton(0);
    }

    public void adjustSlider()
    {
        // Slider values are floored, so 12.9 becomes 12.
        avg_latency = (int)Mathf.Floor(slider_latency.value);
        setLatencyText();
    }

    public void clickCancel()
    {
        hc.closeLatencyPanel();
    }

    public void clickConfirm()
    {
        hc.homescreen_latency = avg_latency;
        GlobalVariables.localsettings.scroll_mode = scrolling_mode_radio_buttons.current_value;
        hc.applyLatency(avg_latency);
    }

    private void setLatencySlider()
    {
        slider_latency.value = avg_latency;
    }

    public void initializeLatencyWindow(int latency)
    {
        avg_latency = latency;
        setLatencyText();
        setLatencySlider();
        scrolling_mode_radio_buttons.initializeButtons(GlobalVariables.localsettings.scroll_mode);
    }

    private void doBeat(int beatnum) //0 = visual, 1 = input
    {
        if(beatnum == 0)
        {
            LeanTween.cancel(beat_glow.gameObject);
            beat_glow.alpha = 1;
            LeanTween.alphaCanvas(beat_glow, 0, 0.3f).setEaseOutQuart();
            beat_lines.transform.localScale = new Vector3(4, 2, 1);
            LeanTween.scale(beat_lines, new Vector3(1,1,1), 0.2f).setEaseOutQuart();

        }

        if (beatnum == 1)
        {
            // A press at timer 0.45 gives -0.05, that is 50 ms early.
            float input_delta = beat_timer - 0.5f; //if positive, input was late, if negative, input was early


            // Moves the current value a quarter of the way toward the press error in ms. With
            // avg_latency 40 and a press 0.02 s late: 40 + (20 - 40) * 0.25 = 35, so 35 is stored.
            float delta = input_delta * 1000 - (float)avg_latency;
            delta *= 0.5f * 0.5f; //quarter
            // Floor rounds down, so from 0 a step of -2.5 stores -3, not -2.
            avg_latency = (int)Mathf.Floor(avg_latency + delta);

        }

        // Both beat kinds refresh label and slider, though only tap beats change avg_latency.
        setLatencyText();
        setLatencySlider();
    }
}
