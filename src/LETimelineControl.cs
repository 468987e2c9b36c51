/*
 * Turns pointer presses and drags on the editor's timeline bar into a playhead position, and
 * reports it to the level editor controller as a 0–1 fraction of the bar's 450-unit length. Press,
 * drag and release share one conversion from screen x to bar position, then move the playhead and
 * its fill together before notifying the controller. The controller can also push a position back
 * through setPlayheadPos and place two note selection markers on the same scale. Input is ignored
 * while the jukebox runs its load animation, and the playhead is not moved while the editor is in
 * its playing state.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class LETimelineControl : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IPointerEnterHandler, IPointerExitHandler
{
    private LevelEditorController editor_controller;

    [SerializeField] private RectTransform rectTransform_parent;
    [SerializeField] private RectTransform rectTransform_playhead;
    [SerializeField] private RectTransform rectTransform_selectionmarker_one;
    [SerializeField] private RectTransform rectTransform_selectionmarker_two;
    [SerializeField] private RectTransform rectTransform_timelinefill;
    [SerializeField] private GameObject rectTransform_timelinepattern;

    /// <summary>
    /// Bar length in canvas units; positions are clamped to 0..timeline_length and divided by it to
    /// get fractions.
    /// </summary>
    private float timeline_length = 450;
    /// <summary>
    /// Canvas x where the bar starts; it is subtracted from the pointer's canvas x in
    /// getCursorPosInTimeline.
    /// </summary>
    private float timeline_xpos = 175;
    /// <summary>
    /// Awake replaces this with 1/timeline_length, so fractions are computed against 450.
    /// </summary>
    private float timeline_multiplier = 1/200f;

    private Vector2 pointer_position_starting;
    private float screenmult_x;

    private void Awake()
    {
        // Reciprocal of the screen width, computed once here, which turns a pixel x into a 0–1
        // share of the screen width.
        screenmult_x = 1 / (float)Screen.width;
        timeline_multiplier = 1 / timeline_length;
        editor_controller = FindObjectOfType<LevelEditorController>();
        rectTransform_selectionmarker_one.gameObject.SetActive(false);
        rectTransform_selectionmarker_two.gameObject.SetActive(false);
    }


    void Start()
    {
        // Ultrawide layouts place the bar further right, and every later pointer conversion uses
        // this start offset.
        if (GlobalVariables.ultrawidescreen)
        {
            timeline_xpos = 310;
        }

        RectTransform passthrough = rectTransform_timelinepattern.GetComponent<RectTransform>();
        // Loops the pattern's local move to y 5 over 0.4 s and to x 32 over 2 s; setLoopClamp
        // restarts each move from its start, so the pattern slides repeatedly.
        LeanTween.moveLocalY(rectTransform_timelinepattern, 5, 0.4f).setLoopClamp();
        LeanTween.moveLocalX(rectTransform_timelinepattern, 32, 2f).setLoopClamp();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // The load-animation check comes first, so a press during loading makes no sound and no
        // hover change.
        if (editor_controller.jukebox_script.doing_load_animation)
        {
            return;
        }

        editor_controller.hoverTimeline(true);
        editor_controller.playSFX(8, 0.25f, 1f);

        // In playing state the press still gives hover feedback and sound, but the playhead is not
        // moved.
        if (editor_controller.current_editor_state == LevelEditorController.editorstates.playing)
        {
            return;
        }

        //set positions and stuff
        pointer_position_starting = eventData.position;
        float xpos = getCursorPosInTimeline(eventData);
        rectTransform_playhead.anchoredPosition = new Vector2(xpos, 0);
        // The fill sits one full length left of the playhead x: at xpos 0 it is at -450, at 450 it
        // is at 0, so it advances with the playhead.
        rectTransform_timelinefill.anchoredPosition = new Vector2(xpos - timeline_length, 0);
        // Both calls get the same fraction; for example, xpos 225 gives 225 × (1/450) = 0.5.
        editor_controller.jumpToPlayheadPos(xpos * timeline_multiplier);
        editor_controller.onDragPlayhead(getCursorPosInTimeline(eventData) * timeline_multiplier);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (editor_controller.jukebox_script.doing_load_animation)
        {
            return;
        }

        editor_controller.hoverTimeline(false);
        editor_controller.playSFX(8, 0.25f, 1.25f);

        if (editor_controller.current_editor_state == LevelEditorController.editorstates.playing)
        {
            return;
        }

        // Release reports the final fraction so the controller can end the drag; unlike press and
        // drag, it moves no visuals.
        editor_controller.finishedPlayheadDrag(getCursorPosInTimeline(eventData) * timeline_multiplier);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        
    }

    public void OnEndDrag(PointerEventData eventData)
    {
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Unlike press and release, a drag makes no sound and gives no hover feedback; it only
        // repeats the move-and-notify steps of OnPointerDown.
        if (editor_controller.current_editor_state == LevelEditorController.editorstates.playing)
        {
            return;
        }

        if (editor_controller.jukebox_script.doing_load_animation)
        {
            return;
        }

        float xpos = getCursorPosInTimeline(eventData);
        
        //set playhead xpos
        rectTransform_playhead.anchoredPosition = new Vector2(xpos, 0);

        //set fill position
        rectTransform_timelinefill.anchoredPosition = new Vector3(xpos - timeline_length, 0);
        editor_controller.jumpToPlayheadPos(xpos * timeline_multiplier);
        editor_controller.onDragPlayhead(getCursorPosInTimeline(eventData) * timeline_multiplier);
    }

    public void setPlayheadPos(float percentage_position)
    {
        // Clamping keeps the playhead and fill on the bar for out-of-range input; for example, 1.3
        // becomes 1, which puts the playhead at 450 and the fill at 0.
        percentage_position = Mathf.Clamp(percentage_position, 0, 1);
        rectTransform_playhead.anchoredPosition = new Vector2(percentage_position * timeline_length, 0);
        rectTransform_timelinefill.anchoredPosition = new Vector2((percentage_position * timeline_length) - timeline_length, 0);
    }

    //for notes - selection markers
    public void setSelectionMarkerPositions(float percentage_position_1, bool display_1, float percentage_position_2, bool display_2)
    {
        // Each marker is moved even while hidden, and positions are not clamped, so a fraction
        // above 1 puts a marker past the bar's end.
        rectTransform_selectionmarker_one.gameObject.SetActive(display_1);
        rectTransform_selectionmarker_one.anchoredPosition = new Vector2(percentage_position_1 * timeline_length, 0);

        rectTransform_selectionmarker_two.gameObject.SetActive(display_2);
        rectTransform_selectionmarker_two.anchoredPosition = new Vector2(percentage_position_2 * timeline_length, 0);
    }

    public void hideSelectionMarkers()
    {
        rectTransform_selectionmarker_one.gameObject.SetActive(false);
        rectTransform_selectionmarker_two.gameObject.SetActive(false);
    }

    private float getCursorPosInTimeline(PointerEventData eventData)
    {
        // Pointer x divided by screen width gives a 0–1 share, which canvas_x_scale scales into
        // canvas units before the bar's start is subtracted. For example, share 0.5 with scale 800
        // gives 400 − 175 = 225. Anything left of the bar clamps to 0, and anything right of it
        // clamps to 450.
        return Mathf.Clamp((eventData.position.x * screenmult_x * editor_controller.canvas_x_scale) - timeline_xpos, 0, timeline_length);
    }
}
