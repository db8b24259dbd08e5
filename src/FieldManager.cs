/*
 * Holds the scene landmarks of a football field and answers geometric questions about them.
 * initialize() must run before the queries: it measures the field from the corner transforms and
 * builds the area rectangles, and isInsideField, isCenterZone and the normalized distances read
 * those results. Distances and zones pick an end from the team's m_bLeftOrRightSide flag. The
 * forbidden-zone methods place a circle collider and push moving players back out of team-masked
 * colliders.
 */
using UnityEngine;

public class FieldManager : SceneSingleton<FieldManager> {
    //################################################################ ATTRIBUTES

    //—————————————————————————————————————— SCENE

    public Transform m_oPenaltyRight;
    public Transform m_oGoalKickRight;
    public Transform m_oPenaltyAreaRight;
    public Collider m_oGoalInRight;

    public Transform m_oPenaltyLeft;
    public Transform m_oGoalKickLeft;
    public Transform m_oPenaltyAreaLeft;
    public Collider m_oGoalInLeft;

    public Transform m_oCornerFarLeft;
    public Transform m_oCornerNearLeft;
    public Transform m_oCornerFarRight;
    public Transform m_oCornerNearRight;

    public Transform m_oKickOff;

    //—————————————————————————————————————— Arrays

    public Collider2D[] m_aoCollidersKickOffLeft;
    public Collider2D[] m_aoCollidersKickOffRight;
    public Collider2D[] m_aoFieldLimitsForTeam0;
    public Collider2D[] m_aoFieldLimitsForTeam1;
    public CircleCollider2D[] m_aoForbiddenZone;
    public Collider2D[] m_aoPenaltyLeft;
    public Collider2D[] m_aoPenaltyRight;


    //—————————————————————————————————————— VARIABLES

    [HideInInspector] public Rect  m_rGoalAreaLeft;
    [HideInInspector] public Rect  m_rGoalAreaRight;
    [HideInInspector] public Rect  m_rPenaltyAreaLeft;
    [HideInInspector] public Rect  m_rPenaltyAreaRight;
    [HideInInspector] public Rect  m_rField;

    [HideInInspector] public Vector2 m_vFieldSize;
    [HideInInspector] public Vector2 m_vFieldHalfSize;

    public float m_fPenaltyArcRadius = 9.15f;

    private const float CENTERZONE_X = 30f;
    private const float CENTERZONE_Y = 10f;

    [System.Flags]
    public enum eSide : int {
        Left  = 1,
        Right = 2,
        Near  = 4,
        Far   = 8,
    }

    //######################################################################## METHODS

    public void initialize() {
        // Width comes from the far corners' x gap and depth from the right corners' z gap; corners
        // at x = -52.5 and 52.5 give a width of 105 and a half width of 52.5.
        m_vFieldSize.x     = Mathf.Abs(m_oCornerFarRight.position.x - m_oCornerFarLeft.position.x);
        m_vFieldSize.y     = Mathf.Abs(m_oCornerFarRight.position.z - m_oCornerNearRight.position.z);
        m_vFieldHalfSize   = m_vFieldSize * 0.5f;

        // Until this runs, the sizes and rects stay zero, so the normalized distances divide by
        // zero and isInsideField matches nothing.
        InitRects();
    }

    void InitRects() {
        m_rGoalAreaLeft.xMin      = m_oCornerFarLeft.position.x;
        m_rGoalAreaLeft.xMax      = m_oGoalKickLeft.position.x;
        m_rGoalAreaLeft.yMin      = m_oGoalKickLeft.position.z;
        m_rGoalAreaLeft.yMax      = -m_oGoalKickLeft.position.z;

        m_rGoalAreaRight.xMin      = m_oGoalKickRight.position.x;
        m_rGoalAreaRight.xMax      = m_oCornerFarRight.position.x;
        m_rGoalAreaRight.yMin      = -m_oGoalKickRight.position.z;
        m_rGoalAreaRight.yMax      = m_oGoalKickRight.position.z;

        m_rPenaltyAreaLeft.xMin    = m_oCornerFarLeft.position.x;
        m_rPenaltyAreaLeft.xMax    = m_oPenaltyAreaLeft.position.x;
        // Penalty areas are mirrored about z = 0, so the marker's z acts as the half depth; this
        // relies on the field being centred on the world origin in z.
        m_rPenaltyAreaLeft.yMin    = -m_oPenaltyAreaLeft.position.z;
        m_rPenaltyAreaLeft.yMax    = m_oPenaltyAreaLeft.position.z;

        m_rPenaltyAreaRight.xMin   = m_oPenaltyAreaRight.position.x;
        m_rPenaltyAreaRight.xMax   = m_oCornerFarRight.position.x;
        m_rPenaltyAreaRight.yMin   = -m_oPenaltyAreaRight.position.z;
        m_rPenaltyAreaRight.yMax   = m_oPenaltyAreaRight.position.z;

        // World x maps to rect x and world z maps to rect y, matching the XZ vectors that callers
        // pass in.
        m_rField.xMin          = m_oCornerNearLeft.position.x;
        m_rField.xMax          = m_oCornerFarRight.position.x;
        m_rField.yMin          = m_oCornerNearLeft.position.z;
        m_rField.yMax          = m_oCornerFarRight.position.z;
    }

