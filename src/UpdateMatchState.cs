/*
 * Base for set-piece steps: derived classes store their next step in m_oCurrentAction, which
 * update runs each frame, and compare game time against the launch time set on activate to stop
 * waiting for input.
 */
using UnityEngine;
using System;

public class UpdateMatchState : Behavior
{
    public float m_fWaitTimeCpuOnlyTeam = 2; //In seconds
    public float m_fWaitTimeHumanTeam = 10; //In seconds

    protected System.Action m_oCurrentAction;
    protected BallEntity m_oBall;
	protected PlayerEntity m_oPlayerThrows;

	private float m_fLaunchTime;

	public void setupBase(PlayerEntity _oPlayerThrows = null)
	{
		m_oBall = GameUtils.ball;
		m_oPlayerThrows = _oPlayerThrows;
	}

	public override void activate()
	{
		base.activate();
		m_fLaunchTime = GameplayManager.GameTime + getWaitTime();
    }

    public override void update()
    {
        base.update();
        if (m_oCurrentAction != null)
            m_oCurrentAction();
    }

    protected bool isWaitTimeCompleted()
    {
        // Strictly greater: for a CPU-only team activated at game time 100, the wait completes
        // only after 102.
        return GameplayManager.GameTime > m_fLaunchTime;
    }

    protected float getWaitTime()
    {
        // m_oPlayerThrows must be set before activate for this to pick the right wait; with no
        // kicker the human-team wait is used.
        if (m_oPlayerThrows != null)
        {
            if (!m_oPlayerThrows.m_oMyTeam.isCpuOnlyTeam())
            {
                return m_fWaitTimeHumanTeam;
            }
            else
            {
                return m_fWaitTimeCpuOnlyTeam;
            }
        }
        return m_fWaitTimeHumanTeam;
    }
}
