/*
 * Lets a slider respond only to up and down moves and drops left and right moves. An inactive or
 * non-interactable slider keeps the full base handling.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CustomSlider : Slider
{
    public override void OnMove(AxisEventData eventData)
    {
        if (!IsActive() || !IsInteractable())
        {
            base.OnMove(eventData);
            return;
        }

        switch (eventData.moveDir)
        {
            case MoveDirection.Up:
            case MoveDirection.Down:
                base.OnMove(eventData);
                break;
            default:
                break;
        }
    }
}
