using UnityEngine;

/// <summary>
/// The player's body: where the ball last hit it (for the bounce), keeping players from
/// overlapping, and whether the player is pushing against a rival (m_bInContact slows him).
/// </summary>
public class PlayerCollisions : PlayerBehavior
{
    [System.NonSerialized] public Vector3 m_vCollisionPoint;
    [System.NonSerialized] public Vector3 m_vCollisionNormal;

    //====================================================================================================================
    public override void update()
    {
        base.update();
        m_oPlayer.m_bInContact = false;
        m_oPlayer.m_iTeamCollisions = 0;
        float fMin = m_oPlayer.stats.CONTACT_RADIUS;
        foreach (PlayerEntity oOther in StateMachineSingleton<GameplayManager>.Instance.m_aoPlayers)
        {
            if (oOther == m_oPlayer)
                continue;
            Vector3 vDiff = (m_oPlayer.transform.position - oOther.transform.position).toYAt(0.0f);
            float fDistance = vDiff.magnitude;
            if (fDistance >= fMin)
                continue;
            if (oOther.m_oMyTeam == m_oPlayer.m_oMyTeam)
                m_oPlayer.m_iTeamCollisions++;
            else
                m_oPlayer.m_bInContact = true;
            // Each of the two moves half the overlap apart.
            Vector3 vPush = (fDistance > 0.001f ? vDiff / fDistance : Vector3.right) * (fMin - fDistance) * 0.5f;
            m_oPlayer.transform.position += vPush;
        }
    }
}
