using UnityEngine;

/// <summary>
/// A pass into space ahead of the team-mate in the saved direction, toward the goal he attacks; the
/// charge sets how far ahead. He is told to run onto it (AIManager's through receiver).
/// </summary>
public class ExecuteThrough : ExecutePass
{
    public Vector2 m_vLeadRange = new Vector2(4.0f, 14.0f);

    public ExecuteThrough()
    {
        m_iKick = eHitBall.Through;
    }
    //====================================================================================================================
    protected override Vector3 getVelocity(Vector3 _vDirection, PlayerEntity _oReceiver)
    {
        if (_oReceiver == null)
            return base.getVelocity(_vDirection, null);

        Vector3 vLead = _oReceiver.transform.position + _oReceiver.m_oMyTeam.getAttackDirection().toYAt(0.0f).normalized * UnityUtils.range(m_vLeadRange, m_oPlayer.m_fChargeValue);
        StateMachineSingleton<AIManager>.Instance.m_oThroughReceiver = _oReceiver;
        _oReceiver.m_oPlayerReceivingBall.m_bThroughPass = true;
        _oReceiver.m_oPlayerReceivingBall.m_vPredictedPosition = vLead;
        Vector3 vDirection = (vLead - GameUtils.ball.transform.position).toYAt(0.0f).normalized;
        return vDirection * UnityUtils.range(m_vSpeedRange, m_oPlayer.m_fChargeValue);
    }
}
