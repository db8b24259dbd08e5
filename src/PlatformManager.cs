/// <summary>
/// The platform layer: save slots, platform limits and achievements. This base keeps nothing; each
/// platform's class derives from PlatformManagerSingleton and does the work. Current is the one in use.
/// </summary>
public class PlatformManager
{
    public static PlatformManager Current { get { return PCPlatformManager.Instance; } }

    public int MaxAvatars { get; protected set; }
    public int MaxTeams { get; protected set; }
    public int MaxPlayers { get; protected set; }
    public int MaxTournaments { get; protected set; }

    //====================================================================================================================
    // Starts reading a save slot; IsLoadDone tells when GetLoadedGame can answer.
    public virtual void Load(string _sFileName)
    {
    }
    //====================================================================================================================
    public virtual bool IsLoadDone(string _sFileName)
    {
        return true;
    }
    //====================================================================================================================
    // The object read from the slot, or null when there is none or it can't be read.
    public virtual T GetLoadedGame<T>(string _sFileName) where T : class
    {
        return null;
    }
    //====================================================================================================================
    public virtual void Save(object _oData, string _sFileName, bool _bUserData)
    {
    }
    //====================================================================================================================
    public virtual void UnlockChallenge(Achievement _oAchievement)
    {
    }
    //====================================================================================================================
    // Ticked each frame by PlatformBehavior, for platforms whose saves work in the background.
    public virtual void Update()
    {
    }
}
