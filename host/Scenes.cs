using UnityEngine;
using UnityEngine.SceneManagement;
//====================================================================================================================
// The scenes of the game, built in code: each builder makes the objects and references that the scene would hold.
public static partial class Scenes
{
    public const string MENU = "MainMenu";
    //====================================================================================================================
    public static void registerAll()
    {
        SceneManager.RegisterScene(MENU, buildMenu);
    }
    //====================================================================================================================
    static void buildMenu()
    {
    }
}
