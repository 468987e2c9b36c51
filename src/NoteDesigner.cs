using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Colours one note in the level editor: its start in the chart's first note colour, its end in
/// the second, the line between them blending the two.
/// </summary>
public class NoteDesigner : MonoBehaviour
{
    public Image start_dot;
    public Image end_dot;
    public Image line;

    public void setColorScheme(float r1, float g1, float b1, float r2, float g2, float b2)
    {
        Color color_start = new Color(r1, g1, b1);
        Color color_end = new Color(r2, g2, b2);
        start_dot.color = color_start;
        end_dot.color = color_end;
        line.color = Color.Lerp(color_start, color_end, 0.5f);
    }
}
