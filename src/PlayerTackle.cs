using UnityEngine;

/// <summary>
/// A standing or sliding tackle: the player lunges at the ball. Reaching it takes it (standing) or
/// pokes it away (sliding), and the carrier falls; reaching the carrier from behind is a foul.
/// m_oTransition leaves the state when the tackle is over, to the state PlayerEntity.tackle set.
/// </summary>
public class PlayerTackle : PlayerBehavior
{
    public StateTransition m_oTransition;
    public bool m_bSlide;
    public float m_fSpeed = 7.0f;
    public float m_fReach = 1.0f;
    public float m_fPokeSpeed = 8.0f;
    public string m_sTrigger = "tackle";
    // A rival whose facing points away from the tackler by more than this is tackled from behind.
    public float m_fBehindAngle = 120.0f;

    Vector2 m_vDirection;
    bool m_bDone;

    //====================================================================================================================
    public override void activate()
    {
        base.activate();
        m_bDone = false;
        m_vDirection = (getBallPos() - getPos()).normalized;
        if (m_vDirection.isZero())
            m_vDirection = m_oPlayer.GetForward().toVector2xz().normalized;
        m_oPlayer.SetFacingMovement(false);
        m_oPlayer.SetWantedForward(m_vDirection.toVector3xz(), true);
        m_oPlayer.m_oAnimator.SetTrigger(m_sTrigger);
        m_oPlayer.m_vVelocity = m_vDirection * m_fSpeed;
    }
    //====================================================================================================================
    public override void update()
    {
        base.update();
        // The lunge loses speed as it goes.
        m_oPlayer.updateVelocityStepDecelerating(0.0f, m_bSlide ? 1.5f : 4.0f);
        m_oPlayer.updatePositionStep(true);
        if (m_bDone || !GameplayManager.BallInPlay)
            return;

        BallEntity oBall = GameUtils.ball;
        PlayerEntity oVictim = oBall.m_oPlayerOwner;
        bool bRival = oVictim != null && oVictim.m_oMyTeam != m_oPlayer.m_oMyTeam;
        bool bFromBehind = bRival && isFromBehind(oVictim);
        // From behind, the carrier's legs are reached before the ball ahead of him.
        bool bReached = getDistanceToBall() <= m_fReach || bFromBehind && getPos().distance(oVictim.m_vPosXZ) <= m_fReach;
        if (oVictim == m_oPlayer || oBall.m_bInHands || !bReached || oBall.transform.position.y > 1.0f)
            return;

        m_bDone = true;
        if (bFromBehind && StateMachineSingleton<GameplayManager>.Instance.foul(m_oPlayer, oVictim))
            return;

        oBall.tackleHit(m_oPlayer);
        if (bRival)
        {
            oVictim.changeState(oVictim.m_oTackleFall.m_oState);
            oVictim.m_oTackleFall.m_oTransition.m_oTargetState = oVictim.m_oPlayerMove.m_oState;
        }
        if (m_bSlide)
        {
            oBall.m_oPlayerOwner = null;
            GameUtils.shot(oBall, m_oPlayer, m_vDirection.toVector3xz() * m_fPokeSpeed, Vector3.zero);
        }
        else
        {
            oBall.m_bExternalUpdate = false;
            m_oPlayer.toMoveBall(m_oState);
        }
    }
    //====================================================================================================================
    bool isFromBehind(PlayerEntity _oVictim)
    {
        Vector2 vFromVictim = getPos() - _oVictim.transform.position.toVector2xz();
        return Vector2.Angle(_oVictim.GetForward().toVector2xz(), vFromVictim) > m_fBehindAngle;
    }
}
