using UnityEngine;

/// <summary>
/// The trombone's note clips for the level editor's preview, one for each of the 15 note lines,
/// highest first.
/// </summary>
public class AudioClipsTromb : MonoBehaviour
{
    public AudioClip[] tclips = new AudioClip[15];
}
