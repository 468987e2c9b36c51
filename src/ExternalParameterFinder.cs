/*
 * Loads launch options from a JSON file in Application.persistentDataPath into GlobalVariables.
 * When the file is missing, throws on parsing or parses to null, it writes a file of default
 * values instead.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using UnityEngine;

[Serializable]
public class ExternalParams
{   
    /// <summary>
    /// Written to the file but not copied to GlobalVariables.
    /// </summary>
    public int parameters_version;
    public bool classroom_mode;
    public bool classroom_mode_lockcardscreen;
    public bool skiptitlescreen;
    public bool skipbrandingscreen;


}

public class ExternalParameterFinder : MonoBehaviour
{
    public void searchForParams(string filename)
    {
        string path = Application.persistentDataPath + "/" + filename;
		if (File.Exists(path))
        {
            tryToReadParams(path);
        }
        else
        {
            createNewParameters(path);
        }
    }

    private void tryToReadParams(string filepath)
    {
        ExternalParams paramread = new ExternalParams();
        bool readsuccess = false;
        try
        {
            paramread = JsonConvert.DeserializeObject<ExternalParams>(File.ReadAllText(filepath));
            readsuccess = true;
        }
        catch
        {
            Debug.LogError("Loading external params didn't work for some reason...");
            // After an exception, paramread is still the blank object made before the try, so the
            // null branch below does not write the file a second time.
            createNewParameters(filepath);
        }

        if (readsuccess == true && paramread != null)
        {
            GlobalVariables.classroom_mode = paramread.classroom_mode;
            GlobalVariables.skiptitlescreen = paramread.skiptitlescreen;
            GlobalVariables.skipbrandingscreen = paramread.skipbrandingscreen;
            GlobalVariables.lockcardscreen = paramread.classroom_mode_lockcardscreen;
        }
        else if (paramread == null)
        {
            // Reached when the text parses to null, such as the literal null; the existing file is
            // overwritten with defaults.
            createNewParameters(filepath);
        }

        paramread = null;
    }

    private void createNewParameters(string filepath)
    {
        Debug.Log("Making new parameters file at: " + filepath);
        ExternalParams newparams = new ExternalParams();
        try
        {
            // A new ExternalParams has every flag false and version 0, so the written file turns
            // every option off.
            string gimmetext = JsonUtility.ToJson(newparams);
            File.WriteAllText(filepath, gimmetext);
        }
        catch
        {
            Debug.Log("Failed to create blank params file!");
        }
        newparams = null;
    }
}
