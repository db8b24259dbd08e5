using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
//====================================================================================================================
// The scenes of the game, built in code: each builder makes the objects and references that the scene would hold.
public static partial class Scenes
{
    public const string MENU = "MainMenu";
    // The stadium a Super Blast match is played in (MatchRulesBehavior sets it).
    public const string SUPER_BLAST = "SuperBlast";

    // The menu scene's parts, for the area builders: the persistent managers' root, the menu's state machine
    // (screen states go under it, as siblings) and the canvas the screens' visuals go under.
    public static GameObject s_oManagers;
    public static StateMachine s_oMenuMachine;
    public static Transform s_oCanvas;
    public static MenuScreenState s_oMainMenu;
    //====================================================================================================================
    public static void registerAll()
    {
        SceneManager.RegisterScene(MENU, buildMenu);
        foreach (string sStadium in STADIUMS)
            SceneManager.RegisterScene(sStadium, buildStadium);
        SceneManager.RegisterScene(SUPER_BLAST, buildStadium);
        SceneManager.RegisterScene(PROTOTYPE, buildPrototype);
        SceneManager.RegisterScene(PROTOTYPE_PATH, buildPrototype);
    }
    //====================================================================================================================
    public static string dataPath(string _sFile)
    {
        return Path.Combine(AppContext.BaseDirectory, "Data", _sFile);
    }
    //====================================================================================================================
    public static T add<T>(string _sName, Transform _oParent = null) where T : Component
    {
        GameObject oObject = new GameObject(_sName);
        if (_oParent != null)
            oObject.transform.SetParent(_oParent, false);
        return oObject.AddComponent<T>();
    }
    //====================================================================================================================
    // A menu screen: its MenuScreenState under the menu machine, and its visual, hidden until the state shows it.
    public static MenuScreenState addScreen(string _sName, StateMachine _oMachine = null)
    {
        MenuScreenState oState = add<MenuScreenState>(_sName, (_oMachine ?? s_oMenuMachine).transform);
        oState.m_screen = new GameObject(_sName + "Screen");
        oState.m_screen.transform.SetParent(s_oCanvas, false);
        oState.m_screen.SetActive(false);
        return oState;
    }
    //====================================================================================================================
    static void buildMenu()
    {
        // The persistent managers: LoadingManager sits on their root, keeps it across scene loads and boots the game.
        s_oManagers = new GameObject("Managers");
        s_oManagers.AddComponent<LoadingManager>();
        s_oManagers.AddComponent<PlatformBehavior>();
        add<DataManager>("DataManager", s_oManagers.transform);
        add<SteamManager>("SteamManager", s_oManagers.transform);
        buildAchievementsManager(s_oManagers.transform);
        buildAudioManager(s_oManagers.transform);
        // The competitions area sets its game tournament files (m_aoGameTournamentFiles) on this one.
        add<TournamentManager>("TournamentManager", s_oManagers.transform);
        // Other areas add their persistent managers here, under s_oManagers.transform.
        buildAvatarManagers(s_oManagers.transform);
        buildTeamManagers(s_oManagers.transform);

        add<EventSystem>("EventSystem");
        s_oCanvas = new GameObject("Canvas").transform;

        // The menu: a boot state until the saves are in, then the main menu.
        s_oMenuMachine = add<StateMachine>("Menu");
        State oBoot = add<State>("Boot", s_oMenuMachine.transform);
        s_oMainMenu = addScreen("MainMenu");
        LoadDoneTransition oLoaded = oBoot.gameObject.AddComponent<LoadDoneTransition>();
        oLoaded.m_oTargetState = s_oMainMenu;

        // Each area adds its screens here (screen states under s_oMenuMachine, visuals under s_oCanvas).
        buildAvatarEditorScreen();
        buildInputMenus();
        buildAchievementsScreen();
        buildTeamScreens();
        buildCompetitionScreens();
    }
    //====================================================================================================================
    // The achievements table, as the inspector would hold it (src/Data/Achievements.csv).
    static void buildAchievementsManager(Transform _oParent)
    {
        AchievementsManager oManager = add<AchievementsManager>("AchievementsManager", _oParent);
        string[] asLines = File.ReadAllLines(dataPath("Achievements.csv"));
        oManager.m_achievements = new Achievement[asLines.Length - 1];
        for (int i = 1; i < asLines.Length; i++)
        {
            string[] asCells = asLines[i].Split(',');
            Achievement oAchievement = new Achievement();
            oAchievement.m_name = asCells[0];
            oAchievement.m_id = int.Parse(asCells[1]);
            oAchievement.m_score = int.Parse(asCells[2]);
            oAchievement.m_achievementType = (AchievementType)Enum.Parse(typeof(AchievementType), asCells[3]);
            oAchievement.m_requirement = int.Parse(asCells[4]);
            oAchievement.m_image = new Sprite { name = oAchievement.m_name };
            oAchievement.m_completedImage = new Sprite { name = oAchievement.m_name + "Completed" };
            oManager.m_achievements[i - 1] = oAchievement;
        }
    }
    //====================================================================================================================
    // The sound library: the menu sound units the game plays by name, each with a short clip.
    static void buildAudioManager(Transform _oParent)
    {
        AudioManager oManager = add<AudioManager>("AudioManager", _oParent);
        oManager.m_oMixer = new UnityEngine.Audio.AudioMixer { name = "Mixer" };
        string[] asUnits = { "UImoveOption", "UIselectOption", "UIback", "UImoveWeak", "UIselectStrong" };
        oManager.m_aoSoundUnits = new SoundUnit[asUnits.Length];
        for (int i = 0; i < asUnits.Length; i++)
        {
            SoundUnit oUnit = ScriptableObject.CreateInstance<SoundUnit>();
            oUnit.name = asUnits[i];
            oUnit.m_aoClips = new[] { AudioClip.Create(asUnits[i], 4410, 1, 44100, false) };
            oManager.m_aoSoundUnits[i] = oUnit;
        }
    }
}
