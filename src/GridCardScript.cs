/*
 * Handles one card in the card grid: it passes mouse enter, exit and press to the shared
 * CardSceneController along with its index, and shows or hides its pentagram, number circle and
 * gold overlay from the save data in GlobalVariables.localsave.
 */
using UnityEngine;
using UnityEngine.UI;

public class GridCardScript : MonoBehaviour
{
    /// <summary>
    /// Used both as the card id sent to the controller and as the index into the save's collection
    /// arrays.
    /// </summary>
    public int myindex;
    public CardSceneController csc;
    public GameObject numcircle;
    public GameObject penta;
    public TextMesh mynum;
    public GameObject goldsprite;
    public SpriteRenderer mysprite;

    private void OnMouseEnter()
    {
        csc.mouseOverGridCard(myindex, true);
    }
    private void OnMouseExit()
    {
        csc.mouseOverGridCard(myindex, false);
    }

    void OnMouseDown()
    {
        csc.clickCard(myindex);
    }

    public void setPenta()
    {
        if (GlobalVariables.localsave.progression_demon_met)
        {
            // Exactly six demon sets shows the pentagram on every card, more than six hides it on
            // all, and fewer shows it only on cards named in demonask[0..2].
            if (GlobalVariables.localsave.progression_demon_sets == 6)
            {
                penta.SetActive(true);
            }
            else if (GlobalVariables.localsave.progression_demon_sets > 6)
            {
                penta.SetActive(false);
            }
            else
            {
                if (GlobalVariables.localsave.demonask[0] == myindex || GlobalVariables.localsave.demonask[1] == myindex || GlobalVariables.localsave.demonask[2] == myindex)
                {
                    penta.SetActive(true);
                }
                else
                {
                    penta.SetActive(false);
                }
            }

        }
        else
        {
            penta.SetActive(false);
        }
    }

    public void setCircle(int num)//sets mail circle
    {
        // A negative num leaves both the circle and its text unchanged.
        if (num == 0)
        {
            numcircle.SetActive(false);
        }
        else if (num > 0)
        {
            numcircle.SetActive(true);
            mynum.text = num.ToString();
        }

        // Gold shows only when both the gold count and the normal count for this card are above
        // zero.
        if (GlobalVariables.localsave.cardcollectionstatus_gold[myindex] > 0 && GlobalVariables.localsave.cardcollectionstatus[myindex] > 0)
        {
            goldsprite.SetActive(true);
        }
        else
        {
            goldsprite.SetActive(false);
        }
    }

}
