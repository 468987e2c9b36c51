/*
 * Tints every SpriteRenderer under this object with one colour and slides waveholder along local x
 * in an endless linear loop. Each loop covers 1.255 units in either direction and takes movespeed
 * seconds. setColor retints the cached sprites later and needs Start to have run first.
 */
using UnityEngine;
using Rewired;

public class WaveController : MonoBehaviour
{
    private SpriteRenderer[] wavesprites;
    public Color thiscolor;
    public float movespeed = 1f;
    public bool reversedirection = false;
    public GameObject waveholder;

    // Start is called before the first frame update
    void Start()
    {
        wavesprites = new SpriteRenderer[3];
        // Replaces the three-slot array made just above; the length now matches the renderers
        // found, including any on this object itself.
        wavesprites = GetComponentsInChildren<SpriteRenderer>();
        int accountfordirection;

        foreach(SpriteRenderer set in wavesprites)
        {
            set.color = thiscolor;
        }

        accountfordirection = 1;

        if (reversedirection)
        {
            accountfordirection = -1;
        }

        // setLoopClamp restarts from the start position each cycle, so the motion jumps back
        // rather than reversing.
        LeanTween.moveLocalX(waveholder, 1.255f * accountfordirection, movespeed).setLoopClamp().setEaseLinear();
    }

    public void setColor(Color32 targcolor)
    {
        foreach (SpriteRenderer set in wavesprites)
        {
            set.color = targcolor;
        }
    }
}
