/*
 * Holds one editor note's visual handles and their beat values, converting between the two through
 * the level editor controller. The note's start is the parent rect's x, its length is the second
 * point's x relative to the parent, and the second point's y is stored as the change value. Around
 * a drag, storeInitialPositions records the pre-drag positions, didPositionChange compares against
 * them, and createUndo turns them into an undo entry. Selection switches marker and line visuals
 * and informs the controller.
 */
using UnityEngine;

public class SingleNoteController : MonoBehaviour
{
    private LevelEditorController editor_controller;

    public bool is_selected;

    public int my_index;

    [Header("Values")]
    public float val_startpos;
    public float val_length;
    /// <summary>
    /// Vertical offset of the second point from the note's start, read directly in canvas units.
    /// </summary>
    public float val_change;

    [Header("---- References ----")]
    [SerializeField] private GameObject[] selected_states;
    [SerializeField] private RectTransform[] dot_rects;
    [SerializeField] private LineRenderer line_color;
    [SerializeField] private LEDragHandler[] drag_handlers;

    public RectTransform rectTransform_parent;
    public RectTransform rectTransform_dottwo;
    public NoteDesigner note_designer;

    /// <summary>
    /// Positions captured by storeInitialPositions and read by didPositionChange and createUndo, so
    /// that call must come first for either result to mean anything.
    /// </summary>
    public Vector2 predrag_pos_parent;
    public Vector2 predrag_pos_dottwo;

    private void Awake()
    {
        editor_controller = FindObjectOfType<LevelEditorController>();
    }

    public void checkForPositionUpdate()
    {
        //triggered by editor_controller
        //directly updates position values for each dragging handle per frame

        if(drag_handlers[0].dragging)
        {
            // Handler 0 is checked first, so if both report dragging, only handler 0 is updated;
            // the call is made with a null event.
            drag_handlers[0].OnDrag(null);
        }
        else if(drag_handlers[1].dragging)
        {
            drag_handlers[1].OnDrag(null);
        }
    }

    public void setToTapNote(bool tap_note)
    {
        // Hides the child objects at indices 1–3, so the order of the children matters.
        transform.GetChild(1).gameObject.SetActive(false);
        transform.GetChild(2).gameObject.SetActive(false);
        transform.GetChild(3).gameObject.SetActive(false);
    }

    public void setDotSize(int dot_num = 1, bool smaller = false)
    {
        // Point one uses dot_rects 0 and 1 and point two uses 2 and 3. The smaller sizes match (12
        // and 7), but the normal sizes differ (24/16 versus 17/10). Any other dot_num changes
        // nothing.
        if (dot_num == 1)
        {
            if (smaller)
            {
                dot_rects[0].sizeDelta = new Vector2(12, 12);
                dot_rects[1].sizeDelta = new Vector2(7, 7);
            }
            else if (!smaller)
            {
                dot_rects[0].sizeDelta = new Vector2(24, 24);
                dot_rects[1].sizeDelta = new Vector2(16, 16);
            }
        }
        else if(dot_num == 2)
        {
            if(smaller)
            {
                dot_rects[2].sizeDelta = new Vector2(12, 12);
                dot_rects[3].sizeDelta = new Vector2(7, 7);
            }
            else if(!smaller)
            {
                dot_rects[2].sizeDelta = new Vector2(17, 17);
                dot_rects[3].sizeDelta = new Vector2(10, 10);
            }
        }
    }

    public void checkPointTwoVals()
    {
        // The bounds are shifted by the parent's y, so the point's absolute height stays within
        // ±178.75. For example, with parent y 100 the allowed range is −278.75 to 78.75, and a y
        // of 120 becomes 78.75.
        float height = Mathf.Clamp(rectTransform_dottwo.anchoredPosition.y, -178.75f - rectTransform_parent.anchoredPosition.y, 178.75f - rectTransform_parent.anchoredPosition.y);
        rectTransform_dottwo.anchoredPosition = new Vector2(rectTransform_dottwo.anchoredPosition.x, height);
    }

    public bool didPositionChange()
    {
        // A move of either the start or the second point counts as a change.
        if(predrag_pos_parent == rectTransform_parent.anchoredPosition && predrag_pos_dottwo == rectTransform_dottwo.anchoredPosition)
        {
            return false;
        }
        return true;
    }

