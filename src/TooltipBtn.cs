/*
 * Hover handler for an icon button with a tooltip. Start applies the default icon colour and scale
 * and hides the tooltip. On hover, hoverTooltipBtn switches to the hover colour and scale and
 * grows the tooltip open vertically; on leaving, it restores the defaults and hides the tooltip at
 * once.
 */
using UnityEngine;
using Rewired;

public class TooltipBtn : MonoBehaviour
{
    [SerializeField] private UnityEngine.UI.Image icon;
    public GameObject tooltip_object;
    public Color color_default;
    public Color color_hover;
    public float icon_scale_default;
    public float icon_scale_hover;

    // Start is called before the first frame update
    void Start()
    {
        // The icon is optional in both methods, but hoverTooltipBtn needs tooltip_object to be set
        // even though Start skips it when null.
        if (icon != null)
        {
            icon.transform.localScale = new Vector3(icon_scale_default, icon_scale_default, 1f);
            icon.color = color_default;
        }

        if (tooltip_object != null)
        {
            tooltip_object.SetActive(false);
        }
    }

    public void hoverTooltipBtn(bool show_tooltip)
    {

        if (show_tooltip)
        {
            if (icon != null)
            {
                icon.color = color_hover;
                icon.transform.localScale = new Vector3(icon_scale_hover, icon_scale_hover, 1f);
            }

            tooltip_object.SetActive(true);
            // Starts at almost zero height so the tooltip grows in from a line.
            tooltip_object.transform.localScale = new Vector3(1f, 0.00001f, 1f);
            LeanTween.scaleY(tooltip_object, 1f, 0.15f).setEaseOutBack();
        }
        else if (!show_tooltip)
        {
            if (icon != null)
            {
                icon.color = color_default;
                icon.transform.localScale = new Vector3(icon_scale_default, icon_scale_default, 1f);
            }
            tooltip_object.SetActive(false);
        }
    }

}
