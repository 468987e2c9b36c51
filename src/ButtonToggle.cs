/*
 * Keeps a checkbox state in is_checked and mirrors it by showing or hiding check_obj. Start
 * applies the inspector value, forceOnOrOff sets the state directly, and toggleCheck flips it.
 * Turning it on pops the check in from an oversized scale.
 */
using UnityEngine;

public class ButtonToggle : MonoBehaviour {

	[SerializeField] GameObject check_obj;
	public bool is_checked;

	void Start(){
		if(is_checked){
			check_obj.SetActive(true);
		}
		else if(!is_checked){
			check_obj.SetActive(false);
		}
	}

	public void forceOnOrOff(bool on){
		if(on){
			is_checked = true;
			check_obj.SetActive(true);
			check_obj.transform.localScale = new Vector3(2f,2f,1f);
			LeanTween.scale(check_obj, new Vector3(1f,1f,1f), 0.1f);
		}
		else if(!on){
			is_checked = false;
			check_obj.SetActive(false);
		}
	}

	public void toggleCheck(){
		if(is_checked){
			is_checked = false;
			check_obj.SetActive(false);
		}
		else if(!is_checked){
			is_checked = true;
			check_obj.SetActive(true);
			// Toggling starts from a taller 2x4 scale with a faster 0.06 s ease than
			// forceOnOrOff's 2x2 over 0.1 s.
			check_obj.transform.localScale = new Vector3(2f,4f,1f);
			LeanTween.scale(check_obj, new Vector3(1f,1f,1f), 0.06f).setEaseOutQuart();
		}
	}

}
