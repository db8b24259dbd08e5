/*
 * Game behavior that passes its activate, update and deactivate calls, after the base class's, on
 * to the scene's AvatarEditor singleton, which drives the editor each frame while this behavior is
 * active.
 */
using UnityEngine;
using AnzuEngineInterface;


public class AvatarEditorBehavior : Behavior
{
    //-----------------------------------
    // Behavior Logic
    //-----------------------------------

    public override void activate()
    {
        base.activate();

        SceneSingleton<AvatarEditor>.Instance.activate();
    }

    public override void update()
    {
        base.update();

        SceneSingleton<AvatarEditor>.Instance.update();
      
    }

    public override void deactivate()
    {
        base.deactivate();

        SceneSingleton<AvatarEditor>.Instance.deactivate();
    }
}