    public void storeInitialPositions()
    {
        predrag_pos_parent = rectTransform_parent.anchoredPosition;
        predrag_pos_dottwo = rectTransform_dottwo.anchoredPosition;
    }

    public void createUndo()
    {
        //convert pos values to beats
        float start_beat = 0;
        float distance_beat = 0;

        // The second point's x is relative to the parent, so converting it gives the length in
        // beats rather than an absolute beat; the y values go into the undo unconverted.
        start_beat = editor_controller.convertXPosToBeat(predrag_pos_parent.x);
        distance_beat = editor_controller.convertXPosToBeat(predrag_pos_dottwo.x);

        //create undo object
        editor_controller.createNoteDragUndo(start_beat, distance_beat, predrag_pos_parent.y, predrag_pos_dottwo.y, my_index);
    }

    public void selectNote(bool selecting, bool is_point_two = false)
    {
        if (selecting && !is_selected)
        {
            // The previously selected note is cleared before this one is flagged. Reselecting an
            // already-selected note does nothing, and deselecting does not notify the controller.
            editor_controller.deselectCurrentlySelectedNote();
            is_selected = true;
            showSelectedState(true);
            editor_controller.checkForSlideConnections(my_index);
            editor_controller.selectedNote(my_index, true, is_point_two);
        }
        else if (!selecting)
        {
            is_selected = false;
            showSelectedState(false);
        }
    }

    public void calculatePositionValues()
    {
        // Inverse of refreshPosition: x positions become beats, while y is read directly.
        val_startpos = editor_controller.convertXPosToBeat(rectTransform_parent.anchoredPosition3D.x);
        val_length = editor_controller.convertXPosToBeat(rectTransform_dottwo.anchoredPosition3D.x);
        val_change = rectTransform_dottwo.anchoredPosition.y;
    }

    public void refreshPosition()
    {
        // Rebuilds x from the stored beats, keeps the current y and sets z to 0, so only the
        // horizontal placement follows the beat values.
        rectTransform_parent.anchoredPosition3D = new Vector3(editor_controller.convertBeatToXpos(val_startpos), rectTransform_parent.anchoredPosition.y, 0);
        rectTransform_dottwo.anchoredPosition3D = new Vector3(editor_controller.convertBeatToXpos(val_length), rectTransform_dottwo.anchoredPosition.y, 0);
    }

    public void hoverHandle(int dot_index, bool hovering)
    {
    }

    private void showSelectedState(bool selecting)
    {
        if(selecting)
        {
            // Selection dims the line to 0.75 alpha and pops each marker from 1.5× down to normal
            // size over 0.15 s; deselection restores full alpha and hides the markers.
            setLineAlpha(line_color, 0.75f);

            for (int i = 0; i < selected_states.Length; i++)
            {
                selected_states[i].SetActive(true);
                selected_states[i].transform.localScale = new Vector3(1.5f, 1.5f, 1f);
                LeanTween.scale(selected_states[i], new Vector3(1, 1, 1), 0.15f).setEaseOutQuart();
            }
        }

        if(!selecting)
        {
            setLineAlpha(line_color, 1);

            for (int i = 0; i < selected_states.Length; i++)
            {
                selected_states[i].SetActive(false);
            }
        }
    }
    
    private void setLineAlpha(LineRenderer line, float a)
    {
        // Builds a two-key gradient from the line's current start and end colors with a uniform
        // alpha. Assigning it replaces the whole gradient, so any middle color keys are dropped.
        Gradient gradient = new Gradient();
        GradientColorKey[] gck;
        GradientAlphaKey[] gak;

        gck = new GradientColorKey[2];
        gck[0].time = 0;
        gck[1].time = 1;

        gak = new GradientAlphaKey[2];
        gak[0].time = 0;
        gak[1].time = 1;

        gak[0].alpha = a;
        gak[1].alpha = a;

        gck[0].color = line.startColor;
        gck[1].color = line.endColor;

        gradient.SetKeys(gck, gak);
        line.colorGradient = gradient;
    }
}
