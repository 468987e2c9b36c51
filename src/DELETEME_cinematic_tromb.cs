/*
 * Spins an object around Z by spinspeed degrees per frame, and after 10 s cuts the speed by 1.24%
 * each frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DELETEME_cinematic_tromb : MonoBehaviour
{

    public GameObject tromb;
    private float spinspeed = 1.25f;
    private float stopcounter;

    void Start()
    {
        
    }

    void Update()
    {
        tromb.transform.Rotate(new Vector3(0f, 0f, spinspeed));
        stopcounter = stopcounter + Time.deltaTime;
        if (stopcounter > 10f) {
            // The decay is per frame, so it depends on frame rate: 100 frames past 10 s leave
            // about 1.25 × 0.287 ≈ 0.36 degrees per frame.
            spinspeed = spinspeed * 0.9876f;
        }
    }
}
