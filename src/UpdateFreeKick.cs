/*
 * Sets up and runs a free kick through the inherited m_oCurrentAction delegate: setup fixes the
 * kick spot and the shot direction toward the defending goal, start places ball, teams and kicker,
 * builds a defensive barrier and pushes players out of a forbidden zone, waitForInput picks a
 * human or AI kick, and waitForKick finishes once the ball moves. The barrier shrinks with
 * distance from the goal through an AnimationCurve.
 */
using UnityEngine;

public class UpdateFreeKick : UpdateMatchState
{
    public float m_fForbiddenRadius = 6f;

    public AnimationCurve m_oBarrierDistanceIntensity;

    [Header("Free Kick Barrier")]
    [Range(0,6)] public int m_iBarrierPlayersMax = 6;
    [Range(0,6)] public int m_iBarrierPlayersMin = 2;
    public float m_fDistanceToSetBarrier = 30f;

    const float BARRIER_DISTANCE = 9.2f;

    /// <summary>
    /// Defending-team indices used for the barrier, taken from the front; its six entries match the
    /// Range cap of six on the barrier counts, so a larger count would index past the end.
    /// </summary>
    int[] m_aiPlayerOrder = new[] { 7, 9, 6, 10, 8, 5 };
    Vector3 m_vShotPosition;
    TeamEntity m_oAttackTeam;
    TeamEntity m_oDefendTeam;
    Vector3 m_vShotDirection;

    eHitBall m_iKick;

    int m_iBarrierCount;

    public void setup(Vector3 vShotPosition, TeamEntity oAttackTeam)
    {
        vShotPosition = vShotPosition.toYAt();
        setupBase(oAttackTeam.getNearestPlayerToPosition(vShotPosition));
        m_iKick = eHitBall.None;
        m_oAttackTeam = oAttackTeam;
        m_oDefendTeam = GameplayManager.Instance.getRivalTeam(oAttackTeam);
        Vector3 vDefenceGoalPosition = FieldManager.Instance.getGoalPosition((m_oDefendTeam.m_bLeftOrRightSide) ? FieldManager.eSide.Left : FieldManager.eSide.Right);
        m_vShotDirection = vDefenceGoalPosition - vShotPosition;
        float fShotMagnitude = m_vShotDirection.magnitude;
        m_vShotDirection.Normalize();

        // A kick closer to the goal than BARRIER_DISTANCE is moved back along the same line to
        // 13.8 units (9.2 + 4.6) from the goal, so a kick 5 units out is taken from 13.8 units
        // out.
        m_vShotPosition = (fShotMagnitude < BARRIER_DISTANCE) ? vDefenceGoalPosition + m_vShotDirection * -(BARRIER_DISTANCE + 4.6f) : vShotPosition;
        
        m_oCurrentAction = start;
    }

    void start()
    {
        Bounds oValidBounds = GameplayManager.Instance.getValidBoundsForBall(false);
        m_oBall.transform.position = m_vShotPosition + Vector3.up * m_oBall.m_fRadius * 1.2f;
        m_oAttackTeam.m_bAttack = true;
        m_oDefendTeam.m_bAttack = false;
        GameplayManager.Instance.teleportAllTeamsToFormationDestination(TeamEntity.Attack.Auto);
        // The kicker starts 4 units behind the ball on the side away from the goal, clamped into
        // the valid ball bounds.
        m_oPlayerThrows.transform.position = oValidBounds.ClosestPoint(m_vShotPosition - m_vShotDirection * 4);
        m_oBall.reset();
        m_oPlayerThrows.m_oPlayerGoTo.goToAndWait(m_oPlayerThrows.transform.position, m_oPlayerThrows.GetSpeed(true, false));
        m_oPlayerThrows.lookAt(m_vShotPosition);
        GameplayManager.Instance.m_oGameplayCamera.teleportCameraToBall();
        m_oPlayerThrows.m_oMyTeam.setInputIndexToCpuPlayer(-1, m_oPlayerThrows);
        // The barrier is built before the push-back loop below, which skips players whose barrier
        // behaviour is active; reversing the order would push the wall out of the zone.
        SetupBarrier();
        FieldManager.Instance.EnableForbiddenZone(m_vShotPosition.toVector2xz(), m_fForbiddenRadius, m_oDefendTeam.m_iTeamIndex);

        float fCombinedRadius = m_fForbiddenRadius + m_oPlayerThrows.stats.CONTACT_RADIUS;
        // Push players back, except the Free kick player and the barrier
        for (int i = 0; i < GameplayManager.Instance.m_aoPlayers.Count; ++i)
        {
            PlayerEntity p = GameplayManager.Instance.m_aoPlayers[i];
            if(p != m_oPlayerThrows && !p.m_oPlayerBarrier.isActiveAndEnabled && !p.m_bGoalkeeper)
            {
                Vector3 vPlayerToShotDirection = p.transform.position - m_vShotPosition;
                float fDistToPlayer = vPlayerToShotDirection.magnitude;
                // Players inside the forbidden radius plus a contact radius are moved straight out
                // to that distance: with radius 6 and contact radius 0.5, a player 3 units away
                // ends 6.5 units away in the same direction.
                if (fDistToPlayer < fCombinedRadius)
                {
                    Debug.Log("Moved Back " + p.name);
                    p.transform.position = m_vShotPosition + vPlayerToShotDirection.normalized * fCombinedRadius;
                }
            }
        }
        m_oCurrentAction = waitForInput;
    }

