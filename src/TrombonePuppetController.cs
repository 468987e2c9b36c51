/*
 * Animates a trombone puppet. Start copies the materials from the TromboneTextureRefs on the
 * parent's first child, applies textureindex and starts a slow looping sway. startPuppetBob adds a
 * tempo-timed vertical bob to the body, and doPuppetControl takes a pitch value clamped to -1..1,
 * moves the slide and tilts the body to match, with an optional shake.
 */
using UnityEngine;

public class TrombonePuppetController : MonoBehaviour {

	float tempo = 999f;

	public int textureindex = 0;
	float sintimer = 0f;

	Material[] trombmaterials = new Material[5];
	public bool shaking = false;

	public GameObject p_fullparent, p_parent, p_body, p_tube;
	public MeshRenderer bellmesh, tubemesh;


	void Start(){
		// assign local material vars
		TromboneTextureRefs tromboneref = gameObject.transform.parent.GetChild(0).GetComponent<TromboneTextureRefs>();
		trombmaterials = tromboneref.trombmaterials;
		tromboneref = null;
		p_fullparent.transform.localEulerAngles = new Vector3(0f,20f,0f);
		LeanTween.rotate(p_fullparent, new Vector3(0f,-20f,0f), 9f).setEaseInOutQuart().setLoopPingPong();
		applyTromboneTexture(textureindex);
	}

	/// <summary>
	/// Only stores the index; it takes effect when applyTromboneTexture runs, which Start does with
	/// textureindex, so setting it before Start changes the initial look.
	/// </summary>
	public void setTromboneTex(int texindex){
		textureindex = texindex;
	}

	public void applyTromboneTexture(int texindex){
		tubemesh.material = trombmaterials[texindex];
		bellmesh.material = trombmaterials[texindex];
	}

	public void startPuppetBob(float t){
		tempo = t;
		// Each half-cycle lasts 30/tempo*0.5 s: at tempo 120 the body rises 0.08 in 0.125 s and
		// falls back in 0.125 s.
		LeanTween.value(0f,0.08f,30f/tempo * 0.5f).setLoopPingPong().setEaseOutQuart().setOnUpdate((float val)=>{
			p_body.transform.localPosition = new Vector3(0f, val, 0f);
		});
	}

	public void doPuppetControl(float vp){
		if(vp > 1f){
			vp = 1f;
		}
		else if(vp < -1f){
			vp = -1f;
		}
		// Advances 120 radians per second and wraps to 0 past 2π, giving a fast sine shake.
		sintimer += Time.deltaTime * 120f;
		if(sintimer > Mathf.PI*2f){
			sintimer = 0f;
		}
		float sinshake = 0f;
		if(shaking){
			sinshake = Mathf.Sin(sintimer) * 0.75f;
		}
		// Maps vp from -1..1 to 0..1, so the slide's z runs from 1.2 at -1 to 2.88 at 1.
		float truepitch = (vp+1f)*0.5f;
		p_tube.transform.localPosition = new Vector3(0.164f,-0.374f,1.2f+(1.68f*truepitch));
		p_body.transform.localEulerAngles = new Vector3(-90f-vp*15f, 64f, 0f);
		p_parent.transform.localEulerAngles = new Vector3(vp*-21f, 0f, sinshake);
	}
}
