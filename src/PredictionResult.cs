using System;
using UnityEngine;

/// <summary>
/// Uncertain is zero, so a new or reset result predicts nobody.
/// </summary>
public enum ePredictedPossession
{
    Uncertain = 0,
    Team1,
    Team2,
}

/// <summary>
/// No is zero, the value set when a team has no predicted player.
/// </summary>
public enum ePredictedReachability
{
    No = 0,
    Yes,
    Maybe,
}

/// <summary>
/// Who wins the ball next: the side, when (seconds from now) and where, and the quickest player of
/// each team with his time and how surely he gets there.
/// </summary>
[Serializable]
public class PredictionResult
{
    /// <summary>
    /// Which side is predicted to win the ball; Uncertain when no side is clear.
    /// </summary>
    public ePredictedPossession m_iPossession;
    /// <summary>
    /// Seconds from now until the ball is won, alongside m_vPosition for where.
    /// </summary>
    public float m_fTime;
    public Vector3 m_vPosition;
    /// <summary>
    /// Team 1's quickest player, with his own reachability and time below; team 2's follow the same
    /// pattern.
    /// </summary>
    public PlayerEntity m_oPlayer1;
    public ePredictedReachability m_iReachability1;
    public float m_fTime1;
    public PlayerEntity m_oPlayer2;
    public ePredictedReachability m_iReachability2;
    public float m_fTime2;

    //====================================================================================================================
    public void reset()
    {
        set(ePredictedPossession.Uncertain, 0.0f, Vector3.zero);
    }
    //====================================================================================================================
    public void set(PredictionResult _oOther)
    {
        set(_oOther.m_iPossession, _oOther.m_fTime, _oOther.m_vPosition, _oOther.m_oPlayer1, _oOther.m_iReachability1, _oOther.m_fTime1, _oOther.m_oPlayer2, _oOther.m_iReachability2, _oOther.m_fTime2);
    }
    //====================================================================================================================
    public void set(ePredictedPossession _iPossession, float _fTime, Vector3 _vPosition, PlayerEntity _oPlayer1 = null, ePredictedReachability _iReachability1 = ePredictedReachability.No, float _fTime1 = 0.0f, PlayerEntity _oPlayer2 = null, ePredictedReachability _iReachability2 = ePredictedReachability.No, float _fTime2 = 0.0f)
    {
        // Every field is overwritten. The defaults clear both players to null, reachability to No
        // and times to 0, which is how reset() also drops both teams' players.
        m_iPossession = _iPossession;
        m_fTime = _fTime;
        m_vPosition = _vPosition;
        m_oPlayer1 = _oPlayer1;
        m_iReachability1 = _iReachability1;
        m_fTime1 = _fTime1;
        m_oPlayer2 = _oPlayer2;
        m_iReachability2 = _iReachability2;
        m_fTime2 = _fTime2;
    }
}
