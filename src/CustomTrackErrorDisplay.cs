/*
 * Shows one custom-track loading error as a card: populateError picks the message and sets the
 * path, showError unfolds the card, and hideError shrinks its height and then destroys it. The
 * rect is cached in Awake for the collapse tween.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomTrackErrorDisplay : MonoBehaviour
{
    /// <summary>
    /// populateError takes an int code, so these values only line up with messages when their order
    /// matches the order of txt_errorcodes.
    /// </summary>
    public enum loading_errors {
        json_deserialization,
        duplicate_tracktag,
        missing_files,
        no_read_permissions_for_folder,
        unspecified
    };

    [SerializeField]
    private GameObject[] txt_errorcodes;
    [SerializeField]
    private Text txt_path;

    private RectTransform _rect;

    void Awake()
    {
        _rect = gameObject.GetComponent<RectTransform>();
    }

    public void showError(float delay = 0f) {
        //Appear animation
        gameObject.SetActive(true);
        // The card starts flat (y scale near 0) and tilted -8 degrees, then unfolds and
        // straightens together with an overshoot; delay holds both tweens, for example so several
        // cards can be staggered.
        transform.localScale = new Vector3(1f,0.00001f,1f);
        transform.localEulerAngles = new Vector3(0f,0f,-8f);
        LeanTween.rotateZ(gameObject,0f,0.19f).setEaseOutBack().setDelay(delay);
        LeanTween.scaleY(gameObject,1f,0.19f).setEaseOutBack().setDelay(delay);
    }

    public void hideError() {
        //Destroy object
        if(transform.localScale.y >= 0.99f) {
            LeanTween.value(_rect.sizeDelta.y,1f,0.09f).setEaseInOutQuad().setOnUpdate((float v)=> {
                _rect.sizeDelta = new Vector2(_rect.sizeDelta.x,v);
            }).setOnComplete(()=> {
                Destroy(gameObject);
            });
        }
    }

    public void populateError(string path,int error_code) {
        // Exactly one message is shown, the one whose index equals error_code; a code outside the
        // array's range hides all of them.
        for(int i=0;i<txt_errorcodes.Length;i++) {
            if(i == error_code) {
                txt_errorcodes[i].SetActive(true);
            } else {
                txt_errorcodes[i].SetActive(false);
            }
        }
        txt_path.text = path;
    }
}
