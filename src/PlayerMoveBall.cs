using UnityEngine;

/// <summary>
/// Carrying the ball. The ball runs at the player's feet; when it is loose ahead (after a first
/// touch or a push) he runs onto it first. A human steers with the stick, charges kicks and starts
/// a dribble with a sprint press near a rival; the CPU weighs its open-play options (shot, passes)
/// and otherwise runs toward the goal the freest way.
/// </summary>
public class PlayerMoveBall : PlayerBehavior
{
    public float m_fBallDistance = 0.6f;
    public float m_fControlDistance = 0.9f;
    public float m_fLoseDistance = 6.0f;
    public float m_fDriveSpeed = 3.0f;
    public float m_fDecisionPeriod = 0.3f;
    public float m_fDribbleRivalDistance = 2.5f;

    bool m_bControlled;
    float m_fDecisionTimer;

    //====================================================================================================================
    public override void activate()
    {
        base.activate();
        m_oPlayer.SetFacingMovement(true);
        m_bControlled = false;
        m_fDecisionTimer = m_fDecisionPeriod;
        GameUtils.ball.m_oPlayerOwner = m_oPlayer;
    }
    //====================================================================================================================
    public override void deactivate()
    {
        if (GameUtils.ball.m_oPlayerOwner == m_oPlayer)
            releaseCarriedBall();
        base.deactivate();
    }
    //====================================================================================================================
    // Pushes the ball a few metres ahead, along the facing, to run onto it.
    public void driveHit()
    {
        releaseCarriedBall();
        m_bControlled = false;
        Vector3 vDirection = m_oPlayer.GetForward();
        vDirection.y = 0.0f;
        m_oPlayer.SetLastKick(eHitBall.None);
        GameUtils.shot(GameUtils.ball, m_oPlayer, vDirection.normalized * (m_oPlayer.GetSpeed(true, false) + m_fDriveSpeed), Vector3.zero);
        GameUtils.ball.m_oPlayerOwner = m_oPlayer;
    }
    //====================================================================================================================
    public override void update()
    {
        base.update();
        BallEntity oBall = GameUtils.ball;

        if (oBall.m_oPlayerOwner != m_oPlayer || oBall.m_bInHands)
        {
            m_oPlayer.toMove(false);
            return;
        }

        if (!m_bControlled)
        {
            float fDistance = getDistanceToBall();
            if (fDistance > m_fLoseDistance)
            {
                oBall.m_oPlayerOwner = null;
                m_oPlayer.toMove(false);
                return;
            }
            // He has run onto it once it no longer moves away from him (a kicked ball just off his foot does).
            bool bReached = Vector2.Dot(oBall.m_vVelocity.toVector2xz() - m_oPlayer.m_vVelocity, getBallPos() - getPos()) <= 0.0f;
            if (bReached && fDistance < m_fControlDistance && oBall.transform.position.y < 0.8f)
            {
                m_bControlled = true;
                oBall.resetTrajectory();
            }
            else
            {
                runTo(getBallPos(), m_oPlayer.GetSpeed(false, true), false, m_fControlDistance * 0.5f);
                return;
            }
        }

        Vector2 vDirection = m_oPlayer.isCpuControlled() ? updateCpu() : updateHuman();
        if (!m_oState.m_bActive || !m_bControlled)
            return;
        moveAlong(vDirection, true);
        carryBall(m_fBallDistance);
    }
    //====================================================================================================================
    Vector2 updateHuman()
    {
        if (!m_oPlayer.m_bChargingKick && m_oPlayer.GetActionDown("sprint") && getNearestRivalDistance() < m_fDribbleRivalDistance)
        {
            m_oPlayer.toDribble(m_oState);
            return Vector2.zero;
        }
        checkKickInput();
        return m_oPlayer.getInputVector();
    }
    //====================================================================================================================
    Vector2 updateCpu()
    {
        m_fDecisionTimer -= Time.deltaTime;
        if (m_fDecisionTimer <= 0.0f && GameplayManager.BallInPlay)
        {
            m_fDecisionTimer = m_fDecisionPeriod;
            AIOptionsManager oOptions = m_oPlayer.AIoptions;
            oOptions.prepareNearbyPlayers();
            oOptions.prepareGoalPlayers();
            if (oOptions.m_oOpenPlayGroup.update(false))
                return Vector2.zero;
        }
        Vector2 vToGoal = (getGoal() - getPos()).normalized;
        Vector2 vDirection = StateMachineSingleton<AIManager>.Instance.getFreeestDirection(m_oPlayer, vToGoal, 90.0f, 8.0f, 5.0f, 7);
        m_oPlayer.m_bAISprint = getNearestRivalDistance() > 4.0f;
        m_oPlayer.m_vMoveVector.setManually(vDirection);
        return vDirection;
    }
    //====================================================================================================================
    float getNearestRivalDistance()
    {
        float fMin = float.MaxValue;
        foreach (PlayerEntity oRival in m_oPlayer.m_oMyTeam.getRivalTeam().m_aoPlayers)
            fMin = Mathf.Min(fMin, getPos().distance(oRival.transform.position.toVector2xz()));
        return fMin;
    }
}
