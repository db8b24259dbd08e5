using System;
using UnityEngine;

/// <summary>
/// One match's set-up, carried from the menus to GameplayManager.startWithSettings. The copy kept in
/// SaveData remembers the last quick-match choices; teams and inputs are runtime only.
/// </summary>
[Serializable]
public class SoccerMatchSettings
{
    public enum eControlMode { Standard, Evolution }
    public enum eDifficulty { Easy, Medium, Hard, VeryHard }
    public enum eStadiumType { Classic, Arena, Coliseum, Dome }
    public enum eBallType { Classic, Retro, Star, Neon }

    [Serializable]
    public struct PlayerInput
    {
        public int m_iInputId;
        public eControlMode m_iControlMode;
    }

    public static int[] m_aiMatchLengthInMinutes = { 3, 5, 8 };

    [NonSerialized] public SoccerTeam m_oSoccerTeam0;
    [NonSerialized] public SoccerTeam m_oSoccerTeam1;
    [NonSerialized] public PlayerInput[] m_aoPlayerInputsForTeam0;
    [NonSerialized] public PlayerInput[] m_aoPlayerInputsForTeam1;
    [NonSerialized] public bool m_bUseAwayColorsTeam0;
    [NonSerialized] public bool m_bUseAwayColorsTeam1;
    [NonSerialized] public bool m_bIsTraining;

    public eDifficulty m_iDifficulty = eDifficulty.Medium;
    public int m_iMatchLength = m_aiMatchLengthInMinutes[0];
    public int m_iStadiumType;
    public int m_iBallType;
    public int m_iVictory;     // Tournament.Victory, AllowDraw by default
    public bool m_bAllowDrawMatch = true;
    public string m_sVsTeamName0;
    public string m_sVsTeamName1;
    public int[] m_aiControlMode = new int[0];

    public static int getTimeInMinutes(int _iIndex)
    {
        return m_aiMatchLengthInMinutes[Mathf.Clamp(_iIndex, 0, m_aiMatchLengthInMinutes.Length - 1)];
    }

    // Index of the longest length not above the given minutes (lengths not in the table, e.g. 10 or
    // int.MaxValue, fall to the nearest shorter one).
    public static int getIndexOfTime(int _iMinutes)
    {
        int iIndex = 0;
        for (int i = 0; i < m_aiMatchLengthInMinutes.Length; i++)
        {
            if (m_aiMatchLengthInMinutes[i] <= _iMinutes) iIndex = i;
        }
        return iIndex;
    }
}