    public bool isCenterZone(PlayerEntity _oEntity)
    {
        Vector2 vPosition = _oEntity.m_vPosXZ;
        // True only within 10 units of a touchline and 30 units of one end line. With a 105 x 68
        // field (half 52.5 x 34), a team with the flag false qualifies at |y| > 24 and x < -22.5.
        if (Mathf.Abs(vPosition.y) > m_vFieldHalfSize.y - CENTERZONE_Y)
        {
            if (!_oEntity.m_oMyTeam.m_bLeftOrRightSide)
                return (vPosition.x < -m_vFieldHalfSize.x + CENTERZONE_X);
            else
                return (vPosition.x > m_vFieldHalfSize.x - CENTERZONE_X); //reversal area
        }

        return(false);
    }

    public float getDistanceToOppositeEnd(PlayerEntity _oPlayer) {
        // A true flag measures to the far-right corner's x and false to the far-left; only the x
        // axis counts, taken from the transform rather than m_vPosXZ.
        return(Mathf.Abs((_oPlayer.m_oMyTeam.m_bLeftOrRightSide ?  m_oCornerFarRight.position.x : m_oCornerFarLeft.position.x) - _oPlayer.transform.position.x));
    }

    public float getDistanceToOwnEnd(PlayerEntity _oPlayer) {
        return(Mathf.Abs((_oPlayer.m_oMyTeam.m_bLeftOrRightSide ?  m_oCornerFarLeft.position.x : m_oCornerFarRight.position.x) - _oPlayer.transform.position.x));
    }

    public float getDistanceToOwnEndNormalized(PlayerEntity _oPlayer) {
        // Lies between 0 and 1 while the player stands between the two end lines.
        return(getDistanceToOwnEnd(_oPlayer) / m_vFieldSize.x);
    }

    public float getDistanceToOppositeEndNormalized(PlayerEntity _oPlayer) {
        return(getDistanceToOppositeEnd(_oPlayer) / m_vFieldSize.x);
    }

    public Bounds getGoalBounds(bool _bLeft) {
        return(getGoalCollider(_bLeft).bounds);
    }

    public Collider getGoalCollider(bool _bLeft) {
        return(_bLeft ? m_oGoalInLeft : m_oGoalInRight);
    }

    public Vector3 getGoalPosition(eSide iSide) {
        Vector3 vPos  = ((iSide & eSide.Left) != 0 ? m_oGoalInLeft : m_oGoalInRight).transform.position;
                // Flattened to ground height so callers can compare it with player positions on
                // the plane.
                vPos.y = 0f;
                return(vPos);
    }

    public Transform getGoalTransform(eSide iSide) {
        return((iSide & eSide.Left) != 0 ? m_oGoalInLeft : m_oGoalInRight).transform;
    }

    public Vector3 getGoalSidePosition(eSide iSide) {
        Collider oGoal     = (iSide & eSide.Left)  != 0 ? m_oGoalInLeft : m_oGoalInRight;
        Vector3  vPosition = oGoal.bounds.center;
                 // Moves from the bounds centre by half the goal size: +x for Left, -x otherwise,
                 // and +z for Far, -z otherwise. Bounds centred at (-52, 1, 0) with size (2, 2,
                 // 7.32) and Left | Far give (-51, 0, 3.66).
                 vPosition.x += oGoal.bounds.size.x * ((iSide & eSide.Left) != 0 ? 0.5f : -0.5f);
                 vPosition.y =  0f;
                 vPosition.z += oGoal.bounds.size.z * ((iSide & eSide.Far)   != 0 ? 0.5f : -0.5f);
                 return(vPosition);
    }

    //############# FORBIDDEN ZONES

    public void checkForbiddenZones(Vector2 _vPrevious, PlayerEntity _oPlayer) {
         // Outside YANA mode, players are never pushed out.
         if (StateMachineSingleton<GameplayManager>.Instance.m_iMode != eGameplayMode.YANA) return;

         // FORBIDDEN ZONES
         Vector2 vMoveDir  = _oPlayer.posXZ() - _vPrevious;
         RaycastHit2D
         oHit              = Physics2D.CircleCast(_vPrevious, 0.6f, vMoveDir.normalized, vMoveDir.magnitude, _oPlayer.m_iTeamCollisions);
         if (oHit.collider != null) {
             // Puts the circle's centre where it touched the obstacle, then rebuilds velocity from
             // the corrected movement so that the next frame does not carry the blocked motion.
             _oPlayer.transform.position = (oHit.point + oHit.normal * 0.6f).toVector3xz();
             _oPlayer.m_vVelocity        = (_oPlayer.posXZ() - _vPrevious) / Time.deltaTime;
         }
    }

    public float GetGoalHalfSize()
    {
        // The world bounds are already scaled: this is the half width of getGoalBounds.
        return m_oGoalInLeft.bounds.size.z * 0.5f;
    }
	

    public bool isInsideField(Vector2 _vPosition, float _fExpandSize = 0)
    {
        // Only a positive margin goes through expand; zero or negative margins test the rect
        // unchanged.
        if (_fExpandSize > 0)
		    return m_rField.expand(_fExpandSize).Contains(_vPosition);
        else
            return m_rField.Contains(_vPosition);
    }

    public bool isInsideField(Vector3 _vPosition, float _fOffset = 0)
    {
        // Drops the height and tests the XZ projection.
        return (isInsideField(_vPosition.toVector2xz(),_fOffset));
    }

    //ForbiddenZone
    public void EnableForbiddenZone(Vector2 _vPos,float _fRadius,int _iTeamIndex)
    {
        // Only the first collider gets the new centre and radius before the array is enabled for
        // the given team index.
        m_aoForbiddenZone[0].offset = _vPos;
        m_aoForbiddenZone[0].radius = _fRadius;
        m_aoForbiddenZone.enableAndAssign(_iTeamIndex);
    }

    public void DisableForbiddenZones()
    {
        m_aoForbiddenZone.disable();
    }

}
