/*
 * Static helpers for gameplay: the match ball reference, ground distances, kicking and spin,
 * ball-to-body contact, the search for where a player can first meet a moving ball, and rival
 * proximity along a run. It also covers field-position ratios, 0..100 value helpers, clock text
 * and switching the 2D blockers between team layers. The ball queries read the ball's predicted
 * point array and its PERIOD, so they work on the flight as last predicted.
 */
using UnityEngine;

/// <summary>
/// Gameplay helpers: the match ball, ground positions, kicks, ball-reach searches and the 2D
/// blockers that keep a team out of an area.
/// </summary>
public static class GameUtils
{
    // Layers of the 2D blockers: one a team, one for everybody. A player collides with his team's and the common one.
    public const int TEAM0_BLOCKERS_LAYER = 11;
    public const int TEAM1_BLOCKERS_LAYER = 12;
    public const int ALL_TEAMS_BLOCKERS_LAYER = 13;

    // Height of a player's body for ball contacts.
    const float BODY_HEIGHT = 1.8f;

    /// <summary>
    /// Read by ballCollidesWithPlayer, so it must be assigned before that is called.
    /// </summary>
    public static BallEntity ball;

    //====================================================================================================================
    public static Vector2 posXZ(this GameEntity _oEntity)
    {
        // Extension form of m_vPosXZ, so any entity can be written as oEntity.posXZ().
        return _oEntity.m_vPosXZ;
    }
    //====================================================================================================================
    public static float distance(GameEntity _oEntity, Vector2 _vPos)
    {
        // Ground distance only; height plays no part.
        return (_oEntity.m_vPosXZ - _vPos).magnitude;
    }
    //====================================================================================================================
    public static int getTeamCollisionsMask(int _iTeamIndex)
    {
        // Team 0 gives (1<<11)|(1<<13) = 2048+8192 = 10240. Any index other than 0 uses the team-1
        // layer.
        return (1 << (_iTeamIndex == 0 ? TEAM0_BLOCKERS_LAYER : TEAM1_BLOCKERS_LAYER)) | (1 << ALL_TEAMS_BLOCKERS_LAYER);
    }
    //====================================================================================================================
    // Kicks the ball: the velocity and the effect (x side, y up, z forward, relative to the kick) are set and the flight is predicted.
    public static void shot(BallEntity _oBall, PlayerEntity _oPlayer, Vector3 _vVelocity, Vector3 _vEffect, eChargeBarState _iState = eChargeBarState.None)
    {
        _oBall.m_bExternalUpdate = false;
        _oBall.m_vVelocity = _vVelocity;
        // The effect is oriented by the ground direction of the velocity, not by the player's
        // facing.
        _oBall.setRelativeEffectForce(_vEffect, _vVelocity.toVector2xz());
        _oBall.executeShot(_oPlayer, _iState);
    }
    //====================================================================================================================
    public static Vector3 calculateEffect(Vector3 _vRelativeEffect, Vector3 _vDirection)
    {
        // The direction is flattened so the spin axes stay level even for a lofted kick. A
        // vertical or zero direction has no forward axis and gives no effect.
        Vector3 vForward = _vDirection.toYAt(0.0f);
        if (vForward.isZero())
            return Vector3.zero;

        vForward.Normalize();
        // up × forward points to the right: forward (0,0,1) gives right (1,0,0), so a relative
        // effect (1,0,0) becomes +x.
        Vector3 vRight = Vector3.Cross(Vector3.up, vForward);
        return vRight * _vRelativeEffect.x + Vector3.up * _vRelativeEffect.y + vForward * _vRelativeEffect.z;
    }
    //====================================================================================================================
    public static Bounds GetOwnGoalBounds(PlayerEntity _oPlayer)
    {
        return SceneSingleton<FieldManager>.Instance.getGoalBounds(_oPlayer.m_oMyTeam.m_bLeftOrRightSide);
    }
    //====================================================================================================================
    // The player whose body the ball is running into, with the contact filled in his PlayerCollisions; null if none.
    // The last kicker is left out just after his own kick.
    public static PlayerEntity ballCollidesWithPlayer()
    {
        // A held or owned ball touches nobody.
        if (ball.m_bInHands || ball.m_oPlayerOwner != null)
            return null;

        Vector3 vBall = ball.transform.position;
        foreach (PlayerEntity oPlayer in StateMachineSingleton<GameplayManager>.Instance.m_aoPlayers)
        {
            // For 0.5 s after a kick the kicker is passed over, so the ball does not hit the body
            // it just left.
            if (oPlayer == ball.m_oLastPlayerWhoTouchMe && GameplayManager.GameTime - ball.m_fHitTime < 0.5f)
                continue;
            // A ball above head height plus its radius can reach no body.
            if (vBall.y > BODY_HEIGHT + ball.m_fRadius)
                continue;

            Vector3 vAxis = oPlayer.transform.position;
            // Each body is a vertical cylinder, so only the horizontal offset from the player's
            // axis counts.
            Vector3 vToBall = (vBall - vAxis).toYAt(0.0f);
            // The cylinder radius is half of CONTACT_RADIUS.
            float fRadius = oPlayer.stats.CONTACT_RADIUS * 0.5f;
            // A ball exactly on the axis has no normal and is skipped.
            if (vToBall.magnitude > fRadius + ball.m_fRadius || vToBall.isZero())
                continue;

            Vector3 vNormal = vToBall.normalized;
            // Only a ball moving toward the axis collides. One already moving away is ignored, so
            // it is not hit again while leaving the body.
            if (Vector3.Dot(ball.m_vVelocity, vNormal) >= 0.0f)
                continue;

            oPlayer.m_oPlayerCollisions.m_vCollisionNormal = vNormal;
            // The contact point lies on the cylinder surface at the ball's height.
            oPlayer.m_oPlayerCollisions.m_vCollisionPoint = vAxis.toYAt(vBall.y) + vNormal * fRadius;
            // Players are tested in list order and the first contact wins.
            return oPlayer;
        }
        return null;
    }
    //====================================================================================================================
    // Walks the ball's predicted path for the earliest point where the ball is inside the height window and the
    // player can be at the point minus his hit offset (within _fMaxMovement) _fHitTime before the ball gets there.
    // Times are from now.
    public static bool fastestPointToBall(PlayerEntity _oPlayer, BallEntity _oBall, out Vector2 _vMovePos, out Vector3 _vBallPos, out float _fMovingTime, out float _fBallTime, float _fMaxSpeed, Vector2 _vHitOffsetXZ, float _fMaxHeight, float _fMinHeight, float _fHitTime, float _fMaxMovement, bool _bExact)
    {
        _vMovePos = Vector2.zero;
        _vBallPos = Vector3.zero;
        _fMovingTime = 0.0f;
        _fBallTime = 0.0f;

        // A stopped or held ball is treated as a single point at its current position.
        bool bStopped = _oBall.m_vVelocity.isZero() || _oBall.m_bInHands;
        // The search ends at m_iLastPredictedPoint when that is above 0, else at the last point in
        // the array.
        int iLast = bStopped ? 0 : (_oBall.m_iLastPredictedPoint > 0 ? _oBall.m_iLastPredictedPoint : _oBall.m_avPoints.Length - 1);
        // Clamping the start to iLast makes the loop run at least once.
        int iFirst = bStopped ? 0 : Mathf.Min(_oBall.getCurrentPoint(), iLast);
        Vector3 vRest = bStopped ? _oBall.transform.position : _oBall.m_avPoints[iLast];

        for (int i = iFirst; i <= iLast; i++)
        {
            Vector3 vPoint = bStopped ? vRest : _oBall.m_avPoints[i];
            if (vPoint.y > _fMaxHeight || vPoint.y < _fMinHeight)
                continue;

            // Time counts from the current point in PERIOD steps; with a PERIOD of 0.02, ten steps
            // ahead is 0.2 s.
            float fBallTime = (i - iFirst) * _oBall.PERIOD;
            // The player stands away from the ball by his hit offset.
            Vector2 vMovePos = vPoint.toVector2xz() - _vHitOffsetXZ;
            float fMovingTime = timeToReach(_oPlayer, vMovePos, _fMaxSpeed, _fMaxMovement, _bExact);

            // A ball at rest waits for the player.
            if (fMovingTime + _fHitTime <= fBallTime || i == iLast && (bStopped || _oBall.m_iLastPredictedPoint > 0))
            {
                _vMovePos = vMovePos;
                _vBallPos = vPoint;
                _fMovingTime = fMovingTime;
                // On a late accept the ball time is raised to when the player can hit it: ball
                // 0.3, moving 0.6, hit 0.1 gives 0.7.
                _fBallTime = Mathf.Max(fBallTime, fMovingTime + _fHitTime);
                return true;
            }
        }
        return false;
    }
    //====================================================================================================================
    static float timeToReach(PlayerEntity _oPlayer, Vector2 _vTarget, float _fMaxSpeed, float _fMaxMovement, bool _bExact)
    {
        // The exact path passes _fMaxMovement on, never below 0.1.
        if (_bExact)
            return _oPlayer.timeToReachTarget(_vTarget, Mathf.Max(_fMaxMovement, 0.1f), _fMaxSpeed);

        // The cheap path aims short by the slack: 5 away with 1 of slack aims 4 along the straight
        // line. Less than 0.1 left counts as already there, time 0.
        float fDistance = Mathf.Max(0.0f, (_oPlayer.m_vPosXZ - _vTarget).magnitude - _fMaxMovement);
        return fDistance < 0.1f ? 0.0f : _oPlayer.timeToReachTargetCheap(_oPlayer.m_vPosXZ + (_vTarget - _oPlayer.m_vPosXZ).normalized * fDistance, _fMaxSpeed);
    }
    //====================================================================================================================
    public static bool belongsTo(ePredictedPossession _iPossession, PlayerEntity _oPlayer)
    {
        // Team1 belongs to team index 0 and Team2 to index 1; any other value belongs to nobody.
        return (_iPossession == ePredictedPossession.Team1 && _oPlayer.m_oMyTeam.m_iTeamIndex == 0) ||
               (_iPossession == ePredictedPossession.Team2 && _oPlayer.m_oMyTeam.m_iTeamIndex == 1);
    }
    //====================================================================================================================
    // Distance from the segment the player would run (_fDistance along _vDirection) to the nearest rival.
    public static float distanceToOpponentInTrajectoryCheap(PlayerEntity _oPlayer, Vector2 _vDirection, float _fDistance)
    {
        Vector2 vStart = _oPlayer.m_vPosXZ;
        Vector2 vEnd = vStart + _vDirection.normalized * _fDistance;
        return Mathf.Sqrt(getSqrDistanceFromSegmentToPlayer(vStart, vEnd, _oPlayer.m_oMyTeam.getRivalTeam().m_aoPlayers));
    }
    //====================================================================================================================
    public static float getSqrDistanceFromSegmentToPlayer(Vector2 _vStart, Vector2 _vEnd, PlayerEntity[] _aoPlayers)
    {
        // With no rivals this stays float.MaxValue, and its square root is a huge distance.
        float fMin = float.MaxValue;
        for (int i = 0; i < _aoPlayers.Length; i++)
            fMin = Mathf.Min(fMin, _aoPlayers[i].m_vPosXZ.getSqrDistanceToSegment(_vStart, _vEnd));
        return fMin;
    }
    //====================================================================================================================
    // Unit direction from the player to the goal his team attacks.
    public static Vector2 getRivalGoalDirection(PlayerEntity _oPlayer)
    {
        // Uses the rival team's goal position, which is the goal this player's team attacks.
        return (_oPlayer.m_oMyTeam.getRivalTeam().getGoalPosition().toVector2xz() - _oPlayer.m_vPosXZ).normalized;
    }
    //====================================================================================================================
    // 0 on the team's own goal line, 1 on the other one.
    public static float getDistanceToEndFieldNormalized(GameEntity _oEntity, TeamEntity _oTeam)
    {
        FieldManager oField = SceneSingleton<FieldManager>.Instance;
        // Measured on x only, from the team's own goal, as a fraction of the field length: 30 from
        // it on a 100-long field gives 0.3. Points behind either goal line clamp to 0 or 1.
        return Mathf.Clamp01(Mathf.Abs(_oTeam.getGoalPosition().x - _oEntity.m_vPosXZ.x) / oField.m_vFieldSize.x);
    }
    //====================================================================================================================
    // Direction toward the end the player's team defends.
    public static Vector2 getToFieldEndDirection(PlayerEntity _oPlayer)
    {
        return -_oPlayer.m_oMyTeam.getAttackDirection().toVector2xz();
    }
    //====================================================================================================================
    public static float clamp100(float _f)
    {
        return Mathf.Clamp(_f, 0.0f, 100.0f);
    }
    //====================================================================================================================
    public static float interpolate100(Vector2 _vRange, float _fT)
    {
        // Example: range (2,6) at 25 gives 3; Lerp clamps _fT outside 0..100 to the range ends.
        return Mathf.Lerp(_vRange.x, _vRange.y, _fT / 100.0f);
    }
    //====================================================================================================================
    public static string secondsToFormatedString(float _fSeconds)
    {
        // Fractions are dropped and negatives show 00:00: 125.9 gives 02:05. Over 99 minutes the
        // field just widens.
        int iSeconds = Mathf.Max(0, (int)_fSeconds);
        return string.Format("{0:00}:{1:00}", iSeconds / 60, iSeconds % 60);
    }
    //====================================================================================================================
    // Turns the blockers on for one team only.
    public static void enableAndAssign(this Collider2D[] _aoColliders, int _iTeamIndex)
    {
        // Index 0 takes the team-0 layer; any other index takes team 1.
        setBlockers(_aoColliders, _iTeamIndex == 0 ? TEAM0_BLOCKERS_LAYER : TEAM1_BLOCKERS_LAYER);
    }
    //====================================================================================================================
    public static void enableAndAssignAllTeams(Collider2D[] _aoColliders)
    {
        setBlockers(_aoColliders, ALL_TEAMS_BLOCKERS_LAYER);
    }
    //====================================================================================================================
    static void setBlockers(Collider2D[] _aoColliders, int _iLayer)
    {
        foreach (Collider2D oCollider in _aoColliders)
        {
            // The layer decides which team's mask includes the blocker, so it is set every time
            // the blocker is turned on.
            oCollider.gameObject.layer = _iLayer;
            oCollider.enabled = true;
        }
    }
    //====================================================================================================================
    public static void disable(this Collider2D[] _aoColliders)
    {
        // Disabled blockers keep their layer until the next enable call reassigns it.
        foreach (Collider2D oCollider in _aoColliders)
            oCollider.enabled = false;
    }
}
