/*
 * Runs a goal kick through the inherited m_oCurrentAction steps: setup fixes ball and goalkeeper
 * spots, start positions ball, teams and keeper and opens a forbidden zone for the rival team,
 * wait picks a human or AI kick, and waitForPlayerAction ends the set piece once the ball moves.
 */
using UnityEngine;

public class UpdateGoalKick : UpdateMatchState
{
    public float m_fGoalkeeperDistance = 3;
    public float m_fForbiddenRadius = 6f;

    eHitBall m_iKick;
    Vector3 m_vGoalkeeperPosition;
    Vector3 m_vBallPosition;

    public void setup(PlayerEntity oGoalkeeper, Vector3 vBallPosition)
    {
        setupBase(oGoalkeeper);
        m_iKick = eHitBall.None;
        m_vBallPosition = vBallPosition;
        m_vBallPosition.y = m_oBall.m_fRadius;
        // The keeper stands m_fGoalkeeperDistance further from the centre in x: with the ball at x
        // = 45 and the default 3, he goes to x = 48 at height 0.
        m_vGoalkeeperPosition = vBallPosition +  ((vBallPosition.x > 0) ? Vector3.right : Vector3.left)* m_fGoalkeeperDistance;
        m_vGoalkeeperPosition.y = 0;
        // Recorded here because start reads the last toucher to orient the formation target.
        m_oBall.m_oLastPlayerWhoTouchMe = oGoalkeeper;

        m_oCurrentAction = start;
    }

    void start()
    {
        m_oBall.transform.position = m_vBallPosition;
        m_oBall.reset();
        // The shared custom formation target is placed 20 units from the kick-off point, opposite
        // the direction getToFieldEndDirection gives for the keeper, and both teams form around
        // it.
        AIManager.Instance.m_oCustomFormationTarget.position = FieldManager.Instance.m_oKickOff.position - UnityUtils.toVector3xz(GameUtils.getToFieldEndDirection(m_oBall.m_oLastPlayerWhoTouchMe)) * 20f;
        m_oBall.m_oForceFormationAtTransform = AIManager.Instance.m_oCustomFormationTarget;
        GameplayManager.Instance.teleportAllTeamsToFormationDestination(TeamEntity.Attack.Auto);
        // The keeper is placed after the team teleport so his formation spot doesn't override the
        // goal-kick spot.
        m_oPlayerThrows.transform.position = (m_vGoalkeeperPosition);
        m_oPlayerThrows.stop();
        m_oPlayerThrows.lookAt(m_oBall.transform.position);
        m_oPlayerThrows.m_oPlayerGoTo.goToAndWait(m_vGoalkeeperPosition, m_oPlayerThrows.GetSpeed(true, false));
        GameplayManager.Instance.m_oGameplayCamera.teleportCameraToBall();
        if(!m_oPlayerThrows.m_oMyTeam.isCpuOnlyTeam())
        {
            m_oPlayerThrows.m_oMyTeam.setInputIndexToCpuPlayer(-1, m_oPlayerThrows);
        }

        FieldManager.Instance.EnableForbiddenZone(m_vBallPosition.toVector2xz(), m_fForbiddenRadius, m_oPlayerThrows.m_oMyTeam.getRivalTeam().m_iTeamIndex);
        m_oCurrentAction = wait;
    }

    void wait()
    {
        // Input is read only until a kick is found, and a human team with no input before the wait
        // ends falls back to the AI kick.
        if (m_iKick == eHitBall.None && !m_oPlayerThrows.isCpuControlled())
        {
            m_iKick = m_oPlayerThrows.CheckKickInput();
        }

        if (isWaitTimeCompleted() || m_iKick != eHitBall.None)
        {
            if (m_oPlayerThrows.m_oMyTeam.isCpuOnlyTeam() || m_iKick == eHitBall.None)
            {
                m_oCurrentAction = doKickAI;
            }
            else
            {
                m_oCurrentAction = doKickHuman;
            }
        }
    }

    void doKickAI()
    {
        m_oPlayerThrows.AIoptions.m_oGoalKickGroup.activate();
        m_oPlayerThrows.AIoptions.prepareNearbyPlayers();
        m_oPlayerThrows.AIoptions.prepareGoalPlayers();
        m_oPlayerThrows.AIoptions.m_oGoalKickGroup.update(true);

        m_oCurrentAction = waitForPlayerAction;
    }
    void doKickHuman()
    {
        m_oPlayerThrows.StartCharging(m_iKick);
        m_oCurrentAction = waitForPlayerAction;
    }

    void waitForPlayerAction()
    {
        if (!UnityUtils.isZero(m_oBall.m_vVelocity))
        {
            m_oBall.m_oForceFormationAtTransform = null;
            GameplayManager.Instance.setMatchTimeOut(false);
            FieldManager.Instance.DisableForbiddenZones();
            m_oCurrentAction = deactivate;
        }
    }
}
