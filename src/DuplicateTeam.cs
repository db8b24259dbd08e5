/// <summary>
/// UnityEvent carrying the template team that SelectTeamUI passes when asking for a copy.
/// </summary>
public class DuplicateTeam : UnityEngine.Events.UnityEvent<SoccerTeam>
{
}
