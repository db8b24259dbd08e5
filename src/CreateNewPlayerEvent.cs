/// <summary>
/// Serializable UnityEvent with no arguments, the type of SelectPlayerUI's new-player event field.
/// </summary>
[System.Serializable]
public class CreateNewPlayerEvent : UnityEngine.Events.UnityEvent
{
}
