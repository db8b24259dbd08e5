/*
 * Keeps the ball in the keeper's hands each frame and then kicks it out. update goes back to the
 * idle state as soon as the ball is no longer in his hands. Otherwise it waits for live play and
 * m_fHoldTime. After that it either reads a human's kick button or, for the CPU, picks a team-mate
 * with findTarget. Every kick goes through kick, which releases the ball, tells AIManager, places
 * the ball, launches a lob and returns him to idle in the same call.
 */
using UnityEngine;

/// <summary>
/// The keeper holds the ball in his hands for a while, then kicks it out: a human to the stick's
/// side with a kick button, the CPU to the most advanced free team-mate. The outfield players keep
/// the centred formation until he lets go.
/// </summary>
public class GoalkeeperMoveBall : PlayerBehavior
{
    /// <summary>
    /// Measured on m_oState.m_fTimer, and it holds for human and CPU alike; before it passes, kick
    /// input is not even read.
    /// </summary>
    public float m_fHoldTime = 1.5f;
    /// <summary>
    /// Used only for a human keeper: past this many seconds without a kick button he kicks
    /// m_fMaxKickDistance toward getGoal().
    /// </summary>
    public float m_fMaxHoldTime = 5.0f;
    public float m_fKickElevationDegrees = 35.0f;
    /// <summary>
    /// A CPU target must be no farther than this; it is also the length of the human's full kick
    /// and of every fallback kick toward getGoal().
    /// </summary>
    public float m_fMaxKickDistance = 45.0f;

    //====================================================================================================================
    public override void activate()
    {
        base.activate();
        m_oPlayer.stop(true);
        // Facing is set by hand rather than by movement, so he keeps turned toward getGoal() while
        // he stands still.
        m_oPlayer.SetFacingMovement(false);
        m_oPlayer.SetWantedForward((getGoal() - getPos()).toVector3xz(), false);
    }
    //====================================================================================================================
    public override void update()
    {
        base.update();
        BallEntity oBall = GameUtils.ball;
        // If the ball left his hands, or someone else holds it, the state is over with no kick.
        if (!oBall.m_bInHands || oBall.m_oInHandsPlayer != m_oPlayer)
        {
            m_oPlayer.changeState(m_oPlayer.m_oGoalkeeperIdle.m_oState, m_oState);
            return;
        }
        if (!GameplayManager.BallInPlay || m_oState.m_fTimer < m_fHoldTime)
            return;

        if (!m_oPlayer.isCpuControlled())
        {
            eHitBall iKick = m_oPlayer.CheckKickInput();
            // A pass button gives a short, flat kick of 20 units at 10°; any other kick button
            // gives 45 units at 35°, along the stick or his default forward.
            if (iKick != eHitBall.None)
                kick(getPos() + m_oPlayer.getInputVectorDefaultForward().normalized * (iKick == eHitBall.Pass ? 20.0f : m_fMaxKickDistance), iKick == eHitBall.Pass ? 10.0f : m_fKickElevationDegrees);
            else if (m_oState.m_fTimer > m_fMaxHoldTime)
                kick(getPos() + (getGoal() - getPos()).normalized * m_fMaxKickDistance, m_fKickElevationDegrees);
            return;
        }

        // The CPU kicks on the first frame the hold time has passed; with no team-mate in range
        // the ball goes m_fMaxKickDistance toward getGoal().
        PlayerEntity oTarget = findTarget();
        Vector2 vTarget = oTarget != null ? oTarget.transform.position.toVector2xz() : getPos() + (getGoal() - getPos()).normalized * m_fMaxKickDistance;
        kick(vTarget, m_fKickElevationDegrees);
    }
    //====================================================================================================================
    PlayerEntity findTarget()
    {
        PlayerEntity oBest = null;
        float fBest = float.MinValue;
        PlayerEntity[] aoRivals = m_oPlayer.m_oMyTeam.getRivalTeam().m_aoPlayers;
        foreach (PlayerEntity oMate in m_oPlayer.m_oMyTeam.m_aoPlayers)
        {
            Vector2 vMate = oMate.transform.position.toVector2xz();
            float fDistance = vMate.distance(getPos());
            // The keeper himself and anyone beyond kick range are never candidates; if all are
            // skipped the result is null.
            if (oMate == m_oPlayer || fDistance > m_fMaxKickDistance)
                continue;
            // Distance to the nearest rival, so the CPU favours the most open mate; with no rivals
            // it stays at float.MaxValue and the cap below makes it 10.
            float fFree = float.MaxValue;
            foreach (PlayerEntity oRival in aoRivals)
                fFree = Mathf.Min(fFree, vMate.distance(oRival.transform.position.toVector2xz()));
            // Far and open mates score best, and openness counts only up to 10 units. Example: a
            // mate 30 away with a rival 4 away scores 30+8=38, while a mate 20 away with no rival
            // within 10 scores 20+20=40 and wins.
            float fScore = fDistance + Mathf.Min(fFree, 10.0f) * 2.0f;
            if (fScore > fBest)
            {
                fBest = fScore;
                oBest = oMate;
            }
        }
        return oBest;
    }
    //====================================================================================================================
    void kick(Vector2 _vTarget, float _fElevationDegrees)
    {
        BallEntity oBall = GameUtils.ball;
        // Release comes first; the ball is then moved and shot as a free ball.
        oBall.releaseBall();
        StateMachineSingleton<AIManager>.Instance.goalkeeperDropsBall();
        // The ball starts 0.6 ahead of him toward the target and 0.5 above his position, so it
        // does not leave from inside him.
        Vector3 vFrom = m_oPlayer.transform.position + (_vTarget - getPos()).normalized.toVector3xz() * 0.6f + Vector3.up * 0.5f;
        oBall.transform.position = vFrom;
        m_oPlayer.m_bHitFromGoalkeeperMoveBall = true;
        // Recorded as a LobPass even when a human pressed the pass button.
        m_oPlayer.SetLastKick(eHitBall.LobPass);
        // getLobVelocity gets the start point, the target at ground height, the elevation and the
        // ball's own gravity.
        GameUtils.shot(oBall, m_oPlayer, ExecutePass.getLobVelocity(vFrom, _vTarget.toVector3xz(), _fElevationDegrees, oBall.m_fGravity), Vector3.zero);
        // Leaving for idle at once stops update from running on with the ball gone.
        m_oPlayer.changeState(m_oPlayer.m_oGoalkeeperIdle.m_oState, m_oState);
    }
}
