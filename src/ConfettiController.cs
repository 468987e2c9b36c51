using UnityEngine;

/// <summary>
/// One confetti piece's motion, which ConfettiMaker sets and moves: fall speed, spin, sway phase and
/// flip rate.
/// </summary>
public class ConfettiController : MonoBehaviour
{
    public float ys;
    public float rs;
    public float sincounter;
    public float flips;
}
