/// <summary>
/// Serializable UnityEvent carrying a team and a member index for one chosen player.
/// </summary>
[System.Serializable]
public class PlayerSelectedEvent : UnityEngine.Events.UnityEvent<SoccerTeam, int>
{
}
