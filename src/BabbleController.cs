/*
 * Plays a burst of random babble clips on this object's AudioSource, scheduled through Invoke at
 * randomized gaps.
 */
using UnityEngine;

public class BabbleController : MonoBehaviour
{
	public AudioClip[] babbles = new AudioClip[10];

	AudioSource babbleplayer = new AudioSource();

	public float base_speed = 0.1f;
	public float speed_randomness = 0.15f;

	private void Start(){
		babbleplayer = gameObject.transform.GetComponent<AudioSource>();
	}

	public void doBabbles(int numbabbles){
		babbleplayer.Stop();
		if(numbabbles < 1){
			numbabbles = 1;//so at the very least we always have the one babbling noise.
		}
		float delayam = 0;
		for(int i = 0; i < numbabbles; i++){
			Invoke("singleBabble",delayam);
			// Gaps are 0.1–0.25 s with the defaults; each singleBabble stops the previous clip,
			// cutting it short.
			delayam += base_speed + Random.Range(0,speed_randomness);
		}
	}

	void singleBabble(){
		babbleplayer.Stop();
		babbleplayer.clip = babbles[Random.Range(0,babbles.Length)];
		babbleplayer.Play();
	}

}
