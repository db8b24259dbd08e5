/// <summary>
/// UnityEvent carrying the team that SelectTeamUI reports on Submit.
/// </summary>
public class TeamSelectedEvent : UnityEngine.Events.UnityEvent<SoccerTeam>
{
}
