/*
 * Holds audio sources assigned in the inspector so that other scripts can play shared sound
 * effects through one component.
 */
using UnityEngine;

public class SFXRefs : MonoBehaviour
{
	public AudioSource ahorn5;
	public AudioSource slidedown;
	public AudioSource outofbreath;
	public AudioSource backfromfreeplay;
	public AudioSource click;
    public AudioSource recordscratch;
    public AudioSource audience_cheer;
    public AudioSource audience_boo;
}
