/*
 * A state machine behaviour that sets or resets one animator trigger each time its state is
 * entered, with m_bEnable choosing which.
 */
using UnityEngine;

/// Enables/disables an animation trigger after a character enters some state/trigger some animation
public class EnableAnimationTrigger : StateMachineBehaviour
{
    public bool m_bEnable = true;
    public string m_sTrigger;
    int m_iTriggerID;

    void Awake()
    {
        Debug.Log("EnableAnimationTrigger - "+ m_sTrigger);
        // Hashes the name once so each state entry skips the string lookup.
        m_iTriggerID = Animator.StringToHash(m_sTrigger);
    }

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {        
        if (m_bEnable)
        {
            animator.SetTrigger(m_iTriggerID);
        }
        else
        {
            animator.ResetTrigger(m_iTriggerID);
        }
    }    
}
