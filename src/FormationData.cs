/*
 * Stores a formation as a 5 by 3 grid of zones over a field normalized to -0.5..0.5 in x and z,
 * each zone holding 11 attack and 11 defense player positions. The constructor lays out the zones
 * row-major (index = row * 5 + column) with block-snapped default positions and records which
 * players have a mirror partner. interpolatePositions turns a ball position into player positions
 * by blending up to four neighbouring zones weighted by distance to their centres, then optionally
 * mirrors the result. The static helpers convert between field units and normalized space and look
 * up mirror partners for players and zones.
 */
using System;
using System.Linq;
using UnityEngine;

//----------------------------------------------------------------------------------------------------------------
public class FormationData : ScriptableObject
{
	/// <summary>
	/// One grid cell: its bounds in normalized field space and one position per player for attack
	/// and for defense.
	/// </summary>
	[Serializable]
	public class Zone
	{
		public Bounds m_oBounds;
		public Vector3[] m_aoAttack = new Vector3[POSITIONS_MAX];
		public Vector3[] m_aoDefense = new Vector3[POSITIONS_MAX];

		public Zone(Vector2Int coordinates)
		{
			// Each zone spans a fifth of the field in x and a third in z; the y extent of 1,
			// centred on 0, covers the y of 0 that toNormalized produces, so Bounds.Contains
			// effectively tests x and z.
			Vector3 vSize = new Vector3(1.0f / ZONES_MAX.x, 1.0f, 1.0f / ZONES_MAX.y);

			// Example: column 0 gives centre x 0.1 - 0.5 = -0.4 and column 4 gives 0.4; row 0
			// gives centre z 1/6 - 0.5 = -1/3.
			Vector3 vCenter = new Vector3(coordinates.x * vSize.x + vSize.x * 0.5f, 0.0f, coordinates.y * vSize.z + vSize.z * 0.5f);
			vCenter -= new Vector3(0.5f, 0.0f, 0.5f);

			m_oBounds = new Bounds(vCenter, vSize);

			for(int i = 0; i < m_aoAttack.Length; i++)
			{
				// Defaults put every player at x = -0.1 and spread them evenly in z across the
				// whole field, player 0 at about -0.455 and player 10 at about 0.455, before
				// snapping to this zone's block grid.
				m_aoAttack[i] = new Vector3(-0.1f, 0.0f, (i / (float)POSITIONS_MAX) - 0.5f + (1.0f / POSITIONS_MAX) * 0.5f);
				m_aoAttack[i] = alignPositionToBlocks(m_aoAttack[i], m_oBounds.min);
				m_aoDefense[i] = m_aoAttack[i];
			}
		}

		/// <summary>
		/// Leaves the bounds at their default; the position arrays are still allocated by the field
		/// initializers.
		/// </summary>
		public Zone() { }
	}

	/// <summary>
	/// One entry of the blend: a zone index, -1 when that neighbour is off the grid, and its
	/// weight.
	/// </summary>
	public struct InterpolationData
	{
		public int m_iZoneIndex;
		public float m_fWeight;
	}

	/// <summary>
	/// X negates every player's x; Z swaps z between the players of each pair in
	/// m_aoMirroredPlayers; the two can be combined.
	/// </summary>
	[Flags]
	public enum Mirror
	{ 
		X = 1 << 0,
		Z = 1 << 1
	}

