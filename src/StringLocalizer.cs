/*
 * Repoints the serialized localized reference to the given key within its current table, then
 * resolves that entry's text synchronously.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat.PersistentVariables;

public class StringLocalizer : MonoBehaviour
{
    [SerializeField] private LocalizedString loc_string;

    public string getLocalizedText(string key)
    {
        loc_string.SetReference(loc_string.TableReference, key);
        return loc_string.GetLocalizedString();
    }
}
