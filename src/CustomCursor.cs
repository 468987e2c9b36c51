/*
 * Applies the custom software cursor at startup unless the local settings turn it off, and lets
 * callers switch between it and the default cursor. The cursor stays visible in every case.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CustomCursor : MonoBehaviour
{
    public Texture2D cursorTexture;
    /// <summary>
    /// Pixel offset of the click point from the texture's top-left corner.
    /// </summary>
    private Vector2 hotSpot = new Vector2(2, 2);

    void Start()
    {
        if(GlobalVariables.localsettings != null && GlobalVariables.localsettings.disable_custom_cursor)
        {
            Cursor.visible = true;
        } else
        {
            Cursor.SetCursor(cursorTexture, hotSpot, CursorMode.ForceSoftware);
            Cursor.visible = true;
        }
        
    }

    public void forceCursorOnOrOff(bool on)
    {
        if (on)
        {
            Cursor.SetCursor(cursorTexture, hotSpot, CursorMode.ForceSoftware);
            Cursor.visible = true;
        }
        else
        {
            Cursor.SetCursor(null, hotSpot, CursorMode.ForceSoftware);
            Cursor.visible = true;
        }
    }
}
