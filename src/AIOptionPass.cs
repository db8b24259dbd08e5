using System;
using UnityEngine;

/// <summary>
/// The CPU option of kicking to a team-mate (or, for a shot, at the goal). evaluate scores a
/// receiver: progress toward the rival goal and a clear line are good, a long or blocked pass is
/// bad; update aims the kick at the best receiver found.
/// </summary>
[Serializable]
public class AIOptionPass
{
    public eHitBall m_iKick = eHitBall.Pass;
    public float m_fMaxDistance = 35.0f;
    public float m_fMinClearance = 1.5f;

    [NonSerialized] public PlayerEntity m_oPlayer;
    [NonSerialized] public PlayerEntity m_oBestReceiver;
    [NonSerialized] public float m_fScore;

    //====================================================================================================================
    // Score of a kick to _oReceiver (below zero: not possible).
    public virtual float evaluate(PlayerEntity _oReceiver)
    {
        Vector2 vFrom = m_oPlayer.transform.position.toVector2xz();
        Vector2 vTo = _oReceiver.transform.position.toVector2xz();
        float fDistance = vFrom.distance(vTo);
        if (_oReceiver == m_oPlayer || _oReceiver.m_bGoalkeeper || fDistance > m_fMaxDistance || fDistance < 4.0f)
            return -1.0f;

        PlayerEntity[] aoRivals = m_oPlayer.m_oMyTeam.getRivalTeam().m_aoPlayers;
        float fClearance = Mathf.Sqrt(GameUtils.getSqrDistanceFromSegmentToPlayer(vFrom, vTo, aoRivals));
        // A lob flies over the rivals on the way; only those around the receiver count.
        if (m_iKick == eHitBall.LobPass)
            fClearance = Mathf.Sqrt(GameUtils.getSqrDistanceFromSegmentToPlayer(vTo, vTo, aoRivals));
        if (fClearance < m_fMinClearance)
            return -1.0f;

        float fProgress = (vTo - vFrom).x * m_oPlayer.m_oMyTeam.getAttackDirection().x;
        return 50.0f + fProgress + Mathf.Min(fClearance, 8.0f) * 3.0f - fDistance * 0.5f;
    }
    //====================================================================================================================
    // Aims at the best receiver: hit direction, facing and a charge by distance.
    public virtual void update()
    {
        Vector2 vToReceiver = m_oBestReceiver.m_vPosXZ - m_oPlayer.m_vPosXZ;
        m_oPlayer.m_vSavedHitDirection = vToReceiver.normalized.toVector3xz();
        m_oPlayer.SetWantedForward(m_oPlayer.m_vSavedHitDirection, false);
        m_oPlayer.m_fChargeValue = Mathf.Clamp(vToReceiver.magnitude / m_fMaxDistance, 0.2f, 1.0f);
    }
}
