/*
 * Tracks achievement counters in the save data and checks the configured achievements against
 * them. Each event method (avatar created, goal, wood hit, tournament won) increments a counter,
 * flags Steam stats for storing, runs CheckAchievements for each related type, and saves the game
 * unless every check reported a completion, since Achievement.Complete saves on its own.
 * ReGiveAchievements reports completed achievements to the current platform again.
 */
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine;

/// Manager for all achievements/challenges
public class AchievementsManager : StateMachineSingleton<AchievementsManager>
{
    public Achievement[] m_achievements;
    public TextMeshProUGUI m_score;
    public TextMeshProUGUI m_text;

    private List<Achievement> m_achievementsToShow = new List<Achievement>();

	/// Checks whether we end up completing an achievement of a given type.
    /// This will be called when something that can complete an achievement happens
    public bool CheckAchievements(AchievementType achievementType)
    {
        // Only the first uncompleted achievement of the given type is examined, and the method
        // returns right after it. A second uncompleted achievement of the same type waits for a
        // later call. The result is false when no uncompleted achievement of the type exists.
        for (int i = 0; i < m_achievements.Length; i++)
        {
            Achievement achievement = m_achievements[i];
            if (!achievement.IsCompleted() && achievement.m_achievementType == achievementType)
            {
                // Achievements with a requirement of 1 or less complete on the first matching
                // event. Others need GetProgress to reach m_requirement; for example, a
                // requirement of 10 goals completes once the goal counter reaches 10.
                if (achievement.HasProgress())
                {
                    if (achievement.GetProgress() >= achievement.m_requirement)
                    {
                        achievement.Complete();
                    }
                }
                else
                {
                    achievement.Complete();
                }

                return achievement.IsCompleted();
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the requirement of the first achievement of the type, whether completed or not, or
    /// -1 when none is configured.
    /// </summary>
    public int GetAchievementRequirement( AchievementType achievementType  )
    {
        for( int  i  = 0; i < m_achievements.Length; i++ )
        {
            Achievement achievement = m_achievements[i];

            if (achievement.m_achievementType == achievementType)
                return achievement.m_requirement;

        }
        return -1;
    }

    /// <summary>
    /// Takes the oldest queued achievement, fills the score and localized name labels, and removes
    /// it from the list. The list must hold at least one entry.
    /// </summary>
    public void ShowAchievement()
    {
        Achievement achievement = m_achievementsToShow[0];
        m_score.text = achievement.m_score.ToString();
        m_text.text = UnityUtils.getTranslation("achievements/" + achievement.m_name);
        m_achievementsToShow.RemoveAt(0);
    }

    public void QueueAchievement(Achievement achievement)
    {
    }

    public bool HasAchievementsToShow()
    {
        return false;
    }

    public void statChanged()
    {
        // Only raises the store flag on SteamManager.
        SteamManager.Instance.m_bStoreStats = true;
    }

    /// <summary>
    /// Sends every completed achievement to the current platform again.
    /// </summary>
    public void ReGiveAchievements()
    {
        for (int i = 0; i < m_achievements.Length; ++i)
        {
            if (m_achievements[i].IsCompleted())
            {
                PlatformManager.Current.UnlockChallenge(m_achievements[i]);
            }
        }
    }

    public void AvatarCreated()
    {
        ++DataManager.Instance.m_saveData.m_avatarsCreated;
        statChanged();
        // Complete has already saved when it fired, so a save here is needed only when some check
        // did not complete, to persist the incremented counter.
        bool saveGame = !CheckAchievements(AchievementType.MY_FIRST_CREATION);
        saveGame |= !CheckAchievements(AchievementType.AVATAR_FACTORY);
        if (saveGame)
            DataManager.Instance.SaveGame();
    }

    public void TeamCreated()
    {
        CheckAchievements(AchievementType.NEW_TEAM);
    }

    public void goalScored()
    {
        ++DataManager.Instance.m_saveData.m_goalsScored;
        statChanged();
        bool saveGame = !CheckAchievements(AchievementType.SCORER);
        saveGame |= !CheckAchievements(AchievementType.HUNTER);
        saveGame |= !CheckAchievements(AchievementType.KILLER);
        saveGame |= !CheckAchievements(AchievementType.GOLDEN_PLAYER);
        if (saveGame)
            DataManager.Instance.SaveGame();
    }

    public void woodHit()
    {
        ++DataManager.Instance.m_saveData.m_woodHits;
        statChanged();
        bool saveGame = !CheckAchievements(AchievementType.WELL_LUCKED);
        if (saveGame)
            DataManager.Instance.SaveGame();
    }

    public void tournamentWon( int iTounamentIndex )
    {
        // Each tournament index owns one bit, so progress counts distinct tournaments won. Winning
        // index 2 twice leaves the mask at 4 and the count at 1.
        DataManager.Instance.m_saveData.m_uniqueWTTournaments |= (1 << iTounamentIndex);
        statChanged();
        bool saveGame = !CheckAchievements(AchievementType.RISING_STAR);
        saveGame |= !CheckAchievements(AchievementType.SUPER_PRO);
        saveGame |= !CheckAchievements(AchievementType.BEST);
        if (saveGame)
            DataManager.Instance.SaveGame();
    }
}
