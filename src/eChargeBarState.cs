/// <summary>
/// What the kick-power bar over a player is told when a kick ends: None for a kick that went off, Cancel when it
/// was called off.
/// </summary>
public enum eChargeBarState
{
    None = 0,
    Cancel,
}
