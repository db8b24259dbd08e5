using UnityEngine;

/// <summary>
/// A CPU defender marks an opponent: the first coverer (and the coverer nearest the ball the
/// opponent carries) presses him, standing between him, or his ball, and the own goal, and tackles
/// when the opponent has the ball within reach; the others mark goal-side at a distance, and leave a far opponent to
/// the formation. A predicted player marking a man presses a rival carrying a contested ball instead. Intensity
/// (the starting value plus the field intensity) makes him press closer and tackle more often.
/// </summary>
public class PlayerCover : PlayerBehavior
{
    [System.NonSerialized] public float m_fStartingIntensity;
    [System.NonSerialized] public PlayerEntity m_oOpponent;

    public float m_fPressDistance = 1.2f;
    public float m_fMarkDistance = 3.0f;
    public float m_fTackleDistance = 1.6f;
    public float m_fSlideTackleDistance = 2.4f;
    public float m_fMaxDistance = 25.0f;

    bool m_bFirstCoverer;

    //====================================================================================================================
    // Starts covering _oToCover after the reaction time.
    public void setup(PlayerEntity _oToCover, float _fReaction, bool _bFirstCoverer)
    {
        m_oOpponent = _oToCover;
        m_bFirstCoverer = _bFirstCoverer;
        m_oPlayer.changeStateDelayed(_fReaction, m_oState, null);
    }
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
        if (!m_oPlayer.isCpuControlled())
        {
            m_oPlayer.toMove(false);
            return;
        }
        if (m_oOpponent == null || !m_bFirstCoverer && getPos().distance(m_oOpponent.transform.position.toVector2xz()) > m_fMaxDistance)
        {
            m_oPlayer.toFollowFormation();
            return;
        }
        if (checkTakeBall())
            return;
        // A loose ball may be his (AIManager's quick steal sends only players in formation).
        if (isLooseBallMine())
        {
            m_oPlayer.receive(null);
            return;
        }
        // A rival carrying a contested ball is pressed rather than the man marked.
        if (GameUtils.ball.m_oPlayerOwner != m_oOpponent && checkPressCarrier())
            return;

        float fIntensity = m_fStartingIntensity + StateMachineSingleton<AIManager>.Instance.getFieldPlayIntensity(m_oPlayer);
        Vector2 vOpponent = m_oOpponent.transform.position.toVector2xz();
        float fDistance = getPos().distance(vOpponent);

        // The first coverer presses, and so does the coverer nearest the ball his opponent carries (covers are not given
        // out while the ball is contested).
        bool bCarries = (GameUtils.ball.m_oPlayerOwner == m_oOpponent);
        bool bPress = m_bFirstCoverer || bCarries && m_oPlayer.m_oMyTeam.getNearestPlayerToPosition(GameUtils.ball.transform.position) == m_oPlayer;
        if (bPress && bCarries)
        {
            float fBallDistance = getDistanceToBall();
            if (fBallDistance < m_fSlideTackleDistance && m_oPlayer.AIstats.canTackle() && Random.Range(0.0f, 100.0f) < fIntensity)
            {
                if (fBallDistance < m_fTackleDistance)
                    m_oPlayer.tackle(m_oState, m_fStartingIntensity);
                else
                    m_oPlayer.slideTackle(m_oState, m_fStartingIntensity);
                return;
            }
        }

        // Goal-side of the opponent, or within tackle reach of the ball he carries when pressing; pressing closes in more
        // with intensity.
        float fGap = bPress ? Mathf.Lerp(bCarries ? m_fTackleDistance : m_fMarkDistance, m_fPressDistance, fIntensity / 100.0f) : m_fMarkDistance;
        Vector2 vMarked = (bPress && bCarries ? GameUtils.ball.m_vPosXZ : vOpponent);
        Vector2 vTarget = vMarked + (getGoal(true) - vMarked).normalized * fGap;
        runTo(vTarget, m_oPlayer.GetSpeed(false, fDistance > 5.0f), true, 0.3f);
        if (fDistance < 5.0f)
            m_oPlayer.SetWantedForward(m_oOpponent.transform.position - m_oPlayer.transform.position, false);
    }
}