	public const int POSITIONS_MAX = 11;
	public const float ZONE_HEIGHT = 25.0f;
	private static bool ENABLE_RANDOMIZE = true;
	public static readonly Vector2Int ZONES_MAX = new Vector2Int(5, 3);
	public static readonly int ZONES_INDEX_MAX = ZONES_MAX.x * ZONES_MAX.y;
	/// <summary>
	/// Zone size in normalized units, 0.2 by 1/3; y holds ZONE_HEIGHT rather than a normalized
	/// size.
	/// </summary>
	public static readonly Vector3 ZONE_SIZE = new Vector3(1.0f / ZONES_MAX.x, ZONE_HEIGHT, 1.0f / ZONES_MAX.y);
	public static readonly Vector2Int AUTO_ZONE = new Vector2Int(ZONES_MAX.x / 2, ZONES_MAX.y / 2);   //The first position for auto positions (in zone coords)
	public static readonly Vector2Int ZONE_RESOLUTION = new Vector2Int(5, 5);
	/// <summary>
	/// Each zone is split into 5 by 5 snap blocks, 0.04 wide in x and 1/15 deep in z.
	/// </summary>
	public static readonly Vector2 BLOCK_SIZE = new Vector2(1.0f / ZONES_MAX.x / ZONE_RESOLUTION.x, 1.0f / ZONES_MAX.y / ZONE_RESOLUTION.y);
	/// <summary>
	/// Row 1 * 5 + column 2 = 7, the centre zone.
	/// </summary>
	public static readonly int AUTO_ZONE_INDEX = AUTO_ZONE.y * ZONES_MAX.x + AUTO_ZONE.x;

	/// <summary>
	/// Mirror partner pairs of player indices; players 0, 5 and 8 have no partner.
	/// </summary>
	public static readonly Pair<int,int>[] m_aoMirroredPlayers = new Pair<int, int>[]
	{
		new Pair<int, int>(1, 2),
		new Pair<int, int>(3, 4),
		new Pair<int, int>(7, 9),
		new Pair<int, int>(6, 10)
	};

	/// <summary>
	/// Pairs each zone of row 0 with the zone in the same column of row 2 (index + 10); the middle
	/// row, zones 5 to 9, has no partner.
	/// </summary>
	public static readonly Pair<int, int>[] m_aoMirroredZones = new Pair<int, int>[]
	{
			new Pair<int, int>(0, 10),
			new Pair<int, int>(1, 11),
			new Pair<int, int>(2, 12),
			new Pair<int, int>(3, 13),
			new Pair<int, int>(4, 14)
	};

	public Zone[] m_aoZones;
	public Vector3 m_vAttackOffset;
	public Vector3 m_vDefenseOffset;
	/// <summary>
	/// Scratch results of interpolatePositions, kept between calls: slot 0 is the main zone, 1 the
	/// horizontal neighbour, 2 the vertical one, 3 the diagonal one.
	/// </summary>
	public InterpolationData[] m_aoIData = new InterpolationData[4];

	public FormationData()
	{
		m_aoZones = new Zone[ZONES_MAX.x * ZONES_MAX.y];

		for(int y = 0; y < ZONES_MAX.y; y++)
		{
			for(int x = 0; x < ZONES_MAX.x; x++)
			{
				// Row-major layout: zone (x, y) lives at y * 5 + x, which every index and
				// coordinate conversion below relies on.
				m_aoZones[y * ZONES_MAX.x + x] = new Zone(new Vector2Int(x, y));
			}
		}

		for(int i = 0; i < POSITIONS_MAX; i++)
		{
			// Sets mask bits for players 1, 2, 3, 4, 6, 7, 9 and 10; the mask is not serialized,
			// so it is built here.
			if(getMirrored(i, m_aoMirroredPlayers, true) != -1)
			{
				m_iMirrorPlayerMask |= 1 << i;
			}
		}
	}

	/// <summary>
	/// Snaps x and z to the centre of the block they fall in, counting blocks from the zone's min
	/// corner. The int cast truncates toward zero and the half block is added with the offset's
	/// sign, so negative offsets land on block centres too. Example: offset x 0.05 gives (int)1.25
	/// = 1, so 0.04 + 0.02 = 0.06; offset -0.05 gives -0.04 - 0.02 = -0.06. Mathf.Sign treats 0 as
	/// positive, so an offset of 0 becomes 0.02. y is left as it is.
	/// </summary>
	private static Vector3 alignPositionToBlocks(Vector3 position, Vector3 zoneMin)
	{
		position -= zoneMin;

		float fSign = Mathf.Sign(position.x);
		position.x = (int)(position.x / BLOCK_SIZE.x);
		position.x *= BLOCK_SIZE.x;
		position.x += BLOCK_SIZE.x * 0.5f * fSign;

		fSign = Mathf.Sign(position.z);
		position.z = (int)(position.z / BLOCK_SIZE.y);
		position.z *= BLOCK_SIZE.y;
		position.z += BLOCK_SIZE.y * 0.5f * fSign;

		position += zoneMin;

		return position;
	}

