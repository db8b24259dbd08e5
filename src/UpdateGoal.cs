/*
 * On activation, stops every player for a goal, passing true to toGameStopped and stop for
 * outfield players and false for goalkeepers, then deactivates on the next update.
 */
using UnityEngine;
using Rewired;

public class UpdateGoal : UpdateMatchState
{
    public override void activate()
    {
        base.activate();
        m_oCurrentAction = start;
    }

    void start()
    {
        for (int i = 0; i < GameplayManager.Instance.m_aoPlayers.Count; ++i)
        {
            PlayerEntity player = GameplayManager.Instance.m_aoPlayers[i];
            player.toGameStopped(!player.m_bGoalkeeper);
            player.stop(!player.m_bGoalkeeper);
        }

        m_oCurrentAction = deactivate;
    }
}
