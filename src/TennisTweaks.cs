/*
 * A scene singleton of tuning values for stamina, stats, skill points, world tour difficulty and
 * training gains. Its only logic converts a stat value into a skill-point cost.
 */
using UnityEngine;

public class TennisTweaks : SceneSingleton<TennisTweaks>
{
    [Header("Stamina")]
    public int m_staminaRecoveredPerWeekRested = 25;
    public int m_staminaSpentPerMatch = 5;
    public int m_staminaSpentPerTraining = 10;
    public int m_staminaInjuryLimit = 50;
    public int m_staminaInjuryRecovery = 100;

    [Header("Stats")]
    public byte m_initialStatValue = 60;
    public AnimationCurve m_curve_XP_PlayerRank;

    /// <summary>
    /// Cost grows linearly above m_initialStatValue and is rounded up. With the defaults, a stat of
    /// 85 costs ceil(25 × 0.2) = 5, and a stat of 63 costs ceil(0.6) = 1. A value below 60 gives
    /// zero or a negative number, for example 55 gives -1.
    /// </summary>
    public int GetSkillPointsCost(int statValue)
    {
        return Mathf.CeilToInt((statValue - m_initialStatValue) * m_skillPointCostFactor);
    }

    public int m_firstYear = 2019;
    public int m_rankDifferenceForAutoPlay = 40;
    public int m_playersInUniverse = 200;
    public float m_worldTourMinDifficulty = 35;
    public float m_worldTourDifficultyIncreaseMax = 30;
    /// <summary>
    /// Has seven entries, the same count as m_worldTourDifficultyXPFactor.
    /// </summary>
    public int[] m_worldTourDifficultyHandicap = new int[] { -20, -10, 0, 5, 10, 15, 20 };
    public int m_worldTourEditorAvatarsIntegrationIndex = 4;

    [Header("Skill Points")]
    public int m_initialSkillPoints = 100;
    public float m_skillPointCostFactor = 0.2f;
    public int m_xpPerSkillPoint = 100;
    public int m_minSkillPoints = 1;
    public int m_maxSkillPoints = 10;

    public float m_winMultiplier = 1.5f;
    public int m_skillPointsPerTraining = 1;

    public float[] m_worldTourDifficultyXPFactor = new float[] { 1f, 1f, 1f, 1.1f, 1.2f, 1.3f, 1.5f };

    [Header("Trainings")]
    public int m_statIncreaseWin = 1;
    public int m_statIncreaseWinBoosted = 2;
    public int m_initialWildCards = 3;

    public int m_statIncreaseLose = 0;
    public int m_statIncreaseLoseBoosted = 1;
    public int m_weeksForBoost = 3;

    [Header("Options")]
     public float[] m_difficulties = new float[] { 5, 20, 40, 60, 75, 90 };
}
