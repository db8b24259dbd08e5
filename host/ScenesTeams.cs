/*
 * Builds the team part of the menu at runtime. It adds each screen's state, creates that screen's
 * UI nodes and passes them to the behaviour components that drive the screen, then links the
 * screens with event transitions and back behaviours. buildTeamScreens first assigns every static
 * screen field and only then calls the per-screen builders, because those builders read each
 * other's states and the shared menu states (main menu, avatar editor, Super Blast, menu machine).
 * Small helpers (comp, label, node, eventButton, onEvent, backOn, canvas, slider, material) keep
 * the builders short. buildTeamManagers is called separately to attach the team and crest
 * managers. KeyboardOutClip hides the on-screen keyboard when its out trigger fires.
 */
using System;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
//====================================================================================================================
// The team scenes' objects: the team and crest managers (persistent) and the team screens (select team, two teams,
// team editor, squad, crest, match settings and rules, pick team, versus, formation editor).
public static partial class Scenes
{
    /// <summary>
    /// These fields stay null until buildTeamScreens assigns them, so no builder below may run
    /// before that assignment.
    /// </summary>
    public static MenuScreenState s_oSelectTeam, s_oTeamEditor, s_oTeamName, s_oTeamGroup, s_oSquadEditor, s_oSelectPlayer,
        s_oCrestEditor, s_oMatchSettings, s_oSelectTwoTeams, s_oPickTeam, s_oVersus, s_oStageSelection, s_oMatchRules,
        s_oTeamSelection, s_oVSScreen, s_oFormationEditor, s_oPlayers;
    /// <summary>
    /// A plain State under the menu machine, not a screen; the versus screen's Next event leads
    /// here.
    /// </summary>
    public static State s_oStartMatch;

    //====================================================================================================================
    // The team managers, the built-in teams from Data/Teams.txt.
    public static GameObject buildTeamManagers(Transform _oManagers)
    {
        // Both managers sit on one node, so they are created, found and destroyed together.
        GameObject o = sceneNode(_oManagers, "TeamManagers", typeof(SoccerTeamManager), typeof(SoccerCrestManager));
        // The built-in teams are read from disk each time this runs. File.ReadAllBytes throws if
        // the data file is missing, so nothing is returned in that case.
        o.GetComponent<SoccerTeamManager>().m_oGameTeams = new TextAsset(File.ReadAllBytes(dataPath("Teams.txt"))) { name = "Teams" };
        return o;
    }
    //====================================================================================================================
    // The screens and the flows between them: main menu → Teams → select team → team editor (name, group, squad →
    // select player, kit → avatar editor, crest); main menu → Quick match → match settings → two teams → sides →
    // versus → match; the legacy stage → rules → team selection → versus (remap) flow; the formation editor.
    public static void buildTeamScreens()
    {
        // Every screen state is created before any builder runs. This is what lets a builder link
        // to a later screen, such as the select team screen to the team editor, whatever order the
        // builders are called in.
        s_oSelectTeam = addScreen("SelectTeam");
        s_oTeamEditor = addScreen("TeamEditor");
        s_oTeamName = addScreen("TeamName");
        s_oTeamGroup = addScreen("TeamGroup");
        s_oSquadEditor = addScreen("SquadEditor");
        s_oSelectPlayer = addScreen("SelectPlayer");
        s_oCrestEditor = addScreen("CrestEditor");
        s_oMatchSettings = addScreen("MatchSettings");
        s_oSelectTwoTeams = addScreen("SelectTwoTeams");
        s_oPickTeam = addScreen("PickTeam");
        s_oVersus = addScreen("Versus");
        s_oStageSelection = addScreen("StageSelection");
        s_oMatchRules = addScreen("MatchRules");
        s_oTeamSelection = addScreen("TeamSelection");
        s_oVSScreen = addScreen("VSScreen");
        s_oFormationEditor = addScreen("FormationEditor");
        s_oPlayers = addScreen("Players");
        // StartMatchWithSettings is attached to this state's own game object, not to a screen.
        s_oStartMatch = add<State>("StartMatch", s_oMenuMachine.transform);
        s_oStartMatch.gameObject.AddComponent<StartMatchWithSettings>();

        // The two new main menu buttons sit at y -200 and -300. Each only raises its event; the
        // onEvent calls below turn those events into screen changes.
        eventButton(s_oMainMenu.m_screen.transform, "QuickMatch", -200.0f, "QuickMatch");
        eventButton(s_oMainMenu.m_screen.transform, "Teams", -300.0f, "Teams");
        // Each onEvent adds its own EventTransition component, so one state can hold several
        // transitions, one for each event name.
        onEvent(s_oMainMenu, "QuickMatch", s_oMatchSettings);
        onEvent(s_oMainMenu, "Teams", s_oSelectTeam);
        // The group screen waits for the keyboard to close, which its out animation does.
        UnityEngine.Object.FindObjectOfType<VirtualKeyboard>().m_oKeyboard.AddComponent<KeyboardOutClip>();

        buildSelectTeamScreen();
        buildTeamEditorScreens();
        buildSquadEditorScreen();
        // The shared picker is built for the squad slot state and handed to the behaviour that
        // comp just added. buildPlayersScreen builds a second picker for the main menu's players.
        comp<SelectPlayerForSquadBehavior>(s_oSelectPlayer).m_oSelectPlayerUI = buildSelectPlayerScreen(s_oSelectPlayer);
        // Picking a player goes back one screen, to the squad editor, the only screen here with a
        // transition to this state; pad cancel does the same.
        backOn(s_oSelectPlayer, "playerSelected", true);
        buildPlayersScreen();
        buildCrestEditorScreen();
        buildMatchSettingsScreen();
        buildSelectTwoTeamsScreen();
        buildPickTeamScreen();
        buildVersusScreen();
        // Besides its own screens, this rewires the Super Blast menu's next states and adds a
        // level-loading state to the menu machine.
        buildLegacyMatchScreens();
        buildFormationEditorScreen();
    }
    //====================================================================================================================
    // Pieces.

    static T comp<T>(Component _oOn) where T : Component
    {
        // Behaviour components go on the state's game object, not on its screen, and get
        // unityDefaults applied before any field is set.
        T c = _oOn.gameObject.AddComponent<T>();
        unityDefaults(c);
        return c;
    }

