/*
 * Shows the sibling Slider's value as a whole-number percentage, so 0.456 becomes 46%.
 */
using UnityEngine;
using Rewired;

using UnityEngine.UI;

public class SliderValueDisplayer : MonoBehaviour
{
    [SerializeField] private Text txt_value;
    private Slider _my_slider;

    private void Awake()
    {
        _my_slider = GetComponent<Slider>();
    }

    public void setTextValue()
    {
        txt_value.text = (Mathf.Round(_my_slider.value * 100f)).ToString() + "%";
    }
}
