/*
 * Draws a post-play graph from the global per-note list and defines several data shapes for track
 * listings and chart files. When the component starts, ScoreGraph reads the final entry's
 * timestamp and writes fifteen evenly spaced time labels. It then sizes the line renderer and
 * places one node and one line point per entry, all scaled into a fixed 1650 by 848 area. Each
 * entry is read by index as score, multiplier and timestamp. The remaining classes only carry
 * fields or fixed rows of track strings and hold no logic tied to the graph.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Builds the graph once, from whatever GlobalVariables.gameplay_allnotescores holds when Start
/// runs; later changes to that list are not redrawn.
/// </summary>
public class ScoreGraph : MonoBehaviour{
    /// <summary>
    /// Parent for every spawned node; node positions are set as anchored positions relative to this
    /// panel.
    /// </summary>
    public GameObject graphpanel;
    public GameObject graphnode;
    /// <summary>
    /// Must have at least fifteen children, each with a Text component, because labels are written
    /// by child index 0 through 14.
    /// </summary>
    public GameObject alltimestamps;
    /// <summary>
    /// Receives one point per entry, with the same x as the node but a y taken from the multiplier
    /// instead of the score.
    /// </summary>
    public LineRenderer multline;
    private float nodespacing;
    private float nodevspacing;
    /// <summary>
    /// Timestamp of the final entry, used as the full width of the time axis so that the last entry
    /// lands at x = panelwidth.
    /// </summary>
    private float lasttimestamp;
    /// <summary>
    /// Fixed drawing area in panel units; the time labels, node positions and line points all scale
    /// to these two numbers.
    /// </summary>
    private int panelwidth = 1650;
    private int panelheight = 848;

    private void Start(){
        grabAllData();
    }

    /// <summary>
    /// Needs a non-empty list; with zero entries the Count - 1 index below is out of range and
    /// nothing is drawn.
    /// </summary>
    private void grabAllData(){
        // The list is assumed to be in time order, since the last entry's timestamp is taken as
        // the end of the axis.
        lasttimestamp = GlobalVariables.gameplay_allnotescores[GlobalVariables.gameplay_allnotescores.Count - 1][2];
        // Divides by 14 rather than 15 so that label 0 reads 0:00 and label 14 reads exactly the
        // final timestamp; for example, 140 seconds gives one label every 10 seconds.
        float secondsPerLabel = lasttimestamp / 14f;
        for (int i = 0; i < 15; i++){
            // Truncates to whole seconds and splits them into minutes and remainder; for example,
            // i = 7 with 10 seconds per label gives 70, so minutes is 1 and seconds is 10, which
            // prints "1:10".
            int totalSeconds = (int)Mathf.Floor(i * secondsPerLabel);
            float minutes = Mathf.Floor(totalSeconds / 60f);
            int seconds = totalSeconds - (int)minutes * 60;
            string secondsText = seconds.ToString();
            // Pads single-digit seconds, so 65 seconds prints "1:05" rather than "1:5"; minutes
            // are not padded.
            if (seconds < 10){
                secondsText = "0" + secondsText;
            }
            // minutes is a whole-valued float here, so the string concatenation prints it without
            // a decimal part, as in "1".
            alltimestamps.transform.GetChild(i).GetComponent<Text>().text = minutes + ":" + secondsText;
        }
        int nodeCount = GlobalVariables.gameplay_allnotescores.Count;
        nodespacing = (float)panelwidth / (float)nodeCount;
        // One score point in vertical units: 848 / 100 = 8.48; createGraphNode doubles it because
        // only the 50 to 100 score band is drawn.
        nodevspacing = panelheight / 100f;
        // The count has to be set before the loop, because SetPosition only accepts indices below
        // positionCount.
        multline.positionCount = GlobalVariables.gameplay_allnotescores.Count;
        // Entry i becomes node "node" + i and line point i, so node names and line indices match
        // list order.
        for (int i = 0; i < GlobalVariables.gameplay_allnotescores.Count; i++){
            createGraphNode(GlobalVariables.gameplay_allnotescores[i][0], GlobalVariables.gameplay_allnotescores[i][1], GlobalVariables.gameplay_allnotescores[i][2], i);
        }
    }

    /// <summary>
    /// Maps one entry to a spawned node and one line point. x is the entry's share of the final
    /// timestamp times 1650, so x depends on time, not on the entry's index. A zero final timestamp
    /// makes that share a division by zero.
    /// </summary>
    private void createGraphNode(float score, float mult, float timestamp, int ind){
        // Passing false keeps the prefab's local layout under the panel instead of preserving its
        // world position.
        GameObject node = Instantiate<GameObject>(graphnode, graphpanel.transform, false);
        node.name = "node" + ind;
        RectTransform rect = node.GetComponent<RectTransform>();
        float progress = timestamp / lasttimestamp;
        // Clamps score into 50 to 100, so every node stays inside the panel's height; a score of
        // 30 is drawn the same as 50.
        if (score < 50f){
            score = 50f;
        } else if (score > 100f){
            score = 100f;
        }
        // Vertical scale is (score - 50) * 16.96: score 50 gives 0, score 75 gives 424 (half
        // height) and score 100 gives 848 (the top edge).
        rect.anchoredPosition3D = new Vector3(progress * panelwidth, (score - 50f) * (nodevspacing * 2f), 0f);
        // The multiplier is not clamped; the line reaches the top at a multiplier of 10 (10 / 10 *
        // 848 = 848), a multiplier of 5 gives 424, and values above 10 go past the top.
        multline.SetPosition(ind, new Vector3(progress * panelwidth, mult / 10f * panelheight, 0f));
    }
}



/// <summary>
/// A plain field holder for one track's listing text, numbers, folder and flags; it has no behavior
/// and, unlike the classes below, carries no Serializable attribute.
/// </summary>
public class SingleTrackData {
    public string trackname_long;
    public string trackname_short;
    public string year;
    public string artist;
    public string desc;
    public string genre;
    public int difficulty;
    public int tempo;
    public int length;
    public int sort_order;
    public int trackindex;
    /// <summary>
    /// Integer series kept with the track; nothing in this class fills or reads it.
    /// </summary>
    public int[] graphpoints;
    public string trackref;
    public bool json_format;
    public string track_folder;
    public bool is_favorite;
    /// <summary>
    /// Per-track score record attached to the listing; it stays null until something assigns it.
    /// </summary>
    public TrackScores user_scores;
    public bool is_paid_dlc;
}

/// <summary>
/// Serializable wrapper for a table of string rows; it starts as an empty array, so readers get
/// zero rows rather than null.
/// </summary>
[System.Serializable]
public class SongData{
    public string[][] data_tracktitles = new string[][]
    {
    };
}


/// <summary>
/// Field layout for a chart file read with integer difficulty and note spacing. The nested float
/// arrays carry their own per-row values, and the class does not check their widths.
/// </summary>
[System.Serializable]
public class SongDataCustom
{
    public int UNK1;
    public float audio_offset;
    public string author;
    public string charter;
    public float[][] bgdata;
    public string description;
    public int difficulty;
    public float endpoint;
    public string genre;
    public float[][] improv_zones;
    public LESaveableLyric[] lyrics;
    public string name;
    public float[] note_color_end;
    public float[] note_color_start;
    /// <summary>
    /// Each inner array is one note's row of floats; this class enforces no row length or ordering.
    /// </summary>
    public float[][] notes;
    public int savednotespacing;
    public string shortName;
    public float tempo;
    public int timesig;
    public string trackRef;
    public string year;
    /// <summary>
    /// Starts as an empty list rather than null, so code that walks it works even when no color
    /// events are assigned.
    /// </summary>
    public List<ColorEventData> color_events = new List<ColorEventData>();
}

/// <summary>
/// Same fields in the same order as SongDataCustom, except that difficulty and savednotespacing are
/// floats; it lets chart data holding fractional values for those two fields be loaded.
/// </summary>
[System.Serializable]
public class SongDataCustomFloats{
	public int UNK1;
	public float audio_offset;
	public string author;
	public string charter;
	public float[][] bgdata;
	public string description;
	/// <summary>
	/// Float here, where SongDataCustom uses int; this is one of only two fields that differ
	/// between the two classes.
	/// </summary>
	public float difficulty;
	public float endpoint;
	public string genre;
	public float[][] improv_zones;
	public LESaveableLyric[] lyrics;
	public string name;
	public float[] note_color_end;
	public float[] note_color_start;
	public float[][] notes;
	public float savednotespacing;
	public string shortName;
	public float tempo;
	public int timesig;
	public string trackRef;
	public string year;
	public List<ColorEventData> color_events = new List<ColorEventData>();
}

/// <summary>
/// Fixed table of seven rows, each ten strings in one shared layout: long title, short title, a
/// lowercase key, then the remaining text and numeric fields stored as strings.
/// </summary>
[System.Serializable]
public class SongDataPlaytest{
	/// <summary>
	/// Numeric-looking columns are kept as text, so any reader must parse them; one year cell in
	/// the other table reads "1840s", which would not parse as an integer.
	/// </summary>
	public string[][] data_tracktitles = new string[][]
	{
        new string[]
        {
            "Warm-Up",
            "Warm-Up",
            "warmup",
            "n/a",
            "n/a",
            "Warm-Up",
            "Warm up your trombone with this simple warm-up. Perfect for first-timers!",
            "1",
            "72",
            "100"
        },
        new string[]
        {
            "The Blue Danube Waltz",
            "Blue Danube",
            "bluedanube",
            "1866",
            "Johann Strauss II",
            "Waltz",
            "Originally considered only a mild success, this Austrian waltz has become of the most popular pieces of music in the classical repertoire.",
            "5",
            "138",
            "62"
        },
        new string[]
        {
            "Old Gray Mare",
            "Old Gray Mare",
            "mare",
            "1887",
            "Thomas F. McNulty ",
            "Folk",
            "Written by the seven-time Mayor of Baltimore, Maryland, some believe this song is about the horse ''Lady Suffolk.''",
            "5",
            "77",
            "162"
        },
        new string[]
        {
            "Trombone Skyze",
            "Trombone Skyze",
            "blowfly",
            "2021",
            "Big Honk",
            "House",
            "This electronic track is an attempt to capture what it feels like to play the trombone.",
            "4",
            "144",
            "130"
        },
        new string[]
        {
            "Also Sprach Zarathustra",
            "Zarathustra",
            "alsosprach",
            "1896",
            "Richard Strauss",
            "Tone Poem",
            "The first part of this piece, titled ''Sunrise,'' became famous after being used in the film 2001: A Space Odyssey.",
            "1",
            "86",
            "50"
        },
        new string[]
        {
            "William Tell Overture",
            "William Tell",
            "williamtell",
            "1829",
            "Gioachino Rossini",
            "Overture",
            "Originally the overture for an opera, this piece has been widely used, and widely parodied, over time.",
            "8",
            "112",
            "145"
        },
        new string[]
        {
            "Eine Kleine (CHAMP MIX)",
            "Eine (CHAMP MIX)",
            "einefinal",
            "1787",
            "Wolfgang Amadeus Mozart",
            "Remix",
            "The Trombone Champ played this so badly, while reeking of hot dogs so horrendously, that Music as we know it was destroyed and reborn.",
            "10",
            "101",
            "190"
        },
    };
}

/// <summary>
/// Holds a longer fixed table of track rows in the same ten-string layout as SongDataPlaytest, but
/// as a private field on a component, so only members of this class can read it.
/// </summary>
public class SongDataSortable : MonoBehaviour{
    /// <summary>
    /// Left empty, so adding the component does nothing at startup.
    /// </summary>
    void Start(){

    }

    /// <summary>
    /// Row order here is the order listed, not sorted by any column; several rows also appear in
    /// SongDataPlaytest with identical strings.
    /// </summary>
    private string[][] data_tracktitles = new string[][]
	{
        new string[]
        {
            "Warm-Up",
            "Warm-Up",
            "warmup",
            "n/a",
            "n/a",
            "Warm-Up",
            "Warm up your trombone with this simple warm-up. Perfect for first-timers!",
            "1",
            "72",
            "100"
        },
        new string[]
        {
            "Take Me Out To The Ball Game",
            "ballgame",
            "Ball Game",
            "1908",
            "Norworth & Von Tilzer",
            "Singalong",
            "This has become the theme song of North American baseball, although neither of the song's authors had attended a game at the time of its writing.",
            "3",
            "86",
            "60"
        },
        new string[]
        {
            "Old Gray Mare",
            "Old Gray Mare",
            "mare",
            "1887",
            "Thomas F. McNulty ",
            "Folk",
            "Written by the seven-time Mayor of Baltimore, Maryland, some believe this song is about the horse ''Lady Suffolk.''",
            "5",
            "77",
            "162"
        },
        new string[]
        {
            "Eine Kleine Nachtmuzik (Trap Mix)",
            "Eine Kleine",
            "eine",
            "1787",
            "Wolfgang Amadeus Mozart",
            "Serenade",
            "This serenade was written for strings, but we've added trombone and ''trap drums.'' Mozart would have approved.",
            "5",
            "115",
            "140"
        },

        new string[]
        {
            "Happy Birthday to You (Ska Mix)",
            "Happy Birthday",
            "birthday",
            "1893",
            "Patty & Mildred Hill",
            "Traditional",
            "The most recognized song in the English language. We've all sung this one before... but now you can play it on the trombone!",
            "5",
            "84",
            "185"
        },
        new string[]
        {
            "Trombone Skyze",
            "Trombone Skyze",
            "blowfly",
            "2021",
            "Big Honk",
            "House",
            "This electronic track is an attempt to capture what it feels like to play the trombone.",
            "4",
            "144",
            "130"
        },
        new string[]
        {
            "Dance of the Sugar Plum Fairy",
            "Sugar Plum Fairy",
            "sugarplum",
            "1892",
            "Pyotr Ilyich Tchaikovsky",
            "Ballet",
            "This piece, from the second act of The Nutcracker ballet, is instantly recognizable and has earned enormous popularity.",
            "5",
            "98",
            "120"
        },
        new string[]
        {
            "Baboons!",
            "Baboons!",
            "baboons",
            "2021",
            "Big Honk",
            "Baboonstep",
            "Baboons! Baboons! Baboons! Baboons! Baboons! Baboons! Baboons! Baboons! Baboons! Baboons! Baboons! Baboons! Baboons! Baboons! Baboons! Baboons! Baboons!",
            "6",
            "96",
            "130"
        },
        new string[]
        {
            "Also Sprach Zarathustra",
            "Zarathustra",
            "alsosprach",
            "1896",
            "Richard Strauss",
            "Tone Poem",
            "The first part of this piece, titled ''Sunrise,'' became famous after being used in the film 2001: A Space Odyssey.",
            "1",
            "86",
            "50"
        },
        new string[]
        {
            "Long-Tail Limbo",
            "Long-Tail Limbo",
            "tundra",
            "2020",
            "Max Tundra",
            "Electronic",
            "An original electronic piece written by the legendary maximalist MAX TUNDRA.",
            "5",
            "89",
            "155"
        },
        new string[]
        {
            "The Entertainer",
            "Entertainer",
            "entertainer",
            "1902",
            "Scott Joplin",
            "Piano Rag",
            "This piece, performed solo or sold as rolls for automated player pianos, sounds much better with the addition of a trombone.",
            "7",
            "77",
            "140"
        },
        new string[]
        {
            "Skip To My Lou",
            "Skip To My Lou",
            "skiptomylou",
            "1840s",
            "Unknown",
            "Squaredance",
            "Possibly derived from a Creole folk song, this dance was popular during Abraham Lincoln's youth in southern Indiana.",
            "5",
            "73",
            "140"
        },
        new string[]
        {
            "The Star-Spangled Banner",
            "Star-Spangled",
            "anthem",
            "1773",
            "Smith & Key",
            "Anthem",
            "Later given new lyrics and adopted as the National Anthem of the United States, this song was originally written in 1780 for the London's Anacreontic Society.",
            "5",
            "72",
            "90"
        },
        new string[]
        {
            "Martian Killbots!!!",
            "Martian Killbots",
            "killbots",
            "2008",
            "Big Honk",
            "Rock",
            "Martians attack in this remaster of a track from an old Big Honk album, titled ''Choose Your Own Adventure!''",
            "3",
            "120",
            "112"
        },
        new string[]
        {
            "Entry of the Gladiators",
            "Gladiators",
            "gladiators",
            "1897",
            "Julius Fucik",
            "March",
            "Named because of Fucik's personal interest in the Roman Empire, this has become one of the most widely-known pieces of circus music.",
            "8",
            "83",
            "115"
        },
        new string[]
        {
            "Hava Nagila",
            "Hava Nagila",
            "havanagila",
            "1800",
            "Abraham Zevi Idelsohn",
            "Folk",
            "One of the first modern folk songs in the Hebrew language, this has become a staple at Jewish weddings and bar/bat mitzvah celebrations.",
            "5",
            "123",
            "150"
        },
        new string[]
        {
            "William Tell Overture",
            "William Tell",
            "williamtell",
            "1829",
            "Gioachino Rossini",
            "Overture",
            "Originally the overture for an opera, this piece has been widely used, and widely parodied, over time.",
            "8",
            "112",
            "145"
        },
        new string[]
        {
            "The Blue Danube Waltz",
            "Blue Danube",
            "bluedanube",
            "1866",
            "Johann Strauss II",
            "Waltz",
            "Originally considered only a mild success, this Austrian waltz has become of the most popular pieces of music in the classical repertoire.",
            "5",
            "138",
            "62"
        },
        new string[]
        {
            "Are U Ready 4 Thiz?",
            "Are U Ready",
            "areuready",
            "2022",
            "Big Honk",
            "Doomcore",
            "An extremely dark, edgy, and cool electronic track. Are U Ready... to take on these clutch beats?",
            "7",
            "112",
            "150"
        },
        new string[]
        {
            "Stars and Stripes Forever",
            "Stars & Stripes",
            "starsandstripes",
            "1896",
            "John Philip Sousa",
            "March",
            "After a 1987 act of the U.S. Congress, this became the official National March of the United States of America.",
            "8",
            "154",
            "126"
        },
        new string[]
        {
            "SkaBIRD",
            "SkaBIRD",
            "skabone",
            "2020",
            "Big Honk",
            "Ska",
            "A ska song, because everyone online seemed to want one. Are you happy now? Please leave me alone.",
            "6",
            "167",
            "165"
        },
        new string[]
        {
            "Beethoven's Fifth Symphony",
            "Beethoven's Fifth",
            "beethovensfifth",
            "1808",
            "Ludwig Von Beethoven",
            "Symphony",
            "One of the most famous classical pieces of all time. Beethoven really killed it with this one.",
            "7",
            "101",
            "84"
        },
        new string[]
        {
            "God Save the King",
            "God Save the King",
            "godsave",
            "1744",
            "Unknown",
            "Anthem",
            "The royal anthem in most Commonwealth realms and their territories, this is also known as ''Our Country Tis Of Thee'' in the United States.",
            "2",
            "67",
            "80"
        },
        new string[]
        {
            "Rosamunde (Beer Barrel Polka)",
            "Rosamunde",
            "rosamunde",
            "1927",
            "Jaromir Vejvoda",
            "Polka",
            "This polka, originally written by a Czech musician, swept the world in popularity throughout World War II.",
            "6",
            "101",
            "128"
        },
        new string[]
        {
            "Ode to Joy",
            "Ode to Joy",
            "ode",
            "1824",
            "Beethoven",
            "Symphony",
            "Loosely based on a ode by Friedrich Schiller, this heavenly piece was adopted as the ''Anthem of Europe'' in 1972.",
            "2",
            "103",
            "120"
        },
        new string[]
        {
            "O Canada",
            "O Canada",
            "ocanada",
            "1880",
            "Calixa Lavallée",
            "Anthem",
            "Originally commissioned for the Saint-Jean-Baptiste Day banquet in 1880, this didn't become the de facto anthem until 1939.",
            "3",
            "68",
            "105"
        },
        new string[]
        {
            "Trombone Fuerte",
            "Trombone Fuerte",
            "merengue",
            "2021",
            "Big Honk",
            "Merengue",
            "Our sad attempt at composing a merengue song, a fast paced Latin American dance originating in the Dominican Republic.",
            "9",
            "85",
            "165"
        },
        new string[]
        {
            "Auld Lang Syne (CHAMP MIX)",
            "Auld Lang Syne",
            "auld",
            "1788",
            "Robert Burns",
            "Folk Song",
            "Classic folk song commonly sung on New Years, with lyrics from a Scottish poem and music based on a traditional Scots folk melody.",
            "7",
            "124",
            "145"
        },
        new string[]
        {
            "Jarabe Tapatío (Mexican Hat Dance)",
            "Jarabe Tapatío",
            "jarabe",
            "1800s",
            "Jesús González Rubio",
            "Dance",
            "Commonly performed by mariachi bands, this is the national dance of Mexico. The dance represents a courtship ritual and absolutely slaps.",
            "9",
            "81",
            "130"
        },
        new string[]
        {
            "Eine Kleine (CHAMP MIX)",
            "Eine (CHAMP MIX)",
            "einefinal",
            "1787",
            "Wolfgang Amadeus Mozart",
            "Remix",
            "The Trombone Champ played this so badly, while reeking of hot dogs so horrendously, that Music as we know it was destroyed and reborn.",
            "10",
            "101",
            "190"
        },

    };
}
