/*
 * Gives the back button short hover and press feedback: hovering grows the button frame slightly
 * and turns the label white, leaving restores the scale and yellow, and pressing stretches the
 * label taller.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackButtonController : MonoBehaviour {

	[SerializeField] GameObject btn_full;
	[SerializeField] Text txt_back;

	public void onHover(bool hovering){
		// Cancelling first stops a quick hover and unhover from leaving two scale tweens fighting
		// over the frame.
		LeanTween.cancel(btn_full);
		if(hovering){
			LeanTween.scale(btn_full, new Vector3(1.02f,1.035f,1f), 0.1f).setEaseOutQuart();
			txt_back.color = Color.white;
		}
		else if(!hovering){
			LeanTween.scale(btn_full, new Vector3(1f,1f,1f), 0.1f).setEaseOutQuart();
			txt_back.color = Color.yellow;
		}
	}

	public void onMousePress(bool isDown){
		LeanTween.cancel(txt_back.gameObject);
		if(isDown){
			LeanTween.scale(txt_back.gameObject, new Vector3(1.07f,1.15f,1f), 0.05f).setEaseOutQuart();
		}
		else if(!isDown){
			LeanTween.scale(txt_back.gameObject, new Vector3(1f,1f,1f), 0.05f).setEaseOutQuart();
		}
	}

}
