/*
 * Serializable record of one track's display and sorting data: titles, artist, year, genre,
 * description, difficulty, length and tempo.
 */
using System;

[Serializable]
public class SavedLevelMetadata
{
    public string trackname_long;
    public string trackname_short;
    public string year;
    public string artist;
    public string description;
    public string genre;
    public int difficulty;
    public int length;
    public int tempo;
    public int sort_order;
    public string sort_group;
}
