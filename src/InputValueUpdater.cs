/*
 * Shows a slider's value in a label, scaled by multiply, floored and wrapped in prefix and suffix.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputValueUpdater : MonoBehaviour
{
    [SerializeField] Text val_textfield;
    [SerializeField] Slider slider;
    public float multiply = 1;
    [SerializeField] string prefix = "", suffix = "";
    // Start is called before the first frame update
    void Start()
    {
        updateTextValue();
    }
    public void updateTextValue()
    {
        // A value of 0.5 with multiply 3 shows 1.
        val_textfield.text = prefix + Mathf.Floor(slider.value * multiply).ToString() + suffix;
    }
}
