/*
 * Runs a penalty: start puts the ball on the chosen penalty spot, enables the penalty colliders
 * for all teams, sets penalty formations, freezes everyone but the defending goalkeeper and places
 * keeper and taker; waitForShot accepts only a shot, and once the ball moves the colliders are
 * disabled and all players released.
 */
using UnityEngine;

public class UpdatePenalty : UpdateMatchState
{
	bool m_bLeftOrRightGoal;

	public void setup(bool bLeftOrRightGoal, PlayerEntity oShotPlayer)
	{
		setupBase(oShotPlayer);
		m_bLeftOrRightGoal = bLeftOrRightGoal;
        m_oCurrentAction = start;
	}

    void start()
	{
		Vector3 vPenaltyPosition = (m_bLeftOrRightGoal) ? FieldManager.Instance.m_oPenaltyLeft.position : FieldManager.Instance.m_oPenaltyRight.position;
		Vector3 vBackDirection = (m_bLeftOrRightGoal) ? Vector3.left : Vector3.right;
		m_oBall.stop();
		m_oBall.transform.position = vPenaltyPosition + Vector3.up * m_oBall.m_fRadius * 1.2f;
		GameplayManager.Instance.m_oGameplayCamera.teleportCameraToBall();
		if (m_bLeftOrRightGoal)
		{
			GameUtils.enableAndAssignAllTeams(FieldManager.Instance.m_aoPenaltyLeft);
		}
		else
		{
			GameUtils.enableAndAssignAllTeams(FieldManager.Instance.m_aoPenaltyRight);
		}  
        TeamEntity oTrowingTeam = m_oPlayerThrows.m_oMyTeam;
		oTrowingTeam.setFormation(oTrowingTeam.m_oFormationPenalty);
		oTrowingTeam.teleportToFormationDestination(TeamEntity.Attack.Offensive);
        TeamEntity oDefendTeam = m_oPlayerThrows.m_oMyTeam.getRivalTeam();
        oDefendTeam.setFormation(oDefendTeam.m_oFormationPenalty);
        oDefendTeam.teleportToFormationDestination(TeamEntity.Attack.Defensive);
		// The defending team's first player is treated as the goalkeeper.
		PlayerEntity oGoalkeeper = oDefendTeam.m_aoPlayers[0];

		for (int i = 0; i < GameplayManager.Instance.m_aoPlayers.Count; ++i)
		{
			PlayerEntity p = GameplayManager.Instance.m_aoPlayers[i];
			if (p != (oGoalkeeper))
			{
				p.toGameStopped(false);
			}
            p.stop();
            p.lookAt(vPenaltyPosition, true);
        }

        oDefendTeam.removeGKFocus();
		// The keeper goes 10 units along vBackDirection and the taker 4 units against it: with the
		// left spot at x = -40, the keeper stands at x = -50 and the taker at x = -36.
		oGoalkeeper.transform.position = vPenaltyPosition + vBackDirection * 10;
		oGoalkeeper.toMove(false); // Unlock GK
		
		m_oPlayerThrows.transform.position = vPenaltyPosition - vBackDirection * 4;
		
		m_oCurrentAction = waitForShot;
	}

	void waitForShot()
	{
		eHitBall iKick = m_oPlayerThrows.CheckKickInput();
		// Any other kick input is ignored, and a shot is forced once the wait time has passed.
		if (iKick != eHitBall.Shot && isWaitTimeCompleted())
		{
			iKick = eHitBall.Shot;
		}
		if (iKick == eHitBall.Shot)
		{
			m_oPlayerThrows.StartCharging(iKick);
			m_oCurrentAction = waitForBallToMove;
		}
	}

	void waitForBallToMove()
	{
		if (!UnityUtils.isZero(m_oBall.m_vVelocity))
		{
			GameplayManager.Instance.setMatchTimeOut(false);
			enablePlayers();
			m_oCurrentAction = deactivate;
		}
	}

	void enablePlayers()
	{
		GameUtils.disable(FieldManager.Instance.m_aoPenaltyLeft);
		GameUtils.disable(FieldManager.Instance.m_aoPenaltyRight);
		for (int i = 0; i < GameplayManager.Instance.m_aoPlayers.Count; ++i)
		{
			GameplayManager.Instance.m_aoPlayers[i].toMove(false);
		}
	}
}
