/*
 * Keeps one of several buttons marked as chosen by showing or hiding each button's first child,
 * with current_value holding the chosen index. initializeButtons sets the state silently, while
 * checkButton plays a sound and a pop animation, and it does nothing when the index is already
 * chosen.
 */
using UnityEngine;
using UnityEngine.UI;

public class RadioButtonGroup : MonoBehaviour
{
	public GameObject[] buttons;
	public int current_value;

	[SerializeField] AudioSource audio;
	
	/// <summary>
	/// If whichbutton is not a valid index, every button is unchecked and current_value keeps its
	/// earlier value.
	/// </summary>
	public void initializeButtons(int whichbutton)
	{
		for (int currbutton = 0; currbutton < buttons.Length; currbutton++)
		{
			if (currbutton == whichbutton)
			{
				setButtonGraphic(buttons[currbutton], true, false);
				current_value = currbutton;
			}
			else
			{
				setButtonGraphic(buttons[currbutton], false, false);
			}
		}
	}

	public void checkButton(int whichbutton)
	{
		if (whichbutton != current_value)
		{
			current_value = whichbutton;

			for (int currbutton = 0; currbutton < buttons.Length; currbutton++)
			{
				if (currbutton == whichbutton)
				{
					setButtonGraphic(buttons[currbutton], true, true);
				}
				else
				{
					setButtonGraphic(buttons[currbutton], false, false);
				}
			}
		}
	}

	private void setButtonGraphic(GameObject button_obj, bool check, bool animate)
	{
		button_obj.transform.GetChild(0).gameObject.SetActive(check);
		if (animate)
		{
			audio.Play();
			
			// The check mark starts at 2.5 times its size and shrinks back to 1 over 0.11 s.
			button_obj.transform.GetChild(0).transform.localScale = new Vector3(2.5f, 2.5f, 1f);
			LeanTween.scale(button_obj.transform.GetChild(0).gameObject, new Vector3(1f, 1f, 1f), 0.11f).setEaseOutQuart();

			// This reaches the parent's second child, so the group's parent must have at least two
			// children.
			button_obj.transform.parent.GetChild(1).localScale = new Vector3(1f, 2f, 1f);
			LeanTween.scale(button_obj.transform.parent.GetChild(1).gameObject, new Vector3(1f, 1f, 1f), 0.1f).setEaseOutQuart();
		}

		
	}
}
