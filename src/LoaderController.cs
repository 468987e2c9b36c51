using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The loader scene between track select (or the level editor) and gameplay: it goes on to
/// gameplay.
/// </summary>
public class LoaderController : MonoBehaviour
{
    void Start()
    {
        SceneManager.LoadScene("gameplay");
    }
}
