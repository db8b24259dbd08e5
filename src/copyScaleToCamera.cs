/*
 * Sets an attached camera's orthographic size to m_fSize times the object's world x scale, in edit
 * mode too. For example, 0.5 at scale 4 gives 2.
 */
using UnityEngine;

[ExecuteInEditMode]
public class copyScaleToCamera : MonoBehaviour
{
	public float m_fSize = .5f;

	void Update()
    {
        Camera camera = GetComponent<Camera>();
        if(camera != null)
        {
            camera.orthographicSize = m_fSize * transform.lossyScale.x;
        }
	}
}
