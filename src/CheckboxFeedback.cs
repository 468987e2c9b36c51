/*
 * Plays a short squash-and-settle on a checkbox, plus an optional sound and an optional label
 * squash, but only while the required parent object is itself active.
 */
using UnityEngine;

public class CheckboxFeedback : MonoBehaviour
{
    [SerializeField]
    private GameObject required_active_parent_obj;
    [SerializeField]
    private GameObject checkbox_obj;
    [SerializeField]
    private GameObject checkbox_txt;
    [SerializeField]
    private AudioSource input_audiosource;

    public void animateCheckBox() {
        // Uses activeSelf, the parent's own flag, so a parent that is switched on but sits under
        // an inactive ancestor still passes.
        if(required_active_parent_obj.activeSelf) {
            if(input_audiosource != null) { input_audiosource.Play(); }
            // The box starts stretched to (1.5, 2) and settles to 1x in 0.13s; the label, when
            // set, stretches only vertically and settles faster, in 0.1s.
            checkbox_obj.transform.localScale = new Vector3(1.5f,2f,1f);
            LeanTween.scale(checkbox_obj,new Vector3(1f,1f,1f),0.13f).setEaseOutQuart();
            if(checkbox_txt != null) {
                checkbox_txt.transform.localScale = new Vector3(1f,2f,1f);
                LeanTween.scale(checkbox_txt,new Vector3(1f,1f,1f),0.1f).setEaseOutQuart();
            }
        }
    }
}
