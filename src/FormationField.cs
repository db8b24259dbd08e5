/*
 * On a right click over the field's collider, sends the mouse's world point to the editor to
 * select the zone under it.
 */
using UnityEngine;

//--------------------------------------------------------------------------------------------------------
public class FormationField : MonoBehaviour
{
	[HideInInspector]
	public FormationEditor m_oFormationEditor;

	private void OnMouseOver()
	{
		if (Input.GetMouseButtonDown(1) && m_oFormationEditor != null)
		{
			Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			m_oFormationEditor.selectZoneAtPosition(position);
		}
	}
}
