// Stand-in for the Google Analytics plugin (GoogleAnalyticsV3): records each event and logs it, sends nothing.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    public class Event
    {
        public string Category, Action, Label;
        public long Value;
        public override string ToString() => Category + " / " + Action + " / " + Label + " / " + Value;
    }

    /// <summary>Every event logged by any instance, oldest first.</summary>
    public static readonly List<Event> Events = new List<Event>();

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        var e = new Event { Category = eventCategory, Action = eventAction, Label = eventLabel, Value = value };
        Events.Add(e);
        Debug.Log("Analytics event: " + e);
    }
}
