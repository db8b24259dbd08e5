/*
 * Match gameplay mode that keeps the base hooks. On each update it reloads the prototype scene
 * when LB, RT and RB are held, LT is not, and action2 is pressed on any player.
 */
using AnzuUnity.Core;
using UnityEngine;


public class MatchMode : GameplayMode {
    public override void initialize() {
        base.initialize();
    }

    public override void update() {
        base.update();

        if (SceneSingleton<RewiredManager>.Instance.GetActionAnyPlayer("LB") && SceneSingleton<RewiredManager>.Instance.GetActionAnyPlayer("RT") && SceneSingleton<RewiredManager>.Instance.GetActionAnyPlayer("RB") && !SceneSingleton<RewiredManager>.Instance.GetActionAnyPlayer("LT") && SceneSingleton<RewiredManager>.Instance.GetActionDownAnyPlayer("action2"))
        {
            StateMachineSingleton<LoadingManager>.Instance.LoadScene("prototype");
        }
    }

}
