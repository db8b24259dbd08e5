// Stand-in for Rewired's controllers and maps: Controller, Keyboard, Joystick, ControllerMap, ActionElementMap and their enums.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Rewired
{
    public enum ControllerType { Keyboard = 0, Mouse = 1, Joystick = 2, Custom = 20 }
    public enum ControllerElementType { Axis = 0, Button = 1 }
    public enum AxisRange { Full = 0, Positive = 1, Negative = 2 }
    public enum Pole { Positive = 0, Negative = 1 }

    public abstract class Controller
    {
        public int id { get; }
        public ControllerType type { get; }
        public string name { get; }
        /// <summary>
        /// In this stub hardwareName only repeats name. Rewired reports the name given by the
        /// hardware, which can differ from name.
        /// </summary>
        public string hardwareName { get { return name; } }

        // Element values: what the host set (m_raw), and the last two frames' samples.
        internal Dictionary<int, float> m_raw = new Dictionary<int, float>(), m_cur = new Dictionary<int, float>(), m_prev = new Dictionary<int, float>();

        protected Controller(int id, ControllerType type, string name) { this.id = id; this.type = type; this.name = name; }

        internal abstract string elementName(int elementId);
        internal abstract ControllerElementType elementType(int elementId);

        internal void sample() { m_prev = m_cur; m_cur = new Dictionary<int, float>(m_raw); }
        internal float value(int elementId) { float v; return m_cur.TryGetValue(elementId, out v) ? v : 0f; }

        // The first element pressed (or, when allowed, an axis pushed past half) in the latest sample.
        internal bool findNewPress(bool allowAxes, out int elementId, out float value)
        {
            foreach (KeyValuePair<int, float> pair in m_cur)
            {
                float old;
                m_prev.TryGetValue(pair.Key, out old);
                if (Math.Abs(pair.Value) < 0.5f || Math.Abs(old) >= 0.5f) continue;
                if (elementType(pair.Key) == ControllerElementType.Axis && !allowAxes) continue;
                elementId = pair.Key; value = pair.Value;
                return true;
            }
            elementId = -1; value = 0f;
            return false;
        }
    }

    public sealed class Keyboard : Controller
    {
        internal Keyboard() : base(0, ControllerType.Keyboard, "Keyboard") { }

        // Added for the host and tests: holds or releases a key; its element id is the KeyCode's value.
        public void SetKey(KeyCode key, bool pressed) { ReInput.ensure(); m_raw[(int)key] = pressed ? 1f : 0f; }

        internal override string elementName(int elementId) { return Regex.Replace(((KeyCode)elementId).ToString(), "(?<=[a-z])(?=[A-Z0-9])", " "); }
        internal override ControllerElementType elementType(int elementId) { return ControllerElementType.Button; }
    }

    public sealed class Joystick : Controller
    {
        // A generic gamepad: element id is the index here.
        internal static readonly string[] s_elementNames = {
            "Left Stick X", "Left Stick Y", "Right Stick X", "Right Stick Y", "Left Trigger", "Right Trigger",
            "A", "B", "X", "Y", "Left Shoulder", "Right Shoulder", "Back", "Start", "Left Stick Button", "Right Stick Button",
            "D-Pad Up", "D-Pad Right", "D-Pad Down", "D-Pad Left" };
        internal static ControllerElementType typeOf(int elementId) { return elementId >= 0 && elementId < 6 ? ControllerElementType.Axis : ControllerElementType.Button; }

        /// <summary>
        /// In this stub every Joystick reports this same fixed GUID. Rewired gives each recognized
        /// hardware type its own.
        /// </summary>
        public Guid hardwareTypeGuid { get; } = new Guid("d74a350e-fe8b-4e9e-bbcd-efff16d34115");

        internal Joystick(int id, string name) : base(id, ControllerType.Joystick, name) { }

        // Added for the host and tests: element ids index the names above (0-3 sticks, 4-5 triggers, 6 A, 7 B, 8 X, 9 Y, ...).
        public void SetButton(int elementId, bool pressed) { ReInput.ensure(); m_raw[elementId] = pressed ? 1f : 0f; }
        public void SetAxis(int elementId, float value) { ReInput.ensure(); m_raw[elementId] = value; }

        internal override string elementName(int elementId) { return elementId >= 0 && elementId < s_elementNames.Length ? s_elementNames[elementId] : "Button " + elementId; }
        internal override ControllerElementType elementType(int elementId) { return typeOf(elementId); }
    }

    public class ControllerMap
    {
        static int s_nextId;
        readonly List<ActionElementMap> m_maps = new List<ActionElementMap>();

        public int id { get; } = s_nextId++;
        public Controller controller { get; }
        public ControllerType controllerType { get { return controller.type; } }
        public int controllerId { get { return controller.id; } }
        public string categoryName { get; }
        public string layoutName { get; }
        public bool enabled { get; set; } = true;
        public Guid hardwareGuid { get { return controller is Joystick j ? j.hardwareTypeGuid : Guid.Empty; } }
        public IList<ActionElementMap> AllMaps { get { return m_maps.AsReadOnly(); } }

        internal ControllerMap(Controller controller, string categoryName, string layoutName) { this.controller = controller; this.categoryName = categoryName; this.layoutName = layoutName; }

        internal ActionElementMap add(int actionId, int elementIdentifierId, ControllerElementType elementType, AxisRange axisRange, Pole axisContribution, bool invert = false)
        {
            ActionElementMap aem = new ActionElementMap(this);
            aem.set(actionId, axisContribution, elementIdentifierId, elementType, axisRange, invert);
            m_maps.Add(aem);
            return aem;
        }

        public ActionElementMap GetElementMap(int elementMapId) { return m_maps.Find(m => m.id == elementMapId); }
        public ActionElementMap GetFirstElementMapWithAction(string actionName) { return m_maps.Find(m => m.actionName == actionName); }
        public ActionElementMap[] GetElementMapsWithAction(string actionName) { return m_maps.FindAll(m => m.actionName == actionName).ToArray(); }

        // Rebinds an existing element map in place (it keeps its id); false if the map has no such element map.
        public bool ReplaceElementMap(int elementMapId, int actionId, Pole axisContribution, int elementIdentifierId, ControllerElementType elementType, AxisRange axisRange, bool invert)
        {
            ActionElementMap aem = GetElementMap(elementMapId);
            if (aem == null) return false;
            aem.set(actionId, axisContribution, elementIdentifierId, elementType, axisRange, invert);
            return true;
        }
    }

    public class ActionElementMap
    {
        static int s_nextId;

        public int id { get; } = s_nextId++;
        public ControllerMap controllerMap { get; }
        public int actionId { get; private set; }
        public int elementIdentifierId { get; private set; }
        public ControllerElementType elementType { get; private set; }
        public AxisRange axisRange { get; private set; }
        public Pole axisContribution { get; private set; }
        public bool invert { get; private set; }
        public string elementIdentifierName { get { return controllerMap.controller.elementName(elementIdentifierId); } }
        public KeyCode keyCode { get { return controllerMap.controller is Keyboard ? (KeyCode)elementIdentifierId : default(KeyCode); } }

        internal string actionName { get { return ReInput.mapping.GetAction(actionId)?.name; } }

        internal ActionElementMap(ControllerMap controllerMap) { this.controllerMap = controllerMap; }

        internal void set(int actionId, Pole axisContribution, int elementIdentifierId, ControllerElementType elementType, AxisRange axisRange, bool invert)
        {
            this.actionId = actionId; this.axisContribution = axisContribution; this.elementIdentifierId = elementIdentifierId;
            this.elementType = elementType; this.axisRange = axisRange; this.invert = invert;
        }

        // What this binding adds to its action in the latest sample.
        internal float value()
        {
            float e = controllerMap.controller.value(elementIdentifierId);
            if (elementType == ControllerElementType.Axis)
            {
                if (axisRange == AxisRange.Positive) e = Math.Max(e, 0f);
                else if (axisRange == AxisRange.Negative) e = Math.Max(-e, 0f);
                if (invert) e = -e;
            }
            return axisContribution == Pole.Negative ? -e : e;
        }
    }
}
