using UnityEngine;

/// <summary>
/// The Switch build's gameplay controller, which stands where GameController stands in this windows
/// build: the curtains and the pause menu turn to it only when the scene holds no GameController.
/// </summary>
public class GameControllerSwitch : MonoBehaviour
{
    public bool quitting;
    public bool retrying;

    /// <summary>Lets go of the scene's loaded music before the scene changes.</summary>
    public void unloadBundles()
    {
        foreach (AudioSource source in FindObjectsOfType<AudioSource>())
        {
            source.Stop();
            source.clip = null;
        }
    }

    public void pauseRetryLevel()
    {
        retrying = true;
        quitting = true;
        FindObjectOfType<CurtainController>().transitionOut();
    }

    public void pauseQuitLevel()
    {
        quitting = true;
        FindObjectOfType<CurtainController>().transitionOut();
    }
}
