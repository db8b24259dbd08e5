using UnityEngine;

// A debug log shown over the game; here it goes to the log.
public static class OnScreenLog
{
    public static void Add(string _sMessage)
    {
        Debug.Log(_sMessage);
    }
}
