/*
 * Maps the match difficulty onto one entry of an inspector-set list of reaction ranges. It copies
 * that entry's three reaction vectors into every player's CPU stats and remembers which entry was
 * used.
 */
using UnityEngine;

/// <summary>
/// Gives every player the CPU reactions of the tier that matches the match difficulty (first tier: easiest).
/// </summary>
public class AIDifficultyManager : SceneSingleton<AIDifficultyManager>
{
    [System.Serializable]
    public class Tier
    {
        public Vector2 m_vReceiveReaction;
        public Vector2 m_vCoverReaction;
        public Vector2 m_vTackleReaction;
    }

    public Tier[] m_aoTiers;

    /// <summary>
    /// Stays -1 until applyTiers has run with a non-empty tier list.
    /// </summary>
    [System.NonSerialized] public int m_iAppliedTier = -1;

    //====================================================================================================================
    public void applyTiers()
    {
        if (m_aoTiers == null || m_aoTiers.Length == 0)
            return;

        GameplayManager oManager = StateMachineSingleton<GameplayManager>.Instance;
        // The difficulty is scaled over the tier indices, rounded, then clamped. With 4 tiers, 0.4
        // gives round(1.2)=1, and any value outside 0..1 lands on the first or last tier.
        m_iAppliedTier = Mathf.Clamp(Mathf.RoundToInt(oManager.m_oMatchState.m_fDifficulty * (m_aoTiers.Length - 1)), 0, m_aoTiers.Length - 1);
        Tier oTier = m_aoTiers[m_iAppliedTier];
        foreach (PlayerEntity oPlayer in oManager.m_aoPlayers)
        {
            oPlayer.AIstats.m_vReceiveReaction = oTier.m_vReceiveReaction;
            oPlayer.AIstats.m_vCoverReaction = oTier.m_vCoverReaction;
            oPlayer.AIstats.m_vTackleReaction = oTier.m_vTackleReaction;
        }
    }
}
