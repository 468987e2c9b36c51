using UnityEngine;

public class BabPuppetController : MonoBehaviour
{
    // Start is called before the first frame update
    Animator panim;

    private void Start(){
    	// panim is only set in Start, so makeBaboonFace needs Start to have run.
    	panim = gameObject.GetComponent<Animator>();
    }

    public void makeBaboonFace(string fname){
    	// Plays the named state on layer 0 right away, cutting off whatever that layer was
    	// playing.
    	panim.Play(fname,0);
    }
}
