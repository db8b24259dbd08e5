/*
 * Runs an in-scene formation editor: it creates draggable markers for the 11 players plus larger,
 * grey, non-draggable opponent markers, and keeps a FormationData instance to edit. A right click
 * on the field selects a zone, after which updateSelectedZone places the markers from that zone's
 * attack or defense positions and the opponents from the column-mirrored zone's other mode.
 * Dragging a marker calls positionUpdated, which stores the normalized position and then copies it
 * to a mirror partner or mirror zone where those apply. Buttons toggle mode, snapping, mirroring
 * and opponent visibility, and copy, paste or regenerate positions.
 */
using UnityEngine;
using UnityEngine.UI;

//----------------------------------------------------------------------------------------------------------------
public class FormationEditor : MonoBehaviour
{
	private const float OPPONENT_SIZE = 2.0f;
	public GameObject m_oFormationPosition;
	public FormationField m_oFormationField;
	public GameObject m_oSelectedZoneVisual;
	public Material m_oMaterialAttack;
	public Material m_oMaterialDefense;
	public InputField m_oFormationName;
	public InputField m_oAttackOrDefense;
	public Text m_oButtonAttackOrDefenseText;
	public GameObject m_oOpponentPlayers;
	public Text m_oButtonShowOpponentsText;
	public Text m_oButtonSnapToGridText;
	public Text m_oButtonMirrorModeText;
	FormationPosition[] m_aoPositions = new FormationPosition[FormationData.POSITIONS_MAX];
	FormationPosition[] m_aoOpponentPositions = new FormationPosition[FormationData.POSITIONS_MAX];

	/// <summary>
	/// Copied marker positions in field units, allocated on first copy; null means there is nothing
	/// to paste.
	/// </summary>
	private Vector3[] m_aoPositionsMemory = null;

	private bool m_bAttack;
	private bool m_bSnapToGrid = true;
	private Vector2Int m_vSelectedZone;
	/// <summary>
	/// Taken from the field's local scale and used for every conversion to and from normalized
	/// space.
	/// </summary>
	private Vector3 m_vFieldSize;
	/// <summary>
	/// -1 when no zone is selected; actions that use the selection return early in that case.
	/// </summary>
	private int m_iSelectedZoneIndex;
	FormationData m_oData;

	string m_sPath;

	private bool m_bMirrorPlayers = false;

	//--------------------------------------------------------------------------------------
	// Use this for initialization
	void Start()
	{
		for(int i = 0; i < FormationData.POSITIONS_MAX; i++)
		{
			GameObject go = Instantiate(m_oFormationPosition, transform);
			go.name = $"Player{i:00}";
			m_aoPositions[i] = go.GetComponent<FormationPosition>();
			m_aoPositions[i].playerId = i;
			m_aoPositions[i].m_oFormationEditor = this;

			go = Instantiate(m_oFormationPosition, transform);
			go.name = $"Opponent{i:00}";
			m_aoOpponentPositions[i] = go.GetComponent<FormationPosition>();
			m_aoOpponentPositions[i].playerId = i;
			// Opponent markers get no editor reference, so FormationPosition ignores mouse input
			// on them.
			m_aoOpponentPositions[i].m_oFormationEditor = null;
			m_aoOpponentPositions[i].transform.localScale = new Vector3(OPPONENT_SIZE, OPPONENT_SIZE, OPPONENT_SIZE);
			go.transform.parent = m_oOpponentPlayers.transform;

			//Grey
			MeshRenderer mr = m_aoOpponentPositions[i].GetComponent<MeshRenderer>();
			mr.material.color = new Color(0.65f, 0.65f, 0.65f);
		}

		m_bAttack = true;
		m_oFormationField.m_oFormationEditor = this;
		m_vFieldSize = m_oFormationField.transform.localScale;

		m_oData = ScriptableObject.CreateInstance<FormationData>();

		// The field centre lies in zone 7, so editing starts on the centre zone.
		selectZoneAtPosition(Vector3.zero);


		// Set to false and toggled at once so mirror mode starts on and the button text matches
		// it.
		m_bMirrorPlayers = false;
		buttomMirrorPlayer();
	}

	/// <summary>
	/// Redraws the markers from the other array of the same zone.
	/// </summary>
	public void buttonSwitchAttackDefense()
	{
		m_bAttack = !m_bAttack;
		updateSelectedZone();
	}

	/// <summary>
	/// Selects the first zone, in index order, whose bounds contain the normalized position; a
	/// point outside every zone leaves the selection at -1 and the markers unchanged.
	/// </summary>
	public void selectZoneAtPosition(Vector3 position)
    {

		m_iSelectedZoneIndex = -1;
		Vector3 vNormalizedPosition = FormationData.toNormalized(position, m_vFieldSize);

		for(int i = 0; i < FormationData.ZONES_INDEX_MAX; i++)
		{
			if(m_oData.m_aoZones[i].m_oBounds.Contains(vNormalizedPosition))
			{
				m_iSelectedZoneIndex = i;
				break;
			}
		}

		updateSelectedZone();
	}

