using UnityEngine;
using UnityEngine.UI;

public class GenericBtnScript : MonoBehaviour
{
    //this is for synthing btns, allows for generic code

    public int whichbtn;
    public CardSceneController csc;

    /// <summary>
    /// Runs on release even if the pointer left the collider.
    /// </summary>
    private void OnMouseUp()
    {
        csc.clickGenericBtn(whichbtn);
    }
}
