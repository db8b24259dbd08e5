using UnityEngine;

public static class DebugManager
{
    public static void LogPlus(string _sMessage)
    {
        Debug.Log(_sMessage);
    }

    // Draws a line on the ground plane at height _fY.
    public static void drawLineXZ(Vector2 _vFrom, Vector2 _vTo, Color _oColor, float _fY = 0.0f, float _fDuration = 0.0f)
    {
        Debug.DrawLine(new Vector3(_vFrom.x, _fY, _vFrom.y), new Vector3(_vTo.x, _fY, _vTo.y), _oColor, _fDuration);
    }
}
