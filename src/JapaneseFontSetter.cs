/*
 * Adjusts a UI screen once, at Start, for Japanese, Chinese (Simplified or Traditional) and Korean
 * locales. It reads the locale code from Unity Localization's selected locale; any other code
 * leaves the screen unchanged. For the four handled codes, one pass swaps the headline Text fonts,
 * sets per-language line spacing, moves some RectTransforms to fixed positions and nudges others
 * upward. The nudges add to each field's current anchored position rather than setting it.
 */
using UnityEngine;
using Rewired;

using UnityEngine.Localization.Settings;
using UnityEngine.UI;

public class JapaneseFontSetter : MonoBehaviour
{
    //stuffs which need different fonts
    [Header("---")]
    public Font headline_font;
    public Font headline_font_cn;
    public Font headline_font_ko;

    [Header("Fields to replace fonts")]
    [SerializeField] private Text[] headlines;

    [Header("Fields that need positions moved")]
    [SerializeField] private RectTransform[] fields_to_move;
    /// <summary>
    /// Paired by index with fields_to_move: field i is placed at new_positions[i], so this needs at
    /// least as many entries as fields_to_move.
    /// </summary>
    [SerializeField] private Vector3[] new_positions;

    [Header("Amount to nudge up")]
    [SerializeField] private float nudge_amount = 5f;

    [Header("Fields that need to be nudged up")]
    [SerializeField] private RectTransform[] fields_to_nudge;
    /// <summary>
    /// When set, Chinese locales add nudge_amount_CN onto nudge_amount before the general nudge
    /// loop, so those fields rise by both amounts.
    /// </summary>
    [SerializeField] private bool additional_nudge_for_CN;

    [Header("CN-Fields that need to be nudged up")]
    [SerializeField] private RectTransform[] fields_to_nudge_CN = new RectTransform[0];

    [Header("CN-Amount to nudge up")]
    [SerializeField] private float nudge_amount_CN = 5f;

    [Header("KO-line spacing adjustments")]
    [SerializeField] private Text[] linespacing_fields;
    [SerializeField] private float adjusted_linespacing;

    /// <summary>
    /// Overwritten in Start; the initializer is only the value before Start runs.
    /// </summary>
    string lang_code = "ja";

    void Start()
    {
        lang_code = LocalizationSettings.SelectedLocale.Identifier.Code;

        // Any locale outside these four codes skips the whole block.
        if(lang_code == "ja" || lang_code == "zh-Hans" || lang_code == "zh-Hant" || lang_code == "ko")
        {
            Font target_font;

            if (lang_code == "ja")
            {
                target_font = headline_font;
            }
            else if (lang_code == "zh-Hans" || lang_code == "zh-Hant")
            {
                target_font = headline_font_cn;
            }
            else if(lang_code == "ko")
            {
                target_font = headline_font_ko;
            }
            else
            {
                target_font = headline_font;
            }

            foreach (Text thetext in headlines)
            {
                if (thetext != null)
                {
                    thetext.font = target_font;

                    // Japanese forces spacing to 0.7 whatever it was, while Korean only raises it
                    // to a floor of 1.1: 0.8 becomes 1.1, and 1.3 stays 1.3.
                    if(lang_code == "ja")
                    {
                        thetext.lineSpacing = 0.7f;
                    }

                    if (lang_code == "ko")
                    {
                        if(thetext.lineSpacing < 1.1f)
                        {
                            thetext.lineSpacing = 1.1f;
                        }
                    }
                }
            }

            // Assigns absolute positions, replacing whatever layout each field had.
            for (int i = 0; i< fields_to_move.Length; i++)
            {
                fields_to_move[i].anchoredPosition3D = new_positions[i];
            }

            if (lang_code == "zh-Hans" || lang_code == "zh-Hant")
            {
                if (additional_nudge_for_CN)
                {
                    // This changes the field itself, so with 5 and 5 the general nudge below
                    // becomes 10 for this component.
                    nudge_amount += nudge_amount_CN;
                }
            }

            for (int i = 0; i < fields_to_nudge.Length; i++)
            {
                if(fields_to_nudge[i] != null)
                {
                    // Only y changes, and x and z are copied from the current position: y = 20
                    // with a nudge of 5 becomes 25.
                    fields_to_nudge[i].anchoredPosition3D = new Vector3(fields_to_nudge[i].anchoredPosition3D.x, fields_to_nudge[i].anchoredPosition3D.y + (nudge_amount), fields_to_nudge[i].anchoredPosition3D.z);
                }
            }

            if (lang_code == "zh-Hans" || lang_code == "zh-Hant")
            {
                for (int i = 0; i < fields_to_nudge_CN.Length; i++)
                {
                    fields_to_nudge_CN[i].anchoredPosition3D = new Vector3(fields_to_nudge_CN[i].anchoredPosition3D.x, fields_to_nudge_CN[i].anchoredPosition3D.y + (nudge_amount_CN), fields_to_nudge_CN[i].anchoredPosition3D.z);
                }
            }

            // Runs after the headline loop, so a Text in both arrays ends with
            // adjusted_linespacing rather than the 1.1 floor.
            if (linespacing_fields != null && lang_code == "ko")
            {
                foreach(Text thetext in linespacing_fields)
                {
                    thetext.lineSpacing = adjusted_linespacing;
                }
            }
        }

    }
}
