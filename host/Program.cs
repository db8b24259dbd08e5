using System;
using UnityEngine;
using UnityEngine.SceneManagement;
//====================================================================================================================
// The start: plays the engine's part, loads the first scene and runs the frame loop.
public static class Program
{
    public const float FRAME_TIME = 1.0f / 60.0f;
    //====================================================================================================================
    public static int Main(string[] args)
    {
        Scenes.registerAll();
        SceneManager.LoadScene(Scenes.MENU);
        EngineLoop.Step(FRAME_TIME);
        return 0;
    }
}
