/*
 * Sets the cursor when the scene starts: visible in freeplay, hidden otherwise. The texture is set
 * only when custom cursors are not disabled, dimmed in freeplay and full elsewhere. A missing
 * settings object counts as enabled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CustomCursorGameplay : MonoBehaviour
{
    public Texture2D cursorDimmed;
    public Texture2D cursorFull;

    private Vector2 hotSpot = new Vector2(2, 2);

    void Start()
    {
        if (GlobalVariables.localsettings != null && GlobalVariables.localsettings.disable_custom_cursor)
        {
            if (GlobalVariables.scene_destination == "freeplay")
            {
                Cursor.visible = true;
            } else
            {
                Cursor.visible = false;
            }
        }
        else
        {
            var cursorMode = CursorMode.ForceSoftware;
            if(GlobalVariables.scene_destination == "freeplay")
            {
                Cursor.SetCursor(cursorDimmed, hotSpot, cursorMode);
                Cursor.visible = true;
            } else
            {
                // The full texture is set even while hidden, so it is already in place if the
                // cursor is made visible later.
                Cursor.SetCursor(cursorFull, hotSpot, cursorMode);
                Cursor.visible = false;
            }
        }
    }
}
