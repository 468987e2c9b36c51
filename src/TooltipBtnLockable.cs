/*
 * Shows and hides a tooltip on hover with scale tweens, and does nothing while locked.
 */
using UnityEngine;
using Rewired;

public class TooltipBtnLockable : MonoBehaviour
{
    public bool locked;
    public GameObject tooltip_object;

    public void hoverTooltipBtn(bool show_tooltip)
    {
        // A tooltip that is open when locked is set stays open, because the hide call is ignored
        // too.
        if (locked)
        {
            return;
        }

        if (show_tooltip)
        {
            tooltip_object.SetActive(true);

            // Cancelling first stops a pending hide callback from deactivating the tooltip after
            // it reappears.
            LeanTween.cancel(tooltip_object);
            tooltip_object.transform.localScale = new Vector3(0.75f, 0.00001f, 1f);
            LeanTween.scale(tooltip_object, Vector3.one, 0.15f).setEaseOutBack();
        }
        else if (!show_tooltip)
        {

            LeanTween.cancel(tooltip_object);
            LeanTween.scale(tooltip_object, new Vector3(0.75f, 0.00001f), 0.15f).setEaseInOutQuart().setOnComplete((System.Action)(() =>
            {
                tooltip_object.SetActive(false);
            }));
        }
    }
}
