/*
 * Runs a throw-in. setup stores the planned receiving spot and the wait, then enters this state.
 * activate aims toward that spot, puts the ball in the taker's hands and plays the pre-throw
 * events. update lets a human steer the aim and throw with a kick button. When m_fWaitTime runs
 * out, for human or CPU, it lets AIOptionThrowIn work on the nearest mate and throws. throwBall
 * builds the velocity from the saved direction and m_fChargeValue, then sends the player back to
 * moving.
 */
using UnityEngine;

/// <summary>
/// The throw-in taker holds the ball overhead and throws it: a human aims with the stick and
/// throws with a kick button (the charge sets the power); the CPU, or a human who has not thrown, waits the set time
/// and throws to the team-mate nearest the planned receiving spot (AIOptionThrowIn aims).
/// </summary>
public class PlayerThrowIn : PlayerBehavior
{
    public float m_fMinSpeed = 8.0f;
    public float m_fMaxSpeed = 16.0f;
    public float m_fElevationDegrees = 25.0f;

    /// <summary>
    /// The planned receiving spot, used for the first aim and for choosing the receiver when time
    /// runs out.
    /// </summary>
    Vector3 m_vReceiverPosition;
    float m_fWaitTime;
    /// <summary>
    /// Set by throwBall, so the ball is thrown only once per activation.
    /// </summary>
    bool m_bThrown;

    //====================================================================================================================
    public void setup(Vector3 _vReceiverPosition, float _fWaitTime)
    {
        m_vReceiverPosition = _vReceiverPosition;
        m_fWaitTime = _fWaitTime;
        // The receiver spot and wait are stored before the state change, because activate reads
        // them.
        m_oPlayer.changeState(m_oState, null, true);
    }
    //====================================================================================================================
    public override void activate()
    {
        base.activate();
        // Cleared on every activation so a new throw-in can throw again.
        m_bThrown = false;
        m_oPlayer.stop(true);
        // The first aim is flat, with height removed, so the throw direction carries no vertical
        // part.
        m_oPlayer.m_vSavedHitDirection = (m_vReceiverPosition - m_oPlayer.transform.position).toYAt(0.0f).normalized;
        GameUtils.ball.takeBall(m_oPlayer, true);
        HOCUtils.playEvents(m_oPlayer.m_oPreThrowInEvents, false);
    }
    //====================================================================================================================
    public override void update()
    {
        base.update();
        if (m_bThrown)
            return;

        // The time limit wins over input, so a human who has not thrown gets the same automatic
        // throw as the CPU.
        if (m_oState.m_fTimer >= m_fWaitTime)
        {
            AIOptionThrowIn oOption = m_oPlayer.AIoptions.m_oThrowIn;
            oOption.m_oPlayer = m_oPlayer;
            oOption.m_oBestReceiver = getNearestTeamMate(m_vReceiverPosition);
            // With no other team-mate the AI option is skipped and the ball goes along the aim
            // saved so far.
            if (oOption.m_oBestReceiver != null)
                oOption.update();
            throwBall();
            return;
        }
        if (m_oPlayer.isCpuControlled())
            return;

        Vector2 vInput = m_oPlayer.getInputVector();
        // A centred stick keeps the last aim instead of zeroing it.
        if (!vInput.isZero())
        {
            m_oPlayer.m_vSavedHitDirection = vInput.normalized.toVector3xz();
            m_oPlayer.SetWantedForward(m_oPlayer.m_vSavedHitDirection, false);
        }
        eHitBall iKick = m_oPlayer.CheckKickInput();
        if (iKick != eHitBall.None)
        {
            // The button sets the power: a lob button throws at full charge, any other kick button
            // at half.
            m_oPlayer.m_fChargeValue = iKick == eHitBall.LobPass ? 1.0f : 0.5f;
            throwBall();
        }
    }
    //====================================================================================================================
    void throwBall()
    {
        m_bThrown = true;
        BallEntity oBall = GameUtils.ball;
        oBall.releaseBall();
        // The ball leaves 2 units above his position and 0.5 along the aim, away from his body.
        oBall.transform.position = m_oPlayer.transform.position + m_oPlayer.m_vSavedHitDirection * 0.5f + Vector3.up * 2.0f;
        // Charge 0 gives 8, 1 gives 16. Example: 0.5 gives 12.
        float fSpeed = Mathf.Lerp(m_fMinSpeed, m_fMaxSpeed, m_oPlayer.m_fChargeValue);
        // Speed split by the elevation: at 25° and speed 12 that is about 10.9 forward and 5.1
        // upward.
        Vector3 vVelocity = (m_oPlayer.m_vSavedHitDirection.normalized * Mathf.Cos(m_fElevationDegrees * Mathf.Deg2Rad) + Vector3.up * Mathf.Sin(m_fElevationDegrees * Mathf.Deg2Rad)) * fSpeed;
        m_oPlayer.SetLastKick(eHitBall.Pass);
        HOCUtils.playEvents(m_oPlayer.m_oThrowInEvents, false);
        GameUtils.shot(oBall, m_oPlayer, vVelocity, Vector3.zero);
        // Leaving the state right after the shot returns the player to normal movement.
        m_oPlayer.toMove(false);
    }
    //====================================================================================================================
    PlayerEntity getNearestTeamMate(Vector3 _vPosition)
    {
        PlayerEntity oBest = null;
        float fBest = float.MaxValue;
        foreach (PlayerEntity oMate in m_oPlayer.m_oMyTeam.m_aoPlayers)
        {
            // Squared distances order mates the same as real ones without a square root.
            float fDistance = (oMate.transform.position - _vPosition).sqrMagnitude;
            // The taker never receives his own throw; with no mates the result is null.
            if (oMate != m_oPlayer && fDistance < fBest)
            {
                fBest = fDistance;
                oBest = oMate;
            }
        }
        return oBest;
    }
}
