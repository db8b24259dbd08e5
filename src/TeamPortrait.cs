/*
 * Holds one team's player portraits, passing player data and loss state to each one and toggling
 * the whole group's visibility.
 */
using UnityEngine;

public class TeamPortrait : MonoBehaviour {

    public PlayerPortrait[] m_players;

    /// <summary>
    /// The index must be valid for m_players; otherwise the array access throws.
    /// </summary>
    public void SetPlayer(int index, string avatarName, int number, bool isHuman, Material material)
    {
        m_players[index].SetPlayerData(avatarName, number, isHuman, material);
    }

    public void SetVisible(bool value)
    {
        gameObject.SetActive(value);
    }

    public void Lost ()
    {
        for (int i = 0; i < m_players.Length; ++i)
        {
            m_players[i].Lost();
        }
    }

    public PlayerPortrait GetPlayer(int index)
    {
        return m_players[index];
    }

    public void SetTeam(TeamPortrait team)
    {
        SetVisible(true);
        // The source team needs at least as many portraits as this one, or GetPlayer throws
        // partway through the copy.
        for (int i = 0; i < m_players.Length; ++i)
        {
            m_players[i].SetPlayerData(team.GetPlayer(i));
        }
    }
}
