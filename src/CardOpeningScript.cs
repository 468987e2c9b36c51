/*
 * Handles one face-down card in the opening screen. Hover enlarges it and shows a glow. A mouse
 * release flips it, but only when it is ready for interaction, not yet flipped, and the
 * controller's screenstate is 4. Flipping reports the index to the controller and animates the
 * turn, swapping the back for the front midway. resetFlippyCard returns it to face-down and makes
 * it non-interactive again.
 */
using UnityEngine;

public class CardOpeningScript : MonoBehaviour
{
    public CardSceneController csc;
    public int myindex;
    public bool ready_for_interaction;
    bool flipped;
    public bool golden = true;
    public SpriteRenderer gold_overlay;
    public SpriteRenderer backing_material;
    GameObject hoverglow;
    public GameObject my_card_front, my_card_back;

    private void Awake()
    {
        // The hover glow is taken from the third child of this object.
        hoverglow = gameObject.transform.GetChild(2).gameObject;
    }

    private void OnMouseEnter()
    {
        if (ready_for_interaction && !flipped)
        {
            LeanTween.scale(gameObject, new Vector3(1.05f, 1.05f, 1.05f), 0.05f).setEaseInOutQuart();
            LeanTween.cancel(hoverglow);
            LeanTween.alpha(hoverglow, 0.25f, 0.1f);
        }
    }

    private void OnMouseExit()
    {
        if (!flipped && ready_for_interaction)
        {
            LeanTween.scale(gameObject, new Vector3(1f, 1f, 1f), 0.05f).setEaseInOutQuart();
            LeanTween.cancel(hoverglow);
            LeanTween.alpha(hoverglow, 0f, 0.1f);
        }

    }

    private void OnMouseUp()
    {
        if (!flipped && csc.screenstate == 4 && ready_for_interaction)
        {
            flipCard();
        }

    }

    /// <summary>
    /// Sets flipped first so hover and click handlers stop at once, then notifies the controller.
    /// The final scale depends on testScreenRatio: a return of 1610 shrinks the card to 0.96, and
    /// every other value grows it to 1.06. A return of 1609 also adds an endless ping-pong pulse
    /// once the flip ends.
    /// </summary>
    public void flipCard()
    {
        flipped = true;

        csc.clickOpeningCard(myindex);

        if (GlobalVariables.testScreenRatio() == 1610)
        {
            LeanTween.scale(gameObject, new Vector3(0.96f, 0.96f, 1f), 0.45f).setEaseOutQuart();
        }
        else
        {
            LeanTween.scale(gameObject, new Vector3(1.06f, 1.06f, 1f), 0.45f).setEaseOutQuart();
        }
        LeanTween.rotateY(gameObject, 0f, 0.4f).setEaseInOutQuad().setOnComplete(delegate () {
            my_card_back.SetActive(false);
        });
        // The front appears at 0.2 s, halfway through the 0.4 s Y rotation, while the back is
        // hidden only when that rotation completes.
        Invoke("showCardFront", 0.2f);

        LeanTween.rotateZ(gameObject, 4f, 0.45f).setEaseInOutQuart();
        LeanTween.rotateX(gameObject, -25f, 0.22f).setEaseInOutQuad();
        LeanTween.rotateX(gameObject, 0f, 0.22f).setEaseInOutQuad().setDelay(0.23f);

        if (GlobalVariables.testScreenRatio() == 1609)
        {
            LeanTween.scale(gameObject, new Vector3(1.075f, 1.075f, 1f), 1.2f).setEaseInOutQuad().setDelay(0.46f).setLoopPingPong();
        }

        LeanTween.cancel(hoverglow);
        LeanTween.alpha(hoverglow, 0f, 0.3f);
    }

    void showCardFront()
    {
        my_card_front.SetActive(true);
    }

    public void resetFlippyCard()
    {
        my_card_back.SetActive(true);
        my_card_front.SetActive(false);
        // After a reset the card ignores hover and clicks until ready_for_interaction is set
        // again.
        ready_for_interaction = false;
        flipped = false;
    }
}
