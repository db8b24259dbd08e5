/*
 * Moves the camera along x and turns it to follow the ball, with the response shaped by inspector
 * curves. update is called from outside. When asked, it moves the ball ahead along its velocity by
 * the time since the last FixedUpdate, and OnPostRender puts the ball back after rendering. The
 * tracked point is pushed toward the side given by predicted possession, and both position and
 * rotation are smoothed. teleportCameraToBall runs update once with smoothing removed so the
 * camera jumps into place. The two input methods rotate 2D input by the camera's heading on the XZ
 * plane, one undoing the other.
 */
using Rewired;
using UnityEngine;

public class GameplayCamera : MonoBehaviour {
    //---------------------------------------------------------------------//
    // MEMBERS
    //---------------------------------------------------------------------//
    [HideInInspector]
    public BallEntity m_oBall;
    public float m_fPositionSmoothTime = 0.5f;
    /// <summary>
    /// Taken from the start position. The target keeps this y and z, and only x changes.
    /// </summary>
    private Vector3 m_vPositionOffset;
    /// <summary>
    /// Limits in world units for the negative-x side (x) and the positive-x side (y): half the
    /// field width times m_vPositionLimitsNormalized.
    /// </summary>
    private Vector2 m_vPositionLimits;
    private Vector3 m_vPositionVelocity;
    public float m_fBallYPositionMultiplier = 0.3f;

    public Vector2 m_vPositionLimitsNormalized;
    public AnimationCurve m_oBallXPositionToCameraXPosition;

    public float m_fRotationDampen = 5f;
    public Vector2 m_vHorizontalRotationLimits;
    public Vector2 m_vVerticalRotationLimits;
    public AnimationCurve m_oNormalizedYFieldPositionToYFieldPositionAngleY;
    public AnimationCurve m_oAbsNormalizedBallXToNormalizedAngleYOnTop;
    public AnimationCurve m_oAbsNormalizedBallXToNormalizedAngleYOnBottom;
    public AnimationCurve m_oAbsNormalizedBallXToNormalizedAngleXOnTop;
    public AnimationCurve m_oAbsNormalizedBallXToNormalizedAngleXOnBottom;

    /// <summary>
    /// Largest sideways offset toward the side given by predicted possession, before the ramp-in
    /// and the smoothing.
    /// </summary>
    private float m_fPredictedPossessionMaxOffsetX = 5f;
    private float m_fPredictedPossessionX;
    private float m_fPredictedPossessionXVelocity;
    private float m_fPredictedPossessionXSmoothTime = 0.9f;
    public float m_fGameNormalMaxTime = 5f;
    [Header("fov")]
    public float[] m_afFovLevels;

    /// <summary>
    /// Ball position saved before the temporary move in update, and restored in OnPostRender.
    /// </summary>
    Vector3 vBallPositionBackup;
    /// <summary>
    /// Time of the last FixedUpdate, which update uses to work out how far to move the ball ahead.
    /// </summary>
    float m_fFixedTimePassed;

    private Camera m_oCamera;

    public bool m_bPreviewEditor;
    private int m_iCurrentFOVLevel;

    /// <summary>
    /// Seconds since the kickoff or intro ended; it ramps the possession offset in.
    /// </summary>
    private float m_fGameNormalTimer;
    private float m_fPredictedPossessionMultiplier;

    //---------------------------------------------------------------------//
    // METHODS
    //---------------------------------------------------------------------//
    public void setFOVLevel(int _iLevel) {
        if (UnityUtils.isValidIndex(m_afFovLevels, _iLevel)) {
            m_iCurrentFOVLevel = _iLevel;
            getCamera().fieldOfView = m_afFovLevels[_iLevel];
        }
    }

    public int getFOVLevel() {
        return m_iCurrentFOVLevel;
    }

    public Camera getCamera() {
        if (m_oCamera == null) {
            m_oCamera = GetComponent<Camera>();
            // Hands the camera to AnzuUnity.gameViewCamera the first time it is fetched.
            anzu.AnzuUnity.gameViewCamera = m_oCamera;
        }
        return m_oCamera;
    }
    //---------------------------------------------------------------------//
    // OVERRIDE METHODS
    //---------------------------------------------------------------------//
    private void Start() {
        // Get camera
        getCamera();

        // Set Fov
        setFOVLevel(SceneSingleton<DataManager>.Instance.m_saveData.m_iCameraFOVLevel);

        m_oBall = FindObjectOfType<BallEntity>();
        m_vPositionOffset = transform.position;

        if (SceneSingleton<FieldManager>.Instance != null) {
            if (m_bPreviewEditor) {
                SceneSingleton<FieldManager>.Instance.initialize();
            }
            // Field size x is the width. With a width of 100 and a normalized limit of 0.3, the
            // limit is 15.
            m_vPositionLimits.x = SceneSingleton<FieldManager>.Instance.m_vFieldSize.x * 0.5f * m_vPositionLimitsNormalized.x;
            m_vPositionLimits.y = SceneSingleton<FieldManager>.Instance.m_vFieldSize.x * 0.5f * m_vPositionLimitsNormalized.y;
        }
        else {
            m_vPositionLimits.x = 0f;
            m_vPositionLimits.y = 0f;
        }
    }