    /// <summary>
    /// The Y offset comes before the X offset, and both are local to the parent. label(p, "A",
    /// 300.0f, -400.0f) places the text 300 up and 400 left.
    /// </summary>
    static TextMeshProUGUI label(Transform _oParent, string _sName, float _fY = 0.0f, float _fX = 0.0f)
    {
        GameObject o = uiNode(_oParent, _sName, typeof(TextMeshProUGUI));
        o.transform.localPosition = new Vector3(_fX, _fY, 0.0f);
        return o.GetComponent<TextMeshProUGUI>();
    }

    /// <summary>
    /// Because the component types come after both offsets, a caller must pass X and Y explicitly
    /// to add any types.
    /// </summary>
    static GameObject node(Transform _oParent, string _sName, float _fY = 0.0f, float _fX = 0.0f, params Type[] _aoTypes)
    {
        GameObject o = uiNode(_oParent, _sName, _aoTypes);
        o.transform.localPosition = new Vector3(_fX, _fY, 0.0f);
        return o;
    }

    /// <summary>
    /// The button only raises the named event through the EventManager singleton; an onEvent or
    /// backOn on the current state decides what that event does.
    /// </summary>
    static Button eventButton(Transform _oParent, string _sName, float _fY, string _sEvent)
    {
        return buildButton(_oParent, _sName, _fY, () => Singleton<EventManager>.Instance.TriggerEvent(_sEvent));
    }

    /// <summary>
    /// _sEvent must be the exact string that an eventButton or a behaviour raises; a mismatch
    /// leaves the transition unused.
    /// </summary>
    static void onEvent(State _oState, string _sEvent, State _oTarget)
    {
        EventTransition oTransition = _oState.gameObject.AddComponent<EventTransition>();
        oTransition.m_sEvent = _sEvent;
        oTransition.m_oTargetState = _oTarget;
    }

    // Back one screen on the named event and/or the pad's cancel.
    static void backOn(State _oState, string _sEvent, bool _bPadCancel)
    {
        // Each call adds another MenuBackBehavior, so a state could end up listening for several
        // back events.
        MenuBackBehavior oBack = _oState.gameObject.AddComponent<MenuBackBehavior>();
        oBack.m_listenToEvent = _sEvent;
        oBack.m_bReadPadCancel = _bPadCancel;
    }

    /// <summary>
    /// The canvas goes on the screen object, whereas behaviours go on the state. _oFirst is the
    /// selectable that takes focus first. The default 0 passes no navigation button flags.
    /// </summary>
    static MenuCanvas canvas(MenuScreenState _oScreen, Selectable _oFirst, MenuNavigation.Button _iButtons = 0)
    {
        MenuCanvas oCanvas = _oScreen.m_screen.AddComponent<MenuCanvas>();
        oCanvas.firstItem = _oFirst;
        oCanvas.m_iNavigationButtons = _iButtons;
        return oCanvas;
    }

    /// <summary>
    /// Whole-number sliders keep Unity's default minimum of 0, so a maximum of 3 gives the four
    /// positions 0, 1, 2 and 3. The label is created as the slider's child and returned through
    /// _oText.
    /// </summary>
    static CustomSlider slider(Transform _oParent, string _sName, float _fY, float _fMax, out TextMeshProUGUI _oText)
    {
        CustomSlider oSlider = node(_oParent, _sName, _fY, 0.0f, typeof(CustomSlider)).GetComponent<CustomSlider>();
        oSlider.wholeNumbers = true;
        oSlider.maxValue = _fMax;
        _oText = label(oSlider.transform, "Label");
        return oSlider;
    }

    static Material material(string _sName)
    {
        // Every call makes a new Material, so two renderers given the same name still never share
        // one.
        return new Material(Shader.Find("Standard")) { name = _sName };
    }

    static T withMaterial<T>(T _oRenderer, string _sName) where T : Renderer
    {
        // The material is set as sharedMaterial, so no per-renderer copy is made here.
        _oRenderer.sharedMaterial = material(_sName);
        return _oRenderer;
    }

