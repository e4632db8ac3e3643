/*
 * Piecewise cubic Bezier curve kept as one flat list of control points: indices 0, 3, 6, … are
 * anchors and the two points between them are handles, so n curves use 3n + 1 points. The modes
 * list holds one mode per anchor, indexed by (index + 1) / 3. EnforceMode uses it after each edit
 * to reshape the opposite handle: Free leaves it, Aligned keeps only direction, and other modes
 * copy the full tangent. GetPoint, GetVelocity and GetNormale map a global t in 0..1 onto one
 * curve. With loop set, the first and last anchors are kept together.
 */
using System.Collections.Generic;
using UnityEngine;

public class BezierSpline : MonoBehaviour
{
    // ALL bezierpoints
    [SerializeField]
    private List<Vector3> points = new List<Vector3>();

    // ALL modes
    [SerializeField()]
    private List<BezierControlPointMode> modes = new List<BezierControlPointMode>();

    // is spline looped
    [SerializeField()]
    private bool loop;

    /// <summary>
    /// Gets the points.
    /// </summary>
    /// <value>The points.</value>
    public List<Vector3> Points
    {
        get
        {
            return points;
        }
    }

    /// <summary>
    /// Gets the modes.
    /// </summary>
    /// <value>The modes.</value>
    public List<BezierControlPointMode> Modes
    {
        get
        {
            return modes;
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="BezierSpline"/> is loop.
    /// </summary>
    /// <value><c>true</c> if loop; otherwise, <c>false</c>.</value>
    public bool Loop
    {
        get
        {
            return loop;
        }

        set
        {
            loop = value;
            if (value == true)
            {
                // Gives the last anchor the first anchor's mode, then reapplies point 0 so the
                // last anchor snaps onto it.
                modes[modes.Count - 1] = modes[0];
                SetControlPoint(0, points[0]);
            }
        }
    }

    /// <summary>
    /// Gets the control point count.
    /// </summary>
    /// <value>The control point count.</value>
    public int ControlPointCount
    {
        get
        {
            return points.Count;
        }
    }

    /// <summary>
    /// Gets the curve count.
    /// </summary>
    /// <value>The curve count.</value>
    public int CurveCount
    {
        get
        {
            // Integer division, e.g. 7 points give 2 curves and 4 points give 1.
            return (points.Count - 1) / 3;
        }
    }

    /// <summary>
    /// Replaces the contents of the existing lists; the Vector2 version adds points with z set to
    /// 0.
    /// </summary>
    public static void SetPoints(BezierSpline spline, Vector2[] basePoints, BezierControlPointMode[] modes)
    {
        spline.Points.Clear();
        spline.Modes.Clear();
        for (int i = 0; i < basePoints.Length; i++)
        {
            spline.Points.Add(basePoints[i]);
        }

        for (int i = 0; i < modes.Length; i++)
        {
            spline.Modes.Add(modes[i]);
        }
    }

    public static void SetPoints(BezierSpline spline, Vector3[] basePoints, BezierControlPointMode[] modes)
    {
        spline.Points.Clear();
        spline.Modes.Clear();

        for (int i = 0; i < basePoints.Length; i++)
        {
            spline.Points.Add(basePoints[i]);
        }

        for (int i = 0; i < modes.Length; i++)
        {
            spline.Modes.Add(modes[i]);
        }
    }

    /// <summary>
    /// Gets the control point.
    /// </summary>
    /// <returns>The control point.</returns>
    /// <param name="index">Index.</param>
    public Vector3 GetControlPoint(int index)
    {
        return points[index];
    }

    /// <summary>
    /// Sets the control point.
    /// </summary>
    /// <param name="index">Index.</param>
    /// <param name="point">Point.</param>
    public void SetControlPoint(int index, Vector3 point)
    {
        // Moving an anchor carries its neighbouring handles by the same delta so the curve shape
        // around it is kept.
        if (index % 3 == 0)
        {
            Vector3 delta = point - points[index];
            if (loop)
            {
                // In a loop, anchor 0 and the last anchor act as one point, so moving either moves
                // both plus the handles on each side.
                if (index == 0)
                {
                    points[1] += delta;
                    points[points.Count - 2] += delta;
                    points[points.Count - 1] = point;
                }
                else if (index == points.Count - 1)
                {
                    points[0] = point;
                    points[1] += delta;
                    points[index - 1] += delta;
                }
                else
                {
                    points[index - 1] += delta;
                    points[index + 1] += delta;
                }
            }
            else
            {
                if (index > 0)
                {
                    points[index - 1] += delta;
                }
                if (index + 1 < points.Count)
                {
                    points[index + 1] += delta;
                }
            }
        }
        points[index] = point;
        // Runs after the move so the opposite handle follows this anchor's mode.
        EnforceMode(index);
    }

    /// <summary>
    /// Gets the point.
    /// </summary>
    /// <returns>The point.</returns>
    /// <param name="t">T.</param>
    public Vector3 GetPoint(float t)
    {
        int i;
        // t of 1 or more uses the last curve at local t 1. Otherwise t is scaled by CurveCount: 2
        // curves and t 0.7 give 1.4, i.e. curve 1, start index 3, local t 0.4.
        if (t >= 1f)
        {
            t = 1f;
            i = points.Count - 4;
        }
        else
        {
            t = Mathf.Clamp01(t) * CurveCount;
            i = (int)t;
            t -= i;
            i *= 3;
        }

        return Bezier.GetPoint(points[i], points[i + 1], points[i + 2], points[i + 3], t);
    }

    /// <summary>
    /// Gets the velocity.
    /// </summary>
    /// <returns>The velocity.</returns>
    /// <param name="t">T.</param>
    public Vector3 GetVelocity(float t)
    {
        int i;
        if (t >= 1f)
        {
            t = 1f;
            i = points.Count - 4;
        }
        else
        {
            t = Mathf.Clamp01(t) * CurveCount;
            i = (int)t;
            t -= i;
            i *= 3;
        }

        // Each index is clamped into its own slot of a valid four-point window before taking the
        // derivative.
        return Bezier.GetFirstDerivative(points[Mathf.Clamp(i, 0, points.Count - 4)], points[Mathf.Clamp(i + 1, 1, points.Count - 3)], points[Mathf.Clamp(i + 2, 2, points.Count - 2)], points[Mathf.Clamp(i + 3, 3, points.Count - 1)], t);
    }

    /// <summary>
    /// Gets the length.
    /// </summary>
    /// <returns>The length.</returns>
    /// <param name="step">Step.</param>
    public float GetLength(float step = 0.001f)
    {
        float distance = 0;
        float tValue = 0;
        Vector3 lastPosition = GetPoint(0f);

        // Sums chord lengths between samples at 0, step, 2·step, … while t < 1, so the final
        // stretch up to t = 1 is not added; step 0.001 takes about 1000 samples.
        while (tValue < 1)
        {
            Vector3 curPos = GetPoint(tValue);
            distance += System.Math.Abs((curPos - lastPosition).magnitude);

            lastPosition = curPos;
            tValue += step;
        }

        return distance;
    }

    /// <summary>
    /// Gets the direction.
    /// </summary>
    /// <returns>The direction.</returns>
    /// <param name="t">T.</param>
    public Vector3 GetDirection(float t)
    {
        return GetVelocity(t).normalized;
    }


    public Vector3 GetNormale(float t)
    {
        // Rotates the unit tangent 90 degrees counterclockwise about z, e.g. (1,0,0) becomes
        // (0,1,0).
        return Quaternion.Euler(0, 0, 90) * GetDirection(t);
    }

    /// <summary>
    /// Reset this instance.
    /// </summary>
    public void Reset()
    {
        // One straight curve along x from 1 to 4, with Free modes at both anchors.
        points.Clear();
        points.Add(new Vector3(1f, 0f));
        points.Add(new Vector3(2f, 0f));
        points.Add(new Vector3(3f, 0f));
        points.Add(new Vector3(4f, 0f));
        modes.Clear();
        modes.Add(BezierControlPointMode.Free);
        modes.Add(BezierControlPointMode.Free);
    }

    /// <summary>
    /// Sets the points in range.
    /// </summary>
    /// <param name="newPoints">New points.</param>
    /// <param name="startRange">Start range.</param>
    /// <param name="length">Length.</param>
    public void SetPointsInRange(Vector2[] newPoints, int startRange = 0, int length = 0)
    {
        // length is an exclusive end index, not a count: start 2, length 5 copies indices 2..4.
        // One Free mode is added per copied point.
        points.Clear();
        modes.Clear();
        for (int i = startRange; i < length; i++)
        {
            points.Add(new Vector3(newPoints[i].x, newPoints[i].y, 0));
            modes.Add(BezierControlPointMode.Free);
        }
    }

    /// <summary>
    /// Adds the curve.
    /// </summary>
    public void AddCurve(float offset, int pointIndex, bool toLeft)
    {
        // Snaps pointIndex to an anchor: offset 1 moves back to the previous anchor, offset 2
        // moves on to the next one.
        int pointMod3 = pointIndex % 3;

        if (pointMod3 != 0)
        {
            if (pointMod3 == 1)
            {
                pointIndex--;
            }
            else if (pointMod3 == 2)
            {
                pointIndex++;
            }
        }

        Vector3 point = points[pointIndex];

        if (!toLeft)
        {
            pointIndex++;
        }

        // Adds three points stepping offset further in x each time. For toLeft each insert goes at
        // the same index, so from left to right they end as x-3o, x-2o, x-o, anchor; otherwise
        // they follow the anchor as x+o, x+2o, x+3o. The new mode is appended at the end.
        for (int i = 0; i < 3; i++)
        {
            point.x += toLeft ? -offset : offset;
            if (toLeft)
            {
                points.Insert(pointIndex, point);
            }
            else
            {
                points.Insert(pointIndex + i, point);
            }
        }
        modes.Add(BezierControlPointMode.Free);
    }

    /// <summary>
    /// Removes the curve.
    /// </summary>
    public void RemoveCurve()
    {
        // Removes the last three points and the last mode, but only while more than one curve
        // remains.
        if (points.Count - 4 > 0)
        {
            for (int i = 0; i < 3; i++)
            {
                points.RemoveAt(points.Count - 1);
            }
            modes.RemoveAt(modes.Count - 1);
        }
    }

    /// <summary>
    /// Makes the horizontal.
    /// </summary>
    public void MakeHorizontal()
    {
        //right
        Vector3 basePoint = Points[0];
        // Anchors are moved first, because moving an anchor drags its handles; the handles are
        // then set explicitly.
        for (int i = 3; i < Points.Count; i += 3)
        {
            SetControlPoint(i, new Vector3(Points[i].x, basePoint.y));
        }

        // center
        for (int i = 0; i < Points.Count - 1; i += 3)
        {
            SetControlPoint(i + 1, new Vector3(Points[i + 1].x, basePoint.y));
            SetControlPoint(i + 2, new Vector3(Points[i + 2].x, basePoint.y));
        }
    }

    /// <summary>
    /// Makes the vertical.
    /// </summary>
    public void MakeVertical()
    {
        //right
        Vector3 basePoint = Points[0];
        for (int i = 3; i < Points.Count; i += 3)
        {
            SetControlPoint(i, new Vector3(basePoint.x, Points[i].y));
        }

        // center
        for (int i = 0; i < Points.Count - 1; i += 3)
        {
            SetControlPoint(i + 1, new Vector3(basePoint.x, Points[i + 1].y));
            SetControlPoint(i + 2, new Vector3(basePoint.x, Points[i + 2].y));
        }
    }

    /// <summary>
    /// Gets the control point mode.
    /// </summary>
    /// <returns>The control point mode.</returns>
    /// <param name="index">Index.</param>
    public BezierControlPointMode GetControlPointMode(int index)
    {
        // Maps a point to the anchor it belongs to, e.g. indices 2, 3 and 4 all map to mode 1.
        return modes[(index + 1) / 3];
    }

    /// <summary>
    /// Sets the control point mode.
    /// </summary>
    /// <param name="index">Index.</param>
    /// <param name="mode">Mode.</param>
    public void SetControlPointMode(int index, BezierControlPointMode mode)
    {
        // In a loop, mode 0 and the last mode describe the same joined anchor, so setting one also
        // sets the other.
        int modeIndex = (index + 1) / 3;
        modes[modeIndex] = mode;
        if (loop)
        {
            if (modeIndex == 0)
            {
                modes[modes.Count - 1] = mode;
            }
            else if (modeIndex == modes.Count - 1)
            {
                modes[0] = mode;
            }
        }
        EnforceMode(index);
    }

    /// <summary>
    /// Enforces the mode.
    /// </summary>
    /// <param name="index">Index.</param>
    private void EnforceMode(int index)
    {
        int modeIndex = (index + 1) / 3;
        BezierControlPointMode mode = modes[modeIndex];
        // Free anchors, and the two ends of an open spline, have no opposite handle to adjust.
        if (mode == BezierControlPointMode.Free || !loop && (modeIndex == 0 || modeIndex == modes.Count - 1))
        {
            return;
        }

        int middleIndex = modeIndex * 3;
        int fixedIndex, enforcedIndex;
        // The handle on the edited side stays fixed and the other is recomputed, e.g. middle 3
        // with index 4 fixes 4 and rewrites 2; in a loop the indices wrap past the ends.
        if (index <= middleIndex)
        {
            fixedIndex = middleIndex - 1;

            if (fixedIndex < 0)
            {
                fixedIndex = points.Count - 2;
            }

            enforcedIndex = middleIndex + 1;

            if (enforcedIndex >= points.Count)
            {
                enforcedIndex = 1;
            }
        }
        else
        {
            fixedIndex = middleIndex + 1;

            if (fixedIndex >= points.Count)
            {
                fixedIndex = 1;
            }

            enforcedIndex = middleIndex - 1;

            if (enforcedIndex < 0)
            {
                enforcedIndex = points.Count - 2;
            }
        }

        Vector3 middle = points[middleIndex];
        Vector3 enforcedTangent = middle - points[fixedIndex];
        if (mode == BezierControlPointMode.Aligned)
        {
            // Aligned keeps the enforced handle's own length and takes only the direction.
            enforcedTangent = enforcedTangent.normalized * Vector3.Distance(middle, points[enforcedIndex]);
        }
        // Mirrors the fixed handle through the anchor: middle (0,0) with fixed (-1,0) gives (1,0),
        // or (3,0) when Aligned and the old distance was 3.
        points[enforcedIndex] = middle + enforcedTangent;
    }
}