    public void update(bool _bFixBallPosition) {
        if (!m_bPreviewEditor) {
            if (m_oBall == null || StateMachineSingleton<GameplayManager>.Instance == null
                || StateMachineSingleton<GameplayManager>.Instance.m_aoTeams == null || StateMachineSingleton<GameplayManager>.Instance.m_aoTeams.Count < 2) {
                return;
            }
        }

        if (_bFixBallPosition) {
            // Example: with FixedUpdate at 10.000 s and this call at 10.013 s, the ball moves
            // 0.013 s along its velocity to match the rendered frame.
            float fFrameTime = Time.timeSinceLevelLoad - m_fFixedTimePassed;

            vBallPositionBackup = GameUtils.ball.transform.position;
            m_oBall.transform.position = m_oBall.transform.position + m_oBall.m_vVelocity * fFrameTime;
        }

        if (StateMachineSingleton<GameplayManager>.Instance.isInKickOff() || StateMachineSingleton<GameplayManager>.Instance.isInIntro()) {
            m_fPredictedPossessionMultiplier = 0f;
            m_fGameNormalTimer = 0f;
        }
        else {
            m_fGameNormalTimer += Time.deltaTime;
            // With m_fGameNormalMaxTime at 5, play 2.5 s in gives 0.5 and halves the offset. A
            // kickoff or intro resets it to 0.
            m_fPredictedPossessionMultiplier = Mathf.Clamp01(m_fGameNormalTimer / m_fGameNormalMaxTime);
        }

        Vector3 _vPositionToTrack = m_oBall.transform.position;

        float _fPredictedPossessionX = 0f;

        if (!m_bPreviewEditor) {
            // The sign of the offset comes from the side flag of the team predicted to win the
            // ball; with no prediction it stays 0.
            if (StateMachineSingleton<AIManager>.Instance.m_oPrediction.m_iPossession == ePredictedPossession.Team1) {
                _fPredictedPossessionX = StateMachineSingleton<GameplayManager>.Instance.m_aoTeams[0].m_bLeftOrRightSide ?
                    m_fPredictedPossessionMaxOffsetX : -m_fPredictedPossessionMaxOffsetX;
            }
            else if (StateMachineSingleton<AIManager>.Instance.m_oPrediction.m_iPossession == ePredictedPossession.Team2) {
                _fPredictedPossessionX = StateMachineSingleton<GameplayManager>.Instance.m_aoTeams[1].m_bLeftOrRightSide ?
                    m_fPredictedPossessionMaxOffsetX : -m_fPredictedPossessionMaxOffsetX;
            }
        }

        _fPredictedPossessionX *= m_fPredictedPossessionMultiplier;

        m_fPredictedPossessionX = Mathf.SmoothDamp(
            m_fPredictedPossessionX, _fPredictedPossessionX,
            ref m_fPredictedPossessionXVelocity, m_fPredictedPossessionXSmoothTime);

        _vPositionToTrack.x += m_fPredictedPossessionX;
        _vPositionToTrack.y *= m_fBallYPositionMultiplier;

        // 0 at x = 0 and 1 at either end of the field width; the curves below read this absolute
        // value.
        float _fAbsNormalizedBallX
            = Mathf.Abs(_vPositionToTrack.x / (SceneSingleton<FieldManager>.Instance.m_vFieldSize.x * 0.5f));
        // Maps z from -depth/2..+depth/2 onto 0..1. For example, a depth of 60 and z = 15 gives
        // 0.75.
        float _fNormalizedBallZ
            = (_vPositionToTrack.z + SceneSingleton<FieldManager>.Instance.m_vFieldSize.y * 0.5f) / SceneSingleton<FieldManager>.Instance.m_vFieldSize.y;

        Vector3 _vTargetPosition = m_vPositionOffset;
        // Negative x uses the first limit and positive x the second, so each side can have its own
        // reach.
        if (_vPositionToTrack.x < 0f)
            _vTargetPosition.x = m_oBallXPositionToCameraXPosition.Evaluate(_fAbsNormalizedBallX) * m_vPositionLimits.x;
        else
            _vTargetPosition.x = m_oBallXPositionToCameraXPosition.Evaluate(_fAbsNormalizedBallX) * m_vPositionLimits.y;

        Vector3 _vNewPosition = Vector3.SmoothDamp(
            transform.position, _vTargetPosition,
            ref m_vPositionVelocity, m_fPositionSmoothTime);

        transform.position = _vNewPosition;

        float _fX_AngleFromAbsNormalizedBallX_OnTop
            = m_oAbsNormalizedBallXToNormalizedAngleXOnTop.Evaluate(_fAbsNormalizedBallX) * m_vHorizontalRotationLimits.x;
        float _fX_AngleFromAbsNormalizedBallX_OnBottom
            = m_oAbsNormalizedBallXToNormalizedAngleXOnBottom.Evaluate(_fAbsNormalizedBallX) * m_vHorizontalRotationLimits.x;
        float _fY_AngleDelta
            = m_vVerticalRotationLimits.y - m_vVerticalRotationLimits.x;
        float _fY_AngleFromAbsNormalizedBallX_OnTop
            = m_vVerticalRotationLimits.x + m_oAbsNormalizedBallXToNormalizedAngleYOnTop.Evaluate(_fAbsNormalizedBallX) * _fY_AngleDelta;
        float _fY_AngleFromAbsNormalizedBallX_OnBottom
            = m_vVerticalRotationLimits.x + m_oAbsNormalizedBallXToNormalizedAngleYOnBottom.Evaluate(_fAbsNormalizedBallX) * _fY_AngleDelta;

        Vector3 _vNewEulerAngles = Vector3.zero;
        // Yaw blends the top and bottom curves by z. At z 0.75 it takes 75% of top and 25% of
        // bottom.
        _vNewEulerAngles.y
            = _fX_AngleFromAbsNormalizedBallX_OnTop * _fNormalizedBallZ
                + _fX_AngleFromAbsNormalizedBallX_OnBottom * (1f - _fNormalizedBallZ);

        // The curves use |x|, so the yaw is mirrored for the positive side.
        if (_vPositionToTrack.x > 0f)
            _vNewEulerAngles.y = -_vNewEulerAngles.y;

        float _fYPositionAngleY = m_oNormalizedYFieldPositionToYFieldPositionAngleY.Evaluate(_fNormalizedBallZ);
        // Pitch blends the two vertical-limit angles, weighted by a curve of normalized z, and is
        // then negated.
        _vNewEulerAngles.x
            = -(_fY_AngleFromAbsNormalizedBallX_OnTop * _fYPositionAngleY
                + _fY_AngleFromAbsNormalizedBallX_OnBottom * (1f - _fYPositionAngleY));

        Quaternion _qNormalRotation = Quaternion.identity;
        _qNormalRotation.eulerAngles = _vNewEulerAngles;

        Quaternion _qNewRotation
            = Quaternion.Slerp(transform.rotation, _qNormalRotation, Time.deltaTime * m_fRotationDampen);

        transform.rotation = _qNewRotation;
    }

