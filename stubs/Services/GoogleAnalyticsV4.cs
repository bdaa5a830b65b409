// Stand-in for the Google Analytics v4 Unity plugin: the component on the "GAv4" prefab; it prints what it is asked to log.
using System;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour {
    public static GoogleAnalyticsV4 instance;

    void Awake() {
        instance = this;
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value) {
        Console.WriteLine("[GA] event " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);
    }

    public void LogException(string exceptionDescription, bool isFatal) {
        Console.WriteLine("[GA] exception " + exceptionDescription + (isFatal ? " (fatal)" : ""));
    }

    public void LogScreen(string title) {
        Console.WriteLine("[GA] screen " + title);
    }
}
