/// <summary>
/// The kind of touch on the ball. None must stay 0: callers test it against default(eHitBall).
/// </summary>
public enum eHitBall
{
    None = 0,
    Pass,
    CrossFieldPass,
    Lob,
    LobPass,
    Center,
    Through,
    Shot,
    Tackle,
    Control,
    Handling,
}
