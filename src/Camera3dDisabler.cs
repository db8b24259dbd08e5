/*
 * Switches the Camera on this object off and on when two named events arrive through the shared
 * event manager. It subscribes in Awake and unsubscribes in OnDestroy, so a destroyed object stops
 * receiving the events.
 */
using UnityEngine;

public class Camera3dDisabler : MonoBehaviour
{
    public const string DISABLE_3D_CAMERAS = "DISABLE_3D_CAMERAS";
    public const string ENABLE_3D_CAMERAS = "ENABLE_3D_CAMERAS";

    void Awake()
    {
        Singleton<EventManager>.Instance.StartListening(DISABLE_3D_CAMERAS, new UnityEngine.Events.UnityAction(Disable3dCameras));
        Singleton<EventManager>.Instance.StartListening(ENABLE_3D_CAMERAS, new UnityEngine.Events.UnityAction(Enable3dCameras));
    }

    void OnDestroy()
    {
        Singleton<EventManager>.Instance.StopListening(DISABLE_3D_CAMERAS, new UnityEngine.Events.UnityAction(Disable3dCameras));
        Singleton<EventManager>.Instance.StopListening(ENABLE_3D_CAMERAS, new UnityEngine.Events.UnityAction(Enable3dCameras));
    }

    void Disable3dCameras()
    {
        // GetComponent runs on every event, so the object must carry a Camera component.
        GetComponent<Camera>().enabled = false;
    }

    void Enable3dCameras()
    {
        GetComponent<Camera>().enabled = true;
    }
}
