using UnityEngine;

/// <summary>
/// The post-game toot vessel's grid of gold cards (PostGameGridCard): it plays the scene's sounds
/// and shows the gold card clicked. No scene in src/ loads it.
/// </summary>
public class TootVesselPostGameScript : MonoBehaviour
{
    public AudioSource[] sfx;
    public CardContentSetter shown_card;
    public StringLocalizer cardStringLocalizer;
    public Sprite[] large_card_art = new Sprite[50];
    public Sprite[] large_card_flags = new Sprite[50];

    public void playSfx(int sfx_index)
    {
        sfx[sfx_index].Play();
    }

    public void clickGridCard(int card_index)
    {
        shown_card.gameObject.SetActive(true);
        shown_card.setState("owned");
        shown_card.setCardContent(card_index + 1,
            cardStringLocalizer.getLocalizedText("name_" + (card_index + 1).ToString()),
            cardStringLocalizer.getLocalizedText("description_" + (card_index + 1).ToString()),
            cardStringLocalizer.getLocalizedText("date_" + (card_index + 1).ToString()),
            large_card_art[card_index],
            large_card_flags[card_index]);
        shown_card.useHoloBG();
    }
}
