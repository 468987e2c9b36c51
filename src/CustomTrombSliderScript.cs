/*
 * Shows a UI slider's value in a text label: Awake caches the slider and writes the first value,
 * and updateSliderLabel writes it again on demand.
 */
using UnityEngine;
using SimpleFileBrowser;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Steamworks;

public class CustomTrombSliderScript : MonoBehaviour
{

    UnityEngine.UI.Slider my_slider;
    public UnityEngine.UI.Text slider_val;

    private void Awake()
    {
        my_slider = gameObject.transform.GetComponent<UnityEngine.UI.Slider>();
        updateSliderLabel();

    }

    public void updateSliderLabel() {
        slider_val.text = my_slider.value.ToString();
      }
}
