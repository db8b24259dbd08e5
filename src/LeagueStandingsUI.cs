/*
 * Builds the league standings screen each time it is enabled and handles its input every frame.
 * OnEnable reads the current tournament state, clones one hidden row template per team resume into
 * a scrolled anchor, and then shows either the next human-playable fixture or, when none is left,
 * the champion. When leading teams are level on points and goal difference, the champion is picked
 * at random from them. Update sets the menu buttons and scrolls the list with both sticks. On
 * submit it either sets up and starts the next match or ends the tournament; Back is offered only
 * while the tournament is unfinished.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class LeagueStandingsUI : MonoBehaviour
{
	public TextMeshProUGUI m_oLeagueName;
	public LeagueStandingsUITeamplateItem m_oTemplateItem;
	public ScrollRect m_oScrollRect;
	public RectTransform m_oItemsAnchor;
	public GameObject m_oFixtureBG;
	public SuperAvatar m_oCrestTeam0;
	public SuperAvatar m_oCrestTeam1;
	public TextMeshProUGUI m_oNameTeam0;
	public TextMeshProUGUI m_oNameTeam1;
	public GameObject m_oWinnerBG;
	public SuperAvatar m_oWinnerCrest;
	public TextMeshProUGUI m_oWinnerName;
	public GameObject m_oTieBreakBG;
	public SuperAvatar m_oTieBreakCrest;
	public TextMeshProUGUI m_oTieBreakName;
	////////////////////////////////////////////////////////////////////////////////
	void OnEnable()
	{
		// The template stays hidden, so clones start inactive and are activated only after setup
		// fills them.
		m_oTemplateItem.gameObject.SetActive(false);

		Tournament.Match oNextMatch;
		Tournament.State oState = SceneSingleton<TournamentManager>.Instance.getCurrentTournament();
		// A false result means no human-playable match remains, which is treated as the end of the
		// league.
		bool bNoMatch = !oState.getNextHumanPlayableMatch(out oNextMatch);

		m_oLeagueName.text = oState.m_oTournamentName;
		
		System.Collections.Generic.List<Tournament.TeamResume> oResumes = oState.getTeamResume(-1);
		// Row height is the template's size times its local scale, so the spacing matches how big
		// a row really is.
		Vector2 oSize = m_oTemplateItem.GetComponent<RectTransform>().sizeDelta * (Vector2)m_oTemplateItem.transform.localScale;
        // Centres the rows around zero: with a 40-unit row and 5 teams, fStartY = 100 - 20 = 80,
        // and the rows sit at 80, 40, 0, -40 and -80.
        float fStartY = 0.5f * oSize.y * oResumes.Count - 0.5f * oSize.y;
		// Clears the rows from the previous enable so they are not duplicated.
		UnityUtils.destroyAllChildrens(m_oItemsAnchor.gameObject);
		m_oItemsAnchor.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, oSize.y * oResumes.Count);

		for (int iResume = 0; iResume < oResumes.Count; ++iResume)
		{
			LeagueStandingsUITeamplateItem oItem = Instantiate(m_oTemplateItem);
			oItem.transform.SetParent(m_oItemsAnchor.transform);
			oItem.transform.localPosition = new Vector2(0, iResume * -oSize.y + fStartY);

			oItem.setup(oResumes[iResume]);

			oItem.gameObject.SetActive(true);
		}

		// These steps also set the scroll speed in Update: 5 teams give 500 steps.
		m_oScrollRect.verticalScrollbar.numberOfSteps = oResumes.Count * 100;
		// A value of 1 scrolls the list to the top.
		m_oScrollRect.verticalNormalizedPosition = 1;

		m_oFixtureBG.SetActive(!bNoMatch);
		m_oWinnerBG.SetActive(false);
		m_oTieBreakBG.SetActive(false);

		if(bNoMatch) // Last Match played, display winner if any or check for tibreak
		{
			System.Collections.Generic.List<Tournament.TeamResume> aoTeamForTieBreak = new System.Collections.Generic.List<Tournament.TeamResume>();
			// The first resume is taken as the leader, and it is also the one shown as winner when
			// there is no tie.
			int iMaxScore = oResumes[0].m_iScore;
			for (int iResume = 0; iResume < oResumes.Count; ++iResume)
			{
				if(oResumes[iResume].m_iScore == iMaxScore && oResumes[iResume].m_iGoalDifference == oResumes[0].m_iGoalDifference)
				{
					aoTeamForTieBreak.Add(oResumes[iResume]);
				}
			}

			// Two or more teams level on points and goal difference at the top mean the title is
			// decided by a random pick among them.
			if(aoTeamForTieBreak.Count > 1) // TieBreak
			{
				// For now in league, random choose one that will win tie break
				int iChosenTeam = Random.Range(0, aoTeamForTieBreak.Count);
				// The chosen team is stored on the tournament state as the holder of the tie-break
				// point.
				oState.m_iTieBreakPointForTeamIndex = aoTeamForTieBreak[iChosenTeam].m_iTeamIndex; // save winner of tie break

				m_oTieBreakBG.SetActive(true);
				m_oTieBreakName.text = aoTeamForTieBreak[iChosenTeam].getSoccerTeam().m_oName;
				
				SoccerTeamExtension.SetCrest(m_oTieBreakCrest, aoTeamForTieBreak[iChosenTeam].getSoccerTeam(), "?");
				SceneSingleton<WinTounamentPopUpUI>.Instance.ShowWinner(aoTeamForTieBreak[iChosenTeam].getSoccerTeam(), oState.getTournament(), aoTeamForTieBreak[iChosenTeam].m_bIsHuman);
			}
			else // Winner display
			{
				m_oWinnerBG.SetActive(true);
				m_oWinnerName.text = oResumes[0].getSoccerTeam().m_oName;
				SoccerTeamExtension.SetCrest(m_oWinnerCrest, oResumes[0].getSoccerTeam(), "?");
				SceneSingleton<WinTounamentPopUpUI>.Instance.ShowWinner(oResumes[0].getSoccerTeam(), oState.getTournament(), oResumes[0].m_bIsHuman);
			}
		}
		else // Display next match
		{
			m_oNameTeam0.text = oState.getTournament().m_aoTeams[oNextMatch.m_iIndexTeam0];
			m_oNameTeam1.text = oState.getTournament().m_aoTeams[oNextMatch.m_iIndexTeam1];

			// The crest is looked up by the team name written just above.
			SoccerTeamExtension.SetCrest(m_oCrestTeam0, SceneSingleton<SoccerTeamManager>.Instance.getTeam(m_oNameTeam0.text, null), "?");
			SoccerTeamExtension.SetCrest(m_oCrestTeam1, SceneSingleton<SoccerTeamManager>.Instance.getTeam(m_oNameTeam1.text, null), "?");
		}
	}
	////////////////////////////////////////////////////////////////////////////////
	void Update()
	{
		Tournament.State oState = SceneSingleton<TournamentManager>.Instance.getCurrentTournament();
		if(oState == null) return;

		MenuNavigation.Button addButtons = MenuNavigation.Button.Continue | MenuNavigation.Button.SeeAllFixtures;
		// Back is added only while the tournament is unfinished. The literal 0 converts to the
		// empty flag set.
		addButtons |= oState.isFinished() ? 0 : MenuNavigation.Button.Back;

		SceneSingleton<MenuNavigation>.Instance.setButtons(addButtons);

		// While the winner pop-up is visible, the buttons are still set, but scrolling and
		// submit/cancel are ignored.
		if(SceneSingleton<WinTounamentPopUpUI>.Instance != null && SceneSingleton<WinTounamentPopUpUI>.Instance.m_bIsVisible)
		{
			return;				
		}

		// normal is UI_Vertical, but with the specific is better
		Vector2 stickMoviment = SceneSingleton<RewiredManager>.Instance.GetRightStickV2(0) + SceneSingleton<RewiredManager>.Instance.GetLeftStickV2(0);
		stickMoviment.x = 0;
		// The stick value is divided by numberOfSteps / 10 (integer division). With 500 steps the
		// divisor is 50, so a full tilt moves the list 0.02 per frame.
		stickMoviment.y = Mathf.Clamp(stickMoviment.y, -1, 1) / (m_oScrollRect.verticalScrollbar.numberOfSteps / 10); // so one step is our amount by dividing steps
		// The stick moves the list only while it is short of the end it heads for, so it can always
		// leave either end.
		if((stickMoviment.y < 0 && m_oScrollRect.normalizedPosition.y > 0) || (stickMoviment.y > 0 && m_oScrollRect.normalizedPosition.y < 1))
		{
			m_oScrollRect.normalizedPosition += stickMoviment;
		}
		
		// Because this is an if/else-if, Continue takes priority over Back when both are pressed
		// in the same frame.
		if (SceneSingleton<MenuNavigation>.Instance.getIsVisible(MenuNavigation.Button.Continue) && 
			SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UISubmit"))
		{
			// Progress is saved before the next match is prepared.
			SceneSingleton<TournamentManager>.Instance.save(false);

			if(!oState.isFinished())
			{
				Tournament.MatchState oMatch = oState.getNextMatchState();
				if(oMatch != null)
				{
					SoccerMatchSettings oMatchSetting = GameplayManager.getSoccerMatchSettings(true);

					oMatchSetting.m_iMatchLength = Tournament.MATCH_TIME;
					oMatchSetting.m_iVictory = (int)oState.getTournament().m_iVictory;
					Tournament.Victory eVictory = (Tournament.Victory)oMatchSetting.m_iVictory;
					// Golden goal always forbids draws; under other victory rules, draws are
					// allowed only in non-knockout matches.
					if(eVictory == Tournament.Victory.GoldenGoal)
					{
						oMatchSetting.m_bAllowDrawMatch = false;
					}
					else
					{
						oMatchSetting.m_bAllowDrawMatch = !oMatch.m_bIsKnockout;
					}
					oMatchSetting.m_oSoccerTeam0 = oMatch.m_oTeam0;
					oMatchSetting.m_oSoccerTeam1 = oMatch.m_oTeam1;

					oMatchSetting.m_iDifficulty = oState.m_iDifficulty;
					oMatchSetting.m_iMatchLength = oState.m_iMatchLength;
					oMatchSetting.m_iStadiumType = oState.m_iStadiumType;
					oMatchSetting.m_iBallType = oState.m_iBallType;

					// A fresh config is built for each match: only human sides can be picked, and
					// each human side requires one pad.
					PickTeamUI.m_oConfig = new PickTeamUI.Config();
					PickTeamUI.m_oConfig.m_bCanSelectTeamLeft = oMatch.m_bIsHumanTeam0;
					PickTeamUI.m_oConfig.m_bCanSelectTeamRight = oMatch.m_bIsHumanTeam1;
					PickTeamUI.m_oConfig.m_iRequiredPadsTeamLeft = (oMatch.m_bIsHumanTeam0) ? 1 : 0;
					PickTeamUI.m_oConfig.m_iRequiredPadsTeamRight = (oMatch.m_bIsHumanTeam1) ? 1 : 0;

					Singleton<EventManager>.Instance.TriggerEvent("Accept");
				}
			}
			else
			{
				oState.CheckEndAchievements();
				// The checkpoint is cleared before the final save(true) and the TournamentEnd
				// event.
				MenuScreenState.clearCheckpoint();

				SceneSingleton<TournamentManager>.Instance.save(true);

				Singleton<EventManager>.Instance.TriggerEvent("TournamentEnd");
			}
		}
		else if (SceneSingleton<MenuNavigation>.Instance.getIsVisible(MenuNavigation.Button.Back) && 
			SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UICancel"))
		{
			Singleton<EventManager>.Instance.TriggerEvent("Back");
		}
	}
}
