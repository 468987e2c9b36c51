using UnityEngine;

/// <summary>
/// The menu music's mute: its music sources follow localsave.mute_menu_music.
/// </summary>
public class MuteBtn : MonoBehaviour
{
    public AudioSource[] musicsources;

    void Start()
    {
        reInitializeMute();
    }

    public void reInitializeMute()
    {
        foreach (AudioSource source in musicsources)
        {
            if (source)
            {
                source.mute = GlobalVariables.localsave.mute_menu_music;
            }
        }
    }
}
