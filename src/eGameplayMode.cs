/// <summary>
/// The rule set a scene plays. YANA keeps players out of the forbidden zones of the set pieces.
/// </summary>
public enum eGameplayMode
{
    YANA = 0,
}
