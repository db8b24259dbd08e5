/*
 * Runs the screen where the player switches super blast elements on or off in GameCommon's
 * m_blastElements list. Each button carries a BlastCategory. Selecting a button shows its
 * description, and pressing it toggles its element and the matching indicator image. Continue is
 * usable only while at least one element is chosen. Next is requested through a flag and carried
 * out in update, leading to the tournament or the normal next state.
 */
using System;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BlastMenuBehavior : Behavior
{
	public override void activate()
	{
		base.activate();
		SceneSingleton<GameCommon>.Instance.SetSuperBlast();
		// The image and description arrays below are indexed by the element's integer value, so
		// their order must follow the enum from LivingNet up to Count.
		for (eSuperBlastElement element = eSuperBlastElement.LivingNet; element < eSuperBlastElement.Count; element++)
		{
			this.UpdateSuperBlastElement(element);
		}
		this.m_continueButton.interactable = (SceneSingleton<GameCommon>.Instance.m_blastElements.Count > 0);
		// Clears any Next request left from an earlier visit, so entering the screen does not move
		// straight on.
		this.m_nextPressed = false;
	}

	public override void update()
	{
		base.update();
		// Cancel is checked first, so if it arrives in the same frame as a pending Next, Back
		// wins.
		if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UICancel"))
		{
			this.Back();
		}
		else if (this.m_nextPressed)
		{
			this.Next();
		}
	}

	private void UpdateSuperBlastElement(eSuperBlastElement element)
	{
		Image image = new Image[]
		{
			this.m_LivingNetOn,
			this.m_crazyCourtOn,
			this.m_FunkyDucksOn,
			this.m_PadelWallsOn,
			this.m_BiggerCourtOn,
			this.m_SuperTieBreakBlastOn,
			this.m_ExhaustionOn,
			this.m_FastBallOn,
			this.m_MultiballOn
		}[(int)element];
		// An element whose image is unassigned is skipped.
		if (image != null)
		{
			image.enabled = SceneSingleton<GameCommon>.Instance.m_blastElements.Contains(element);
		}
	}

	public void ButtonSelected(BlastCategory blastCategory)
	{
		string sTerm = new string[]
		{
			"menusSTB/SBLivingNetDetails",
			"menusSTB/SBCrazyCourtDetails",
			"menusSTB/SBFunkyDucksDetails",
			"menusSTB/SBPadelWallsDetails",
			"menusSTB/SBBiggerCourtDetails",
			"menusSTB/SBTiebreakDetails",
			"menusSTB/SBExhaustionDetails",
			"menusSTB/SBBallSpeedDetails",
			"menusSTB/SBMultiballDetails"
		}[(int)blastCategory.m_SuperBlastElement];
		if (sTerm != null)
		{
			this.m_details.text = global::UnityUtils.getTranslation(sTerm);
		}
	}

	public void ButtonPressed(BlastCategory blastCategory)
	{
		// Pressing a button toggles its element: it is removed if present and added otherwise.
		if (SceneSingleton<GameCommon>.Instance.m_blastElements.Contains(blastCategory.m_SuperBlastElement))
		{
			SceneSingleton<GameCommon>.Instance.m_blastElements.Remove(blastCategory.m_SuperBlastElement);
		}
		else
		{
			SceneSingleton<GameCommon>.Instance.m_blastElements.Add(blastCategory.m_SuperBlastElement);
		}
		this.UpdateSuperBlastElement(blastCategory.m_SuperBlastElement);
		this.m_continueButton.interactable = (SceneSingleton<GameCommon>.Instance.m_blastElements.Count > 0);
		this.m_continueText.text = global::UnityUtils.getTranslation("menus and UIs/SBcontinueButton");
	}

	public void NextPressed()
	{
		// Only records the request; the state change happens in the next update.
		this.m_nextPressed = true;
	}

	public void Next()
	{
		AudioHelper.PlayUISelect();
		if (SceneSingleton<GameCommon>.Instance.IsTournament())
		{
			base.m_oState.ChangeState(this.m_nextStateTournament, null, false, false);
		}
		else
		{
			base.m_oState.ChangeState(this.m_nextState, null, false, false);
		}
	}

	private void Back()
	{
		base.m_oState.BackToPreviousState();
	}

	public State m_nextState;

	public State m_nextStateTournament;

	public Image m_LivingNetOn;

	public Image m_crazyCourtOn;

	public Image m_FunkyDucksOn;

	public Image m_PadelWallsOn;

	public Image m_BiggerCourtOn;

	public Image m_SuperTieBreakBlastOn;

	public Image m_ExhaustionOn;

	public Image m_FastBallOn;

	public Image m_MultiballOn;

	public TextMeshProUGUI m_details;

	public Button m_continueButton;

	public TextMeshProUGUI m_continueText;

	private bool m_nextPressed;
}
