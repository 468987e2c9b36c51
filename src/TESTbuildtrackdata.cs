/*
 * On Start, builds a new SongDataPlaytest or SongData object, depending on
 * GlobalVariables.playtest_mode, and writes it with BinaryFormatter to leveldata/songdata.tchamp
 * under the streaming assets folder. Both branches write the same path, and File.Create replaces
 * any existing file there. The saved content is whatever each type's parameterless constructor
 * fills in.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public class TESTbuildtrackdata : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        tryToSaveTrackData();
    }

    void tryToSaveTrackData()
    {
        if (GlobalVariables.playtest_mode)
        {
            SongDataPlaytest data = new SongDataPlaytest();
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Create(Application.streamingAssetsPath
                + "/leveldata/songdata.tchamp");
            bf.Serialize(file, data);
            file.Close();
            Debug.Log("PLAYTEST Data Saved at:");
            Debug.Log(Application.streamingAssetsPath + "/leveldata/songdata.tchamp");
        }
        else
        {
            SongData data = new SongData();
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Create(Application.streamingAssetsPath
                + "/leveldata/songdata.tchamp");
            bf.Serialize(file, data);
            file.Close();
            Debug.Log("Data Saved at:");
            Debug.Log(Application.streamingAssetsPath
                + "/leveldata/songdata.tchamp");
        }
    }
}
