/*
 * Pause panel that fills its labels with the element names bound to listed actions. It sends an
 * "unpause" event when the menu player presses cancel or pause.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using Rewired;
using TMPro;

public class InGameUIPause : MonoBehaviour
{
    public TextMeshProUGUI[] m_oInputTexts;

    /// <summary>
    /// m_inputs and m_inputAxis are parallel: entry i gives the action and direction shown in label
    /// i. Both hold 18 entries, so m_oInputTexts must not be longer than that.
    /// </summary>
    string[] m_inputs = {
        "left vertical",   "left vertical",   "left horizontal",   "left horizontal",  "sprint",  "action1",   "change",   "action3",   "action2",
        "left vertical",   "left vertical",   "left horizontal",   "left horizontal",  "sprint",  "action1",   "action3",   "action2",   "action4" };
    AxisRange[] m_inputAxis = {
        AxisRange.Positive, AxisRange.Negative, AxisRange.Negative, AxisRange.Positive, AxisRange.Positive, AxisRange.Positive, AxisRange.Positive, AxisRange.Positive, AxisRange.Positive,
        AxisRange.Positive, AxisRange.Negative, AxisRange.Negative, AxisRange.Positive, AxisRange.Positive, AxisRange.Positive, AxisRange.Positive, AxisRange.Positive, AxisRange.Positive };

    private void Start()
    {
        // The labels are filled once on Start, so bindings changed later only show up once Start
        // runs again.
        UpdateTexts();
    }

    private void UpdateTexts()
    {
        for (int i = 0; i < m_oInputTexts.Length; ++i)
        {
            // The map is looked up again for every label.
            IList<ActionElementMap> oElements = RemapKeyboardBehavior.GetControllerMap("Default").GetElementMapsWithAction(m_inputs[i]);
            foreach (ActionElementMap oElement in oElements)
            {
                // A label is only written when the element's axis contribution matches the wanted
                // range. For example, "left vertical" with Negative picks the element that pushes
                // the axis negative. If several elements match, the last one wins. If none match,
                // the label keeps its previous text.
                if((oElement.axisContribution == Pole.Positive && m_inputAxis[i] == AxisRange.Positive) ||
                    (oElement.axisContribution == Pole.Negative && m_inputAxis[i] == AxisRange.Negative))
                {
                    m_oInputTexts[i].text = oElement.elementIdentifierName;
                }
            }
        }
    }

    private void Update()
    {
        if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UICancel") ||
            SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("pause"))
        {
            // Both buttons lead to the same result: the event manager's "unpause" event.
            Singleton<EventManager>.Instance.TriggerEvent("unpause");
        }
    }
}
