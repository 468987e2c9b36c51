/*
 * Collects improv zones: enterImprovZone alternately records a start and an end time, and each
 * finished pair is appended to improv_zones.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelEditor : MonoBehaviour
{
    public List<float[]> improv_zones = new List<float[]>();

    private float[] this_improv_zone = new float[2];
    private int improv_zone_index = 0; //0 is start, 1 is end, will reset to 0 once end position is successfully positioned

    public void enterImprovZone(float editor_time)
    {
        this_improv_zone[improv_zone_index] = editor_time;

        Debug.Log("improv zone: " + improv_zone_index + " / " + editor_time);

        if (improv_zone_index == 1)
        {
            improv_zone_index = 0;
            improv_zones.Add(this_improv_zone);
            // A new array is needed because the list holds the stored one; reusing it would
            // overwrite that pair.
            this_improv_zone = new float[2];
        }
        else
        {
            improv_zone_index += 1;
        }
    }
}
