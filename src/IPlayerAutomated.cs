using UnityEngine;

public enum eTargetAfterCancelAutomated
{
    Move = 0,
    MoveBall,
}

/// <summary>
/// A running automated action of a player: how long it still takes and where it leaves him.
/// </summary>
public interface IPlayerAutomated
{
    float GetTimeLeft();
    Vector2 GetFinalPosition();
}
