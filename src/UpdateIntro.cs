/*
 * Plays the walk-out: activate lines every player up in a column at z equal to the field's y
 * extent and sends each at a randomised speed to a spot on the z = 0 line, update turns arriving
 * players to face back and stops idle ones, and the step ends after the wait time.
 */
using UnityEngine;

public class UpdateIntro : UpdateMatchState
{
    public AnimationCurve m_oRandomSpeedFactor;

    Vector3 m_vInitPos;

    public override void activate()
    {
        base.activate();
        m_vInitPos = Vector3.zero + Vector3.forward * FieldManager.Instance.m_rField.y;
        //First initialize players postion
        for (int i = 0; i < GameplayManager.Instance.m_aoPlayers.Count; ++i)
        {
            PlayerEntity pPlayer = GameplayManager.Instance.m_aoPlayers[i];
            // Start x is always 0, so mirroring only moves the destination: index 2 starts 3 units
            // back from m_vInitPos and heads for x = -3, or x = 3 when m_bLeftOrRightSide is
            // false.
            Vector3 vInitialPosition = m_vInitPos + Vector3.back * 1f * (pPlayer.m_iIndexInTeam + 1);
            Vector3 dest = Vector3.zero + Vector3.left * (pPlayer.m_iIndexInTeam + 1);

            if(!pPlayer.m_oMyTeam.m_bLeftOrRightSide)
            {
                vInitialPosition.x *= -1;
                dest.x *= -1;
            }
            pPlayer.transform.position = vInitialPosition;

            pPlayer.SetFacingMovement(true);
            pPlayer.m_oLookAt.LookAt(null);
            pPlayer.SetWantedForward(Vector3.forward, false);

            pPlayer.m_oPlayerGoTo.goToAndWait(dest, -1);

            // The curve, sampled at a random value, scales the base speed and overrides the speed
            // passed to goToAndWait.
            var speed = m_oRandomSpeedFactor.Evaluate(Random.value) * pPlayer.GetSpeed(false, false);
            pPlayer.m_oPlayerGoTo.SetSpeed(speed);
            pPlayer.m_oPlayerGoTo.DisableOrientWithVelocity();
        }
    }

    public override void update()
    {
        base.update();

        for (int i = 0; i < GameplayManager.Instance.m_aoPlayers.Count; ++i)
        {
            PlayerEntity p = GameplayManager.Instance.m_aoPlayers[i];
            if (Mathf.Abs(p.transform.position.z) < 1.5f)
            {
                p.SetFacingMovement(false);
                p.SetWantedForward(Vector3.back, false);
            }
            if (p.m_oPlayerIdle.isActiveAndEnabled)
                p.toGameStopped();
        }

        // Since this class never sets m_oPlayerThrows, getWaitTime returns the human-team wait.
        if (isWaitTimeCompleted())
        {
            deactivate();
        }
    }

    public override void deactivate()
    {
        base.deactivate();
        for (int i = 0; i < GameplayManager.Instance.m_aoPlayers.Count; ++i)
        {
            var p = GameplayManager.Instance.m_aoPlayers[i];
            // Restores the ball as every player's look target, cleared during activate.
            p.m_oLookAt.LookAt(GameUtils.ball.transform);
        }
    }
}
