/*
 * Resets play for a kick-off on activation: the ball goes to the centre, both teams take kick-off
 * formations and the player nearest the ball becomes the kicker; when kick-off is enabled,
 * colliders hold each side while waitPass waits for a human or AI pass and waitForBallToMove
 * releases them once the ball moves. setKickOffTeam must be called before activate.
 */
using UnityEngine;

public class UpdateKickOff : UpdateMatchState
{
    TeamEntity m_oKickOffTeam;

    public void setKickOffTeam(TeamEntity _oKickOffTeam)
    {
        m_oKickOffTeam = _oKickOffTeam;
    }

    public override void activate()
    {
        base.setupBase(null);
        GameplayManager.Instance.setMatchTimeOut(GameplayManager.Instance.m_bKickOffEnabled);
        m_oBall.transform.position = Vector3.zero + Vector3.up * (m_oBall.m_fRadius+0.05f);
        m_oBall.reset();
        GameplayManager.Instance.m_oGameplayCamera.teleportCameraToBall();

        for (int i = 0; i < GameplayManager.Instance.m_aoTeams.Count; ++i)
        {
            GameplayManager.Instance.m_aoTeams[i].resetOffside();
        }

        for (int i = 0; i < GameplayManager.Instance.m_aoTeams.Count; ++i)
        {
            var t = GameplayManager.Instance.m_aoTeams[i];
            t.setFormation(t.m_oFormationKickOff);
            t.teleportToFormationDestination(t==m_oKickOffTeam?TeamEntity.Attack.Offensive: TeamEntity.Attack.Defensive);
        }

        // The kicker is the nearest player of either team after the teleport, so the kick-off
        // formation decides who takes it.
        m_oPlayerThrows = GameplayManager.Instance.getNearestPlayerToPosition(m_oBall.transform.position);
        // base.activate runs after the kicker is known so getWaitTime chooses the wait by the
        // kicker's team.
        base.activate();

        if (!m_oKickOffTeam.isCpuOnlyTeam() &&
            m_oPlayerThrows.isCpuControlled())
        {
            m_oKickOffTeam.setInputIndexToCpuPlayer(-1, m_oPlayerThrows);
        }

        // With kick-off disabled, the match timeout is already off and waitPass is never armed.
        if (!GameplayManager.Instance.m_bKickOffEnabled)
            return; // stop here if kickoff is disabled

        for (int i = 0; i < GameplayManager.Instance.m_aoPlayers.Count; ++i)
        {
            PlayerEntity p = GameplayManager.Instance.m_aoPlayers[i];
            if (p==m_oPlayerThrows)
            {
                m_oBall.m_oPlayerOwner = p;
                p.toGameStopped(true);
            }
            else
            {
                p.toMove(true);
            }
            p.stop(true);
            p.SetWantedForward(m_oBall.transform.position - p.transform.position, true);
            p.SetFacingMovement(true);
        }
        GameUtils.enableAndAssign(FieldManager.Instance.m_aoCollidersKickOffLeft, GameplayManager.Instance.getLeftTeam().m_iTeamIndex);
        GameUtils.enableAndAssign(FieldManager.Instance.m_aoCollidersKickOffRight, GameplayManager.Instance.getRightTeam().m_iTeamIndex);

        m_oCurrentAction = waitPass;
    }

    void waitPass()
    {
        // Only a CPU kicker past the wait uses the AI group; in every other case, including a CPU
        // kicker before the wait ends, kick input is read and a kicker who waits out the timer is
        // given a plain pass.
        if (m_oPlayerThrows.isCpuControlled() && isWaitTimeCompleted())
        {
            m_oPlayerThrows.AIoptions.m_oKickOffGroup.activate();
            m_oPlayerThrows.AIoptions.prepareNearbyPlayers();
            m_oPlayerThrows.AIoptions.prepareGoalPlayers();
            m_oPlayerThrows.AIoptions.m_oKickOffGroup.update(true);

            m_oCurrentAction = waitForBallToMove;
        }
        else
        {
            eHitBall iKick = m_oPlayerThrows.CheckKickInput();
            if (iKick == eHitBall.None && isWaitTimeCompleted())
            {
                iKick = eHitBall.Pass;
            }
            if (iKick != eHitBall.None)
            {
                m_oPlayerThrows.StartCharging(iKick);
                m_oCurrentAction = waitForBallToMove;
            }
        }
    }

    void waitForBallToMove()
    {
        if (!UnityUtils.isZero(m_oBall.m_vVelocity))
        {
            GameplayManager.Instance.setMatchTimeOut(false);
            // The kick-off colliders are released only once the ball is moving.
            GameUtils.disable(FieldManager.Instance.m_aoCollidersKickOffLeft);
            GameUtils.disable(FieldManager.Instance.m_aoCollidersKickOffRight);
            m_oCurrentAction = deactivate;
        }
    }
}
