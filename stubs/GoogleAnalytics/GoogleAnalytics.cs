// Stand-in for the Google Analytics plugin (no network): each event is recorded in order in Events and logged.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour
{
    public static GoogleAnalytics Instance;
    public static readonly List<(string category, string action, string label, long value)> Events = new List<(string, string, string, long)>();

    static GoogleAnalytics() { Engine.Resetting += () => { Instance = null; Events.Clear(); }; }

    private void Awake()
    {
        if (Instance != null && Instance != this) { Destroy(gameObject); return; }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void LogEvent(string category, string action, string label, long value)
    {
        Events.Add((category, action, label, value));
        Debug.Log($"Analytics: {category} / {action} / {label} / {value}");
    }
}
