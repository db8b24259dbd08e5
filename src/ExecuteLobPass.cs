using UnityEngine;

/// <summary>
/// A lofted pass: lands on the team-mate best placed in the saved direction, or, with no one there,
/// at a distance set by the charge.
/// </summary>
public class ExecuteLobPass : ExecutePass
{
    public Vector2 m_vDistanceRange = new Vector2(10.0f, 50.0f);

    public ExecuteLobPass()
    {
        m_iKick = eHitBall.LobPass;
        m_fElevationDegrees = 35.0f;
    }
    //====================================================================================================================
    protected override Vector3 getVelocity(Vector3 _vDirection, PlayerEntity _oReceiver)
    {
        Vector3 vFrom = GameUtils.ball.transform.position;
        Vector3 vTo = _oReceiver != null ? _oReceiver.transform.position : vFrom + _vDirection * UnityUtils.range(m_vDistanceRange, m_oPlayer.m_fChargeValue);
        vTo.y = GameUtils.ball.m_fRadius;
        return getLobVelocity(vFrom, vTo, m_fElevationDegrees, GameUtils.ball.m_fGravity);
    }
}
