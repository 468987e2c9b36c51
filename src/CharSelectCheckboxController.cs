/*
 * Drives one hover-and-select option in the character-select scene, with every visual change
 * tweened by LeanTween. The outline's colour comes from two inputs, hover and selection: hover()
 * picks the hover colour only while unselected, and on exit restores the selected or default
 * colour. selectBtn() sets is_selected, shows or hides the checkmark and pops the outline, so
 * hover() reads the state that selectBtn() last wrote. The outline's resting scale is captured
 * once in Awake and reused by every select animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharSelectCheckboxController : MonoBehaviour
{
    public Color default_color = new Color(1f,1f,1f,1f);
    public Color hover_color = new Color(1f,1f,1f,1f);
    public Color selected_color = new Color(1f,1f,1f,1f);
    public CharSelectController_new scene_controller;
    public GameObject hover_outline;
    private Image hover_outline_img;
    /// <summary>
    /// Captured once in Awake so each select animation shrinks back to the true resting size
    /// instead of compounding the 1.5x pop from an earlier select.
    /// </summary>
    private Vector3 default_outline_scale;
    public GameObject checkmark;
    public GameObject text_obj;
    public bool is_selected;

    void Awake() {
        default_outline_scale = hover_outline.transform.localScale;
        hover_outline_img = hover_outline.GetComponent<Image>();
    }

    /// <summary>
    /// Runs on enter with true and on exit with false; the text label grows to 1.15x in 0.12s on
    /// enter and returns to 1x on exit in both branches.
    /// </summary>
    public void hover(bool hovering_over) {
        if(hovering_over) {
            scene_controller.playSfx(3);
            LeanTween.scale(text_obj,new Vector3(1.15f,1.15f,1f),0.12f).setEaseOutQuart();
            // A selected option keeps its selected colour while hovered; only unselected ones
            // switch to the hover colour.
            if(!is_selected) {
                hover_outline_img.color = hover_color;
            }
        } else {
            if(is_selected) {
                LeanTween.scale(text_obj,new Vector3(1f,1f,1f),0.12f).setEaseOutQuart();
                hover_outline_img.color = selected_color;
            } else {
                LeanTween.scale(text_obj,new Vector3(1f,1f,1f),0.12f).setEaseOutQuart();
                hover_outline_img.color = default_color;
            }
        }
    }

    public void selectBtn(bool user_selected) {
        if(user_selected) {
            is_selected = true;
            checkmark.SetActive(true);
            // The checkmark starts oversized and uneven (3, 4, 2) and settles to 1x in 0.2s,
            // giving a stamp-like pop.
            checkmark.transform.localScale = new Vector3(3f,4f,2f);
            LeanTween.scale(checkmark,new Vector3(1f,1f,1f),0.2f).setEaseOutQuart();

            // Example: with a resting outline scale of (1,1,1) it jumps to (1.5,1.5,1.5) and eases
            // back over 0.15s.
            hover_outline.transform.localScale = default_outline_scale * 1.5f;
            LeanTween.scale(hover_outline,default_outline_scale,0.15f).setEaseOutQuart();
            hover_outline_img.color = selected_color;
        } else {
            is_selected = false;
            checkmark.SetActive(false);
            hover_outline_img.color = default_color;
        }
    }
}
