using NaughtyBezierCurves;
using UnityEngine;

/// <summary>
/// Adds only an empty Start to BGController.
/// </summary>
public class TestBGScript : BGController
{
    // Start is called before the first frame update
    void Start()
    {
        
    }
}
