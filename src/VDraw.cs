/*
 * Draws a knockout tournament bracket. It builds a per-round table of matches from GameCommon's
 * draw and its ordered list of results. It then fills a window of columns starting at m_leftRound.
 * PrepareTournamentDraw has to run first, because it sets m_totalRounds and m_matchesInfo, which
 * UpdateDraw, SetLeftRound and Update rely on. Shoulder buttons move the window one round at a
 * time, and the stick or d-pad scrolls vertically. OnDrawGizmos previews the layout in the editor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

[Serializable]
public class RowGO
{
    public GameObject[] rowdata;
}

[Serializable]
public class RowMatch
{
    /// <summary>
    /// Holds the match widgets for one displayed column. Each DrawMatch has top and bottom player
    /// slots.
    /// </summary>
    public DrawMatch[] m_rowwdata;
}

public class VDraw : MonoBehaviour
{
    /// <summary>
    /// The parameterless constructor leaves an empty name and flag -1, which is used for slots
    /// whose player is not decided yet.
    /// </summary>
    class PlayerInfo
    {
        public bool m_human = false;
        public string m_name = "";
        public int m_flagIndex = -1;
        public PlayerInfo()
        {
        }

        public PlayerInfo(string playerName, bool human, int flag)
        {
            m_name = playerName;
            m_human = human;
            m_flagIndex = flag;
        }
    }

    class TeamInfo
    {
        public bool m_won = false;
        public List<PlayerInfo> m_players = new List<PlayerInfo>();
    }

    class MatchInfo
    {
        /// <summary>
        /// Team 0 fills the top slots of a match widget and team 1 fills the bottom slots.
        /// </summary>
        public TeamInfo[] m_teams = new TeamInfo[2];
    }

    public ScrollRect m_scroll;
    public RectTransform m_content;
    public RectTransform m_viewport;

    public TextMeshProUGUI[] m_roundNames;

    public RowMatch[] m_matches;
    public RowGO[] m_hidePerRound;
    public GameObject[] m_doublesGO;

    public bool m_testRounds = false;
    public bool m_testDoubles = false;
    public int m_currentRounds = 5;

    /// <summary>
    /// m_leftRound is the round shown in the leftmost column. m_matchesInfo is indexed by round,
    /// then by match.
    /// </summary>
    int m_showingRoundCount;
    int m_leftRound;
    int m_totalRounds;
    float m_verticalSize;
    List<MatchInfo>[] m_matchesInfo;

    public void ShowDoubles(bool value)
    {
        foreach (GameObject go in m_doublesGO)
            go.SetActive(value);
    }

    /// <summary>
    /// m_totalRounds and m_matchesInfo are filled before SetLeftRound, because that method clamps
    /// against the round count and redraws from the table. m_leftRound is reset to -1 so the call
    /// below always counts as a change and redraws.
    /// </summary>
    public void PrepareTournamentDraw()
    {
        ShowDoubles(SceneSingleton<GameCommon>.Instance.IsDoubles());

        m_scroll.verticalNormalizedPosition = 1;

        m_totalRounds = SceneSingleton<GameCommon>.Instance.m_tournamentRounds;
        FillInfoTournament();

        m_leftRound = -1;

        // The first round is unfinished while fewer results exist than half the draw size. For a
        // 32 draw with 10 results the view starts at round 0; with 16 results it starts at round
        // 1. Draws with fewer than 4 rounds always start at round 0.
        bool isFirstRound = (SceneSingleton<GameCommon>.Instance.GetTournamentResults().Count < SceneSingleton<GameCommon>.Instance.m_tournamentDrawSize/2) || SceneSingleton<GameCommon>.Instance.m_tournamentRounds < 4;
        SetLeftRound(isFirstRound ? 0 : 1);

        if (SceneSingleton<GameCommon>.Instance.m_tournamentRounds == 4 && isFirstRound)
        {
            // For a 16 draw (4 rounds), the view stays at the top until 4 first-round results
            // exist, then jumps to the bottom half.
            m_scroll.verticalNormalizedPosition = SceneSingleton<GameCommon>.Instance.GetTournamentResults().Count < SceneSingleton<GameCommon>.Instance.m_tournamentDrawSize / 4 ? 1 : 0;
        }
    }

    void FillInfoTournament()
    {
        m_matchesInfo = new List<MatchInfo>[m_totalRounds];

        int playersPerTeam = SceneSingleton<GameCommon>.Instance.IsDoubles() ? 2 : 1;

        int currentResult = 0;
        for (int round = 0; round < m_matchesInfo.Length; round++)
        {
            m_matchesInfo[round] = new List<MatchInfo>();

            // Halves each round: with 5 rounds this gives 16, 8, 4, 2 and 1 matches.
            int matchesThisRound = (int)Mathf.Pow(2, (m_totalRounds - round - 1));

            for (int match = 0; match < matchesThisRound; ++match)
            {
                MatchInfo matchInfo = new();
                matchInfo.m_teams[0] = new TeamInfo();
                matchInfo.m_teams[1] = new TeamInfo();

                if (round == 0)
                {
                    for (int i = 0; i < 2; ++i)
                    {
                        // In round 0, match m pairs the draw's teams at positions 2m and 2m+1.
                        int teamIndex = SceneSingleton<GameCommon>.Instance.GetTournamentTeamsInDraw()[match * 2 + i];
                        for (int t = 0; t < playersPerTeam; ++t)
                        {
                            int playerIndex = SceneSingleton<GameCommon>.Instance.GetTournamentTeamSlot(teamIndex, t);
                            string name = SceneSingleton<GameCommon>.Instance.GetTournamentPlayerName(playerIndex);
                            int flag = SceneSingleton<GameCommon>.Instance.GetTournamentAvatarData(playerIndex).GetFlagIndex();
                            // Player indices below m_tournamentPlayerCount count as human.
                            bool isHuman = playerIndex < SceneSingleton<GameCommon>.Instance.m_tournamentPlayerCount;
                            matchInfo.m_teams[i].m_players.Add(new PlayerInfo(name, isHuman, flag));
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < 2; ++i)
                    {
                        // Results are consumed in order, one boolean per match, running across
                        // round boundaries; true means team 1 won. The slot i of match m takes the
                        // winner of previous-round match 2m+i and marks that team as won.
                        if (currentResult < SceneSingleton<GameCommon>.Instance.GetTournamentResults().Count)
                        {
                            int index = match * 2 + i;
                            // Assigns the winner's List reference, so both rounds share one player
                            // list.
                            matchInfo.m_teams[i].m_players = m_matchesInfo[round - 1][index].m_teams[SceneSingleton<GameCommon>.Instance.GetTournamentResults()[currentResult] ? 1 : 0].m_players;

                            m_matchesInfo[round - 1][match * 2 + i].m_teams[SceneSingleton<GameCommon>.Instance.GetTournamentResults()[currentResult] ? 1 : 0].m_won = true;
                            currentResult++;
                        }
                        else
                        {
                            // Fills empty placeholders when no result exists yet, so the column
                            // keeps its shape.
                            for (int t = 0; t < playersPerTeam; ++t)
                            {
                                matchInfo.m_teams[i].m_players.Add(new PlayerInfo());
                            }
                        }
                    }

                    // The final has no later round that would read its result, so the next unused
                    // result after the semifinals decides the final's winner here.
                    if (round == m_matchesInfo.Length - 1 && currentResult < SceneSingleton<GameCommon>.Instance.GetTournamentResults().Count)
                    {
                        int playerWin = SceneSingleton<GameCommon>.Instance.GetTournamentResults()[currentResult] ? 1 : 0;
                        matchInfo.m_teams[playerWin].m_won = true;
                    }

                }

                m_matchesInfo[round].Add(matchInfo);
            }
        }
    }

    void UpdateDraw()
    {
        //names
        for (int i = 0; i < m_roundNames.Length; ++i)
        {
            // Labels are one round ahead of the column index. With 5 rounds and m_leftRound 0, the
            // columns read R1, R2, then the quarter-final, semi-final and final labels.
            int round = m_leftRound + i + 1;
            m_roundNames[i].text = GetRoundName(round, m_totalRounds);
        }

        // With 5 rounds and m_leftRound 1, four columns are shown.
        int showRounds = m_totalRounds - m_leftRound;

        if (m_showingRoundCount != showRounds)
            ShowRounds(showRounds);

        // Doubles slots are twice as tall so that two names fit.
        int offset = SceneSingleton<GameCommon>.Instance.IsDoubles() ? 60 : 30;

        // At most five columns are filled; column i shows round m_leftRound + i.
        for (int i = 0; i < Mathf.Min(5, m_showingRoundCount); ++i)
        {
            int round = i + m_leftRound;

            for (int m = 0; m < m_matchesInfo[round].Count; ++m)
            {
                Rect rect = m_matches[i].m_rowwdata[m].m_topPlayers[0].GetComponent<RectTransform>().rect;
                m_matches[i].m_rowwdata[m].m_topPlayers[0].GetComponent<RectTransform>().sizeDelta = new Vector2(rect.width, offset);

                rect = m_matches[i].m_rowwdata[m].m_bottomPlayers[0].GetComponent<RectTransform>().rect;
                m_matches[i].m_rowwdata[m].m_bottomPlayers[0].GetComponent<RectTransform>().sizeDelta = new Vector2(rect.width, offset);

                for (int t = 0; t < m_matchesInfo[round][m].m_teams[0].m_players.Count; ++t)
                {
                    var player = m_matchesInfo[round][m].m_teams[0].m_players[t];
                    m_matches[i].m_rowwdata[m].m_topPlayers[t].SetPlayer(player.m_human, player.m_name, player.m_flagIndex);
                }
                if (m_matchesInfo[round][m].m_teams[0].m_won)
                    m_matches[i].m_rowwdata[m].m_topPlayers[0].SetWinner();

                for (int t = 0; t < m_matchesInfo[round][m].m_teams[1].m_players.Count; ++t)
                {
                    var player = m_matchesInfo[round][m].m_teams[1].m_players[t];
                    m_matches[i].m_rowwdata[m].m_bottomPlayers[t].SetPlayer(player.m_human, player.m_name, player.m_flagIndex);
                }
                
                if (m_matchesInfo[round][m].m_teams[1].m_won)
                    m_matches[i].m_rowwdata[m].m_bottomPlayers[0].SetWinner();
            }
        }
    }

    /// <summary>
    /// roundFromFinal 0 is the final, and -1 (one past the last round) is the winner column. For 5
    /// rounds, round 6 gives the winner label and round 2 gives "R2".
    /// </summary>
    public static string GetRoundName(int round, int totalRounds)
    {
        int roundFromFinal = totalRounds - round;

        switch (roundFromFinal)
        {
            case -1:
                return UnityUtils.getTranslation("menusSTB/tnmtW");
            case 0:
                return UnityUtils.getTranslation("gameplay/tnmtF");
            case 1:
                return UnityUtils.getTranslation("gameplay/tnmtSF");
            case 2:
                return UnityUtils.getTranslation("gameplay/tnmtQF");

            default:
                return "R" + round;
        }
    }

    public void Update()
    {
        if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("LT") || SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("LB"))
        {
            SetLeftRound(m_leftRound - 1);
        }
        else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("RT") || SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("RB"))
        {
            SetLeftRound(m_leftRound + 1);
        }

        Vector2 stickDir = SceneSingleton<RewiredManager>.Instance.GetLeftStickV2(0);
        // A held d-pad direction replaces the stick value.
        if(SceneSingleton<RewiredManager>.Instance.GetMenuPlayerAction("UIUp"))
            stickDir = Vector2.up;
        else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerAction("UIDown"))
            stickDir = Vector2.down;

        // A 0.5 dead zone applies. Dividing by the content height keeps the scroll speed near 2000
        // units per second: with a height of 9800, full tilt moves about 0.2 normalized per
        // second.
        if (Mathf.Abs(stickDir.y) > 0.5f)
        {
            float speed = 2000 * stickDir.y/m_verticalSize;
            m_scroll.verticalNormalizedPosition = m_scroll.verticalNormalizedPosition + (speed* Time.deltaTime) ;
        }
    }

    void SetLeftRound(int leftRound)
    {
        // The clamp keeps at least two rounds visible: with 5 rounds the left round runs from 0 to
        // 3.
        leftRound = Mathf.Clamp(leftRound, 0, m_totalRounds - 2);

        if (leftRound != m_leftRound)
        {
            m_leftRound = leftRound;
            UpdateDraw();
        }
    }

    void ShowRounds(int rounds)
    {
        // The layout supports 2 to 7 columns.
        m_showingRoundCount = Mathf.Clamp(rounds, 2, 7);

        for (int i = 0; i < m_hidePerRound.Length; ++i)
        {
            // Group i stays visible only when i ≥ 7 − count, so showing 5 rounds hides groups 0
            // and 1.
            bool show = (7 - m_showingRoundCount) <= i;
            foreach (GameObject go in m_hidePerRound[i].rowdata)
            {
                go.SetActive(show);
            }
        }

        // Content height halves for each column fewer than seven: 7 columns give 9800, and 5 give
        // 2450. Doubles add 10%.
        m_verticalSize = 9800f / Mathf.Pow(2f, 7 - m_showingRoundCount);

        if(SceneSingleton<GameCommon>.Instance.IsDoubles())
            m_verticalSize *= 1.1f;

        m_content.sizeDelta = new Vector2(m_content.sizeDelta.x, m_verticalSize);

        Vector3 pos = m_viewport.localPosition;
        // Uses the unclamped argument, so only exactly 2 gets the lower viewport offset.
        pos.y = rounds == 2 ? 177.5f : 326.5f;
        m_viewport.localPosition = pos;
    }

    public void OnDrawGizmos()
    {
        if (m_testRounds)
        {
            ShowDoubles(m_testDoubles);
            ShowRounds(m_currentRounds);
        }
    }
}
