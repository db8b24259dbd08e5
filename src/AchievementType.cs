/// <summary>
/// What an achievement counts or waits for. Saved in Achievement.m_achievementType.
/// </summary>
public enum AchievementType
{
    // tournaments won (distinct)
    RISING_STAR,
    SUPER_PRO,
    BEST,
    // goals scored
    SCORER,
    HUNTER,
    KILLER,
    GOLDEN_PLAYER,
    // woodwork hits
    WELL_LUCKED,
    // avatars created
    MY_FIRST_CREATION,
    AVATAR_FACTORY,
    // one-off feats
    NEW_TEAM,
    FIVE_GOALS,
    HAT_TRICK,
    OVERHEAD_KICK,
    TAILORED_VICTORY,
    YOUNG_PROMISE,
}
