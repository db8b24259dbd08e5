using System;
using UnityEngine;
using UnityEngine.SceneManagement;
//====================================================================================================================
// The start: plays the engine's part, loads the first scene and runs the frame loop.
public static class Program
{
    public const float FRAME_TIME = 1.0f / 60.0f;
    public const int MAX_BOOT_FRAMES = 600;
    //====================================================================================================================
    public static int Main(string[] args)
    {
        Scenes.registerAll();
        SceneManager.LoadScene(Scenes.MENU);
        if (!boot())
        {
            Console.WriteLine("The game did not finish loading.");
            return 1;
        }

        printLoaded();
        // Later steps go here (the quick match).
        return 0;
    }
    //====================================================================================================================
    // Runs frames until the game has loaded its saves and opened the main menu.
    public static bool boot()
    {
        for (int i = 0; i < MAX_BOOT_FRAMES; i++)
        {
            EngineLoop.Step(FRAME_TIME);
            if (StateMachineSingleton<LoadingManager>.Instance.isLoadDone() && Scenes.s_oMainMenu.m_bActive)
                return true;
        }
        return false;
    }
    //====================================================================================================================
    static void printLoaded()
    {
        SaveData oSave = SceneSingleton<DataManager>.Instance.m_saveData;
        Console.WriteLine("Saves: " + PCPlatformManager.getFolder());
        Console.WriteLine("Settings: music " + oSave.m_musicVolume + ", sound " + oSave.m_soundVolume + ", rumble " + oSave.m_rumble
            + ", " + oSave.m_resolutionWidth + "x" + oSave.m_resolutionHeight + (oSave.m_fullscreen ? " fullscreen" : " windowed")
            + ", quality " + oSave.m_qualityLevel + ", language " + oSave.m_language + ", camera FOV level " + oSave.m_iCameraFOVLevel);

        Achievement[] aoAchievements = StateMachineSingleton<AchievementsManager>.Instance.m_achievements;
        Console.WriteLine("Achievements: " + oSave.m_achievementsCompleted.Count + "/" + aoAchievements.Length + " completed; goals "
            + oSave.m_goalsScored + ", wood hits " + oSave.m_woodHits + ", avatars created " + oSave.m_avatarsCreated);
        AvatarManager oAvatars = SceneSingleton<AvatarManager>.Instance;
        int iEditorAvatars = oAvatars.GetEditorAvatarsCount();
        Console.WriteLine("Avatars: " + (oAvatars.GetAllAvatars().Count - iEditorAvatars) + " built-in, " + iEditorAvatars + " made by the player");

        TournamentManager oTournaments = SceneSingleton<TournamentManager>.Instance;
        Console.WriteLine("Competitions: " + oTournaments.getTournamentList(true).Count + " built-in, "
            + oTournaments.getTournamentList(false).Count + " made by the player");
        // Other areas print what they loaded here (teams, ...).
    }
}
