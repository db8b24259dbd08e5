/// <summary>
/// The physics layers the ball tests against. The layers are indices for GameObject.layer;
/// sceneCollisions is the mask of all of them, for physics queries.
/// </summary>
public static class LayerManager
{
    public const int groundLayer = 8;
    public const int woodLayer = 9;
    public const int goalNetLayer = 10;

    public const int sceneCollisions = (1 << groundLayer) | (1 << woodLayer) | (1 << goalNetLayer);
}