	/// <summary>
	/// Looks up the zone's min corner so the snap grid is anchored to that zone.
	/// </summary>
	public Vector3 alignPositionToBlocks(Vector3 position, int zoneIndex)
	{
		return alignPositionToBlocks(position, m_aoZones[zoneIndex].m_oBounds.min);
	}

	/// <summary>
	/// Copies zone bounds, both position arrays and the asset name into this instance's existing
	/// arrays, so both objects need the same zone count and array lengths; offsets and
	/// interpolation data are not copied.
	/// </summary>
	public void copyDataFrom(FormationData other)
	{
		for(int i = 0; i < m_aoZones.Length; i++)
		{
			m_aoZones[i].m_oBounds = other.m_aoZones[i].m_oBounds;
			Array.Copy(other.m_aoZones[i].m_aoAttack, m_aoZones[i].m_aoAttack, m_aoZones[i].m_aoAttack.Length);
			Array.Copy(other.m_aoZones[i].m_aoDefense, m_aoZones[i].m_aoDefense, m_aoZones[i].m_aoDefense.Length);
		}

		name = other.name;
	}

	/// <summary>
	/// Clamps the position onto the grid, so a zone is always returned.
	/// </summary>
	public Zone getZoneFor(Vector3 positionRelative)
	{
		return m_aoZones[getZoneIndexFor(positionRelative)];
    }

	public int getZoneIndexFor(Vector3 positionRelative, bool bClamp = true)
	{
		Vector2Int coords = getZoneCoordsFor(positionRelative, bClamp);
		return getZoneIndexFor(coords, bClamp);
	}

	/// <summary>
	/// With bClamp the coordinates are pulled onto the grid; without it any coordinate off the grid
	/// gives -1. Example: (2, 1) gives 7; (5, 1) gives 9 when clamped and -1 when not.
	/// </summary>
	public int getZoneIndexFor(Vector2Int vCoords, bool bClamp = true)
	{
		if(bClamp)
		{
			vCoords.x = vCoords.x < 0 ? 0 : vCoords.x >= ZONES_MAX.x ? ZONES_MAX.x - 1 : vCoords.x;
			vCoords.y = vCoords.y < 0 ? 0 : vCoords.y >= ZONES_MAX.y ? ZONES_MAX.y - 1 : vCoords.y;
		}

		if(vCoords.x >= 0 && vCoords.x < ZONES_MAX.x)
		{
			if(vCoords.y >= 0 && vCoords.y < ZONES_MAX.y)
			{
				return vCoords.y * ZONES_MAX.x + vCoords.x;
			}
		}

		return -1;
	}

	/// <summary>
	/// Maps normalized x and z to a column 0..4 and a row 0..2 by shifting to 0..1 and scaling by
	/// the zone counts. Example: x = 0.15 becomes 0.65 * 5 = 3.25, column 3. Without bClamp the
	/// result can lie off the grid for getZoneIndexFor to reject.
	/// </summary>
	public Vector2Int getZoneCoordsFor(Vector3 positionRelative, bool bClamp = true)
	{
		if(bClamp)
		{
			positionRelative.x = Mathf.Clamp(positionRelative.x, -0.5f, 0.5f);
			positionRelative.z = Mathf.Clamp(positionRelative.z, -0.5f, 0.5f);
		}

		positionRelative.x += 0.5f;
		positionRelative.z += 0.5f;
		// A point on the far edge (0.5) gives coordinate 5 or 3, one past the last zone, so it is
		// pulled back below; a point beyond an edge keeps a coordinate outside the zones.
		Vector2Int coords = new Vector2Int(Mathf.FloorToInt(positionRelative.x * ZONES_MAX.x), Mathf.FloorToInt(positionRelative.z * ZONES_MAX.y));

		//If on opponent's gate, clamp the coords to the correct index
		coords.x = coords.x - (coords.x == ZONES_MAX.x && positionRelative.x <= 1f ? 1 : 0);
		coords.y = coords.y - (coords.y == ZONES_MAX.y && positionRelative.z <= 1f ? 1 : 0);

		return coords;
	}

