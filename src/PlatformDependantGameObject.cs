/*
 * On wake, sets its own game object active exactly when m_pc is true.
 */
using UnityEngine;

public class PlatformDependantGameObject : MonoBehaviour
{
	public bool m_pc;
	public bool m_ps4;
	public bool m_switch;
	public bool m_xboxone;

	private void Awake()
	{
		gameObject.SetActive( m_pc );
	}
}
