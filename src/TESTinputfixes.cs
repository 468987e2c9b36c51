/*
 * Each frame works out which single key among C, X and V is held and keeps its hash in
 * last_input_hash, with 9999 meaning none or more than one.
 */
using System.Collections.Generic;
using UnityEngine;
using Rewired;

public class TESTinputfixes : MonoBehaviour
{
    List<KeyCode> toot_keys = new List<KeyCode>();
    int last_input_hash = 9999;

    void Start()
    {
        toot_keys.Add(KeyCode.C);
        toot_keys.Add(KeyCode.X);
        toot_keys.Add(KeyCode.V);
    }

    void Update()
    {
        int new_input_hash = 9999;
        int inputs = 0;

        if (Input.anyKey)
        {
            for (int i = 0; i < toot_keys.Count; i++)
            {
                if (Input.GetKey(toot_keys[i]))
                {
                    inputs++;
                    if (inputs > 1)
                    {
                        new_input_hash = 9999;
                        break;
                    }
                    new_input_hash = toot_keys[i].GetHashCode();
                }
            }
        }

        // Going straight from one held key to another yields one frame of 9999 first: C then X
        // stores 9999, then X on the next frame.
        if (last_input_hash != new_input_hash)
        {
            if (last_input_hash != 9999 && new_input_hash != 9999) // Resolve combined inputs
            {
                new_input_hash = 9999;
            }
            last_input_hash = new_input_hash;
        }
    }
}