	/// <summary>
	/// Mirrors a zone's column across the field's x centre while keeping its row: index 0 (column
	/// 0, row 0) becomes 4, and index 7 stays 7.
	/// </summary>
	public static int getInverseZoneIndex(int index)
	{
		//Convert to coords
		Vector2Int coords = new Vector2Int(index % ZONES_MAX.x, index / ZONES_MAX.x);

		//Invert
		coords.x = ZONES_MAX.x - 1 - coords.x;

		//Convert back to index
		index = coords.y * ZONES_MAX.x + coords.x;

		return index;
	}

	/// <summary>
	/// Returns the zone reached by stepping offset columns and rows from iZoneIndex, or -1 for an
	/// invalid start or a step off the grid. Example: zone 4 with (1, 0) reaches column 5, so -1;
	/// zone 4 with (0, 1) gives 9.
	/// </summary>
	public int getNextZoneIndex(int iZoneIndex, Vector2Int offset)
	{
		if(iZoneIndex < 0 || iZoneIndex >= m_aoZones.Length)
		{
			return -1;
		}

		//Convert to coords
		Vector2Int vCoords = new Vector2Int(iZoneIndex % ZONES_MAX.x, iZoneIndex / ZONES_MAX.x);

		vCoords += offset;

		if(vCoords.x < 0 || vCoords.x >= ZONES_MAX.x || vCoords.y < 0 || vCoords.y >= ZONES_MAX.y)
		{
			return -1;
		}

		return vCoords.y * ZONES_MAX.x + vCoords.x;
	}

