/*
 * Sends one range event to the Steam timeline from six text fields, doing nothing until
 * SteamManager reports initialization. Priority goes through int.Parse then a cast to uint, so
 * "-1" becomes 4294967295. Text that fails to parse throws before the call is made.
 */
using UnityEngine;
using Steamworks;
using UnityEngine.UI;

public class TESTINGSteamTimeline : MonoBehaviour
{
    public InputField txtfield_name;
    public InputField txtfield_desc;
    public InputField txtfield_icon;
    public InputField txtfield_priority;
    public InputField txtfield_offset;
    public InputField txtfield_duration;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void testTimelineRange() 
    {
        if (!SteamManager.Initialized) { return; }

        // The clip priority is always Featured, whatever the priority field says.
        SteamTimeline.AddRangeTimelineEvent(txtfield_name.text, txtfield_desc.text, txtfield_icon.text, (uint)int.Parse(txtfield_priority.text), float.Parse(txtfield_offset.text), float.Parse(txtfield_duration.text), ETimelineEventClipPriority.k_ETimelineEventClipPriority_Featured);
    }
}
