/*
 * Scene singleton that holds the menu's avatar models, their name tags and the anchor transforms
 * for each menu screen. It moves avatars between screens by reparenting each avatar and name tag
 * to an anchor with local transforms kept, so they take the anchor's place. It also applies random
 * or given avatar data and names, passes each result to GameCommon, and labels players as CPU or
 * P1, P2 and so on. The tournament set has its own root, players and names, with one animator
 * cached per player at start.
 */
using UnityEngine;

public class MenuVisuals : SceneSingleton<MenuVisuals>
{
    [Header("Quick Match")]
    public GameObject m_avatarsRoot;
    /// <summary>
    /// m_avatars and m_names are parallel: index i is player i's model and name tag.
    /// </summary>
    public SuperAvatar[] m_avatars;
    public PlayerName[] m_names;    

    [Header("Character Selection Screen")]
    public Transform[] characterSelectionPos;
    public Transform[] characterSelectionPosNames;

    [Header("Team Selection Screen")]
    public Transform[] leftPos;
    public Transform[] centerPos;
    public Transform[] rightPos;
    public Transform[] leftPosNames;
    public Transform[] centerPosNames;
    public Transform[] rightPosNames;

    [Header("VS Screen")]
    public Transform[] m_VSPosAvatars;
    public Transform[] m_VSPosNames;

    [Header("Tournament")]
    public GameObject m_tournamentPlayersRoot;
    public SuperAvatar[] m_tournamentPlayers;
    public PlayerName[] m_tournamentPlayerNames;
    /// <summary>
    /// Filled in Start rather than set in the editor.
    /// </summary>
    [HideInInspector]  
    public Animator[] m_tournamentAnimators;

    public void Start()
    {
        // Searches inactive children as well, so animators are found on hidden players.
        m_tournamentAnimators = new Animator[m_tournamentPlayers.Length];
        for (int i = 0; i < m_tournamentPlayers.Length; i++)
        {
            m_tournamentAnimators[i] = m_tournamentPlayers[i].GetComponentInChildren<Animator>(true);
        }
    }


    public void SetAvatarsVisible(bool value)
    {
        m_avatarsRoot.SetActive(value);
    }

    public void MoveAvatarsToCharacterSelection()
    {
        for (int i = 0; i < m_avatars.Length; i++)
        {            
            // Passing false keeps the local transform, so each object snaps to its anchor instead
            // of keeping its world position.
            m_avatars[i].transform.SetParent(characterSelectionPos[i], false);
            m_names[i].transform.SetParent(characterSelectionPosNames[i], false);
        }
    }

    public void MoveAvatarToTeamCenter(int playerIndex)
    {
        m_avatars[playerIndex].transform.SetParent(centerPos[playerIndex], false);
        m_names[playerIndex].transform.SetParent(centerPosNames[playerIndex], false);
    }

    public void MoveAvatarToTeam(int playerIndex, int teamIndex, int slotIndex)
    {
        // Team 0 goes to the left anchors; any other team index goes to the right anchors.
        m_avatars[playerIndex].transform.SetParent((teamIndex == 0) ? leftPos[slotIndex] : rightPos[slotIndex], false);
        m_names[playerIndex].transform.SetParent((teamIndex == 0) ? leftPosNames[slotIndex] : rightPosNames[slotIndex], false);
    }

    public void MoveAvatarToVersus(int playerIndex, int teamIndex, int slotIndex)
    {
        // Two slots per team: team 1 slot 0 uses anchor 2, and team 0 slot 1 uses anchor 1.
        int index = teamIndex * 2 + slotIndex;
        m_avatars[playerIndex].transform.SetParent(m_VSPosAvatars[index], false);
        m_names[playerIndex].transform.SetParent(m_VSPosNames[index], false);
    }

    public void RandomizeAvatar(int playerIndex, bool animated = true)
    {
        SceneSingleton<AvatarRandomizer>.Instance.RandomizeAvatar(m_avatars[playerIndex], animated);

        // The name is generated after randomizing so it matches the new avatar's sex; name and
        // data are then stored in GameCommon.
        string avatarName = SceneSingleton<NameGenerator>.Instance.GetName(m_avatars[playerIndex].IsMale());
        m_names[playerIndex].SetName(avatarName);
        SceneSingleton<GameCommon>.Instance.SetAvatarQM(playerIndex, avatarName, m_avatars[playerIndex].GetAvatarData());
    }

    public void SetAvatar(int playerIndex, string avatarName, AvatarData avatarData, bool anim = true)
    {
        m_names[playerIndex].SetName(avatarName);
        // The flag comes from the avatar data's flag index.
        m_names[playerIndex].SetFlag(avatarData.GetFlagIndex());

        m_avatars[playerIndex].SetAvatarData(avatarData, anim);
        SceneSingleton<GameCommon>.Instance.SetAvatarQM(playerIndex, avatarName, avatarData);
    }

    public void SetAI(int playerIndex)
    {
        m_names[playerIndex].SetNumber("CPU");
    }

    public void SetHuman(int playerIndex)
    {
        // Labels are 1-based: player index 0 shows "P1".
        m_names[playerIndex].SetNumber("P" + (playerIndex + 1));
    }

    public void SetTournamentPlayersVisible(bool value)
    {
        m_tournamentPlayersRoot.SetActive(value);
    }

    public void PlayAnimationOnAvatar(int index, string anim)
    {
        // Includes inactive children in the search.
        m_avatars[index].GetComponentInChildren<Animator>(true).Play(anim);
    }
}
