/*
 * Loads stored note lists for a fixed set of tracks and logs a computed maximum score for each
 * one. Start schedules one single-shot timer per tag, 250 ms apart. Each timer deserializes that
 * track's file into the shared leveldata field, then scores it at once with findMaxScore, which
 * reads that field. loopThroughLevelData does the same for a second list of names, starting at
 * zero delay. Results go only to the log.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public class TESTfindmaxscores : MonoBehaviour
{
    /// <summary>
    /// Each entry is one note: findMaxScore treats element 0 as a start position and element 1 as a
    /// length added to it.
    /// </summary>
    List<float[]> leveldata = new List<float[]>();

    /// <summary>
    /// Overwritten in Start, so any inspector value is replaced.
    /// </summary>
    public string[] track_tag = new string[0];

    // Start is called before the first frame update
    void Start()
    {
        track_tag = new string[14] { "utdrworldrev", "utdrasgore", "utdrbattlehero", "utdrbigshot", "utdrbonetrousle",
        "utdrcybersworld", "utdrdummy", "utdrhopesdreams", "utdrkillerqueen", "utdrmegalo", "utdrmetalcrusher",
        "utdrpandpalace", "utdrrudebust", "utdrscarletf" };

        for(int i = 0; i < track_tag.Length; i++)
        {
            // A delay index of i+1 gives (i+1)*250 ms, so the first tag loads at 250 ms and the
            // fourteenth at 3500 ms.
            tryToLoadLevelDelayed(track_tag[i],i+1);
        }
    }

    void loopThroughLevelData()
    {
        List<string> trackstofind = new List<string>();
        trackstofind.Clear();

        trackstofind.Add("hellomababy");
        trackstofind.Add("korobeiniki");
        trackstofind.Add("alsosprach");
        trackstofind.Add("anthem");
        trackstofind.Add("areuready");
        trackstofind.Add("arirang");
        trackstofind.Add("auld");
        trackstofind.Add("baboons");
        trackstofind.Add("ballgame");
        trackstofind.Add("barberofseville");
        trackstofind.Add("beethovensfifth");
        trackstofind.Add("birthday");
        trackstofind.Add("blowfly");
        trackstofind.Add("bluedanube");
        trackstofind.Add("chopsticks");
        trackstofind.Add("cmdrtokyo");
        trackstofind.Add("crtmountain");
        trackstofind.Add("dbtriverside");
        trackstofind.Add("eine");
        trackstofind.Add("einefinal");
        trackstofind.Add("entertainer");
        trackstofind.Add("flightofthebumblebee");
        trackstofind.Add("funiculi");
        trackstofind.Add("gladiators");
        trackstofind.Add("godrymg");
        trackstofind.Add("godsave");
        trackstofind.Add("gymnopedie");
        trackstofind.Add("habanera");
        trackstofind.Add("hallomountainking");
        trackstofind.Add("havanagila");
        trackstofind.Add("hinonacional");
        trackstofind.Add("hotrsun");
        trackstofind.Add("jarabe");
        trackstofind.Add("jinglebells");
        trackstofind.Add("killbots");
        trackstofind.Add("lamars");
        trackstofind.Add("mare");
        trackstofind.Add("marsholst");
        trackstofind.Add("merengue");
        trackstofind.Add("molihua");
        trackstofind.Add("nobmountain");
        trackstofind.Add("ocanada");
        trackstofind.Add("odannyboy");
        trackstofind.Add("ode");
        trackstofind.Add("omacdonald");
        trackstofind.Add("otennenbaum");
        trackstofind.Add("rosamunde");
        trackstofind.Add("sailorshornpipe");
        trackstofind.Add("saintsgomarchingin");
        trackstofind.Add("sakura");
        trackstofind.Add("silentnight");
        trackstofind.Add("skabone");
        trackstofind.Add("skiptomylou");
        trackstofind.Add("skyzeremix");
        trackstofind.Add("starsandstripes");
        trackstofind.Add("stjamestrombonery");
        trackstofind.Add("sugarplum");
        trackstofind.Add("taps");
        trackstofind.Add("tundra");
        trackstofind.Add("warmup");
        trackstofind.Add("williamtell");
        trackstofind.Add("wpmarch");

        for (int i = 0; i < trackstofind.Count; i++)
        {
            // Here the delay index starts at 0, so the first name loads at once and each later one
            // 250 ms after the previous.
            tryToLoadLevelDelayed(trackstofind[i], i);
        }
    }

    void tryToLoadLevelDelayed(string filename, int delay)
    {
        System.Threading.Timer timer = null;
        // The lambda captures timer so it can dispose itself after its single load; a period of
        // Timeout.Infinite makes it fire only once.
        timer = new System.Threading.Timer((obj) =>
        {
            tryToLoadLevel(filename);
            timer.Dispose();
        },
        null, delay * 250, System.Threading.Timeout.Infinite);
    }

    void tryToLoadLevel(string filename)
    {
        // The path is built from the name under the streaming assets folder; a missing file only
        // logs the path and is skipped.
        string pathname = Application.streamingAssetsPath+ "/trackassets_dlc/undertale_deltarune/" + filename + "/trackdata.tmb";
        if (File.Exists(pathname))
        {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open((pathname), FileMode.Open);
            // The file must hold a serialized SavedLevel, or Deserialize or the cast throws.
            SavedLevel data = (SavedLevel)bf.Deserialize(file);
            file.Close();
            file = null;
            leveldata.Clear();
            // The field now refers to the loaded level's list, which findMaxScore reads on the
            // next line.
            leveldata = data.savedleveldata;
            findMaxScore(filename);
            data = null;
        }
        else
        {
            Debug.Log("Couldn't find that track bro!!");
            Debug.Log(pathname);
            return;
        }
    }

    /// <summary>
    /// Walks the notes in order and merges each note whose successor starts less than purp (0.025)
    /// after it ends into one held run. Each run is scored once, on its last note.
    /// </summary>
    void findMaxScore(string filename)
    {
        int cscore = 0;
        float held = 0;
        float combo = 0;
        int notecount = 0;
        float purp = 0.025f;


        for(int i = 0; i < leveldata.Count; i++)
        {
            float[] note = leveldata[i];
            // A gap under purp, overlaps included, joins this note to the next one; the final note
            // never joins.
            bool skip = false;
            //holding
            if (i+1 < leveldata.Count && (leveldata[i+1][0] - (note[0]+note[1])) < purp)
            { skip = true; }

            if (skip) 
            {
                held += note[1]; // will be added on next note
            }
            else
            {
                held += note[1];
                // The run length is clamped to 0.2..5, then mapped to 8*len+10: a run of 1.0 gives
                // 18, a run of 0.05 counts as 0.2 and gives 11.6, and anything over 5 gives 50.
                float heldscore = Mathf.Clamp(held, 0.2f, 5f);
                heldscore = (heldscore * 8) + 10;
                // From the 25th scored run on (notecount 24 and up), combo is pinned at 11.5, a
                // 2.15 multiplier; the increment below then stops because 11.5 is not under 10.
                if (notecount > 23)
                {
                    combo = 11.5f;
                }
                // Adds floor(base*100*(1+combo/10))*10: base 18 adds 18000 at combo 0 and 36000 at
                // combo 10.
                cscore += Mathf.FloorToInt(heldscore * 100 * ((combo*0.1f)+1.0f))*10;
                // Combo climbs by one per run up to 10, so runs 1 to 11 use multipliers 1.0 to 2.0
                // and runs 12 to 24 stay at 2.0.
                if (combo < 10)
                {
                       combo += 1f;
                }
                held = 0;
                notecount += 1;
            }
        }

        // Format "F" on an int appends two zero decimals, so 18000 prints as 18000.00.
        Debug.Log(filename + " / " + cscore.ToString("F"));
    }
}
