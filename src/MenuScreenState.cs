/*
 * Menu screen state that shows its screen object on activation, hides it after its exit animation
 * and keeps a back link to the screen it came from. Moving forward or back plays left, centre and
 * right slide animations. A lockout time blocks further changes until a quarter of the current
 * animation has played. A static checkpoint list, shared by every instance, holds the names of the
 * chain of screens leading to a Save screen. A Restore screen replays that path on activation by
 * changing state through sibling screens without animation.
 */
using UnityEngine;
using System.Collections.Generic;

// This state defines a menu's screens.
public class MenuScreenState : State
{
    /// <summary>
    /// Save screens record the path to themselves in activate; Restore screens replay the recorded
    /// path in activate.
    /// </summary>
    public enum CheckpointAction
    {
        None,
        Save,
        Restore,
    }

    /// <summary>
    /// Values form the animator state names built in animate: Centre to Left plays
    /// "menuCentreToLeft".
    /// </summary>
    enum ScreenPosition
    {
        None,
        Left,
        Centre,
        Right,
    }

    public GameObject           m_screen;
    public bool                 m_bDisableOnExit            = true;
    public CheckpointAction     m_iCheckpointAction         = CheckpointAction.None;

    State                       m_previousState             = null;
    /// <summary>
    /// Coroutine that hides m_screen after the exit animation; activate and animate stop it so a
    /// screen shown again is not switched off late.
    /// </summary>
    Coroutine                   m_oTransitionDisabler       = null;

    /// <summary>
    /// Time.time before which ChangeState and BackToPreviousState are ignored.
    /// </summary>
    float                       m_fAnimationTimeEnd;

    /// <summary>
    /// Screen object names from the root to the Save screen, in order, shared across all instances.
    /// </summary>
    static List<string>         m_aoCheckpointMemory        = new List<string>();
    /// <summary>
    /// True while restoreStates walks the path; ChangeState then skips animations and lockout, and
    /// saveStates does nothing.
    /// </summary>
    static bool                 m_bRestoringStates = false;

   
    // Private methods.

    bool restoreStates()
    {
        // Returning false lets activate show this screen normally: either no checkpoint is stored,
        // or this screen was entered straight from a Save screen.
        if (m_aoCheckpointMemory.Count == 0)
            return false;

        List<string> checkpointPath = m_aoCheckpointMemory;
        // The stored path is detached so the walk can consume it with RemoveAt while any later
        // save writes to a fresh list.
        m_aoCheckpointMemory = new List<string>();

        MenuScreenState currentState = this;

        // Arriving straight from a Save screen drops the checkpoint, which the list swap above has
        // already cleared, and the back link.
        if (m_previousState && m_previousState.GetType() == typeof(MenuScreenState) && ((MenuScreenState)m_previousState).m_iCheckpointAction == CheckpointAction.Save)
        {
            m_previousState = null;
            return false;
        }

        m_bRestoringStates = true;
        MenuScreenState savedState = null;
        do
        {
            // Each path entry names a sibling of the current screen; a differing name triggers a
            // forced, immediate change. Example: path [Main, Play, Lobby] walked from Main only
            // removes "Main", then changes to Play, then to Lobby.
            if (currentState.gameObject.name != checkpointPath[0])
            {
                // Looks the next screen up by name among the children of the current screen's
                // parent.
                MenuScreenState nextState = UnityUtils.findChild(currentState.transform.parent.gameObject, checkpointPath[0]).GetComponent<MenuScreenState>();

                currentState.ChangeState(nextState, null, true, true);

                currentState = nextState;
            }

            // The last Save screen on the path is kept so its checkpoint can be rewritten after
            // the walk.
            if (currentState.m_iCheckpointAction == CheckpointAction.Save)
                savedState = currentState;

            checkpointPath.RemoveAt(0);
        }
        while (checkpointPath.Count > 0);

        m_bRestoringStates = false;

        //Force a save on our restored savepoint (prevent needing
        //to go back twice).
        if(savedState)
            savedState.saveStates();
        
        return true;
    }

    /// <summary>
    /// Walks m_previousState back from this screen and stores the names root first. Stops when the
    /// chain ends or loops back to this screen or to a screen already stored.
    /// </summary>
    public void saveStates()
    {
        // Skipped during a restore; restoreStates calls this itself once the walk ends.
        if (m_bRestoringStates)
            return;

        m_aoCheckpointMemory.Clear();

        MenuScreenState starterState = this;
        MenuScreenState currentState = this;
        // Example: with back links Lobby to Play to Main, the list fills as [Lobby, Play, Main]
        // and is reversed to [Main, Play, Lobby].
        while (currentState != null && !m_aoCheckpointMemory.Contains(currentState.gameObject.name))
        {
            m_aoCheckpointMemory.Add(currentState.gameObject.name);

            currentState = currentState.m_previousState == starterState ? null : (MenuScreenState)currentState.m_previousState;
        }
        m_aoCheckpointMemory.Reverse();
    }

    /*Clear the save point data*/
    public static void clearCheckpoint()
    {
        m_aoCheckpointMemory.Clear();
    }

    // Inherited methods.