    //====================================================================================================================
    // A left/right option button with its text: left and right change the option, up and down navigate.
    public static ButtonSelector buildButtonSelector(Transform _oParent, string _sName)
    {
        // The Animator is added with the Button and the ButtonSelector, so the button's
        // transitions have an animator to drive.
        GameObject o = uiNode(_oParent, _sName, typeof(Animator), typeof(Button), typeof(ButtonSelector));
        // Vertical navigation leaves left and right free for the ButtonSelector to change its
        // option, while up and down move focus between selectors.
        o.GetComponent<Button>().navigation = new Navigation { mode = Navigation.Mode.Vertical };
        // The selector's text is a child node named "Text".
        uiNode(o.transform, "Text", typeof(TextMeshProUGUI));
        return o.GetComponent<ButtonSelector>();
    }
    //====================================================================================================================
    public static SelectTeamUI buildSelectTeamUI(Transform _oParent, string _sName)
    {
        // The column layout is: group selector at y 0, team selector at -50, Create New Team at
        // -100 and Delete User Team at -150.
        GameObject o = uiNode(_oParent, _sName, typeof(SelectTeamUI));
        SelectTeamUI oUI = o.GetComponent<SelectTeamUI>();
        oUI.m_oGroupButtonSelector = buildButtonSelector(o.transform, "Group");
        oUI.m_oTeamButtonSelector = buildButtonSelector(o.transform, "Team");
        oUI.m_oTeamButtonSelector.transform.localPosition = new Vector3(0.0f, -50.0f, 0.0f);
        // The group and team buttons are the selectors' own game objects, not separate nodes.
        oUI.m_oGroupButton = oUI.m_oGroupButtonSelector.gameObject;
        oUI.m_oTeamButton = oUI.m_oTeamButtonSelector.gameObject;
        oUI.m_oCreateNewTeam = node(o.transform, "CreateNewTeam", -100.0f, 0.0f, typeof(Button));
        oUI.m_oDeleteUserTeam = node(o.transform, "DeleteUserTeam", -150.0f, 0.0f, typeof(Button));
        oUI.m_oCrest = buildAvatar(o.transform, "Crest", true);
        oUI.m_oFavoriteMark = uiNode(o.transform, "FavoriteMark");
        return oUI;
    }
    //====================================================================================================================
    // The team picker of the team editor: new teams, duplicates and deleting the player's teams allowed.
    public static SelectTeamBehavior buildSelectTeamScreen()
    {
        SelectTeamUI oUI = buildSelectTeamUI(s_oSelectTeam.m_screen.transform, "SelectTeamUI");
        // Only this screen enables deleting the player's teams; the two-teams pickers leave the
        // flag as it is.
        oUI.m_bAllowDeleteUserTeam = true;
        // Focus starts on the group selector's button, the top of the column.
        canvas(s_oSelectTeam, oUI.m_oGroupButton.GetComponent<Button>());
        SelectTeamBehavior oSelect = comp<SelectTeamBehavior>(s_oSelectTeam);
        oSelect.m_bAllowNewTeam = true;
        // After a team is chosen here, the team editor opens.
        oSelect.m_oNextState = s_oTeamEditor;
        backOn(s_oSelectTeam, "", true);
        return oSelect;
    }
    //====================================================================================================================
    // The team editor hub, with its buttons to the squad, kit (avatar editor), crest and group screens; the name and
    // group screens are the on-screen keyboard.
    public static TeamEditorBehavior buildTeamEditorScreens()
    {
        Transform oScreen = s_oTeamEditor.m_screen.transform;
        // The team and group names are shown at y 300 and 250, above the button column that runs
        // from 100 down to -50.
        TeamEditorBehavior oEditor = comp<TeamEditorBehavior>(s_oTeamEditor);
        oEditor.m_oTeamName = label(oScreen, "TeamName", 300.0f);
        oEditor.m_oGroupName = label(oScreen, "GroupName", 250.0f);
        // "TeamKit" matches the Kit button's event and the transition to the avatar editor below;
        // all three strings must stay equal.
        oEditor.m_sTeamEditorEvent = "TeamKit";
        // No transition to the name screen is added here; the editor reaches it through this state
        // reference.
        oEditor.m_oSetTeamNameState = s_oTeamName;
        oEditor.m_oSetGroupNameState = s_oTeamGroup;
        // The Squad button is built inside the canvas call and is the first focused item.
        canvas(s_oTeamEditor, eventButton(oScreen, "Squad", 100.0f, "TeamSquad"));
        eventButton(oScreen, "Group", 50.0f, "TeamGroup");
        eventButton(oScreen, "Kit", 0.0f, "TeamKit");
        eventButton(oScreen, "Crest", -50.0f, "TeamCrest");
        // These event names must match the buttons' event strings above, one transition per
        // button.
        onEvent(s_oTeamEditor, "TeamSquad", s_oSquadEditor);
        onEvent(s_oTeamEditor, "TeamGroup", s_oTeamGroup);
        onEvent(s_oTeamEditor, "TeamKit", s_oAvatarEditor);
        onEvent(s_oTeamEditor, "TeamCrest", s_oCrestEditor);

        // The name and group states are each given only a behaviour here. What they show comes
        // from the keyboard, whose out clip KeyboardOutClip handles.
        comp<ChangeTeamNameBehavior>(s_oTeamName);
        comp<ChangeTeamGroupBehavior>(s_oTeamGroup);
        return oEditor;
    }
    //====================================================================================================================
    // The line-up: a row a member (name, number), the formation's numbers, the focus marks and the 3D preview (a
    // player rig, its game logic off, wearing the member's avatar).
    public static SquadEditorUI buildSquadEditorScreen()
    {
        Transform oScreen = s_oSquadEditor.m_screen.transform;
        // The arrays are sized to SoccerTeam.MEMBERS, and each slot gets one name, number and
        // formation label.
        SquadEditorUI oSquad = node(oScreen, "SquadEditorUI", 0.0f, 0.0f, typeof(SquadEditorUI)).GetComponent<SquadEditorUI>();
        oSquad.m_aoPlayers = new SquadEditorUI.PlayerEntry[SoccerTeam.MEMBERS];
        oSquad.m_aoFormationNumbers = new TextMeshProUGUI[SoccerTeam.MEMBERS];
        for (int i = 0; i < SoccerTeam.MEMBERS; i++)
        {
            // Rows step 50 down from y 300, so member 0 is at 300 and member 1 at 250, with names
            // at x -300 and numbers at x -400.
            oSquad.m_aoPlayers[i].m_oName = label(oSquad.transform, "Name" + i, 300.0f - i * 50.0f, -300.0f);
            oSquad.m_aoPlayers[i].m_oNumber = label(oSquad.transform, "Number" + i, 300.0f - i * 50.0f, -400.0f);
            // (i + 3) / 4 is integer division done before the float multiply. Member 0 gets column
            // x 300; members 1 to 4 get x 400; members 5 to 8 get x 500. Y is (i % 4) * 100 - 150,
            // so members 1 to 4 sit at y -50, 50, 150 and -150.
            oSquad.m_aoFormationNumbers[i] = label(oSquad.transform, "Formation" + i, (i % 4) * 100.0f - 150.0f, 300.0f + (i + 3) / 4 * 100.0f);
        }
        // The focus node sits at x -350, between the number and name columns. Its left and right
        // indicators are its children, so they move with it.
        oSquad.m_oPlayerFocus = node(oSquad.transform, "PlayerFocus", 0.0f, -350.0f);
        oSquad.m_oPlayerFocusRightIndicador = uiNode(oSquad.m_oPlayerFocus.transform, "Right");
        oSquad.m_oPlayerFocusLeftIndicador = uiNode(oSquad.m_oPlayerFocus.transform, "Left");
        oSquad.m_oFormationFocus = uiNode(oSquad.transform, "FormationFocus");
        oSquad.m_oAvatar = buildPlayer(oScreen, "SquadAvatar");
        // Disabling the player component leaves the rig visible as a preview; the avatar is built
        // on its visual node.
        oSquad.m_oAvatar.enabled = false;
        buildAvatar(oSquad.m_oAvatar.m_oVisual, "Avatar");

        // The squad editor opens the player picker on "selectPlayer". It goes back only on its
        // "Back" event, since pad cancel is not read here.
        onEvent(s_oSquadEditor, "selectPlayer", s_oSelectPlayer);
        backOn(s_oSquadEditor, "Back", false);
        return oSquad;
    }
    //====================================================================================================================
    // The avatar picker (for a squad slot, or the main menu's players): group, team and player selectors (their change
    // events wired as in the scene), the New Player button, the crest and the avatar previews.
    public static SelectPlayerUI buildSelectPlayerScreen(MenuScreenState _oState)
    {
        Transform oScreen = _oState.m_screen.transform;
        // The same layout as the team picker: group at y 0, team at -50, player at -100 and New
        // Player at -150.
        SelectPlayerUI oUI = node(oScreen, "SelectPlayerUI", 0.0f, 0.0f, typeof(SelectPlayerUI)).GetComponent<SelectPlayerUI>();
        oUI.m_oGroupSelector = buildButtonSelector(oUI.transform, "Group");
        oUI.m_oTeamSelector = buildButtonSelector(oUI.transform, "Team");
        oUI.m_oPlayerSelector = buildButtonSelector(oUI.transform, "Player");
        oUI.m_oTeamSelector.transform.localPosition = new Vector3(0.0f, -50.0f, 0.0f);
        oUI.m_oPlayerSelector.transform.localPosition = new Vector3(0.0f, -100.0f, 0.0f);
        // The change events are wired with AddListener at runtime, so they are not persistent
        // listeners saved with the object.
        oUI.m_oGroupSelector.m_oOptionChangeEvent.AddListener(oUI.onGroupChanged);
        oUI.m_oTeamSelector.m_oOptionChangeEvent.AddListener(oUI.onTeamChanged);
        oUI.m_oPlayerSelector.m_oOptionChangeEvent.AddListener(oUI.onPlayerChanged);
        oUI.m_oFavoriteMark = uiNode(oUI.transform, "FavoriteMark");
        // The button is built here for every picker, but m_bAllowNewPlayer is set only on the main
        // menu's players screen.
        oUI.m_oNewPlayerButton = buildButton(oUI.transform, "NewPlayer", -150.0f, oUI.onNewPlayer);
        oUI.m_oCrest = buildAvatar(oUI.transform, "Crest", true);
        oUI.m_oSuperAvatar = buildAvatar(oUI.transform, "Avatar");
        canvas(_oState, oUI.m_oGroupSelector.GetComponent<Button>());
        return oUI;
    }
    //====================================================================================================================
    // The main menu's players: a player picked, or a new one, goes to the avatar editor.
    public static SelectPlayerUI buildPlayersScreen()
    {
        // This reuses the shared picker for the main menu's players state. Unlike the squad slot
        // picker, it gets a SelectAvatarBehavior instead of a SelectPlayerForSquadBehavior.
        SelectPlayerUI oUI = buildSelectPlayerScreen(s_oPlayers);
        oUI.m_bAllowNewPlayer = true;
        comp<SelectAvatarBehavior>(s_oPlayers);
        // No button for "Players" is built in this document; this only adds the transition from
        // the main menu.
        onEvent(s_oMainMenu, "Players", s_oPlayers);
        onEvent(s_oPlayers, "createNewPlayer", s_oAvatarEditor);
        // Creating a new player and choosing an existing one both open the avatar editor.
        onEvent(s_oPlayers, "playerSelected", s_oAvatarEditor);
        backOn(s_oPlayers, "", true);
        return oUI;
    }
    //====================================================================================================================
    // The crest painter: its render camera (off, rendered on demand into a crest-sized target), the stamp shape, the
    // canvas quad, the Save button and the shapes. The team in edit mode is handed to it once the screen is up; Cancel leaves.
    public static CrestEditor buildCrestEditorScreen()
    {
        Transform oScreen = s_oCrestEditor.m_screen.transform;
        CrestEditor oCrest = sceneNode(oScreen, "CrestEditor", typeof(CrestEditor)).GetComponent<CrestEditor>();
        oCrest.m_oCamera = sceneNode(oCrest.transform, "CrestCamera", typeof(Camera)).GetComponent<Camera>();
        // The camera renders into a square target CREST_SIZE pixels wide with 0 depth bits.
        // Because the camera is disabled, it renders only when the code calls it.
        oCrest.m_oCamera.targetTexture = new RenderTexture(SoccerCrestManager.CREST_SIZE, SoccerCrestManager.CREST_SIZE, 0);
        oCrest.m_oCamera.enabled = false;
        oCrest.m_oShapeParent = sceneNode(oCrest.transform, "ShapeParent").transform;
        // The stamp shape is a child of ShapeParent, and it and the canvas quad each get their own
        // new material.
        oCrest.m_oShape = sceneNode(oCrest.m_oShapeParent, "Shape", typeof(MeshRenderer));
        withMaterial(oCrest.m_oShape.GetComponent<MeshRenderer>(), "Shape");
        oCrest.m_oCanvas = withMaterial(sceneNode(oCrest.transform, "Canvas", typeof(MeshRenderer)).GetComponent<MeshRenderer>(), "Crest");
        // The box collider marks the valid painting area on the canvas.
        oCrest.m_oValidArea = sceneNode(oCrest.transform, "ValidArea", typeof(BoxCollider)).GetComponent<BoxCollider>();
        buildButton(oScreen, "Save", -300.0f, oCrest.onSavePressed);
        // The shapes: a category screen of the avatar editor (its button here), setting "shapeTexture" on the editor's
        // current avatar, whose control shows it on the stamp shape.
        AvatarEditor oEditor = s_oAvatarEditor.GetComponent<AvatarEditor>();
        // The editor's category array is copied into a list and passed to avatarCategory, then
        // written back, so the editor's array matches the list after the call.
        var aoScreens = new System.Collections.Generic.List<GameObject>(oEditor.m_categoriesScreens);
        GameObject oShapes = avatarCategory(uiNode(oScreen, "Categories").transform, CustomizableCategoriesEnum.CrestShape, aoScreens, oScreen.gameObject, oEditor);
        oEditor.m_categoriesScreens = aoScreens.ToArray();
        // The panel's reference button's parent is the object registered as the category's
        // content, with null as the last argument.
        categoryContainer(oShapes, buildAssetPanel(oShapes, "shapeTexture", AssetButton.AssetType.Texture).referenceButton.transform.parent.gameObject, null);
        oCrest.m_oCategoryContainer = oShapes.GetComponent<CategoryContainer>();
        // All three of the editor's avatars get the same TextureChange control aimed at the
        // stamp's transform, so whichever avatar is current drives the shape texture.
        foreach (SuperAvatar oAvatar in new[] { oEditor.m_oAvatarPlayer, oEditor.m_oAvatarAwayColors, oEditor.m_oAvatarGoalkeeper })
            oAvatar.m_controlList.Add(avatarControl("shapeTexture", SuperAvatar.ControlType.TextureChange, oCrest.m_oShape.transform));
        // The screen slides: it is still up in the frame Cancel leaves it, when the painter asks to save.
        Animator oSlide = s_oCrestEditor.m_screen.AddComponent<Animator>();
        // Each of the four slide clips is set to 0.1 seconds.
        foreach (string sClip in new[] { "menuRightToCentre", "menuCentreToRight", "menuCentreToLeft", "menuLeftToCentre" })
            oSlide.SetStateLength(sClip, 0.1f);

        InvokeEvent oSetTeam = s_oCrestEditor.gameObject.AddComponent<InvokeEvent>();
        // The event fires 0.001 seconds after the state starts. The lambda asks the team manager
        // then, not at build time, so the painter gets the team that is in edit mode when the
        // screen opens.
        oSetTeam.m_fTime = 0.001f;
        oSetTeam.m_oEvent.AddListener(() => oCrest.setSoccerTeam(SceneSingleton<SoccerTeamManager>.Instance.getTeamInEditMode()));
        // Pad cancel leaves the painter; saving goes through the Save button's onSavePressed.
        backOn(s_oCrestEditor, "", true);
        return oCrest;
    }
    //====================================================================================================================
    // Difficulty, length, stadium (with its preview picture) and ball (with a preview ball). A quick match leaves any
    // competition first.
    public static MatchSettingsBehavior buildMatchSettingsScreen()
    {
        Transform oScreen = s_oMatchSettings.m_screen.transform;
        // ClearCurrentTournament is added to the same state, before the settings behaviour.
        comp<ClearCurrentTournament>(s_oMatchSettings);
        MatchSettingsBehavior oSettings = comp<MatchSettingsBehavior>(s_oMatchSettings);
        // Difficulty, stadium and ball each get a maximum of 3, so four choices numbered 0 to 3.
        oSettings.m_oSliderDifficulty = slider(oScreen, "Difficulty", 200.0f, 3.0f, out oSettings.m_oTextDifficulty);
        // The match length slider's value is an index into m_aiMatchLengthInMinutes. With four
        // lengths the maximum is 3, so the value never indexes past the end.
        oSettings.m_oSliderMatchLength = slider(oScreen, "MatchLength", 150.0f, SoccerMatchSettings.m_aiMatchLengthInMinutes.Length - 1, out oSettings.m_oTextMatchLength);
        oSettings.m_oSliderStadium = slider(oScreen, "Stadium", 100.0f, 3.0f, out oSettings.m_oTextStadium);
        oSettings.m_oSliderBall = slider(oScreen, "Ball", 50.0f, 3.0f, out oSettings.m_oTextBall);
        oSettings.m_oStadiumPreview = node(oScreen, "StadiumPreview", -100.0f, 300.0f, typeof(Image)).GetComponent<Image>();
        // Each stadium type name gets a 4×4 texture sprite named after it. Enum.GetNames orders
        // the names by underlying value, so the array index follows the enum's values.
        oSettings.m_aoStadiumPreviews = Array.ConvertAll(Enum.GetNames(typeof(SoccerMatchSettings.eStadiumType)),
            s => Sprite.Create(new Texture2D(4, 4) { name = s }, new Rect(0, 0, 4, 4), Vector2.zero));

        // The preview ball is a 3D object of the scene, not of the hidden screen, so the screen's start finds its mesh.
        GameObject oBall = new GameObject("BallPreview");
        // Its state machine is not updated by Unity.
        oBall.AddComponent<StateMachine>().m_bUpdateByUnity = false;
        oSettings.m_oBallMeshFilter = add<MeshFilter>("Mesh", oBall.transform);
        oSettings.m_oBall = oBall.AddComponent<BallEntity>();
        // The ball's mass is set to 0.43. There is one empty mesh per ball type name, in enum
        // value order like the stadium sprites.
        oSettings.m_oBall.m_fMass = 0.43f;
        oSettings.m_oBall.m_aoBallMeshes = Array.ConvertAll(Enum.GetNames(typeof(SoccerMatchSettings.eBallType)), s => new Mesh { name = s });

        // Focus starts on the difficulty slider, and the navigation bar shows both the Continue
        // and Back buttons.
        canvas(s_oMatchSettings, oSettings.m_oSliderDifficulty, MenuNavigation.Button.Continue | MenuNavigation.Button.Back);
        // Continue's "Next" event opens the two-teams screen.
        onEvent(s_oMatchSettings, "Next", s_oSelectTwoTeams);
        return oSettings;
    }
    //====================================================================================================================
    // Two team pickers side by side, home first.
    public static SelectTwoTeamsBehavior buildSelectTwoTeamsScreen()
    {
        SelectTwoTeamsBehavior oTwo = comp<SelectTwoTeamsBehavior>(s_oSelectTwoTeams);
        oTwo.m_aoTeamSelector = new SelectTeamUI[2];
        // With i = 0 and 1, x = i * 800 - 400 gives -400 and 400, so the home picker (index 0) is
        // on the left.
        for (int i = 0; i < 2; i++)
        {
            oTwo.m_aoTeamSelector[i] = buildSelectTeamUI(s_oSelectTwoTeams.m_screen.transform, "Team" + i);
            oTwo.m_aoTeamSelector[i].transform.localPosition = new Vector3(i * 800.0f - 400.0f, 0.0f, 0.0f);
            // Unlike the team editor's picker, neither side may create a new team.
            oTwo.m_aoTeamSelector[i].m_bAllowNewTeam = false;
        }
        // After both teams are chosen, the controllers' lobby opens.
        oTwo.m_oNextState = s_oPickTeam;
        return oTwo;
    }
    //====================================================================================================================
    // The controllers' lobby: the two teams' names and crests, the three columns (left, none, right) and a marker a
    // controller with its control mode labels and arrows. A quick match (its two-teams screen) lets each side be
    // picked, none required; a competition sets its own rules before it opens this screen.
    public static PickTeamUI buildPickTeamScreen()
    {
        ConfigurePickTeamUI oConfig = comp<ConfigurePickTeamUI>(s_oSelectTwoTeams);
        // This configuration is attached to the two-teams state, not to the lobby itself.
        oConfig.m_bCanSelectTeamLeft = oConfig.m_bCanSelectTeamRight = true;

        Transform oScreen = s_oPickTeam.m_screen.transform;
        PickTeamUI oPick = node(oScreen, "PickTeamUI", 0.0f, 0.0f, typeof(PickTeamUI)).GetComponent<PickTeamUI>();
        // Team names sit at y 300 and the missing-players markers at y 250, at x -400 on the left
        // and 400 on the right.
        oPick.m_oLeftGroupName = label(oPick.transform, "LeftName", 300.0f, -400.0f);
        oPick.m_oRightGroupName = label(oPick.transform, "RightName", 300.0f, 400.0f);
        oPick.m_oLeftMissingPlayers = node(oPick.transform, "LeftMissing", 250.0f, -400.0f);
        oPick.m_oRightMissingPlayers = node(oPick.transform, "RightMissing", 250.0f, 400.0f);
        oPick.m_oLeftGroupCrest = buildAvatar(oPick.transform, "LeftCrest", true);
        oPick.m_oRightGroupCrest = buildAvatar(oPick.transform, "RightCrest", true);
        oPick.m_aoGroups = new Transform[(int)PickTeamUI.Group.Max];
        // Columns are placed at x = i * 400 - 400, so three groups land at -400, 0 and 400. Each
        // is named after its PickTeamUI.Group value.
        for (int i = 0; i < oPick.m_aoGroups.Length; i++)
            oPick.m_aoGroups[i] = node(oPick.transform, ((PickTeamUI.Group)i).ToString(), 0.0f, i * 400.0f - 400.0f).transform;
        // There is one marker for each of RewiredManager.MAX_PLAYERS controllers, stepping 60 down
        // from y 100 (100, 40, -20, and so on).
        oPick.m_aoPlayerData = new PickTeamUI.PlayerData[RewiredManager.MAX_PLAYERS];
        for (int i = 0; i < oPick.m_aoPlayerData.Length; i++)
        {
            Transform oPlayer = node(oPick.transform, "Input" + i, 100.0f - i * 60.0f).transform;
            oPick.m_aoPlayerData[i].m_oPlayer = oPlayer;
            oPick.m_aoPlayerData[i].m_oControlModeFEEFA = label(oPlayer, "FEEFA");
            oPick.m_aoPlayerData[i].m_oControlModeEVO = label(oPlayer, "EVO");
            // The left and right arrows are children of the marker at x -50 and 50, so they move
            // with it between columns.
            oPick.m_aoPlayerData[i].m_oCanGoLeft = node(oPlayer, "CanGoLeft", 0.0f, -50.0f).transform;
            oPick.m_aoPlayerData[i].m_oCanGoRight = node(oPlayer, "CanGoRight", 0.0f, 50.0f).transform;
        }
        oPick.m_oAccept = node(oPick.transform, "Accept", -300.0f);

        // "accept" opens the versus screen; the lobby goes back only on "Back", without pad
        // cancel.
        onEvent(s_oPickTeam, "accept", s_oVersus);
        backOn(s_oPickTeam, "Back", false);
        return oPick;
    }
    //====================================================================================================================
    // Both teams' crests, names and a player in the chosen kits, with the difficulty recap; Next starts the match.
    public static VersusInfoBehavior buildVersusScreen()
    {
        Transform oScreen = s_oVersus.m_screen.transform;
        VersusInfoBehavior oVersus = comp<VersusInfoBehavior>(s_oVersus);
        // Index 0 is the home side, matching the two-teams screen. Names are placed at x -400 and
        // 400.
        oVersus.m_aoTeamCrests = new SuperAvatar[2];
        oVersus.m_aoTeamNames = new TextMeshProUGUI[2];
        oVersus.m_aoPlayerPreviews = new SuperAvatar[2];
        for (int i = 0; i < 2; i++)
        {
            oVersus.m_aoTeamCrests[i] = buildAvatar(oScreen, "Crest" + i, true);
            oVersus.m_aoTeamNames[i] = label(oScreen, "Name" + i, 300.0f, i * 800.0f - 400.0f);
            oVersus.m_aoPlayerPreviews[i] = buildAvatar(oScreen, "Player" + i);
        }
        // The difficulty label is created on the screen, not under the recap node, and is only
        // referenced by it.
        node(oScreen, "Recap", -300.0f, 0.0f, typeof(MatchSettingsRecap)).GetComponent<MatchSettingsRecap>().m_difficulty = label(oScreen, "Difficulty", -350.0f);
        // Next enters the StartMatch state built in buildTeamScreens.
        onEvent(s_oVersus, "Next", s_oStartMatch);
        backOn(s_oVersus, "", true);
        return oVersus;
    }
    //====================================================================================================================
    // The tennis-derived flow Super Blast routes through: stage → rules (difficulty) → doubles team selection →
    // versus with per-player pad remap → the match in the rules' scene; with the quick-match avatars (MenuVisuals) and the tweaks.
    public static void buildLegacyMatchScreens()
    {
        // The tweaks and the menu visuals go under the shared canvas, not under any one screen.
        sceneNode(s_oCanvas, "TennisTweaks", typeof(TennisTweaks));
        buildMenuVisuals(s_oCanvas);

        StageSelectionBehavior oStage = comp<StageSelectionBehavior>(s_oStageSelection);
        // Quick match and tournament both continue to the rules screen.
        oStage.m_nextStateQuickMatch = oStage.m_nextStateTournament = s_oMatchRules;

        MatchRulesBehavior oRules = comp<MatchRulesBehavior>(s_oMatchRules);
        // The target field is given by a string, so it must match MatchRulesBehavior's field name.
        // The slider allows 0 to 5, and its text is discarded.
        setSerialized(oRules, "m_sliderDifficulty", slider(s_oMatchRules.m_screen.transform, "Difficulty", 0.0f, 5.0f, out _));
        // All three of the rules screen's next states lead to team selection.
        oRules.m_nextState = oRules.m_nextStateBlast = oRules.m_nextStateBlastTournament = s_oTeamSelection;

        TeamSelectionBehavior oTeams = comp<TeamSelectionBehavior>(s_oTeamSelection);
        GameObject[] aoSilhouettes = new GameObject[4];
        // The four silhouettes are spaced 200 apart from x -300: -300, -100, 100 and 300.
        for (int i = 0; i < 4; i++)
            aoSilhouettes[i] = node(s_oTeamSelection.m_screen.transform, "Silhouette" + i, 0.0f, i * 200.0f - 300.0f, typeof(Image));
        setSerialized(oTeams, "m_silhouettes", aoSilhouettes);
        oTeams.m_nextState = s_oVSScreen;

        Transform oScreen = s_oVSScreen.m_screen.transform;
        VSScreenBehavior oVS = comp<VSScreenBehavior>(s_oVSScreen);
        // Super Blast's Continue leads here; its rules set the scene, which the versus screen's next state loads.
        BlastMenuBehavior oBlast = s_oSuperBlast.GetComponent<BlastMenuBehavior>();
        // Super Blast's normal and tournament next states both enter this flow at stage selection.
        oBlast.m_nextState = oBlast.m_nextStateTournament = s_oStageSelection;
        State oLoadLevel = add<State>("LoadLevel", s_oMenuMachine.transform);
        // The MenuHelper is found once, here, among the main menu screen's children including
        // inactive ones. The state calls that one instance's LoadLevel.
        oLoadLevel.gameObject.AddComponent<InvokeEvent>().m_oEvent.AddListener(s_oMainMenu.m_screen.GetComponentInChildren<MenuHelper>(true).LoadLevel);
        oVS.m_nextState = oLoadLevel;
        // The Continue button is built with no click action; the VS behaviour holds it.
        oVS.m_button = buildButton(oScreen, "Continue", -400.0f);
        oVS.m_remapScreens = new GameObject[4];
        oVS.m_remapTexts = new TextMeshProUGUI[4];
        oVS.m_customControllers = new GameObject[4];
        for (int i = 0; i < 4; i++)
            oVS.m_remapScreens[i] = buildPadRemapOverlay(uiNode(oScreen, "Slot" + i).transform, out oVS.m_remapTexts[i], out oVS.m_customControllers[i]);
        oVS.m_doublesStuff = new[] { uiNode(oScreen, "Doubles") };
    }
    //====================================================================================================================
    // The menu's four quick-match avatars with their name plates, and the anchors each screen places them on.
    public static MenuVisuals buildMenuVisuals(Transform _oParent)
    {
        MenuVisuals oVisuals = sceneNode(_oParent, "MenuVisuals", typeof(MenuVisuals)).GetComponent<MenuVisuals>();
        // The avatars and name plates share one root, which is also handed over as m_avatarsRoot.
        Transform oRoot = sceneNode(oVisuals.transform, "Avatars").transform;
        oVisuals.m_avatarsRoot = oRoot.gameObject;
        oVisuals.m_avatars = new SuperAvatar[4];
        oVisuals.m_names = new PlayerName[4];
        for (int i = 0; i < 4; i++)
        {
            oVisuals.m_avatars[i] = buildAvatar(oRoot, "Avatar" + i);
            PlayerName oName = sceneNode(oRoot, "Name" + i, typeof(PlayerName)).GetComponent<PlayerName>();
            // The name plate's fields are set by string name. Its name and number use 3D
            // TextMeshPro, not the UI variant.
            setSerialized(oName, "m_name", sceneNode(oName.transform, "Name", typeof(TextMeshPro)).GetComponent<TextMeshPro>());
            setSerialized(oName, "m_number", sceneNode(oName.transform, "Number", typeof(TextMeshPro)).GetComponent<TextMeshPro>());
            setSerialized(oName, "m_flag", sceneNode(oName.transform, "Flag", typeof(Image)).GetComponent<Image>());
            oVisuals.m_names[i] = oName;
        }
        // This makes n empty anchor nodes named with a running index. For example, ("Left", 2)
        // gives Left0 and Left1 under the visuals node.
        Func<string, int, Transform[]> anchors = (s, n) =>
        {
            Transform[] aoAnchors = new Transform[n];
            for (int i = 0; i < n; i++)
                aoAnchors[i] = sceneNode(oVisuals.transform, s + i).transform;
            return aoAnchors;
        };
        // Character selection, center and VS anchors come in fours, one per avatar; left and right
        // come in pairs.
        oVisuals.characterSelectionPos = anchors("CharacterSelection", 4);
        oVisuals.characterSelectionPosNames = anchors("CharacterSelectionName", 4);
        oVisuals.leftPos = anchors("Left", 2);
        oVisuals.centerPos = anchors("Center", 4);
        oVisuals.rightPos = anchors("Right", 2);
        oVisuals.leftPosNames = anchors("LeftName", 2);
        oVisuals.centerPosNames = anchors("CenterName", 4);
        oVisuals.rightPosNames = anchors("RightName", 2);
        oVisuals.m_VSPosAvatars = anchors("VS", 4);
        oVisuals.m_VSPosNames = anchors("VSName", 4);
        oVisuals.m_tournamentPlayersRoot = sceneNode(oVisuals.transform, "TournamentPlayers");
        return oVisuals;
    }
    //====================================================================================================================
    // The developer's formation editor: the marker template, the pitch (its scale is the field size in metres), the
    // selected zone's box, the opponents' root, the camera and the tool's buttons with their labels.
    public static FormationEditor buildFormationEditorScreen()
    {
        Transform oScreen = s_oFormationEditor.m_screen.transform;
        FormationEditor oEditor = sceneNode(oScreen, "FormationEditor", typeof(FormationEditor)).GetComponent<FormationEditor>();

        // The marker's sphere collider, radius 1.5 in the marker's local units, is what the mouse
        // hits when markers are dragged.
        GameObject oMarker = sceneNode(oEditor.transform, "FormationPosition", typeof(MeshRenderer), typeof(SphereCollider), typeof(FormationPosition));
        withMaterial(oMarker.GetComponent<MeshRenderer>(), "Marker");
        oMarker.GetComponent<SphereCollider>().radius = 1.5f;
        FormationPosition oPosition = oMarker.GetComponent<FormationPosition>();
        // Outfield markers and goalkeeper markers each get their own material.
        oPosition.m_oMaterialDefault = material("Player");
        oPosition.m_oMaterialGoalkeeper = material("Goalkeeper");
        oPosition.m_oVisual = sceneNode(oMarker.transform, "Visual", typeof(MeshRenderer));
        oPosition.m_oText = sceneNode(oMarker.transform, "Number", typeof(TextMesh)).GetComponent<TextMesh>();
        // The marker stays inactive and is handed to the editor as m_oFormationPosition.
        oMarker.SetActive(false);
        oEditor.m_oFormationPosition = oMarker;

        oEditor.m_oFormationField = sceneNode(oEditor.transform, "Field", typeof(BoxCollider), typeof(FormationField)).GetComponent<FormationField>();
        // The field's Y scale stays 1; only X (105) and Z (68) carry the pitch size.
        oEditor.m_oFormationField.transform.localScale = new Vector3(105.0f, 1.0f, 68.0f);
        oEditor.m_oSelectedZoneVisual = withMaterial(sceneNode(oEditor.transform, "SelectedZone", typeof(MeshRenderer)).GetComponent<MeshRenderer>(), "Zone").gameObject;
        oEditor.m_oMaterialAttack = material("Attack");
        oEditor.m_oMaterialDefense = material("Defense");
        // The name and attack/defense input fields sit at y 500 and 450, above the tool buttons at
        // 400.
        oEditor.m_oFormationName = node(oScreen, "FormationName", 500.0f, 0.0f, typeof(InputField)).GetComponent<InputField>();
        oEditor.m_oAttackOrDefense = node(oScreen, "AttackOrDefense", 450.0f, 0.0f, typeof(InputField)).GetComponent<InputField>();
        oEditor.m_oOpponentPlayers = sceneNode(oEditor.transform, "Opponents");
        // The main camera, looking down on the pitch: the markers are dragged with the mouse through it.
        Camera oCamera = sceneNode(oEditor.transform, "Camera", typeof(Camera)).GetComponent<Camera>();
        // The MainCamera tag lets Camera.main find this camera.
        oCamera.gameObject.tag = "MainCamera";
        oCamera.orthographic = true;
        // An orthographic size of 40 shows 80 units vertically. Looking straight down with
        // Euler(90, 0, 0), screen up is world +Z, so the 68-unit pitch depth fits. Its 105-unit
        // length needs a half-width of 52.5, which any aspect ratio of 1.3125 or more gives; 16:9
        // gives about 71.
        oCamera.orthographicSize = 40.0f;
        oCamera.transform.localPosition = new Vector3(0.0f, 100.0f, 0.0f);
        oCamera.transform.localRotation = Quaternion.Euler(90.0f, 0.0f, 0.0f);

        // Each tool button is wired to its editor method and gets a child Text node, which is
        // returned so a caller can keep labels whose wording changes.
        Func<string, UnityAction, Text> tool = (s, a) =>
        {
            Button oButton = node(oScreen, s, 400.0f, 0.0f, typeof(Button)).GetComponent<Button>();
            oButton.onClick.AddListener(a);
            return node(oButton.transform, "Text", 0.0f, 0.0f, typeof(Text)).GetComponent<Text>();
        };
        oEditor.m_oButtonAttackOrDefenseText = tool("SwitchAttackDefense", oEditor.buttonSwitchAttackDefense);
        oEditor.m_oButtonShowOpponentsText = tool("ShowOpponents", oEditor.buttonShowOpponents);
        oEditor.m_oButtonSnapToGridText = tool("SnapToGrid", oEditor.buttonSnapToGrid);
        oEditor.m_oButtonMirrorModeText = tool("MirrorPlayer", oEditor.buttomMirrorPlayer);
        // The labels of the one-shot tools are not kept.
        tool("Copy", oEditor.buttonCopy);
        tool("Paste", oEditor.buttonPaste);
        tool("AutoFormation", oEditor.buttonAutoFormation);
        tool("Load", oEditor.buttonLoad);
        tool("Save", oEditor.buttonSave);
        backOn(s_oFormationEditor, "", true);
        // This adds only the main menu transition; no main menu button for "Formations" is built
        // in this document.
        onEvent(s_oMainMenu, "Formations", s_oFormationEditor);
        return oEditor;
    }
}
//====================================================================================================================
// The on-screen keyboard's in and out animations, as their clips do: the out clip ends with the keyboard hidden.
public class KeyboardOutClip : MonoBehaviour
{
    /// <summary>
    /// This runs every frame while the keyboard is active, reading its Animator each time; without
    /// an Animator, GetBool throws.
    /// </summary>
    void Update()
    {
        Animator oAnimator = GetComponent<Animator>();
        // GetBool on a trigger reports whether it is set. If "keyboardIn" is set, both triggers
        // are cleared and the keyboard stays active, so a frame holding both in and out keeps the
        // keyboard up.
        if (oAnimator.GetBool("keyboardIn"))
        {
            oAnimator.ResetTrigger(Animator.StringToHash("keyboardIn"));
            oAnimator.ResetTrigger(Animator.StringToHash("keyboardOut"));
        }
        else if (oAnimator.GetBool("keyboardOut"))
        {
            // Once the keyboard is deactivated, Update stops running until it is activated again.
            oAnimator.ResetTrigger(Animator.StringToHash("keyboardOut"));
            gameObject.SetActive(false);
        }
    }
}
