/*
 * Scene singleton holding tuning curves and weights for ball controls and for rating candidate hit
 * motions. control() combines ball speed, the player's control skill and the motion's difficulty
 * into a score limited by GameUtils.clamp100. It then maps that score through curves to a speed
 * and a random angle error, and fires the ball with GameUtils.shot. getScore() rejects a motion
 * whose hit is too late or too far away with -1, and otherwise adds curve-weighted points for
 * time, distance and angle.
 */
using AnzuUnity.Core;
using System;
using UnityEngine;
using QualityLUDIC;

namespace QualityLUDIC
{
    public class HitsManager : StateMachineSingleton<HitsManager> {
        [Header("CONTROLS")]
        public float m_fInputMagnitudeThresholdToOrientControl = 0.5f;

        private float m_fSqrInputMagnitudeThresholdToOrientControl;

        public float m_fMalusForOrientingControl = -20;
        public float m_fSpeedIncrementForOrientingControl = 10;

        public Vector2 m_vControlRandomModifier;

        public Vector2 m_vControlSpeedRange;

        public AnimationCurve m_oBallSpeedToSpeedFactor;
        public AnimationCurve m_oControlSpeedRangeConverter;
        public AnimationCurve m_oControlAngleRangeConverter;

        public float m_vControlVerticalAngle;

        [Header("MOTIONS")]
        public float m_fMotionDiscardDistance;
        public float m_fMotionDiscardTime;
        public AnimationCurve m_oNormalizedTimeToScoreMultiplier;
        public AnimationCurve m_oNormalizedDistanceToScoreMultiplier;
        public AnimationCurve m_oAngleToScoreMultiplier;
        public float m_fTimePoints = 10.0f;
        public float m_fDistancePoints = 10.0f;
        public float m_fAnglePoints = 10.0f;

        override public void Awake() {
            base.Awake();
            // The cached square lets control() compare against sqrMagnitude without a square root;
            // 0.5 becomes 0.25. The public threshold is read only here, so changes after Awake
            // have no effect.
            m_fSqrInputMagnitudeThresholdToOrientControl = m_fInputMagnitudeThresholdToOrientControl * m_fInputMagnitudeThresholdToOrientControl;
        }
        public void control(PlayerEntity _oPlayer, PlayerMotion _oMotion) {
            _oPlayer.m_iLastHitType = eHitBall.Control;
            // Horizontal speed plus half the vertical velocity, so a falling ball lowers the
            // figure.
            float fBallSpeed = GameUtils.ball.getSpeedXZ() + GameUtils.ball.m_vVelocity.y/2.0f;
            float fFactor = m_oBallSpeedToSpeedFactor.Evaluate(fBallSpeed)*100;
            _oPlayer.popDebugText(fFactor.ToString(), "controls");
            // Skill is centred on 75: 85 adds 10 and 60 subtracts 15. Example: a factor of 60,
            // skill 80 and difficulty 10 give 55; steering the control adds the default -20 malus,
            // giving 35.
            float fControlStat = _oPlayer.skills.control-75;
            float fScore = fFactor + fControlStat - _oMotion.m_fMotionDifficultyModifier;

            Vector2 vForwardInput = _oPlayer.getInputVector();
            float fSpeedModifier = 0.0f;
            // Input past the threshold steers the control, at a score cost and a speed gain;
            // otherwise the ball goes where the player faces.
            if (vForwardInput.sqrMagnitude > m_fSqrInputMagnitudeThresholdToOrientControl) {
                fScore += m_fMalusForOrientingControl;
                fSpeedModifier += m_fSpeedIncrementForOrientingControl;
            } else {
                vForwardInput = _oPlayer.m_vFacingDirection;
            }

            fScore = GameUtils.clamp100(fScore);

            float fSpeedFactor = m_oControlSpeedRangeConverter.Evaluate(fScore / 100)*100;
            float fSpeed = GameUtils.interpolate100(m_vControlSpeedRange, fSpeedFactor);
            fSpeed+= fSpeedModifier;

            float fAngleFactor = m_oControlAngleRangeConverter.Evaluate(fScore/100);
            // The angle error lies between 75% and 100% of the curve value, in degrees, on a
            // random side; it is converted to radians for the rotation below.
            fAngleFactor = UnityEngine.Random.Range(fAngleFactor * 0.75f,fAngleFactor);
            if (UnityEngine.Random.value>0.5f) {
                fAngleFactor = - fAngleFactor;
            }

            fSpeed *= _oMotion.m_fBallSpeedMultiplier;

            Vector3 vDirection = vForwardInput.normalized.toVector3xz() * fSpeed;
            vDirection = vDirection.rotateAroundAxis(Vector3.up, (float)(fAngleFactor * Math.PI / 180f));


            _oPlayer.popDebugText( "control " + fScore.ToString("F0") + " speed " + fSpeed.ToString("F0") , "default" );
            GameUtils.shot( GameUtils.ball, _oPlayer, vDirection, _oMotion.getUsedEffect());
            _oPlayer.cancelAutomated(eTargetAfterCancelAutomated.MoveBall);
        }
        /// <summary>
        /// Returns -1 for a hit later than the discard time or farther than the discard distance,
        /// which keeps both normalized curve inputs within 0..1. The angle curve takes the raw
        /// angle.
        /// </summary>
        public float getScore(PlayerEntity _oPlayer, PlayerMotion _oMotion, Vector2 _vHitPoint, float _fHitTime, float _fAngle) {
            float fScore = 0.0f;

            if (_fHitTime > m_fMotionDiscardTime) {
                return -1;
            }

            float fPlayerDistance = UnityUtils.distance(GameUtils.posXZ(_oPlayer), _vHitPoint);
            if (fPlayerDistance > m_fMotionDiscardDistance) {
                return -1;
            }
            fScore += m_oNormalizedTimeToScoreMultiplier.Evaluate(_fHitTime / m_fMotionDiscardTime) * m_fTimePoints;
            fScore += m_oNormalizedDistanceToScoreMultiplier.Evaluate(fPlayerDistance / m_fMotionDiscardDistance) * m_fDistancePoints;
            fScore -= _oMotion.m_fMotionDifficultyModifier;
            fScore += m_oAngleToScoreMultiplier.Evaluate(_fAngle) * m_fAnglePoints;
            return fScore;
        }
    }


}
