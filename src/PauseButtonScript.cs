/*
 * Holds a button index and a reference to PauseCanvasController.
 */
using UnityEngine;

public class PauseButtonScript : MonoBehaviour
{
    public int whichbtn;
    public PauseCanvasController pcc;
}
