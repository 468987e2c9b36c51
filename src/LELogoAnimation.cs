/*
 * Pops in a logo made of a shadow, a toot part and a maker part: Start hides them at almost zero
 * scale, and doLogoAnim, run after animation_delay when automatic start is set, scales them to
 * full size 0.2 s apart.
 */
using UnityEngine;

public class LELogoAnimation : MonoBehaviour
{
    public bool start_anim_automatically_on_load;
    public float animation_delay;
    [SerializeField] GameObject shadow, toot, maker;

    void Start()
    {
        shadow.SetActive(false);
        toot.SetActive(false);
        maker.SetActive(false);

        // The shadow collapses only vertically, so it grows from a line, while the other two grow
        // from a point.
        shadow.transform.localScale = new Vector3(1f, 0.0001f, 1f);
        toot.transform.localScale = new Vector3(0.0001f, 0.0001f, 1f);
        maker.transform.localScale = new Vector3(0.0001f, 0.0001f, 1f);

        if (start_anim_automatically_on_load)
        {
            Invoke("doLogoAnim", animation_delay);
        }
    }

    public void doLogoAnim()
    {
        shadow.SetActive(true);
        toot.SetActive(true);
        maker.SetActive(true);

        LeanTween.scale(shadow, new Vector3(1f, 1f, 1f), 0.25f).setEaseOutBack();
        LeanTween.scale(toot, new Vector3(1f, 1f, 1f), 0.25f).setDelay(0.2f).setEaseOutBack();
        LeanTween.scale(maker, new Vector3(1f, 1f, 1f), 0.25f).setDelay(0.4f).setEaseOutBack();
    }
}
