/*
 * Match-state step that stages a throw-in and waits for it to be taken. setup() must be called
 * first: it stores both players, places the thrower 1.25 units behind the throw point and the
 * receiver 12 units ahead along the throw direction, and queues start(). start() halts play,
 * resets the ball, puts both teams into throw-in formations and positions the two players. It also
 * enables a forbidden zone around the thrower for the rival team. waitForPlayerAction() then waits
 * for the ball to leave the thrower's hands inside the field, resumes the clock, clears the zones
 * and deactivates.
 */
using QualityLUDIC;
using UnityEngine;


public class UpdateThrowIn : UpdateMatchState {
    private PlayerEntity m_oPlayerReceives;
    private Vector3 m_vPlayerThrowsPosition;
    private Vector3 m_vPlayerReceivesPosition;
    public float m_fForbiddenRadius = 2.0f;

    public void setup(PlayerEntity oPlayerThrows, PlayerEntity oPlayerReceives, Vector3 vThrowPosition, Vector3 vThrowDir) {
        setupBase(oPlayerThrows);
        m_oPlayerReceives = oPlayerReceives;
        // vThrowDir is scaled as given, so only a unit vector yields those distances. Example:
        // throw point (0,0,0) and direction (0,0,1) put the thrower at z -1.25 and the receiver at
        // z 12.
        m_vPlayerThrowsPosition = vThrowPosition + vThrowDir * -1.25f;
        m_vPlayerReceivesPosition = vThrowPosition + vThrowDir * 12.0f;
        m_oCurrentAction = start;
    }

    private void start() {
        GameplayManager.BallInPlay = false;
        m_oBall.m_oLastPlayerWhoTouchMe = m_oPlayerThrows;
        m_oBall.reset();

        TeamEntity teamThrows = m_oPlayerThrows.m_oMyTeam;
        teamThrows.setFormation(teamThrows.m_oFormationThrowIn);
        teamThrows.teleportToFormationDestination(TeamEntity.Attack.Offensive);
        TeamEntity teamReceives = teamThrows.getRivalTeam();
        teamReceives.setFormation(teamReceives.m_oFormationThrowIn);
        teamReceives.teleportToFormationDestination(TeamEntity.Attack.Defensive);

        m_oPlayerThrows.transform.position = m_vPlayerThrowsPosition;
        m_oPlayerThrows.SetWantedForward(m_vPlayerReceivesPosition - m_vPlayerThrowsPosition);
        m_oPlayerThrows.m_oPlayerThrowIn.setup(m_vPlayerReceivesPosition, getWaitTime());

        m_oPlayerReceives.transform.position = m_vPlayerReceivesPosition;
        m_oPlayerReceives.SetFacingMovement(false, GameUtils.ball.transform);
        m_oPlayerReceives.SetWantedForward(m_vPlayerThrowsPosition - m_vPlayerReceivesPosition);
        m_oPlayerReceives.m_oPlayerGoTo.goToAndWait(m_vPlayerReceivesPosition);

        teamThrows.setInputIndexToCpuPlayer(-1, m_oPlayerThrows);
        // With more than one input entry, the receiver is also handed to setInputIndexToCpuPlayer,
        // with a mask that clears the thrower's bit; player index 2 clears the value 4.
        if (teamThrows.m_aoPlayerInputData.Length > 1) {
            teamThrows.setInputIndexToCpuPlayer(-1, m_oPlayerReceives, ~(1 << m_oPlayerThrows.m_iPlayerIndex));
        }

        StateMachineSingleton<GameplayManager>.Instance.m_oGameplayCamera.teleportCameraToBall();

        // The zone is centred on the thrower's position with the configured radius and applies to
        // the receiving team's index.
        FieldManager.Instance.EnableForbiddenZone(m_vPlayerThrowsPosition.toVector2xz() , m_fForbiddenRadius, teamReceives.m_iTeamIndex);

        m_oCurrentAction = waitForPlayerAction;
    }

    private void waitForPlayerAction() {
        if (!m_oBall.m_bInHands && FieldManager.Instance.isInsideField(m_oBall.transform.position)) {
            StateMachineSingleton<GameplayManager>.Instance.setMatchTimeOut(false);
            FieldManager.Instance.DisableForbiddenZones();
            m_oCurrentAction = deactivate;
        }
    }
}