    public override void activate()
    {
        base.activate();

        // Stops a pending hide from the last deactivate so the screen being shown is not switched
        // off by it.
        if (m_oTransitionDisabler != null)
        {
            StopCoroutine(m_oTransitionDisabler);
        }

        // After a successful restore the walk has already moved on to other screens, so this
        // screen is neither shown nor saved.
        if (m_iCheckpointAction == CheckpointAction.Restore && restoreStates())
        {
            return;
        }

        if (m_screen != null)
        {
            // A screen that is still active is toggled off first so its object is re-enabled
            // fresh.
            if (m_screen.activeSelf && m_bDisableOnExit)
            {
                m_screen.SetActive(false);
            }

            m_screen.SetActive(true);
        }

        /*** CHECKPOINT SYSTEM ***/
        if (m_iCheckpointAction == CheckpointAction.Save)
            saveStates();        
    }

    public override void deactivate()
    {
        base.deactivate();

        if (m_screen != null && m_bDisableOnExit)
        {
            // Waits the current animator state's length so the slide-out can play before hiding.
            m_oTransitionDisabler = StartCoroutine(disableScreenAfterTime(getAnimationTime()));
        }
    }

    System.Collections.IEnumerator disableScreenAfterTime(float fTime)
    {
        // With zero length nothing yields, so the screen is hidden within the StartCoroutine call
        // itself.
        if (fTime > 0.0f)
        {
            yield return new WaitForSeconds(fTime);
        }

        m_screen.SetActive(false);
    }

    public void SetPreviousState(MenuScreenState previousState)
    {
        m_previousState = previousState;
    }

    public override void BackToPreviousState()
    {
        // Ignored while the last transition is still inside its lockout window.
        if (Time.time < m_fAnimationTimeEnd)
            return;

        animate(ScreenPosition.Centre, ScreenPosition.Right);

        // Leaving a Save screen backwards discards the checkpoint.
        if (m_iCheckpointAction == CheckpointAction.Save)
            clearCheckpoint();


        AudioHelper.PlayUIBack();

        // This screen slides out to the right while the previous one slides in from the left; the
        // back link is cleared afterwards and set again on the next forward change.
        HOCUtils.changeLonelyState(m_previousState, this);

        if (m_previousState is MenuScreenState)
            ((MenuScreenState)m_previousState).animate(ScreenPosition.Left, ScreenPosition.Centre);

        m_previousState = null;
    }

    /// <summary>
    /// Change this state into another state
    /// </summary>
    /// <param name="state">The state to swap to</param>
    /// <param name="_oChanger">The Behavior changing the state (will not work)</param>
    /// <param name="force">Force setting the new state</param>
    /// <param name="updateInmediately">Apply the inmediate state-update</param>
    /// <returns></returns>
    public override bool ChangeState(State state, State _oChanger = null, bool force = false, bool updateInmediately = false)
    {
        // During a restore the target gets its back link and this screen is hidden at once, with
        // no animation or lockout check.
        if (m_bRestoringStates)
        {
            if (state is MenuScreenState)
            {
                ((MenuScreenState)state).SetPreviousState(this);
                m_screen.SetActive(false);
            }

            base.ChangeState(state, null, force, updateInmediately);
        }
        else
        {
            // Returns false without changing state while the lockout is active.
            if (Time.time < m_fAnimationTimeEnd)
                return false;

            if (state is MenuScreenState)
            {
                // This screen slides left and the target receives its back link before the base
                // change; the target's slide-in starts after it.
                this.animate(ScreenPosition.Centre, ScreenPosition.Left);
                ((MenuScreenState)state).SetPreviousState(this);
            }

            base.ChangeState(state, null, force, updateInmediately);

            if (state is MenuScreenState)
                ((MenuScreenState)state).animate(ScreenPosition.Right, ScreenPosition.Centre);
        }

        // Also returns true for changes made during a restore.
        return true;
    }

    void animate(ScreenPosition iAnimFrom, ScreenPosition iAnimTo)
    {
        if (m_oTransitionDisabler != null)
        {
            StopCoroutine(m_oTransitionDisabler);
        }

        if (m_screen != null)
        {
            Animator animator = m_screen.GetComponent<Animator>();
            if (animator)
            {
                // Builds names such as "menuRightToCentre" from the two positions.
                string anim = string.Format("menu{0}To{1}", iAnimFrom.ToString(), iAnimTo.ToString());
                animator.Play(anim);
                // The lockout is a quarter of the current state's length: a 0.8 s clip blocks
                // input for 0.2 s.
                m_fAnimationTimeEnd = Time.time + getAnimationTime() * 0.25f;
            }
        }
    }

    float getAnimationTime()
    {
        // Callers check m_screen for null first; returns 0 when the screen has no Animator.
        Animator animator = m_screen.GetComponent<Animator>();
        if (animator)
        {
            return animator.GetCurrentAnimatorStateInfo(0).length;
        }
        return 0.0f;
    }

    bool isAnimationPlaying()
    {
        if (m_screen == null)
            return false;

        Animator animator = m_screen.GetComponent<Animator>();
        if (!animator)
            return false;

        // A normalizedTime below 1 means the current state has not finished its first play.
        return animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f;
    }
}