	/// <summary>
	/// Fills vNewPlayerPositions with normalized positions for the ball position and leaves the
	/// blend in m_aoIData. Bit j of iAttackMask picks attack (set) or defense for interpolation
	/// slot j, so slot order, not zone index, decides which bit applies. The array needs exactly 11
	/// entries when Mirror.Z is set and at most 11 otherwise.
	/// </summary>
	public void interpolatePositions(Vector3 vBallPositionRelative, int iAttackMask, Vector3[] vNewPlayerPositions, Mirror iMirrorFlags)
	{
		// The ball is kept between the centres of the outermost zones (x in -0.4..0.4, z in
		// -1/3..1/3), so past those centres players hold the edge zone's formation.
		vBallPositionRelative.x = Mathf.Clamp(vBallPositionRelative.x, -0.5f + ZONE_SIZE.x * 0.5f, 0.5f - ZONE_SIZE.x * 0.5f);
		vBallPositionRelative.z = Mathf.Clamp(vBallPositionRelative.z, -0.5f + ZONE_SIZE.z * 0.5f, 0.5f - ZONE_SIZE.z * 0.5f);

		//ZoneSize is always based on max number of Zones. This way last zones can be treated as same size as the rest when interpolating.
		Vector2Int vCoordsMainZone = getZoneCoordsFor(vBallPositionRelative);
		int iMainIndex = getZoneIndexFor(vCoordsMainZone);

		//Get the offset for interpolation
		Vector2 vInterpolationOffset = UnityUtils.toVector2xz(vBallPositionRelative - m_aoZones[iMainIndex].m_oBounds.center);
		// Each axis becomes +1 or -1, pointing from the main zone's centre toward the ball's side;
		// Mathf.Sign gives +1 at the centre itself.
		vInterpolationOffset.x = Mathf.Sign(vInterpolationOffset.x);
		vInterpolationOffset.y = Mathf.Sign(vInterpolationOffset.y);

		//Prevent interpolating outside the zone list
		vInterpolationOffset.x = vCoordsMainZone.x > 0 ? vInterpolationOffset.x : 1.0f;
		vInterpolationOffset.y = vCoordsMainZone.y > 0 ? vInterpolationOffset.y : 1.0f;
		vInterpolationOffset.x = vCoordsMainZone.x < ZONES_MAX.x - 1 ? vInterpolationOffset.x : -1.0f;
		vInterpolationOffset.y = vCoordsMainZone.y < ZONES_MAX.y - 1 ? vInterpolationOffset.y : -1.0f;

		//Key: the Main Zone and the 3 interpolation zones
		//Interpolation between four regions because as value gets closer to zone boundaries the formation
		//will interpolate between this zone and up to 3 zones around this one (based on proximity to boundaries) 
		m_aoIData[0].m_iZoneIndex = getZoneIndexFor(vCoordsMainZone);
			// Neighbours are looked up unclamped, so an off-grid one gives -1 and is skipped below
			// instead of repeating an edge zone.
			m_aoIData[1].m_iZoneIndex = getZoneIndexFor(vCoordsMainZone + new Vector2Int((int)vInterpolationOffset.x, 0), false);
			m_aoIData[2].m_iZoneIndex = getZoneIndexFor(vCoordsMainZone + new Vector2Int(0, (int)vInterpolationOffset.y), false);
			m_aoIData[3].m_iZoneIndex = getZoneIndexFor(vCoordsMainZone + new Vector2Int((int)vInterpolationOffset.x, (int)vInterpolationOffset.y), false);

		//Find the weights
		for(int i = 0; i < m_aoIData.Length; i++)
		{
			if(m_aoIData[i].m_iZoneIndex != -1)
			{
				Vector3 vCenterToBallDist = vBallPositionRelative - m_aoZones[m_aoIData[i].m_iZoneIndex].m_oBounds.center;
				vCenterToBallDist.x = Mathf.Abs(vCenterToBallDist.x) / ZONE_SIZE.x;
				vCenterToBallDist.z = Mathf.Abs(vCenterToBallDist.z) / ZONE_SIZE.z;
				// Weight falls linearly from 1 at a zone's centre to 0 one zone away on whichever
				// axis is farther. Example: a ball halfway between two column centres, on a row
				// centre, weighs the main and horizontal zones 0.5 each and the vertical and
				// diagonal zones 0.
				float fWeight = 1.0f - Mathf.Max(vCenterToBallDist.x, vCenterToBallDist.z);
				m_aoIData[i].m_fWeight = fWeight;
			}
		}

		//Interpolate and apply
		for(int i = 0; i < vNewPlayerPositions.Length; i++)
		{
			Vector3 vNewPosition = Vector3.zero; 
			Vector3 vDivisor = Vector3.zero;		//Weighted average. The weights' sum method of normalization

			for(int j = 0; j < m_aoIData.Length; j++)
			{
				if(m_aoIData[j].m_iZoneIndex != -1)
				{
					Vector3 vPlayerPosition = getPlayerRelativePosition(m_aoIData[j].m_iZoneIndex, i, (iAttackMask & 1 << j) != 0);

					vNewPosition.x += m_aoIData[j].m_fWeight * vPlayerPosition.x;
					vNewPosition.z += m_aoIData[j].m_fWeight * vPlayerPosition.z;
					vDivisor.x += m_aoIData[j].m_fWeight;
					vDivisor.z += m_aoIData[j].m_fWeight;
				}
			}

			// The ball lies inside the main zone, so that zone's weight is at least 0.5 and the
			// divisor is never zero.
			vNewPlayerPositions[i].x = vNewPosition.x / vDivisor.x;
			vNewPlayerPositions[i].y = 0.0f;
			vNewPlayerPositions[i].z = vNewPosition.z / vDivisor.z;
		}

		//Mirrors
		if((iMirrorFlags & Mirror.Z) != 0)
		{ 
			// Only z is exchanged between the two players of each pair; their x values and the
			// unpaired players stay as they are.
			for(int i = 0; i < m_aoMirroredPlayers.Length; i++)
			{
				int playerIndexA = m_aoMirroredPlayers[i].First;
				int playerIndexB = m_aoMirroredPlayers[i].Second;

				float fTemp = vNewPlayerPositions[playerIndexB].z;
				vNewPlayerPositions[playerIndexB].z = vNewPlayerPositions[playerIndexA].z;
				vNewPlayerPositions[playerIndexA].z = fTemp;
			}
		}

		if((iMirrorFlags & Mirror.X) != 0)
		{
			// Mirrors every position, goalkeeper included, across x = 0.
			for(int i = 0; i < vNewPlayerPositions.Length; i++)
			{
				vNewPlayerPositions[i].x *= -1.0f;
			}
		}
	}

