using System.Collections.Generic;
using UnityEngine;

public enum eGameMode { QuickMatch, Tournament, Career }

// Stored as ints by the scenes: keep the order.
public enum eSuperBlastElement { LivingNet, CrazyCourt, FunkyDucks, PadelWalls, BiggerCourt, SuperTieBreak, Exhaustion, BallSpeed, Multiball, Count }

public enum TrainingModeEnum { POWER, FOREHAND, BACKHAND, SPEED, SERVE }

//====================================================================================================================
// The session's choices carried from the menus into the match scenes: game mode, singles/doubles, Super Blast
// modifiers, stage, training, match settings and difficulty, the quick-match and tournament players.
public class GameCommon : SceneSingleton<GameCommon>
{
    eGameMode m_eGameMode = eGameMode.QuickMatch;
    bool m_bBlastMode = false;
    bool m_bDoubles = false;
    bool m_bInTutorial = false;
    bool m_bInTraining = false;
    string m_sScene = "";
    string m_sTrainingScene = "";
    TrainingModeEnum m_eTrainingMode;
    int m_iTrainingDifficulty;
    float m_fAIDifficulty = 0.0f;
    SoccerMatchSettings m_oMatchSettings = null;

    public List<eSuperBlastElement> m_blastElements = new List<eSuperBlastElement>();

    // Default element ids of action1..action4 per pad type, to undo a remap.
    public Dictionary<System.Guid, int[]> m_defaultActions = new Dictionary<System.Guid, int[]>();
    // Pad remaps of the tournament's players, by player index (quick match keeps them in the save).
    public ControllerRemap[] m_tnmtRemaps = newRemaps();

    // Quick match: [team, slot] -> player index, -1 empty.
    int[,] m_aiTeamsQM = { { 0, -1 }, { -1, -1 } };

    // Tournament draw: 2^rounds teams of one (two in doubles) players; the first m_tournamentPlayerCount are human.
    public int m_tournamentRounds = 2;
    public int m_tournamentDrawSize = 4;
    public int m_tournamentPlayerCount = 1;
    List<int> m_aiTeamsInDraw = new List<int>();
    // One entry a played match in bracket order: true when the second team won; and the winning team.
    List<bool> m_abResults = new List<bool>();
    List<int> m_aiWinners = new List<int>();

    // Avatars by player index, for the quick match and the tournament.
    Dictionary<int, Pair<string, AvatarData>> m_oAvatarsQM = new Dictionary<int, Pair<string, AvatarData>>();
    Dictionary<int, Pair<string, AvatarData>> m_oTournamentAvatars = new Dictionary<int, Pair<string, AvatarData>>();

    // The avatar editor's work in progress, one for each value of its gender key.
    public bool m_editorRandomDone = false;
    public bool m_editorLastAvatarFemale = false;
    AvatarData[] m_aoEditorAvatars = new AvatarData[2];
    string[] m_asEditorAvatarNames = { "", "" };

