//----------------------------------------------------------------------------------------------------------------
using UnityEngine;

public class FormationPosition : MonoBehaviour
{
	public Material m_oMaterialDefault;
	public Material m_oMaterialGoalkeeper;
	public TextMesh m_oText;
	public GameObject m_oVisual;

	[HideInInspector]
	public FormationEditor m_oFormationEditor;

	int m_iPlayerId;
	public int playerId
	{
		get
		{
			return m_iPlayerId;
		}
		set
		{
			// Goalkeeper material for id 0 and default for all others; the label is 1-based, so id
			// 0 shows 1.
			MeshRenderer mesh = m_oVisual.GetComponent<MeshRenderer>();
			m_iPlayerId = value;
			mesh.material = value > 0 ? m_oMaterialDefault : m_oMaterialGoalkeeper;
			m_oText.text = (value + 1).ToString();
		}
	}

	/// <summary>
	/// Follows the mouse in x and z at the current height, then takes the stored, possibly snapped
	/// position the editor returns.
	/// </summary>
	void OnMouseDrag()
	{
		if(m_oFormationEditor != null)
		{
			Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			transform.localPosition = new Vector3(position.x, transform.localPosition.y, position.z);
			transform.localPosition = m_oFormationEditor.positionUpdated(m_iPlayerId);
		}
	}

	/// <summary>
	/// Stores the marker's current position as soon as it is clicked.
	/// </summary>
	void OnMouseDown()
	{
		if(m_oFormationEditor != null)
		{ 
			m_oFormationEditor.positionUpdated(m_iPlayerId);
    	}
	}

	/// <summary>
	/// Runs the drag step once more so the release point is stored.
	/// </summary>
	void OnMouseUp()
	{
		if(m_oFormationEditor != null)
		{ 
			OnMouseDrag();
		}
	}
}
