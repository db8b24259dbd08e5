/*
 * Collects stateless static helpers shared across the program: ground-plane vector and angle math,
 * turning and bouncing steps for movement, number mapping and clamping, array and list utilities,
 * GameObject and UI hierarchy helpers, text formatting and translation, binary deserialization,
 * debug line drawing and a circle-segment test. The angle helpers all build on signedAngle, the
 * progress mappings on getPercentageProgressClamp01, and the child lookups on one breadth-first
 * findChild. The only shared value is kEpsilon, the threshold used by the zero tests.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shared helpers: vectors on the ground plane (x, z), numbers, arrays, objects and text. Several
/// are extension methods. Angles are in degrees unless a name or parameter says radians.
/// </summary>
public static class UnityUtils
{
    /// <summary>
    /// Vector zero tests compare squared lengths against the square of this value, so a vector
    /// counts as zero when its length is below 0.00001.
    /// </summary>
    const float kEpsilon = 0.00001f;

    // Vectors.

    public static Vector3 toVector3xz(this Vector2 _v)
    {
        // Places the 2D x and y on the world x and z axes with height 0, the inverse of
        // toVector2xz.
        return new Vector3(_v.x, 0.0f, _v.y);
    }

    public static Vector3 toVector3xz(this Vector3 _v)
    {
        return new Vector3(_v.x, 0.0f, _v.z);
    }

    public static Vector2 toVector2xz(this Vector3 _v)
    {
        return new Vector2(_v.x, _v.z);
    }

    public static Vector2 toVector2zy(this Vector3 _v)
    {
        // Takes z as the 2D x and y as the 2D y, which is a side view.
        return new Vector2(_v.z, _v.y);
    }

    public static Vector3 toYAt(this Vector3 _v, float _fY = 0.0f)
    {
        return new Vector3(_v.x, _fY, _v.z);
    }

    public static Vector3 toVector3(this Color _oColor)
    {
        return new Vector3(_oColor.r, _oColor.g, _oColor.b);
    }

    public static Vector2 posXZ(this Component _o)
    {
        return toVector2xz(_o.transform.position);
    }

    public static bool isZero(this Vector2 _v)
    {
        return _v.sqrMagnitude < kEpsilon * kEpsilon;
    }

    public static bool isZero(this Vector3 _v)
    {
        return _v.sqrMagnitude < kEpsilon * kEpsilon;
    }

    public static float distance(this Vector2 _vA, Vector2 _vB)
    {
        return (_vA - _vB).magnitude;
    }

    public static float distance(this Vector3 _vA, Vector3 _vB)
    {
        return (_vA - _vB).magnitude;
    }

    /// <summary>
    /// Squared distances skip the square root, so compare them with squared thresholds.
    /// </summary>
    public static float sqrDistance(Vector3 _vA, Vector3 _vB)
    {
        return (_vA - _vB).sqrMagnitude;
    }

    /// <summary>
    /// Ignores height, so only x and z count.
    /// </summary>
    public static float sqrDistanceXZ(Vector3 _vA, Vector3 _vB)
    {
        return (toVector2xz(_vA) - toVector2xz(_vB)).sqrMagnitude;
    }

    public static float getSqrDistancePointToSegment(Vector3 _vP, Vector3 _vA, Vector3 _vB)
    {
        // Projects _vP onto the line through A and B, clamps the parameter to 0..1 so the nearest
        // point stays on the segment, and returns the squared gap. Example: A=(0,0,0), B=(2,0,0)
        // and P=(3,1,0) give t=1.5, clamped to 1, so the nearest point is B and the result is 2.
        Vector3 vAB = _vB - _vA;
        float fLengthSqr = vAB.sqrMagnitude;
        // A segment whose ends coincide would divide by zero, so it is treated as the single point
        // A.
        if (fLengthSqr < kEpsilon * kEpsilon)
            return (_vP - _vA).sqrMagnitude;

        float fT = Mathf.Clamp01(Vector3.Dot(_vP - _vA, vAB) / fLengthSqr);
        return (_vP - (_vA + vAB * fT)).sqrMagnitude;
    }

    // Signed angle from _vFrom to _vTo, counter-clockwise positive, in (-180, 180].
    public static float signedAngle(Vector2 _vFrom, Vector2 _vTo)
    {
        // The 2D cross product is sine times the lengths and the dot product is cosine times the
        // lengths, so Atan2 gives the angle without normalizing. For example, (1,0) to (0,1) gives
        // cross 1 and dot 0, which is 90. A zero vector gives 0.
        float fCross = _vFrom.x * _vTo.y - _vFrom.y * _vTo.x;
        float fDot = _vFrom.x * _vTo.x + _vFrom.y * _vTo.y;
        return (float)System.Math.Atan2(fCross, fDot) * Mathf.Rad2Deg;
    }

    // Unsigned angle between both directions, in [0, 180].
    public static float angleDifference(this Vector2 _vA, Vector2 _vB)
    {
        return Mathf.Abs(signedAngle(_vA, _vB));
    }

    // Clockwise angle from _vFrom to _vTo, in [0, 360).
    public static float angleFrom0to360Clockwise(Vector2 _vFrom, Vector2 _vTo)
    {
        // Negating turns counter-clockwise-positive into clockwise-positive. For example, (1,0) to
        // (0,1) gives -90, which shifts to 270.
        float fAngle = -signedAngle(_vFrom, _vTo);
        if (fAngle < 0.0f)
            fAngle += 360.0f;
        // Adding 360 to a tiny negative angle can round to exactly 360, so that case is folded to
        // 0 to keep the range below 360.
        return fAngle >= 360.0f ? 0.0f : fAngle;
    }

    public static float angleFrom0to360ClockwiseXZ(Vector3 _vFrom, Vector3 _vTo)
    {
        return angleFrom0to360Clockwise(toVector2xz(_vFrom), toVector2xz(_vTo));
    }

    public static Vector3 rotateAroundAxis(this Vector3 _v, Vector3 _vAxis, float _fRadians)
    {
        // Quaternion.AngleAxis takes degrees, hence the conversion. Unlike the other helpers, this
        // one takes radians.
        return Quaternion.AngleAxis(_fRadians * Mathf.Rad2Deg, _vAxis) * _v;
    }

    public static Vector2 rotateClockwise(this Vector2 _v, float _fDegrees)
    {
        float fRadians = _fDegrees * Mathf.Deg2Rad;
        float fCos = (float)System.Math.Cos(fRadians);
        float fSin = (float)System.Math.Sin(fRadians);
        // A 2D rotation matrix with the sine's sign flipped, so positive degrees turn clockwise.
        // For example, (0,1) turned by 90 gives (1,0).
        return new Vector2(_v.x * fCos + _v.y * fSin, -_v.x * fSin + _v.y * fCos);
    }

    // Turns _v towards the direction of _vTarget by at most _fMaxDegrees, keeping its length.
    public static Vector2 rotateTowards(Vector2 _v, Vector2 _vTarget, float _fMaxDegrees)
    {
        // Clamping the signed angle caps the turn. The angle is negated because signedAngle is
        // counter-clockwise positive while rotateClockwise turns clockwise. For example, (1,0)
        // toward (0,1) with a 30 degree cap turns 30 degrees counter-clockwise.
        float fAngle = Mathf.Clamp(signedAngle(_v, _vTarget), -_fMaxDegrees, _fMaxDegrees);
        return rotateClockwise(_v, -fAngle);
    }

    // Turns the transform on the ground plane towards _vForward, at most _fDegreesPerSecond this frame.
    public static void rotateTowardsXZ(Transform _oT, Vector3 _vForward, float _fDegreesPerSecond)
    {
        Vector2 vTarget = toVector2xz(_vForward);
        // A target with no horizontal part, such as straight up, leaves the rotation unchanged.
        if (isZero(vTarget))
            return;

        Vector2 vCurrent = toVector2xz(_oT.forward);
        // A transform facing straight up or down has no ground-plane forward, so it snaps straight
        // to the target.
        if (isZero(vCurrent))
            vCurrent = vTarget;

        // Normalizing gives the result unit length. The step is _fDegreesPerSecond times this
        // frame's deltaTime.
        Vector2 vNew = rotateTowards(vCurrent.normalized, vTarget, _fDegreesPerSecond * Time.deltaTime);
        // The new rotation is level, so any pitch or roll the transform had is dropped.
        _oT.rotation = Quaternion.LookRotation(toVector3xz(vNew), Vector3.up);
    }

    // Re-expresses _vP, given in frame A (origin, forward, up), in frame B.
    public static Vector3 transformPoint(Vector3 _vP, Vector3 _vOriginA, Vector3 _vForwardA, Vector3 _vUpA, Vector3 _vOriginB, Vector3 _vForwardB, Vector3 _vUpB)
    {
        Vector3 vForwardA, vUpA, vRightA;
        getBasis(_vForwardA, _vUpA, out vForwardA, out vUpA, out vRightA);
        Vector3 vForwardB, vUpB, vRightB;
        getBasis(_vForwardB, _vUpB, out vForwardB, out vUpB, out vRightB);

        // Measures the point along A's right, up and forward axes, then rebuilds it from the same
        // amounts along B's axes. The point therefore keeps its place relative to its frame.
        Vector3 vLocal = _vP - _vOriginA;
        return _vOriginB + vRightB * Vector3.Dot(vLocal, vRightA) + vUpB * Vector3.Dot(vLocal, vUpA) + vForwardB * Vector3.Dot(vLocal, vForwardA);
    }

    // An orthonormal left-handed basis like Unity's: right = up x forward.
    static void getBasis(Vector3 _vForward, Vector3 _vUp, out Vector3 _vF, out Vector3 _vU, out Vector3 _vR)
    {
        _vF = _vForward.normalized;
        // Up need not be perpendicular to forward, because the two cross products make the three
        // axes orthonormal. An up parallel to forward gives zero right and up axes.
        _vR = Vector3.Cross(_vUp, _vF).normalized;
        _vU = Vector3.Cross(_vF, _vR);
    }

    // Reflects _vVelocity on a surface with normal _vNormal, then scales the horizontal and the
    // vertical parts by their restitutions.
    public static Vector3 bounceVelocity(Vector3 _vVelocity, Vector3 _vNormal, float _fRestitutionXZ, float _fRestitutionY)
    {
        Vector3 vNormal = _vNormal.normalized;
        // Uses the reflection v - 2(v·n)n. For example, velocity (1,-2,0) on a ground normal
        // (0,1,0) becomes (1,2,0), and the restitutions then scale it.
        Vector3 vReflected = _vVelocity - vNormal * (2.0f * Vector3.Dot(_vVelocity, vNormal));
        return new Vector3(vReflected.x * _fRestitutionXZ, vReflected.y * _fRestitutionY, vReflected.z * _fRestitutionXZ);
    }

    // Changes the speed by -_fDeceleration per second, never below zero; the direction is kept.
    public static Vector3 applyAcceleration(Vector3 _vVelocity, float _fDeceleration, float _fDT)
    {
        float fSpeed = _vVelocity.magnitude;
        // A near-zero velocity is returned unchanged, which also keeps the speed ratio below from
        // dividing by zero.
        if (fSpeed < kEpsilon)
            return _vVelocity;

        // With speed 5, deceleration 10 and a step of 0.2, the new speed is 3 and the vector is
        // scaled by 3/5. A larger step stops at zero rather than reversing.
        float fNewSpeed = Mathf.Max(0.0f, fSpeed - _fDeceleration * _fDT);
        return _vVelocity * (fNewSpeed / fSpeed);
    }

    // Grows the rectangle by _fAmount on every side.
    public static Rect expand(this Rect _oRect, float _fAmount)
    {
        return new Rect(_oRect.x - _fAmount, _oRect.y - _fAmount, _oRect.width + 2.0f * _fAmount, _oRect.height + 2.0f * _fAmount);
    }

    // Grows the bounds by _fAmount on every side.
    public static Bounds expand(Bounds _oBounds, float _fAmount)
    {
        // Bounds.Expand grows the total size, so twice the amount adds _fAmount on each side. The
        // struct parameter is a copy, so the caller's bounds are untouched.
        _oBounds.Expand(2.0f * _fAmount);
        return _oBounds;
    }

    public static Bounds addBounds(Bounds _oA, Bounds _oB)
    {
        // Encapsulate works on the copied struct, so neither argument changes.
        _oA.Encapsulate(_oB);
        return _oA;
    }

    // The area a UI element covers in world (screen) units.
    public static Rect GetScreenRect(RectTransform _oRT)
    {
        Rect oRect = _oRT.rect;
        Vector3 vScale = _oRT.lossyScale;
        Vector3 vPos = _oRT.position;
        // Scales the rect's local corner and size by lossyScale and offsets them from the world
        // position; rotation is not applied.
        return new Rect(vPos.x + oRect.x * vScale.x, vPos.y + oRect.y * vScale.y, oRect.width * vScale.x, oRect.height * vScale.y);
    }

    // Numbers.

    public static float m_fFixedDeltaTimeInverse
    {
        // Fixed steps per second. For example, a fixed step of 0.02 gives 50.
        get { return 1.0f / Time.fixedDeltaTime; }
    }

    public static bool approximately(this float _fA, float _fB)
    {
        return Mathf.Abs(_fA - _fB) < kEpsilon;
    }

    public static float absolute(float _f)
    {
        return Mathf.Abs(_f);
    }

    public static float difference(this float _fA, float _fB)
    {
        return Mathf.Abs(_fA - _fB);
    }

    public static int clamp(int _iValue, int _iMin, int _iMax)
    {
        return _iValue < _iMin ? _iMin : (_iValue > _iMax ? _iMax : _iValue);
    }

    public static float clamp(float _fValue, float _fMin, float _fMax)
    {
        return _fValue < _fMin ? _fMin : (_fValue > _fMax ? _fMax : _fValue);
    }

    public static int clampIndex<T>(List<T> _aoList, int _iIndex)
    {
        // An empty list clamps to 0, which is still not a valid index into it.
        return clamp(_iIndex, 0, Mathf.Max(0, _aoList.Count - 1));
    }

    // A random value between x and y.
    public static float range(this Vector2 _vRange)
    {
        return Random.Range(_vRange.x, _vRange.y);
    }

    // The value at _fT (0..1) between x and y.
    public static float range(this Vector2 _vRange, float _fT)
    {
        return Mathf.Lerp(_vRange.x, _vRange.y, _fT);
    }

    public static int nextPowerOfTwo(int _i)
    {
        int iPower = 1;
        // Doubles from 1 until reaching at least _i. So 5 gives 8, an exact power of two returns
        // itself, and 0 or a negative value gives 1.
        while (iPower < _i)
            iPower <<= 1;
        return iPower;
    }

    public static int numberOfBitsSetInMask(int _iMask)
    {
        int iCount = 0;
        // Each uMask & (uMask - 1) clears the lowest set bit, so the loop runs once per set bit.
        // The cast to uint lets a negative mask count its sign bit, so -1 gives 32.
        for (uint uMask = (uint)_iMask; uMask != 0; uMask &= uMask - 1)
            iCount++;
        return iCount;
    }

    // How far _fValue is from _fFrom to _fTo, 0 to 1.
    public static float getPercentageProgressClamp01(float _fFrom, float _fTo, float _fValue)
    {
        // Equal endpoints would divide by zero, so the result becomes a step: 1 once _fValue
        // reaches _fTo, else 0. Otherwise 15 between 10 and 20 gives 0.5, and a reversed range
        // works the same way.
        if (approximately(_fFrom, _fTo))
            return _fValue >= _fTo ? 1.0f : 0.0f;
        return Mathf.Clamp01((_fValue - _fFrom) / (_fTo - _fFrom));
    }

    // Maps where _fValue lies from _fFromA to _fToA onto _fFromB to _fToB, without clamping.
    public static float applyPercentageProgress(float _fFromA, float _fToA, float _fValue, float _fFromB, float _fToB)
    {
        if (approximately(_fFromA, _fToA))
            return _fFromB;
        // 5 in 0..10 mapped to 100..200 gives 150, and 15 gives 250 because nothing clamps. An
        // empty source range returns _fFromB.
        return _fFromB + (_fToB - _fFromB) * ((_fValue - _fFromA) / (_fToA - _fFromA));
    }

    // As applyPercentageProgress, with the progress clamped to 0..1.
    public static float applyPercentage01Progress(float _fFromA, float _fToA, float _fValue, float _fFromB, float _fToB)
    {
        return Mathf.Lerp(_fFromB, _fToB, getPercentageProgressClamp01(_fFromA, _fToA, _fValue));
    }

    // Collections.

    public static bool isNullOrEmpty(this string _s)
    {
        return string.IsNullOrEmpty(_s);
    }

    public static bool isNullOrEmpty<T>(T[] _ao)
    {
        return _ao == null || _ao.Length == 0;
    }

    public static bool hasIndex<T>(T[] _ao, int _i)
    {
        return _ao != null && _i >= 0 && _i < _ao.Length;
    }

    public static bool isValidIndex<T>(T[] _ao, int _i)
    {
        return hasIndex(_ao, _i);
    }

    public static T getRandom<T>(T[] _ao)
    {
        // With int arguments Random.Range excludes its maximum, so every index from 0 to Length -
        // 1 can come out.
        return _ao[Random.Range(0, _ao.Length)];
    }

    public static void shuffle<T>(T[] _ao)
    {
        // A Fisher-Yates shuffle in place: each slot from the end swaps with a random slot at or
        // before it, which gives every order the same chance. The exclusive maximum i + 1 lets a
        // slot stay where it is.
        for (int i = _ao.Length - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            T o = _ao[i];
            _ao[i] = _ao[j];
            _ao[j] = o;
        }
    }

    public static List<T> toList<T>(this T[] _ao)
    {
        return new List<T>(_ao);
    }

    // Index of this very object in the list, -1 if absent.
    public static int getIndexOfPointer<T>(List<T> _aoList, T _o)
    {
        for (int i = 0; i < _aoList.Count; i++)
        {
            // ReferenceEquals bypasses any overloaded Equals or ==, so an equal but distinct
            // object does not match.
            if (ReferenceEquals(_aoList[i], _o))
                return i;
        }
        return -1;
    }

    // Objects.

    // A copy of _oPrefab under _oParent; _bActive also switches the copy on.
    public static GameObject clone(GameObject _oPrefab, Transform _oParent = null, bool _bActive = false)
    {
        // The copy keeps the prefab's active state unless _bActive switches it on.
        GameObject oClone = Object.Instantiate<GameObject>(_oPrefab, _oParent);
        if (_bActive)
            oClone.SetActive(true);
        return oClone;
    }

    public static void destroyAllChildrens(GameObject _oParent)
    {
        Transform oT = _oParent.transform;
        // Walks backwards by index. Object.Destroy takes effect only after the current frame's
        // update, so the children are still counted during the loop.
        for (int i = oT.childCount - 1; i >= 0; i--)
            Object.Destroy(oT.GetChild(i).gameObject);
    }

    // The first descendant with that name, nearest levels first; null if none.
    public static Transform findChild(Transform _oRoot, string _sName, int _iMaxDepth)
    {
        List<Transform> aoLevel = new List<Transform>();
        aoLevel.Add(_oRoot);
        // Searches breadth-first: each pass checks one level of children and gathers the next. A
        // nearer match therefore wins over a deeper one, a _iMaxDepth of 1 searches only direct
        // children, and the root itself is never compared.
        for (int iDepth = 0; iDepth < _iMaxDepth && aoLevel.Count > 0; iDepth++)
        {
            List<Transform> aoNext = new List<Transform>();
            foreach (Transform oT in aoLevel)
            {
                for (int i = 0; i < oT.childCount; i++)
                {
                    Transform oChild = oT.GetChild(i);
                    if (oChild.name == _sName)
                        return oChild;
                    aoNext.Add(oChild);
                }
            }
            aoLevel = aoNext;
        }
        return null;
    }

    public static GameObject findChild(GameObject _oRoot, string _sName)
    {
        // int.MaxValue lifts the depth limit, and the search still ends when a level has no
        // children.
        Transform oChild = findChild(_oRoot.transform, _sName, int.MaxValue);
        return oChild != null ? oChild.gameObject : null;
    }

    public static Transform getChild(Transform _oRoot, string _sName)
    {
        return findChild(_oRoot, _sName, int.MaxValue);
    }

    public static Transform getChild(GameObject _oRoot, string _sName)
    {
        return findChild(_oRoot.transform, _sName, int.MaxValue);
    }

    public static void setParent(RectTransform _oChild, RectTransform _oParent, bool reset = false, bool stretchX = false, bool stretchY = false)
    {
        // Passing false keeps the child's local values, so it lands at the same local placement
        // under the new parent rather than at its old world placement.
        _oChild.SetParent(_oParent, false);

        if (reset)
        {
            _oChild.localPosition = Vector3.zero;
            _oChild.localRotation = Quaternion.identity;
            _oChild.localScale = Vector3.one;
        }

        // Stretching fills the parent along that axis with no margins.
        Vector2 vAnchorMin = _oChild.anchorMin, vAnchorMax = _oChild.anchorMax;
        Vector2 vOffsetMin = _oChild.offsetMin, vOffsetMax = _oChild.offsetMax;
        if (stretchX)
        {
            vAnchorMin.x = 0.0f; vAnchorMax.x = 1.0f;
            vOffsetMin.x = 0.0f; vOffsetMax.x = 0.0f;
        }
        if (stretchY)
        {
            vAnchorMin.y = 0.0f; vAnchorMax.y = 1.0f;
            vOffsetMin.y = 0.0f; vOffsetMax.y = 0.0f;
        }
        // Offsets are measured from the anchors, so the anchors are written first and the offsets
        // after them.
        _oChild.anchorMin = vAnchorMin;
        _oChild.anchorMax = vAnchorMax;
        _oChild.offsetMin = vOffsetMin;
        _oChild.offsetMax = vOffsetMax;
    }

    public static void setPositionY(this Transform _oT, float _fY)
    {
        Vector3 vPos = _oT.position;
        vPos.y = _fY;
        _oT.position = vPos;
    }

    public static void setMaterial(GameObject _oObject, Material _oMaterial, int _iIndex)
    {
        Renderer oRenderer = _oObject.GetComponent<Renderer>();
        // Renderer.materials hands back an array, so one slot is changed by writing the whole
        // array back. An index outside the renderer's slots throws.
        Material[] aoMaterials = oRenderer.materials;
        aoMaterials[_iIndex] = _oMaterial;
        oRenderer.materials = aoMaterials;
    }

    public static void setAlpha(Graphic _oGraphic, float _fAlpha)
    {
        Color oColor = _oGraphic.color;
        oColor.a = _fAlpha;
        _oGraphic.color = oColor;
    }

    // Text.

    public static string Print(this float _f)
    {
        // Invariant culture keeps a dot as the decimal separator whatever the device's language.
        // Three decimals always show, so 1.5 prints as 1.500.
        return _f.ToString("0.000", CultureInfo.InvariantCulture);
    }

    public static string Print(this Vector2 _v)
    {
        return "(" + Print(_v.x) + ", " + Print(_v.y) + ")";
    }

    public static string Print(this Vector3 _v)
    {
        return "(" + Print(_v.x) + ", " + Print(_v.y) + ", " + Print(_v.z) + ")";
    }

    public static string firstLetterToUpper(string _s)
    {
        if (string.IsNullOrEmpty(_s))
            return _s;
        // Only the first character changes case, and the rest is kept.
        return char.ToUpper(_s[0]) + _s.Substring(1);
    }

    // _sName, or _sName followed by the first number from 2 that no name in _asNames uses.
    public static string getUniqueName(string _sName, string[] _asNames)
    {
        // "Team" among "Team" and "Team 2" gives "Team 3". Numbering starts at 2 so the plain name
        // counts as the first.
        List<string> asNames = new List<string>(_asNames);
        if (!asNames.Contains(_sName))
            return _sName;

        int i = 2;
        while (asNames.Contains(_sName + " " + i))
            i++;
        return _sName + " " + i;
    }

    // The term's text in the current language; the term itself when it has none.
    public static string getTranslation(string _sTerm)
    {
        string sText = I2.Loc.LocalizationManager.GetTranslation(_sTerm);
        // A null or empty result falls back to the term, so a missing entry still shows some text.
        return string.IsNullOrEmpty(sText) ? _sTerm : sText;
    }

    // As getTranslation, with the {[PARAM]} parameters filled in.
    public static string getTranslationWithParams(string _sTerm)
    {
        string sText = I2.Loc.LocalizationManager.GetTranslation(_sTerm, true, 0, true, true);
        return string.IsNullOrEmpty(sText) ? _sTerm : sText;
    }

    // Data.

    public static object fromByteArray(byte[] _abData)
    {
        BinaryFormatter oFormatter = new BinaryFormatter();
        // The stream's types go through VersionDeserializationBinder while deserializing, and the
        // caller casts the returned object.
        oFormatter.Binder = new VersionDeserializationBinder();
        // The using block disposes the stream once Deserialize returns.
        using (MemoryStream oStream = new MemoryStream(_abData))
            return oFormatter.Deserialize(oStream);
    }

    // Debug drawing.

    // A cross of three lines of length _fSize.
    public static void DrawPoint(Vector3 _vPoint, float _fSize, Color _oColor, float _fDuration = 0.0f)
    {
        // Half the size on each side makes each line _fSize long. A zero duration shows the lines
        // for one frame.
        float f = _fSize * 0.5f;
        Debug.DrawLine(_vPoint - Vector3.right * f, _vPoint + Vector3.right * f, _oColor, _fDuration);
        Debug.DrawLine(_vPoint - Vector3.up * f, _vPoint + Vector3.up * f, _oColor, _fDuration);
        Debug.DrawLine(_vPoint - Vector3.forward * f, _vPoint + Vector3.forward * f, _oColor, _fDuration);
    }

    // A flat diamond of size _fSize around the point.
    public static void DrawPoint2(Vector3 _vPoint, float _fSize, Color _oColor, float _fDuration = 0.0f)
    {
        float f = _fSize * 0.5f;
        Vector3 vR = Vector3.right * f, vF = Vector3.forward * f;
        // The four edges join the tips on the x and z axes, so the diamond lies flat on the ground
        // plane.
        Debug.DrawLine(_vPoint + vR, _vPoint + vF, _oColor, _fDuration);
        Debug.DrawLine(_vPoint + vF, _vPoint - vR, _oColor, _fDuration);
        Debug.DrawLine(_vPoint - vR, _vPoint - vF, _oColor, _fDuration);
        Debug.DrawLine(_vPoint - vF, _vPoint + vR, _oColor, _fDuration);
    }

    // Behaviours of the scene.

    // Disables every enabled T and returns those it disabled.
    public static List<T> disableAllBehaviours<T>() where T : Behaviour
    {
        List<T> aoDisabled = new List<T>();
        // FindObjectsOfType skips inactive GameObjects. Behaviours that were already off are not
        // listed, so enableBehaviours leaves them off.
        foreach (T o in Object.FindObjectsOfType<T>())
        {
            if (o.enabled)
            {
                o.enabled = false;
                aoDisabled.Add(o);
            }
        }
        return aoDisabled;
    }

    // Enables again the ones disableAllBehaviours returned, and forgets them.
    public static void enableBehaviours<T>(ref List<T> _aoList) where T : Behaviour
    {
        if (_aoList == null)
            return;

        foreach (T o in _aoList)
        {
            // Entries destroyed since they were disabled compare equal to null and are skipped.
            if (o != null)
                o.enabled = true;
        }
        // Clearing the caller's variable through ref stops a second call from enabling the same
        // behaviours again.
        _aoList = null;
    }

    // Circle and segment.

    // Where the segment crosses the circle of _fRadius around _vCentre: the number of crossings
    // (0, 1 or 2) and their points.
    public static int checkCircleIntersectionWithSegment(this Vector2 _vCentre, float _fRadius, Vector2 _vStart, Vector2 _vEnd, out Pair<Vector2, Vector2> _oPoints)
    {
        // Both points start at zero, so unused ones read as zero.
        _oPoints = new Pair<Vector2, Vector2>(Vector2.zero, Vector2.zero);

        // Solves |start + t·d - centre|² = r² for t, which is the quadratic a t² + b t + c = 0.
        // Here c is negative when the start lies inside the circle.
        Vector2 vD = _vEnd - _vStart;
        Vector2 vF = _vStart - _vCentre;
        float fA = Vector2.Dot(vD, vD);
        float fB = 2.0f * Vector2.Dot(vF, vD);
        float fC = Vector2.Dot(vF, vF) - _fRadius * _fRadius;

        // A zero-length segment is a single point: one hit at the start if it lies on or inside
        // the circle, else none.
        if (fA < kEpsilon * kEpsilon)
        {
            if (fC > 0.0f)
                return 0;
            _oPoints.First = _vStart;
            return 1;
        }

        // For centre (0,0), radius 1 and segment (-2,0) to (2,0): a=16, b=-16, c=3 and the
        // discriminant is 64. The roots are t=0.25 and t=0.75, giving hits at (-1,0) and (1,0).
        float fDiscriminant = fB * fB - 4.0f * fA * fC;
        if (fDiscriminant < 0.0f)
            return 0;

        float fRoot = Mathf.Sqrt(fDiscriminant);
        // fT1 is the smaller root, so when both roots count, First is the crossing nearer the
        // start.
        float fT1 = (-fB - fRoot) / (2.0f * fA);
        float fT2 = (-fB + fRoot) / (2.0f * fA);

        int iHits = 0;
        // Only roots within 0..1 lie on the segment. A start inside the circle leaves just one
        // such crossing.
        if (fT1 >= 0.0f && fT1 <= 1.0f)
        {
            _oPoints.First = _vStart + vD * fT1;
            iHits++;
        }
        // Requiring fRoot above zero keeps a tangent, where both roots coincide, from counting
        // twice.
        if (fT2 >= 0.0f && fT2 <= 1.0f && fRoot > 0.0f)
        {
            // When the first root falls off the segment, the second one fills First.
            if (iHits == 0)
                _oPoints.First = _vStart + vD * fT2;
            else
                _oPoints.Second = _vStart + vD * fT2;
            iHits++;
        }
        return iHits;
    }
}
