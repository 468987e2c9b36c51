/*
 * A toggleable settings button whose checkmark and outline children follow the selected flag.
 * toggleButton flips the flag with a squash animation, selectButton sets it without animating, and
 * disableButton greys the label and makes the button non-interactive.
 */
using UnityEngine;
using Rewired;

public class SettingsKeyboardButtonSelector : MonoBehaviour
{
    public bool selected = false;

    private GameObject checkmark;
    private GameObject selected_outline;

    // Start is called before the first frame update
    void Start()
    {
        // Expects child 0 to hold the label Text, child 1 the checkmark and child 2 the outline;
        // selectButton uses these cached objects, so it cannot run before Start.
        checkmark = transform.GetChild(1).gameObject;
        selected_outline = transform.GetChild(2).gameObject;
    }

    public void toggleButton()
    {
        if (selected)
        {
            selectButton(false);

            // Deselecting squashes the button flat and selecting stretches it tall; both ease back
            // to scale 1 in 0.1 s.
            transform.localScale = new Vector3(.5f, 0.15f, 1f);
            LeanTween.scale(gameObject, new Vector3(1f, 1f, 1f), 0.1f).setEaseOutQuart();
        }
        else
        {
            selectButton(true);

            transform.localScale = new Vector3(1.2f, 3f, 1f);
            LeanTween.scale(gameObject, new Vector3(1f, 1f, 1f), 0.1f).setEaseOutQuart();
        }
    }

    public void disableButton()
    {
        transform.GetComponent<UnityEngine.UI.Button>().interactable = false;
        transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().color = new Color(0.5f, 0.5f, 0.5f, 1f); // pale
    }

    public void selectButton(bool select)
    {
        if (select)
        {
            selected = true;

            checkmark.SetActive(true);
            selected_outline.SetActive(true);
        }
        else
        {
            selected = false;

            checkmark.SetActive(false);
            selected_outline.SetActive(false);
        }

    }

}
