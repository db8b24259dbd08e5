/*
 * Walks one player through rebinding four actions on a single controller with Rewired's
 * InputMapper, one action at a time. The chosen buttons are stored either in the save data for
 * quick match, keyed by controller index, or in GameCommon's tournament remap table, keyed by
 * tournament player index. Setup must run first: it finds the controller map, records the map's
 * current bindings per hardware guid the first time that hardware is seen, and reapplies any
 * stored remap. Start then asks for the first action, Update moves on each time the mapper stops
 * listening, and OnInputMapped records each captured element. ResetRemap puts the recorded
 * bindings back and clears the remapped flag.
 */
using UnityEngine;
using TMPro;
using Rewired;

public class ControlRemapper
{
    /// <summary>
    /// Shown while a remap sequence asks for input and hidden once all four actions are done.
    /// </summary>
    public GameObject m_remapScreen;
    public TextMeshProUGUI m_remapText;

    /// <summary>
    /// Icon shown whenever this controller has a stored remap applied, and hidden again by
    /// ResetRemap.
    /// </summary>
    public GameObject m_customController;

    /// <summary>
    /// Its options are set and OnInputMapped is subscribed in Setup, so Setup has to run before
    /// Start.
    /// </summary>
    private InputMapper m_inputMapper = new InputMapper();

    /// <summary>
    /// These two arrays are parallel and both are indexed by m_remappingActionIndex. Entries are
    /// Rewired action names and the matching translation keys for the on-screen prompt.
    /// </summary>
    static string[] m_remapActions = { "action1" , "action2" , "action3", "action4" };
    static string[] m_remapActionsCaption = { "menusSTB/action1", "menusSTB/action2", "menusSTB/action3", "menusSTB/action4" };
    /// <summary>
    /// Element identifier ids captured so far in this sequence. Only entries below the current
    /// index are compared, and each is written before it is read, so values left from an earlier
    /// run are never consulted.
    /// </summary>
    int[] m_newInputs = new int[4];

    bool m_remapping;
    /// <summary>
    /// Runs from 0 to 3 while remapping. OnInputMapped may step it back so that Update asks for the
    /// same action again.
    /// </summary>
    int m_remappingActionIndex;
    int m_controllerIndex;
    /// <summary>
    /// Stays -1 unless a tournament index is passed, and it is only used to index m_tnmtRemaps in
    /// Tournament mode.
    /// </summary>
    int m_tnmtPlayerIndex;
    eGameMode m_gameMode;

    private Player m_player;
    private ControllerMap m_controllerMap;
    /// <summary>
    /// Set when neither a joystick nor a custom controller was found. When set, the mapper is also
    /// allowed to bind axes.
    /// </summary>
    private bool m_notRecognized;

    /// <summary>
    /// Only changes which storage later reads and writes go to. It does not reapply any remap to
    /// the map.
    /// </summary>
    public void SetGameMode(eGameMode gameMode)
    {
        m_gameMode = gameMode;
    }

