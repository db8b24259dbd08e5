using UnityEngine;

/// <summary>
/// The slider value is the human player count minus one, so 0 means 1 player.
/// </summary>
public class TournamentPlayersSlider : SliderPlus
{
    public TournamentRoundsSlider teams;

    public override void OnEnable()
    {
        m_justEnabled = true;
        slider.value = SceneSingleton<DataManager>.Instance.m_saveData.m_tnmtPlayers;
        // Runs the change handler with the saved value. The m_justEnabled flag suppresses the
        // sound and the rounds adjustment; a changed value above has already run the handler,
        // which clears the flag, so it is set again.
        m_justEnabled = true;
        slider.onValueChanged.Invoke(slider.value); // Invoke the callback
        m_justEnabled = false;
    }

    public override void OnSliderValueChanged()
    {
        int nPlayers = (int)slider.value + 1;
        int nRounds = (int)teams.slider.value + 2;

        // The draw holds 2^(rounds slider + 2) slots, doubled in doubles. For example, a slider
        // value of 1 gives 8 slots, or 16 in doubles.
        int maxTeams = (int)Mathf.Pow(2f, nRounds) * (SceneSingleton<GameCommon>.Instance.IsDoubles() ? 2 : 1);

        if (!m_justEnabled && nPlayers > maxTeams)
        {
            // When there are too many humans for the draw, the rounds slider goes up one step, and
            // its own handler runs the check again.
            teams.slider.value = teams.slider.value + 1f;
        }

        text.text = nPlayers.ToString();

        if (m_justEnabled)
        {
            m_justEnabled = false;
        }
        else
        {
            AudioHelper.PlayUIMove();
        }

        SceneSingleton<DataManager>.Instance.m_saveData.m_tnmtPlayers = (int)slider.value;
        SceneSingleton<GameCommon>.Instance.SetTournamentPlayerCount(nPlayers);
    }
}
