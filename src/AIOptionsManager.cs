/*
 * Holds one player's CPU option groups, points them at itself and its player on Awake, and builds
 * the candidate team-mates they consider. prepareNearbyPlayers clears the list and adds those
 * nearest the player. prepareGoalPlayers then appends those nearest the rival goal without
 * clearing, so it must come after.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The CPU decisions of one player: the option groups for each situation and the team-mates they
/// consider (the nearest ones and those nearest the rival goal).
/// </summary>
public class AIOptionsManager : MonoBehaviour
{
    /// <summary>
    /// Kick-off and goal-kick groups start with m_bShot off; the other groups keep the
    /// AIOptionGroup default.
    /// </summary>
    public AIOptionGroup m_oKickOffGroup = new AIOptionGroup() { m_bShot = false };
    public AIOptionGroup m_oGoalKickGroup = new AIOptionGroup() { m_bShot = false };
    public AIOptionGroup m_oFreekickGroup = new AIOptionGroup();
    public AIOptionGroup m_oOpenPlayGroup = new AIOptionGroup();
    public AIOptionThrowIn m_oThrowIn = new AIOptionThrowIn();
    /// <summary>
    /// Limit for each addNearest pass, not for the whole list.
    /// </summary>
    public int m_iCandidates = 4;

    [NonSerialized] public PlayerEntity m_oPlayer;
    [NonSerialized] public List<PlayerEntity> m_aoCandidates = new List<PlayerEntity>();

    //====================================================================================================================
    void Awake()
    {
        // Searches upward, so this component may sit on a child of the player.
        m_oPlayer = GetComponentInParent<PlayerEntity>();
        foreach (AIOptionGroup oGroup in new AIOptionGroup[] { m_oKickOffGroup, m_oGoalKickGroup, m_oFreekickGroup, m_oOpenPlayGroup })
            oGroup.m_oManager = this;
        m_oThrowIn.m_oPlayer = m_oPlayer;
    }
    //====================================================================================================================
    public Vector2 getRivalGoal()
    {
        float fX = SceneSingleton<FieldManager>.Instance.m_vFieldHalfSize.x;
        // A team with m_bLeftOrRightSide true attacks the goal at +x half-length, otherwise the
        // one at -x; z is taken as 0.
        return new Vector2(m_oPlayer.m_oMyTeam.m_bLeftOrRightSide ? fX : -fX, 0.0f);
    }
    //====================================================================================================================
    public void prepareNearbyPlayers()
    {
        m_aoCandidates.Clear();
        addNearest(m_oPlayer.m_vPosXZ);
    }
    //====================================================================================================================
    public void prepareGoalPlayers()
    {
        addNearest(getRivalGoal());
    }
    //====================================================================================================================
    void addNearest(Vector2 _vPoint)
    {
        PlayerEntity[] aoSorted = m_oPlayer.m_oMyTeam.getPlayersSortedBy(TeamEntity.Sort.ByDistance, _vPoint);
        int iAdded = 0;
        for (int i = 0; i < aoSorted.Length && iAdded < m_iCandidates; i++)
        {
            // The player himself and goalkeepers are never candidates and do not count toward the
            // limit.
            if (aoSorted[i] == m_oPlayer || aoSorted[i].m_bGoalkeeper)
                continue;
            // A team-mate already added by the other pass is not added again but still counts
            // here, so the two passes hold at most 2 × m_iCandidates players.
            if (!m_aoCandidates.Contains(aoSorted[i]))
                m_aoCandidates.Add(aoSorted[i]);
            iAdded++;
        }
    }
}
