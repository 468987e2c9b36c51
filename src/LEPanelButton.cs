/*
 * Toggles a linked panel open and closed: the button grows and the panel swings in from -90
 * degrees, or shrinks and swings out before being hidden.
 */
using UnityEngine;

public class LEPanelButton : MonoBehaviour
{
    private Vector3 default_btn_scale = new Vector3(0.85f, 0.85f, 1f);
    private Vector3 active_btn_scale = new Vector3(1f, 1f, 1f);

    [Header("Which panel is shown / hidden on click?")]
    [SerializeField] GameObject linked_panel;
    private Transform linked_panel_transform;

    private bool is_active;
    /// <summary>
    /// Cleared on each click and set again only when the panel tween completes, so clicks during a
    /// swing are ignored and the tween cannot be doubled.
    /// </summary>
    private bool ready_for_click;

    void Start()
    {
        transform.localScale = default_btn_scale;
        linked_panel_transform = linked_panel.GetComponent<Transform>();
        linked_panel.SetActive(false);
        is_active = false;
        ready_for_click = true;
    }

    public void clickPanelButton()
    {
        if (ready_for_click)
        {
            ready_for_click = false;

            if (!is_active)
            {
                LeanTween.scale(gameObject, active_btn_scale, 0.1f).setEaseOutQuart();

                linked_panel.SetActive(true);
                linked_panel_transform.localEulerAngles = new Vector3(0f, 0f, -90f);
                LeanTween.rotateZ(linked_panel, 0f, 0.15f).setEaseOutQuart().setOnComplete(() =>
                {
                    ready_for_click = true;
                });

                is_active = true;
            } else if (is_active)
            {
                LeanTween.scale(gameObject, default_btn_scale, 0.1f).setEaseOutQuart();

                // The panel is hidden only after the swing-out finishes so the closing motion
                // stays visible.
                LeanTween.rotateZ(linked_panel, -90f, 0.15f).setEaseInQuart().setOnComplete(() =>
                {
                    linked_panel.SetActive(false);
                    ready_for_click = true;
                });

                is_active = false;
            }
        }
    }
}
