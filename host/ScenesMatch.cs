/*
 * Builds the gameplay scenes entirely in code. A root "Gameplay" object holds the pitch geometry,
 * the ball, the AI and difficulty managers, the camera, the crowd and the HUD, while the two
 * teams, the match manager and the pause menu are separate objects. buildStadium and
 * buildPrototype differ only in whether a MatchMode or a PrototypeMode is added. Small helpers
 * (marker, box, blocker, state, after, whenDone, call, show, crowd) create child objects and
 * components, so each builder reads as a description of the scene. The match flow is a set of
 * State objects joined by transitions, running from SetUp to MatchEnd, which reveals the result
 * screen, and some built objects are also kept in static fields.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using TMPro;
//====================================================================================================================
// The match scenes: the stadiums and the training prototype. Each holds the pitch with its markers, goals and
// blockers, team1/team2 with eleven players each, the ball, the camera, the match manager with its states, the
// pause menu, the crowd and the HUD.
public static partial class Scenes
{
    /// <summary>
    /// Scene names of the stadiums; buildStadium takes no scene name and builds the same content
    /// for any of them.
    /// </summary>
    public static readonly string[] STADIUMS = { "Stadium_01", "Stadium_02", "Stadium_03", "Stadium_04" };
    public const string PROTOTYPE = "prototype";
    public const string PROTOTYPE_PATH = "scenes/gameplay/prototype";

    /// <summary>
    /// Half of a 105 m by 68 m pitch: the goal lines lie at x = ±52.5 and the touchlines at z =
    /// ±34, with the centre spot at the origin.
    /// </summary>
    const float HALF_LENGTH = 52.5f;
    const float HALF_WIDTH = 34.0f;
    /// <summary>
    /// A 7.32 m by 2.44 m goal mouth, centred on z = 0 at each goal line.
    /// </summary>
    const float GOAL_HALF_WIDTH = 3.66f;
    const float GOAL_HEIGHT = 2.44f;

    // The pause menu's screen, for tests.
    public static GameObject s_oPauseScreen;
    /// <summary>
    /// Clicking it calls the manager's restartMatch; it is wired in buildPauseMenu.
    /// </summary>
    public static Button s_oRestartButton;
    // The full-time screen, its result text and its Continue button, for the start and tests.
    public static GameObject s_oResultScreen;
    /// <summary>
    /// These statics get new objects on every build, so they point at the most recently built match
    /// scene.
    /// </summary>
    public static TextMeshProUGUI s_oResultText;
    public static Button s_oContinueButton;
    //====================================================================================================================
    public static void buildStadium()
    {
        // A stadium is the full match scene with a MatchMode.
        buildMatchScene(false);
    }
    //====================================================================================================================
    public static void buildPrototype()
    {
        // The prototype is the same scene with a PrototypeMode in place of the MatchMode.
        buildMatchScene(true);
    }
    //====================================================================================================================
    static void buildMatchScene(bool _bPrototype)
    {
        // Pitch, ball, AI, camera, crowd and HUD hang under this root; the teams, the match
        // manager and the pause menu are added with no parent transform given.
        GameObject oScene = new GameObject("Gameplay");
        Transform oRoot = oScene.transform;

        buildField(oRoot);
        BallEntity oBall = buildBall(oRoot);
        // Index 0 lines team1's waiting players up on the -x side, index 1 puts team2's on +x.
        buildTeam("team1", 0);
        buildTeam("team2", 1);
        buildMatchAI(oRoot);

        // Both mode types are held as GameplayMode and m_iMode is set to YANA for either, so the
        // prototype differs from a stadium only by the component type.
        GameplayMode oMode = _bPrototype ? add<PrototypeMode>("PrototypeMode", oRoot) : add<MatchMode>("MatchMode", oRoot);
        oMode.m_iMode = eGameplayMode.YANA;

        add<CombatManager>("CombatManager", oRoot);
        buildAIDifficulty(oRoot);
        buildCamera(oRoot);
        buildCrowd(oRoot);
        buildHUD(oRoot);
        // Last: its start sets the match up, once every other object is awake.
        GameplayManager oManager = buildGameplayManager();
        // The pause menu takes the manager so that its Restart button can call restartMatch.
        buildPauseMenu(oManager);
    }
    //====================================================================================================================
    static Transform marker(string _sName, Transform _oParent, Vector3 _vPosition)
    {
        // SetParent keeps local values (worldPositionStays false) and position is then set in
        // world space, so the given point is a world position whatever the parent's transform.
        Transform oMarker = new GameObject(_sName).transform;
        oMarker.SetParent(_oParent, false);
        oMarker.position = _vPosition;
        return oMarker;
    }
    //====================================================================================================================
    static BoxCollider box(string _sName, Transform _oParent, Vector3 _vCenter, Vector3 _vSize, int _iLayer)
    {
        // As in marker, the centre is a world position while size is in the collider's local
        // space; the layer goes on the whole GameObject.
        BoxCollider oBox = add<BoxCollider>(_sName, _oParent);
        oBox.transform.position = _vCenter;
        oBox.size = _vSize;
        oBox.gameObject.layer = _iLayer;
        return oBox;
    }
    //====================================================================================================================
    static BoxCollider2D blocker(string _sName, Transform _oParent, Vector2 _vCenter, Vector2 _vSize)
    {
        BoxCollider2D oBox = add<BoxCollider2D>(_sName, _oParent);
        // The object stays at its parent's origin and the rectangle is placed by the collider
        // offset; its y carries the pitch's z, so Vector2(44.25, 20.16) sits over x 44.25, z
        // 20.16.
        oBox.offset = _vCenter;
        oBox.size = _vSize;
        // Created disabled, so a blocker has no effect until it is enabled.
        oBox.enabled = false;
        return oBox;
    }
    //====================================================================================================================
    // A 105 x 68 pitch on XZ: markers, ground, goals (the trigger box behind the line, posts, bar and net) and the
    // 2D blockers of the restarts.
    static FieldManager buildField(Transform _oRoot)
    {
        FieldManager oField = add<FieldManager>("Field", _oRoot);
        Transform oT = oField.transform;

        // Far corners are at +z and near corners at -z; Left is the -x end, where GoalLeft stands.
        oField.m_oCornerFarLeft = marker("CornerFarLeft", oT, new Vector3(-HALF_LENGTH, 0, HALF_WIDTH));
        oField.m_oCornerNearLeft = marker("CornerNearLeft", oT, new Vector3(-HALF_LENGTH, 0, -HALF_WIDTH));
        oField.m_oCornerFarRight = marker("CornerFarRight", oT, new Vector3(HALF_LENGTH, 0, HALF_WIDTH));
        oField.m_oCornerNearRight = marker("CornerNearRight", oT, new Vector3(HALF_LENGTH, 0, -HALF_WIDTH));
        oField.m_oKickOff = marker("KickOff", oT, Vector3.zero);
        // The penalty spots are 11 m in from each goal line, at x = -41.5 and 41.5.
        oField.m_oPenaltyLeft = marker("PenaltyLeft", oT, new Vector3(-HALF_LENGTH + 11.0f, 0, 0));
        oField.m_oPenaltyRight = marker("PenaltyRight", oT, new Vector3(HALF_LENGTH - 11.0f, 0, 0));
        // The goal-area markers have opposite z signs (FieldManager.InitRects mirrors them).
        oField.m_oGoalKickLeft = marker("GoalKickLeft", oT, new Vector3(-HALF_LENGTH + 5.5f, 0, -9.16f));
        // 9.16 is the goal half width 3.66 plus 5.5, so these are goal-area corners 5.5 m out from
        // the line.
        oField.m_oGoalKickRight = marker("GoalKickRight", oT, new Vector3(HALF_LENGTH - 5.5f, 0, 9.16f));
        // Penalty-area corners 16.5 m out, at x = ±36 and z = 20.16 (3.66 + 16.5); unlike the
        // goal-area pair, both take the same +z sign.
        oField.m_oPenaltyAreaLeft = marker("PenaltyAreaLeft", oT, new Vector3(-HALF_LENGTH + 16.5f, 0, 20.16f));
        oField.m_oPenaltyAreaRight = marker("PenaltyAreaRight", oT, new Vector3(HALF_LENGTH - 16.5f, 0, 20.16f));

        // A 200 by 150 slab, larger than the 105 by 68 pitch, centred 0.5 below the origin so its
        // top face lies at y = 0.
        box("Ground", oT, new Vector3(0, -0.5f, 0), new Vector3(200, 1, 150), LayerManager.groundLayer);
        // The side sign picks the end: -1 builds the goal on x = -52.5, +1 on x = 52.5.
        oField.m_oGoalInLeft = buildGoal("GoalLeft", oT, -1.0f);
        oField.m_oGoalInRight = buildGoal("GoalRight", oT, 1.0f);

        // Kick-off: each team is held in its own half, out of the centre circle's far side.
        oField.m_aoCollidersKickOffLeft = new Collider2D[] { blocker("KickOffLeftBlock", oT, new Vector2(30.1f, 0), new Vector2(60, 90)) };
        // The left block is centred at x = 30.1 with width 60, so it spans x 0.1 to 60.1, the
        // whole right half and past the goal line; the right block mirrors it over -60.1 to -0.1,
        // and the height 90 covers the full 68 m width.
        oField.m_aoCollidersKickOffRight = new Collider2D[] { blocker("KickOffRightBlock", oT, new Vector2(-30.1f, 0), new Vector2(60, 90)) };
        // Empty arrays: neither team gets any field-limit colliders.
        oField.m_aoFieldLimitsForTeam0 = new Collider2D[0];
        oField.m_aoFieldLimitsForTeam1 = new Collider2D[0];
        // The forbidden zone is a single circle, disabled like the blockers, with its radius and
        // offset left as created.
        CircleCollider2D oZone = add<CircleCollider2D>("ForbiddenZone", oT);
        oZone.enabled = false;
        oField.m_aoForbiddenZone = new CircleCollider2D[] { oZone };
        // Penalty: thin walls round each penalty area keep everyone else outside.
        oField.m_aoPenaltyLeft = penaltyWalls("PenaltyLeftWall", oT, -1.0f);
        oField.m_aoPenaltyRight = penaltyWalls("PenaltyRightWall", oT, 1.0f);
        return oField;
    }
    //====================================================================================================================
    static Collider2D[] penaltyWalls(string _sName, Transform _oParent, float _fSide)
    {
        // Worked for _fSide = 1: the front wall stands at x = 36, the penalty-area edge, and the
        // side walls are centred at x = 44.25, halfway between 36 and the goal line at 52.5.
        float fFront = (HALF_LENGTH - 16.5f) * _fSide;
        float fMid = (HALF_LENGTH - 8.25f) * _fSide;
        // The front wall is 40.32 long, twice 20.16, so it spans the area's width; the two side
        // walls are 16.5 long at z = ±20.16, so with the goal line they close the area on all
        // sides, each wall 0.2 thick.
        return new Collider2D[]
        {
            blocker(_sName + "Front", _oParent, new Vector2(fFront, 0), new Vector2(0.2f, 40.32f)),
            blocker(_sName + "Far", _oParent, new Vector2(fMid, 20.16f), new Vector2(16.5f, 0.2f)),
            blocker(_sName + "Near", _oParent, new Vector2(fMid, -20.16f), new Vector2(16.5f, 0.2f)),
        };
    }
    //====================================================================================================================
    // The goal trigger (the box behind the line that counts a goal), the posts and bar (wood) and the net.
    static Collider buildGoal(string _sName, Transform _oParent, float _fSide)
    {
        // fLine is the goal line; the goal box is centred one metre behind it, so with depth 2 it
        // spans from the line to 2 m beyond, 2.44 high and 7.32 wide, on layer 0.
        float fLine = HALF_LENGTH * _fSide;
        BoxCollider oGoal = box(_sName, _oParent, new Vector3(fLine + _fSide, GOAL_HEIGHT * 0.5f, 0), new Vector3(2, GOAL_HEIGHT, GOAL_HALF_WIDTH * 2), 0);
        Transform oT = oGoal.transform;
        // The posts are 0.12 thick and centred 0.06 outside the goal half width, so their inner
        // faces sit exactly at z = ±3.66; posts, bar and net are children of the goal box but
        // placed in world space.
        box("PostFar", oT, new Vector3(fLine, GOAL_HEIGHT * 0.5f, GOAL_HALF_WIDTH + 0.06f), new Vector3(0.12f, GOAL_HEIGHT, 0.12f), LayerManager.woodLayer);
        box("PostNear", oT, new Vector3(fLine, GOAL_HEIGHT * 0.5f, -GOAL_HALF_WIDTH - 0.06f), new Vector3(0.12f, GOAL_HEIGHT, 0.12f), LayerManager.woodLayer);
        // The bar's centre is at 2.44 + 0.06 and its length of 7.32 + 0.24 reaches across both
        // posts.
        box("Bar", oT, new Vector3(fLine, GOAL_HEIGHT + 0.06f, 0), new Vector3(0.12f, 0.12f, GOAL_HALF_WIDTH * 2 + 0.24f), LayerManager.woodLayer);
        // The back net stands 2.1 m behind the line, just past the 2 m goal box, and the top and
        // side nets lie just outside the box's other faces, so the net encloses the box.
        box("NetBack", oT, new Vector3(fLine + 2.1f * _fSide, GOAL_HEIGHT * 0.5f, 0), new Vector3(0.2f, GOAL_HEIGHT, GOAL_HALF_WIDTH * 2), LayerManager.goalNetLayer);
        box("NetTop", oT, new Vector3(fLine + _fSide, GOAL_HEIGHT + 0.1f, 0), new Vector3(2, 0.2f, GOAL_HALF_WIDTH * 2), LayerManager.goalNetLayer);
        box("NetFar", oT, new Vector3(fLine + _fSide, GOAL_HEIGHT * 0.5f, GOAL_HALF_WIDTH + 0.2f), new Vector3(2, GOAL_HEIGHT, 0.2f), LayerManager.goalNetLayer);
        box("NetNear", oT, new Vector3(fLine + _fSide, GOAL_HEIGHT * 0.5f, -GOAL_HALF_WIDTH - 0.2f), new Vector3(2, GOAL_HEIGHT, 0.2f), LayerManager.goalNetLayer);
        // The returned box, not a post or a net piece, becomes the field's goal-in collider.
        return oGoal;
    }
    //====================================================================================================================
    // The ball and its machine: one state whose behaviour steps the flight on the physics ticks.
    static BallEntity buildBall(Transform _oRoot)
    {
        GameObject oObject = new GameObject("Ball");
        oObject.transform.SetParent(_oRoot, false);
        // The ball starts over the kick-off spot, its centre 0.22 above the ground.
        oObject.transform.position = new Vector3(0, 0.22f, 0);
        StateMachine oMachine = oObject.AddComponent<StateMachine>();
        // Unity's own update is switched off for this machine, so its single state runs only when
        // something steps it.
        oMachine.m_bUpdateByUnity = false;
        // InPlay is the machine's only state, and UpdateBallStep is the behaviour on it.
        add<State>("InPlay", oObject.transform).gameObject.AddComponent<UpdateBallStep>();
        // The mesh child gets a MeshFilter, and the four ball meshes below are empty Mesh objects
        // that carry only a name.
        add<MeshFilter>("Mesh", oObject.transform);

        BallEntity oBall = oObject.AddComponent<BallEntity>();
        oBall.m_oStateMachine = oMachine;
        oBall.m_fRadius = 0.11f;
        oBall.m_fMass = 0.43f;
        oBall.m_fFriction = 0.1f;
        oBall.m_fRollingDeceleration = 3.0f;
        // A ball set down 1 cm above its radius lands at about 0.45 m/s: slower landings roll.
        oBall.m_fToRollVelocityY = 1.0f;
        // A flat curve, 1 at both ends, so the multiplier is 1 at every normalized speed and the
        // rolling deceleration stays at the plain 3.0.
        oBall.m_oVelocityToNormalizedRollingDecelerationMultiplier = AnimationCurve.Linear(0, 1, 1, 1);
        oBall.m_vBodyCollisionRestitution = new Vector2(0.3f, 0.5f);
        oBall.m_aoBallMeshes = new Mesh[] { new Mesh { name = "Classic" }, new Mesh { name = "Retro" }, new Mesh { name = "Star" }, new Mesh { name = "Neon" } };
        // Five prediction points, one per outcome: outside the field, then each goal twice, with
        // and without the expanded goal.
        oBall.m_aoPoints = new PredictionPoint[]
        {
            new PredictionPoint { m_bBallOutsideField = true },
            new PredictionPoint { m_bBallInGoalLeft = true, m_bExpandedGoal = true },
            new PredictionPoint { m_bBallInGoalLeft = true, m_bExpandedGoal = false },
            new PredictionPoint { m_bBallInGoalRight = true, m_bExpandedGoal = true },
            new PredictionPoint { m_bBallInGoalRight = true, m_bExpandedGoal = false },
        };
        return oBall;
    }
    //====================================================================================================================
    // team1 / team2: the TeamEntity, its formations and its eleven players (index 0 in goal).
    static TeamEntity buildTeam(string _sName, int _iIndex)
    {
        // Each team gets fresh ScriptableObject formations from the calls below, so team1 and
        // team2 never share a formation instance.
        TeamEntity oTeam = add<TeamEntity>(_sName);
        oTeam.m_oFormation = buildFormation("442", 0.0f);
        // The throw-in formation is the same instance as the main one, so a change to either
        // affects both.
        oTeam.m_oFormationThrowIn = oTeam.m_oFormation;
        // The corner layout is the 4-4-2 pushed a further 0.08 along x: attack moves up by 0.18
        // instead of 0.1, and defence back by 0.13 instead of 0.05.
        oTeam.m_oFormationCorner = buildFormation("Corner", 0.08f);
        oTeam.m_oFormationKickOff = buildKickOffFormation();
        oTeam.m_oFormationPenalty = buildPenaltyFormation();
        for (int i = 0; i < FormationData.POSITIONS_MAX; i++)
        {
            // Only index 0 is built with the keeper flag set.
            PlayerEntity oPlayer = buildPlayer(oTeam.transform, _sName + "_player" + i, i == 0);
            // Players wait 2 m outside the near touchline, at z = -36, a metre apart: team1's
            // first is at x = -1, its second at -2, and team2 mirrors them at +1, +2 and so on.
            oPlayer.transform.position = new Vector3((i + 1) * (_iIndex == 0 ? -1.0f : 1.0f), 0, -HALF_WIDTH - 2.0f);
        }
        return oTeam;
    }
    //====================================================================================================================
    // The AI's managers: the ball prediction and cover (AIManager) and the ball-control scores (HitsManager).
    static void buildMatchAI(Transform _oRoot)
    {
        // The ball prediction is recalculated every 0.2 s.
        AIManager oAI = add<AIManager>("AIManager", _oRoot);
        oAI.m_fPredictionCalculationPeriod = 0.2f;
        oAI.m_vPredictionReachabilityTimeRelativeToBall = new Vector2(0.1f, 0.6f);
        oAI.m_oDistanceToEndNToIntensityN = AnimationCurve.Linear(0, 1, 1, 0);
        // The curve falls linearly from 3 to 1 as its input goes from 0 to 1; at 0.5 it gives 2.
        oAI.m_oBallToEndFieldNToPlayersCovering = AnimationCurve.Linear(0, 3, 1, 1);
        oAI.m_oLosingMarkersOffensiveTimedValue = new SimpleTimer { m_fTime = 1.5f };
        oAI.m_oLosingMarkersDefensiveTimedValue = new SimpleTimer { m_fTime = 1.5f };
        oAI.m_vDistanceTrajectoryRisk = new Vector2(2, 8);
        // The target is a child of the AI manager but, since marker sets a world position, it
        // starts at the world origin.
        oAI.m_oCustomFormationTarget = marker("CustomFormationTarget", oAI.transform, Vector3.zero);

        QualityLUDIC.HitsManager oHits = add<QualityLUDIC.HitsManager>("HitsManager", _oRoot);
        oHits.m_vControlSpeedRange = new Vector2(2, 8);
        // The speed factor drops linearly from 1 at rest to 0.3 at 30; a ball at 15 gives 0.65.
        oHits.m_oBallSpeedToSpeedFactor = AnimationCurve.Linear(0, 1, 30, 0.3f);
        oHits.m_oControlSpeedRangeConverter = AnimationCurve.Linear(0, 0, 1, 1);
        // This converter runs backwards: 30 at 0 and 0 at 1.
        oHits.m_oControlAngleRangeConverter = AnimationCurve.Linear(0, 30, 1, 0);
        oHits.m_fMotionDiscardDistance = 5.0f;
        oHits.m_fMotionDiscardTime = 2.0f;
        oHits.m_oNormalizedTimeToScoreMultiplier = AnimationCurve.Linear(0, 1, 1, 0);
        oHits.m_oNormalizedDistanceToScoreMultiplier = AnimationCurve.Linear(0, 1, 1, 0);
        // The angle multiplier falls from 1 at 0 to 0 at 180, so 90 gives 0.5.
        oHits.m_oAngleToScoreMultiplier = AnimationCurve.Linear(0, 1, 180, 0);
    }
    //====================================================================================================================
    // A 4-4-2 for a team attacking +x, in pitch units of -0.5..0.5: x, z of the keeper, the back four, the midfield
    // four and the two forwards.
    static readonly float[,] FORMATION_442 =
    {
        { -0.46f, 0.0f },
        { -0.30f, -0.30f }, { -0.33f, -0.10f }, { -0.33f, 0.10f }, { -0.30f, 0.30f },
        { -0.10f, -0.30f }, { -0.13f, -0.10f }, { -0.13f, 0.10f }, { -0.10f, 0.30f },
        { 0.05f, -0.08f }, { 0.05f, 0.08f },
    };
    //====================================================================================================================
    // The 4-4-2 moved with the ball's zone (half its offset along x, a third along z), forward in attack.
    static FormationData buildFormation(string _sName, float _fPush)
    {
        FormationData oFormation = ScriptableObject.CreateInstance<FormationData>();
        oFormation.name = _sName;
        foreach (FormationData.Zone oZone in oFormation.m_aoZones)
        {
            Vector3 vCenter = oZone.m_oBounds.center;
            for (int i = 0; i < FormationData.POSITIONS_MAX; i++)
            {
                // FORMATION_442 has eleven rows and i runs up to FormationData.POSITIONS_MAX, so
                // the two counts must agree.
                Vector3 vBase = new Vector3(FORMATION_442[i, 0], 0, FORMATION_442[i, 1]);
                // The keeper moves by only a tenth of the zone centre's z; outfield players move
                // by half of its x and 0.33 of its z. For a centre of (0.2, 0, 0.3) that is (0, 0,
                // 0.03) for the keeper and (0.1, 0, 0.099) for the others.
                Vector3 vShift = (i == 0 ? new Vector3(0, 0, vCenter.z * 0.1f) : new Vector3(vCenter.x * 0.5f, 0, vCenter.z * 0.33f));
                // Attack adds 0.1 + push along x and defence subtracts 0.05 + push, the keeper
                // excluded. With the shift above and no push, the left back at (-0.30, -0.30)
                // attacks from (-0.10, 0, -0.201) and defends from (-0.25, 0, -0.201), each then
                // clamped.
                oZone.m_aoAttack[i] = clampToPitch(vBase + vShift + (i == 0 ? Vector3.zero : new Vector3(0.1f + _fPush, 0, 0)));
                oZone.m_aoDefense[i] = clampToPitch(vBase + vShift - (i == 0 ? Vector3.zero : new Vector3(0.05f + _fPush, 0, 0)));
            }
        }
        return oFormation;
    }
    //====================================================================================================================
    static Vector3 clampToPitch(Vector3 _v)
    {
        // The x range is lopsided, -0.48 back to 0.46 forward, while z is held to ±0.46. A forward
        // at 0.05 with a zone centre x of 0.5 and the corner push gets 0.05 + 0.25 + 0.18 = 0.48
        // in attack, which is cut to 0.46.
        return new Vector3(Mathf.Clamp(_v.x, -0.48f, 0.46f), 0, Mathf.Clamp(_v.z, -0.46f, 0.46f));
    }
    //====================================================================================================================
    // Everyone in his own half; in attack the two forwards stand at the ball, in defence all out of the centre circle.
    static FormationData buildKickOffFormation()
    {
        // The zone centre plays no part here, so every zone of the kick-off formation holds the
        // same positions.
        FormationData oFormation = ScriptableObject.CreateInstance<FormationData>();
        oFormation.name = "KickOff";
        foreach (FormationData.Zone oZone in oFormation.m_aoZones)
        {
            for (int i = 0; i < FormationData.POSITIONS_MAX; i++)
            {
                Vector3 vBase = new Vector3(FORMATION_442[i, 0], 0, FORMATION_442[i, 1]);
                // Nobody stands ahead of x = -0.1: the forwards at 0.05 are pulled back to -0.1,
                // while the midfielders, already at -0.10 or -0.13, keep their places.
                oZone.m_aoDefense[i] = new Vector3(Mathf.Min(vBase.x, -0.1f), 0, vBase.z);
                oZone.m_aoAttack[i] = oZone.m_aoDefense[i];
            }
            // Indexes 9 and 10 are the table's two forwards: in attack one goes almost onto the
            // centre spot and the other just behind and to the side.
            oZone.m_aoAttack[9] = new Vector3(-0.01f, 0, 0.0f);
            oZone.m_aoAttack[10] = new Vector3(-0.03f, 0, 0.1f);
        }
        return oFormation;
    }
    //====================================================================================================================
    // Penalty: the keepers in goal, everyone else in a line outside the area (attack: the area ahead, defence: behind).
    static FormationData buildPenaltyFormation()
    {
        FormationData oFormation = ScriptableObject.CreateInstance<FormationData>();
        oFormation.name = "Penalty";
        foreach (FormationData.Zone oZone in oFormation.m_aoZones)
        {
            // The keeper stands at -0.46 when its side takes the kick and at -0.49, nearer its own
            // line, when it faces it.
            oZone.m_aoAttack[0] = new Vector3(-0.46f, 0, 0);
            oZone.m_aoDefense[0] = new Vector3(-0.49f, 0, 0);
            for (int i = 1; i < FormationData.POSITIONS_MAX; i++)
            {
                // The ten outfield players are spread evenly across z from -0.25 to 0.25: i = 1
                // gives -0.25 and i = 10 gives 0.25, a step of about 0.056.
                float fZ = -0.25f + 0.5f * (i - 1) / 9.0f;
                // The attacking line is at x = 0.28 and the defending one at -0.30, the same in
                // every zone.
                oZone.m_aoAttack[i] = new Vector3(0.28f, 0, fZ);
                oZone.m_aoDefense[i] = new Vector3(-0.30f, 0, fZ);
            }
        }
        return oFormation;
    }
    //====================================================================================================================
    // The CPU reactions by difficulty, from Easy to VeryHard.
    static void buildAIDifficulty(Transform _oRoot)
    {
        AIDifficultyManager oManager = add<AIDifficultyManager>("AIDifficultyManager", _oRoot);
        // Four tiers, indexed 0 to 3.
        oManager.m_aoTiers = new AIDifficultyManager.Tier[4];
        for (int i = 0; i < 4; i++)
        {
            // fSlow runs 1, 0.667, 0.333, 0, so tier 0 reacts slowest. Receive reaction, for
            // example, is (0.4, 0.5) at tier 0 and (0.1, 0.2) at tier 3, and tackle goes from
            // (1.1, 1.4) down to (0.3, 0.6).
            float fSlow = 1.0f - i / 3.0f;
            oManager.m_aoTiers[i] = new AIDifficultyManager.Tier
            {
                m_vReceiveReaction = new Vector2(0.1f, 0.2f) + Vector2.one * 0.3f * fSlow,
                m_vCoverReaction = new Vector2(0.2f, 0.4f) + Vector2.one * 0.4f * fSlow,
                m_vTackleReaction = new Vector2(0.3f, 0.6f) + Vector2.one * 0.8f * fSlow,
            };
        }
    }
    //====================================================================================================================
    static void buildCamera(Transform _oRoot)
    {
        GameObject oObject = new GameObject("GameplayCamera");
        oObject.transform.SetParent(_oRoot, false);
        // The camera starts 25 up and 50 back on -z, behind the near touchline at z = -34.
        oObject.transform.position = new Vector3(0, 25, -50);
        // The Camera component is added before GameplayCamera, on the same object.
        oObject.AddComponent<Camera>();
        GameplayCamera oCamera = oObject.AddComponent<GameplayCamera>();
        oCamera.m_afFovLevels = new float[] { 35, 45, 55 };
        oCamera.m_vPositionLimitsNormalized = new Vector2(0.7f, 0.7f);
        oCamera.m_vHorizontalRotationLimits = new Vector2(20, 20);
        oCamera.m_vVerticalRotationLimits = new Vector2(20, 35);
        // Every mapping curve here is the identity, 0 to 0 and 1 to 1.
        oCamera.m_oBallXPositionToCameraXPosition = AnimationCurve.Linear(0, 0, 1, 1);
        oCamera.m_oNormalizedYFieldPositionToYFieldPositionAngleY = AnimationCurve.Linear(0, 0, 1, 1);
        oCamera.m_oAbsNormalizedBallXToNormalizedAngleYOnTop = AnimationCurve.Linear(0, 0, 1, 1);
        oCamera.m_oAbsNormalizedBallXToNormalizedAngleYOnBottom = AnimationCurve.Linear(0, 0, 1, 1);
        oCamera.m_oAbsNormalizedBallXToNormalizedAngleXOnTop = AnimationCurve.Linear(0, 0, 1, 1);
        oCamera.m_oAbsNormalizedBallXToNormalizedAngleXOnBottom = AnimationCurve.Linear(0, 0, 1, 1);
    }
    //====================================================================================================================
    static SoundUnit sound(string _sName)
    {
        SoundUnit oUnit = ScriptableObject.CreateInstance<SoundUnit>();
        oUnit.name = _sName;
        // Each sound is one mono clip of 4410 samples at 44100 Hz, a tenth of a second long.
        oUnit.m_aoClips = new[] { AudioClip.Create(_sName, 4410, 1, 44100, false) };
        return oUnit;
    }
    //====================================================================================================================
    // The crowd: its sounds on their mixer and the animated stands round the pitch.
    static void buildCrowd(Transform _oRoot)
    {
        CrowdManager oCrowd = add<CrowdManager>("Crowd", _oRoot);
        AudioMixer oMixer = new AudioMixer { name = "CrowdMixer" };
        oCrowd.m_oCrowdMixer = oMixer;
        // The two excitement clips are one second each (44100 samples at 44100 Hz).
        oCrowd.m_aoExcitementClips = new[] { AudioClip.Create("CrowdLow", 44100, 1, 44100, false), AudioClip.Create("CrowdHigh", 44100, 1, 44100, false) };
        // All groups and snapshots below are tied to this one mixer object.
        oCrowd.m_aoExcitementGroups = new[] { new AudioMixerGroup { name = "Low", audioMixer = oMixer }, new AudioMixerGroup { name = "High", audioMixer = oMixer } };
        oCrowd.m_oCheeringGroup = new AudioMixerGroup { name = "Cheering", audioMixer = oMixer };
        oCrowd.m_oFrustrationGroup = new AudioMixerGroup { name = "Frustration", audioMixer = oMixer };
        oCrowd.m_oGoalGroup = new AudioMixerGroup { name = "Goal", audioMixer = oMixer };
        oCrowd.m_oRandomGroup = new AudioMixerGroup { name = "Random", audioMixer = oMixer };
        // Four excitement snapshots, named Excitement0 to Excitement3.
        oCrowd.m_aoExcitementSnapshots = new AudioMixerSnapshot[4];
        for (int i = 0; i < 4; i++)
            oCrowd.m_aoExcitementSnapshots[i] = new AudioMixerSnapshot { name = "Excitement" + i, audioMixer = oMixer };
        oCrowd.m_oExcitementRiseSnapshot = new AudioMixerSnapshot { name = "Rise", audioMixer = oMixer };
        oCrowd.m_oCheering = sound("CrowdCheering");
        oCrowd.m_oExcitement = sound("CrowdExcitement");
        oCrowd.m_oFrustration = sound("CrowdFrustration");
        oCrowd.m_oGoal = sound("CrowdGoal");
        oCrowd.m_oRandom = sound("CrowdRandom");
        // The random timer's range is 8 to 20.
        oCrowd.m_oRandomTimer = new RangedTimer { m_vRange = new Vector2(8, 20) };
        oCrowd.m_oSmoothVolume = new SmoothFloat();
        // The smoothed volume starts at 0.5, the low end of the excitement volume range set below.
        oCrowd.m_oSmoothVolume.initialize(0.5f);
        oCrowd.m_vExcitementVolumeRange = new Vector2(0.5f, 1.0f);
        // The distance range runs from 0 to HALF_LENGTH, 52.5, the distance from the centre spot
        // to a goal line.
        oCrowd.m_vDistanceExcitementVolumeRange = new Vector2(0, HALF_LENGTH);
        oCrowd.m_oUpdateExcitementIntensity = new SimpleTimer { m_fTime = 5.0f };
        oCrowd.m_vGoalsDifferenceRange = new Vector2(0, 3);
        // This range runs downward, 50 to 0, the reverse of the time range on the next line.
        oCrowd.m_vGoalsExcitementIntensityRange = new Vector2(50, 0);
        oCrowd.m_vTimeExcitementIntensityRange = new Vector2(0, 50);

        string[] asStands = { "StandNorth", "StandSouth", "StandEast", "StandWest" };
        foreach (string sStand in asStands)
        {
            // Each stand is a UVCrowds child of the crowd with its own MeshRenderer and material.
            UVCrowds oStand = add<UVCrowds>(sStand, oCrowd.transform);
            oStand.m_oRenderer = oStand.gameObject.AddComponent<MeshRenderer>();
            oStand.m_oRenderer.material = new Material((Shader)null) { name = "Crowd" };
        }
    }
    //====================================================================================================================
    static TextMeshProUGUI text(string _sName, Transform _oParent)
    {
        // Adds a TextMeshProUGUI on a new child object named _sName.
        return add<TextMeshProUGUI>(_sName, _oParent);
    }
    //====================================================================================================================
    // The HUD: names, score, clock and the banners, hidden until GameplayMessages shows them.
    static void buildHUD(Transform _oRoot)
    {
        // The HUD elements hang under a plain "HUD" transform beneath the root.
        Transform oCanvas = new GameObject("HUD").transform;
        oCanvas.SetParent(_oRoot, false);
        InGameUI oUI = add<InGameUI>("InGameUI", oCanvas);
        oUI.m_oTeam1Name = text("Team1Name", oCanvas);
        oUI.m_oTeam2Name = text("Team2Name", oCanvas);
        oUI.m_oScore = text("Score", oCanvas);
        oUI.m_oTime = text("Time", oCanvas);
        oUI.m_oMessageOffside = text("MessageOffside", oCanvas).gameObject;
        // Each banner gets its fixed text and is then hidden.
        oUI.m_oMessageOffside.GetComponent<TextMeshProUGUI>().text = "OFFSIDE";
        oUI.m_oMessageOffside.SetActive(false);
        oUI.m_oMessageFoul = text("MessageFoul", oCanvas).gameObject;
        oUI.m_oMessageFoul.GetComponent<TextMeshProUGUI>().text = "FOUL";
        oUI.m_oMessageFoul.SetActive(false);
        // GameplayMessages goes on the root, not under the HUD object.
        add<GameplayMessages>("GameplayMessages", _oRoot);
    }
    //====================================================================================================================
    static State state(string _sName, Transform _oMachine)
    {
        // Each state is its own child object of the machine; the helpers below add behaviours,
        // transitions and events as components on that object.
        return add<State>(_sName, _oMachine);
    }
    //====================================================================================================================
    static T behaviour<T>(State _oState) where T : Behavior
    {
        // The behaviour is added on the state's own GameObject.
        return _oState.gameObject.AddComponent<T>();
    }
    //====================================================================================================================
    static void after(State _oState, float _fTime, State _oTarget)
    {
        // A StateTransition to _oTarget with time _fTime, added to the state being left.
        StateTransition oTransition = _oState.gameObject.AddComponent<StateTransition>();
        oTransition.m_fTime = _fTime;
        oTransition.m_oTargetState = _oTarget;
    }
    //====================================================================================================================
    static void whenDone(State _oState, State _oTarget, params Behavior[] _aoBehaviors)
    {
        // _oTarget is entered when the listed behaviours are done; params lets one or several be
        // given.
        BehaviorsDoneTransition oTransition = _oState.gameObject.AddComponent<BehaviorsDoneTransition>();
        oTransition.m_aoBehaviors = _aoBehaviors;
        oTransition.m_oTargetState = _oTarget;
    }
    //====================================================================================================================
    static InvokeEvent call(State _oState, float _fTime, params UnityEngine.Events.UnityAction[] _aoCalls)
    {
        // Listeners are added in the order given, so on SetUp initializeMode is added before
        // startPeriod.
        InvokeEvent oEvent = _oState.gameObject.AddComponent<InvokeEvent>();
        oEvent.m_fTime = _fTime;
        foreach (UnityEngine.Events.UnityAction oCall in _aoCalls)
            oEvent.m_oEvent.AddListener(oCall);
        return oEvent;
    }
    //====================================================================================================================
    static void show(State _oState, GameObject _oObject, bool _bActive)
    {
        // An ActivateObject on the state, setting _oObject active or inactive as _bActive says.
        ActivateObject oEvent = _oState.gameObject.AddComponent<ActivateObject>();
        oEvent.m_oObject = _oObject;
        oEvent.m_bActive = _bActive;
    }
    //====================================================================================================================
    static void crowd(State _oState, UVCrowds.eAnimation _iAnimation)
    {
        SetCrowdAnimation oEvent = _oState.gameObject.AddComponent<SetCrowdAnimation>();
        oEvent.m_iAnimation = _iAnimation;
    }
    //====================================================================================================================
    // The match manager and its states: set-up, intro, kick-off, play, the restarts (each back to play when its
    // Update behaviour ends), goal, half time and the end.
    static GameplayManager buildGameplayManager()
    {
        // No parent is given; the manager is built last in buildMatchScene.
        GameplayManager oManager = add<GameplayManager>("GameplayManager");
        Transform oT = oManager.transform;
        // Both input lists start empty.
        oManager.m_aiInputsForTeam0 = new int[0];
        oManager.m_aiInputsForTeam1 = new int[0];
        // Every rule and AI option is switched on: goals, throw-ins, goal kicks, offside, fouls,
        // corners, kick-offs, penalties, period changes, draws and extra time, along with
        // formation, cover, interception, passes, receives and covers.
        oManager.m_bGoalInEnabled = oManager.m_bThrowInEnabled = oManager.m_bGoalKickEnabled = oManager.m_bOffsideEnabled = true;
        oManager.m_bFoulEnabled = oManager.m_bCornerKickEnabled = oManager.m_bKickOffEnabled = oManager.m_bPenaltyEnabled = true;
        oManager.m_bPeriodChangeEnabled = oManager.m_bAllowDrawMatch = oManager.m_bAllowExtraTime = true;
        oManager.m_bFollowFormation = oManager.m_bCoverPlayers = oManager.m_bInterceptPasses = true;
        oManager.m_bDoPasses = oManager.m_bDoReceives = oManager.m_bDoCovers = true;
        // Each whistle is a short sound made by sound().
        oManager.m_oWhistleFault = sound("WhistleFault");
        oManager.m_oWhistleHalf = sound("WhistleHalf");
        oManager.m_oWhistleFinal = sound("WhistleFinal");
        oManager.m_oWhistleGoal = sound("WhistleGoal");
        oManager.m_oWhistleSmall = sound("WhistleSmall");

        // SetUp is kept only in this local, as the manager has no field for it; it is the first
        // state created.
        State oSetUp = state("SetUp", oT);
        oManager.m_oIntro = state("Intro", oT);
        oManager.m_oKickOff = state("KickOff", oT);
        oManager.m_oIdle = state("Idle", oT);
        oManager.m_oThrowIn = state("ThrowIn", oT);
        oManager.m_oGoalKick = state("GoalKick", oT);
        oManager.m_oCornerKick = state("CornerKick", oT);
        oManager.m_oFreeKick = state("FreeKick", oT);
        oManager.m_oPenalty = state("Penalty", oT);
        oManager.m_oGoalIn = state("GoalIn", oT);
        oManager.m_oGoldenGoalIn = state("GoldenGoalIn", oT);
        oManager.m_oFirstHalfEnded = state("FirstHalfEnded", oT);
        oManager.m_oSecondHalfEnded = state("SecondHalfEnded", oT);
        oManager.m_oMatchEnd = state("MatchEnd", oT);

        // SetUp runs initializeMode, then startPeriod, and moves on to Intro after 0 s.
        call(oSetUp, 0.0f, oManager.initializeMode, oManager.startPeriod);
        after(oSetUp, 0.0f, oManager.m_oIntro);

        UpdateIntro oIntro = behaviour<UpdateIntro>(oManager.m_oIntro);
        // Intro uses 4 s whether a human or only CPUs play, and hands over to KickOff when its
        // behaviour is done.
        oIntro.m_fWaitTimeHumanTeam = oIntro.m_fWaitTimeCpuOnlyTeam = 4.0f;
        oIntro.m_oRandomSpeedFactor = AnimationCurve.Linear(0, 0.4f, 1, 0.7f);
        whenDone(oManager.m_oIntro, oManager.m_oKickOff, oIntro);

        // The update behaviour is stored on the manager as well as added to its state; kick-off
        // goes on to Idle when it is done.
        oManager.m_oUpdateKickOff = behaviour<UpdateKickOff>(oManager.m_oKickOff);
        whenDone(oManager.m_oKickOff, oManager.m_oIdle, oManager.m_oUpdateKickOff);
        // Idle sets the crowd to its idle animation and gets no outgoing transition here.
        crowd(oManager.m_oIdle, UVCrowds.eAnimation.Idle);

        // Each restart follows one pattern: its Update behaviour on its state, kept on the
        // manager, and a return to Idle when that behaviour is done.
        oManager.m_oUpdateThrowIn = behaviour<UpdateThrowIn>(oManager.m_oThrowIn);
        whenDone(oManager.m_oThrowIn, oManager.m_oIdle, oManager.m_oUpdateThrowIn);
        oManager.m_oUpdateGoalKick = behaviour<UpdateGoalKick>(oManager.m_oGoalKick);
        whenDone(oManager.m_oGoalKick, oManager.m_oIdle, oManager.m_oUpdateGoalKick);
        oManager.m_oUpdateCornerKick = behaviour<UpdateCornerKick>(oManager.m_oCornerKick);
        whenDone(oManager.m_oCornerKick, oManager.m_oIdle, oManager.m_oUpdateCornerKick);
        oManager.m_oUpdateFreeKick = behaviour<UpdateFreeKick>(oManager.m_oFreeKick);
        // Only the free kick gets a curve: a straight 0-to-1 barrier distance intensity.
        oManager.m_oUpdateFreeKick.m_oBarrierDistanceIntensity = AnimationCurve.Linear(0, 0, 1, 1);
        whenDone(oManager.m_oFreeKick, oManager.m_oIdle, oManager.m_oUpdateFreeKick);
        oManager.m_oUpdatePenalty = behaviour<UpdatePenalty>(oManager.m_oPenalty);
        whenDone(oManager.m_oPenalty, oManager.m_oIdle, oManager.m_oUpdatePenalty);

        // A goal: players frozen, the crowd celebrates, then the kick-off of the conceding team.
        oManager.m_oUpdateGoal = behaviour<UpdateGoal>(oManager.m_oGoalIn);
        crowd(oManager.m_oGoalIn, UVCrowds.eAnimation.Celebrate);
        after(oManager.m_oGoalIn, 3.0f, oManager.m_oKickOff);
        // The golden goal uses a second, separate UpdateGoal, and after 3 s goes to MatchEnd
        // instead of KickOff.
        oManager.m_oUpdateGoldenGoal = behaviour<UpdateGoal>(oManager.m_oGoldenGoalIn);
        crowd(oManager.m_oGoldenGoalIn, UVCrowds.eAnimation.Celebrate);
        after(oManager.m_oGoldenGoalIn, 3.0f, oManager.m_oMatchEnd);

        // Half time: the next period starts after a pause (gotoNextMatchPeriod changes to the kick-off).
        call(oManager.m_oFirstHalfEnded, 3.0f, oManager.gotoNextMatchPeriod);
        call(oManager.m_oSecondHalfEnded, 3.0f, oManager.gotoNextMatchPeriod);
        // MatchEnd has no outgoing transition: the crowd cheers and the result screen is shown.
        crowd(oManager.m_oMatchEnd, UVCrowds.eAnimation.Cheer);
        buildResultScreen(oManager);
        return oManager;
    }
    //====================================================================================================================
    // Full time: the result from the TEAM_x parameters the manager sets, and Continue back to the menu (where a
    // running competition goes on). WinScreen is not here: it shows a tennis tournament's winners from GameCommon,
    // which no soccer code fills, and fails in a competition match.
    static void buildResultScreen(GameplayManager _oManager)
    {
        // The screen is a child of the manager and starts inactive; the ActivateObject on MatchEnd
        // shows it.
        s_oResultScreen = new GameObject("ResultScreen");
        s_oResultScreen.transform.SetParent(_oManager.transform, false);
        s_oResultScreen.SetActive(false);
        s_oResultText = text("Result", s_oResultScreen.transform);
        // The result text is localized from category "gameplay", term "result".
        BasicLocalize oResult = s_oResultText.gameObject.AddComponent<BasicLocalize>();
        oResult.m_sCategory = "gameplay";
        oResult.m_sTerm = "result";
        MenuHelper oHelper = add<MenuHelper>("MenuHelper", s_oResultScreen.transform);
        s_oContinueButton = add<Button>("Continue", s_oResultScreen.transform);
        // The MenuHelper on the same screen loads the MENU scene when Continue is clicked.
        s_oContinueButton.onClick.AddListener(() => oHelper.LoadScene(MENU));
        show(_oManager.m_oMatchEnd, s_oResultScreen, true);
    }
    //====================================================================================================================
    // The pause menu: "PauseGame" stops the clock and shows it, "unpause" hides it; restart reloads the match.
    static void buildPauseMenu(GameplayManager _oManager)
    {
        // The pause menu is its own state machine, apart from the match manager's.
        StateMachine oMachine = add<StateMachine>("PauseMenu");
        State oPlaying = state("Playing", oMachine.transform);
        State oPaused = state("Paused", oMachine.transform);

        s_oPauseScreen = new GameObject("PauseScreen");
        s_oPauseScreen.transform.SetParent(oMachine.transform, false);
        InGameUIPause oPause = s_oPauseScreen.AddComponent<InGameUIPause>();
        // Eighteen key texts, each a child named Key0 to Key17.
        oPause.m_oInputTexts = new TextMeshProUGUI[18];
        for (int i = 0; i < oPause.m_oInputTexts.Length; i++)
            oPause.m_oInputTexts[i] = text("Key" + i, s_oPauseScreen.transform);
        // The camera option gets its left and right arrows as empty objects, plus a text.
        InGameUICamera oCameraOption = add<InGameUICamera>("CameraOption", s_oPauseScreen.transform);
        oCameraOption.m_oLeftArrow = new GameObject("Left");
        oCameraOption.m_oLeftArrow.transform.SetParent(oCameraOption.transform, false);
        oCameraOption.m_oRightArrow = new GameObject("Right");
        oCameraOption.m_oRightArrow.transform.SetParent(oCameraOption.transform, false);
        oCameraOption.m_oText = text("Text", oCameraOption.transform);
        s_oRestartButton = add<Button>("Restart", s_oPauseScreen.transform);
        s_oRestartButton.onClick.AddListener(_oManager.restartMatch);
        // Hidden from the start; the Playing and Paused states hide and show it.
        s_oPauseScreen.SetActive(false);

        // Playing restores a time scale of 1 and hides the screen, and Paused sets it to 0 and
        // shows it, so a pause stops everything driven by scaled time.
        call(oPlaying, 0.0f, () => Time.timeScale = 1.0f);
        show(oPlaying, s_oPauseScreen, false);
        EventTransition oPause2 = oPlaying.gameObject.AddComponent<EventTransition>();
        // The event names are plain strings, "PauseGame" here and "unpause" below, so whatever
        // sends them must use exactly these spellings.
        oPause2.m_sEvent = "PauseGame";
        oPause2.m_oTargetState = oPaused;

        call(oPaused, 0.0f, () => Time.timeScale = 0.0f);
        show(oPaused, s_oPauseScreen, true);
        EventTransition oResume = oPaused.gameObject.AddComponent<EventTransition>();
        oResume.m_sEvent = "unpause";
        oResume.m_oTargetState = oPlaying;
    }
}
