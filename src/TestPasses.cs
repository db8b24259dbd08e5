/*
 * Test harness that plays the passer's pass, lob or through-pass routine every frame once the
 * level has run for a second, stopping the ball after each one. The right stick sets the saved hit
 * direction, the shot button steps the charge, and three buttons choose the pass type. Two text
 * labels show the charge and the chosen type.
 */
using UnityEngine;
using AnzuUnity.Core;

public class TestPasses : MonoBehaviour
{

    public PlayerEntity m_oPasser;
    public TMPro.TextMeshPro m_oChargeForce;
    public TMPro.TextMeshPro m_oPassType;
    private eHitBall m_iHitType = eHitBall.Pass;
    private ExecutePass m_oExecutePass;
    private ExecuteLobPass m_oExecuteLob;
    private ExecuteThrough m_oExecuteThrough;
    private void Start()
    {
        // Each routine is looked up among the passer's children, and the component for the chosen
        // type must be present.
        m_oExecutePass = m_oPasser.gameObject.GetComponentInChildren<ExecutePass>();
        m_oExecuteLob = m_oPasser.gameObject.GetComponentInChildren<ExecuteLobPass>();
        m_oExecuteThrough = m_oPasser.gameObject.GetComponentInChildren<ExecuteThrough>();
        // AI rechecks after a shot are turned off, and trajectories are drawn immediately for
        // every test pass.
        GameUtils.ball.m_bRecheckAIsAfterShot = false;
        GameUtils.ball.m_bForceInstantTrajectoryDraw = true;
        m_oPasser.m_fChargeValue = 0.2f;
    }

    void Update()
    {
		Vector2 vDir = SceneSingleton<RewiredManager>.Instance.GetRightStickV2();
		// Stick deflections of 0.6 or less keep the last direction.
		if ( !vDir.isZero () && vDir.magnitude > 0.6f ) {
            m_oPasser.m_vSavedHitDirection = vDir.toVector3xz();
		}

        if (SceneSingleton<RewiredManager>.Instance.GetActionDown(0, SceneSingleton<RewiredManager>.Instance.shot(m_oPasser.m_bStandardOrEvo)))
        {
            // The charge steps by 0.2 and wraps back to 0.2 once it passes 1.
            m_oPasser.m_fChargeValue += 0.2f;
            if (m_oPasser.m_fChargeValue > 1)
            {
                m_oPasser.m_fChargeValue = 0.2f;
            }
            m_oChargeForce.text = m_oPasser.m_fChargeValue.ToString("0.00") + "% charging";
        }



        if (SceneSingleton<RewiredManager>.Instance.GetActionDown(0, "action1"))
        {
            m_oPassType.text = "pass";
            m_iHitType = eHitBall.Pass;

        }
        else if (SceneSingleton<RewiredManager>.Instance.GetActionDown(0, "action4"))
        {
            m_oPassType.text = "through";
            m_iHitType = eHitBall.Through;
        }
        else if (SceneSingleton<RewiredManager>.Instance.GetActionDown(0, SceneSingleton<RewiredManager>.Instance.lob(m_oPasser.m_bStandardOrEvo)))
        {
            m_oPassType.text = "lob";
            m_iHitType = eHitBall.LobPass;
        }


        DebugManager.drawLineXZ(GameUtils.ball.m_vPosXZ, GameUtils.ball.m_vPosXZ + m_oPasser.m_vSavedHitDirection.toVector2xz().normalized * 10, Color.red, 0, 0.2f);

        // Waits one second after load, then plays the selected pass every frame.
        if (Time.timeSinceLevelLoad>1) {
            executeTestPass();
        }
    }

    private void executeTestPass()
    {
        switch (m_iHitType)
        {
            case eHitBall.Pass :
                m_oExecutePass.play();
                break;
            case eHitBall.LobPass :
                m_oExecuteLob.play();
                break;
            case eHitBall.Through:
                m_oExecuteThrough.play();
                break;
        }
        GameUtils.ball.stop();
    }
}
