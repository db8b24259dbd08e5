using UnityEngine;

public static class HOCUtils
{
    // Makes _oTarget the only active state at its level, with its ancestors. A null target is ignored.
    public static void changeLonelyState(State _oTarget, State _oChanger = null, bool _bForce = false, bool _bUpdateInmediately = false)
    {
        if (_oTarget != null)
            _oTarget.changeLonelyState(_oChanger, _bForce, _bUpdateInmediately);
    }

    // Plays at once every TimedEvent on _oRoot, and on its active descendants when _bIncludeChildren is set.
    public static void playEvents(Transform _oRoot, bool _bIncludeChildren = true)
    {
        if (_oRoot == null)
            return;

        TimedEvent[] aoEvents = _bIncludeChildren ? _oRoot.GetComponentsInChildren<TimedEvent>(false) : _oRoot.GetComponents<TimedEvent>();
        for (int i = 0; i < aoEvents.Length; i++)
        {
            aoEvents[i].initializeOnce();
            aoEvents[i].play();
        }
    }
}
