// Stand-in for Rewired's ReInput: the players, actions and controllers, with input sampled once a frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        // The actions of the game's input configuration; an action's id is its index.
        static readonly string[] s_actionNames = {
            "UISubmit", "UICancel", "UIStart", "UIDelete", "UIRandom", "UILeft", "UIRight", "UIUp", "UIDown",
            "UIPageUp", "UIPageDown", "UIPageLeft", "UIPageRight", "pause", "L3", "R3", "LB", "RB", "LT", "RT",
            "action1", "action2", "action3", "action4", "sprint", "change",
            "left horizontal", "left vertical", "right horizontal", "right vertical" };

        static PlayerHelper s_players;
        static MappingHelper s_mapping;
        static ControllerHelper s_controllers;
        static ReInputRunner s_runner;
        static int s_frame = -1;
        internal static List<InputMapper> s_listening = new List<InputMapper>();

        public static PlayerHelper players { get { ensure(); return s_players; } }
        public static MappingHelper mapping { get { ensure(); return s_mapping; } }
        public static ControllerHelper controllers { get { ensure(); return s_controllers; } }
        /// <summary>
        /// In this stub isReady is always true, because reading it builds the set-up. In Rewired it
        /// is false until the Input Manager in the scene has initialized.
        /// </summary>
        public static bool isReady { get { ensure(); return true; } }

        // Builds the default set-up, again after an engine reset has destroyed the runner.
        internal static void ensure()
        {
            if (s_runner != null) return;
            // Rewired expects an Input Manager that is already placed and configured in the scene.
            // This stub creates its own on the first call, with a fixed action list, five players
            // and default maps, and keeps it across scene loads.
            GameObject go = new GameObject("Rewired Input Manager");
            UnityEngine.Object.DontDestroyOnLoad(go);
            s_runner = go.AddComponent<ReInputRunner>();
            s_frame = -1;
            s_listening.Clear();
            s_mapping = new MappingHelper(s_actionNames);
            s_controllers = new ControllerHelper();
            s_players = new PlayerHelper();
            s_players.m_list.Add(new Player(0, "Keyboard1"));
            for (int i = 1; i <= 4; i++) s_players.m_list.Add(new Player(i, "Joystick" + i));
            s_players.m_list[0].controllers.AddController(s_controllers.Keyboard, false);
        }

        // Samples the input on the first query of a frame, so every caller in one frame sees the same state.
        internal static void sample()
        {
            ensure();
            if (s_frame == Time.frameCount) return;
            s_frame = Time.frameCount;
            foreach (Controller c in s_controllers.m_list) c.sample();
            foreach (Player p in s_players.m_list) p.sample();
            foreach (InputMapper m in s_listening.ToArray()) m.poll();
        }

        // The maps a player gets when a controller is assigned to it.
        internal static ControllerMap createDefaultMap(Controller controller)
        {
            ControllerMap map = new ControllerMap(controller, "Default", "Default");
            if (controller is Keyboard)
            {
                void key(string action, KeyCode key, Pole pole = Pole.Positive) { map.add(s_mapping.GetAction(action).id, (int)key, ControllerElementType.Button, AxisRange.Positive, pole); }
                key("left vertical", KeyCode.W); key("left vertical", KeyCode.S, Pole.Negative);
                key("left horizontal", KeyCode.D); key("left horizontal", KeyCode.A, Pole.Negative);
                key("action1", KeyCode.J); key("action2", KeyCode.K); key("action3", KeyCode.L); key("action4", KeyCode.I);
                key("sprint", KeyCode.LeftShift); key("change", KeyCode.Space);
                key("UIUp", KeyCode.W); key("UIDown", KeyCode.S); key("UILeft", KeyCode.A); key("UIRight", KeyCode.D);
                key("UISubmit", KeyCode.Return); key("UIStart", KeyCode.Return); key("UICancel", KeyCode.Escape); key("pause", KeyCode.Escape);
                key("UIDelete", KeyCode.Delete); key("UIRandom", KeyCode.R);
                key("UIPageUp", KeyCode.Q); key("UIPageDown", KeyCode.E); key("UIPageLeft", KeyCode.Q); key("UIPageRight", KeyCode.E);
                key("LB", KeyCode.Q); key("RB", KeyCode.E);
            }
            else
            {
                void el(string action, int element, AxisRange range = AxisRange.Positive)
                {
                    map.add(s_mapping.GetAction(action).id, element, Joystick.typeOf(element), range, Pole.Positive);
                }
                el("left horizontal", 0, AxisRange.Full); el("left vertical", 1, AxisRange.Full);
                el("right horizontal", 2, AxisRange.Full); el("right vertical", 3, AxisRange.Full);
                el("action1", 7); el("action2", 6); el("action3", 8); el("action4", 9); el("sprint", 5); el("change", 10);
                el("UISubmit", 6); el("UICancel", 7); el("UIDelete", 8); el("UIRandom", 9); el("UIStart", 13); el("pause", 13);
                el("UIPageUp", 10); el("UIPageDown", 11); el("UIPageLeft", 10); el("UIPageRight", 11);
                el("LB", 10); el("RB", 11); el("LT", 4); el("RT", 5); el("L3", 14); el("R3", 15);
                el("UIUp", 16); el("UIRight", 17); el("UIDown", 18); el("UILeft", 19);
                el("UIUp", 1, AxisRange.Positive); el("UIDown", 1, AxisRange.Negative);
                el("UIRight", 0, AxisRange.Positive); el("UILeft", 0, AxisRange.Negative);
            }
            return map;
        }

        public sealed class PlayerHelper
        {
            internal List<Player> m_list = new List<Player>();
            public int playerCount { get { return m_list.Count; } }
            public Player GetPlayer(int playerId) { return m_list.Find(p => p.id == playerId); }
            public Player GetPlayer(string name) { return m_list.Find(p => p.name == name); }
            public IList<Player> GetPlayers() { return m_list.AsReadOnly(); }
        }

        public sealed class MappingHelper
        {
            readonly List<InputAction> m_actions = new List<InputAction>();
            internal MappingHelper(string[] names) { for (int i = 0; i < names.Length; i++) m_actions.Add(new InputAction(i, names[i])); }
            public InputAction GetAction(int actionId) { return actionId >= 0 && actionId < m_actions.Count ? m_actions[actionId] : null; }
            public InputAction GetAction(string actionName) { return m_actions.Find(a => a.name == actionName); }
        }

        public sealed class ControllerHelper
        {
            internal List<Controller> m_list = new List<Controller>();
            public Keyboard Keyboard { get; } = new Keyboard();
            internal ControllerHelper() { m_list.Add(Keyboard); }
            public int joystickCount { get { return m_list.FindAll(c => c is Joystick).Count; } }
            public IList<Joystick> Joysticks { get { return m_list.FindAll(c => c is Joystick).ConvertAll(c => (Joystick)c).AsReadOnly(); } }

            // Added for the host and tests: connects a pad and gives it to the first pad player without one.
            public Joystick AddJoystick(string name = "Gamepad")
            {
                Joystick joystick = new Joystick(joystickCount, name);
                m_list.Add(joystick);
                Player player = s_players.m_list.Find(p => !p.controllers.hasKeyboard && p.controllers.joystickCount == 0);
                if (player != null) player.controllers.AddController(joystick, false);
                return joystick;
            }
        }
    }

    public sealed class InputAction
    {
        public int id { get; }
        public string name { get; }
        internal InputAction(int id, string name) { this.id = id; this.name = name; }
    }

    // Keeps sampling every frame even when nobody asks for input (remap listening, button up/down edges).
    internal sealed class ReInputRunner : MonoBehaviour
    {
        void Update() { ReInput.sample(); }
    }
}
