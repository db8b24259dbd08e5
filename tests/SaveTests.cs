/*
 * Tests that settings, input remaps, goal counts and achievements are written to the save file and
 * come back after a restart. Each test starts with TestWorld.boot and many end with
 * TestWorld.restart, reading state through the DataManager singleton and the save file on disk.
 * Other tests check that an unreadable file falls back to defaults, that loading a scene replaces
 * only the menu while the managers and their data survive, and how the menu sounds reuse their
 * audio sources. Several tests also drive the menus through Rewired player buttons, stepping
 * frames so each press is seen.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SaveTests
{
    /// <summary>
    /// Evaluated on every use rather than cached, so after TestWorld.restart it reads the SaveData
    /// of whichever DataManager is current.
    /// </summary>
    static SaveData save { get { return SceneSingleton<DataManager>.Instance.m_saveData; } }
    /// <summary>
    /// The save file sits in the folder PCPlatformManager.getFolder returns, under DataManager's
    /// fixed file name.
    /// </summary>
    static string savePath { get { return Path.Combine(PCPlatformManager.getFolder(), DataManager.SAVEDATA_FILENAME); } }

    [Fact]
    public void FirstStartSavesDefaultsAndNextStartReadsThemBack()
    {
        TestWorld.boot();
        Assert.True(StateMachineSingleton<LoadingManager>.Instance.isLoadDone());
        Assert.True(Scenes.s_oMainMenu.m_bActive);
        // The first boot must write a file even though nothing was changed, so a second start has
        // something to read.
        Assert.True(File.Exists(savePath));
        Assert.Equal(SaveData.CONTROLLERS, save.m_controllerRemap.Length);
        // The default resolution is taken from the screen in use at first start.
        Assert.Equal(Screen.width, save.m_resolutionWidth);
        // Kept so the second start can be compared byte for byte.
        byte[] abFirst = File.ReadAllBytes(savePath);

        TestWorld.restart();
        // 0.7 is the default music volume the first start wrote, now read back from disk.
        Assert.Equal(0.7f, save.m_musicVolume);
        Assert.Equal(I2.Loc.LocalizationManager.CurrentLanguage, save.m_language);
        Assert.NotNull(save.m_matchSettings);
        // The second start leaves the file exactly as the first one wrote it.
        Assert.Equal(abFirst, File.ReadAllBytes(savePath));
    }

    [Fact]
    public void ChangedSettingAndUnlockedAchievementSurviveRestart()
    {
        TestWorld.boot();
        save.SetMusicVolume(0.3f);
        save.SetQualityLevel(1);
        // Index 4 is a position in RemapKeyboardBehavior.m_inputs; the check after restart looks
        // up the same slot in the live controller map, not just the saved value.
        save.SetInput(4, KeyCode.P);
        AchievementsManager oManager = StateMachineSingleton<AchievementsManager>.Instance;
        // Ten goals are enough to complete the achievement with id 3 that the restart checks
        // below.
        for (int i = 0; i < 10; i++)
            oManager.goalScored();

        TestWorld.restart();
        Assert.Equal(0.3f, save.m_musicVolume);
        // The quality level must be applied to QualitySettings on load, not just kept in the save.
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.Equal(KeyCode.P, RemapKeyboardBehavior.GetControllerMap().GetFirstElementMapWithAction(RemapKeyboardBehavior.m_inputs[4]).keyCode);
        Assert.Equal(10, save.m_goalsScored);
        Assert.Contains(3, save.m_achievementsCompleted);
        float fDb;
        Assert.True(SceneSingleton<AudioManager>.Instance.m_oMixer.GetFloat("MusicVolume", out fDb));
        // The mixer takes decibels, so a linear volume v is set as 20·log10(v); for 0.3 that is
        // about −10.458 dB, compared to three decimals.
        Assert.Equal(20f * Mathf.Log10(0.3f), fDb, 3);
    }

    [Fact]
    public void AchievementUnlocksOnceAtItsGoalWithoutSteam()
    {
        TestWorld.boot();
        AchievementsManager oManager = StateMachineSingleton<AchievementsManager>.Instance;
        Achievement oScorer = System.Array.Find(oManager.m_achievements, a => a.m_achievementType == AchievementType.SCORER);
        // Achievements must unlock locally with Steam not initialized.
        Assert.False(SteamManager.Initialized);

        for (int i = 0; i < oScorer.m_requirement - 1; i++)
            oManager.goalScored();
        // One goal short of the requirement leaves it incomplete.
        Assert.False(oScorer.IsCompleted());

        oManager.goalScored();
        oManager.goalScored();
        Assert.True(oScorer.IsCompleted());
        // The second goal goes past the requirement, yet the id is stored only once.
        Assert.Single(save.m_achievementsCompleted, oScorer.m_id);

        // The achievements screen, opened from the main menu by presses, shows it completed, with the totals; the grid's
        // focus moves along rows and columns, wrapping, and the selected item shows its progress; Back leaves it.
        Rewired.Player oPlayer = Rewired.ReInput.players.GetPlayer(0);
        // Press and release, then two frames for the menu to move focus; returns the selected
        // achievement button's index, or −1 when the focus is on something else.
        System.Func<string, int> press = sAction =>
        {
            oPlayer.SetButton(sAction, true);
            TestWorld.step();
            oPlayer.SetButton(sAction, false);
            TestWorld.step(2);
            GameObject oSelected = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
            return oSelected.GetComponent<AchievementButton>() != null ? oSelected.GetComponent<AchievementButton>().m_index : -1;
        };
        AchievementsBehavior oScreen = TestWorld.find<AchievementsBehavior>();
        TestWorld.step(2);
        for (int i = 0; i < 7; i++)
            press("UIDown");
        // Seven downs reach the main menu entry that opens this screen, and submitting it puts the
        // focus on the first achievement button, index 0.
        Assert.Equal(0, press("UISubmit"));
        Assert.True(oScreen.m_oState.m_bActive);
        int iIndex = System.Array.IndexOf(oManager.m_achievements, oScorer);
        // Buttons sit as siblings after the template, so the button for achievement i is child i +
        // 1, as the index check on the next line confirms.
        AchievementButton oButton = oScreen.m_source.transform.parent.GetChild(iIndex + 1).GetComponent<AchievementButton>();
        Assert.Equal(iIndex, oButton.m_index);
        Assert.True(oButton.m_completedImage.enabled);
        Assert.False(oButton.m_image.enabled);
        // The total counts completed achievements, here just the one.
        Assert.Equal("1/" + oManager.m_achievements.Length, oScreen.m_sliderTotalProgress.text);
        // Starting from index 0, these are the indexes selected after each press in order; the
        // first two show left wrapping to the last item and right wrapping back.
        Assert.Equal(new[] { 15, 0, 5, 0, 11, 1, 2, 3 }, System.Array.ConvertAll(new[] { "UILeft", "UIRight", "UIDown", "UIUp", "UIUp", "UIDown", "UIRight", "UIRight" }, s => press(s)));
        // The final press leaves index 3 selected, and both texts describe that item.
        Assert.Equal("Score 10 goals.", oScreen.m_details.text);
        Assert.Equal("10/10", oScreen.m_sliderProgress.text);
        press("UICancel");
        Assert.True(Scenes.s_oMainMenu.m_bActive);
    }

    [Fact]
    public void UnreadableSaveGivesDefaults()
    {
        TestWorld.boot();
        save.m_goalsScored = 7;
        SceneSingleton<DataManager>.Instance.SaveGame();
        // A valid save holding 7 goals is overwritten with three bytes, so the restart must
        // discard it rather than keep any of it.
        File.WriteAllBytes(savePath, new byte[] { 1, 2, 3 });

        TestWorld.restart();
        Assert.Equal(0, save.m_goalsScored);
        // The defaults still size the avatar names array for every controller.
        Assert.Equal(SaveData.CONTROLLERS, save.m_avatarNames.Length);
        Assert.True(Scenes.s_oMainMenu.m_bActive);
    }

    /// <summary>
    /// With fades the old menu must still exist after one frame and be gone 30 frames later;
    /// without them it is gone after one more frame.
    /// </summary>
    [Theory]
    [InlineData(true, 1, 30)]
    [InlineData(false, 1, 1)]
    public void LoadSceneReplacesTheSceneAndKeepsTheManagers(bool _bFades, int _iFramesOld, int _iFramesNew)
    {
        TestWorld.boot();
        GameObject oManagers = Scenes.s_oManagers;
        StateMachine oMenu = Scenes.s_oMenuMachine;
        DataManager oData = SceneSingleton<DataManager>.Instance;
        save.m_goalsScored = 4;

        StateMachineSingleton<LoadingManager>.Instance.LoadScene("scenes/menus/" + Scenes.MENU, _bFades, _bFades, !_bFades);
        TestWorld.step(_iFramesOld);
        if (_bFades)
            Assert.True(oMenu != null);
        TestWorld.step(_iFramesNew);

        Assert.True(oMenu == null);
        Assert.True(Scenes.s_oMenuMachine != null);
        Assert.True(oManagers != null);
        Assert.Same(oData, SceneSingleton<DataManager>.Instance);
        // Loading must not create a second DataManager or SteamManager.
        Assert.Single(Object.FindObjectsOfType<DataManager>());
        Assert.Single(Object.FindObjectsOfType<SteamManager>());
        // The value set before loading survives because the same DataManager, and with it the same
        // SaveData, is kept.
        Assert.Equal(4, save.m_goalsScored);
        TestWorld.step(40);
        Assert.True(Scenes.s_oMainMenu.m_bActive);
        Assert.Equal(Scenes.MENU, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void MenuSoundsPlayByNameAndSliderTicksDoNotStack()
    {
        TestWorld.boot();
        AudioManager oAudio = SceneSingleton<AudioManager>.Instance;
        AudioHelper.PlaySlider();
        AudioHelper.PlaySlider();
        AudioSource[] aoSources = oAudio.GetComponentsInChildren<AudioSource>();
        // The second slider tick replaces the first instead of adding a source.
        Assert.Single(aoSources);
        Assert.Equal("UImoveOption", aoSources[0].clip.name);
        Assert.True(aoSources[0].isPlaying);

        AudioHelper.PlaySlider(true);
        // PlaySlider(true) gets a source of its own beside the first.
        Assert.Equal(2, oAudio.GetComponentsInChildren<AudioSource>().Length);
        Assert.Null(oAudio.playSoundUnitByName("missing", 1f, false));
        TestWorld.step(10);
        AudioHelper.PlayUIBack();
        // After ten frames a different sound plays and the source count stays at two.
        Assert.Equal(2, oAudio.GetComponentsInChildren<AudioSource>().Length);
    }
}
