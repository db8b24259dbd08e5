using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

// The shared test start: a fresh save folder, an empty engine, the host's scenes, the menu scene booted.
public static class TestWorld
{
    public static string s_sDataDir;

    // A fresh machine (new save folder, the machine's own screen, quality and language), then a start on it.
    public static void boot(int _iFrames = 5)
    {
        Screen.SetResolution(1920, 1080, true);
        QualitySettings.SetQualityLevel(2);
        I2.Loc.LocalizationManager.CurrentLanguage = "English";
        s_sDataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", s_sDataDir);
        restart(_iFrames);
    }

    // A new start of the game on the current save folder: everything destroyed, the menu scene loaded again.
    public static void restart(int _iFrames = 5)
    {
        EngineLoop.Reset();
        // A new process starts with the menu's static checkpoint empty.
        MenuScreenState.clearCheckpoint();
        Scenes.registerAll();
        SceneManager.LoadScene(Scenes.MENU);
        step(_iFrames);
    }

    public static void step(int _iFrames = 1, float _fDeltaTime = Program.FRAME_TIME)
    {
        for (int i = 0; i < _iFrames; i++)
            EngineLoop.Step(_fDeltaTime);
    }

    public static T find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }
}
