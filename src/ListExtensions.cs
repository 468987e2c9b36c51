using System.Collections.Generic;

/// <summary>
/// Shuffle for lists, in place, as SaverLoader.ShuffleArray does for arrays.
/// </summary>
public static class ListExtensions
{
    public static void Shuffle<T>(this IList<T> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            T temp = list[i];
            int rand1 = UnityEngine.Random.Range(i, list.Count);
            list[i] = list[rand1];
            list[rand1] = temp;
        }
    }
}
