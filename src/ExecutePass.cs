using UnityEngine;

/// <summary>
/// Kicks the ball from the player along his saved hit direction with his charge: toward the
/// team-mate best placed in that direction, or along it when there is none. With m_bToGoal it is a
/// shot at the rival goal, the stick moving the aim across the mouth.
/// </summary>
public class ExecutePass : PlayerEvent
{
    public eHitBall m_iKick = eHitBall.Pass;
    public Vector2 m_vSpeedRange = new Vector2(10.0f, 24.0f);
    public float m_fElevationDegrees = 0.0f;
    public float m_fAimAngle = 40.0f;
    public float m_fMaxReceiverDistance = 40.0f;
    public bool m_bToGoal = false;

    //====================================================================================================================
    public override void play()
    {
        base.play();
        BallEntity oBall = GameUtils.ball;
        if (oBall.m_bInHands)
            return;
        Vector3 vDirection = m_oPlayer.m_vSavedHitDirection.toYAt(0.0f).normalized;
        if (vDirection.isZero())
            vDirection = m_oPlayer.GetForward().toYAt(0.0f).normalized;

        Vector3 vVelocity = m_bToGoal ? getShotVelocity(vDirection) : getVelocity(vDirection, findReceiver(vDirection));
        oBall.m_bExternalUpdate = false;
        m_oPlayer.SetLastKick(m_iKick);
        GameUtils.shot(oBall, m_oPlayer, vVelocity, m_oPlayer.getMotionEffect());
    }
    //====================================================================================================================
    protected virtual Vector3 getVelocity(Vector3 _vDirection, PlayerEntity _oReceiver)
    {
        if (_oReceiver != null)
            _vDirection = (_oReceiver.transform.position - GameUtils.ball.transform.position).toYAt(0.0f).normalized;
        return elevate(_vDirection, m_fElevationDegrees) * UnityUtils.range(m_vSpeedRange, m_oPlayer.m_fChargeValue);
    }
    //====================================================================================================================
    Vector3 getShotVelocity(Vector3 _vDirection)
    {
        Vector3 vBall = GameUtils.ball.transform.position;
        float fGoalX = (m_oPlayer.m_oMyTeam.m_bLeftOrRightSide ? 1.0f : -1.0f) * SceneSingleton<FieldManager>.Instance.m_vFieldHalfSize.x;
        // The direction's side component picks a point across the goal mouth, inside the posts.
        float fHalfGoal = SceneSingleton<FieldManager>.Instance.GetGoalHalfSize() * 0.8f;
        Vector3 vTarget = new Vector3(fGoalX, 0.0f, Mathf.Clamp(vBall.z + _vDirection.z * 10.0f, -fHalfGoal, fHalfGoal));
        Vector3 vToGoal = (vTarget - vBall).toYAt(0.0f).normalized;
        return elevate(vToGoal, m_fElevationDegrees * m_oPlayer.m_fChargeValue) * UnityUtils.range(m_vSpeedRange, m_oPlayer.m_fChargeValue);
    }
    //====================================================================================================================
    // The team-mate within the aim angle with the best mix of small angle and short distance.
    protected PlayerEntity findReceiver(Vector3 _vDirection)
    {
        PlayerEntity oBest = null;
        float fBest = float.MaxValue;
        Vector2 vFrom = GameUtils.ball.transform.position.toVector2xz();
        foreach (PlayerEntity oMate in m_oPlayer.m_oMyTeam.m_aoPlayers)
        {
            Vector2 vTo = oMate.transform.position.toVector2xz() - vFrom;
            float fAngle = Vector2.Angle(_vDirection.toVector2xz(), vTo);
            if (oMate == m_oPlayer || fAngle > m_fAimAngle || vTo.magnitude > m_fMaxReceiverDistance)
                continue;
            float fScore = fAngle + vTo.magnitude;
            if (fScore < fBest)
            {
                fBest = fScore;
                oBest = oMate;
            }
        }
        return oBest;
    }
    //====================================================================================================================
    protected static Vector3 elevate(Vector3 _vDirection, float _fDegrees)
    {
        float fRadians = _fDegrees * Mathf.Deg2Rad;
        return _vDirection * Mathf.Cos(fRadians) + Vector3.up * Mathf.Sin(fRadians);
    }
    //====================================================================================================================
    // Launch velocity at the given elevation that lands at _vTo (drag ignored).
    public static Vector3 getLobVelocity(Vector3 _vFrom, Vector3 _vTo, float _fElevationDegrees, float _fGravity)
    {
        Vector3 vFlat = (_vTo - _vFrom).toYAt(0.0f);
        float fDistance = vFlat.magnitude;
        float fRadians = _fElevationDegrees * Mathf.Deg2Rad;
        float fDrop = _vFrom.y - _vTo.y;
        float fDenominator = 2.0f * Mathf.Cos(fRadians) * Mathf.Cos(fRadians) * (fDistance * Mathf.Tan(fRadians) + fDrop);
        float fSpeed = fDenominator > 0.0f ? Mathf.Sqrt(-_fGravity * fDistance * fDistance / fDenominator) : 0.0f;
        return elevate(vFlat.normalized, _fElevationDegrees) * fSpeed;
    }
}
