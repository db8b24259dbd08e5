/*
 * Runs a corner kick as a step machine held in m_oCurrentState, which update calls each frame:
 * setup computes the ball and kicker spots, start places both teams and opens a forbidden zone for
 * the defenders, wait picks a human or AI kick, and waitForPlayerAction ends the set piece once
 * the ball moves. Each step replaces the delegate, so the next step runs on the following update,
 * and setup must run before the first update.
 */
using UnityEngine;

public class UpdateCornerKick : UpdateMatchState
{
    public float m_fForbiddenRadius = 10f;
    TeamEntity m_oDefendingTeam;
    eHitBall m_iKick;
    Vector3 m_vBallPosition;
    Transform m_oThrowPositionTransform;
    Vector3 m_vPlayerThrowsPosition;

    System.Action m_oCurrentState;

    public void setup(PlayerEntity oPlayerThrows, Transform oThrowPositionTransform, Vector3 vThrowDir)
    {
        setupBase(oPlayerThrows);
        Vector3 vThrowPos = oThrowPositionTransform.position;
        m_oThrowPositionTransform = oThrowPositionTransform;
        m_oDefendingTeam = oPlayerThrows.m_oMyTeam.getRivalTeam();
        m_iKick = eHitBall.None;
        // The ball sits one vThrowDir step past the mark, raised by its radius, and the kicker two
        // steps behind the mark, so with a unit vThrowDir they stand 3 units apart on one line.
        m_vBallPosition = vThrowPos + Vector3.up * m_oBall.m_fRadius + vThrowDir;
        m_vPlayerThrowsPosition = vThrowPos - vThrowDir * 2;
        
        m_oCurrentState = start;
    }

    public override void update()
    {
        base.update();
        m_oCurrentState();
    }

    void start()
    {
        m_oDefendingTeam.removeGKFocus();
        TeamEntity oAttackingTeam = m_oPlayerThrows.m_oMyTeam;
        m_oBall.transform.position = m_vBallPosition;
        m_oBall.reset();
        m_oBall.m_oLastPlayerWhoTouchMe = m_oPlayerThrows;
        m_oBall.m_oForceFormationAtTransform = m_oThrowPositionTransform;
        // Formations are set before the teleports so each team moves to its corner formation
        // spots.
        oAttackingTeam.setFormation(oAttackingTeam.m_oFormationCorner);
        m_oDefendingTeam.setFormation(m_oDefendingTeam.m_oFormationCorner);
        oAttackingTeam.teleportToFormationDestination(TeamEntity.Attack.Offensive);
        m_oDefendingTeam.teleportToFormationDestination(TeamEntity.Attack.Defensive);
        m_oPlayerThrows.stop();
        m_oPlayerThrows.SetWantedForward(m_vBallPosition - m_vPlayerThrowsPosition, true);
        m_oPlayerThrows.transform.position = m_vPlayerThrowsPosition;
        m_oPlayerThrows.changeState(m_oPlayerThrows.m_oPlayerIdle);
        GameplayManager.Instance.m_oGameplayCamera.teleportCameraToBall();
        if (!m_oPlayerThrows.m_oMyTeam.isCpuOnlyTeam())
        {
            m_oPlayerThrows.m_oMyTeam.setInputIndexToCpuPlayer(-1, m_oPlayerThrows);
        }
        FieldManager.Instance.EnableForbiddenZone(m_vBallPosition.toVector2xz(), m_fForbiddenRadius, m_oDefendingTeam.m_iTeamIndex);
        m_oCurrentState = wait;
    }

    void wait()
    {
        // Input is read only for a human-controlled kicker and only until a kick is found, so the
        // first kick pressed is kept.
        if(m_iKick == eHitBall.None && !m_oPlayerThrows.isCpuControlled())
        {
            m_iKick = m_oPlayerThrows.CheckKickInput();
        }

        if(isWaitTimeCompleted() || m_iKick != eHitBall.None)
        {
            // A human team that gives no input before the wait ends also falls back to the AI
            // pass.
            if(m_oPlayerThrows.m_oMyTeam.isCpuOnlyTeam() || m_iKick == eHitBall.None)
            {
                m_oCurrentState = doPassAI;
            }
            else
            {
                m_oCurrentState = doPassHuman;
            }
        }
    }
    void doPassHuman()
    {
        m_oPlayerThrows.StartCharging(m_iKick);
        m_oCurrentState = waitForPlayerAction;
    }
    void doPassAI()
    {
        //Pass to someone near the goal (inside area)
        Vector2 defendingTeamGoalPosition = m_oDefendingTeam.getGoalPosition().toVector2xz();
        PlayerEntity[] closePlayers = m_oPlayerThrows.m_oMyTeam.getPlayersSortedBy(TeamEntity.Sort.ByDistance, defendingTeamGoalPosition);
        // Picks at random among the closest quarter of the team to the rival goal: with 11
        // players, 11 >> 2 is 2, so index 0 or 1, as the int Random.Range excludes its upper
        // bound.
        PlayerEntity oComputedPass = closePlayers[Random.Range(0, closePlayers.Length>>2)];
        m_oPlayerThrows.AIShot(eHitBall.LobPass, oComputedPass.transform);
        m_oCurrentState = waitForPlayerAction;
    }

    void waitForPlayerAction()
    {
        // A moving ball means the kick has happened, so the forced formation anchor, match timeout
        // and forbidden zones are cleared before handing over to deactivate.
        if (!UnityUtils.isZero(m_oBall.m_vVelocity))
        {
            m_oBall.m_oForceFormationAtTransform = null;
            GameplayManager.Instance.setMatchTimeOut(false);
            FieldManager.Instance.DisableForbiddenZones();
            m_oCurrentState = deactivate;
        }
    }

}
