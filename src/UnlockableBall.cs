/*
 * Spins two ball sprites every frame at different speeds and switches a particle emitter on or
 * off. Start caches children 0 and 1 as the sprites and child 2's ParticleSystem, sets resting
 * scales and stops emission. shrinkBall tweens both sprites to zero and stops emission.
 * unShrinkBall snaps the sprites back to their resting scales and emits 120 particles per second.
 */
using UnityEngine;
using Rewired;

public class UnlockableBall : MonoBehaviour
{
    private GameObject ballsprite;
    private GameObject ballsprite2;
    private ParticleSystem ps;
    // Start is called before the first frame update
    void Start()
    {
        ballsprite = transform.GetChild(0).gameObject;
        ballsprite2 = transform.GetChild(1).gameObject;
        ps = transform.GetChild(2).gameObject.transform.GetComponent<ParticleSystem>();

        ballsprite.transform.localScale = new Vector3(1f, 1f, 1f);
        ballsprite2.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
        // The emission module is a struct that writes through to the particle system, so setting
        // rateOverTime on this local copy takes effect.
        ParticleSystem.EmissionModule emi = ps.emission;
        emi.rateOverTime = 0f;
    }

    public void unShrinkBall()
    {
        ballsprite.transform.localScale = new Vector3(1f, 1f, 1f);
        ballsprite2.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
        ParticleSystem.EmissionModule emi = ps.emission;
        emi.rateOverTime = 120f;
    }

    public void shrinkBall()
    {
        LeanTween.scale(ballsprite, new Vector3(0f, 0f, 1f), 0.25f).setEaseInQuint();
        LeanTween.scale(ballsprite2, new Vector3(0f, 0f, 1f), 0.25f).setEaseInQuint();
        ParticleSystem.EmissionModule emi = ps.emission;
        emi.rateOverTime = 0f;
    }

    // Update is called once per frame
    void Update()
    {
        // Rotation in degrees per second, clockwise; the second sprite turns at 800, so the two
        // drift out of step.
        ballsprite.transform.Rotate(new Vector3(0f, 0f, -1000f * Time.deltaTime));
        ballsprite2.transform.Rotate(new Vector3(0f, 0f, -800f * Time.deltaTime));
    }
}
