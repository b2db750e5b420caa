// Stand-in for the FastLineRenderer asset (DigitalRuby.FastLineRenderer): a renderer that records the line segments it is given and logs each Apply.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DigitalRuby.FastLineRenderer
{
    public enum FastLineRendererLineJoin { None, AdjustPosition, Round }

    public class FastLineRendererProperties
    {
        public float Radius = 1.0f;
        public Color32 Color = new Color32(255, 255, 255, 255);
        public FastLineRendererLineJoin LineJoin = FastLineRendererLineJoin.None;
        public float CreationTimeSeconds;
        public void AddCreationTimeSeconds(float seconds) { CreationTimeSeconds += seconds; }
    }

    /// <summary>One segment as it was added: its ends and a copy of the properties at that moment.</summary>
    public class FastLineSegment
    {
        public Vector3 Start, End;
        public float Radius, CreationTimeSeconds;
        public Color32 Color;
        public FastLineRendererLineJoin LineJoin;
    }

    public class FastLineRenderer : MonoBehaviour
    {
        /// <summary>Segments added since the last Reset; properties so that Instantiate does not copy them.</summary>
        public List<FastLineSegment> Segments { get; } = new List<FastLineSegment>();
        /// <summary>How many of the segments an Apply has made visible.</summary>
        public int AppliedCount { get; private set; }

        public void Reset() { Segments.Clear(); AppliedCount = 0; }

        /// <summary>A continuous line through the points; the callback runs after each segment and may change the properties for the next.</summary>
        public void AddLine(FastLineRendererProperties props, IEnumerable<Vector3> points, Action<FastLineRendererProperties> callback, bool startCap = true, bool endCap = true)
        {
            var list = new List<Vector3>(points);
            for (int i = 0; i + 1 < list.Count; i++) Add(props, list[i], list[i + 1], callback);
        }

        /// <summary>Separate segments from consecutive pairs of points; the callback runs after each segment.</summary>
        public void AddLines(FastLineRendererProperties props, IEnumerable<Vector3> points, Action<FastLineRendererProperties> callback, bool startCap = true, bool endCap = true)
        {
            var list = new List<Vector3>(points);
            for (int i = 0; i + 1 < list.Count; i += 2) Add(props, list[i], list[i + 1], callback);
        }

        public void Apply()
        {
            AppliedCount = Segments.Count;
            Debug.Log("FastLineRenderer: " + AppliedCount + " line segments applied");
        }

        void Add(FastLineRendererProperties p, Vector3 start, Vector3 end, Action<FastLineRendererProperties> callback)
        {
            Segments.Add(new FastLineSegment { Start = start, End = end, Radius = p.Radius, CreationTimeSeconds = p.CreationTimeSeconds, Color = p.Color, LineJoin = p.LineJoin });
            callback?.Invoke(p);
        }
    }
}
