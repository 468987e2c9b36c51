/*
 * An empty MonoBehaviour; its Start and Update hooks do nothing.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class TrackCollectionMetadata : MonoBehaviour
{
    void Start() {
    }


    void Update()
    {
    }
}
