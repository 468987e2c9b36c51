/*
 * Gives a button a selection highlight: an optional outline that tweens from initial_scale to 1
 * when selected and hides when deselected, and an optional tween of the whole button between its
 * Awake scale and selected_btn_scale.
 */
using UnityEngine;

public class GenericButtonSelector : MonoBehaviour
{
    [Header("Outline to display on hover")]
    public GameObject outline_gameobject;
    /// <summary>
    /// Overwritten in Awake with the button's real scale, so deselecting returns to the scale set
    /// in the scene.
    /// </summary>
    private Vector3 initial_button_scale = new Vector3(1f,1f,1f);
    
    /// <summary>
    /// The outline's starting scale for the grow tween, not the button's; for example (1.2,1.2,1)
    /// makes the outline shrink into place.
    /// </summary>
    public Vector3 initial_scale = new Vector3(1f,1f,1f);

    [Header("Scale full button on select?")]
    public bool scale_button = false;
    public Vector3 selected_btn_scale = new Vector3(1f,1f,1f);

    void Awake()
    {
        initial_button_scale = transform.localScale;
        if(outline_gameobject != null) {
            // The outline is hidden at startup so that only selectButton(true) shows it.
            outline_gameobject.SetActive(false);
        }
    }

    public void selectButton(bool is_selected) {
        // Both outline branches need an assigned outline; with none set, only the button-scale
        // part runs.
        if(is_selected && outline_gameobject != null) {
            outline_gameobject.transform.localScale = initial_scale;
            outline_gameobject.SetActive(true);
            LeanTween.scale(outline_gameobject,new Vector3(1f,1f,1f),0.12f).setEaseOutQuart();
        } else if(!is_selected && outline_gameobject != null) {
            outline_gameobject.SetActive(false);
        }

        if(scale_button & is_selected == true) {
            LeanTween.scale(transform.gameObject,selected_btn_scale,0.12f).setEaseOutQuart();
        } else if(scale_button && !is_selected) {
            LeanTween.scale(transform.gameObject,initial_button_scale,0.12f).setEaseOutQuart();
        }
    }
}
