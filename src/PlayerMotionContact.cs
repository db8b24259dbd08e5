/*
 * Detects the frame where the ball comes within reach of the player's current motion offset,
 * inside a time window around the predicted hit. When that happens, it ends the motion, stops
 * listening, fires the subclass Contact, and raises the success event. Once the window closes, it
 * handles a missed must-reach motion and any pending AI recheck. Subclasses choose whether height
 * counts and what contact does.
 */
using UnityEngine;

public abstract class PlayerMotionContact : PlayerMotionBehavior
{
    protected bool m_bContactDone;
    protected bool m_bFirstContactFrameChecked;
    protected float m_fTimeContactCheckStart;
    protected float m_fTimeContactCheckEnd;

    private bool m_bContacted;

    protected abstract bool CheckHeight();
    protected abstract void Contact();

    public override void activate()
    {
        base.activate();

        m_bContactDone = false;
        m_bFirstContactFrameChecked = false;
        // The window opens 0.05 s before the modified hit time.
        m_fTimeContactCheckStart = m_oPlayerMotion.GetRealHitTimeModified() - 0.05f;
        // The window closes three physics steps after the real hit time, for example 0.06 s later
        // when the fixed step is 0.02.
        m_fTimeContactCheckEnd = m_oPlayerMotion.m_fRealHitTime + Time.fixedDeltaTime * 3;

        m_oPlayerMotion.Log("Contact Start", true, m_oPlayer.m_bDebugState);
        m_bContacted = false;
    }

    public override void update()
    {
        base.update();

        UnityUtils.DrawPoint(m_oPlayer.transform.position + m_oPlayerMotion.GetCurrentOffset(), 0.5f, Color.yellow);

        if (!m_bContactDone && GameplayManager.GameTime >= m_fTimeContactCheckStart)
        {
            // The diagnostic logging below runs only on the first frame inside the window.
            if (!m_bFirstContactFrameChecked)
            {
                m_bFirstContactFrameChecked = true;

                m_oPlayerMotion.Log("Player " + m_oPlayer.transform.position.Print() + " - Ball " + GameUtils.ball.transform.position.Print() + " - Offset " + m_oPlayerMotion.GetCurrentOffset().Print(), true, m_oPlayer.m_bDebugState);
                m_oPlayerMotion.Log("Player should be: " + m_oPlayerMotion.m_vFinalTarget.Print(), true, m_oPlayer.m_bDebugState);
                m_oPlayerMotion.Log("Player displacement: " + GameUtils.posXZ(m_oPlayer).distance(m_oPlayerMotion.m_vFinalTarget.toVector2xz()).Print(), true, m_oPlayer.m_bDebugState);

                float fTimeDiff = m_oPlayerMotion.m_fRealHitTime - GameplayManager.GameTime;
                m_oPlayerMotion.Log("Ball should be " + GameUtils.ball.getRealBallPosAtTime(fTimeDiff).Print() + " T " + fTimeDiff, true, m_oPlayer.m_bDebugState);
            }

            // The threshold is a squared distance, so the factor of 2.5 widens the reach radius by
            // about 1.58 times for motions that must reach the ball.
            float fPlayerMotionHitSqrDistance = m_oPlayerMotion.m_bShouldReachBall ? m_oPlayer.stats.MOTION_HIT_DISTANCE_SQR * 2.5f : m_oPlayer.stats.MOTION_HIT_DISTANCE_SQR;

            if (GetSqrDistance(true, CheckHeight()) < fPlayerMotionHitSqrDistance)
            {
                m_bContactDone = true;
                m_oPlayerMotion.m_bMotionDone = true;

                // Contact ends listening before the subclass reacts, and it runs at most once
                // because m_bContactDone blocks the branch afterward.
                m_oPlayerMotion.StopListening();

                Contact();

                m_bContacted = true;

                EventManager.Instance.TriggerEvent(PlayerMotion.m_sMotionSuccededEvent);

                m_oPlayerMotion.Log("Contact", true, m_oPlayer.m_bDebugState);
            }
        }

        // Runs once after the window closes, and after a contact only for a pending AI recheck.
        // Without a contact, a motion that had to reach the ball is reported as failed and its
        // charge cancelled.
        if((!m_bContactDone || m_oPlayerMotion.m_bRecheckAIAfterContact) && GameplayManager.GameTime > m_fTimeContactCheckEnd)
        {
            // The flag is still false only when no update ran inside the window, for example when
            // the window was shorter than a frame.
            if(!m_bFirstContactFrameChecked)
            {
                m_oPlayerMotion.Log("CONTACT NOT CHECKED!!!", true, true);
            }

            if (!m_bContactDone && m_oPlayerMotion.m_bShouldReachBall)
            {
                m_oPlayerMotion.Log("Should have reached ball!!!", true, true, m_oPlayerMotion.m_ePlayerMotionType == PlayerMotionType.CATCH);
                m_oPlayer.cancelCharge();

                StateMachineSingleton<AIManager>.Instance.onMotionFailed();
            }

            if (m_oPlayerMotion.m_bRecheckAIAfterContact)
            {
                // The AI recheck receives the player only when contact actually occurred, and null
                // otherwise.
                StateMachineSingleton<AIManager>.Instance.recheckAI(m_bContacted ? m_oPlayer : null);
                m_oPlayerMotion.m_bRecheckAIAfterContact = false;
            }

            // Setting both flags stops every later frame from repeating this block unless a new
            // recheck is requested.
            m_bContactDone = true;
            m_oPlayerMotion.m_bMotionDone = true;
        }
    }

    /// <summary>
    /// When the trajectory is checked, the player point is measured against the ball's path from
    /// its last position to its current one, so a fast ball that jumps past between frames still
    /// registers.
    /// </summary>
    public float GetSqrDistance(bool _bCheckTrajectory = false, bool _bCheckHeight = true)
    {
        Vector3 vBallPosition = GameUtils.ball.transform.position;
        Vector3 vPlayerPosition = m_oPlayer.transform.position + m_oPlayerMotion.GetCurrentOffset();
        Vector3 vBallLastpos = GameUtils.ball.m_vLastPosition;

        // Ignoring height flattens all three points onto y = 0, which makes the test purely
        // horizontal.
        if (!_bCheckHeight)
        {
            vPlayerPosition.y = 0;
            vBallLastpos.y = 0;
            vBallPosition.y = 0;
        }

        float fSqrDist;
        if (_bCheckTrajectory)
        {
            fSqrDist = UnityUtils.getSqrDistancePointToSegment(vPlayerPosition, vBallLastpos, vBallPosition);
        }
        else
        {
            fSqrDist = UnityUtils.sqrDistance(vBallPosition, vPlayerPosition);
        }

        m_oPlayerMotion.Log("Distance: " + Mathf.Sqrt(fSqrDist) + (_bCheckTrajectory ? " Trajectory" : "") + (_bCheckHeight ? " Height" : ""), true, m_oPlayer.m_bDebugState);

        return fSqrDist;
    }
}
