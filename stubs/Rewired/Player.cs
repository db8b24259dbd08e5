// Stand-in for Rewired's Player: action states by name, fed by the host's added setters and the player's controller maps.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public class Player
    {
        /// <summary>
        /// In this stub these are fixed. Above 0.5 counts as pressed, and a held action repeats
        /// after 0.5 s and then every 0.1 s. In Rewired, the button dead zone and repeat timings
        /// come from the action's input behavior.
        /// </summary>
        const float c_deadZone = 0.5f, c_repeatDelay = 0.5f, c_repeatInterval = 0.1f;

        public int id { get; }
        public string name { get; }
        public bool isPlaying { get; set; } = true;
        public ControllerHelper controllers { get; }

        readonly Dictionary<string, float> m_set = new Dictionary<string, float>();
        Dictionary<string, float> m_cur = new Dictionary<string, float>(), m_prev = new Dictionary<string, float>();
        readonly Dictionary<string, float> m_nextRepeat = new Dictionary<string, float>();
        readonly HashSet<string> m_repeating = new HashSet<string>();

        internal Player(int id, string name) { this.id = id; this.name = name; controllers = new ControllerHelper(); }

        // Added for the host and tests: what the player presses, read from the next frame on.
        public void SetButton(string actionName, bool pressed) { ReInput.ensure(); m_set[actionName] = pressed ? 1f : 0f; }
        public void SetAxis(string actionName, float value) { ReInput.ensure(); m_set[actionName] = value; }

        internal void sample()
        {
            m_prev = m_cur;
            m_cur = new Dictionary<string, float>(m_set);
            foreach (ControllerMap map in controllers.maps.m_maps)
            {
                if (!map.enabled || !controllers.ContainsController(map.controller)) continue;
                foreach (ActionElementMap aem in map.AllMaps)
                {
                    InputAction action = ReInput.mapping.GetAction(aem.actionId);
                    float v = aem.value(), old;
                    if (action != null && (!m_cur.TryGetValue(action.name, out old) || Math.Abs(v) > Math.Abs(old))) m_cur[action.name] = v;
                }
            }
            m_repeating.Clear();
            float now = Time.unscaledTime;
            foreach (KeyValuePair<string, float> pair in m_cur)
            {
                if (pair.Value <= c_deadZone) continue;
                if (value(m_prev, pair.Key) <= c_deadZone) { m_repeating.Add(pair.Key); m_nextRepeat[pair.Key] = now + c_repeatDelay; }
                else if (now >= m_nextRepeat[pair.Key]) { m_repeating.Add(pair.Key); m_nextRepeat[pair.Key] = now + c_repeatInterval; }
            }
        }

        static float value(Dictionary<string, float> values, string actionName)
        {
            float v;
            return values.TryGetValue(actionName, out v) ? v : 0f;
        }

        float cur(string actionName) { ReInput.sample(); return value(m_cur, actionName); }
        float prev(string actionName) { ReInput.sample(); return value(m_prev, actionName); }

        public bool GetButton(string actionName) { return cur(actionName) > c_deadZone; }
        public bool GetButtonDown(string actionName) { return cur(actionName) > c_deadZone && prev(actionName) <= c_deadZone; }
        public bool GetButtonUp(string actionName) { return cur(actionName) <= c_deadZone && prev(actionName) > c_deadZone; }
        public bool GetButtonRepeating(string actionName) { ReInput.sample(); return m_repeating.Contains(actionName); }
        public bool GetNegativeButton(string actionName) { return cur(actionName) < -c_deadZone; }
        public bool GetNegativeButtonDown(string actionName) { return cur(actionName) < -c_deadZone && prev(actionName) >= -c_deadZone; }
        /// <summary>
        /// In this stub GetAxis and GetAxisRaw return the same unfiltered value. In Rewired,
        /// GetAxis applies the input behavior's settings and GetAxisRaw does not.
        /// </summary>
        public float GetAxis(string actionName) { return cur(actionName); }
        public float GetAxisRaw(string actionName) { return cur(actionName); }

        public bool GetAnyButtonDown()
        {
            ReInput.sample();
            foreach (KeyValuePair<string, float> pair in m_cur)
                if (Math.Abs(pair.Value) > c_deadZone && Math.Abs(value(m_prev, pair.Key)) <= c_deadZone) return true;
            return false;
        }

        public sealed class ControllerHelper
        {
            readonly List<Controller> m_list = new List<Controller>();
            public MapHelper maps { get; } = new MapHelper();

            public bool hasKeyboard { get { return m_list.Exists(c => c.type == ControllerType.Keyboard); } }
            public int joystickCount { get { return Joysticks.Count; } }
            public IList<Joystick> Joysticks { get { return m_list.FindAll(c => c is Joystick).ConvertAll(c => (Joystick)c).AsReadOnly(); } }
            public Controller GetController(ControllerType controllerType, int controllerId) { return m_list.Find(c => c.type == controllerType && c.id == controllerId); }
            public bool ContainsController(Controller controller) { return m_list.Contains(controller); }

            // The player gets the controller's default maps the first time it is assigned one.
            public void AddController(Controller controller, bool removeFromOtherPlayers)
            {
                if (removeFromOtherPlayers)
                    foreach (Player other in ReInput.players.GetPlayers()) other.controllers.RemoveController(controller);
                if (m_list.Contains(controller)) return;
                m_list.Add(controller);
                if (!maps.m_maps.Exists(m => m.controller == controller)) maps.m_maps.Add(ReInput.createDefaultMap(controller));
            }

            public void RemoveController(Controller controller) { m_list.Remove(controller); }
        }

        public sealed class MapHelper
        {
            internal readonly List<ControllerMap> m_maps = new List<ControllerMap>();

            public ControllerMap GetMap(ControllerType controllerType, int controllerId, string categoryName, string layoutName)
            {
                return m_maps.Find(m => m.controller.type == controllerType && m.controller.id == controllerId && m.categoryName == categoryName && m.layoutName == layoutName);
            }

            public IEnumerable<ControllerMap> GetAllMaps() { return m_maps.AsReadOnly(); }
        }
    }
}