    public void teleportCameraToBall() {
        float fOldPositionSmoothTime = m_fPositionSmoothTime;
        float fOldRotationDampen = m_fRotationDampen;
        float fPredictedPossessionXSmoothTime = m_fPredictedPossessionXSmoothTime;

        // A zero smooth time lets SmoothDamp cover almost the whole distance in this one call. The
        // saved values are put back after it.
        m_fPositionSmoothTime = 0.0f;
        m_fRotationDampen = float.MaxValue;
        m_fPredictedPossessionXSmoothTime = 0.0f;

        // Passing false skips moving the ball ahead, so no backup is taken.
        update(false);

        m_fPositionSmoothTime = fOldPositionSmoothTime;
        m_fRotationDampen = fOldRotationDampen;
        m_fPredictedPossessionXSmoothTime = fPredictedPossessionXSmoothTime;
    }

    public Vector2 transformInputVector(Vector2 _vInput) {
        // The camera's heading on the XZ plane, measured from +z.
        float _fAngle = UnityUtils.signedAngle(Vector2.up, UnityUtils.toVector2xz(transform.forward));

        return UnityUtils.rotateClockwise(_vInput, _fAngle);
    }

    public Vector2 pretransformInputVector(Vector2 _vInput) {
        // Uses the opposite angle, so applying both methods returns the original vector.
        float _fAngle = -UnityUtils.signedAngle(Vector2.up, UnityUtils.toVector2xz(transform.forward));

        return UnityUtils.rotateClockwise(_vInput, _fAngle);
    }

    void FixedUpdate() {
        m_fFixedTimePassed = Time.timeSinceLevelLoad;
    }

    void OnPostRender() {
        // Skipped while the ball is in hands, so the backup does not overwrite its position then.
        if (!GameUtils.ball.m_bInHands)
            GameUtils.ball.transform.position = vBallPositionBackup;
    }


    void OnDrawGizmos() {

        // Lets the camera be previewed in the editor outside play mode; in this mode Start also
        // initializes the field manager.
        if (m_bPreviewEditor) {
            if (m_oBall == null) {
                Start();
            }
            update(false);
        }
    }
}
