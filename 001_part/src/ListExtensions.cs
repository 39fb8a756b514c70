/*
 * Picks a random element; Random.Range leaves out the int upper bound, and a null or empty list
 * logs a warning and returns default(T).
 */
using System.Collections.Generic;
using UnityEngine;

public static class ListExtensions
{
    public static T GetRandom<T>(this List<T> list)
    {
        if (list == null || list.Count == 0)
        {
            Debug.LogWarning("Tried to GetRandom from an empty list.");
            return default;
        }

        return list[Random.Range(0, list.Count)];
    }
}
