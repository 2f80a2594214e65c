/*
 * Points are kept sorted by time and tangents are derived from their neighbours. A query finds the
 * segment that holds the time and blends its two ends. AddPoint leaves the tangent count short, so
 * the first query after any added point rebuilds the tangents.
 */
using System.Collections.Generic;
using UnityEngine;

//A smooth curve through points placed at times 0 to 1 (Catmull-Rom tangents, hermite between points); SpaceshipAI swoops along it
public class Curve3D {

    private List<Vector3> points = new List<Vector3>();
    private List<float> times = new List<float>();
    private List<Vector3> tangents = new List<Vector3>();

    public void AddPoint(Vector3 point, float time) {
        // The new point goes after any points with an equal time, so duplicates keep the order
        // they were added in.
        int index = 0;
        while (index < times.Count && times[index] <= time) {
            index++;
        }
        points.Insert(index, point);
        times.Insert(index, time);
    }

    public void SetTangents() {
        tangents.Clear();
        for (int i = 0; i < points.Count; i++) {
            Vector3 previous = points[Mathf.Max(i - 1, 0)];
            Vector3 next = points[Mathf.Min(i + 1, points.Count - 1)];
            // At either end the neighbour is the point itself, which gives a one-sided slope; a
            // zero span gives a flat tangent.
            float span = times[Mathf.Min(i + 1, points.Count - 1)] - times[Mathf.Max(i - 1, 0)];
            tangents.Add(span > 0 ? (next - previous) / span : Vector3.zero);
        }
    }

    public Vector3 GetPointOnCurve(float time) {
        if (points.Count == 0) {
            return Vector3.zero;
        }
        if (tangents.Count != points.Count) {
            SetTangents();
        }
        if (time <= times[0]) {
            return points[0];
        }
        for (int i = 0; i < points.Count - 1; i++) {
            if (time <= times[i + 1]) {
                float span = times[i + 1] - times[i];
                if (span <= 0) {
                    return points[i + 1];
                }
                // Example: with times 0 and 0.5, a query at 0.25 gives t = 0.5, a weight of 0.5 on
                // each point and +0.0625 and -0.0625 on the two tangents.
                float t = (time - times[i]) / span;
                float t2 = t * t, t3 = t2 * t;
                return (2 * t3 - 3 * t2 + 1) * points[i] + (t3 - 2 * t2 + t) * span * tangents[i]
                    + (-2 * t3 + 3 * t2) * points[i + 1] + (t3 - t2) * span * tangents[i + 1];
            }
        }
        return points[points.Count - 1];
    }
}
