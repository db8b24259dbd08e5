using UnityEngine;

/// <summary>
/// On the ground after being tackled (or after a slide): the player slides to a stop and gets up
/// when m_oTransition fires.
/// </summary>
public class PlayerTackleFall : PlayerBehavior
{
    public StateTransition m_oTransition;
    public string m_sTrigger = "fall";

    //====================================================================================================================
    public override void activate()
    {
        base.activate();
        m_oPlayer.cancelCharge();
        m_oPlayer.m_oAnimator.SetTrigger(m_sTrigger);
    }
    //====================================================================================================================
    public override void update()
    {
        base.update();
        brake();
    }
}
