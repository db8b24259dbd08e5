using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Duels for the ball: each frame, a CPU player next to a rival carrying the ball, and facing him, tackles
/// when his reaction allows it (a slide when the carrier runs away from him). Tackles themselves decide
/// fouls.
/// </summary>
public class CombatManager : SceneSingleton<CombatManager>
{
    public float m_fTackleDistance = 1.6f;
    public float m_fSlideTackleDistance = 2.5f;
    // Largest angle between the tackler's facing and the ball for a tackle.
    public float m_fTackleAngle = 60.0f;

    List<PlayerEntity> m_aoPlayers = new List<PlayerEntity>();

    //====================================================================================================================
    public void initialize()
    {
        m_aoPlayers.Clear();
        m_aoPlayers.AddRange(StateMachineSingleton<GameplayManager>.Instance.m_aoPlayers);
    }
    //====================================================================================================================
    public void update()
    {
        BallEntity oBall = GameUtils.ball;
        PlayerEntity oCarrier = oBall.m_oPlayerOwner;
        if (!GameplayManager.BallInPlay || oCarrier == null || oBall.m_bInHands)
            return;

        for (int i = 0; i < m_aoPlayers.Count; i++)
        {
            PlayerEntity oPlayer = m_aoPlayers[i];
            if (oPlayer.m_oMyTeam == oCarrier.m_oMyTeam || !oPlayer.isCpuControlled() || oPlayer.m_bGoalkeeper)
                continue;
            if (!oPlayer.m_oPlayerMove.m_oState.isActiveAndEnabled && !oPlayer.m_oAICover.m_oState.isActiveAndEnabled)
                continue;

            Vector2 vToBall = oBall.m_vPosXZ - oPlayer.m_vPosXZ;
            float fDistance = vToBall.magnitude;
            if (fDistance > m_fSlideTackleDistance || Vector2.Angle(oPlayer.GetForward().toVector2xz(), vToBall) > m_fTackleAngle)
                continue;
            if (!oPlayer.AIstats.canTackle())
                continue;

            bool bRunsAway = Vector2.Dot(oCarrier.m_vVelocity, vToBall) > 0.0f;
            if (fDistance <= m_fTackleDistance && !bRunsAway)
                oPlayer.tackle(oPlayer.m_oPlayerMove.m_oState);
            else
                oPlayer.slideTackle(oPlayer.m_oPlayerMove.m_oState);
            return;
        }
    }
}