    // Initializing the Remapper and returning whether we can use it or not
    public bool Setup(int controllerIndex, eGameMode gameMode, GameObject remapScreen, TextMeshProUGUI text, GameObject customIcon, int tnmtPlayerIndex = -1 )
    {
        // In Tournament mode tnmtPlayerIndex must be a valid index into m_tnmtRemaps. The -1
        // default only works for quick match.
        m_controllerIndex = controllerIndex;
        SetGameMode(gameMode);
        m_remapScreen = remapScreen;
        m_remapText = text;
        m_customController = customIcon;
        m_tnmtPlayerIndex = tnmtPlayerIndex;

        // Get Controller Type and Map
        m_player = SceneSingleton<RewiredManager>.Instance.GetPlayer(controllerIndex);
        // The first joystick takes priority. A custom controller is only tried when the player has
        // no joystick.
        Controller rewCntrlr = m_player.controllers.GetController(ControllerType.Joystick, 0);
        if (rewCntrlr == null)
        {
            rewCntrlr = m_player.controllers.GetController(ControllerType.Custom, 0);
        }

        if (rewCntrlr != null)
        {
            // Uses the map in the "Default" category and "Default" layout for that controller.
            m_controllerMap = m_player.controllers.maps.GetMap(rewCntrlr.type, rewCntrlr.id, "Default", "Default");
        } else
        {
            // Without a recognized controller, the first map the player owns is taken, whatever
            // its controller type.
            m_notRecognized = true;

            // If I can't find a controller, I just take the first I have.
            foreach (ControllerMap map in m_player.controllers.maps.GetAllMaps())
            {
                m_controllerMap = map;
                break;
            }
        }

        // Returns before subscribing to the mapper, so a failed Setup leaves the mapper without a
        // handler.
        if (m_controllerMap == null)
        {
            return false;
        }

        // Conflict checking is off. The only duplicate rejection is the check in OnInputMapped,
        // which covers these four actions.
        m_inputMapper.options.allowAxes = m_notRecognized;
        m_inputMapper.options.ignoreMouseXAxis = true;
        m_inputMapper.options.ignoreMouseYAxis = true;
        m_inputMapper.options.checkForConflicts = false;
        m_inputMapper.InputMappedEvent += OnInputMapped;

        // Store defaults
        if (!SceneSingleton<GameCommon>.Instance.m_defaultActions.ContainsKey(m_controllerMap.hardwareGuid))
        {
            SceneSingleton<GameCommon>.Instance.m_defaultActions[m_controllerMap.hardwareGuid] = new int[4];

            if (m_controllerMap != null)
            {
                // Each of the four actions must already have an element on this map, because the
                // lookup result is dereferenced directly.
                SceneSingleton<GameCommon>.Instance.m_defaultActions[m_controllerMap.hardwareGuid][0] = m_controllerMap.GetElementMap(m_controllerMap.GetFirstElementMapWithAction("action1").id).elementIdentifierId;
                SceneSingleton<GameCommon>.Instance.m_defaultActions[m_controllerMap.hardwareGuid][1] = m_controllerMap.GetElementMap(m_controllerMap.GetFirstElementMapWithAction("action2").id).elementIdentifierId;
                SceneSingleton<GameCommon>.Instance.m_defaultActions[m_controllerMap.hardwareGuid][2] = m_controllerMap.GetElementMap(m_controllerMap.GetFirstElementMapWithAction("action3").id).elementIdentifierId;
                SceneSingleton<GameCommon>.Instance.m_defaultActions[m_controllerMap.hardwareGuid][3] = m_controllerMap.GetElementMap(m_controllerMap.GetFirstElementMapWithAction("action4").id).elementIdentifierId;
            }
        }

        // Depending if we are using this controller in QuickMatch or Tournament we load different settings
        switch (m_gameMode)
        {
            case eGameMode.QuickMatch:
                {
                    // Quick match remaps are per controller index in the persistent save data.
                    // Each stored element id replaces the action's first element as a positive
                    // button.
                    if (SceneSingleton<DataManager>.Instance.m_saveData.m_controllerRemap[controllerIndex].m_controllerRemapped)
                    {
                        if (m_controllerMap != null)
                        {
                            m_controllerMap.ReplaceElementMap(m_controllerMap.GetFirstElementMapWithAction("action1").id, ReInput.mapping.GetAction("action1").id,
                                0, SceneSingleton<DataManager>.Instance.m_saveData.m_controllerRemap[controllerIndex].m_remapRight, ControllerElementType.Button, AxisRange.Positive, false);
                            m_controllerMap.ReplaceElementMap(m_controllerMap.GetFirstElementMapWithAction("action2").id, ReInput.mapping.GetAction("action2").id,
                                0, SceneSingleton<DataManager>.Instance.m_saveData.m_controllerRemap[controllerIndex].m_remapBottom, ControllerElementType.Button, AxisRange.Positive, false);
                            m_controllerMap.ReplaceElementMap(m_controllerMap.GetFirstElementMapWithAction("action3").id, ReInput.mapping.GetAction("action3").id,
                                0, SceneSingleton<DataManager>.Instance.m_saveData.m_controllerRemap[controllerIndex].m_remapLeft, ControllerElementType.Button, AxisRange.Positive, false);
                            m_controllerMap.ReplaceElementMap(m_controllerMap.GetFirstElementMapWithAction("action4").id, ReInput.mapping.GetAction("action4").id,
                                0, SceneSingleton<DataManager>.Instance.m_saveData.m_controllerRemap[controllerIndex].m_remapTop, ControllerElementType.Button, AxisRange.Positive, false);
                        }
                        m_customController.SetActive(true);
                    }
                }
                break;
            case eGameMode.Tournament:
                {
                    // Tournament remaps are per tournament player. Here action1 reads
                    // m_remapBottom and action2 reads m_remapRight, the reverse of quick match,
                    // matching how OnInputMapped writes each mode.
                    if (SceneSingleton<GameCommon>.Instance.m_tnmtRemaps[tnmtPlayerIndex].m_controllerRemapped)
                    {
                        if (m_controllerMap != null)
                        {
                            m_controllerMap.ReplaceElementMap(m_controllerMap.GetFirstElementMapWithAction("action1").id, ReInput.mapping.GetAction("action1").id,
                                0, SceneSingleton<GameCommon>.Instance.m_tnmtRemaps[tnmtPlayerIndex].m_remapBottom, ControllerElementType.Button, AxisRange.Positive, false);
                            m_controllerMap.ReplaceElementMap(m_controllerMap.GetFirstElementMapWithAction("action2").id, ReInput.mapping.GetAction("action2").id,
                                0, SceneSingleton<GameCommon>.Instance.m_tnmtRemaps[tnmtPlayerIndex].m_remapRight, ControllerElementType.Button, AxisRange.Positive, false);
                            m_controllerMap.ReplaceElementMap(m_controllerMap.GetFirstElementMapWithAction("action3").id, ReInput.mapping.GetAction("action3").id,
                                0, SceneSingleton<GameCommon>.Instance.m_tnmtRemaps[tnmtPlayerIndex].m_remapLeft, ControllerElementType.Button, AxisRange.Positive, false);
                            m_controllerMap.ReplaceElementMap(m_controllerMap.GetFirstElementMapWithAction("action4").id, ReInput.mapping.GetAction("action4").id,
                                0, SceneSingleton<GameCommon>.Instance.m_tnmtRemaps[tnmtPlayerIndex].m_remapTop, ControllerElementType.Button, AxisRange.Positive, false);
                        }

                        m_customController.SetActive(true);
                    }
                }
                break;
        }
        // Always true at this point, since a null map already returned false above.
        return (m_controllerMap != null);
    }

