/*
 * Serializable record of lyric text and the bar it belongs to.
 */
using UnityEngine;

[System.Serializable]
public class LESaveableLyric
{
    public float bar;
    public string text;
}
