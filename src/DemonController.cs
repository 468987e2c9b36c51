/*
 * Sets a character's pose by name through its Animator: layer 0 plays a body idle state and layer
 * 1 a face state. Start caches the Animator and shows the asking pose after 0.15 s.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Steamworks;
using UnityEngine.UI;

public class DemonController : MonoBehaviour
{


	Animator danims;


    void Start()
    {
        
        danims = gameObject.GetComponent<Animator>();
        

        Invoke("initiatePose", 0.15f);
    }

    void initiatePose()
    {
        doPose("asking");
    }
    
    /// <summary>
    /// Each known name plays one body state and one face state, then returns. Several poses share a
    /// body state, and an unknown name changes nothing.
    /// </summary>
    public void doPose(string pose)
    {
        if (pose == "happy")
        {
            danims.Play("IdleDefault", 0);
            danims.Play("FaceHappy", 1);
            return;
        }
        if (pose == "asking")
        {
            danims.Play("IdleIdea", 0);
            danims.Play("FaceAsking", 1);
            return;
        }
        if (pose == "sad")
        {
            danims.Play("IdleSad", 0);
            danims.Play("FaceSad", 1);
            return;
        }
        if (pose == "idea")
        {
            danims.Play("IdleIdea", 0);
            danims.Play("FaceIdea", 1);
            return;
        }
        if (pose == "evil")
        {
            danims.Play("IdleIdea", 0);
            danims.Play("FaceEvil", 1);
            return;
        }
        if (pose == "thinking")
        {
            danims.Play("IdleDefault", 0);
            danims.Play("FaceThinking", 1);
            return;
        }
        if (pose == "thinkingatplayer")
        {
            danims.Play("IdleSad", 0);
            danims.Play("FaceThinkingAtPlayer", 1);
            return;
        }
    }
}