    /// <summary>
    /// Starts at action index 0. It returns false and changes nothing if Setup found no map.
    /// </summary>
    public bool Start()
    {
        if (m_controllerMap != null)
        {
            m_remapping = true;
            m_remappingActionIndex = 0;

            RemapNextAction();
        }

        return (m_controllerMap != null);
    }
    
    /// <summary>
    /// Must be called every frame by the owner. Any mapper status other than Listening advances to
    /// the next action. After a duplicate was rejected, OnInputMapped has already stepped the index
    /// back, so this increment asks for the same action again.
    /// </summary>
    public void Update()
    {
        if (m_remapping)
        {
            if (m_inputMapper.status != InputMapper.Status.Listening)
            {
                m_remappingActionIndex++;
                // After the fourth action the sequence ends, hides the prompt screen and shows the
                // custom-controller icon.
                if (m_remappingActionIndex >= m_remapActions.Length)
                {
                    m_remapScreen.SetActive(false);
                    m_remapping = false;

                    m_customController.SetActive(true);
                } else
                {
                    RemapNextAction();
                }
            }
        }
    }

    public bool IsRemapping()
    {
        return m_remapping;
    }

    /// <summary>
    /// Shows the translated caption for the current action and tells the mapper to replace that
    /// action's first element. Indexing [0] requires the action to have at least one element on the
    /// map.
    /// </summary>
    void RemapNextAction()
    {
        m_remapScreen.SetActive(true);
        m_remapText.text = UnityUtils.getTranslation(m_remapActionsCaption[m_remappingActionIndex]);

        string actionName = m_remapActions[m_remappingActionIndex];
        ActionElementMap oldElementMap = m_controllerMap.GetElementMapsWithAction(actionName)[0];

        InputMapper.Context context = new InputMapper.Context()
        {
            actionId = ReInput.mapping.GetAction(actionName).id,
            controllerMap = m_controllerMap,
            actionElementMapToReplace = oldElementMap,
        };

        m_inputMapper.Start(context);
    }

