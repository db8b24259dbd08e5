/*
 * Timed event that starts a match with the current soccer settings.
 */
using UnityEngine;

public class StartMatchWithSettings : TimedEvent
{
	public override void play()
	{
        base.play();

        GameplayManager.startWithSettings(GameplayManager.getSoccerMatchSettings(false));
    }
}
