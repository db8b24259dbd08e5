using UnityEngine;

/// <summary>
/// The contact of a kick or control motion. A kick plays the player's hit events for its kick type
/// (the Execute* events strike the ball with his charge and aim); a control motion hands the ball to
/// HitsManager.control for the first touch.
/// </summary>
public class PlayerMotionHit : PlayerMotionContact
{
    protected override bool CheckHeight()
    {
        return true;
    }
    //====================================================================================================================
    protected override void Contact()
    {
        BallEntity oBall = GameUtils.ball;
        oBall.m_bExternalUpdate = false;
        if (m_oPlayerMotion.m_ePlayerMotionType == PlayerMotionType.CONTROL)
        {
            QualityLUDIC.HitsManager.Instance.control(m_oPlayer, m_oPlayerMotion);
            return;
        }
        m_oPlayer.m_bChargingKick = false;
        m_oPlayer.playHitEvents(m_oPlayerMotion.m_eKick);
    }
}
