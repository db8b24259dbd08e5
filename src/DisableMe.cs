/*
 * Deactivates its own GameObject in Start, after a camera render, or only when SetDisabled is
 * called, depending on m_disableOn.
 */
using UnityEngine;

public class DisableMe : MonoBehaviour
{
    public enum Option
    {
        Start,
        PostRender,
        WaitForEvent
    }

    public Option m_disableOn;

    // Start is called before the first frame update
    public void Start()
    {
        if (m_disableOn == Option.Start)
        {
            gameObject.SetActive(false);
        }
    }

    public void SetDisabled()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Unity calls OnPostRender only on objects with a Camera, so PostRender needs one here.
    /// </summary>
    public void OnPostRender()
    {
        if (m_disableOn == Option.PostRender)
        {
            gameObject.SetActive(false);
        }
    }
}
