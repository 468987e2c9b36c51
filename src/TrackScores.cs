/// <summary>
/// Serializable record of one track's tag, five score slots and letter grade.
/// </summary>
[System.Serializable]
public class TrackScores
{
    public string tracktag = "";
    public int[] scores = new int[5];
    public string letter_grade = "-";

    public TrackScores () { }
}
