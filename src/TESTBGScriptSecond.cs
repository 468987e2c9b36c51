using UnityEngine;
using Rewired;

/// <summary>
/// Only holds a BGController reference; Start does nothing.
/// </summary>
public class TESTBGScriptSecond : MonoBehaviour
{
    public BGController thebgcontroller;

    // Start is called before the first frame update
    void Start()
    {
    }
}
