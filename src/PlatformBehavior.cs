/*
 * Each update forwards a per-frame tick to the current platform manager.
 */
using UnityEngine;

public class PlatformBehavior : Behavior
{
    public override void update()
    {
        base.update();
        PlatformManager.Current.Update();
    }
}
