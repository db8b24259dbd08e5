/// <summary>
/// The kinds of modifier slider an asset panel can offer for its asset.
/// </summary>
public enum ModifierSliderType
{
    Size,
    Position,
    Rotation
}
