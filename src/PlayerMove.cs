using UnityEngine;

/// <summary>
/// Free movement. A human runs with the stick, sprints, starts charging kicks (volleys on a loose
/// ball) and tackles a rival carrier near him; a free ball at his feet becomes his. A CPU player
/// hands over at once to his own AI state: the keeper to his idle, the others to the formation.
/// </summary>
public class PlayerMove : PlayerBehavior
{
    public float m_fTackleDistance = 2.5f;

    //====================================================================================================================
    public override void activate()
    {
        base.activate();
        m_oPlayer.SetFacingMovement(true);
    }
    //====================================================================================================================
    public override void update()
    {
        base.update();

        if (m_oPlayer.isCpuControlled())
        {
            if (m_oPlayer.m_bGoalkeeper)
                m_oPlayer.changeState(m_oPlayer.m_oGoalkeeperIdle.m_oState, m_oState);
            else if (!checkTakeBall())
                m_oPlayer.changeState(m_oPlayer.m_oPlayerFollowFormation.m_oState, m_oState);
            return;
        }

        if (checkTakeBall())
            return;

        PlayerEntity oOwner = GameUtils.ball.m_oPlayerOwner;
        if (oOwner != null && oOwner.m_oMyTeam != m_oPlayer.m_oMyTeam && getDistanceToBall() < m_fTackleDistance)
        {
            if (m_oPlayer.GetActionDown("action1"))
            {
                m_oPlayer.tackle(m_oState);
                return;
            }
            if (m_oPlayer.GetActionDown("action4"))
            {
                m_oPlayer.slideTackle(m_oState);
                return;
            }
        }
        else
        {
            checkKickInput();
        }

        moveAlong(m_oPlayer.getInputVector(), false);
    }
}
