/*
 * A hoverable label button that cycles between auto and manual dance on the character select
 * screen. Start fills the first two labels with localized text and picks the starting index from
 * the saved manual_dance flag. Each click advances the index, updates the text, plays a
 * shrink-back animation and passes the new index to the scene script. Further clicks are ignored
 * until that animation finishes.
 */
using UnityEngine;
using Rewired;

using UnityEngine.UI;

public class UITextToggle : MonoBehaviour
{
    /// <summary>
    /// Needs at least two entries, because Start writes indices 0 and 1; any extra entries keep
    /// their inspector text and join the cycle.
    /// </summary>
    [SerializeField] private string[] all_labels;
    [SerializeField] private Text text_label;
    private int current_label_index = 0;
    [SerializeField] private GameObject hover_bg;
    [SerializeField] private CharSelectController_new charscenescript;
    [SerializeField] private StringLocalizer string_localizer;
    private bool ready_for_click = true;



    // Start is called before the first frame update
    void Start()
    {
        all_labels[0] = string_localizer.getLocalizedText("charselect_autodance");
        all_labels[1] = string_localizer.getLocalizedText("charselect_manualdance");
        // Index 1 holds the manual label, so a saved manual setting starts there.
        if (GlobalVariables.localsave.manual_dance)
        {
            current_label_index = 1;
        }

        setLabelText();

        hover(false);

        ready_for_click = true;
    }

    private void setLabelText()
    {
        text_label.text = all_labels[current_label_index];
    }

    public void hover(bool hovering)
    {
        if (hovering)
        {
            LeanTween.scale(gameObject, new Vector3(1f, 1f, 1f), 0.1f).setEaseOutQuart();
            LeanTween.scale(text_label.gameObject, new Vector3(1f, 1f, 1f), 0.1f).setEaseOutQuart();
            hover_bg.SetActive(true);

            hover_bg.transform.localScale = new Vector3(0.001f, 0.001f, 1f);
            LeanTween.scale(hover_bg, new Vector3(1f, 1f, 1f), 0.1f).setEaseOutQuart();

            text_label.color = new Color(1f, 1f, 1f, 1f);
        }
        else
        {
            hover_bg.SetActive(false);
            LeanTween.scale(gameObject, new Vector3(0.9f, 0.9f, 1f), 0.1f).setEaseOutQuart();
            LeanTween.scale(text_label.gameObject, new Vector3(0.85f, 0.85f, 1f), 0.1f).setEaseOutQuart();

            text_label.color = new Color(1f, 1f, 1f, 0.5f);
        }
    }

    public void click()
    {
        if (ready_for_click)
        {
            // Runs before ready_for_click is cleared, because iterateLabels checks that flag too.
            iterateLabels();
            ready_for_click = false;

            transform.localScale = new Vector3(2f, 2f, 2f);
            text_label.transform.localScale = new Vector3(2f, 2f, 2f);
            LeanTween.scale(gameObject, new Vector3(1f, 1f, 1f), 0.1f).setEaseOutQuart();
            LeanTween.scale(text_label.gameObject, new Vector3(1f, 1f, 1f), 0.1f).setEaseOutQuart().setOnComplete((System.Action)(() =>
            {
                // Clicks open again once the label's shrink completes, about 0.1 s later.
                ready_for_click = true;
            }));

            charscenescript.clickDanceBtn(current_label_index);
        }
    }

    public void iterateLabels()
    {
        if (ready_for_click)
        {
            current_label_index++;

            // Wraps back to 0: with two labels, 0 goes to 1 and 1 goes back to 0.
            if (current_label_index >= all_labels.Length)
            {
                current_label_index = 0;
            }

            setLabelText();
        }
    }
}
