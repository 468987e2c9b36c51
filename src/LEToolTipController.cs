/*
 * Positions and fills a small tooltip next to a selected note's first or second point, showing its
 * index, its start, end and length in beats, and its length as time. setMetadata writes the values
 * and moves the tooltip, placing it above the point near the bottom edge. It then shows either the
 * expanded panel or a collapsed tab, depending on visible, and toggleTooltip animates between
 * those two forms. in_empty_state is true until setMetadata runs and again after clearTooltipData,
 * and while it is true toggling does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class LEToolTipController : MonoBehaviour
{
    public LevelEditorController editor_controller;
    [SerializeField] private GameObject tooltip_empty;
    [SerializeField] private GameObject tooltip_tab;
    private RectTransform tab_rect;
    [SerializeField] private GameObject tooltip_populated;
    [SerializeField] private RectTransform tooltip_populated_tab;
    private RectTransform rectTransform;
    [SerializeField] private Canvas canvas;
    [SerializeField] private Text val_index;
    [SerializeField] private Text val_startpos;
    [SerializeField] private Text val_endpos;
    [SerializeField] private Text val_length_beat;
    [SerializeField] private Text val_length_time;
    private GameObject tooltip_body;

    /// <summary>
    /// Whether the expanded panel, rather than the tab, should show.
    /// </summary>
    public bool visible;
    public bool in_empty_state;

    private float screenmult_y;
    private float screenmult_x;

    void Start()
    {
        screenmult_y = 1 / (float)Screen.height;
        screenmult_x = 1 / (float)Screen.width;
        rectTransform = GetComponent<RectTransform>();
        canvas = GetComponentInParent<Canvas>();
        tab_rect = tooltip_tab.transform.GetComponent<RectTransform>();

        visible = false;
        in_empty_state = true;
    }

    public void showTooltip(bool show)
    {
        // Only records the choice; the displayed form changes on the next setMetadata or
        // toggleTooltip.
        if (show)
        {
            visible = true;
        }
        else
        {
            visible = false;
        }
    }

    public void toggleTooltip()
    {
        if(in_empty_state)
        {
            return;
        }

        if (visible == true)
        {
            editor_controller.playSFX(8, 0.25f, 1.2f);
            tooltip_tab.SetActive(true);
            // The tab appears at once. The panel collapses vertically to near-zero height over 0.1
            // s and is deactivated only when the tween completes, so the shrink stays visible.
            LeanTween.scaleY(tooltip_populated, 0.0001f, 0.1f).setEaseInOutQuart().setOnComplete(() =>
            {
                tooltip_populated.SetActive(false);
            });
            visible = false;
        }
        else if (visible == false)
        {
            editor_controller.playSFX(8, 0.25f, 0.65f);
            tooltip_populated.SetActive(true);
            
            tooltip_tab.SetActive(false);
            // Flattening before the tween makes the panel grow from closed each time; easeOutBack
            // briefly overshoots full height.
            tooltip_populated.transform.localScale = new Vector3(1, 0.0001f, 1);
            LeanTween.scaleY(tooltip_populated, 1f, 0.12f).setEaseOutBack();
            visible = true;
        }
    }

    public void clearTooltipData()
    {
        tooltip_populated.SetActive(false);
        tooltip_tab.SetActive(false);

        in_empty_state = true;
    }

    public void setMetadata(SingleNoteController notecontroller, bool is_point_two = false)
    {
        //reset tooltip empty state
        in_empty_state = false;

        //get vals and set text
        val_index.text = notecontroller.my_index.ToString();
        // N4 formats with four decimal places and group separators, following the current culture.
        val_startpos.text = notecontroller.val_startpos.ToString("N4");
        // The end beat is start plus length; for example, start 4.5 and length 1.25 give 5.7500.
        val_endpos.text = (notecontroller.val_startpos + notecontroller.val_length).ToString("N4");
        val_length_beat.text = notecontroller.val_length.ToString("N4");
        val_length_time.text = editor_controller.convertBeatToTimestamp(notecontroller.val_length).ToString("N4");

        Vector2 target_pos = notecontroller.rectTransform_parent.anchoredPosition;
        if (is_point_two)
        {
            // The second point's position is relative to the note's parent, so it is added to the
            // parent's position.
            target_pos.x += notecontroller.rectTransform_dottwo.anchoredPosition.x;
            target_pos.y += notecontroller.rectTransform_dottwo.anchoredPosition.y;
        }

        target_pos.x -= 16;
        target_pos.y -= 15;

        // Near the bottom the tooltip moves 113 up and both tabs switch places. For example, a
        // point at y −150 becomes −165 and then −52, while one at −100 stays at −115.
        if (target_pos.y < -130)
        {
            target_pos.y += 113;
            tab_rect.anchoredPosition = new Vector2(10, -69);
            tooltip_populated_tab.anchoredPosition = new Vector2(0, 8);
        }
        else
        {
            tab_rect.anchoredPosition = new Vector2(10, -2);
            tooltip_populated_tab.anchoredPosition = new Vector2(0, -75);
        }

        rectTransform.anchoredPosition = target_pos;

        if(visible)
        {
            tooltip_populated.SetActive(true);
            tooltip_tab.SetActive(false);
        }
        else
        {
            tooltip_populated.SetActive(false);
            tooltip_tab.SetActive(true);
        }

        
    }

    void Update()
    {
    }


}
