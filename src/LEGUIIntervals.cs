/*
 * Highlights one of interval_buttons and moves a pointer arrow level with it, with index 7 as the
 * centre where the arrow's y is 0. Start selects 7 without animation, and clicks switch with a
 * tween.
 */
using UnityEngine;

public class LEGUIIntervals : MonoBehaviour{

    [SerializeField] private GameObject pointer_arrow;
    [SerializeField] private GameObject[] interval_buttons;

    private int current_interval_index;
    private float total_distance = 112;
    private float move_mult;

    private void Awake() {
        // This is the per-index arrow step, so that half the buttons span total_distance. With 15
        // buttons, 112 / 7 = 16, which puts index 0 at y 112 and index 14 at y -112.
        move_mult = total_distance / ((float)(interval_buttons.Length - 1) / 2f);
    }

    private void Start() {
        initializeInterval(7);
    }

    public void initializeInterval(int interval) {
        activateIntervalGraphics(interval, false);
    }

    public void clickInterval(int intvl_index) {
        activateIntervalGraphics(intvl_index);
    }

    public void activateIntervalGraphics(int intvl_index, bool animate=true) {

        // This is a no-op when the index is unchanged. current_interval_index starts at 0, so
        // Start's call with 7 does run.
        if (intvl_index == current_interval_index) { return; }

        /// DEACTIVATE CURRENT INTERVAL
        GameObject interval_current = interval_buttons[current_interval_index];
        // Child 1 is the active marker and is hidden; child 2 rests at 0.75 when inactive and at 1
        // when active.
        interval_current.transform.GetChild(1).gameObject.SetActive(false);
        interval_current.transform.GetChild(2).localScale = new Vector3(0.75f, 0.75f, 1);

        /// MOVE ARROW
        if (animate) {
            LeanTween.cancel(pointer_arrow);
            LeanTween.moveLocalY(pointer_arrow, (intvl_index - 7) * -move_mult, 0.15f).setEaseOutQuart();
        } else {
            // The non-animated path also pins x to -29, while the animated path changes only local
            // y.
            pointer_arrow.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-29f, (intvl_index - 7) * -move_mult);
        }

        /// ACTIVATE NEW INTERVAL
        current_interval_index = intvl_index;
        GameObject interval_new = interval_buttons[current_interval_index];
        interval_new.transform.GetChild(1).gameObject.SetActive(true);

        if (animate) {
            // It pops from (5, 4) down to full size in 0.08 s.
            interval_new.transform.GetChild(2).transform.localScale = new Vector3(5, 4, 1);
            LeanTween.scale(interval_new.transform.GetChild(2).gameObject, new Vector3(1f, 1f, 1), 0.08f);
        } else {
            interval_new.transform.GetChild(2).transform.localScale = new Vector3(1f, 1f, 1);
        }
    }
}
