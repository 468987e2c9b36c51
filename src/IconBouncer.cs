using UnityEngine;

/// <summary>
/// Moves the object back and forth forever on one local axis, from its starting position to
/// ending_value, with bounce_duration seconds per leg; the tween starts in Start.
/// </summary>
public class IconBouncer : MonoBehaviour
{
    public enum bounce_axes {
        x,
        y
    };
    public bounce_axes which_axis;
    /// <summary>
    /// This is an absolute local coordinate, not an offset from the start, so the default of -33
    /// sends the object to x or y = -33.
    /// </summary>
    public float ending_value = -33f;
    public float bounce_duration = 1f;

    void Start()
    {
        switch(which_axis) {
            case bounce_axes.x:
                LeanTween.moveLocalX(gameObject,ending_value,bounce_duration).setEaseInOutQuad().setLoopPingPong();
                break;
            case bounce_axes.y:
                LeanTween.moveLocalY(gameObject,ending_value,bounce_duration).setEaseInOutQuad().setLoopPingPong();
                break;
        } 
    }
}
