using UnityEngine;

/// Event to set a trigger parameter in a character's animator
public class PlayerAnimatorSetTrigger : PlayerEvent
{
    [SerializeField]string m_sTrigger;	

    public override void initialize()
    {
        base.initialize();
    }

    //allows to configure the trigger from script or GUI
    public void SetTrigger(string _trigger)
    {
        m_sTrigger = _trigger;
    }

    public override void play()
    {
        base.play();
        m_oPlayer.m_oAnimator.SetTrigger(m_sTrigger);		
    }
}
