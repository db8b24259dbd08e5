using System;
using UnityEngine;

/// <summary>
/// The movement tuning of one player: speeds with and without the ball, sprint, acceleration,
/// turning and the distances used by motions and contacts.
/// </summary>
[Serializable]
public class PlayerStats
{
    public float MAXSPEED = 7.0f;
    public float SPRINT_MAXSPEED = 8.5f;
    public float BALL_MAXSPEED = 6.0f;
    public float BALL_SPRINT_MAXSPEED = 7.5f;
    public float GK_MAXSPEED = 6.0f;
    // Speed factor while pushing against a rival.
    public float CONTACT_SPEED_MULTIPLIER = 0.8f;
    public float ACCELERATION = 20.0f;
    public float STRONG_DECELERATION = 6.0f;
    public float ROTATE_SPEED_DEGREES_PER_SECOND = 720.0f;
    public float MOTION_HIT_DISTANCE = 0.6f;
    public float CONTACT_RADIUS = 0.8f;

    public float MOTION_HIT_DISTANCE_SQR { get { return MOTION_HIT_DISTANCE * MOTION_HIT_DISTANCE; } }

    //====================================================================================================================
    public float GetSpeed(bool _bHasBall, bool _bSprint, bool _bInContact)
    {
        float fSpeed = _bHasBall ? (_bSprint ? BALL_SPRINT_MAXSPEED : BALL_MAXSPEED) : (_bSprint ? SPRINT_MAXSPEED : MAXSPEED);
        return _bInContact ? fSpeed * CONTACT_SPEED_MULTIPLIER : fSpeed;
    }
}
