/*
 * Describes a soccer tournament and tracks play through it. A Tournament holds the definition: its
 * type, team names and match settings. Its nested State is the saved progress, a flat array of
 * matches with round-robin group matches first and knockout matches after them. State.initialize
 * builds that layout and the non-serialized counts it depends on. closeNextMatch records a score,
 * moves the next-match pointer and fills later knockout slots from earlier winners, while
 * getTeamResume derives standings from finished matches; a team is always an index into the
 * definition's m_aoTeams, with -1 meaning not yet assigned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

[Serializable]
public class Tournament : ICloneable
{
	//---------------------------------------------------------------------------------------------------------------
	// PUBLIC TYPES
	//---------------------------------------------------------------------------------------------------------------

	public enum Id
	{
		None = 0,
		MondoCup = 1,
		FiestaTournament = 2,
		Eurochamps = 3,
		LeagueOfChampions = 4,
		MediterraneanLeague = 5
	}

	public enum Type
	{
		League = 0,                 // round robin
		Knockout = 1,               // single elimination
		GroupsPlusKnockout = 2      // first group, then knockout
	}

	public enum Victory
	{
		AllowDraw = 0,						// no resolution
		AllowPenaltyShootout = 1,			// pk shootout
		GoldenGoal = 2						// golden goal (extra time)
	}

	/// <summary>
	/// Entry limits and victory rule for one competition type, as stored in the per-type table near
	/// the end of the class.
	/// </summary>
	public struct Details
	{
		public int m_iMin;
		public int m_iMax;
		public bool m_bTeamCountMustBePowerOfTwo;
		public Victory m_iVictory;

		public Details(int iMin, int iMax, bool bTeamCountMustBePowerOfTwo, Victory iVictory)
		{
			m_iMin = iMin;
			m_iMax = iMax;
			m_bTeamCountMustBePowerOfTwo = bTeamCountMustBePowerOfTwo;
			m_iVictory = iVictory;
		}
	};

	//---------------------------------------------------------------------------------------------------------------

	[Serializable] public struct Match
	{
		public int m_iIndexTeam0;				// index in the tournament's m_aoTeams or -1 if unassigned yet
		public int m_iIndexTeam1;				// index in the tournament's m_aoTeams or -1 if unassigned yet
		public int m_iGoalCountTeam0;			// score of team 0
		public int m_iGoalCountTeam1;			// score of team 1
		/// <summary>
		/// Set by closeNextMatch; only finished matches count toward standings and winners.
		/// </summary>
		public bool m_bFinished;

		public int getWinnerTeamIndex()
		{
			if (m_bFinished)
			{
				// A level score falls through to team 1: a 2-2 result returns m_iIndexTeam1.
				if (m_iGoalCountTeam0 <= m_iGoalCountTeam1)
				{
					return m_iIndexTeam1;
				}
				else
				{
					return m_iIndexTeam0;
				}
			}
			// -1 while unfinished, which later knockout slots take as still unassigned.
			return -1;
		}
	};

	//---------------------------------------------------------------------------------------------------------------

	public class TeamResume
	{
		public int m_iTeamIndex = -1;			// -1 for not assigned yet (only useful for knockout)
		public bool m_bIsHuman;					// is the team controlled by a human player?
		public int m_iScore;					// how many points
		public int m_iWinCount;					// how many victories
		public int m_iLoseCount;				// how many losses
		public int m_iDrawCount;				// how many ties
		public int m_iGoalDifference;			// how many goals scored - goals received

		/// <summary>
		/// Resolves through the manager's current state, so the index is only meaningful for that
		/// tournament.
		/// </summary>
		public SoccerTeam getSoccerTeam()
		{
			return TournamentManager.Instance.getCurrentTournament().getSoccerTeam(m_iTeamIndex);
		}
	};

	//---------------------------------------------------------------------------------------------------------------

	public class MatchState
	{
		public SoccerTeam m_oTeam0;				// team 0 (null if unassigned)
		public SoccerTeam m_oTeam1;				// team 1 (null if unassigned)
		public bool m_bIsHumanTeam0;			// is team 0 controlled by a human?
		public bool m_bIsHumanTeam1;			// is team 1 controlled by a human?
		public int m_iScoreTeam0;				// score of team 0
		public int m_iScoreTeam1;				// score of team 1
		public bool m_bIsKnockout;				// is it a knockout phase match?
		public bool m_bIsFinished;				// is the match over or not?

		//-----------------------------------------------------------------------------------------------------------

		public SoccerTeam getWinner()
		{
			if (m_bIsFinished)
			{
				// Mirrors Match.getWinnerTeamIndex: a draw yields team 1 and an unfinished match
				// yields null.
				if (m_iScoreTeam0 <= m_iScoreTeam1)
				{
					return m_oTeam1;
				}
				else
				{
					return m_oTeam0;
				}
			}
			return null;
		}
	};

	//---------------------------------------------------------------------------------------------------------------

	[Serializable]
	public class State
	{
		//-----------------------------------------------------------------------------------------------------------

		private const int VERSION = 1;

		/// <summary>
		/// Key used to re-attach this saved state to its definition by name after loading.
		/// </summary>
		public string m_oTournamentName;                    // Tournament name identifier

		/// <summary>
		/// Indexed by team index; a new state sizes it TEAM_MAX in initialize, so it can be longer
		/// than the team list.
		/// </summary>
		public bool[] m_abTeamIsPlayer;                     // whether each team is controlled by a human player
		/// <summary>
		/// In group play this jumps between groups rather than counting up one by one; see
		/// closeNextMatch.
		/// </summary>
		public int m_iNextMatchIndex;                       // indicates what is the next match to be played
		public Match[] m_aoMatches;                         // all tournament matches
		/// <summary>
		/// Gives a one-point edge in the getTeamResume sort key, which only separates teams with
		/// equal score and goal difference.
		/// </summary>
		public int m_iTieBreakPointForTeamIndex;                    // when teams have the same points, this team will be informed as the most prominent on the list

		public SoccerMatchSettings.eDifficulty m_iDifficulty;               // difficulty of the game (for user created tournaments)
		public int m_iMatchLength;
		public int m_iStadiumType;
		public int m_iBallType;

		public bool m_bStarted;                             // if the tournament has already started

		/// <summary>
		/// This count and the next two are recomputed by initialize from the definition on each
		/// call, including after loading, so they are not saved.
		/// </summary>
		[NonSerialized]
		private int m_iKnockoutLevelsCount;         // how many levels of knockout there are

		[NonSerialized]
		private int m_iGroupsCount;                 // how many groups first phase will be divided into

		[NonSerialized]
		private int m_iKnockoutStartIndex;          // first match index for second knockout phase

		/// <summary>
		/// Set in initialize; only getSoccerTeamIndex and getSoccerTeam test it for null.
		/// </summary>
		[NonSerialized]
		private Tournament m_oTournament;                   // tournament definition

		/// <summary>
		/// initialize treats a value of 0 as a state that predates m_bStarted and derives that flag
		/// from the human team marks.
		/// </summary>
		[SerializeField] private int m_iVersion = VERSION;

		//-----------------------------------------------------------------------------------------------------------

		public int getKnockoutLevelsCount()
		{
			return m_iKnockoutLevelsCount;
		}

		public bool isNew()
		{
			return !m_bStarted;
		}

		public bool isFinished()
		{
			// True once the pointer leaves the array or the last stored match is finished; that
			// slot is the final in knockout layouts and the last round-robin match in a league.
			return !(	m_iNextMatchIndex >= 0	&
			             m_iNextMatchIndex < m_aoMatches.Length) ||
			       m_aoMatches[m_aoMatches.Length - 1].m_bFinished;
		}

		/// <summary>
		/// Fires achievements only when a human team won: user-created tournaments count as a
		/// tailored victory, built-in ones report their Id, and Id.None reports nothing.
		/// </summary>
		public void CheckEndAchievements()
		{
			bool isHuman;
			getWinner(out isHuman);
			if (isHuman)
			{
				Tournament tournament = getTournament();
				if (tournament.m_bUserCreated)
				{
					StateMachineSingleton<AchievementsManager>.Instance.CheckAchievements(AchievementType.TAILORED_VICTORY);
				}
				else if (tournament.m_iId != Tournament.Id.None)
				{
					StateMachineSingleton<AchievementsManager>.Instance.tournamentWon((int)tournament.m_iId);
				}
			}
		}

		public SoccerTeam getWinner(out bool bIsHuman)
		{
			bIsHuman = false;

			int winnerTeamIndex = -1;

			// Before the end there is no winner; a league reads the top of the full standings,
			// other types the winner of the last match.
			if (isFinished())
			{
				if (m_oTournament.m_iType == Tournament.Type.League)
				{
					// winner is the team with the most score
					winnerTeamIndex = getTeamResume()[0].m_iTeamIndex;
				}
				else
				{
					// knockout winner is the winner of the final match
					winnerTeamIndex = m_aoMatches[m_aoMatches.Length - 1].getWinnerTeamIndex();
				}
			}

			if (winnerTeamIndex != -1)
			{
				// bIsHuman stays false unless a winner index was found.
				bIsHuman = m_abTeamIsPlayer[winnerTeamIndex];
				return getSoccerTeam(winnerTeamIndex);
			}
			return null;
		}

		public float getProgressRelative()
		{
			float progress = 1.0f;
			if (!isFinished())
			{
				// Example: 12 matches with next index 3 gives 0.25; a finished tournament reports
				// 1 whatever the pointer holds.
				progress = (float)m_iNextMatchIndex / m_aoMatches.Length;
			}
			return progress;
		}

		//-----------------------------------------------------------------------------------------------------------

		private Boolean isCPUMatch(Match oMatch)
		{
			// Indexes m_abTeamIsPlayer directly, so both sides of the match must already be
			// assigned rather than -1.
			return !m_abTeamIsPlayer[oMatch.m_iIndexTeam0] && !m_abTeamIsPlayer[oMatch.m_iIndexTeam1];
		}

		//-----------------------------------------------------------------------------------------------------------

		public void setHumanControlledTeam(SoccerTeam oTeam, bool bHumanControlled)
		{
			// An unknown name gives -1 from FindIndex, which the range check in the index overload
			// ignores.
			setHumanControlledTeam(Array.FindIndex(m_oTournament.m_aoTeams, (string _oTeam) =>
			{
				return _oTeam == oTeam.m_oName;
			}), bHumanControlled);
		}

		public void setHumanControlledTeam(int iTeamIndex, bool bHumanControlled)
		{
			// Out-of-range indexes change nothing.
			if (iTeamIndex >= 0 && iTeamIndex < m_oTournament.m_aoTeams.Length)
			{
				m_abTeamIsPlayer[iTeamIndex] = bHumanControlled;
			}
		}

		//-----------------------------------------------------------------------------------------------------------

		public int getHumanPlayerCount()
		{
			int iCount = 0;
			for (int i = 0; i < m_oTournament.m_aoTeams.Length; ++i)
			{
				if (m_abTeamIsPlayer[i])
				{
					++iCount;
				}
			}
			return iCount;
		}

		//-----------------------------------------------------------------------------------------------------------

		public int getGroupsCount()
		{
			return m_iGroupsCount;
		}

		//-----------------------------------------------------------------------------------------------------------

		public int getGroupSize()
		{
			int iTotalTeams = m_oTournament.m_aoTeams.Length;
			// Zero groups, as in pure knockout, gives a group size of 0 instead of dividing by
			// zero.
			return m_iGroupsCount > 0 ? iTotalTeams / m_iGroupsCount : 0;
		}

		//-----------------------------------------------------------------------------------------------------------

		public int getMatchesPerGroupCount()
		{
			int iGroupSize = getGroupSize();
			// Each ordered pair plays once, home and away: a group of 4 has 4*4-4 = 12 matches.
			return iGroupSize * iGroupSize - iGroupSize;
		}

		//-----------------------------------------------------------------------------------------------------------

		public bool resolveCPUMatches()
		{
			int iPreviousMatchIndex = m_iNextMatchIndex;

			Match oMatch;
			getNextHumanPlayableMatch(out oMatch);

			// Writes to disk only when matches were auto-played and this is the manager's current
			// state.
			if (iPreviousMatchIndex != m_iNextMatchIndex && this == TournamentManager.Instance.getCurrentTournament())
			{
				TournamentManager.Instance.save();
			}

			return isFinished();
		}

		//-----------------------------------------------------------------------------------------------------------

		public bool getNextHumanPlayableMatch(out Match oMatchOut)
		{
			// A first call counts as a change even if no match is auto-played, so the started flag
			// gets written.
			bool bSaveNeeded = !m_bStarted;
			m_bStarted = true;
			// Plays out every consecutive CPU-only match with random scores; matches at or after
			// the knockout start are forced to have a winner.
			while (!isFinished() && isCPUMatch(m_aoMatches[m_iNextMatchIndex]))
			{
				resolveNextMatch(-1, -1, m_iNextMatchIndex >= m_iKnockoutStartIndex);
				bSaveNeeded = true;
			}
			if (bSaveNeeded)
			{
				TournamentManager.Instance.save();
			}
			// Returns false with a default Match once the tournament is over.
			return getNextMatch(out oMatchOut);
		}

		//-----------------------------------------------------------------------------------------------------------

		public bool getNextMatch(out Match oMatchOut)
		{
			if (!isFinished())
			{
				oMatchOut = m_aoMatches[m_iNextMatchIndex];
				return true;
			}
			oMatchOut = new Match();
			return false;
		}

		//-----------------------------------------------------------------------------------------------------------

		public int getSoccerTeamIndex(SoccerTeam oTeam)
		{
			if (oTeam != null && m_oTournament != null)
			{
				for (int i = 0; i < m_oTournament.m_aoTeams.Length; ++i)
				{
					if (oTeam.m_oName == m_oTournament.m_aoTeams[i])
					{
						return i;
					}
				}
			}
			return -1;
		}

		//-----------------------------------------------------------------------------------------------------------

		public SoccerTeam getSoccerTeam(int iIndex)
		{
			if (m_oTournament != null && iIndex >= 0 && iIndex < m_oTournament.m_aoTeams.Length)
			{
				return SoccerTeamManager.Instance.getTeam(m_oTournament.m_aoTeams[iIndex], null);
			}
			return null;
		}

		//-----------------------------------------------------------------------------------------------------------

		public void resolveNextMatch(int iScoreTeam0 = -1, int iScoreTeam1 = -1, bool bForceWin = false)
		{
			// Range's upper bound is exclusive, so generated scores are 0–4 for team 0 and 0–3 for
			// team 1; passing -1 asks for a random score.
			iScoreTeam0 = iScoreTeam0 == -1 ? UnityEngine.Random.Range(0, 5) : iScoreTeam0;
			iScoreTeam1 = iScoreTeam1 == -1 ? UnityEngine.Random.Range(0, 4) : iScoreTeam1;
			// A forced win breaks a level score in team 0's favour, e.g. 2-2 becomes 3-2.
			if (iScoreTeam0 == iScoreTeam1 && bForceWin)
			{
				iScoreTeam0 += 1;
			}
			closeNextMatch(iScoreTeam0, iScoreTeam1);
		}

		//-----------------------------------------------------------------------------------------------------------

		public void closeNextMatch(int iScoreTeam0, int iScoreTeam1)
		{
			// Returns without change when the pointer lies outside the array.
			if (isFinished())
			{
				if (m_iNextMatchIndex < 0 || m_iNextMatchIndex >= m_aoMatches.Length)
				{
					return;
				}
			}

			m_aoMatches[m_iNextMatchIndex].m_iGoalCountTeam0 = iScoreTeam0;
			m_aoMatches[m_iNextMatchIndex].m_iGoalCountTeam1 = iScoreTeam1;
			m_aoMatches[m_iNextMatchIndex].m_bFinished = true;

			bool bIsPlayer0 = m_abTeamIsPlayer[m_aoMatches[m_iNextMatchIndex].m_iIndexTeam0];
			bool bIsPlayer1 = m_abTeamIsPlayer[m_aoMatches[m_iNextMatchIndex].m_iIndexTeam1];
			if (!m_oTournament.m_bUserCreated)
			{
				// A human team's win counts toward YOUNG_PROMISE in built-in tournaments only.
				if (bIsPlayer0 && iScoreTeam0 > iScoreTeam1 || bIsPlayer1 && iScoreTeam1 > iScoreTeam0)
				{
					StateMachineSingleton<AchievementsManager>.Instance.CheckAchievements(AchievementType.YOUNG_PROMISE);
				}
			}

			// walk within the matches
			if (m_oTournament.m_iType == Tournament.Type.GroupsPlusKnockout)
			{
				// Group matches are visited round by round across groups: with 4 groups of 12 (48
				// group matches, knockout starting at 48) the pointer goes 0, 12, 24, 36, then 48
				// wraps to (48+1)%48 = 1; after match 47 it reaches 60, wraps to 12, which is past
				// the first group's range, and jumps to knockout start 48.
				if (m_iNextMatchIndex < m_iKnockoutStartIndex)
				{
					int gTotalMatches = getMatchesPerGroupCount() * m_iGroupsCount;
					m_iNextMatchIndex += getMatchesPerGroupCount();
					if (m_iNextMatchIndex >= gTotalMatches)
					{
						++m_iNextMatchIndex;
						m_iNextMatchIndex %= gTotalMatches;
						if (m_iNextMatchIndex >= getMatchesPerGroupCount())
						{
							m_iNextMatchIndex = m_iKnockoutStartIndex;
						}
					}
				}
				else
				{
					++m_iNextMatchIndex;
				}

				// consolidate the resumed knockout matches
				for (int i = 0; i < m_iGroupsCount; i = i + 2)
				{
					// Pairs groups 0–1, 2–3 and so on; the leaders of each pair meet in knockout
					// match start + i/2, and these slots are rewritten after every match.
					int matchesPerGroup = getMatchesPerGroupCount();

					// get the first group first place team
					int iIndexIdFirstGroup = i * matchesPerGroup + matchesPerGroup - 1;
					// A group's last stored match is the last one the interleaved order plays for
					// it, so once it is finished the group leader is final; until then the slot
					// stays -1.
					var oResumeFirstGroup = getTeamResume(i);
					int iFirstGroupFirstPlaceTeam = m_aoMatches[iIndexIdFirstGroup].m_bFinished ? oResumeFirstGroup[0].m_iTeamIndex : -1;

					// get the sec group first place team
					int iIndexIdSecGroup = (i + 1) * matchesPerGroup + matchesPerGroup - 1;
					var oResumeSecGroup = getTeamResume(i + 1);
					int iSecGroupFirstPlaceTeam = m_aoMatches[iIndexIdSecGroup].m_bFinished ? oResumeSecGroup[0].m_iTeamIndex : -1;

					int iKnockoutMatchIndex = m_iKnockoutStartIndex + (i / 2); // the first knockout match

					m_aoMatches[iKnockoutMatchIndex].m_iIndexTeam0 = iFirstGroupFirstPlaceTeam;
					m_aoMatches[iKnockoutMatchIndex].m_iIndexTeam1 = iSecGroupFirstPlaceTeam;
				}
			}
			else
			{
				++m_iNextMatchIndex;
			}

			// consolidate knockout state
			if (m_iKnockoutStartIndex != -1)
			{
				// go to first advanced phase match
				int firstAdvancedPhaseMatchIndexFrom = (int)Mathf.Pow(2, m_iKnockoutLevelsCount);
				// Number of first-round knockout matches, 2^levels/2: 4 for 8 teams with three
				// levels.
				firstAdvancedPhaseMatchIndexFrom /= 2;
				// Index of the first second-round match; for 8 teams starting at 0 that is 4.
				int firstAdvancedPhaseMatchIndexTo = m_iKnockoutStartIndex + firstAdvancedPhaseMatchIndexFrom;

				// go updating
				bool bFoundNull = false;
				// Each level pairs adjacent matches of the previous round: for 8 teams, matches 0
				// and 1 feed 4, matches 2 and 3 feed 5, then 4 and 5 feed 6.
				for (int i = 1; i < m_iKnockoutLevelsCount && !bFoundNull; ++i)
				{
					int iTotalWinners = firstAdvancedPhaseMatchIndexFrom / 2;
					for (int j = 0; j < iTotalWinners; ++j)
					{
						// The sides of a finished match are left as they were played.
						if (!m_aoMatches[firstAdvancedPhaseMatchIndexTo].m_bFinished)
						{
							// With From = 4 and To = 5 at j = 1, the feeders are matches 2 and 3.
							int iWinner0 = firstAdvancedPhaseMatchIndexTo - firstAdvancedPhaseMatchIndexFrom + j;
							int iWinner1 = iWinner0 + 1;

							m_aoMatches[firstAdvancedPhaseMatchIndexTo].m_iIndexTeam0 = m_aoMatches[iWinner0].getWinnerTeamIndex();
							m_aoMatches[firstAdvancedPhaseMatchIndexTo].m_iIndexTeam1 = m_aoMatches[iWinner1].getWinnerTeamIndex();
						}
						// Only the last match examined in a level sets the flag that is checked;
						// an unassigned side there skips the remaining levels for this call.
						bFoundNull = m_aoMatches[firstAdvancedPhaseMatchIndexTo].m_iIndexTeam0 == -1 || m_aoMatches[firstAdvancedPhaseMatchIndexTo].m_iIndexTeam1 == -1;
						++firstAdvancedPhaseMatchIndexTo;
					}
					firstAdvancedPhaseMatchIndexFrom /= 2;
				}
			}
		}

		//-----------------------------------------------------------------------------------------------------------

		public bool getIsNewTournament()
		{
			return m_iNextMatchIndex == 0;
		}

		//-----------------------------------------------------------------------------------------------------------

		public Tournament getTournament()
		{
			return m_oTournament;
		}

		//-----------------------------------------------------------------------------------------------------------

		public MatchState getKnockoutState(int iIndex)
		{
			if (m_iKnockoutStartIndex > -1)
			{
				return getMatchState(iIndex + m_iKnockoutStartIndex);
			}
			return null;
		}

		//-----------------------------------------------------------------------------------------------------------

		public int getKnockoutMatchesCount()
		{
			return m_aoMatches.Length - m_iKnockoutStartIndex;
		}

		//-----------------------------------------------------------------------------------------------------------

		public MatchState getMatchState(int iIndex)
		{
			if (iIndex >= 0 && iIndex < m_aoMatches.Length)
			{
				var oMatchState = new MatchState()
				{
					m_oTeam0 = getSoccerTeam(m_aoMatches[iIndex].m_iIndexTeam0),
					m_oTeam1 = getSoccerTeam(m_aoMatches[iIndex].m_iIndexTeam1)
				};

				oMatchState.m_bIsHumanTeam0 = oMatchState.m_oTeam0 != null ? m_abTeamIsPlayer[m_aoMatches[iIndex].m_iIndexTeam0] : false;
				oMatchState.m_bIsHumanTeam1 = oMatchState.m_oTeam1 != null ? m_abTeamIsPlayer[m_aoMatches[iIndex].m_iIndexTeam1] : false;

				oMatchState.m_iScoreTeam0 = oMatchState.m_oTeam0 != null ? m_aoMatches[iIndex].m_iGoalCountTeam0 : 0;
				oMatchState.m_iScoreTeam1 = oMatchState.m_oTeam1 != null ? m_aoMatches[iIndex].m_iGoalCountTeam1 : 0;

				oMatchState.m_bIsKnockout = iIndex >= m_iKnockoutStartIndex;
				oMatchState.m_bIsFinished = m_aoMatches[iIndex].m_bFinished;

				return oMatchState;
			}
			return null;
		}

		//-----------------------------------------------------------------------------------------------------------

		public MatchState getNextMatchState()
		{
			return isFinished() ? null : getMatchState(m_iNextMatchIndex);
		}

		//-----------------------------------------------------------------------------------------------------------

		public void initialize(Tournament oTournament)
		{
			// Runs for new states and for states just loaded: the layout counts below are always
			// recomputed, but matches are rebuilt only for a state that has not started.
			m_oTournamentName = oTournament.m_oName;

			// knockout levels
			m_iKnockoutLevelsCount = 0;

			// defaults
			int iKnockoutMatchCount = 0;

			// setup, declare and initialize
			m_oTournament = oTournament;                            // tournament definition
			int iTotalTeams = oTournament.m_aoTeams.Length;       // how many teams

			// A league keeps one group holding every team, knockout uses none, and
			// groups-plus-knockout uses groups of GROUP_TEAMS_MAX.
			m_iGroupsCount = 1;                                   // how many groups first phase will be divided into
			// A loaded state keeps its saved human flags.
			m_abTeamIsPlayer = m_abTeamIsPlayer ?? new Boolean[TEAM_MAX];

			// how many knockout matches get their teams drawn in advance
			int iFreshTeamsKnockout = 0;

			switch (oTournament.m_iType)
			{
				case Tournament.Type.League:
					m_iGroupsCount = 1;
					break;

				case Tournament.Type.Knockout:
					m_iGroupsCount = 0;

					// team count is expected to be a power of two
					m_iKnockoutLevelsCount = (int)Mathf.Log(oTournament.m_aoTeams.Length, 2);
					// 8 teams give 3 levels, 7 knockout matches and 4 first-round matches drawn
					// now.
					iKnockoutMatchCount = iTotalTeams - 1;
					iFreshTeamsKnockout = iTotalTeams / 2;
					break;

				case Tournament.Type.GroupsPlusKnockout:
					// 16 teams make 4 groups of 4, whose 4 leaders need 2 levels and 3 matches;
					// the first knockout round is filled later from the group tables.
					m_iGroupsCount = iTotalTeams / GROUP_TEAMS_MAX;
					m_iKnockoutLevelsCount = (int)Mathf.Log(m_iGroupsCount, 2);
					iKnockoutMatchCount = m_iGroupsCount - 1;
					iFreshTeamsKnockout = 0;
					break;
			}

			int iGroupSize = m_iGroupsCount > 0 ? iTotalTeams / m_iGroupsCount : 0;         // how many teams per group
			// Every ordered pair in a group: 4 teams give 12 matches, and knockout-only gives 0.
			int iMatchesPerGroup = iGroupSize * iGroupSize - iGroupSize;        // round robin

			// how many matches
			int iMatchCount = iMatchesPerGroup * m_iGroupsCount + iKnockoutMatchCount;

			// first match knockout
			m_iKnockoutStartIndex = m_iKnockoutLevelsCount > 0 ? iMatchCount - iKnockoutMatchCount : int.MaxValue;

			// 1st time
			if (m_iVersion == 0)
			{
				// A state from before versioning counts as started if any team is marked human.
				m_bStarted = getHumanPlayerCount() > 0;
				m_iVersion = VERSION;
			}

			// only initialize if not started
			if (m_bStarted == true)
			{
				// Started states keep their saved matches and settings.
				return;
			}

			// tournament settings
			m_iDifficulty = m_oTournament.m_iDifficulty;
			m_iMatchLength = m_oTournament.m_iMatchLength;
			m_iStadiumType = m_oTournament.m_iStadiumType;
			m_iBallType = m_oTournament.m_iBallType;

			// initialize stuff
			m_iNextMatchIndex = 0;
			m_iTieBreakPointForTeamIndex = -1;
			// Fresh match array; every field starts zeroed, so team slots hold 0 until filled
			// below.
			m_aoMatches = new Match[iMatchCount];

			// create all matches (round robin)
			for (int g = 0; g < m_iGroupsCount; ++g)
			{
				int iSkip = 0;

				// Fixtures use local slot numbers: for a group of 4 the second side steps by
				// offset 1, then 2, then 3 (0-1,1-2,2-3,3-0, then 0-2,1-3,2-0,3-1, then
				// 0-3,1-0,2-1,3-2), so every ordered pair appears once; i % iGroupSize works
				// because each group starts at a multiple of n(n-1), which is a multiple of n.
				int iRobinOffset = g * iGroupSize;

				for (int i = g * iMatchesPerGroup; i < (g + 1) * iMatchesPerGroup; ++i)
				{
					m_aoMatches[i].m_iIndexTeam0 = iRobinOffset + (i) % iGroupSize;
					m_aoMatches[i].m_iIndexTeam1 = iRobinOffset + (i + 1 + iSkip) % iGroupSize;

					// iSkip grows by one after each full pass over the group, widening the offset.
					iSkip += (i + 1) % iGroupSize == 0 ? 1 : 0;
				}
			}

			// randomize
			int[] a_iTeamIndexes = new int[iTotalTeams];
			for (int i = 0; i < iTotalTeams; ++i)
			{
				a_iTeamIndexes[i] = i;
			}

			// The shuffled array maps slots to real teams, so the fixture pattern is kept but
			// teams land in random groups and positions.
			UnityUtils.shuffle(a_iTeamIndexes);

			// set to the matches
			for (int i = 0; i < m_aoMatches.Length; ++i)
			{
				// Knockout slots still hold 0 here and map to some team before being cleared
				// below.
				m_aoMatches[i].m_iIndexTeam0 = a_iTeamIndexes[m_aoMatches[i].m_iIndexTeam0];
				m_aoMatches[i].m_iIndexTeam1 = a_iTeamIndexes[m_aoMatches[i].m_iIndexTeam1];
			}
			// With no knockout levels the start index is int.MaxValue, so the clearing loop runs
			// zero times.
			if (m_iKnockoutStartIndex != -1)
			{
				for (int i = m_iKnockoutStartIndex; i < m_aoMatches.Length; ++i)
				{
					m_aoMatches[i].m_iIndexTeam0 = -1;
					m_aoMatches[i].m_iIndexTeam1 = -1;
				}
			}

			// pre-draw first round knockout teams
			if (iFreshTeamsKnockout > 0)
			{
				// A second shuffle draws the knockout pairing on its own; this only runs for pure
				// knockout, where the start index is 0, so slot i takes shuffled teams 2i and
				// 2i+1.
				UnityUtils.shuffle(a_iTeamIndexes);

				for (int i = m_iKnockoutStartIndex; i < m_iKnockoutStartIndex + iFreshTeamsKnockout; ++i)
				{
					m_aoMatches[i].m_iIndexTeam0 = a_iTeamIndexes[i * 2];
					m_aoMatches[i].m_iIndexTeam1 = a_iTeamIndexes[i * 2 + 1];
				}

				// other later knockout phases stay unassigned

			}
		}

		//---------------------------------------------------------------------------------------------------------------

		public List<TeamResume> getTeamResume(int iGroup = -1)
		{
			// One blank entry per team, indexed by team index; entries no scanned match touches
			// keep index -1 and are dropped below.
			List<TeamResume> aoResume = new List<TeamResume>();
			for (int i = 0; i < m_oTournament.m_aoTeams.Length; ++i)
			{
				aoResume.Add(new TeamResume());
			}

			int iMatchesStart = 0;
			int iMatchesCount = m_aoMatches.Length;
			if (iGroup != -1)
			{
				// A group reads only its own block of n(n-1) matches: group 1 of 12-match groups
				// covers 12–23.
				iMatchesCount = getMatchesPerGroupCount();
				iMatchesStart = iGroup * iMatchesCount;
			}
			for (int i = iMatchesStart; i < iMatchesStart + iMatchesCount; ++i)
			{
				int iIndex0 = m_aoMatches[i].m_iIndexTeam0;
				int iIndex1 = m_aoMatches[i].m_iIndexTeam1;

				TeamResume oTeam0 = null;
				TeamResume oTeam1 = null;
				// Teams are listed once they appear in a scanned match, even unplayed, so a fresh
				// group still shows all its members at zero.
				if (iIndex0 != -1)
				{
					oTeam0 = aoResume[iIndex0];
					oTeam0.m_iTeamIndex = iIndex0;
					oTeam0.m_bIsHuman = m_abTeamIsPlayer[iIndex0];
				}

				if (iIndex1 != -1)
				{
					oTeam1 = aoResume[iIndex1];
					oTeam1.m_iTeamIndex = iIndex1;
					oTeam1.m_bIsHuman = m_abTeamIsPlayer[iIndex1];
				}

				// Unfinished matches and knockout slots with a side still -1 add nothing.
				if (m_aoMatches[i].m_bFinished && oTeam0 != null && oTeam1 != null)
				{
					if (m_aoMatches[i].m_iGoalCountTeam0 == m_aoMatches[i].m_iGoalCountTeam1)
					{
						// A draw gives each side one point; wins add WIN_POINTS and losses
						// LOSE_POINTS.
						++oTeam0.m_iScore;
						++oTeam1.m_iScore;
						++oTeam0.m_iDrawCount;
						++oTeam1.m_iDrawCount;
					}
					else if (m_aoMatches[i].m_iGoalCountTeam0 > m_aoMatches[i].m_iGoalCountTeam1)
					{
						oTeam0.m_iScore += WIN_POINTS;
						oTeam1.m_iScore += LOSE_POINTS;
						++oTeam0.m_iWinCount;
						++oTeam1.m_iLoseCount;
					}
					else
					{
						oTeam0.m_iScore += LOSE_POINTS;
						oTeam1.m_iScore += WIN_POINTS;
						++oTeam0.m_iLoseCount;
						++oTeam1.m_iWinCount;
					}
					oTeam0.m_iGoalDifference += m_aoMatches[i].m_iGoalCountTeam0 - m_aoMatches[i].m_iGoalCountTeam1;
					oTeam1.m_iGoalDifference += m_aoMatches[i].m_iGoalCountTeam1 - m_aoMatches[i].m_iGoalCountTeam0;
				}
			}

			// Removes in place, so the index only advances when nothing was removed.
			for (int i = 0; i < aoResume.Count;)
			{
				if (aoResume[i].m_iTeamIndex == -1)
				{
					aoResume.RemoveAt(i);
				}
				else
				{
					++i;
				}
			}

			aoResume.Sort((TeamResume a, TeamResume b) =>
			{
				// sort by score, then goal difference, then the tie break team
				int iIncreasedScoreA = a.m_iScore * 100000 + a.m_iGoalDifference + (a.m_iTeamIndex == m_iTieBreakPointForTeamIndex ? 1 : 0);
				// Sorts descending on score*100000 + goal difference + tie-break bonus: 7 points
				// with +3 gives 700003 and ranks above 7 points with +2 (700002).
				return b.m_iScore * 100000 + b.m_iGoalDifference + (b.m_iTeamIndex == m_iTieBreakPointForTeamIndex ? 1 : 0) - iIncreasedScoreA;
			});

			return aoResume;
		}
	};

	/// <summary>
	/// Points per result read by getTeamResume.
	/// </summary>
	private const int WIN_POINTS = 3;
	private const int LOSE_POINTS = 0;
	private const int DRAW_POINTS = 1;
	/// <summary>
	/// Team-count bounds used in the per-type table; TEAM_MAX also sizes a new state's human flags.
	/// </summary>
	public const int TEAM_MIN = 4;
	public const int TEAM_MAX = 32;
	public const int MATCH_TIME = 10;
	/// <summary>
	/// Teams per group in groups-plus-knockout, so 16 teams form 4 groups.
	/// </summary>
	private const int GROUP_TEAMS_MAX = 4;

	/// <summary>
	/// Indexed by Type's integer value, so the order must follow the enum: league 4–20 teams with
	/// draws, knockout 4–16 power-of-two with golden goal, groups-plus-knockout 8–16 power-of-two
	/// with golden goal.
	/// </summary>
	private static readonly Details[] m_aoDetailsByType = new Details[]
	{
		new Details(TEAM_MIN, 20, false, Victory.AllowDraw),
		new Details(TEAM_MIN, TEAM_MAX / 2, true, Victory.GoldenGoal),
		new Details(TEAM_MIN * 2, TEAM_MAX / 2, true, Victory.GoldenGoal)
	};

	//---------------------------------------------------------------------------------------------------------------
	// PUBLIC MEMBERS
	//---------------------------------------------------------------------------------------------------------------

	[HideInInspector] public int m_iVersion;

	public Id m_iId;               // forced identifier for in game tournaments (should be used to fetch cup unlockable image, etc.)
	public string m_oName;         // name identifier
	public Type m_iType;           // competition type
	public Victory m_iVictory;     // victory resolution
	public bool m_bUserCreated;        // is this tournament editable? (must have non conflicted name with propriatory tournaments because they're saved in the same file)
	public string[] m_aoTeams;           // team names (team ordering in this list also serves to optimize data by indexing team names automatically)

	public int m_iGroupToKnockoutWinners = 1;
	/// <summary>
	/// These settings are copied into a State by initialize only when it starts fresh.
	/// </summary>
	public SoccerMatchSettings.eDifficulty m_iDifficulty = SoccerMatchSettings.eDifficulty.Medium;     // override tournament game level
	public int m_iMatchLength = MATCH_TIME;    // override tournament game length
	public int m_iStadiumType;
	public int m_iBallType;

	//---------------------------------------------------------------------------------------------------------------

	public static Details getDetailsFor(Type iType)
	{
		// A Type value outside 0–2 throws from the array index.
		return m_aoDetailsByType[(int)iType];
	}

	//-----------------------------------------------------------------------------------------------------------

	public object Clone()
	{
		// Shallow copy: the clone shares the m_aoTeams array with the original.
		return MemberwiseClone();
	}
}
