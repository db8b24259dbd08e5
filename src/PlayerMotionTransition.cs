/// <summary>
/// A timed step between the phases of a PlayerMotion (move, wait, animation, next player state).
/// PlayerMotion.Setup sets its time and target for each launch.
/// </summary>
public class PlayerMotionTransition : StateTransition
{
}
