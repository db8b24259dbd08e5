/// <summary>
/// Leaves its state once the LoadingManager has read the saves and set the game up: the boot state
/// of the menu moves on to the main menu with it.
/// </summary>
public class LoadDoneTransition : StateTransition
{
    protected override bool condition()
    {
        return StateMachineSingleton<LoadingManager>.Instance.isLoadDone();
    }
}
