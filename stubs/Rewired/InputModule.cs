// Stand-in for Rewired's RewiredStandaloneInputModule (Rewired.Integration.UnityUI): the EventSystem's input module that
// turns the players' UI actions into moves and submits on the selected object.
using UnityEngine;
using UnityEngine.EventSystems;

namespace Rewired.Integration.UnityUI
{
    /// <summary>
    /// In this stub the module is a plain MonoBehaviour that sends only move and submit events, at
    /// most one per frame. Rewired's module is an EventSystem input module that also handles
    /// pointers and cancel.
    /// </summary>
    public class RewiredStandaloneInputModule : MonoBehaviour
    {
        public bool useAllRewiredGamePlayers = true;
        public int[] rewiredPlayerIds = { 0 };
        public bool usePlayingPlayersOnly = true;
        public string upButton = "UIUp", downButton = "UIDown", leftButton = "UILeft", rightButton = "UIRight", submitButton = "UISubmit";

        void Update()
        {
            EventSystem eventSystem = EventSystem.current;
            if (eventSystem == null || eventSystem.currentSelectedGameObject == null) return;
            foreach (Player player in ReInput.players.GetPlayers())
            {
                if ((!useAllRewiredGamePlayers && System.Array.IndexOf(rewiredPlayerIds, player.id) < 0) || (usePlayingPlayersOnly && !player.isPlaying)) continue;
                MoveDirection dir = player.GetButtonRepeating(upButton) ? MoveDirection.Up : player.GetButtonRepeating(downButton) ? MoveDirection.Down
                    : player.GetButtonRepeating(leftButton) ? MoveDirection.Left : player.GetButtonRepeating(rightButton) ? MoveDirection.Right : MoveDirection.None;
                if (dir != MoveDirection.None)
                    ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, new AxisEventData(eventSystem) { moveDir = dir }, ExecuteEvents.moveHandler);
                else if (player.GetButtonDown(submitButton))
                    ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, new BaseEventData(eventSystem), ExecuteEvents.submitHandler);
                else continue;
                return;
            }
        }
    }
}
