/*
 * Serializable record of one match: its settings, the current period and clock, possession per
 * team and period, and a list of events such as goals, cards and fouls. reset() creates the lists
 * and moves into the first half. update() then runs each frame to advance the clock, add
 * possession and injury time, and report when the period may end, and advancePeriod() picks the
 * next period. addEvent() appends to the event list and, for goals, rewrites both teams' scores
 * and checks achievements; the counting helpers all scan that same list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.Assertions;
using QualityLUDIC;


[System.Serializable]
public class MatchState {

	public Tournament.Victory m_iVictory;

	[UnityEngine.Range(0.0f,1.0f)]
	public float m_fDifficulty = 1.0f;
	public bool m_bKickOffTeam0 = true;
	public bool m_bLeftSideForTeam0 = true;
	public float m_fMatchTimeInMinutes = 8f;
	public bool m_bScaledTime = true;
	/// <summary>
	/// Real seconds of play counted across the match. It is zeroed only on entering the first half,
	/// and update() adds to it only while the period has a finite length.
	/// </summary>
	protected float m_fElapsedMatchTimeInSeconds = 0;

	[System.NonSerialized][HideInInspector]
	public Period m_iPeriod;

	[System.NonSerialized][HideInInspector]
	public float m_fDeltaTime;
	[System.NonSerialized][HideInInspector]
	public float m_fPeriodTotalTime;
	[System.NonSerialized][HideInInspector]
	public float m_fPeriodElapsedTime;
	/// <summary>
	/// Injury seconds per period, indexed by Period. reset() fills it with -1, meaning not computed
	/// yet.
	/// </summary>
	[System.NonSerialized][HideInInspector]
	public float[] m_afInjuryTime = new float[(int)Period.MAX];
	/// <summary>
	/// Seconds of ball ownership, indexed [team][period]; reset() creates it.
	/// </summary>
	[System.NonSerialized][HideInInspector]
	public float[][] m_fPossesionTime;
	[System.NonSerialized][HideInInspector]
	private List<Event> m_aoEvents;
	[System.NonSerialized][HideInInspector]
	public string m_sTime;
	[System.NonSerialized][HideInInspector]
	public bool m_bIsTimeOut;

	/// <summary>
	/// Real seconds added to the period's elapsed time for the clock, so the second half continues
	/// from the first half's length instead of restarting.
	/// </summary>
	private float m_fTimeOffset;
	/// <summary>
	/// Display seconds per real second. In an 8-minute match a half lasts 240 real seconds and the
	/// scale is 90 / 8 = 11.25, so the half shows as 2700 seconds, or 45 minutes.
	/// </summary>
	private float m_fDisplayTimeScale;

	[System.NonSerialized][HideInInspector]
	public SoccerTeam m_aoSoccerTeam0;
	[System.NonSerialized][HideInInspector]
	public SoccerTeam m_aoSoccerTeam1;
	[System.NonSerialized][HideInInspector]
	public bool m_bAwayColorsTeam0;
	[System.NonSerialized][HideInInspector]
	public bool m_bAwayColorsTeam1;

	public struct Event {
		public ID		m_iEventId;
		public Period	m_iPeriod;
		public float 	m_fTime;
		public int		m_iPlayerIndex;
		public int		m_iPlayerTeamIndex;
		public int		m_iTeamIndex;
		public bool		m_bLeftOrRightTeam;

		public enum ID {
			GOAL,

			YELLOW_CARD,
			RED_CARD,

			FOUL,
			PENALTY,

			GOAL_KICK,
			CORNER_KICK,
			FREE_KICK,
			THROW_IN,

			OFFSIDE,

			TACKLE,
			SHOT,
			SHOT_ON_TARGET
		}
	};

	public enum Period {
		GAME_START = 0,
		FIRST_HALF = 1,
		SECOND_HALF = 2,
		FIRST_EXTRA = 3,
		SECOND_EXTRA = 4,
		PENALTY_SHOOTOUTS = 5,
		END_MATCH = 6,
		MAX = 6
	}

	/// <summary>
	/// Sums each team's possession over all periods and returns the requested team's share; any
	/// index other than 0 gets team 1's share. Less than one second of total possession returns 0.
	/// Example: 30 and 90 seconds give 0.25 for team 0 and 0.75 for team 1.
	/// </summary>
	public float getRelativePossesionForTeam( int iTeamIndex ) {
		float fTotalPossesion0 = 0;
		float fTotalPossesion1 = 0;
		for (int i = 0; i < (int)Period.MAX; ++i) {
			fTotalPossesion0 += m_fPossesionTime[0][i];
			fTotalPossesion1 += m_fPossesionTime[1][i];
		}
		float fPosTotal = fTotalPossesion0 + fTotalPossesion1;
		if (fPosTotal < 1) {
			return 0;
		}
		fTotalPossesion0 /= fPosTotal;
		fTotalPossesion1 = 1 - fTotalPossesion0;
		if (iTeamIndex is 0) {
			return fTotalPossesion0;
		}
		else {
			return fTotalPossesion1;
		}
	}

	/// <summary>
	/// Must run before update() or addEvent(), since it creates the possession and event lists.
	/// Starting from GAME_START, the closing advancePeriod() moves straight into FIRST_HALF and
	/// sets its timing.
	/// </summary>
	public void reset() {
		m_iPeriod = Period.GAME_START;
		m_fPossesionTime = new float[][] {
			new float[(int)Period.MAX],
			new float[(int)Period.MAX]
		};
		m_aoEvents = new List<Event>();
		for ( int i = 0; i < m_afInjuryTime.Length; ++i ) {
			m_afInjuryTime[i] = -1;
		}
		advancePeriod();
	}

	/// <summary>
	/// Works out the period after the current one without changing any state. After the second
	/// half, extra time follows only when draws are not allowed and the goal counts are level;
	/// otherwise the match ends. A step into the penalty shootout becomes END_MATCH, and END_MATCH
	/// stays where it is.
	/// </summary>
	public Period getNextPeriod() {
		int iPointTeam0 = getEventCountForTeamIndex(Event.ID.GOAL, 0);
		int iPointTeam1 = getEventCountForTeamIndex(Event.ID.GOAL, 1);

		Period iPeriod = (m_iPeriod < Period.END_MATCH ?  m_iPeriod + 1 : Period.END_MATCH);

		if (iPeriod == Period.FIRST_EXTRA) {
			iPeriod = (StateMachineSingleton<GameplayManager>.Instance.m_bAllowDrawMatch || iPointTeam0 != iPointTeam1) ? Period.END_MATCH : iPeriod;
		} else if (iPeriod == Period.PENALTY_SHOOTOUTS) {
			iPeriod = Period.END_MATCH;
		}

		return iPeriod;
	}

	/// <summary>
	/// Clears the period clock, then sets the new period's length, clock offset and display scale.
	/// END_MATCH matches no case and keeps the previous values.
	/// </summary>
	public Period advancePeriod() {
		m_fPeriodElapsedTime = 0;

		m_iPeriod = getNextPeriod();

		switch (m_iPeriod)  {
		case Period.FIRST_HALF:
			m_fPeriodTotalTime = m_fMatchTimeInMinutes/2 * 60;
			m_fTimeOffset = 0;
			m_fDisplayTimeScale = 90 / m_fMatchTimeInMinutes;
			m_fElapsedMatchTimeInSeconds = 0;
			break;

		case Period.SECOND_HALF:
			m_fPeriodTotalTime = m_fMatchTimeInMinutes/2 * 60;
			m_fTimeOffset = m_fPeriodTotalTime;
			m_fDisplayTimeScale = 90 / m_fMatchTimeInMinutes;
			break;

		case Period.FIRST_EXTRA:
			// Golden-goal victory makes the first extra period open-ended. Otherwise an 8-minute
			// match gives 160 real seconds, and the scale 30 / (8 / 3) = 11.25 shows that as 30
			// minutes.
			m_fPeriodTotalTime = m_iVictory != Tournament.Victory.GoldenGoal ? m_fMatchTimeInMinutes / 3 * 60 : float.MaxValue;
			m_fTimeOffset = 0;
			m_fDisplayTimeScale = 30 / (m_fMatchTimeInMinutes / 3);
			break;

		case Period.SECOND_EXTRA:
			m_fPeriodTotalTime = m_fMatchTimeInMinutes/3 * 60;
			m_fTimeOffset = m_fPeriodTotalTime;
			m_fDisplayTimeScale = 30 / (m_fMatchTimeInMinutes / 3);
			break;

		case Period.PENALTY_SHOOTOUTS:
			// The shootout has no time limit, and update() stops the clock string and elapsed
			// match time for periods of this length.
			m_fPeriodTotalTime = float.MaxValue;
			m_fTimeOffset = 0;
			m_fDisplayTimeScale = 1;
			break;
		}

		return m_iPeriod;
	}

	/// <summary>
	/// Credits the event to the culprit's own team.
	/// </summary>
	public void addEvent(Event.ID iEventId, PlayerEntity oCulpritPlayer) {
		addEvent(iEventId, oCulpritPlayer, oCulpritPlayer.m_oMyTeam.m_iTeamIndex);
	}

	/// <summary>
	/// iForTeamIndex may differ from the culprit's team, and goal counts follow it, so a goal
	/// credited to the rival raises the rival's score. The event time is the elapsed time within
	/// the current period, not the match clock.
	/// </summary>
	public void addEvent(Event.ID iEventId, PlayerEntity oCulpritPlayer, int iForTeamIndex) {
		Event oEvent;
		oEvent.m_iEventId = iEventId;
		oEvent.m_iPeriod = m_iPeriod;
		oEvent.m_fTime = m_fPeriodElapsedTime;
		oEvent.m_iPlayerIndex = oCulpritPlayer.m_iIndexInTeam;
		oEvent.m_iPlayerTeamIndex = oCulpritPlayer.m_oMyTeam.m_iTeamIndex;
		oEvent.m_iTeamIndex = iForTeamIndex;
		// True for the team playing on the left.
		oEvent.m_bLeftOrRightTeam = (iForTeamIndex is 0) == m_bLeftSideForTeam0;

		m_aoEvents.Add(oEvent);

		if (oEvent.m_iEventId is Event.ID.GOAL) {
			TeamEntity oMyTeam = oCulpritPlayer.m_oMyTeam;
			TeamEntity oRivalTeam = oMyTeam.getRivalTeam();

			// Scores are recounted from the whole event list rather than incremented, so both
			// teams always match the recorded goals.
			oMyTeam.m_iScore = getEventCountForTeamIndex(Event.ID.GOAL, oMyTeam.m_iTeamIndex);
			oRivalTeam.m_iScore = getEventCountForTeamIndex(Event.ID.GOAL, oRivalTeam.m_iTeamIndex);
			if (oCulpritPlayer.m_oMyTeam.isHumanTeam()) {
				StateMachineSingleton<AchievementsManager>.Instance.goalScored();

				int iCountGoalsPlayer = 0;
				for (int i = 0; i < m_aoEvents.Count; ++i) {
					// Counts only this player's goals credited to their own team, leaving out
					// goals credited to the rival. The hat-trick check runs on the third such goal
					// and on every later one.
					if (m_aoEvents[i].m_iEventId is Event.ID.GOAL && m_aoEvents[i].m_iPlayerIndex == oCulpritPlayer.m_iIndexInTeam && m_aoEvents[i].m_iPlayerTeamIndex == oCulpritPlayer.m_oMyTeam.m_iTeamIndex && m_aoEvents[i].m_iTeamIndex == oCulpritPlayer.m_oMyTeam.m_iTeamIndex) {
						iCountGoalsPlayer++;
					}
				}

				if (iCountGoalsPlayer >= 3) {
					StateMachineSingleton<AchievementsManager>.Instance.CheckAchievements (AchievementType.HAT_TRICK);
				}

				// Looks at the motion of the ball's last hit, and only when both the ball and that
				// motion exist.
				if (GameUtils.ball && GameUtils.ball.m_oLastHitPlayerMotion && GameUtils.ball.m_oLastHitPlayerMotion.m_ePlayerMotionHitCategory == PlayerMotionHitCategory.BICYCLE_KICK) {
					StateMachineSingleton<AchievementsManager>.Instance.CheckAchievements (AchievementType.OVERHEAD_KICK);
				}
			}
		}
	}

	public float getTimePressureMultiplier() {
		// 1 plus the elapsed share of the two periods of the regular or extra-time stretch, so 2 at
		// its end; 1 during open-ended periods.
		if (m_fPeriodTotalTime != float.MaxValue)
			return 1.0f + (m_fTimeOffset + m_fPeriodElapsedTime) / (m_fPeriodTotalTime * 2);
		else
			return 1;
	}

	/// <summary>
	/// Share of the set match length played so far: 240 seconds of an 8-minute match gives 0.5. It
	/// can pass 1 in extra time, because the count keeps rising.
	/// </summary>
	public float getElapsedMatchTimeRelative() {
		return m_fElapsedMatchTimeInSeconds/60 / m_fMatchTimeInMinutes;
	}

	/// <summary>
	/// Called each frame. The clock runs only while the ball is in play, and it is held at zero
	/// during a time-out that began before any time passed in the period. The period length
	/// includes injury time once computed, with the -1 marker treated as 0.
	/// </summary>
	public bool update() {
		BallEntity ball = GameUtils.ball;
		if (m_bIsTimeOut && m_fPeriodElapsedTime is 0) {
			m_fDeltaTime = 0;
		} else {
			m_fDeltaTime = GameplayManager.BallInPlay ? Time.deltaTime: 0;
		}

		float fPeriodTotalTime = m_fPeriodTotalTime + Mathf.Max(m_afInjuryTime[(int)m_iPeriod], 0);

		m_fPeriodElapsedTime += m_fDeltaTime;
		// Possession goes to the owner's team for the current period, except during time-outs and
		// from the penalty shootout on.
		if (!m_bIsTimeOut && ball.m_oPlayerOwner != null && m_iPeriod < Period.PENALTY_SHOOTOUTS) {
			int iTeamIndex = ball.m_oPlayerOwner.m_oMyTeam.m_iTeamIndex;
			m_fPossesionTime[iTeamIndex][(int)m_iPeriod] += m_fDeltaTime;
		}

		// Injury time is added once per period, the first time the nominal time runs out; a stored
		// value of -1 means it has not been computed yet.
		if (StateMachineSingleton<GameplayManager>.Instance.m_bAllowExtraTime && m_fPeriodElapsedTime >= fPeriodTotalTime && m_afInjuryTime[(int)m_iPeriod] < 0) {
			float fInjurySeconds = calculateExtraTime();
			// calculateExtraTime() returns display seconds; dividing by the scale turns them into
			// real seconds, for example 150 / 11.25 ≈ 13.3 in an 8-minute match.
			fInjurySeconds /= m_fDisplayTimeScale;
			fPeriodTotalTime += fInjurySeconds;
			m_afInjuryTime[(int)m_iPeriod] = fInjurySeconds;
		}

		if (m_fPeriodTotalTime != float.MaxValue) {
			// Elapsed time is capped at the period length, so the shown clock stops at the end
			// while the return value waits for the AI manager.
			float fTime = m_fTimeOffset + Mathf.Min(m_fPeriodElapsedTime, fPeriodTotalTime);
			m_sTime = getStringTime(fTime);
			m_fElapsedMatchTimeInSeconds += m_fDeltaTime;
		}

		return m_fPeriodElapsedTime >= fPeriodTotalTime && StateMachineSingleton<AIManager>.Instance.isOkToFinishTime();
	}

	public float getDisplayTime(float fTime) {
		// Real seconds become display seconds only when scaled time is on.
		fTime *= m_bScaledTime ? m_fDisplayTimeScale : 1;
		return fTime;
	}

	public string getStringTime(float fTime) {
		fTime = getDisplayTime(fTime);
		return GameUtils.secondsToFormatedString(fTime);
	}

	/// <summary>
	/// Injury time in display seconds for the current period. Each foul, goal, corner and offside
	/// in the period adds the configured seconds per foul. The random term adds 0 or 60, or 120 if
	/// the random value is exactly 1. The sum is clamped with bounds 0 and 180, and second halves
	/// of regular or extra time add 60 more. Example: 4 events at 20 seconds plus a 60 roll give
	/// 140; in a second half, 200.
	/// </summary>
	public float calculateExtraTime() {
		float fInjuryTime = (
				getEventCount(Event.ID.FOUL, m_iPeriod) +
				getEventCount(Event.ID.GOAL, m_iPeriod) +
				getEventCount(Event.ID.CORNER_KICK, m_iPeriod) +
				getEventCount(Event.ID.OFFSIDE, m_iPeriod)
			) * StateMachineSingleton<GameplayManager>.Instance.m_iInjurySecondsPerFoul;
		fInjuryTime += ((int)(UnityEngine.Random.value * 2)) * 60;

		fInjuryTime = UnityUtils.clamp (fInjuryTime, 0, 180);

		if (m_iPeriod is Period.SECOND_HALF || m_iPeriod is Period.SECOND_EXTRA) {
			fInjuryTime += 60;
		}
		return fInjuryTime;
	}

	/// <summary>
	/// Returns a new filtered list, so changing it leaves the match record untouched.
	/// </summary>
	public List<Event> getEventsOfType( Event.ID iEventId ) {
		List<Event> aoEvents = new List<Event>();
		foreach (Event oEvent in m_aoEvents) {
			if (oEvent.m_iEventId == iEventId) {
				aoEvents.Add(oEvent);
			}
		}
		return aoEvents;
	}

	/// <summary>
	/// Counts only events recorded in the given period.
	/// </summary>
	public int getEventCount(Event.ID iEventId, Period iPeriod) {
		int iCount = 0;
		for (int i = 0; i < m_aoEvents.Count; ++i) {
			if (m_aoEvents[i].m_iEventId == iEventId && m_aoEvents[i].m_iPeriod == iPeriod) {
				iCount++;
			}
		}
		return iCount;
	}

	/// <summary>
	/// Counts across all periods, by the team the event was credited to rather than the culprit's
	/// team.
	/// </summary>
	public int getEventCountForTeamIndex( Event.ID iEventId, int iTeamIndex ) {
		int iCount = 0;
		for (int i = 0; i < m_aoEvents.Count; ++i) {
			if (m_aoEvents[i].m_iEventId == iEventId && m_aoEvents[i].m_iTeamIndex == iTeamIndex) {
				iCount++;
			}
		}
		return iCount;
	}
}