	void updateSelectedZone()
	{
		if(m_iSelectedZoneIndex == -1)
		{
			return;
		}

		// Opponents come from the zone mirrored in x and from the opposite mode (defense while
		// attack is edited). Example: editing zone 0 in attack shows zone 4's defense positions.
		FormationData.Zone sZone = m_oData.m_aoZones[m_iSelectedZoneIndex];
		FormationData.Zone sInvZone = m_oData.m_aoZones[FormationData.getInverseZoneIndex(m_iSelectedZoneIndex)];

		m_oButtonAttackOrDefenseText.text = m_bAttack ? "Switch to Defense" : "Switch to Attack";
		m_oAttackOrDefense.text = m_bAttack ? "Attack" : "Defense";

		Vector3[] aPlayerPositions = m_bAttack ? sZone.m_aoAttack : sZone.m_aoDefense;
		Vector3[] aOpponentPositions = m_bAttack ? sInvZone.m_aoDefense : sInvZone.m_aoAttack;

		Vector3 vPosition = sZone.m_oBounds.center;
		Vector3 vScale = sZone.m_oBounds.size;

		vPosition.x *= m_vFieldSize.x;
		vPosition.y = 0;
		vPosition.z *= m_vFieldSize.z;

		vScale.x *= m_vFieldSize.x;
		// The visual uses ZONE_HEIGHT instead of the bounds' unit height.
		vScale.y = FormationData.ZONE_HEIGHT;
		vScale.z *= m_vFieldSize.z;

		m_oSelectedZoneVisual.transform.localPosition = vPosition;
		m_oSelectedZoneVisual.transform.localScale = vScale;
		UnityUtils.setMaterial(m_oSelectedZoneVisual, m_bAttack ? m_oMaterialAttack : m_oMaterialDefense, 0);

		for(int i = 0; i < FormationData.POSITIONS_MAX; i++)
		{
			m_aoPositions[i].gameObject.SetActive(true);
			m_aoOpponentPositions[i].gameObject.SetActive(true);

			m_aoPositions[i].transform.localPosition = FormationData.fromNormalized(aPlayerPositions[i], m_vFieldSize);

			Vector3 vLocalPos = aOpponentPositions[i];
			// Negating x turns the opponent formation around, and paired players take their
			// partner's z, as Mirror.X and Mirror.Z do in interpolatePositions.
			vLocalPos.x *= -1;

			int iMirrorIndex = FormationData.getMirrored(i, FormationData.m_aoMirroredPlayers, true);
			vLocalPos.z = iMirrorIndex != -1 ? aOpponentPositions[iMirrorIndex].z : vLocalPos.z;

			m_aoOpponentPositions[i].transform.localPosition = FormationData.fromNormalized(vLocalPos, m_vFieldSize);
		}
	}

	/// <summary>
	/// Stores the dragged marker's position for the selected zone and mode, snapping it when snap
	/// is on, and returns it in field units for the marker to adopt. modifyMirrorPlayer acts only
	/// in middle-row zones and mirrorZone only in outer-row zones, so at most one of them changes
	/// data per call.
	/// </summary>
	public Vector3 positionUpdated(int index)
	{
		if(m_iSelectedZoneIndex == -1)
		{
			return Vector3.zero;
		}

		//Get current position from FormationPosition object
		Vector3 vPosition = m_aoPositions[index].transform.localPosition;
		vPosition = FormationData.toNormalized(vPosition, m_vFieldSize);
		vPosition = m_oData.setPosition(m_iSelectedZoneIndex, index, vPosition, m_bAttack, m_bSnapToGrid);
		vPosition = FormationData.fromNormalized(vPosition, m_vFieldSize);

		//Mirror Position (manual)
		modifyMirrorPlayer(index, m_iSelectedZoneIndex, m_bAttack);

		//Mirror Zone (auto)
		mirrorZone(m_iSelectedZoneIndex, m_bAttack);

		return vPosition;
	}

	public void buttonLoad()
	{
	}

	public void buttonSave()
	{
	}

	/// <summary>
	/// Copies the marker positions currently shown, in field units, so they can be pasted into any
	/// zone or mode.
	/// </summary>
	public void buttonCopy()
	{
		if(m_iSelectedZoneIndex == -1)
		{
			return;
		}

		if(m_aoPositionsMemory == null)
		{
			m_aoPositionsMemory = new Vector3[FormationData.POSITIONS_MAX];
		}

		for(int i = 0; i < m_aoPositions.Length; i++)
		{
			m_aoPositionsMemory[i] = m_aoPositions[i].transform.localPosition;
		}
	}