	/// <summary>
	/// Writes one player's position into a zone's attack or defense array, optionally snapping it
	/// to that zone's block grid first, and returns the value stored so callers can move a marker
	/// to it.
	/// </summary>
	public Vector3 setPosition(int zoneIndex, int playerIndex, Vector3 position, bool isAttack, bool blockAlignment)
	{
		Zone zone = m_aoZones[zoneIndex];

		if(blockAlignment)
		{
			position = alignPositionToBlocks(position, zoneIndex);
		}

		Vector3[] aPosition = isAttack ? zone.m_aoAttack : zone.m_aoDefense;
		aPosition[playerIndex] = position;

		return position;
    }

	/// <summary>
	/// Stored positions stay unchanged; the team-wide attack or defense offset is added only on
	/// read, and player 0 gets none.
	/// </summary>
	public Vector3 getPlayerRelativePosition(int zoneIndex, int playerIndex, bool bAttack)
	{
		Zone zone = m_aoZones[zoneIndex];
		Vector3[] aPosition = bAttack ? zone.m_aoAttack : zone.m_aoDefense;

		Vector3 vPosition = aPosition[playerIndex];

		if(playerIndex > 0)	//Not the goalkeeper
		{
			vPosition += bAttack ? m_vAttackOffset : m_vDefenseOffset;
		}

		return vPosition;
	}

	/// <summary>
	/// Replaces every zone's attack and defense positions with those of the centre zone 7, shifted
	/// by the distance between zone centres. Example: zone 0's centre is (-0.4, -1/3) and zone 7's
	/// is (0, 0), so each position moves by (-0.4, -1/3). Every zone is exactly 5 blocks by 5, so
	/// block-aligned positions stay aligned.
	/// </summary>
	public void autoFormation()
	{
		Vector3 vOffset = Vector3.zero;
		Zone originZone = new Zone();
		Vector3 vOriginCenter = Vector3.zero;

		Zone oZone = m_aoZones[AUTO_ZONE.y * ZONES_MAX.x + AUTO_ZONE.x];

		originZone.m_oBounds = oZone.m_oBounds;
		vOriginCenter = originZone.m_oBounds.center;

		// The copy keeps the source values fixed while the loop below rewrites every zone, zone 7
		// included.
		Array.Copy(oZone.m_aoAttack, originZone.m_aoAttack, originZone.m_aoAttack.Length);
		Array.Copy(oZone.m_aoDefense, originZone.m_aoDefense, originZone.m_aoDefense.Length);

		for(int i = 0; i < m_aoZones.Length; i++)
		{
			vOffset = m_aoZones[i].m_oBounds.center - vOriginCenter;

			for(int a = 0; a < POSITIONS_MAX; a++)
			{
				Vector3 vAttack = originZone.m_aoAttack[a];
				Vector3 vDefense = originZone.m_aoDefense[a];

				Vector3 vAttackTranslated = vAttack + vOffset;
				Vector3 vDefenseTranslated = vDefense + vOffset;

				m_aoZones[i].m_aoAttack[a] = vAttackTranslated;
				m_aoZones[i].m_aoDefense[a] = vDefenseTranslated;
			}
		}
	}

