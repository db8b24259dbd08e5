/*
 * Builds a player entity entirely in code. The root gets PlayerEntity and its settings, a visual
 * branch with the animator and ball anchor, a charge bar and a debug display. buildPlayer then
 * calls buildPlayerEvents and buildPlayerStates, in that order. buildPlayerStates creates the move
 * and goalkeeper idle states before calling buildPlayerMotions, which needs them as the states
 * that motions return to. Every node is made through addChild, which parents without keeping world
 * position, so each offset given is local to its parent.
 */
using UnityEngine;
//====================================================================================================================
// The player prefab, built in code: the entity with its stats, animator, colliders, charge bar, events, and its
// state tree (actions, rig behaviours, hit / goalkeeper / control motions).
public static partial class Scenes
{
    //====================================================================================================================
    static T addChild<T>(Transform _oParent, string _sName) where T : Component
    {
        GameObject oObject = new GameObject(_sName);
        // Passing false to SetParent keeps the new object's local transform at identity under the
        // parent instead of preserving a world position.
        oObject.transform.SetParent(_oParent, false);
        return oObject.AddComponent<T>();
    }
    //====================================================================================================================
    static Transform addChild(Transform _oParent, string _sName, Vector3 _vLocalPosition = default)
    {
        GameObject oObject = new GameObject(_sName);
        oObject.transform.SetParent(_oParent, false);
        // The default offset is zero, which puts the node at the parent's origin.
        oObject.transform.localPosition = _vLocalPosition;
        return oObject.transform;
    }
    //====================================================================================================================
    static StateTransition addTransition(State _oState, float _fTime, State _oTarget)
    {
        // The transition sits on the state's own object and holds that state, a time and a target;
        // the three tackles use it to return to move.
        StateTransition oTransition = _oState.gameObject.AddComponent<StateTransition>();
        oTransition.m_oState = _oState;
        oTransition.m_fTime = _fTime;
        oTransition.m_oTargetState = _oTarget;
        return oTransition;
    }
    //====================================================================================================================
    public static PlayerEntity buildPlayer(Transform _oParent, string _sName, bool _bGoalkeeper = false)
    {
        GameObject oRoot = new GameObject(_sName);
        oRoot.transform.SetParent(_oParent, false);
        PlayerEntity oPlayer = oRoot.AddComponent<PlayerEntity>();
        oPlayer.m_iPlayerIndex = -1;
        // The goalkeeper flag is only stored here; field players and goalkeepers get the same body
        // and the full state tree, goalkeeper states included.
        oPlayer.m_bGoalkeeper = _bGoalkeeper;
        oPlayer.m_fMoveStickDeadZone = 0.2f;
        oPlayer.m_vMoveVector = new HOCVector2();
        oPlayer.stats = new PlayerStats();
        oPlayer.AIstats = new AIDifficulty();
        // Only the offside alert range is set here; the other AIDifficulty values stay as
        // constructed.
        oPlayer.AIstats.m_oOffsideOffsetAlert.m_vRange = new Vector2(0.5f, 2.0f);
        oPlayer.skills = new PlayerSkills();
        oPlayer.AIoptions = oRoot.AddComponent<AIOptionsManager>();
        oPlayer.m_oChangeDelayed = oRoot.AddComponent<ChangeStateDelayed>();
        oPlayer.m_fMaxControlHeight = 1.8f;

        // Body: visual, animator with the head look-at, hand anchor, charge bar, debug display.
        oPlayer.m_oVisual = addChild(oRoot.transform, "visual");
        oPlayer.m_oAnimator = addChild<Animator>(oPlayer.m_oVisual, "animator");
        oPlayer.m_oAnimator.gameObject.AddComponent<IKLookAt>();
        // The ball anchor sits 1.2 up and 0.4 along z from the visual's origin, and the charge
        // bar's fill sits 2.2 up from the charge bar.
        oPlayer.m_oBallAnchor = addChild(oPlayer.m_oVisual, "ballAnchor", new Vector3(0.0f, 1.2f, 0.4f));
        oPlayer.m_oChargeBarUI = addChild<ChargeBarUI>(oRoot.transform, "chargeBar");
        oPlayer.m_oChargeBarUI.m_oFill = addChild(oPlayer.m_oChargeBarUI.transform, "fill", Vector3.up * 2.2f);
        oPlayer.m_oVisualDebugState = addChild<StateVisualDebug>(oRoot.transform, "debugState");

        buildPlayerEvents(oPlayer);
        buildPlayerStates(oPlayer);
        return oPlayer;
    }
    //====================================================================================================================
    // Event groups played by PlayerEntity (outside the state tree, so only played on demand).
    static void buildPlayerEvents(PlayerEntity _oPlayer)
    {
        // The event groups hang under an events child of the root, apart from the state tree.
        Transform oEvents = addChild(_oPlayer.transform, "events");
        _oPlayer.m_oPrePassEvents = addChild(oEvents, "prePass");
        _oPlayer.m_oPreCenterPassEvents = addChild(oEvents, "preCenterPass");
        _oPlayer.m_oPreLobPassEvents = addChild(oEvents, "preLobPass");
        _oPlayer.m_oPreShotEvents = addChild(oEvents, "preShot");
        _oPlayer.m_oPreThroughEvents = addChild(oEvents, "preThrough");
        _oPlayer.m_oPreThrowInEvents = addChild(oEvents, "preThrowIn");
        _oPlayer.m_oThrowInEvents = addChild(oEvents, "throwIn");

        // pass and lobPass keep their components' own settings, while centerPass and shot change
        // theirs below.
        ExecutePass oPass = addChild<ExecutePass>(oEvents, "pass");
        _oPlayer.m_oPassEvents = oPass.transform;

        ExecuteLobPass oLob = addChild<ExecuteLobPass>(oEvents, "lobPass");
        _oPlayer.m_oLobPassEvents = oLob.transform;

        // The centre pass reuses the lob-pass component, switched to the Center kick with 30
        // degrees of elevation and a 60-degree aim angle.
        ExecuteLobPass oCenter = addChild<ExecuteLobPass>(oEvents, "centerPass");
        oCenter.m_iKick = eHitBall.Center;
        oCenter.m_fElevationDegrees = 30.0f;
        oCenter.m_fAimAngle = 60.0f;
        _oPlayer.m_oCenterPassEvents = oCenter.transform;

        // The shot is a pass aimed at goal, with speeds from 16 to 30 and 8 degrees of elevation.
        ExecutePass oShot = addChild<ExecutePass>(oEvents, "shot");
        oShot.m_iKick = eHitBall.Shot;
        oShot.m_bToGoal = true;
        oShot.m_vSpeedRange = new Vector2(16.0f, 30.0f);
        oShot.m_fElevationDegrees = 8.0f;
        _oPlayer.m_oShotEvents = oShot.transform;

        // The through component itself is kept, while the other event groups are kept only by
        // transform.
        _oPlayer.m_oExecuteThrough = addChild<ExecuteThrough>(oEvents, "through");
        _oPlayer.m_oThroughEvents = _oPlayer.m_oExecuteThrough.transform;
    }
    //====================================================================================================================
    static State addState(Transform _oParent, string _sName)
    {
        return addChild<State>(_oParent, _sName);
    }
    //====================================================================================================================
    static T addStateWith<T>(Transform _oParent, string _sName) where T : Behavior
    {
        // Adds the behaviour T to the same object as the new State, which is why
        // GetComponent<State>() on the returned behaviour finds its state.
        return addState(_oParent, _sName).gameObject.AddComponent<T>();
    }
    //====================================================================================================================
    static void buildPlayerStates(PlayerEntity _oPlayer)
    {
        StateMachine oMachine = addChild<StateMachine>(_oPlayer.transform, "states");
        oMachine.m_bUpdateByUnity = false;
        _oPlayer.m_oStateMachine = oMachine;
        _oPlayer.m_oUpdateAnimationVariables = oMachine.gameObject.AddComponent<UpdateAnimationVariables>();
        _oPlayer.m_oPlayerCollisions = oMachine.gameObject.AddComponent<PlayerCollisions>();

        State oActions = addState(oMachine.transform, "actions");
        _oPlayer.m_oActions = oActions;
        Transform oA = oActions.transform;
        // For gameStopped the State, not the behaviour, is kept, and it becomes the default child
        // of the actions state.
        _oPlayer.m_oGameStopped = addStateWith<PlayerGameStopped>(oA, "gameStopped").GetComponent<State>();
        oActions.m_oDefaultChildState = _oPlayer.m_oGameStopped;
        _oPlayer.m_oPlayerIdle = addState(oA, "idle");
        _oPlayer.m_oPlayerMove = addStateWith<PlayerMove>(oA, "move");
        // For move, both the behaviour and its state are kept. The state, oMove, is the target of
        // the tackle transitions and of the field-player motions.
        State oMove = _oPlayer.m_oPlayerMove.m_oState = _oPlayer.m_oPlayerMove.GetComponent<State>();
        _oPlayer.m_oPlayerMoveBall = addStateWith<PlayerMoveBall>(oA, "moveBall");
        _oPlayer.m_oPlayerDribble = addStateWith<PlayerDribble>(oA, "dribble");
        _oPlayer.m_oPlayerLosingMarker = addStateWith<PlayerLosingMarker>(oA, "losingMarker");
        _oPlayer.m_oPlayerReceivingBall = addStateWith<ReceivingBall>(oA, "receiving");
        // Receiving is the only rig state that is handed its player here.
        _oPlayer.m_oPlayerReceivingBall.m_oPlayer = _oPlayer;
        _oPlayer.m_oPlayerFollowFormation = addStateWith<PlayerFollowFormation>(oA, "followFormation");
        _oPlayer.m_oPlayerGoTo = addStateWith<PlayerGoTo>(oA, "goTo");
        _oPlayer.m_oPlayerBarrier = addStateWith<PlayerBarrier>(oA, "barrier");
        _oPlayer.m_oAICover = addStateWith<PlayerCover>(oA, "cover");
        _oPlayer.m_oPlayerThrowIn = addStateWith<PlayerThrowIn>(oA, "throwIn");
        _oPlayer.m_oChargingIdle = addStateWith<ChargingIdle>(oA, "chargingIdle");

        _oPlayer.m_oTackle = addStateWith<PlayerTackle>(oA, "tackle");
        // Tackles return to move after their time: 0.6 for the standing tackle, 1.0 for the slide
        // and 1.2 after a fall.
        _oPlayer.m_oTackle.m_oTransition = addTransition(_oPlayer.m_oTackle.GetComponent<State>(), 0.6f, oMove);
        _oPlayer.m_oTackleSlide = addStateWith<PlayerTackle>(oA, "tackleSlide");
        // The slide uses the same PlayerTackle component as the standing tackle and differs only
        // through these settings: slide on, speed 9, reach 1.4 and the animator trigger slide.
        _oPlayer.m_oTackleSlide.m_bSlide = true;
        _oPlayer.m_oTackleSlide.m_fSpeed = 9.0f;
        _oPlayer.m_oTackleSlide.m_fReach = 1.4f;
        _oPlayer.m_oTackleSlide.m_sTrigger = "slide";
        _oPlayer.m_oTackleSlide.m_oTransition = addTransition(_oPlayer.m_oTackleSlide.GetComponent<State>(), 1.0f, oMove);
        _oPlayer.m_oTackleFall = addStateWith<PlayerTackleFall>(oA, "tackleFall");
        _oPlayer.m_oTackleFall.m_oTransition = addTransition(_oPlayer.m_oTackleFall.GetComponent<State>(), 1.2f, oMove);

        _oPlayer.m_oGoalkeeperIdle = addStateWith<GoalkeeperIdle>(oA, "gkIdle");
        _oPlayer.m_oGoalkeeperMoveBall = addStateWith<GoalkeeperMoveBall>(oA, "gkMoveBall");
        _oPlayer.m_oGoalkeeperFastDeflect = addStateWith<GoalkeeperFastDeflect>(oA, "gkFastDeflect");
        _oPlayer.m_oGoalkeeperGoToBall = addStateWith<GoalkeeperGoToBall>(oA, "gkGoToBall");
        // Goalkeeper idle is the state the catch and dive motions return to.
        State oGkIdle = _oPlayer.m_oGoalkeeperIdle.GetComponent<State>();

        // Every rig behaviour points at the state on its object.
        foreach (Behavior oBehavior in oA.GetComponentsInChildren<Behavior>(true))
            if (!(oBehavior is State))
                oBehavior.m_oState = oBehavior.GetComponent<State>();

        // State is itself a Behavior, which is why the loop above skips it. The motion roots are
        // added after that loop, so no behaviour under them gets its state from it.
        _oPlayer.m_oMotionsHitRoot = addState(oA, "motionsHit");
        _oPlayer.m_oMotionsGkRoot = addState(oA, "motionsGK");
        _oPlayer.m_oMotionsControlRoot = addState(oA, "motionsControl");
        buildPlayerMotions(_oPlayer, oMove, oGkIdle);
    }
    //====================================================================================================================
    static PlayerMotion.AnimationAngle anim(string _sAnim, Vector3 _vHitOffset, float _fMaxVerticalDistance = 0.0f)
    {
        // A 0 to 360 degree range covers every approach angle, so each motion's single animation
        // applies from any direction.
        PlayerMotion.AnimationAngle oAnim = new PlayerMotion.AnimationAngle();
        oAnim.m_sAnim = _sAnim;
        oAnim.m_fAngleFrom = 0.0f;
        oAnim.m_fAngleTo = 360.0f;
        oAnim.m_vHitOffset = _vHitOffset;
        oAnim.m_fMaxVerticalDistance = _fMaxVerticalDistance;
        oAnim.m_bRightOrLeft = true;
        return oAnim;
    }
    //====================================================================================================================
    // A motion: [move] (run-up), [wait], anim (animation, position and rotation adjust, contact, own movement).
    static PlayerMotion addMotion(State _oRoot, string _sName, PlayerMotionType _iType, PlayerMotion.AnimationAngle _oAnim, float _fDuration, float _fHitTime, Vector2 _vVertical, Vector2 _vDistance, State _oAfter, bool _bMove)
    {
        PlayerMotion oMotion = addChild<PlayerMotion>(_oRoot.transform, _sName);
        oMotion.m_ePlayerMotionType = _iType;
        oMotion.m_aoAnims = new PlayerMotion.AnimationAngle[] { _oAnim };
        oMotion.m_fAnimDuration = _fDuration;
        oMotion.m_fHitTime = _fHitTime;
        // The foot counts as planted at three quarters of the hit time: the kick's 0.2 gives 0.15,
        // and the dives' 0.3 gives 0.225.
        oMotion.m_fTimeBeforeFootPlanted = _fHitTime * 0.75f;
        // Height stays at 1 from 0 to 1, while the distance curve rises linearly from 0 to 1 over
        // the same span.
        oMotion.m_oNormalizedHeight = AnimationCurve.Constant(0.0f, 1.0f, 1.0f);
        oMotion.m_vMinMaxVerticalMovement = _vVertical;
        oMotion.m_oNormalizedDistance = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
        oMotion.m_vDistance = _vDistance;

        // anim is created first, then move and wait are moved to sibling indexes 0 and 1, which
        // gives the order move, wait, anim.
        State oAnim = addState(oMotion.transform, "anim");
        if (_bMove)
        {
            State oMove = addState(oMotion.transform, "move");
            oMove.transform.SetSiblingIndex(0);
            oMove.gameObject.AddComponent<PlayerMoveToTarget>();
            // Both run-up states hand over to anim.
            oMotion.m_oMoveTransition = oMove.gameObject.AddComponent<PlayerMotionTransition>();
            oMotion.m_oMoveTransition.m_oState = oMove;
            oMotion.m_oMoveTransition.m_oTargetState = oAnim;

            State oWait = addState(oMotion.transform, "wait");
            oWait.transform.SetSiblingIndex(1);
            oMotion.m_oWaitTransition = oWait.gameObject.AddComponent<PlayerMotionTransition>();
            oMotion.m_oWaitTransition.m_oState = oWait;
            oMotion.m_oWaitTransition.m_oTargetState = oAnim;
        }
        oAnim.gameObject.AddComponent<PlayerAnimatorPlay>();
        oAnim.gameObject.AddComponent<PlayerMotionAdjustPosition>();
        oAnim.gameObject.AddComponent<PlayerMotionAdjustRotation>();
        oAnim.gameObject.AddComponent<PlayerMotionMove>();
        // Only CATCH motions get PlayerMotionCatch; HIT and CONTROL motions both get
        // PlayerMotionHit.
        if (_iType == PlayerMotionType.CATCH)
            oAnim.gameObject.AddComponent<PlayerMotionCatch>();
        else
            oAnim.gameObject.AddComponent<PlayerMotionHit>();
        // When the animation ends, the motion hands over to _oAfter, which is either the move
        // state or goalkeeper idle.
        oMotion.m_oAnimationFinishedTransition = oAnim.gameObject.AddComponent<PlayerMotionTransition>();
        oMotion.m_oAnimationFinishedTransition.m_oState = oAnim;
        oMotion.m_oAnimationFinishedTransition.m_oTargetState = _oAfter;
        return oMotion;
    }
    //====================================================================================================================
    static void buildPlayerMotions(PlayerEntity _oPlayer, State _oMove, State _oGkIdle)
    {
        // Kick: duration 0.5 with contact at 0.2, vertical movement from -0.1 to 0.4 and distance
        // from 0 to 0.5. It returns to move, has a run-up, and serves shots, passes, lobs and
        // through balls.
        PlayerMotion oKick = addMotion(_oPlayer.m_oMotionsHitRoot, "kick", PlayerMotionType.HIT, anim("kick", new Vector3(0.1f, 0.1f, 0.5f)), 0.5f, 0.2f, new Vector2(-0.1f, 0.4f), new Vector2(0.0f, 0.5f), _oMove, true);
        oKick.m_sMotionHitTypes = new PlayerMotion.MotionHitTypes { m_bShoot = true, m_bPass = true, m_bLob = true, m_bThrough = true };

        PlayerMotion oVolley = addMotion(_oPlayer.m_oMotionsHitRoot, "volley", PlayerMotionType.HIT, anim("volley", new Vector3(0.1f, 0.6f, 0.5f), 0.8f), 0.6f, 0.25f, new Vector2(-0.1f, 0.3f), new Vector2(0.0f, 0.5f), _oMove, true);
        // The volley takes the kick's hit types, is limited to volleys, and is given priority 1.
        oVolley.m_sMotionHitTypes = oKick.m_sMotionHitTypes;
        oVolley.m_ePlayerMotionHitWhen = PlayerMotionHitWhen.VOLLEY;
        oVolley.m_fPriority = 1.0f;

        // The centre catch returns to goalkeeper idle and allows the widest vertical movement,
        // from -0.4 to 1.0.
        PlayerMotion oCatch = addMotion(_oPlayer.m_oMotionsGkRoot, "catchCenter", PlayerMotionType.CATCH, anim("gkCatch", new Vector3(0.0f, 0.5f, 0.5f), 0.7f), 0.8f, 0.25f, new Vector2(-0.4f, 1.0f), new Vector2(0.0f, 1.0f), _oGkIdle, true);
        oCatch.m_eDirectionGK = PlayerMotionDirectionGK.CENTER;
        // i = 0 builds the left dive and i = 1 the right. They use mirrored animation names and a
        // hit offset x of -1.2 or 1.2, with the same timing and ranges.
        for (int i = 0; i < 2; i++)
        {
            bool bLeft = i == 0;
            PlayerMotion oDive = addMotion(_oPlayer.m_oMotionsGkRoot, bLeft ? "diveLeft" : "diveRight", PlayerMotionType.CATCH, anim(bLeft ? "gkDiveLeft" : "gkDiveRight", new Vector3(bLeft ? -1.2f : 1.2f, 0.5f, 0.3f), 0.8f), 1.0f, 0.3f, new Vector2(-0.4f, 0.9f), new Vector2(0.5f, 1.5f), _oGkIdle, true);
            oDive.m_eDirectionGK = bLeft ? PlayerMotionDirectionGK.LEFT : PlayerMotionDirectionGK.RIGHT;
            // m_bDeflectOrCatch is turned off only for the dives; the centre catch keeps its
            // default.
            oDive.m_bDeflectOrCatch = false;
            oDive.m_fPriority = 1.0f;
        }

        // Control motions have no run-up, so they hold only the anim state. The chest control has
        // a higher hit offset, 0.6, and is given priority 1.
        addMotion(_oPlayer.m_oMotionsControlRoot, "controlGround", PlayerMotionType.CONTROL, anim("control", new Vector3(0.0f, 0.1f, 0.5f)), 0.4f, 0.15f, new Vector2(-0.1f, 0.5f), new Vector2(0.0f, 0.3f), _oMove, false);
        PlayerMotion oChest = addMotion(_oPlayer.m_oMotionsControlRoot, "controlChest", PlayerMotionType.CONTROL, anim("controlChest", new Vector3(0.0f, 0.6f, 0.4f), 0.8f), 0.5f, 0.2f, new Vector2(0.0f, 0.4f), new Vector2(0.0f, 0.3f), _oMove, false);
        oChest.m_fPriority = 1.0f;
    }
}
