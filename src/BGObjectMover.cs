/*
 * Repeatedly slides the object linearly from where it starts to goal_position in local space,
 * restarting from the start each loop.
 */
using UnityEngine;

public class BGObjectMover : MonoBehaviour {

	public Vector3 goal_position; // yes, local position
	public float transition_time;

	void Start(){
		LeanTween.moveLocal(gameObject, goal_position, transition_time).setEaseLinear().setLoopClamp();
	}

}
