/*
 * Static 2D vector helpers for Unity: perpendiculars, point-to-segment distances, a segment
 * crossing test and projection onto a line. pointReached reuses the segment distance to measure
 * against a whole step of movement. The crossing test writes each segment's line in normal form,
 * solves the two equations, then checks the solved point lies within both segments.
 */
using UnityEngine;
using UnityEngine.UI;

public static class Math2D 
{
    /// <summary>
    /// Rotates 90 degrees counterclockwise and keeps the length, e.g. (1,0) becomes (0,1).
    /// </summary>
    public static Vector2 getLeft(this Vector2 _vVector)
    {
        return new Vector2(-_vVector.y, _vVector.x);
    }

    /// <summary>
    /// Rotates 90 degrees clockwise, e.g. (1,0) becomes (0,-1).
    /// </summary>
    public static Vector2 getRight(this Vector2 _vVector)
    {
        return new Vector2(_vVector.y, -_vVector.x);
    }
    
    public static bool pointReached(Vector2 _vPreviousPos, Vector2 _vPos, Vector2 _vTarget, float _fDistance = 0.2f)
    {
        // Measures to the segment from the previous to the current position, so a target passed
        // partway along the step still counts.
        return getDistanceToSegment(_vTarget, _vPreviousPos, _vPos) < _fDistance;
    }
    
    public static float getDistanceToSegment(this Vector2 p, Vector2 v, Vector2 w)
    {
        float l = Vector2.SqrMagnitude(v - w);
        // A near-zero squared length means both ends coincide, so the distance to v is used.
        if (l.approximately(0f)) return Vector2.Distance(p, v);
        // t is clamped to [0,1] so points past an end measure to that end; v=(0,0), w=(2,0),
        // p=(3,1) gives t=1.5, clamped to 1, projection (2,0), distance about 1.414.
        float t = Mathf.Max(0, Mathf.Min(1, Vector2.Dot(p - v, w - v) / l));
        Vector2 projection = v + t * (w - v);
        return Vector2.Distance(p, projection);
    }
    
    public static float getSqrDistanceToSegment(this Vector2 p, Vector2 v, Vector2 w)
    {
        float l = Vector2.SqrMagnitude(v - w);
        if (l.approximately(0f)) return Vector2.SqrMagnitude(p - v);
        float t = Mathf.Max(0, Mathf.Min(1, Vector2.Dot(p - v, w - v) / l));
        Vector2 projection = v + t * (w - v);
        return (p - projection).sqrMagnitude;
    }
    
    public static bool isIntersecting(Vector2 _v1s, Vector2 _v1e, Vector2 _v2s, Vector2 _v2e)
    {
        // The computed point is discarded.
        Vector2 v_dump = Vector2.zero;
        return isIntersecting(_v1s, _v1e, _v2s, _v2e, ref v_dump);
    }
    
    public static bool isIntersecting(Vector2 _v1s, Vector2 _v1e, Vector2 _v2s, Vector2 _v2e, ref Vector2 _vIntersectingPoint)
    {
        Vector2 vD1 = _v1e - _v1s;
        vD1.Normalize();
        Vector2 vD2 = _v2e - _v2s;
        vD2.Normalize();

        // Each line becomes a*x + b*y = k, with (a,b) the unit direction rotated left.
        Vector2 vNormal1 = new Vector2(-vD1.y, vD1.x);
        Vector2 vNormal2 = new Vector2(-vD2.y, vD2.x);

        float a1 = vNormal1.x;
        float b1 = vNormal1.y;
        float a2 = vNormal2.x;
        float b2 = vNormal2.y;

        float fD1k = a1 * _v1s.x + b1 * _v1s.y;
        float fD2k = a2 * _v2s.x + b2 * _v2s.y;

        if (IsParallel(vNormal1, vNormal2)) return false;
        // Also returns false when _v2s lies on the first segment's line.
        if (IsOrthogonal(_v1s - _v2s, vNormal1)) return false;
        
        // Cramer's rule on the two line equations; the parallel check above keeps the denominator
        // from being zero.
        float x = (b2 * fD1k - b1 * fD2k) / (a1 * b2 - b1 * a2);
        float y = (-a2 * fD1k + a1 * fD2k) / (a1 * b2 - b1 * a2);
        _vIntersectingPoint = new Vector2(x, y);

        if (IsBetween(_v1s, _v1e, _vIntersectingPoint) && IsBetween(_v2s, _v2e, _vIntersectingPoint)) return true;
        
        return false;
    }
    
    static bool IsParallel(Vector2 v1, Vector2 v2)
    {
        if (Vector2.Angle(v1, v2) == 0.0f || Vector2.Angle(v1, v2) == 180.0f) return true;
        return false;
    }

    static bool IsOrthogonal(Vector2 v1, Vector2 v2)
    {
        if (Mathf.Abs(Vector2.Dot(v1, v2)) < 0.000001f) return true;
        return false;
    }
    
    /// <summary>
    /// Requires c on b's side of a and no farther from a than b; c equal to a gives a dot of 0 and
    /// returns false.
    /// </summary>
    static bool IsBetween(Vector2 a, Vector2 b, Vector2 c)
    {
        bool bBetween = false;
        
        Vector2 vAB = b - a;
        Vector2 vAC = c - a;
        
        if (Vector2.Dot(vAB, vAC) > 0)
        {
            if(vAB.sqrMagnitude >= vAC.sqrMagnitude)
            {
                bBetween = true;
            }
        }
        
        return bBetween;
    }

    public static Vector2 projectPointOnLine(Vector2 _vP, Vector2 _v1, Vector2 _v2)
    {
        float m = (_v2.y - _v1.y) / (_v2.x - _v1.x);
        float q = _v1.y - (m * _v1.x);

        // Foot of the perpendicular from _vP to y = m*x + q; for m=1, q=0, P=(2,0) this gives
        // (1,1).
        float x = (m * _vP.y + _vP.x - m * q) / (m * m + 1);
        float y = (m * m * _vP.y + m * _vP.x + q) / (m * m + 1);

        Vector2 projection;
        projection.x = x;
        projection.y = y;
        return projection;
    }
}
