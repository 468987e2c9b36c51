/*
 * Stages a puppet that starts flattened and turned away, grows to full height, turns its body and
 * neck by an amount set by score_percentage, then plays a reaction clip chosen by that score and
 * sinks out of view. Start stops the Animator so that it cannot overwrite the tweened rotations.
 * The usual order is popUp, then doLookAnimation, and finishAnim turns the Animator back on once
 * the look tween completes.
 */
using UnityEngine;
using UnityEngine.UI;

public class PointScenePuppetController : MonoBehaviour
{
	public GameObject neckbone;
	Animator my_animator;
	public float score_percentage;

	// Start is called before the first frame update
	void Start()
	{
		my_animator = this.transform.GetComponent<Animator>();
		my_animator.StopPlayback();
		my_animator.enabled = false;
		// A Y scale of 0.001 keeps the puppet almost invisible until popUp tweens it back to 1.
		this.transform.localScale = new Vector3(1f, 0.001f, 1f);
		this.transform.localEulerAngles = new Vector3(0f, -20f, 0f);
		neckbone.transform.localEulerAngles = new Vector3(60f, 0f, 35f);
	}

	public void popUp()
	{
		LeanTween.scaleY(this.gameObject, 1f, 0.5f).setDelay(0.15f).setEaseOutBack();
	}

	public void doLookAnimation(float animation_duration)
	{
		// Only the look is clamped. The reaction in finishAnim reads the raw score, so a score of
		// 1.3 turns the puppet as if it were 1.05 but still dances.
		float full_score_percentage = score_percentage;

		// shouldn't be able to look behind you
		if (full_score_percentage > 1.05f)
		{
			full_score_percentage = 1.05f;
		}
		
		LeanTween.value(0f, full_score_percentage, animation_duration)
			.setEaseInOutQuad()
			.setOnUpdate(
				(float val) => {
					// At val 0 the body yaw is -20 and the neck pitch is 60. At val 0.5 both are
					// 0. At the clamp of 1.05 they are 22 and -66.
					this.transform.localEulerAngles = new Vector3(0f, -20f + (val * 40f), 0f);
					neckbone.transform.localEulerAngles = new Vector3(60f - (val * 120f), 0f, 35f);
				}
			).setOnComplete(finishAnim);
	}

	void finishAnim()
	{
		my_animator.enabled = true;
		neckbone.transform.localEulerAngles = new Vector3(0f, 0f, 0f);

		// The thresholds are checked from highest to lowest: 1 or more dances, 0.6 or more claps,
		// 0.4 or more shrugs, and anything lower plays Rejected.
		if (score_percentage >= 1f)
		{
			this.transform.localPosition = new Vector3(this.transform.localPosition.x + 0.1f, this.transform.localPosition.y + 0.1f, this.transform.localPosition.z);
			this.transform.localEulerAngles = new Vector3(-25f, -180f, 0f);
			// The int overload of Random.Range excludes its upper bound, so this picks 0 to 4 and
			// the clip names run from Dance0 to Dance4.
			int this_anim = UnityEngine.Random.Range(0, 5);
			string this_anim_text = "Dance" + this_anim.ToString();
			my_animator.Play(this_anim_text);
			LeanTween.moveLocalY(this.gameObject, -3f, 2f).setDelay(0.9f).setEaseInQuint();
		}
		else if (score_percentage >= 0.6f)
		{
			this.transform.localEulerAngles = new Vector3(-10f, -180f, 0f);
			my_animator.Play("Clapping");
			LeanTween.moveLocalY(this.gameObject, -3f, 1f).setDelay(0.75f).setEaseInQuint();
		}
		else if (score_percentage >= 0.4f)
		{
			this.transform.localEulerAngles = new Vector3(0f, -180f, 0f);
			my_animator.Play("Shrugging");
			LeanTween.moveLocalY(this.gameObject, -3f, 1f).setDelay(1.5f).setEaseInQuint();
		}
		else
		{
			this.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
			my_animator.Play("Rejected");
			LeanTween.moveLocalY(this.gameObject, -3f, 1f).setDelay(1.5f).setEaseInQuint();
		}
	}
}