    //====================================================================================================================
    static ControllerRemap[] newRemaps()
    {
        // The largest draw: 16 teams of two.
        ControllerRemap[] aoRemaps = new ControllerRemap[32];
        for (int i = 0; i < aoRemaps.Length; i++)
            aoRemaps[i] = new ControllerRemap();
        return aoRemaps;
    }
    //====================================================================================================================
    public void SetGameMode(eGameMode _eMode) { m_eGameMode = _eMode; }
    public bool IsTournament() { return m_eGameMode == eGameMode.Tournament; }
    public bool IsCareer() { return m_eGameMode == eGameMode.Career; }
    //====================================================================================================================
    // A mode chosen from the main menu starts without Super Blast; the modifiers screen turns it on.
    public void SetGameModeQuickMatch() { SetGameMode(eGameMode.QuickMatch); m_bBlastMode = false; }
    public void SetGameModeCareer() { SetGameMode(eGameMode.Career); m_bBlastMode = false; }
    public void SetGameModeTournament() { SetGameMode(eGameMode.Tournament); m_bBlastMode = false; }
    //====================================================================================================================
    public void SetSuperBlast() { m_bBlastMode = true; }
    public bool IsBlastMode() { return m_bBlastMode; }
    //====================================================================================================================
    public void SetSingles() { m_bDoubles = false; }
    public void SetDoubles() { m_bDoubles = true; }
    public bool IsSingles() { return !m_bDoubles; }
    public bool IsDoubles() { return m_bDoubles; }
    //====================================================================================================================
    public void setScene(string _sScene) { m_sScene = _sScene; }
    public string getScene() { return m_sScene; }
    //====================================================================================================================
    public void SetInTutorial() { m_bInTutorial = true; m_bInTraining = false; }
    public void SetInTraining() { m_bInTraining = true; m_bInTutorial = false; }
    public void SetTrainingScene(string _sScene) { m_sTrainingScene = _sScene; }
    public string GetTrainingScene() { return m_sTrainingScene; }
    public void SetTrainingMode(TrainingModeEnum _eMode) { m_eTrainingMode = _eMode; }
    public void SetTrainingDifficulty(int _iDifficulty) { m_iTrainingDifficulty = _iDifficulty; }
    //====================================================================================================================
    // Until set, the quick match's settings that the save remembers.
    public SoccerMatchSettings GetMatchSettings()
    {
        if (m_oMatchSettings == null)
            m_oMatchSettings = SceneSingleton<DataManager>.Instance.m_saveData.m_matchSettings;
        return m_oMatchSettings;
    }
    public void SetMatchSettings(SoccerMatchSettings _oSettings) { m_oMatchSettings = _oSettings; }
    //====================================================================================================================
    // As a percentage, 0..100.
    public float GetAIDifficulty() { return m_fAIDifficulty; }
    public void SetDifficulty(float _fPercent) { m_fAIDifficulty = Mathf.Clamp(_fPercent, 0.0f, 100.0f); }
    //====================================================================================================================
    public void SetTeamsQM(int[,] _aiTeams) { m_aiTeamsQM = (int[,])_aiTeams.Clone(); }
    public int GetPlayerInTeamQM(int _iTeam, int _iSlot) { return m_aiTeamsQM[_iTeam, _iSlot]; }
    //====================================================================================================================
    public void SetTournamentPlayerCount(int _iCount) { m_tournamentPlayerCount = _iCount; }
    //====================================================================================================================
    // A new draw: teams in order, no results yet.
    public void SetTournamentRounds(int _iRounds)
    {
        m_tournamentRounds = _iRounds;
        m_tournamentDrawSize = 1 << _iRounds;
        m_aiTeamsInDraw.Clear();
        for (int i = 0; i < m_tournamentDrawSize; i++)
            m_aiTeamsInDraw.Add(i);
        m_abResults.Clear();
        m_aiWinners.Clear();
    }
    //====================================================================================================================
    public IList<int> GetTournamentTeamsInDraw() { return m_aiTeamsInDraw; }
    public List<bool> GetTournamentResults() { return m_abResults; }
    public IList<int> GetTournamentWinners() { return m_aiWinners; }
    // The player index of a team's slot: a team holds one player in singles, two in doubles.
    public int GetTournamentTeamSlot(int _iTeam, int _iSlot) { return _iTeam * (m_bDoubles ? 2 : 1) + _iSlot; }
    //====================================================================================================================
    public void SetAvatarQM(int _iPlayerIndex, string _sName, AvatarData _oData) { m_oAvatarsQM[_iPlayerIndex] = new Pair<string, AvatarData>(_sName, _oData); }
    //====================================================================================================================
    public void SetTournamentAvatar(int _iPlayerIndex, string _sName, AvatarData _oData) { m_oTournamentAvatars[_iPlayerIndex] = new Pair<string, AvatarData>(_sName, _oData); }
    //====================================================================================================================
    public void GetTournamentAvatar(int _iPlayerIndex, out string _sName, out AvatarData _oData)
    {
        _sName = GetTournamentPlayerName(_iPlayerIndex);
        _oData = GetTournamentAvatarData(_iPlayerIndex);
    }
    //====================================================================================================================
    public string GetTournamentPlayerName(int _iPlayerIndex)
    {
        Pair<string, AvatarData> oAvatar;
        return m_oTournamentAvatars.TryGetValue(_iPlayerIndex, out oAvatar) ? oAvatar.First : "";
    }
    //====================================================================================================================
    public AvatarData GetTournamentAvatarData(int _iPlayerIndex)
    {
        Pair<string, AvatarData> oAvatar;
        return m_oTournamentAvatars.TryGetValue(_iPlayerIndex, out oAvatar) ? oAvatar.Second : null;
    }
    //====================================================================================================================
    public AvatarData GetEditorAvatar(bool _bKey) { return m_aoEditorAvatars[_bKey ? 1 : 0]; }
    public string GetEditorAvatarName(bool _bKey) { return m_asEditorAvatarNames[_bKey ? 1 : 0]; }
    public void SetEditorAvatar(bool _bKey, AvatarData _oData) { m_aoEditorAvatars[_bKey ? 1 : 0] = _oData; }
    public void SetEditorAvatarName(bool _bKey, string _sName) { m_asEditorAvatarNames[_bKey ? 1 : 0] = _sName; }
}