	/// <summary>
	/// Moves each player in each zone a random direction in x and z by fAmountRelative times the
	/// smaller zone side (0.2), with the same shift for attack and defense. Example: 0.1 moves
	/// every position by 0.02. Results are not snapped to blocks.
	/// </summary>
	public void randomize(float fAmountRelative)
	{
		if(ENABLE_RANDOMIZE == false)
		{
			return;
		}

		fAmountRelative *= Mathf.Min(ZONE_SIZE.x, ZONE_SIZE.z);

		foreach(Zone z in m_aoZones)
		{
			for(int a = 0; a < POSITIONS_MAX; a++)
			{
				Vector3 vVariance = new Vector3(UnityEngine.Random.Range(-1.0f, 1.0f), 0.0f, UnityEngine.Random.Range(-1.0f, 1.0f)).normalized;

				z.m_aoAttack[a] += vVariance * fAmountRelative;
				z.m_aoDefense[a] += vVariance * fAmountRelative;
			}
		}
	}

	/// <summary>
	/// Divides by the field size to get normalized space and drops y to 0. Example: (25, 3, 15) on
	/// a 100 by 60 field gives (0.25, 0, 0.25).
	/// </summary>
	public static Vector3 toNormalized(Vector3 position, Vector3 fieldSize)
	{
		position.x /= fieldSize.x;
		position.y = 0.0f;
		position.z /= fieldSize.z;
		return position;
	}

	/// <summary>
	/// Inverse of toNormalized, again with y set to 0.
	/// </summary>
	public static Vector3 fromNormalized(Vector3 position, Vector3 fieldSize)
	{
		position.x *= fieldSize.x;
		position.y = 0.0f;
		position.z *= fieldSize.z;
		return position;
	}

	/// <summary>
	/// Projects vPoint onto the line through both ends and returns an endpoint when the projection
	/// lies past either end; a zero-length segment returns vStart.
	/// </summary>
	public static Vector3 getClosestPointToSegment(Vector3 vPoint, Vector3 vStart, Vector3 vEnd)
	{
		//Modified from:
		//https://forum.unity.com/threads/finding-the-closest-point-to-a-line-between-2-points.340058/

		Vector3 vAltitude = vEnd - vStart;
		float fLength = vAltitude.magnitude;
		vAltitude.Normalize();

		float fPointsDot = Vector3.Dot(vPoint - vStart, vAltitude);
		Vector3 vClosestPoint = vStart + vAltitude * fPointsDot;

		// A projection beyond vEnd is farther than the length from vStart, and one behind vStart
		// is farther than the length from vEnd.
		if((vClosestPoint - vStart).magnitude > fLength)
		{
			return vEnd;
		}

		if((vClosestPoint - vEnd).magnitude > fLength)
		{
			return vStart;
		}

		return vClosestPoint;
	}

	/// <summary>
	/// Returns the partner of iIndexToMirror from the first pair that names it, or -1. With
	/// bTwoSides false only First entries match: getMirrored(9, m_aoMirroredPlayers) gives 7, but
	/// -1 when bTwoSides is false.
	/// </summary>
	public static int getMirrored(int iIndexToMirror, Pair<int, int>[] aoMirrorData, bool bTwoSides = true)
    {
		int iRetVal = -1;

		for(int i = 0; i < aoMirrorData.Length && iRetVal == -1; i++)
		{
			if(aoMirrorData[i].First == iIndexToMirror)
			{
				iRetVal = aoMirrorData[i].Second;
			}
			else if(aoMirrorData[i].Second == iIndexToMirror && bTwoSides)
            {
				iRetVal = aoMirrorData[i].First;
			}
		}

		return iRetVal;
	}

	public bool isMirroredPlayer(int iPlayerIndex)
    {
		return (m_iMirrorPlayerMask & (1 << iPlayerIndex)) != 0;
    }

	//m_iMirrorPlayerMask has flags that represent which player has a mirror (based on hard-coded m_aoMirroredPlayers)
	[NonSerialized]
	[HideInInspector]
	private int m_iMirrorPlayerMask = 0;
}
