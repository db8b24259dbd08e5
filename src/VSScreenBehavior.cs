/*
 * Shows the versus screen for the match teams and lets each joined player remap controls before
 * starting. Activate places every team member's avatar and creates a ControlRemapper for each
 * joined one, using screen slot team * 2 + slot. Update drives the remappers. Only while none is
 * remapping can Submit or Start from the menu player continue, which also saves the game.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class VSScreenBehavior : Behavior
{
	public State m_nextState;
	public Button m_button;
	public GameObject[] m_remapScreens;
	public TextMeshProUGUI[] m_remapTexts;
	public GameObject[] m_customControllers;
	public GameObject[] m_doublesStuff;

	/// <summary>
	/// Indexed by player index, not by screen slot; entries stay null for players who never had a
	/// remapper created.
	/// </summary>
	ControlRemapper[] m_remappers = new ControlRemapper[RewiredManager.MAX_PLAYERS];

	public override void activate()
	{
		for (int i = 0; i < m_doublesStuff.Length; ++i)
		{
			m_doublesStuff[i].SetActive(SceneSingleton<GameCommon>.Instance.IsDoubles());
		}

		for (int p = 0; p < 2; ++p)
		{
			// There is one slot per team in singles and two in doubles.
			for (int i = 0; i < ( SceneSingleton<GameCommon>.Instance.IsSingles() ? 1 : 2 ); ++i)
			{
				SceneSingleton<MenuVisuals>.Instance.MoveAvatarToVersus(SceneSingleton<GameCommon>.Instance.GetPlayerInTeamQM(p, i), p, i);
				// Example: team 1, slot 0 uses screen 2, so singles uses only screens 0 and 2.
				int remapIndex = p * 2 + i;

				int playerIndex = SceneSingleton<GameCommon>.Instance.GetPlayerInTeamQM(p, i);
				if (SceneSingleton<RewiredManager>.Instance.IsPlayerJoined(playerIndex))
				{
					m_remappers[playerIndex] = new ControlRemapper();
					m_remappers[playerIndex].Setup(playerIndex, eGameMode.QuickMatch, m_remapScreens[remapIndex], m_remapTexts[remapIndex], m_customControllers[remapIndex]);
				}
			}
        }
    }

    public override void update()
    {
        bool isRemapping = false;

        for (int t = 0; t < 2; ++t)
        {
            for (int i = 0; i < (SceneSingleton<GameCommon>.Instance.IsSingles() ? 1 : 2); ++i)
            {
                int playerIndex = SceneSingleton<GameCommon>.Instance.GetPlayerInTeamQM(t, i);
                if (m_remappers[playerIndex] != null)
                {
                    if (m_remappers[playerIndex].IsRemapping())
                    {
                        isRemapping = true;
                    }

                    // UIRandom toggles remapping: an existing remap is reset, and otherwise a
                    // remap session starts. The remapper's Update is first called on the following
                    // frame.
                    if (!m_remappers[playerIndex].IsRemapping() && SceneSingleton<RewiredManager>.Instance.GetActionDown(playerIndex, "UIRandom"))
                    {
                        if (m_remappers[playerIndex].IsControlRemapped())
                        {
                            m_remappers[playerIndex].ResetRemap();
                        }
                        else if (m_remappers[playerIndex].Start())
                        {
                            isRemapping = true;
                        }
                    }
                    else if (m_remappers[playerIndex].IsRemapping())
                    {
                        m_remappers[playerIndex].Update();
                    }
                }
            }
        }

        if (!isRemapping)
        {
            if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UISubmit") || SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIStart"))
            {
                Next();
                return;
            }
        }

        // The button stays disabled while any remapper is active, matching the blocked Submit
        // above.
        m_button.interactable = !isRemapping;
    }

	public void Next()
	{
		m_button.interactable = false;
		HOCUtils.changeLonelyState(m_nextState, null, false, false);
		SceneSingleton<DataManager>.Instance.SaveGame();
	}
}
