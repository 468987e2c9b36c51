/*
 * Clamps a float typed into an input field to between min_value and max_value; text that doesn't
 * parse is left as is.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputValueValidator : MonoBehaviour
{
    [SerializeField] InputField my_input;
    public float max_value = 99f, min_value = 7.8125E-03f; //equivalent to 1/128th
    public void validate()
    {
        try
        {//if it crashes, don't do anything
            float.Parse(my_input.text);
        }
        catch
        {
            return;
        }

        // With the default max, 150 is replaced by "99"; in-range text is kept as typed.
        if (float.Parse(my_input.text) > max_value)
        {
            my_input.text = max_value.ToString();
        }
        else if (float.Parse(my_input.text) < min_value)
        {
            my_input.text = min_value.ToString();
        }
    }
}
