using System;

/// <summary>A note-colour event kept with a chart and saved with it; nothing reads its fields.</summary>
[Serializable]
public class ColorEventData
{
}
