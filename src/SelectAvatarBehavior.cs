/// <summary>
/// While active, it listens on the global EventManager for "playerSelected" and "createNewPlayer"
/// and opens the avatar editor's Avatar section. For a selection it passes the team and member that
/// SelectPlayerUI staged, and for a new player it passes no team and index 0.
/// </summary>
public class SelectAvatarBehavior : Behavior
{
	public override void activate()
	{
		base.activate();

		Singleton<EventManager>.Instance.StartListening("playerSelected", new UnityEngine.Events.UnityAction(onTeamPlayerSelected));
		Singleton<EventManager>.Instance.StartListening("createNewPlayer", new UnityEngine.Events.UnityAction(onNewPlayer));
	}

	public override void deactivate()
	{
		base.deactivate();

		Singleton<EventManager>.Instance.StopListening("playerSelected", new UnityEngine.Events.UnityAction(onTeamPlayerSelected));
		Singleton<EventManager>.Instance.StopListening("createNewPlayer", new UnityEngine.Events.UnityAction(onNewPlayer));
	}

	public void onTeamPlayerSelected()
	{
		SoccerTeam oSoccerTeam;
		int		   iMemberIndex;

		// getSelected also clears SelectPlayerUI's staged pair, so the selection is consumed here
		// exactly once.
		SelectPlayerUI.getSelected(out oSoccerTeam, out iMemberIndex);

		AvatarEditor.loadWithConfig(oSoccerTeam, iMemberIndex, AvatarEditor.Section.Avatar);
	}

	public void onNewPlayer()
	{
		AvatarEditor.loadWithConfig(null, 0, AvatarEditor.Section.Avatar);
	}
}
