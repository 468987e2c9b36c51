/*
 * Applies the chosen language, saves it as selected in settings and shows the save icon. A quarter
 * second later it rebuilds track collections and reloads saved high scores, and at 5 s it loads
 * the home scene. Meanwhile a trombone icon unfolds, spins and folds away.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Localization.Settings;

public class LanguageChanger : MonoBehaviour
{
    public GameObject tromb_icon;
    public SaveIconAnimator save_icon;

    // Start is called before the first frame update
    void Start()
    {
        // The stored index must be within the available locales list.
        LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.Locales[GlobalVariables.localization_index];
        GlobalVariables.localsettings.language_index = GlobalVariables.localization_index;
        GlobalVariables.localsettings.language_selected = true;
        SaverLoader.saveUpdatedSettings(GlobalVariables.localsettings);
        save_icon.animateSave();

        Invoke("loadMetadata", 0.25f);
        Invoke("loadHome", 5f);

        tromb_icon.transform.localScale = new Vector3(3f, 0.00001f, 1f);
        LeanTween.scale(tromb_icon, new Vector3(1f, 1f, 1f), 0.25f).setEaseInOutQuart();
        LeanTween.rotateAroundLocal(tromb_icon, new Vector3(0f, 0f, 1f), -720, 1.5f).setLoopCount(2).setEaseLinear().setOnComplete(() =>
        {
            LeanTween.scale(tromb_icon, new Vector3(3f, 0.00001f, 1f), 0.25f).setEaseInOutQuart();
        });
    }

    void loadMetadata()
    {
        GlobalVariables.track_collection_loader.buildTrackCollections(true);
        SaverLoader.loadAllSaveHighScores(false, false);
    }

    void loadHome()
    {
        SceneManager.LoadScene("home");
    }
}
