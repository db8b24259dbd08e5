// Stand-in for Rewired's InputMapper: listens for the next element pressed on a map's controller and binds it to an action.
using System;

namespace Rewired
{
    public class InputMapper
    {
        public enum Status { Idle, Listening }

        public sealed class Options
        {
            public bool allowAxes = true;
            /// <summary>
            /// ignoreMouseXAxis and ignoreMouseYAxis are never read in this stub. Rewired's
            /// InputMapper uses them to skip mouse movement while listening.
            /// </summary>
            public bool ignoreMouseXAxis = true;
            public bool ignoreMouseYAxis = true;
            public bool checkForConflicts = true;
        }

        public sealed class Context
        {
            public int actionId;
            public ControllerMap controllerMap;
            public ActionElementMap actionElementMapToReplace;
            public AxisRange actionRange = AxisRange.Full;
        }

        public sealed class InputMappedEventData
        {
            public ActionElementMap actionElementMap;
        }

        Context m_context;

        public Options options { get; set; } = new Options();
        public Status status { get; private set; }
        public event Action<InputMappedEventData> InputMappedEvent;

        public bool Start(Context context)
        {
            ReInput.ensure();
            m_context = context;
            status = Status.Listening;
            if (!ReInput.s_listening.Contains(this)) ReInput.s_listening.Add(this);
            return true;
        }

        public void Stop()
        {
            status = Status.Idle;
            ReInput.s_listening.Remove(this);
        }

        public void RemoveAllEventListeners() { InputMappedEvent = null; }

        // Called once a frame while listening. Conflicts with other bindings are not checked.
        internal void poll()
        {
            int elementId;
            float value;
            ControllerMap map = m_context.controllerMap;
            if (!map.controller.findNewPress(options.allowAxes, out elementId, out value)) return;
            ControllerElementType type = map.controller.elementType(elementId);
            AxisRange range = type == ControllerElementType.Button ? AxisRange.Positive
                : m_context.actionRange == AxisRange.Full ? AxisRange.Full : value > 0f ? AxisRange.Positive : AxisRange.Negative;
            Pole pole = m_context.actionRange == AxisRange.Negative ? Pole.Negative : Pole.Positive;
            ActionElementMap aem = m_context.actionElementMapToReplace;
            if (aem == null || !map.ReplaceElementMap(aem.id, m_context.actionId, pole, elementId, type, range, false))
                aem = map.add(m_context.actionId, elementId, type, range, pole);
            Stop();
            InputMappedEvent?.Invoke(new InputMappedEventData { actionElementMap = aem });
        }
    }
}
