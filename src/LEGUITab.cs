/*
 * Animates an editor tab. Start records the body's anchored position as its home, and activation
 * slides the body to a position offset from it. Hover fades the hover layer and shadow, and a
 * click flashes the body colour and icon. Each method cancels the tweens on the objects it
 * animates before starting new ones.
 */
using UnityEngine;

public class LEGUITab : MonoBehaviour{

    [SerializeField] private CanvasGroup tab_shadow;
    [SerializeField] private CanvasGroup tab_bodycolor;
    [SerializeField] private CanvasGroup tab_hover;
    [SerializeField] private RectTransform parent_body;
    [SerializeField] private GameObject icon_body;

    private Vector2 starting_position;
    public bool tab_activated;

    private void Start() {
        // Both activateTab states are offsets from this home position, captured in Start.
        starting_position.x = parent_body.anchoredPosition.x;
        starting_position.y = parent_body.anchoredPosition.y;
    }

    public void activateTab(bool activate) {
        // This cancels any unfinished slide so the two states can't fight.
        LeanTween.cancel(parent_body.gameObject);
        tab_activated = activate;
        if (activate) {
            // Active sits 8 lower and 5 left; inactive returns to home y but 10 left. Neither
            // state uses the home x exactly, and active is 5 further right than inactive.
            LeanTween.moveLocalY(parent_body.gameObject, starting_position.y - 8, 0.08f).setEaseOutQuart();
            LeanTween.moveLocalX(parent_body.gameObject, starting_position.x - 5, 0.08f).setEaseOutQuart();
        } else {
            LeanTween.moveLocalY(parent_body.gameObject, starting_position.y, 0.08f).setEaseOutQuart();
            LeanTween.moveLocalX(parent_body.gameObject, starting_position.x - 10, 0.08f).setEaseOutQuart();
        }
    }

    public void onHover(bool hovering) {
        LeanTween.cancel(tab_shadow.gameObject);
        LeanTween.cancel(tab_hover.gameObject);

        if (hovering) {
            // The shadow rests at 0.25 and rises to 0.99 on hover.
            LeanTween.alphaCanvas(tab_hover, 1f, 0.14f).setEaseOutQuart();
            LeanTween.alphaCanvas(tab_shadow, 0.99f, 0.14f).setEaseOutQuart();
        } else if (!hovering) {
            LeanTween.alphaCanvas(tab_hover, 0f, 0.14f).setEaseOutQuart();
            LeanTween.alphaCanvas(tab_shadow, 0.25f, 0.14f).setEaseOutQuart();
        }
    }

    public void onClick() {
        LeanTween.cancel(tab_bodycolor.gameObject);
        LeanTween.cancel(icon_body);

        // The flash starts at full opacity and 1.1 scale with a tripled icon. It fades over 0.25 s
        // with in-out easing, while the scales settle faster, in 0.14 s.
        tab_bodycolor.alpha = 1;
        tab_bodycolor.transform.localScale = new Vector3(1.1f, 1.1f, 1);
        icon_body.transform.localScale = new Vector3(3, 3, 1f);

        LeanTween.alphaCanvas(tab_bodycolor, 0f, 0.25f).setEaseInOutQuart();
        LeanTween.scale(tab_bodycolor.gameObject, new Vector3(1f, 1f, 1), 0.14f).setEaseOutQuart();
        LeanTween.scale(icon_body, new Vector3(1f, 1f, 1), 0.14f).setEaseOutQuart();
    }
}
