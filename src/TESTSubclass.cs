using UnityEngine;
using Rewired;

/// <summary>
/// Only holds a BGController reference; Start and Update are empty.
/// </summary>
public class TESTSubclass : MonoBehaviour
{
    public BGController thescript;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