	/// <summary>
	/// Writes the copied positions into the selected zone and mode without snapping or mirroring,
	/// then redraws the markers.
	/// </summary>
	public void buttonPaste()
	{
		if(m_iSelectedZoneIndex == -1 || m_aoPositionsMemory == null)
		{
			return;
		}

		for(int i = 0; i < m_aoPositionsMemory.Length; i++)
		{
			Vector3 vPosition = m_aoPositionsMemory[i];
			vPosition = FormationData.toNormalized(vPosition, m_vFieldSize);
			m_oData.setPosition(m_iSelectedZoneIndex, i, vPosition, m_bAttack, false);
		}

		updateSelectedZone();
	}

	/// <summary>
	/// Spreads the centre zone's positions over all zones whatever zone is selected, then redraws.
	/// </summary>
	public void buttonAutoFormation()
	{
		m_oData.autoFormation();
		updateSelectedZone();
	}

	public void buttonShowOpponents()
	{
		m_oOpponentPlayers.SetActive(!m_oOpponentPlayers.activeSelf);
		m_oButtonShowOpponentsText.text = m_oOpponentPlayers.activeSelf ? "Hide Opponents" : "Show Opponents";
	}

	/// <summary>
	/// Affects positionUpdated and the partner copy only; paste and mirrorZone never snap.
	/// </summary>
	public void buttonSnapToGrid()
	{
		m_bSnapToGrid = !m_bSnapToGrid;
		m_oButtonSnapToGridText.text = m_bSnapToGrid ? "Snap To Grid" : "Don't Snap To Grid";
	}

	/// <summary>
	/// In mirror mode and only for middle-row zones, which have no mirror zone, copies a paired
	/// player's position to its partner in the same zone with z negated and moves the partner's
	/// marker there. Example: player 3 at z = 0.2 puts player 4 at z = -0.2. The marker is moved
	/// here because updateSelectedZone is not called.
	/// </summary>
	private void modifyMirrorPlayer(int iPlayerIndex, int iZoneIndex, bool bAttack)
	{
		if(m_bMirrorPlayers == false)
        {
			return;
        }

		int iMirrorZoneIndex = FormationData.getMirrored(iZoneIndex, FormationData.m_aoMirroredZones, true);
		int iMirrorPlayerIndex = FormationData.getMirrored(iPlayerIndex, FormationData.m_aoMirroredPlayers, true);

		if(iMirrorZoneIndex != -1 || iMirrorPlayerIndex == -1)
		{
			return;
		}

		Vector3 vPosition = m_oData.getPlayerRelativePosition(iZoneIndex, iPlayerIndex, bAttack);
		vPosition.z *= -1;

		m_oData.setPosition(iZoneIndex, iMirrorPlayerIndex, vPosition, m_bAttack, m_bSnapToGrid);
		vPosition = FormationData.fromNormalized(vPosition, m_vFieldSize);
		// This sets the field-local position, using normalized values scaled to the field.
		m_aoPositions[iMirrorPlayerIndex].transform.localPosition = vPosition;
		return;
	}

	public void buttomMirrorPlayer()
    {
		m_bMirrorPlayers = !m_bMirrorPlayers;
		m_oButtonMirrorModeText.text = m_bMirrorPlayers ? "Mirror (On)" : "Mirror (Off)";
	}

	//---------------------------------------------------------
	private void mirrorZone(int iSrcZone, bool bAttack)
	{
		// For a zone in row 0 or row 2, rewrites every player of the paired zone in the same mode
		// from this zone with z negated, swapping paired players and mapping unpaired ones to
		// themselves. Example: editing zone 1 with player 3 at z = -0.3 sets zone 11's player 4 to
		// z = 0.3. No snapping is applied.
		int iMirrorZone = FormationData.getMirrored(iSrcZone, FormationData.m_aoMirroredZones, true);

		if (iMirrorZone == -1)
		{
			return;
		}

		for (int iPlayerIdx = 0; iPlayerIdx < FormationData.POSITIONS_MAX; ++iPlayerIdx)
        {
			int iMirrorPlayer = FormationData.getMirrored(iPlayerIdx, FormationData.m_aoMirroredPlayers, true);

			Vector3 vPosition = m_oData.getPlayerRelativePosition(iSrcZone, iPlayerIdx, bAttack);

			if(iMirrorPlayer == -1)
            {
				iMirrorPlayer = iPlayerIdx;
            }

			Vector3 vNewPos = vPosition;
			vNewPos.z *= -1;

			m_oData.setPosition(iMirrorZone, iMirrorPlayer, vNewPos, bAttack, false);
		}
	}
}
