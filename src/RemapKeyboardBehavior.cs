/*
 * Keyboard remapping screen for the Rewired player "Keyboard1". It shows the key bound to each of
 * ten actions and, on submit, steps through them in order, asking for a new key for each one. Each
 * step starts a Rewired InputMapper with a context that replaces the binding on the matching axis
 * side. The mapped event stores the key in the save data and moves to the next action. While
 * remapping, update restarts listening whenever the mapper stops; after the last action the screen
 * closes and the labels refresh.
 */
using Rewired;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RemapKeyboardBehavior : Behavior
{
    /// <summary>
    /// The three static arrays are parallel: index 1 pairs the negative side of "left vertical"
    /// with the label key remapDown.
    /// </summary>
    public static string[] m_inputs = { "left vertical", "left vertical", "left horizontal", "left horizontal", "action1", "action2", "action3", "action4", "sprint", "change" };
    public static string[] m_inputNames = { "remapUp", "remapDown", "remapLeft", "remapRight", "padPass", "remapShoot", "remapLob", "padThrough", "padSprint", "padChangePlayer" };
    public static AxisRange[] m_inputAxis = { AxisRange.Positive, AxisRange.Negative, AxisRange.Negative, AxisRange.Positive, AxisRange.Positive, AxisRange.Positive, AxisRange.Positive, AxisRange.Positive, AxisRange.Positive, AxisRange.Positive };

    [SerializeField]
    private TextMeshProUGUI[] m_inputTexts;
    private InputMapper inputMapper = new InputMapper();

    [SerializeField]
    private GameObject m_remappingScreen;
    [SerializeField]
    private TextMeshProUGUI m_remappingText;

    private bool m_remapping = false;
    private int m_remappingIndex = 0;

    /// <summary>
    /// Keys used in the current pass; a key already taken is ignored, so no two actions in one pass
    /// share a key.
    /// </summary>
    private List<KeyCode> m_keys = new List<KeyCode>();

    /// <summary>
    /// Both properties query Rewired again on every access.
    /// </summary>
    public static Player player { get { return ReInput.players.GetPlayer("Keyboard1"); } }
    public static Controller controller { get { return player.controllers.GetController(ControllerType.Keyboard, 0); } }
    public static ControllerMap GetControllerMap(string category = "Default")
    {
        // Returns null when the player has no keyboard controller.
        if (controller == null) return null;
        return player.controllers.maps.GetMap(controller.type, controller.id, category, "Default");
    }

    public override void activate()
    {
        base.activate();
        UpdateTexts();
        inputMapper.options.ignoreMouseXAxis = true;
        inputMapper.options.ignoreMouseYAxis = true;
        // Conflict checking is off; repeats within one pass are filtered in OnInputMapped instead.
        inputMapper.options.checkForConflicts = false;
        // Added on each activate; deactivate removes all listeners.
        inputMapper.InputMappedEvent += OnInputMapped;
    }

    private void UpdateTexts()
    {
        for (int i = 0; i < m_inputTexts.Length; i++)
        {
            foreach (var map in GetControllerMap().GetElementMapsWithAction(m_inputs[i]))
            {
                // Only bindings on the entry's axis side fill its label, so up and down on one
                // axis show different keys; when several match, the last one wins.
                if ((map.axisContribution == Pole.Negative && m_inputAxis[i] == AxisRange.Negative) || (map.axisContribution == Pole.Positive && m_inputAxis[i] == AxisRange.Positive))
                {
                    m_inputTexts[i].text = map.elementIdentifierName;
                }
            }
        }
    }

    public override void update()
    {
        base.update();

        if (m_remapping)
        {
            // When the mapper stops listening, listening restarts at the current index, which
            // OnInputMapped may have advanced.
            if (inputMapper.status != InputMapper.Status.Listening) StartRemapping();
        }
        else
        {
            if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UICancel"))
            {
                m_oState.BackToPreviousState();
            }
            else
            {
                if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UISubmit"))
                {
                    // A new pass starts at index 0 with no keys used.
                    m_keys.Clear();
                    ShowRemapping(true);
                    StartRemapping();
                }
            }
        }
    }

    private void ShowRemapping(bool value)
    {
        m_remapping = value;
        m_remappingIndex = 0;
        m_remappingScreen.SetActive(value);
    }

    private void StartRemapping()
    {
        m_remappingText.text = UnityUtils.getTranslation("menus and UIs/" + m_inputNames[m_remappingIndex]);
        ActionElementMap elementToReplace = null;
        // The first binding on the matching axis side is replaced; if none exists,
        // elementToReplace stays null.
        foreach (var map in GetControllerMap().GetElementMapsWithAction(m_inputs[m_remappingIndex]))
        {
            if ((map.axisContribution == Pole.Negative && m_inputAxis[m_remappingIndex] == AxisRange.Negative) || (map.axisContribution == Pole.Positive && m_inputAxis[m_remappingIndex] == AxisRange.Positive))
            {
                elementToReplace = map;
                break;
            }
        }
        
        InputMapper.Context context = new InputMapper.Context()
        {
            actionId = ReInput.mapping.GetAction(m_inputs[m_remappingIndex]).id,
            controllerMap = GetControllerMap(),
            actionRange = m_inputAxis[m_remappingIndex],
            actionElementMapToReplace = elementToReplace
        };
        inputMapper.Start(context);
    }

    public void OnInputMapped(InputMapper.InputMappedEventData data)
    {
        if (!m_keys.Contains(data.actionElementMap.keyCode))
        {
            m_keys.Add(data.actionElementMap.keyCode);
            // The save data stores keys by the same index as the static arrays.
            SceneSingleton<DataManager>.Instance.m_saveData.SetInput(m_remappingIndex, data.actionElementMap.keyCode);
            m_remappingIndex++;
            // After the tenth action the screen closes and the labels are refreshed.
            if (m_remappingIndex >= m_inputs.Length)
            {
                ShowRemapping(false);
                UpdateTexts();
            }
        }
    }

    public override void deactivate()
    {
        base.deactivate();
        AudioHelper.PlayUIBack();
        // Drops the handler added in activate, so it is not registered twice on the next entry.
        inputMapper.RemoveAllEventListeners();
    }
}
