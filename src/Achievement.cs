using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// A single achievement
[System.Serializable]
public class Achievement
{
    public string m_name; 
    /// <summary>
    /// Stored in the save's completed list; must be unique among achievements.
    /// </summary>
    public int m_id; // steam ID
    public int m_score;
    public AchievementType m_achievementType;
    public int m_requirement;
    public Sprite m_image;
    public Sprite m_completedImage;

	/// We complete the achievement (completed checked before)
    public void Complete()
    {
        if (!IsCompleted())
        {
            DataManager.Instance.m_saveData.m_achievementsCompleted.Add(m_id);
            DataManager.Instance.SaveGame();
            AchievementsManager.Instance.QueueAchievement(this);
        }

        PlatformManager.Current.UnlockChallenge(this);
    }

	/// True if the achievement has already been completed
    public bool IsCompleted()
    {
        return DataManager.Instance.m_saveData.m_achievementsCompleted.Contains(m_id);
    }

	/// Progress (usually, number of times we have done something we need to do X times)
    public int GetProgress()
    {
        switch (m_achievementType)
        {
            case AchievementType.RISING_STAR:
            case AchievementType.SUPER_PRO:
            case AchievementType.BEST:
            {
                // Counts distinct tournaments won; each bit of the mask is one tournament index.
                return UnityUtils.numberOfBitsSetInMask(DataManager.Instance.m_saveData.m_uniqueWTTournaments);
            }

            case AchievementType.SCORER:
            case AchievementType.HUNTER:
            case AchievementType.KILLER:
            case AchievementType.GOLDEN_PLAYER:
            {
                return DataManager.Instance.m_saveData.m_goalsScored;
            }

            case AchievementType.WELL_LUCKED:
            {
                return DataManager.Instance.m_saveData.m_woodHits;
            }

            case AchievementType.MY_FIRST_CREATION:
            case AchievementType.AVATAR_FACTORY:
            {
                return DataManager.Instance.m_saveData.m_avatarsCreated;
            }
        }

        // Types without a counter report 1 once completed and 0 before.
        return IsCompleted() ? 1 : 0; 
    }

	/// Does this achievement have any associated progress?
    public bool HasProgress()
    {
        // A requirement of 0 or 1 means the achievement completes on the first event of its type.
        return m_requirement > 1;
    }
}
