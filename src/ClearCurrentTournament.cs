/// <summary>
/// Clears the tournament manager's current tournament each time this behavior is activated.
/// </summary>
public class ClearCurrentTournament : Behavior
{
    public override void activate()
    {
        base.activate();

        SceneSingleton<TournamentManager>.Instance.setCurrentTournament(null);
    }
}
