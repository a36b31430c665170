/*
 * Shared helpers: the level-up cost curve, coroutines for delayed calls and timed value
 * interpolation, an in-place list shuffle and enum listing.
 */
using System.Collections;
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

public static class GameUtils
{
    public static float AmountForLevelUp(int level)
    {
        // The multiplier triples from level 11: level 10 needs 10*11*1200 = 132000, and level 11
        // needs 11*12*3600 = 475200.
        if (level >= 11)
        {
            return level * (level + 1) * 3600f;
        }
        else
        {
            return level * (level + 1) * 1200f;
        }
    }

    public static IEnumerator WaitFor(float time, Action afterWait)
    {
        yield return new WaitForSeconds(time);
        if (afterWait != null) afterWait();
    }

    public static IEnumerator SmoothChange(float from, float to, float time, Action<float> callback, Action handler = null)
    {
        if (callback == null)
        {
            yield break;
        }
        if (time <= 0f)
        {
            callback(to);
        }
        
        float t = 0.0f;

        while (t < time)
        {
            t += Time.deltaTime;
            // On the last frame t / time passes 1 and Lerp clamps it; the call after the loop then
            // delivers exactly to before handler runs.
            callback(Mathf.Lerp(from, to, t / time));
            yield return null;
        }
        
        callback(to);
        if (handler != null) handler();
    }

    /// <summary>
    /// Shuffles the list in place (Fisher-Yates), drawing from UnityEngine.Random.
    /// </summary>
    public static void Shuffle<T>(this List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            // Range's int maximum is exclusive, so i + 1 lets j equal i.
            int j = UnityEngine.Random.Range(0, i + 1);
            T item = list[i];
            list[i] = list[j];
            list[j] = item;
        }
    }

    public static IEnumerable<T> GetEnumValues<T>()
    {
        return Enum.GetValues(typeof(T)).Cast<T>();
    }
}
