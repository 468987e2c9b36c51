/*
 * Lets the user drag either end of a note in the level editor, the start handle or the second
 * point, and commit the result. On pointer down it sets the editor's shared trombone-audio target
 * to the grabbed handle, selects the note and may start preview audio. During a drag, screen
 * coordinates become container coordinates, snapped to the editor grid and optionally to half
 * steps, and the note line and tooltip are redrawn. OnBeginDrag calls storeInitialPositions first,
 * and OnEndDrag only recalculates values, reorders and creates an undo when didPositionChange
 * reports true.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class LEDragHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IPointerEnterHandler, IPointerExitHandler{

    private LevelEditorController editor_controller;
    [SerializeField] private SingleNoteController parent_script;
    [SerializeField] private RectTransform rectTransform_parent;
    [SerializeField] private RectTransform rectTransform_dottwo;
    private Vector2[] positions_before_drag = new Vector2[2];
    private Vector2 pointer_position_starting;
    public bool is_point_two;
    public bool dragging;
    private GameObject parent_gameobject;

    private float screenmult_y;
    private float screenmult_x;

    private void Awake() {       
        // Cached reciprocals turn pixel coordinates into 0..1 fractions of the screen.
        screenmult_y = 1 / (float)Screen.height;
        screenmult_x = 1 / (float)Screen.width;

        editor_controller = FindObjectOfType<LevelEditorController>();
        parent_gameobject = rectTransform_parent.gameObject;
    }

    public void OnPointerDown(PointerEventData eventData) {
        if (editor_controller.current_editor_state == LevelEditorController.editorstates.playing) { return; }

        if (!is_point_two) {
            editor_controller.trombaudio_recttransform_controller = rectTransform_parent;
            editor_controller.trombaudio_additional_tone_offset = 0;
        } else {
            editor_controller.trombaudio_recttransform_controller = rectTransform_dottwo;
            // The second point's rect is placed relative to the parent, as OnDrag shows by
            // subtracting the parent position, so the audio also receives the parent's y, negated.
            editor_controller.trombaudio_additional_tone_offset = -rectTransform_parent.anchoredPosition.y;
        }

        pointer_position_starting = eventData.position;
        // The start point passes false and the second point passes true, so the note knows which
        // handle was grabbed.
        parent_script.selectNote(true, is_point_two);


        if (!editor_controller.play_audio_on_click) { return; }
        editor_controller.activateTromboneAudio(true);
    }

    public void OnPointerUp(PointerEventData eventData) {
        // Releasing hands audio tracking back to the editor's pointer rect, whether or not audio
        // was started.
        editor_controller.trombaudio_recttransform_controller = editor_controller.pointer_rect;

        if (!editor_controller.play_audio_on_click) { return; }
        editor_controller.activateTromboneAudio(false);
    }



    // DRAG FUNCTIONS BELOW

    public void OnBeginDrag(PointerEventData eventData) {
        dragging = true;
        parent_script.storeInitialPositions();
    }

    public void OnPointerEnter(PointerEventData eventData) {
        int point = 0;
        if (is_point_two) {
            point = 1;
        }
        parent_script.hoverHandle(point, true);
    }

    public void OnPointerExit(PointerEventData eventData) {
        int point = 0;
        if (is_point_two) {
            point = 1;
        }
        parent_script.hoverHandle(point, false);
    }

    public void OnEndDrag(PointerEventData eventData) {
        dragging = false;
        // Audio is stopped on every drag end, even when nothing moved.
        editor_controller.activateTromboneAudio(false);
        
        if (parent_script.didPositionChange()) {
            parent_script.calculatePositionValues();
            editor_controller.finishedDraggingNote(is_point_two);

            // The note's own hierarchy order is restored from my_index before slide connections
            // are checked.
            parent_gameobject.transform.SetSiblingIndex(parent_script.my_index);

            editor_controller.checkForSlideConnections(parent_script.my_index);
            parent_script.createUndo();
        }
    }

    public void OnDrag(PointerEventData eventData) {
        Vector2 pos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

        float pos_x = pos.x * screenmult_x * editor_controller.canvas_x_scale;
        // Screen fraction 0.5 maps to 0, and the bottom and top edges map to +225 and -225,
        // clamped to ±178.75. For example, y = 1080 on a 1080-pixel screen gives (1 - 0.5) * -450
        // = -225, which becomes -178.75.
        float pos_y = Mathf.Clamp(((pos.y * screenmult_y) - 0.5f) * -450, -178.75f, 178.75f);

        if (!is_point_two) {

            float new_val_y = 0;
            if (editor_controller.lock_to_semitones) {
                // The pointer is converted into container space by subtracting it from the
                // container's y offset, then snapped to one_half_step before the clamp.
                new_val_y = Mathf.Clamp(editor_controller.snapToIncrementValue((editor_controller.full_level_container_rect.anchoredPosition.y) - pos_y, editor_controller.one_half_step), -178.75f, 178.75f);
            } else {
                new_val_y = Mathf.Clamp((editor_controller.full_level_container_rect.anchoredPosition.y) - pos_y , -178.75f, 178.75f);
            }

            // The start x is snapped to the current_editor_length grid and floored at 0, so a note
            // can't begin before the level start.
            rectTransform_parent.anchoredPosition = new Vector2(Mathf.Max(0, editor_controller.snapToIncrementValue(pos_x - editor_controller.full_level_container_rect.anchoredPosition.x, editor_controller.current_editor_length)),
            new_val_y);
            parent_script.checkPointTwoVals();
            editor_controller.renderNoteLine(new LevelEditorController.LevelEditorNote(), parent_gameobject);
        }
        else if (is_point_two) {

            // The second point is stored relative to the start, so the absolute snapped x minus
            // the parent x gives its offset.
            float new_x = editor_controller.snapToIncrementValue(pos_x - editor_controller.full_level_container_rect.anchoredPosition.x, editor_controller.current_editor_length) - rectTransform_parent.anchoredPosition.x;

            // The Clamp's upper bound is new_x itself, so this only enforces a minimum length of
            // one grid step. For example, parent 100, snapped pointer 110 and step 20 give 10,
            // which becomes 20.
            new_x = Mathf.Clamp(new_x, (float)editor_controller.current_editor_length, new_x);

            float new_y = 0;
            if (editor_controller.lock_to_semitones) {
                new_y = editor_controller.snapToIncrementValue((editor_controller.full_level_container_rect.anchoredPosition.y) - pos_y - rectTransform_parent.anchoredPosition.y, editor_controller.one_half_step);
            } else {
                new_y = (editor_controller.full_level_container_rect.anchoredPosition.y) - pos_y - rectTransform_parent.anchoredPosition.y;
            }

            // The bounds shift by the parent y so the absolute end stays within ±178.75. With a
            // parent y of 100, the relative y is limited to -278.75..78.75.
            new_y = Mathf.Clamp(new_y, -178.75f - rectTransform_parent.anchoredPosition.y, 178.75f - rectTransform_parent.anchoredPosition.y);

            rectTransform_dottwo.anchoredPosition = new Vector2(new_x, new_y);
            editor_controller.renderNoteLine(new LevelEditorController.LevelEditorNote(), parent_gameobject);
        }

        editor_controller.updateTooltip(parent_script, is_point_two);
    }
}
