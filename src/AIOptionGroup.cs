using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A set of CPU kick options for one situation (kick-off, goal kick, free kick, open play). update
/// scores them (shot at goal, pass, lob, through ball to the prepared team-mates) and makes the
/// best kick when it is good enough, or in any case when forced.
/// </summary>
[Serializable]
public class AIOptionGroup
{
    public bool m_bShot = true;
    public float m_fShotDistance = 25.0f;
    public float m_fMinScore = 60.0f;
    public AIOptionPass[] m_aoPasses = new AIOptionPass[] { new AIOptionPass(), new AIOptionPass() { m_iKick = eHitBall.LobPass, m_fMaxDistance = 50.0f } };

    [NonSerialized] public AIOptionsManager m_oManager;
    [NonSerialized] public bool m_bActive;

    //====================================================================================================================
    public void activate()
    {
        m_bActive = true;
    }
    //====================================================================================================================
    // True when a kick was made.
    public bool update(bool _bForce)
    {
        PlayerEntity oPlayer = m_oManager.m_oPlayer;
        AIOptionPass oBest = null;
        float fBest = float.MinValue;
        foreach (AIOptionPass oOption in m_aoPasses)
        {
            oOption.m_oPlayer = oPlayer;
            oOption.m_oBestReceiver = null;
            oOption.m_fScore = -1.0f;
            foreach (PlayerEntity oReceiver in m_oManager.m_aoCandidates)
            {
                float fScore = oOption.evaluate(oReceiver);
                if (fScore > oOption.m_fScore)
                {
                    oOption.m_fScore = fScore;
                    oOption.m_oBestReceiver = oReceiver;
                }
            }
            if (oOption.m_oBestReceiver != null && oOption.m_fScore > fBest)
            {
                fBest = oOption.m_fScore;
                oBest = oOption;
            }
        }

        Vector2 vGoal = m_oManager.getRivalGoal();
        float fGoalDistance = oPlayer.m_vPosXZ.distance(vGoal);
        if (m_bShot && fGoalDistance < m_fShotDistance && (100.0f - fGoalDistance * 2.0f) >= fBest)
        {
            oPlayer.m_vSavedHitDirection = (vGoal - oPlayer.m_vPosXZ).normalized.toVector3xz();
            oPlayer.m_fChargeValue = Mathf.Clamp01(0.5f + fGoalDistance / (2.0f * m_fShotDistance));
            return kick(oPlayer, eHitBall.Shot);
        }
        if (oBest != null && (_bForce || fBest >= m_fMinScore))
        {
            oBest.update();
            return kick(oPlayer, oBest.m_iKick);
        }
        if (_bForce)
        {
            // Nobody to pass to: a long kick toward the rival goal.
            oPlayer.m_vSavedHitDirection = (vGoal - oPlayer.m_vPosXZ).normalized.toVector3xz();
            oPlayer.m_fChargeValue = 0.8f;
            return kick(oPlayer, eHitBall.LobPass);
        }
        return false;
    }
    //====================================================================================================================
    bool kick(PlayerEntity _oPlayer, eHitBall _iKick)
    {
        m_bActive = false;
        _oPlayer.PerformAIKick(_iKick);
        return true;
    }
}