    void SetupBarrier()
    {
        // Only the x offset to the defending goal is measured; any offset along z is ignored.
        float fDistanceToShotPosition = Mathf.Abs(FieldManager.Instance.getGoalPosition((m_oDefendTeam.m_bLeftOrRightSide) ? FieldManager.eSide.Left : FieldManager.eSide.Right).x - m_vShotPosition.x);

        if (fDistanceToShotPosition < m_fDistanceToSetBarrier)
        {
            float t = m_oBarrierDistanceIntensity.Evaluate(fDistanceToShotPosition / m_fDistanceToSetBarrier);
            // The curve maps relative distance to a blend from max to min players, truncated: at
            // 15 of 30 units with a curve value of 0.5, Lerp(6, 2, 0.5) gives 4 players.
            m_iBarrierCount = (int)Mathf.Lerp(m_iBarrierPlayersMax, m_iBarrierPlayersMin, t);

            if(m_iBarrierCount == m_iBarrierPlayersMax)
            {
                float fDirectionMultiplier = Vector3.Dot(-m_vShotDirection, m_oDefendTeam.getAttackDirection());
                // A full wall drops to the minimum when the dot product of the reversed shot
                // direction and the team's attack direction is below 0.333.
                m_iBarrierCount = (fDirectionMultiplier < 0.333f) ? m_iBarrierPlayersMin : m_iBarrierCount;
            }

            float fPlayerRadius = m_oPlayerThrows.stats.CONTACT_RADIUS;
            float fBarrierLength = fPlayerRadius * m_iBarrierCount;

            Vector3 vBarrierDirection = Vector3.Cross(m_vShotDirection, Vector3.up);
            // Crossing with up gives the horizontal direction across the shot line; the first slot
            // is BARRIER_DISTANCE toward the goal, offset sideways by half the wall length less
            // one radius.
            Vector3 vBarrierStartPosition = m_vShotPosition + m_vShotDirection * BARRIER_DISTANCE - vBarrierDirection * (fBarrierLength * 0.5f - fPlayerRadius);

            // Smaller walls, and kicks whose z lies between the two left goal-side positions, keep
            // the wall across the shot line, shifted half a radius per extra player; otherwise the
            // wall is anchored on the line to the goal post on the kick's side.
            if (m_iBarrierCount < m_iBarrierPlayersMax || (m_vShotPosition.z > FieldManager.Instance.getGoalSidePosition(FieldManager.eSide.Left | FieldManager.eSide.Near).z 
                                                        && m_vShotPosition.z < FieldManager.Instance.getGoalSidePosition(FieldManager.eSide.Left | FieldManager.eSide.Far).z))
            {
                vBarrierStartPosition -= vBarrierDirection * (m_iBarrierCount - 1) * fPlayerRadius * 0.5f;
            }
            else
            {
                Vector3 vGoalPostPosition = FieldManager.Instance.getGoalSidePosition(
                    ((m_vShotDirection.x < 0) ? FieldManager.eSide.Left : FieldManager.eSide.Right) |
                    ((m_vShotPosition.z > 0) ? FieldManager.eSide.Far : FieldManager.eSide.Near));
                vBarrierStartPosition = m_vShotPosition + (vGoalPostPosition - m_vShotPosition).normalized * BARRIER_DISTANCE;
                // Flips the step direction when it shares the post's z sign, so the wall grows
                // from the post line toward the opposite z side.
                vBarrierDirection *= Mathf.Sign(vBarrierDirection.z) != Mathf.Sign(vGoalPostPosition.z) ? 1 : -1;
            }

            Bounds oValidBounds = GameplayManager.Instance.getValidBoundsForBall(false);
            for (int i = 0; i < m_iBarrierCount; ++i)
            {
                var iPlayerIndex = m_aiPlayerOrder[i];
                var p = m_oDefendTeam.m_aoPlayers[iPlayerIndex];
                p.transform.position = oValidBounds.ClosestPoint(vBarrierStartPosition);
                vBarrierStartPosition += vBarrierDirection * fPlayerRadius;
                p.changeState(p.m_oPlayerBarrier.m_oState);
            }
        }
    }

    void waitForInput()
    {
        if (!m_oPlayerThrows.isCpuControlled())
        {
            m_iKick = m_oPlayerThrows.CheckKickInput();
        }
        if(isWaitTimeCompleted() || m_iKick != eHitBall.None)
        {
            // A CPU-only team, or a human team that gave no input before the wait ended, gets the
            // AI kick; either way the next step waits for the ball to move.
            if(m_oPlayerThrows.m_oMyTeam.isCpuOnlyTeam() || m_iKick == eHitBall.None)
            {
                //it's CPU controlled, simulate user gestures
                doFreeKickAI();
            }
            else
            {
                m_oPlayerThrows.StartCharging(m_iKick);
            }

            m_oCurrentAction = waitForKick;
        }
    }

    void doFreeKickAI()
    {
        // The free-kick AI group is activated and its nearby and goal players prepared before one
        // forced update.
        m_oPlayerThrows.AIoptions.m_oFreekickGroup.activate();
        m_oPlayerThrows.AIoptions.prepareNearbyPlayers();
        m_oPlayerThrows.AIoptions.prepareGoalPlayers();
        m_oPlayerThrows.AIoptions.m_oFreekickGroup.update(true);
    }

    void waitForKick()
    {
        if (!UnityUtils.isZero(GameUtils.ball.m_vVelocity))
        {
            GameplayManager.Instance.setMatchTimeOut(false);
            FieldManager.Instance.DisableForbiddenZones();
            m_oCurrentAction = deactivate;
        }
    }    
}
