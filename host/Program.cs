/*
 * Drives the game without a player, from the menu through one CPU-only quick match and back to the
 * menu. Main registers the scenes, loads the menu and calls boot, which steps the engine loop by a
 * fixed 1/60 s until loading is done and the main menu is active. It then prints what was loaded,
 * builds the match settings and moves the menu into its start-match state. Frames are stepped
 * while the gameplay manager's active child state is watched, and an event is printed on each
 * change of state. The result screen's Continue button goes back, and boot is reused to wait for
 * the menu again. Every wait has a frame limit, and reaching any limit makes Main return 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
//====================================================================================================================
// The start: plays the engine's part, loads the first scene and runs the frame loop.
public static class Program
{
    /// <summary>
    /// Every step advances the engine by this fixed time, so frame counts turn straight into game
    /// time: 60 frames are one second.
    /// </summary>
    public const float FRAME_TIME = 1.0f / 60.0f;
    /// <summary>
    /// 600 frames at FRAME_TIME give ten seconds of game time to finish loading and reach the main
    /// menu.
    /// </summary>
    public const int MAX_BOOT_FRAMES = 600;
    /// <summary>
    /// Also 600 frames: how long startMatch waits for the stadium's match state to exist.
    /// </summary>
    public const int MAX_LOAD_FRAMES = 600;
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
        // Plays a match of the first entry in the match-length table. A false result covers both a
        // match that never started and one that ran out of frames.
        if (!playQuickMatch(SoccerMatchSettings.m_aiMatchLengthInMinutes[0]))
        {
            Console.WriteLine("The match did not reach full time.");
            return 1;
        }
        // Continue on the result screen goes back to the menu.
        Scenes.s_oContinueButton.onClick.Invoke();
        // The same wait as at start-up: success needs loading done and the main menu active again.
        if (!boot())
        {
            Console.WriteLine("The game did not go back to the main menu.");
            return 1;
        }
        Console.WriteLine("Back to the main menu");
        return 0;
    }
    //====================================================================================================================
    // Runs frames until the game has loaded its saves and opened the main menu.
    public static bool boot()
    {
        for (int i = 0; i < MAX_BOOT_FRAMES; i++)
        {
            EngineLoop.Step(FRAME_TIME);
            // Neither condition alone counts as booted. Both must hold on the same frame.
            if (StateMachineSingleton<LoadingManager>.Instance.isLoadDone() && Scenes.s_oMainMenu.m_bActive)
                return true;
        }
        // Reached after MAX_BOOT_FRAMES steps without both conditions holding.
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
        // The built-in count is derived by subtraction. For example, 30 avatars in all with 4 made
        // in the editor prints 26 built-in.
        Console.WriteLine("Avatars: " + (oAvatars.GetAllAvatars().Count - iEditorAvatars) + " built-in, " + iEditorAvatars + " made by the player");

        TournamentManager oTournaments = SceneSingleton<TournamentManager>.Instance;
        Console.WriteLine("Competitions: " + oTournaments.getTournamentList(true).Count + " built-in, "
            + oTournaments.getTournamentList(false).Count + " made by the player");
        // Other areas print what they loaded here (teams, ...).
    }
    //====================================================================================================================
    // A CPU-against-CPU quick match of _iMinutes, started as the menus start it and played to full time, printing
    // what happens. False if it does not start or does not end.
    public static bool playQuickMatch(int _iMinutes)
    {
        quickMatchSettings(_iMinutes);
        GameplayManager oManager = startMatch();
        // Short-circuits, so playToFullTime is never called when no manager appeared within
        // MAX_LOAD_FRAMES. The object returned by quickMatchSettings is not used here.
        return oManager != null && playToFullTime(oManager);
    }
    //====================================================================================================================
    // The settings as the match set-up screens leave them: the saved difficulty, two built-in teams, nobody on
    // either side (both teams CPU).
    public static SoccerMatchSettings quickMatchSettings(int _iMinutes)
    {
        // The fields below are overwritten on the object this call returns. The difficulty is
        // copied from the saved match settings.
        SoccerMatchSettings oSettings = GameplayManager.getSoccerMatchSettings(true);
        List<SoccerTeam> aoTeams = SceneSingleton<SoccerTeamManager>.Instance.getTeams();
        oSettings.m_iDifficulty = SceneSingleton<DataManager>.Instance.m_saveData.m_matchSettings.m_iDifficulty;
        oSettings.m_iMatchLength = _iMinutes;
        // Needs at least two teams; with fewer, the list index throws.
        oSettings.m_oSoccerTeam0 = aoTeams[0];
        oSettings.m_oSoccerTeam1 = aoTeams[1];
        // Empty input arrays leave both sides with no human player.
        oSettings.m_aoPlayerInputsForTeam0 = new SoccerMatchSettings.PlayerInput[0];
        oSettings.m_aoPlayerInputsForTeam1 = new SoccerMatchSettings.PlayerInput[0];
        return oSettings;
    }
    //====================================================================================================================
    // Moves the menu to its StartMatch state (StartMatchWithSettings) and runs frames until the stadium's match is set up.
    public static GameplayManager startMatch()
    {
        Scenes.s_oMainMenu.ChangeState(Scenes.s_oStartMatch);
        for (int i = 0; i < MAX_LOAD_FRAMES; i++)
        {
            EngineLoop.Step(FRAME_TIME);
            // Polled every frame because the instance can be null until the stadium is up. The
            // match state must also exist, since playToFullTime reads it at once.
            GameplayManager oManager = StateMachineSingleton<GameplayManager>.Instance;
            if (oManager != null && oManager.m_oMatchState != null)
                return oManager;
        }
        return null;
    }
    //====================================================================================================================
    // Runs frames until the match manager reaches its match-end state, printing the kick-offs, goals, restarts, the
    // ends of periods and the final score as the manager goes through its states.
    public static bool playToFullTime(GameplayManager _oManager)
    {
        MatchState oMatch = _oManager.m_oMatchState;
        Console.WriteLine("Quick match: " + teamName(_oManager, 0) + " v " + teamName(_oManager, 1) + ", " + oMatch.m_fMatchTimeInMinutes
            + " minutes, both teams CPU");
        State oLast = null, oRestart = null;
        // Frame budget: (match seconds + 600) times 60 frames per second, doubled. A 3-minute
        // match gives (180 + 600) * 60 * 2 = 93,600 frames. The cast truncates before the integer
        // multiplications.
        int iMaxFrames = (int)(oMatch.m_fMatchTimeInMinutes * 60 + 600) * 60 * 2;
        for (int i = 0; i < iMaxFrames; i++)
        {
            EngineLoop.Step(FRAME_TIME);
            State oState = _oManager.getActiveChildState();
            // Only changes of active child state are handled; frames that stay in the same state
            // are skipped.
            if (oState == oLast)
                continue;
            // A restart is printed when it is taken: by the last player who touched the ball.
            if (oRestart != null)
                Console.WriteLine(time(oMatch) + " " + restartName(_oManager, oRestart) + ": " + player(GameUtils.ball.m_oLastPlayerWhoTouchMe));
            // Cleared on every change of state, so each restart is printed exactly once, on
            // leaving it, whatever state comes next.
            oRestart = null;
            oLast = oState;
            // Kick-off reports the ball's current owner, not the last player to touch it.
            if (oState == _oManager.m_oKickOff)
                Console.WriteLine(time(oMatch) + " Kick-off, " + period(oMatch) + ": " + player(GameUtils.ball.m_oPlayerOwner));
            else if (oState == _oManager.m_oGoalIn || oState == _oManager.m_oGoldenGoalIn)
                printGoal(_oManager);
            else if (oState == _oManager.m_oFirstHalfEnded || oState == _oManager.m_oSecondHalfEnded)
                Console.WriteLine(time(oMatch) + (oMatch.m_iPeriod == MatchState.Period.FIRST_HALF ? " Half time: " : " End of " + period(oMatch) + ": ")
                    + score(_oManager));
            else if (oState == _oManager.m_oMatchEnd)
            {
                // Reaching the match-end state is the only success. The final score is read from
                // the result screen's text, not built by score().
                Console.WriteLine(time(oMatch) + " Full time");
                Console.WriteLine("Final score: " + Scenes.s_oResultText.text);
                return true;
            }
            else if (restartName(_oManager, oState) != null)
                oRestart = oState;
        }
        // The frame budget ran out before the match-end state was reached.
        return false;
    }
    //====================================================================================================================
    static void printGoal(GameplayManager _oManager)
    {
        // Takes the newest GOAL event as the goal just scored. With no GOAL events the index is -1
        // and the lookup throws.
        List<MatchState.Event> aoGoals = _oManager.m_oMatchState.getEventsOfType(MatchState.Event.ID.GOAL);
        MatchState.Event oGoal = aoGoals[aoGoals.Count - 1];
        // The scorer is found through the player's own team index. For an own goal this differs
        // from the team the goal is credited to, which the own-goal tag below tests.
        PlayerEntity oScorer = _oManager.m_aoTeams[oGoal.m_iPlayerTeamIndex].m_aoPlayers[oGoal.m_iPlayerIndex];
        Console.WriteLine(time(_oManager.m_oMatchState) + " GOAL for " + teamName(_oManager, oGoal.m_iTeamIndex) + ": " + player(oScorer)
            + (oGoal.m_iPlayerTeamIndex != oGoal.m_iTeamIndex ? ", own goal" : "") + " - " + score(_oManager));
    }
    //====================================================================================================================
    static string restartName(GameplayManager _oManager, State _oState)
    {
        // Returns null for any state that is not a restart. playToFullTime uses that null as its
        // test for restart states.
        return _oState == _oManager.m_oThrowIn ? "Throw-in" : _oState == _oManager.m_oGoalKick ? "Goal kick" : _oState == _oManager.m_oCornerKick
            ? "Corner kick" : _oState == _oManager.m_oFreeKick ? "Free kick" : _oState == _oManager.m_oPenalty ? "Penalty" : null;
    }
    //====================================================================================================================
    static string period(MatchState _oMatch)
    {
        // Makes the enum name readable: FIRST_HALF becomes "first half".
        return _oMatch.m_iPeriod.ToString().ToLowerInvariant().Replace('_', ' ');
    }
    //====================================================================================================================
    static string time(MatchState _oMatch)
    {
        // Falls back to "00:00" while the match has no time text.
        return _oMatch.m_sTime ?? "00:00";
    }
    //====================================================================================================================
    static string teamName(GameplayManager _oManager, int _iTeam)
    {
        return _oManager.m_aoTeams[_iTeam].getSoccerTeam().m_oName;
    }
    //====================================================================================================================
    public static string score(GameplayManager _oManager)
    {
        // Team 0 always comes first, for example "A 2 - 1 B".
        return teamName(_oManager, 0) + " " + _oManager.m_aoTeams[0].m_iScore + " - " + _oManager.m_aoTeams[1].m_iScore + " " + teamName(_oManager, 1);
    }
    //====================================================================================================================
    static string player(PlayerEntity _oPlayer)
    {
        // A null player, such as when no one has touched the ball, prints "?".
        if (_oPlayer == null)
            return "?";
        // Prints the team, the avatar name and the shirt number, for example "Team, Name (7)".
        return _oPlayer.m_oMyTeam.getSoccerTeam().m_oName + ", " + _oPlayer.m_oConfig.m_avatarName + " (" + _oPlayer.m_oConfig.m_iShirtNumber + ")";
    }
}