    public void OnInputMapped(InputMapper.InputMappedEventData data)
    {
        // Example of the duplicate check: on index 2, if the pressed element equals
        // m_newInputs[0], the index drops to 1 and nothing is stored. Update then raises it back
        // to 2 and asks for action3 again.
        int inputIdentifier = data.actionElementMap.elementIdentifierId;
        
        for (int i = 0; i < m_remappingActionIndex; i++)
        {
            if (m_newInputs[i] == inputIdentifier)
            {
                m_remappingActionIndex--;
                return;
            }
        }

        m_newInputs[m_remappingActionIndex] = inputIdentifier;

        // The remapped flag is set as soon as one action is captured, not only when all four are
        // done.
        switch (m_gameMode)
        {
            // We need to store the remap of the player that is using it
            case eGameMode.QuickMatch:
                {
                    SceneSingleton<DataManager>.Instance.m_saveData.m_controllerRemap[m_controllerIndex].m_controllerRemapped = true;
                    // Quick match order: index 0 goes to Right, 1 to Bottom, 2 to Left and 3 to
                    // Top. Setup reads them back in the same order.
                    switch (m_remappingActionIndex)
                    {
                        case 0:
                            SceneSingleton<DataManager>.Instance.m_saveData.m_controllerRemap[m_controllerIndex].m_remapRight = inputIdentifier;
                            break;
                        case 1:
                            SceneSingleton<DataManager>.Instance.m_saveData.m_controllerRemap[m_controllerIndex].m_remapBottom = inputIdentifier;
                            break;
                        case 2:
                            SceneSingleton<DataManager>.Instance.m_saveData.m_controllerRemap[m_controllerIndex].m_remapLeft = inputIdentifier;
                            break;
                        case 3:
                            SceneSingleton<DataManager>.Instance.m_saveData.m_controllerRemap[m_controllerIndex].m_remapTop = inputIdentifier;
                            break;
                    }

                }
                break;
            case eGameMode.Tournament:
                {
                    SceneSingleton<GameCommon>.Instance.m_tnmtRemaps[m_tnmtPlayerIndex].m_controllerRemapped = true;
                    // Tournament order: index 0 goes to Bottom, 1 to Right, 2 to Left and 3 to
                    // Top. Setup reads them back in the same order.
                    switch (m_remappingActionIndex)
                    {
                        case 0:
                            SceneSingleton<GameCommon>.Instance.m_tnmtRemaps[m_tnmtPlayerIndex].m_remapBottom = inputIdentifier;
                            break;
                        case 1:
                            SceneSingleton<GameCommon>.Instance.m_tnmtRemaps[m_tnmtPlayerIndex].m_remapRight = inputIdentifier;
                            break;
                        case 2:
                            SceneSingleton<GameCommon>.Instance.m_tnmtRemaps[m_tnmtPlayerIndex].m_remapLeft = inputIdentifier;
                            break;
                        case 3:
                            SceneSingleton<GameCommon>.Instance.m_tnmtRemaps[m_tnmtPlayerIndex].m_remapTop = inputIdentifier;
                            break;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Reports the stored flag for the current mode, not the live map contents. Returns false when
    /// there is no map or the mode is neither of the two handled modes.
    /// </summary>
    public bool IsControlRemapped()
    {
        if (m_controllerMap == null)
        {
            return false;
        }

        switch (m_gameMode)
        {
            case eGameMode.QuickMatch:
                return SceneSingleton<DataManager>.Instance.m_saveData.m_controllerRemap[m_controllerIndex].m_controllerRemapped;
            case eGameMode.Tournament:
                return SceneSingleton<GameCommon>.Instance.m_tnmtRemaps[m_tnmtPlayerIndex].m_controllerRemapped;
        }

        return false;
    }

    // Resetting will replace the actions with the defaults values and uncheck the remapping
    public void ResetRemap()
    {
        // Only the flag is cleared. The stored element ids stay in place but are ignored, because
        // Setup checks the flag before applying them. The restored values come from the
        // per-hardware table filled in Setup, so Setup must have found a map first.
        switch (m_gameMode)
        {
            case eGameMode.QuickMatch:
                {
                    SceneSingleton<DataManager>.Instance.m_saveData.m_controllerRemap[m_controllerIndex].m_controllerRemapped = false;
                }
                break;
            case eGameMode.Tournament:
                {
                    SceneSingleton<GameCommon>.Instance.m_tnmtRemaps[m_tnmtPlayerIndex].m_controllerRemapped = false;
                }
                break;
        }

        m_controllerMap.ReplaceElementMap(m_controllerMap.GetFirstElementMapWithAction("action1").id, ReInput.mapping.GetAction("action1").id,
                0, SceneSingleton<GameCommon>.Instance.m_defaultActions[m_controllerMap.hardwareGuid][0], ControllerElementType.Button, AxisRange.Positive, false);
        m_controllerMap.ReplaceElementMap(m_controllerMap.GetFirstElementMapWithAction("action2").id, ReInput.mapping.GetAction("action2").id,
            0, SceneSingleton<GameCommon>.Instance.m_defaultActions[m_controllerMap.hardwareGuid][1], ControllerElementType.Button, AxisRange.Positive, false);
        m_controllerMap.ReplaceElementMap(m_controllerMap.GetFirstElementMapWithAction("action3").id, ReInput.mapping.GetAction("action3").id,
            0, SceneSingleton<GameCommon>.Instance.m_defaultActions[m_controllerMap.hardwareGuid][2], ControllerElementType.Button, AxisRange.Positive, false);
        m_controllerMap.ReplaceElementMap(m_controllerMap.GetFirstElementMapWithAction("action4").id, ReInput.mapping.GetAction("action4").id,
            0, SceneSingleton<GameCommon>.Instance.m_defaultActions[m_controllerMap.hardwareGuid][3], ControllerElementType.Button, AxisRange.Positive, false);

        m_customController.SetActive(false);
    }
}
