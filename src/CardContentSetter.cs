/*
 * Fills in and shows one collectible card: setCardContent writes the sprites and texts, which
 * include copies of the number and title for the front. setState switches between blank, owned and
 * previously owned looks by toggling the card's child objects and tinting. Start caches the border
 * renderer, which setState relies on.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Localization.Settings;

public class CardContentSetter : MonoBehaviour
{
    [SerializeField] GameObject[] card_objects;
    [SerializeField] SpriteRenderer hero_img;
    [SerializeField] CanvasGroup my_canvasgroup;
    [SerializeField] SpriteRenderer flag_img;
    [SerializeField] Text text_title, text_title_front, text_desc, text_num, text_num_front, text_years;

    SpriteRenderer cardborder_spriterenderer;

    void Start()
    {
        // The border renderer is cached from card_objects[3], so setState must not run before
        // Start.
        cardborder_spriterenderer = card_objects[3].transform.GetComponent<SpriteRenderer>();


        // Tightens the description line spacing for both Chinese locale codes.
        if (LocalizationSettings.SelectedLocale.Identifier.Code == "zh-Hans" || LocalizationSettings.SelectedLocale.Identifier.Code == "zh-Hant")
        {
            text_desc.lineSpacing = 1f;
        }
    }

    public void setCardContent(int num, string card_title, string card_desc, string card_years, Sprite herosprite, Sprite flagsprite)
    {
        hero_img.sprite = herosprite;
        flag_img.sprite = flagsprite;
        text_num.text = num.ToString();
        text_num_front.text = num.ToString();
        text_title.text = card_title;
        text_title_front.text = card_title;
        text_desc.text = card_desc;
        text_years.text = card_years;
    }

    /// <summary>
    /// card_objects[0] and card_objects[1] are alternative backgrounds, blank or holo, and exactly
    /// one is left active.
    /// </summary>
    public void useBlankBG()
    {
        card_objects[0].SetActive(true);
        card_objects[1].SetActive(false);
    }

    public void useHoloBG()
    {
        card_objects[0].SetActive(false);
        card_objects[1].SetActive(true);
    }

    /// <summary>
    /// Accepts "blank", "owned" and "prev_owned"; any other string changes nothing. The blank and
    /// owned states reset the tints to white, undoing the 0.25 grey that prev_owned applies.
    /// </summary>
    public void setState(string cardstate)
    {
        if (cardstate == "blank")
        {
            my_canvasgroup.alpha = 0f;
            card_objects[0].SetActive(true);
            card_objects[1].SetActive(false);
            card_objects[2].SetActive(false);
            card_objects[3].SetActive(false);
            card_objects[4].SetActive(false);
            card_objects[5].SetActive(false);

            hero_img.color = new Color(1f, 1f, 1f, 1f);
            cardborder_spriterenderer.color = new Color(1f, 1f, 1f, 1f);
            flag_img.color = new Color(1f, 1f, 1f, 1f);
        }
        else if (cardstate == "owned")
        {
            my_canvasgroup.alpha = 1f;
            card_objects[0].SetActive(false);
            card_objects[1].SetActive(true);
            card_objects[2].SetActive(true);
            card_objects[3].SetActive(true);
            card_objects[4].SetActive(true);
            card_objects[5].SetActive(true);

            hero_img.color = new Color(1f, 1f, 1f, 1f);
            cardborder_spriterenderer.color = new Color(1f, 1f, 1f, 1f);
            flag_img.color = new Color(1f, 1f, 1f, 1f);
        }
        else if (cardstate == "prev_owned")
        {
            // Prev_owned leaves both backgrounds off and draws the content at a 0.02 group alpha
            // with 0.25 tints, so the card is barely visible.
            my_canvasgroup.alpha = 0.02f;
            card_objects[0].SetActive(false);
            card_objects[1].SetActive(false);
            card_objects[2].SetActive(true);
            card_objects[3].SetActive(true);
            card_objects[4].SetActive(true);
            card_objects[5].SetActive(true);

            hero_img.color = new Color(0.25f, 0.25f, 0.25f, 0.25f);
            cardborder_spriterenderer.enabled = true;
            cardborder_spriterenderer.color = new Color(0.25f, 0.25f, 0.25f, 0.25f);
            flag_img.color = new Color(0.25f, 0.25f, 0.25f, 0.25f);
        }




    }
}
