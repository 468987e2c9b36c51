using UnityEngine;

/// <summary>
/// The toot vessel's baboon: faces play on the animator's first layer, the mouth on its second; a
/// talk moves the mouth for the given seconds, then closes it.
/// </summary>
public class NewBaboonController : MonoBehaviour
{
    Animator panim;
    float talk_timer;

    void Start()
    {
        panim = gameObject.GetComponent<Animator>();
    }

    public void makeBaboonFace(string fname)
    {
        panim.Play(fname, 0);
    }

    public void mouthopen()
    {
        talk_timer = 0f;
        panim.Play("BabMouthOpen", 1);
    }

    public void talk(float seconds)
    {
        talk_timer = seconds;
        panim.Play("BabMouthTalk", 1);
    }

    void Update()
    {
        if (talk_timer > 0f)
        {
            talk_timer -= Time.deltaTime;
            if (talk_timer <= 0f)
            {
                talk_timer = 0f;
                panim.Play("BabMouthClosed", 1);
            }
        }
    }
}
