/*
 * Drags editor objects that move only along x: lyrics, background events, improv zones, selection
 * markers and endpoints. Pointer down records the start position, plays a squash, and for all
 * types except selection markers selects the object. Pointer up counts as a click when horizontal
 * travel is under click_threshold. A drag snaps x to the editor grid, and the drag end notifies
 * the editor and records an undo if x changed. An improv zone has two instances: the first moves
 * the whole zone and counter-moves its child length handle so the zone's end stays put, while the
 * second, flagged is_second_improvzone_element, resizes it and reports the first handle's index.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class LEHorizontalDragHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IPointerEnterHandler, IPointerExitHandler{
   
    public enum draggableType {
        lyric,
        background_event,
        improv_zone,
        selection_marker,
        endpoint
    }
    
    private LevelEditorController editor_controller;
    [SerializeField] private RectTransform rectTransform_parent;
    private Vector2 pointer_position_starting;
    /// <summary>
    /// The threshold is measured in screen pixels along x only, so vertical travel never prevents a
    /// click.
    /// </summary>
    private float click_threshold = 10;
    private GameObject parent_gameobject;

    public draggableType object_type;
    public int index;

    private float screenmult_x;
    /// <summary>
    /// x at pointer down. It is used by the improv clamp and offset during a drag and compared at
    /// drag end to decide on an undo.
    /// </summary>
    private float initial_drag_position;
    private float starting_pos_recttwo;

    [Header("--- Improvzone Specific")]
    [SerializeField] private bool is_second_improvzone_element;
    [SerializeField] private RectTransform rectTransform_fullObj;
    private RectTransform rectTransform_second_handle;
    /// <summary>
    /// This is only assigned on a second improv element, which borrows this script's index.
    /// </summary>
    [SerializeField] private LEHorizontalDragHandler first_handle_script;

    private void Awake() {
        screenmult_x = 1 / (float)Screen.width;

        editor_controller = FindObjectOfType<LevelEditorController>();
        parent_gameobject = rectTransform_parent.gameObject;

        if (object_type == draggableType.improv_zone && !is_second_improvzone_element) {
            // Child 1 of the zone is the length handle; its x is the zone's length relative to the
            // zone start.
            rectTransform_second_handle = rectTransform_parent.GetChild(1).GetComponent<RectTransform>();
        }
    }

    public void OnPointerDown(PointerEventData eventData) {
        initial_drag_position = rectTransform_parent.anchoredPosition.x;

        if (object_type == draggableType.improv_zone && !is_second_improvzone_element) {
            starting_pos_recttwo = rectTransform_second_handle.anchoredPosition.x;
        }

        LeanTween.cancel(parent_gameobject);

        // Mathf.Sign returns 1 for zero, so a zero-width scale also rests at 1.
        float original_scale = Mathf.Sign(parent_gameobject.transform.localScale.x);
        if (object_type != draggableType.improv_zone) {

            // Width is stretched from the resting scale, 1 or -1 for a mirrored selection marker,
            // and eased back; improv zones squash vertically instead.
            parent_gameobject.transform.localScale = new Vector3(original_scale * 1.75f, 1f, 1);
            LeanTween.scaleX(parent_gameobject, original_scale, 0.1f).setEaseOutQuart();
        } else if (object_type == draggableType.improv_zone) {
            parent_gameobject.transform.localScale = new Vector3(1, 0.75f, 1f);
            LeanTween.scaleY(parent_gameobject, 1, 0.1f).setEaseOutQuart();
        }

        if (object_type == draggableType.selection_marker) {
            editor_controller.playSFX(8, 0.25f, 1.5f);
        }

        pointer_position_starting = eventData.position;

        // Selection markers only play their sound; they neither deselect secondaries nor become
        // selected.
        if (object_type == draggableType.selection_marker) { return; }
        editor_controller.deselectAllSecondaries();
        editor_controller.selectDraggableObject(object_type, getMyIndex());
    }

    public void OnPointerUp(PointerEventData eventData) {
        if (object_type == draggableType.selection_marker) { return; }
        // Any horizontal movement under 10 px counts as a click, even after a drag.
        if (Mathf.Abs(pointer_position_starting.x - eventData.position.x) < click_threshold) {
            editor_controller.clickedDraggableObject(object_type, getMyIndex());
        }
    }



    // DRAG FUNCTIONS BELOW

    public void OnBeginDrag(PointerEventData eventData) {

    }

    public void OnPointerEnter(PointerEventData eventData) {
        
    }

    public void OnPointerExit(PointerEventData eventData) {
        
    }

    public void OnEndDrag(PointerEventData eventData) {
        editor_controller.finishedDraggingObject(object_type, getMyIndex());
        if (object_type == draggableType.selection_marker) { return; }

        // Moving the zone or any other object records a position undo. Moving the second improv
        // handle records a length undo instead, with its own starting x as the old length.
        if (initial_drag_position != rectTransform_parent.anchoredPosition.x && !is_second_improvzone_element) {
            editor_controller.createSecondaryDragUndo(object_type, getMyIndex(), initial_drag_position);
        } else if (initial_drag_position != rectTransform_parent.anchoredPosition.x && is_second_improvzone_element) {
            editor_controller.createImprovLengthChangeUndo(getMyIndex(), initial_drag_position);
        }
    }

    private int getMyIndex() {
        int final_index = index;
        if (is_second_improvzone_element) {
            final_index = first_handle_script.index;
        }
        return final_index;
    }

    public void OnDrag(PointerEventData eventData) {
        float pos_x = eventData.position.x * screenmult_x * editor_controller.canvas_x_scale;

        if (!is_second_improvzone_element) {

            if (object_type == draggableType.improv_zone && !is_second_improvzone_element) {
                float new_x = editor_controller.snapToIncrementValue(pos_x - editor_controller.full_level_container_rect.anchoredPosition.x,
                    editor_controller.current_editor_length);
                // The zone start is capped so at least one grid step remains before the fixed end.
                // For example, start 100, length handle 60 and step 10 give a maximum start of
                // 150, keeping the end at 160.
                new_x = Mathf.Clamp(new_x, 0, initial_drag_position + starting_pos_recttwo - editor_controller.current_editor_length);
                rectTransform_parent.anchoredPosition = new Vector3(new_x, rectTransform_parent.anchoredPosition3D.y, 0);
            } else {
                rectTransform_parent.anchoredPosition = new Vector3(Mathf.Max(0, editor_controller.snapToIncrementValue(pos_x - editor_controller.full_level_container_rect.anchoredPosition.x,
                    editor_controller.current_editor_length)), rectTransform_parent.anchoredPosition3D.y, 0);
            }
            
            if (object_type == draggableType.improv_zone && rectTransform_second_handle != null) {
                // recttransform one moved TOTAL THIS DRAG. --> aka secondary rectransform position
                float object_change = rectTransform_parent.anchoredPosition.x - initial_drag_position;
                // Subtracting the start's movement keeps the zone's absolute end fixed. For
                // example, a start moved from 100 to 130 shrinks the length from 60 to 30, limited
                // to one grid step at least and 999 at most.
                float new_y = Mathf.Clamp(starting_pos_recttwo - object_change,
                    editor_controller.current_editor_length, 999);
                rectTransform_second_handle.anchoredPosition = new Vector2(new_y, 0);
            }
        } else if (is_second_improvzone_element) {
            // The pointer is converted to an offset from the zone start, snapped, and floored at
            // one grid step, which is the minimum improv length.
            rectTransform_parent.anchoredPosition = new Vector3(Mathf.Max(editor_controller.current_editor_length, editor_controller.snapToIncrementValue(pos_x - editor_controller.full_level_container_rect.anchoredPosition.x - rectTransform_fullObj.anchoredPosition3D.x,
                    editor_controller.current_editor_length)), rectTransform_parent.anchoredPosition3D.y, 0);
        }
    }
}
