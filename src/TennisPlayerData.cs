/*
 * A serializable player record holding the avatar identity, gender and player type, plus a nested
 * stats block. The stats block gives an integer average, a lowest value, and training increments
 * capped at 100. The flag is not stored here; it is looked up through AvatarManager from the
 * avatar name and type.
 */
using UnityEngine;

[System.Serializable]
public class TennisPlayerData 
{
    public string m_avatarName;
    [HideInInspector]
    public SuperAvatar.eAvatarType m_avatarType;
    public GENDER m_gender;
    public PLAYER_TYPE m_playerType;

    [System.Serializable] public enum GENDER { MALE, FEMALE };
    [System.Serializable] public enum PLAYER_TYPE { PRO, LEGEND, FAMOUS, EDITOR };

    /// <summary>
    /// Resolves the avatar on every call from m_avatarName and m_avatarType, so the result follows
    /// whatever AvatarManager returns for that pair.
    /// </summary>
    public int GetFlag()
    {
        return SceneSingleton<AvatarManager>.Instance.GetAvatar(m_avatarName, m_avatarType).GetFlagIndex();
    }

    [System.Serializable]
    public class PlayerStats
    {
        public byte m_power;
        public byte m_forehand;
        public byte m_backhand;
        public byte m_speed;
        public byte m_serve;
        public byte m_difficulty;


        public int GetAverage()
        {
            // Integer division truncates, and m_difficulty is left out. For example,
            // 61+62+60+60+63 = 306, and 306/5 gives 61.
            return (m_power + m_forehand + m_backhand + m_speed + m_serve)/5;
        }

        public int GetLowestStat()
        {
            // Covers the same five stats as GetAverage; m_difficulty is not included.
            return Mathf.Min(new int[]
                {m_power,
                m_forehand,
                m_backhand, m_serve,m_speed});
        }

        /// <summary>
        /// Each stat saturates at 100: a serve of 98 trained with 5 points becomes 100. Mathf.Min
        /// returns an int, so the cast back to byte is needed. Training modes not listed leave
        /// every stat unchanged.
        /// </summary>
        public void IncStat(TrainingModeEnum trainingMode, int points)
        {
            switch (trainingMode)
            {
                case TrainingModeEnum.POWER:
                    m_power = (byte)Mathf.Min(100, m_power + points);
                    break;
                case TrainingModeEnum.FOREHAND:
                    m_forehand = (byte)Mathf.Min(100, m_forehand + points);
                    break;
                case TrainingModeEnum.BACKHAND:
                    m_backhand = (byte)Mathf.Min(100, m_backhand + points);
                    break;
                case TrainingModeEnum.SPEED:
                    m_speed = (byte)Mathf.Min(100, m_speed + points);
                    break;
                case TrainingModeEnum.SERVE:
                    m_serve = (byte)Mathf.Min(100, m_serve + points);
                    break;
                default:
                    break;
            }
        }
    }

    public PlayerStats m_stats = new();
}
