/*
 * Drives one character-select tile through hover, selection and lock states by swapping child
 * images, portrait colour and short scale tweens. Awake caches the portrait's authored colour and
 * the checkmark's scene scale, and later tweens and recolours return to those cached values. The
 * private selected flag makes a selected tile keep its full colour and hover frame when the
 * pointer leaves, until deselectBtn clears it. locked hides the name tag and skips the audio tile
 * animation. Sounds go through scene_controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharSelectButtonController : MonoBehaviour {

	public CharSelectController_new scene_controller;
	public GameObject img_lock, img_check, img_portrait, img_hoverstate, img_text;

	public bool locked;
	bool selected;
	/// <summary>
	/// Replaced in Awake by the checkmark's scene scale.
	/// </summary>
	Vector3 checkmark_size_default = new Vector3(0f,0f,0f);
	Color default_image_color = new Color(1f,1f,1f,1f);
	/// <summary>
	/// Overwritten in Awake with the portrait's own colour at 0.35 alpha, so the inspector value
	/// stops mattering once Awake runs.
	/// </summary>
	public Color faded_image_color = new Color(1,1,1,0.35f);

	public CanvasGroup audio_tile_anim; // only for custom tromb button

	void Awake(){
		default_image_color = img_portrait.GetComponent<Image>().color;
		faded_image_color = default_image_color;
		faded_image_color.a = 0.35f;
		img_check.SetActive(false);
		img_hoverstate.SetActive(false);
		checkmark_size_default = img_check.transform.localScale;
	}

	public void hoverBtn(){
		scene_controller.playSfx(3);
		if(img_text != null){
			if(!locked){
				img_text.SetActive(true);
			}
		}
		// The tile grows instantly rather than tweening; unHoverBtn sets it back.
		this.gameObject.transform.localScale = new Vector3(1.05f,1.05f,1f);
		img_hoverstate.SetActive(true);
		// Cancel before resetting the scale so a running pop-in from an earlier hover cannot
		// overwrite the restart.
		LeanTween.cancel(img_hoverstate);
		img_hoverstate.transform.localScale = new Vector3(1.2f,1.2f,1f);
		LeanTween.scale(img_hoverstate, new Vector3(1f,1f,1f), 0.12f).setEaseOutQuart();
		img_portrait.GetComponent<Image>().color = default_image_color;
	}

	public void unHoverBtn(){
		if(!selected){
			img_portrait.GetComponent<Image>().color = faded_image_color;
			if(img_text != null){
				img_text.SetActive(false);
			}
			img_hoverstate.transform.localScale = new Vector3(1f,1f,1f);
			img_hoverstate.SetActive(false);
		}
		// Runs even when selected, so a selected tile still drops its hover enlargement.
		this.gameObject.transform.localScale = new Vector3(1f,1f,1f);
	}

	public void selectBtn(){
		selected = true;
		// squish anim
		this.gameObject.transform.localScale = new Vector3(1f,2f,1f);
		// The tile starts at double height and eases back to 1 over 0.12 s.
		LeanTween.scaleY(this.gameObject, 1f, 0.12f).setEaseOutQuart();
		// change image color
		img_check.SetActive(true);
		// The check pops in from five times its cached size; a cached scale of 0.4 starts at 2 and
		// shrinks back over 0.2 s.
		img_check.transform.localScale = checkmark_size_default*5f;
		LeanTween.scale(img_check, checkmark_size_default, 0.2f).setEaseOutQuart();
		img_portrait.GetComponent<Image>().color = default_image_color;
		// enable hoverstate
		img_hoverstate.SetActive(true);
		img_hoverstate.transform.localScale = new Vector3(1.2f,1.2f,1f);
		LeanTween.scale(img_hoverstate, new Vector3(1f,1f,1f), 0.12f).setEaseOutQuart();
		// name tag
		if(img_text != null){
			if(!locked){
				img_text.SetActive(true);
				img_text.transform.localScale = new Vector3(1.5f,2.5f,1f);
				LeanTween.scale(img_text, new Vector3(1f,1f,1f), 0.2f).setEaseOutQuart();
			}
		}
		// update the audio tile anim, but only for the custom tromb button
		if(audio_tile_anim != null){
			if(!locked){
				// Cancel first so selecting again does not stack a second ping-pong tween on the
				// same canvas group.
				LeanTween.cancel(audio_tile_anim.gameObject);
				audio_tile_anim.alpha = 0f;
				// Alpha fades 0 to 1 over 0.5 s and back, repeating until deselectBtn cancels it.
				LeanTween.alphaCanvas(audio_tile_anim, 1f, 0.5f).setEaseLinear().setLoopPingPong();
			}
		}
	}

	public void deselectBtn(){
		selected = false;

		img_check.SetActive(false);
		if(img_text != null){
			img_text.SetActive(false);
		}
		img_portrait.GetComponent<Image>().color = faded_image_color;
		img_hoverstate.transform.localScale = new Vector3(1f,1f,1f);
		img_hoverstate.SetActive(false);
		// update the audio tile anim, but again only for the custom tromb button
		if(audio_tile_anim != null){
			if(!locked){
				LeanTween.cancel(audio_tile_anim.gameObject);
				audio_tile_anim.alpha = 0f;
			}
		}
	}

	/// <summary>
	/// Locking hides the portrait behind the lock image without touching selected, so a locked tile
	/// can still be selected and hovered.
	/// </summary>
	public void lockBtn(){
		if(img_text != null){
			img_text.SetActive(false);
		}
		img_lock.gameObject.SetActive(true);
		img_portrait.SetActive(false);
		locked = true;
	}

	public void unlockBtn(){
		img_lock.gameObject.SetActive(false);
		img_portrait.SetActive(true);
		locked = false;
	}

}
