/*
 * Resets the object each frame to the world rotation it had at Awake.
 */
using UnityEngine;

public class KeepRotation : MonoBehaviour {

    Quaternion m_qInitialRotation;

	void Awake () {
        m_qInitialRotation = transform.rotation;
	}
	
	void Update () {
        transform.rotation = m_qInitialRotation;

	}
}
