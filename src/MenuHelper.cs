/*
 * Forwards menu actions, mostly single calls, to scene singletons: GameCommon stores mode, stage
 * and training choices, LoadingManager loads scenes, DataManager saves, EventManager raises events
 * and AudioManager plays sounds. A few methods depend on call order: LoadLevel loads whatever
 * SetStage stored, and LoadTraining loads whatever SetTrainingScene stored, so the setter must run
 * first.
 */
using UnityEngine;
using TMPro;
using Rewired;

public class MenuHelper : SceneSingleton<MenuHelper>
{
    public TextMeshProUGUI m_usernameButton;

    public void ShowUsersPopUp() {}
    public void Reload() {}

    public void SaveGame()
    {
        SceneSingleton<DataManager>.Instance.SaveGame();
    }

    public void TriggerEvent(string eventName)
    {
        Singleton<EventManager>.Instance.TriggerEvent(eventName);
    }

    public void LoadScene(string scene)
    {
        StateMachineSingleton<LoadingManager>.Instance.LoadScene(scene);
    }

    public void LoadSceneNoFades(string scene)
    {
        StateMachineSingleton<LoadingManager>.Instance.LoadScene(scene, false, false, true);
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void SetSuperBlast()
    {
        SceneSingleton<GameCommon>.Instance.SetSuperBlast();
    }

    public void SetGameModeQuickMatch()
    {
        SceneSingleton<GameCommon>.Instance.SetGameModeQuickMatch();
    }

    public void SetGameModeCareer()
    {
        SceneSingleton<GameCommon>.Instance.SetGameModeCareer();
    }

    public void SetGameModeTournament()
    {
        SceneSingleton<GameCommon>.Instance.SetGameModeTournament();
    }

    public void SetSingles()
    {
        SceneSingleton<GameCommon>.Instance.SetSingles();
    }

    public void SetDoubles()
    {
        SceneSingleton<GameCommon>.Instance.SetDoubles();
    }

    public void PlayMenuSound(string sound)
    {
        SceneSingleton<AudioManager>.Instance.playSoundUnitByName(sound, 1.0f, false);
    }

    public void SetStage(string scene)
    {
        SceneSingleton<GameCommon>.Instance.setScene(scene);
    }

    public void SetRandomStage()
    {

    }

    /// <summary>
    /// Loads the scene name that GameCommon holds; SetStage is the setter in this class that writes
    /// it.
    /// </summary>
    public void LoadLevel()
    {
        StateMachineSingleton<LoadingManager>.Instance.LoadScene(SceneSingleton<GameCommon>.Instance.getScene());
    }

    /// <summary>
    /// The tutorial flag is set before the load starts, so it is already in GameCommon when the new
    /// scene begins.
    /// </summary>
    public void LoadTutorial(string scene)
    {
        SceneSingleton<GameCommon>.Instance.SetInTutorial();
        LoadScene(scene);
    }

    public void SetTrainingScene(string scene)
    {
        SceneSingleton<GameCommon>.Instance.SetTrainingScene(scene);
    }

    public void SetTrainingMode(TrainingModeContainer trainingMode)
    {
        SceneSingleton<GameCommon>.Instance.SetTrainingMode(trainingMode.m_trainingMode);
    }

    public void SetTrainingDifficulty(int difficulty)
    {
        SceneSingleton<GameCommon>.Instance.SetTrainingDifficulty(difficulty);
    }

    /// <summary>
    /// Marks training mode, then loads the scene previously passed to SetTrainingScene.
    /// </summary>
    public void LoadTraining()
    {
        SceneSingleton<GameCommon>.Instance.SetInTraining();
        LoadScene(SceneSingleton<GameCommon>.Instance.GetTrainingScene());
    }

    /// <summary>
    /// Only changes the in-memory save data; the flag reaches storage on a later
    /// DataManager.SaveGame call, such as SaveGame here.
    /// </summary>
    public void TutorialVisited()
    {
        SceneSingleton<DataManager>.Instance.m_saveData.m_tutorialPlayed = true;
    }

    /// <summary>
    /// Opens the avatar editor with a null config and 0, starting on its Avatar section.
    /// </summary>
    public void LoadAvatarEditor()
    {
        AvatarEditor.loadWithConfig(null, 0, AvatarEditor.Section.Avatar);
    }
}
