/// <summary>
/// No-argument UnityEvent that SelectTeamUI invokes on Submit at its create-new-team button.
/// </summary>
public class CreateNewTeam : UnityEngine.Events.UnityEvent
{
}
