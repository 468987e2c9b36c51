/*
 * Animates an editor button with LeanTween. Hovering enlarges the button and its plus icon, raises
 * the shadow and white overlay, and shows an optional tooltip; leaving reverses all of it.
 * Clicking snaps the centre icon and outline to oversized scales and eases them back. Every
 * handler cancels the affected tweens first, so repeated events restart from the current values.
 */
using UnityEngine;

public class LEGUIButton : MonoBehaviour{

    [SerializeField] private GameObject parent_obj;
    [SerializeField] private CanvasGroup shadow;
    [SerializeField] private GameObject bg_outline;
    [SerializeField] private CanvasGroup bg_white;
    [SerializeField] private GameObject icon_plus;
    [SerializeField] private GameObject icon_center;
    [SerializeField] private GameObject tooltip;

    private void Start() {
        if (tooltip != null) {
            tooltip.SetActive(false);
        }
    }

    public void onHover(bool hovering) {
        LeanTween.cancel(parent_obj);
        LeanTween.cancel(bg_white.gameObject);
        LeanTween.cancel(shadow.gameObject);
        LeanTween.cancel(icon_plus);

        // The tooltip is optional, so every use is null-guarded.
        if (tooltip != null) {
            LeanTween.cancel(tooltip);
        }

        if (hovering) {
            if (tooltip != null) {
                tooltip.SetActive(true);
                // The tooltip grows from whatever scale it was left at, usually the collapsed 0.1
                // x 0.0001 from the exit tween.
                LeanTween.scale(tooltip, new Vector3(1f, 1f, 1f), 0.13f).setEaseOutQuart();
            }

            LeanTween.scale(parent_obj, new Vector3(1.025f, 1.025f, 1), 0.13f).setEaseOutQuart();
            LeanTween.alphaCanvas(shadow, 0.9f, 0.13f).setEaseOutQuart();
            LeanTween.alphaCanvas(bg_white, 0.25f, 0.13f).setEaseOutQuart();
            LeanTween.scale(icon_plus, new Vector3(1.3f, 1.3f, 1f), 0.13f).setEaseOutQuart();
        } else if (!hovering) {
            if (tooltip != null) {
                // It collapses and only deactivates on completion. Re-hovering within 0.13 s
                // cancels this tween at the top of onHover, so the SetActive(false) callback never
                // fires.
                LeanTween.scale(tooltip, new Vector3(0.1f, 0.0001f, 1f), 0.13f).setEaseOutQuart().setOnComplete(() => {
                    tooltip.SetActive(false);
                });
            }

            LeanTween.scale(parent_obj, new Vector3(1f, 1f, 1), 0.13f).setEaseOutQuart();
            LeanTween.alphaCanvas(shadow, 0.25f, 0.13f).setEaseOutQuart();
            LeanTween.alphaCanvas(bg_white, 0f, 0.13f).setEaseOutQuart();
            LeanTween.scale(icon_plus, new Vector3(1, 1, 1), 0.13f).setEaseOutQuart();
        }
    }

    public void onClick() {
        LeanTween.cancel(icon_center);
        LeanTween.cancel(bg_outline);

        // The scale is set instantly to an oversized value and then tweened back to 1. The outline
        // settles in 0.20 s, a little after the icon's 0.15 s.
        icon_center.transform.localScale = new Vector3(3f, 4, 1);
        bg_outline.transform.localScale = new Vector3(1.2f, 1.7f, 1);

        LeanTween.scale(icon_center, new Vector3(1f, 1f, 1), 0.15f).setEaseOutQuart();
        LeanTween.scale(bg_outline, new Vector3(1f, 1f, 1), 0.20f).setEaseOutQuart();
    }
}
