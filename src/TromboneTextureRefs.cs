/*
 * Holds the trombone materials that TrombonePuppetController copies at Start.
 */
using UnityEngine;

public class TromboneTextureRefs : MonoBehaviour {

	public Material[] trombmaterials = new Material[8];

}
