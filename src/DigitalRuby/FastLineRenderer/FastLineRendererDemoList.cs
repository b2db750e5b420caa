/*
 * Builds two demo drawings on one FastLineRenderer when the scene starts: a zigzag polyline of 50
 * points and 10 pairs of random points. Only the continuous builder calls Reset, so Start runs it
 * first and the segment builder then adds to the same renderer. Each builder ends with Apply.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DigitalRuby.FastLineRenderer
{
    /// <summary>
    /// Demos a continuous line through a list and distinct segments from a list.
    /// </summary>
    public class FastLineRendererDemoList : MonoBehaviour
    {
        public FastLineRenderer LineRenderer;
        private void CreateContinuousLineFromList()
        {
            LineRenderer.Reset();
            List<Vector3> points = new List<Vector3>();
            for (int i = 0; i < 50; i++)
            {
                // x steps by 10 from -200, and y alternates. Even i gives 100 and odd i gives 100
                // + 150 * -1 = -50, so the zigzag runs from (-200,100) to (290,-50).
                points.Add(new Vector3(-200.0f + (i * 10.0f), 100.0f + (150.0f * -(i % 2)), 0.0f));
            }
            FastLineRendererProperties props = new FastLineRendererProperties();
            props.Radius = 0.1f;
            props.LineJoin = FastLineRendererLineJoin.Round;
            // Each call of the callback changes the props object captured above. It sets a random
            // opaque colour, adds 0.1 s to the creation time and adds 0.05 to the radius. Integer
            // Random.Range excludes 256, so each channel fits in a byte.
            LineRenderer.AddLine(props, points, (_props) =>
            {
                // to give a neat wave effect, each segment of the line will tween on the x and y radius of the line
                // and have a different creation time
                props.Color = new Color32((byte)Random.Range(0, 256), (byte)Random.Range(0, 256), (byte)Random.Range(0, 256), 255);
                props.AddCreationTimeSeconds(0.1f);
                props.Radius += 0.05f;
            });
            LineRenderer.Apply();
        }

        private void CreateDistinctSegmentsFromList()
        {
            List<Vector3> points = new List<Vector3>();
            // Each pass adds two independent random points inside x -150..150 and y -100..100,
            // giving 20 points in all.
            for (int i = 0; i < 10; i++)
            {
                float x = Random.Range(-150.0f, 150.0f);
                float y = Random.Range(-100.0f, 100.0f);
                points.Add(new Vector3(x, y, 0.0f));
                x = Random.Range(-150.0f, 150.0f);
                y = Random.Range(-100.0f, 100.0f);
                points.Add(new Vector3(x, y, 0.0f));
            }
            FastLineRendererProperties props = new FastLineRendererProperties();
            // Each call sets a random colour and a radius between 0.25 and 1, and pushes the
            // creation time 1 s past the previous call.
            LineRenderer.AddLines(props, points, (_props) =>
            {
                 props.Color = new Color32((byte)Random.Range(0, 256), (byte)Random.Range(0, 256), (byte)Random.Range(0, 256), 255);
                 props.Radius = Random.Range(0.25f, 1.0f);
                props.AddCreationTimeSeconds(1.0f);
            });
            LineRenderer.Apply();
        }

        private void Start()
        {
            CreateContinuousLineFromList();
            CreateDistinctSegmentsFromList();
        }

        private void Update()
        {
        }
    }
}
