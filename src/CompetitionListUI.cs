/*
 * Shows tournaments as a horizontally scrolling strip of cards and turns the player's choice into
 * menu events. OnEnable fetches the list and sizes a pool of cards to the parent width.
 * setCursorAt rebuilds the cards around an index so the middle card is centred and selected.
 * Update reads input: a left or right move starts a curve-driven slide of the anchor by one card
 * width, and when the slide ends setCursorAt rebuilds the strip at the new index. m_iSelectedIndex
 * is shared by all of these.
 */
using UnityEngine;
using System.Collections.Generic;
using Rewired;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CompetitionListUI : MonoBehaviour 
{
	/// <summary>
	/// Passed to getTournamentList. When false, the strip may gain a trailing new-competition slot
	/// and the Delete button can be offered.
	/// </summary>
	public bool m_bGameOrUserTournaments = true;
	public float m_fScrollTime = 1.0f;
	public float m_fSelectedScale = 1.05f;
	public AnimationCurve m_oScrollCurve;
	public CompetitionListUITemplateItem m_oTemplateItem;
	public CompetitionListUITemplateItem m_oNewCompetitionItem;
	/// <summary>
	/// For tournaments not created by the user, this array is indexed by m_iId cast to int, so
	/// element order must match those ids.
	/// </summary>
	[Header("None, MondoCup, FiestaTournament, Eurochamps, LeagueOfChampions, MediterraneanLeague")]
	public CompetitionListUITemplateItem[] m_oSpecialCompetitionItems;
	public GameObject m_oItemsAnchor;
	/// <summary>
	/// When set, indices wrap modulo the item count instead of stopping at the ends.
	/// </summary>
	public bool m_bInfiniteScroll;

	private bool m_bScroll;
	private Vector3 m_vScrollFrom;
	private Vector3 m_vScrollTo;
	private float m_fScrollTimeStart;
	private int m_iSelectedIndex;
	private CompetitionListUITemplateItem[] m_aoItems;
	/// <summary>
	/// Template size times its local scale, used both as the spacing between cards and as the
	/// distance of one scroll step.
	/// </summary>
	private Vector2 m_vTeamplateSize;
	private List<Tournament> m_aoTournaments;
	/// <summary>
	/// Default width, replaced in Awake by the parent's rect width when there is a RectTransform.
	/// </summary>
	private int m_iScreenWidth = 1920;

	//----------------------------------------------------------------
	void Awake()
	{
		var compRectTrans = this.transform.parent.GetComponent<RectTransform>();
		m_iScreenWidth = compRectTrans ? (int)compRectTrans.rect.width : m_iScreenWidth;
	}

	//----------------------------------------------------------------
	CompetitionListUITemplateItem createItem(int iScreenIndex)
	{
		CompetitionListUITemplateItem oItem;

		// -1 means outside the list. An index equal to the tournament count is the new-competition
		// slot, so it gets a null tournament and the new-competition card.
		int tournamentIndex = getTournamentIndex(iScreenIndex);
		Tournament oTournament = tournamentIndex >= 0 && tournamentIndex < m_aoTournaments.Count ? m_aoTournaments[tournamentIndex] : null;
		if(oTournament != null)
		{
			if (oTournament.m_bUserCreated == false)
				oItem = GameObject.Instantiate<CompetitionListUITemplateItem>(m_oSpecialCompetitionItems[(int)oTournament.m_iId]);
			else
				oItem = GameObject.Instantiate<CompetitionListUITemplateItem>(m_oTemplateItem);
		}
		else
		{
			oItem = GameObject.Instantiate<CompetitionListUITemplateItem>(m_oNewCompetitionItem);
		}

		oItem.transform.SetParent(m_oItemsAnchor.transform);
		oItem.setup(oTournament);
		// Padding slots outside the list are still created but hidden, so each pool position keeps
		// its place.
		oItem.gameObject.SetActive(tournamentIndex != -1);

		return oItem;
	}

	//----------------------------------------------------------------
	int getTournamentIndex(int iIndex)
	{
		bool bCanCreateMoreTournaments = !m_bGameOrUserTournaments && SceneSingleton<TournamentManager>.Instance.canCreateMoreTournaments();
		int iTournamentsCount = m_aoTournaments.Count + (bCanCreateMoreTournaments ? 1 : 0);
		
		if (m_bInfiniteScroll)
		{
			// C# % keeps the sign, so with 4 items an index of -1 gives -1, then 4 + -1 = 3.
			iIndex = iIndex % iTournamentsCount;
			iIndex = iIndex < 0 ? iTournamentsCount + iIndex : iIndex;
			return iIndex;	
		}

		if (iIndex < 0 || iIndex >= iTournamentsCount)
		{
			return -1;
		}
		
		return iIndex;
	}

	//----------------------------------------------------------------
	void OnEnable()
	{
		m_aoTournaments = SceneSingleton<TournamentManager>.Instance.getTournamentList(m_bGameOrUserTournaments);

		m_vTeamplateSize = m_oTemplateItem.GetComponent<RectTransform>().sizeDelta * (Vector2)(m_oTemplateItem.transform.localScale);
		// Example: 1920 / 400 = 4.8, rounded up to 5, plus 2 gives 7 cards. That is enough to
		// cover the width with one spare card on each side.
		int iCount = Mathf.CeilToInt(m_iScreenWidth / m_vTeamplateSize.x) + 2;
		m_aoItems = new CompetitionListUITemplateItem[iCount];	
		m_oItemsAnchor.transform.localPosition = Vector3.zero;
		
		UnityUtils.destroyAllChildrens(m_oItemsAnchor);
		// The templates are only sources for Instantiate, so they are hidden and only clones show.
		m_oTemplateItem.gameObject.SetActive(false);
		m_oNewCompetitionItem.gameObject.SetActive(false);
		for (int i = 0; i < m_oSpecialCompetitionItems.Length; ++i)
			m_oSpecialCompetitionItems[i].gameObject.SetActive(false);

		MenuCanvas oCanvas = this.transform.parent.GetComponent<MenuCanvas>();
		// The centred card's button is handed to the canvas as its first item before the canvas's
		// OnEnable is re-run.
		oCanvas.firstItem = setCursorAt(m_iSelectedIndex);
		oCanvas.OnEnable();
	}

	//----------------------------------------------------------------
	Button setCursorAt(int iScreenIndex)
	{
		UnityUtils.destroyAllChildrens(m_oItemsAnchor);
		// Example: with 7 cards and index 5, cards are built for indices 2 to 8 and the middle
		// one, i = 3, holds index 5.
		int iStartIndex = iScreenIndex - m_aoItems.Length / 2;

		for (int i = 0; i < m_aoItems.Length; ++i)
		{
			int iArrayIndex = iStartIndex + i;
			m_aoItems[i] = createItem(iArrayIndex);
			// Cards sit at index times width inside the anchor. The anchor is then shifted by
			// minus the middle card's x, which brings that card to the anchor's origin.
			m_aoItems[i].transform.localPosition = new Vector2(iArrayIndex * m_vTeamplateSize.x, 0.0f);
			m_aoItems[i].name = i.ToString() + " " + (m_aoItems[i].gameObject.activeSelf ? m_aoItems[i].name : "disabled");
		}

		// Stores the wrapped index, so in infinite mode it stays within range while card positions
		// keep following the raw index.
		m_iSelectedIndex = getTournamentIndex(iScreenIndex);

		GameObject oSelected = m_aoItems[m_aoItems.Length / 2].getButton().gameObject;
		Vector3 vNewPos = m_oItemsAnchor.transform.localPosition;
		vNewPos.x = m_aoItems[m_aoItems.Length / 2].transform.localPosition.x * -1.0f;
		m_oItemsAnchor.transform.localPosition = vNewPos;
		oSelected.transform.localScale = Vector3.one * m_fSelectedScale;
		EventSystem.current.SetSelectedGameObject(oSelected);
		return m_aoItems[m_aoItems.Length / 2].getButton();
	}

	//----------------------------------------------------------------
	private void startScroll(int iNewIndex)
	{
		// Moving right (new = old + 1) gives -1, so the anchor slides left by one card width and
		// the next card comes to the centre.
		int iSign = m_iSelectedIndex - iNewIndex;
		m_bScroll = true;
		m_fScrollTimeStart = Time.time;
		m_vScrollFrom = m_oItemsAnchor.transform.localPosition;
		m_vScrollTo = m_vScrollFrom;
		m_vScrollTo.x += m_vTeamplateSize.x * iSign;

		// In infinite mode this can be -1 or the count. setCursorAt wraps it when the slide ends.
		m_iSelectedIndex = iNewIndex;
	}

	//----------------------------------------------------------------
	void Update() 
	{
    // Input meant for an open confirmation message must not act on the list.
    if (!SceneSingleton<ConfirmationMessage>.Instance.IsFinished())
      return;
      
		MenuNavigation.Button possibleButtons = MenuNavigation.Button.Continue | MenuNavigation.Button.Back;
		// Delete is offered only for user tournaments and never on the new-competition slot.
		if (!m_bGameOrUserTournaments
		&& m_iSelectedIndex < m_aoTournaments.Count)
		{
			possibleButtons |= MenuNavigation.Button.Delete;
		}

		SceneSingleton<MenuNavigation>.Instance.setButtons(possibleButtons);

		if (m_bScroll) {

			// Time is normalised to 0..1 over m_fScrollTime and shaped by m_oScrollCurve.
			float fCurrentTime = (Time.time - m_fScrollTimeStart) / m_fScrollTime;
			fCurrentTime = Mathf.Clamp01(fCurrentTime);
			m_bScroll = fCurrentTime < 1.0f ? true : false;
			Vector3 vCurrentPos = Vector3.Lerp(m_vScrollFrom, m_vScrollTo, m_oScrollCurve.Evaluate(fCurrentTime));
			m_oItemsAnchor.transform.localPosition = vCurrentPos;
			if (!m_bScroll)
				setCursorAt(m_iSelectedIndex);

			// No input is read while a slide is running.
			return;
		}

		int iNewSelectedIndex = m_iSelectedIndex;
		if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionRepeating("UILeft")){
			iNewSelectedIndex--;
    }
    else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionRepeating("UIRight")){
			iNewSelectedIndex++;
    }

		if (!m_bInfiniteScroll)
		{
			bool bCanCreateMoreTournaments = !m_bGameOrUserTournaments && SceneSingleton<TournamentManager>.Instance.canCreateMoreTournaments();
			int iTournamentsCount = m_aoTournaments.Count + (bCanCreateMoreTournaments ? 1 : 0);

			// Without wrapping, the selection stops at the first entry and at the last one, which
			// is the new-competition slot when it exists.
			iNewSelectedIndex = UnityUtils.clamp(iNewSelectedIndex, 0, iTournamentsCount - 1);
		}

		if (iNewSelectedIndex != m_iSelectedIndex) {
			startScroll(iNewSelectedIndex);
			return;
		}

		if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UISubmit")) {

			// An index at or past the end of the list is the new-competition slot.
			if (m_iSelectedIndex >= m_aoTournaments.Count)
			{
				Singleton<EventManager>.Instance.TriggerEvent("NewTournament");
			}
			else 
			{
				Tournament oTournament = m_aoTournaments[m_iSelectedIndex];
				SceneSingleton<TournamentManager>.Instance.setCurrentTournament(oTournament);
				Tournament.State oState = SceneSingleton<TournamentManager>.Instance.getState(oTournament);
				// A tournament that has already started resumes. Otherwise the event for its type
				// shows its initial state.
				if (oState != null && oState.m_bStarted == true)
				{
					Singleton<EventManager>.Instance.TriggerEvent("ContinueTournament");
				}
				else
				{
					switch (oTournament.m_iType)
					{
					case Tournament.Type.League:
						Singleton<EventManager>.Instance.TriggerEvent("ShowLeagueState");
						break;
					case Tournament.Type.Knockout:
						Singleton<EventManager>.Instance.TriggerEvent("ShowKnockoutState");
						break;
					case Tournament.Type.GroupsPlusKnockout:
						Singleton<EventManager>.Instance.TriggerEvent("ShowGroupsPlusKnockoutState");
						break;
					}
				}
			}
			return;
		}

		// Requiring the Delete button to be visible reuses the rule Update applied above.
		if(SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIDelete") 
		&& SceneSingleton<MenuNavigation>.Instance.getIsVisible(MenuNavigation.Button.Delete))
		{
			// pregunta
			SceneSingleton<ConfirmationMessage>.Instance.AddMessage(
				I2.Loc.LocalizationManager.GetTranslation("menus and UIs/eraseUserCompetition"),
				eraseUserCompetitionAnswer);

				return;
		}

		if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIRandom"))
		{
			SceneSingleton<MenuNavigation>.Instance.getIsVisible(MenuNavigation.Button.ChallengeInfo);
		}
	}

	public void eraseUserCompetitionAnswer()
	{
		if (SceneSingleton<ConfirmationMessage>.Instance.GetResult())
		{
			// OnEnable re-fetches the list and rebuilds the strip after the erase.
			SceneSingleton<TournamentManager>.Instance.erase(m_aoTournaments[m_iSelectedIndex]);
			OnEnable();
		}
	}
}
