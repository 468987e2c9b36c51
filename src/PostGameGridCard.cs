/*
 * One numbered card in a post-game grid. After a 0.25 s delay it reads the saved gold count for
 * its card_index. A card that is not gold hides its number and border and ignores clicks and
 * selection. A gold card passes clicks to the scene script, and grows and plays a sound when
 * selected.
 */
using UnityEngine;
using Rewired;

using UnityEngine.UI;

public class PostGameGridCard : MonoBehaviour
{
    public int card_index;

    [SerializeField] private Text my_number;
    [SerializeField] private GameObject gold_border;

    private bool is_gold_card = false;

    [SerializeField] private TootVesselPostGameScript scene_script;

    // Start is called before the first frame update
    void Start()
    {
        // Shown one-based, so card_index 0 reads 1.
        my_number.text = (card_index + 1).ToString();
        Invoke("setCardStatus", 0.25f);
    }

    private void setCardStatus()
    {
        // card_index must be a valid index into cardcollectionstatus_gold, and any count above
        // zero makes the card gold.
        if (GlobalVariables.localsave.cardcollectionstatus_gold[card_index] > 0)
        {
            is_gold_card = true;
        }

        if (!is_gold_card)
        {
            my_number.gameObject.SetActive(false);
            gold_border.SetActive(false);
        }
    }

    public void onClickGridCard()
    {
        if (is_gold_card)
        {
            scene_script.clickGridCard(card_index);
        }
    }

    public void OnSelect(bool selected)
    {
        if(selected && is_gold_card)
        {
            LeanTween.scale(gameObject, new Vector3(1.15f, 1.15f, 1f), 0.12f).setEaseOutQuart();
            scene_script.playSfx(7);
        }
        else if(!selected && is_gold_card)
        {
            LeanTween.scale(gameObject, new Vector3(1f, 1f, 1f), 0.12f).setEaseOutQuart();
        }
    }
}
