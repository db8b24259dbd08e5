/*
 * Maps a slider to the tournament round count, which is the slider value plus two. It saves the
 * value, passes it to GameCommon and lowers the linked players slider when the bracket can no
 * longer hold that many players. OnEnable restores the saved value, capping it at 3 rounds in
 * doubles and 4 in singles.
 */
using UnityEngine;

public class TournamentRoundsSlider : SliderPlus
{
    public TournamentPlayersSlider players;

    public override void OnEnable()
    {
        slider.maxValue = SceneSingleton<GameCommon>.Instance.IsDoubles() ? 1 : 2;
        // m_justEnabled skips the clamp of the players slider and the move sound while the saved
        // value is restored.
        m_justEnabled = true;
        slider.value = SceneSingleton<DataManager>.Instance.m_saveData.m_tnmtRounds;
        // A changed value above has already run the handler, which clears the flag.
        m_justEnabled = true;
        slider.onValueChanged.Invoke(slider.value); // Invoke the callback
        m_justEnabled = false;
    }

    public override void OnSliderValueChanged()
    {
        int nPlayers = (int)players.slider.value + 1;
        int nRounds = (int)slider.value + 2;

        // Bracket capacity is 2^rounds, doubled in doubles; for example, 3 rounds give 8 in
        // singles and 16 in doubles.
        int maxTeams = (int)Mathf.Pow(2f, nRounds) * (SceneSingleton<GameCommon>.Instance.IsDoubles() ? 2 : 1);

        if (!m_justEnabled && maxTeams < nPlayers)
        {
            // The players slider stores players - 1, so with 10 players and 3 singles rounds it is
            // set to 7, which means 8 players.
            players.slider.value = maxTeams - 1;
        }

        text.text = nRounds.ToString();

        if (m_justEnabled)
        {
            m_justEnabled = false;
        }
        else
        {
            AudioHelper.PlayUIMove();
        }

        SceneSingleton<DataManager>.Instance.m_saveData.m_tnmtRounds = (int)slider.value;
        SceneSingleton<GameCommon>.Instance.SetTournamentRounds(nRounds);
    }
}
