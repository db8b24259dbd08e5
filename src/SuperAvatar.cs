/*
 * Applies named customization values to an avatar's scene objects, and records them so the
 * avatar's look can be saved, copied and replayed. At start-up, each CustomizationControl in
 * m_controlList is indexed by name in m_controlsDict. SetFloat, SetAsset and SetColor look up a
 * control, push the value into its transforms, renderers, animators or text components, and store
 * it in m_controlValuesDict unless a morph frame is running. SetAvatarData feeds a whole
 * AvatarData through those setters, either at once or by queuing start values that Update blends
 * toward the stored targets over morphingDuration seconds. GetAvatarData and GetAllAvatarData read
 * the stored values back out, and changes to team controls notify MiniCrestManager.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Suports many customization controls which apply different kind of changes.
/// Uses AvatarResources for getting the resources requested. 
/// Uses AvatarManager for getting avatars with their data.
/// Uses AvatarData which is a Serializable class (no a ScriptableObject). This is important because allows us to move it and copy it.
/// </summary>
public class SuperAvatar : MonoBehaviour
{
    /// <summary>
    /// Control name of the crest texture; SetAsset compares against the same literal when it clears
    /// the flag texture.
    /// </summary>
    public static readonly string kTeamCrest = "crestTexture";
    public static readonly string kTeamShirtColorPrimary = "shirtColorPrimary";

    /// <summary>
    /// Tags which field of a ControlValue holds its payload: m_string, m_float or m_color.
    /// </summary>
    [System.Serializable]//Serializable to be modifiable from Inspector
    public enum ControlValueType
    {
        String,
        Float,
        Color
    }

    /// <summary>
    /// One stored customization value, keyed by control name. Only the field matching
    /// m_controlValueType is meaningful, and SetControlValue dispatches on that type.
    /// </summary>
    [System.Serializable]
    public class ControlValue : ICloneable
    {
        public string m_name;
        public ControlValueType m_controlValueType;
        public float m_float;
        public string m_string = "";
        /// <summary>
        /// Colour as four floats in r, g, b, a order. It stays empty for string and float values
        /// and is read by index 0 to 3 when applied, so a colour entry needs all four.
        /// </summary>
        public float[] m_color = new float[0];
        //Constructor for String control
        public ControlValue(string name, string value)
        {
            m_name = name;
            m_controlValueType = ControlValueType.String;
            m_string = value;
        }
        public ControlValue(string name, float value)
        {
            m_name = name;
            m_controlValueType = ControlValueType.Float;
            m_float = value;
        }
        public ControlValue(string name, Color value)
        {
            m_name = name;
            m_controlValueType = ControlValueType.Color;
            m_color = new float[4] { value.r, value.g, value.b, value.a };
        }

        /// <summary>
        /// MemberwiseClone is shallow, so a clone shares the same m_color array with the original.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    //Serializable to be modifyble from Inspector
    [System.Serializable]
    public enum ControlType
    {
        /// <summary>
        /// Numbers are fixed explicitly up to 12, and Text takes 13 implicitly. Unity stores enum
        /// fields as integers, so changing a number changes what already serialized controls mean.
        /// </summary>
        Scale = 0,
        Blendshape = 1,
        AnimationLayer = 2,
        MeshChange = 3,
        TextureChange = 4,
        Color = 5,
        RotateAxis = 6,
        MoveRelative = 7,
        AnimatorParameterFloat = 8,
        SpriteChange = 9,
        VertexColor = 10,
        MeshSelect = 11,
        ScaleDecal = 12,
        Text,
    }

    /// <summary>
    /// Inspector-authored description of one control: the objects it drives and the parameters its
    /// type reads. Float types map a 0..1 value into the range m_vector2.x to m_vector2.y.
    /// m_vector3 is an axis mask for Scale, a direction for MoveRelative and a rotation axis for
    /// RotateAxis. m_string names a shader property, animator layer or parameter, and m_ints holds
    /// one blend shape index per control object.
    /// </summary>
    [System.Serializable]
    public struct CustomizationControl
    {
        public string m_name;
        public ControlType m_controlType;
        public Transform[] m_controlObjects;

        public string m_string;
        public int[] m_ints;
        public Vector2 m_vector2;
        public Vector3 m_vector3;
        //When a Control got linked with another passing the same String Value but modyfing another component
        public List<string> m_linkedControls;
        /// <summary>
        /// Objects whose scale Scale controls set to reciprocals of the scaled object's scale.
        /// </summary>
        public Transform[] m_counterScaleObjects;
    }
    /// <summary>
    /// Authored controls. Entries are copied into m_controlsDict as structs, so renaming a
    /// duplicate there leaves the name here unchanged.
    /// </summary>
    public List<CustomizationControl> m_controlList;
    /// <summary>
    /// Lookup by control name, including the generated _LINK_ names of duplicates.
    /// </summary>
    Dictionary<string, CustomizationControl> m_controlsDict = new Dictionary<string, CustomizationControl>();
    /// <summary>
    /// Rest local position of each object moved by a MoveRelative control, captured the first time
    /// it is moved.
    /// </summary>
    Dictionary<Transform, Vector3> m_movementReset = new Dictionary<Transform, Vector3>();

    /// <summary>
    /// Last value set for each control name. GetAvatarData returns these, and during a morph they
    /// are the targets Update blends toward.
    /// </summary>
    Dictionary<string, ControlValue> m_controlValuesDict = new Dictionary<string, ControlValue>();
    /// <summary>
    /// Names of RotateAxis and MoveRelative controls, which SetAvatarData resets to 0.5 when
    /// undoing missing values.
    /// </summary>
    List<string> m_undoList = new List<string>();

    /// <summary>
    /// While true, the setters change the scene but do not record values, so morph frames leave the
    /// targets in m_controlValuesDict intact.
    /// </summary>
    bool m_bAnimating = false;
    //For morphing of avatars
    bool m_bIsMorphing = false;

    /// <summary>
    /// morphing time in seconds.
    /// </summary>
    public float morphingDuration = 0.2f;
    /// <summary>
    /// Seconds elapsed in the current morph.
    /// </summary>
    float m_fMorphingTime = 0.0f;

    /// <summary>
    /// Start value of each control being morphed, keyed by name; the matching target is in
    /// m_controlValuesDict.
    /// </summary>
    Dictionary<string, ControlValue> m_odAnimatedValues = new Dictionary<string, ControlValue>();

    [System.Serializable]
    public enum eAvatarType
    {
        GAME,
        EDITOR
    }

    /// <summary>
    /// Guards InitAvatar so the dictionaries and material copies are built only once, even if
    /// something calls it before Awake.
    /// </summary>
    bool m_bAvatarInitialized = false;

    /// <summary>
    /// Bit flags for GetAllAvatarData. isDataType tells apart only Avatar and Team; Crest, All and
    /// combinations match every name.
    /// </summary>
    [System.Flags]
    public enum DataType
    {
        None = 0,
        Avatar = 1, Team = 2, Crest = 4,
        All = Avatar | Team | Crest,
    }
    /// <summary>
    /// Names of controls that belong to the team rather than the individual avatar. They are used
    /// to filter team data, to skip clearing during undo and to trigger mini crest updates.
    /// </summary>
    public List<string> m_teamControls = new List<string>();
    /// <summary>
    /// Team controls that SetTeamData can leave out and GetCommonControlsFrom copies between
    /// avatars.
    /// </summary>
    public List<string> m_aoGoalkeeperCommonControls = new List<string>();

    /// <summary>
    /// Classifies a control name: Team when it is listed in m_teamControls, Avatar when it is not,
    /// and None matches nothing. Example: with m_teamControls holding crestTexture, crestTexture
    /// matches Team and not Avatar, while any other name is the reverse.
    /// </summary>
    public bool isDataType (string sDataName, DataType iDataType)
    {
        switch (iDataType)
        {
            case DataType.None:
                return false;

            case DataType.Avatar:
                return !isDataType(sDataName, DataType.Team);

            case DataType.Team:
                // List.Find yields null when no entry matches, so a missing name fails this check.
                return !UnityUtils.isNullOrEmpty(m_teamControls.Find(sName => sName == sDataName));
        }
        // Crest, All and any combined flags reach here and accept every name.
        return true;
    }

    void Awake()
    {
        InitAvatar();
    }

    /// <summary>
    /// Must run before any setter, because every lookup goes through m_controlsDict. Awake calls
    /// it, and other code may call it earlier.
    /// </summary>
    public void InitAvatar() {
        if ( !m_bAvatarInitialized )
        {
            m_bAvatarInitialized = true;

            for ( int iControl = 0; iControl < m_controlList.Count; iControl++ )
            {
                CustomizationControl oControl = m_controlList[iControl];

                foreach ( Transform oControlObject in oControl.m_controlObjects )
                {
                    // Image and Projector materials are replaced by copies, so colour and texture
                    // changes on this avatar do not alter the material asset that other objects
                    // share.
                    if ( oControlObject.GetComponent<Image>() != null )
                    {
                        oControlObject.GetComponent<Image>().material = new Material(oControlObject.GetComponent<Image>().material);
                    }
                    else if ( oControlObject.GetComponent<Projector>() != null )
                    {
                        oControlObject.GetComponent<Projector>().material = new Material(oControlObject.GetComponent<Projector>().material);
                    }
                }

                // Fill the Dictionary to easy access. For controls with the same name , we add "_LINK_" + number and link it
                if ( m_controlsDict.ContainsKey(oControl.m_name) )
                {
                    // Example: three controls named nose become nose, nose_LINK_0 and nose_LINK_1.
                    // The last two are listed in the first one's m_linkedControls, so SetFloat on
                    // nose forwards to them. The suffix number is read from the first entry's list
                    // count, which keeps suffixes unique.
                    string sOriginalName = oControl.m_name;
                    oControl.m_name += "_LINK_" + m_controlsDict[oControl.m_name].m_linkedControls.Count;
                    m_controlsDict[sOriginalName].m_linkedControls.Add(oControl.m_name);
                    m_controlsDict[oControl.m_name] = oControl;
                }
                else
                {
                    // Only the first control of a name gets a fresh list; linked copies keep
                    // whatever list they were authored with.
                    oControl.m_linkedControls = new List<string>();
                    m_controlsDict[oControl.m_name] = oControl;
                }

                // Check for a default undo
                if ( oControl.m_controlType == ControlType.RotateAxis || oControl.m_controlType == ControlType.MoveRelative )
                {
                    // Registered under the possibly suffixed name, so linked copies are reset
                    // individually too.
                    m_undoList.Add(oControl.m_name);
                }
            }

            // Loading runs after the dictionary is complete, because SetAvatarData resolves
            // controls through it.
            CheckAvatarToLoad();
        }
    }

    /// <summary>
    /// Name of the avatar CheckAvatarToLoad fetches from AvatarManager; empty means nothing is
    /// loaded.
    /// </summary>
    public string m_avatarToLoad = "";
    /// => Public => IN => G.M.
    public int GetControlObjectCount(string controlName) {
        // Throws KeyNotFoundException for an unknown name, unlike the setters, which only log.
        return m_controlsDict[controlName].m_controlObjects.Length;
    }

    /// => Public => IN => G.M.
    public Transform[] GetControlObjects(string controlName) {
        return m_controlsDict[controlName].m_controlObjects;
    }

    /// <summary>
    /// When true, CheckAvatarToLoad loads a random avatar and m_avatarToLoad is ignored.
    /// </summary>
    public bool m_randomAvatar = false;
    /// <summary>
    /// Marks this avatar as a mini crest, which is registered with MiniCrestManager while the
    /// component is enabled.
    /// </summary>
    public bool m_bIsCrest;

    /// => Public => IN => B.M.
    public void CheckAvatarToLoad()
    {
        // Both branches load without morphing, so OnAvatarLoaded fires before this returns.
        if ( m_randomAvatar )
        {
            SetAvatarData(SceneSingleton<AvatarManager>.Instance.GetRandomAvatar().m_avatarData, false);
        }
        else if ( m_avatarToLoad.Length > 0 )
        {
            SetAvatarData(SceneSingleton<AvatarManager>.Instance.GetAvatar(m_avatarToLoad), false);
        }
    }

    /// => Public => IN => B.M.
    public void SetAvatar(string _sName, eAvatarType _eAvatarType, bool _bAnim = true)
    {
        // Animates by default, unlike CheckAvatarToLoad.
        SetAvatarData(SceneSingleton<AvatarManager>.Instance.GetAvatar(_sName, _eAvatarType), _bAnim);
    }

    public const string AVATAR_GETS_DIRTY = "AvatarGetsDirty";

    /// => Public => IN => B.M.
    public void SetFloat(string _sControlName, float _fValue)
    {
        // The dirty event fires before the name check, so even an unknown control name raises it.
        Singleton<EventManager>.Instance.TriggerEvent(AVATAR_GETS_DIRTY);
        if ( !m_controlsDict.ContainsKey(_sControlName) )
        {
            Debug.LogWarning("Control(float) not found: " + _sControlName);
            return;
        }

        CustomizationControl oControl = m_controlsDict[_sControlName];

        // MeshSelect values are object indexes, not fractions, so they skip the clamp.
        if ( oControl.m_controlType != ControlType.MeshSelect )
        {
            _fValue = Mathf.Clamp01(_fValue);
        }

        switch ( oControl.m_controlType )
        {
            case ControlType.MoveRelative:
                foreach ( Transform oControlObject in oControl.m_controlObjects )
                {
                    // Each object's first position seen is kept as its rest position, and every
                    // later move starts from it. Without this, each call would add a translation
                    // on top of the one before.
                    if ( !m_movementReset.ContainsKey(oControlObject) )
                    {
                        m_movementReset[oControlObject] = oControlObject.localPosition;
                    }
                    
                    oControlObject.localPosition = m_movementReset[oControlObject];
                    // The offset is the direction m_vector3 scaled by the lerped distance and by
                    // this avatar's x world scale. Example: range (-0.1, 0.1) and value 0.75 give
                    // 0.05; with direction (0, 1, 0) and lossyScale.x 2, the object moves 0.1
                    // along its own y axis from rest.
                    oControlObject.Translate( (transform.lossyScale.x * oControl.m_vector3 * Mathf.Lerp(oControl.m_vector2.x, oControl.m_vector2.y, _fValue)) , Space.Self);
                }
                break;

            case ControlType.ScaleDecal:
                foreach ( Transform oControlObject in oControl.m_controlObjects )
                {
                    // Each object needs a ProjectorScaler; the lerped value becomes its
                    // orthographic size.
                    oControlObject.GetComponent<ProjectorScaler>().SetOrtographicSize(Mathf.Lerp(oControl.m_vector2.x, oControl.m_vector2.y, _fValue));
                }
                break;

            case ControlType.Scale:
                // Stays at one when there are no control objects.
                Vector3 counterScale = Vector3.one;
                foreach ( Transform oControlObject in oControl.m_controlObjects )
                {
                    // Each axis flagged by a positive m_vector3 component gets the lerped scale,
                    // and the other axes keep theirs. Example: range (0.8, 1.2) and value 0.5 set
                    // 1.0.
                    if ( oControl.m_vector3.x > 0 )
                    {
                        oControlObject.localScale = new Vector3(Mathf.Lerp(oControl.m_vector2.x, oControl.m_vector2.y, _fValue), oControlObject.localScale.y, oControlObject.localScale.z);
                    }
                    if ( oControl.m_vector3.y > 0 )
                    {
                        oControlObject.localScale = new Vector3(oControlObject.localScale.x, Mathf.Lerp(oControl.m_vector2.x, oControl.m_vector2.y, _fValue), oControlObject.localScale.z);
                    }
                    if ( oControl.m_vector3.z > 0 )
                    {
                        oControlObject.localScale = new Vector3(oControlObject.localScale.x, oControlObject.localScale.y, Mathf.Lerp(oControl.m_vector2.x, oControl.m_vector2.y, _fValue));
                    }

                    // Recomputed for each object, so only the last control object decides what the
                    // counter-scale objects receive.
                    counterScale = new Vector3(1f / oControlObject.localScale.y, 1f / oControlObject.localScale.x, 1f / oControlObject.localScale.z);
                }
                foreach ( Transform counter in oControl.m_counterScaleObjects )
                {
                    counter.localScale = counterScale;
                }
                break;

            case ControlType.RotateAxis:
                // Read before the new value is recorded, so it still holds the previous setting,
                // and rotation is applied as the change from that value's angle. Example: range
                // (-30, 30), previous 0.5 (0 degrees) and new 0.75 (15 degrees) rotate by 15
                // degrees. With nothing recorded, GetFloat gives the value whose angle is 0.
                float fUndo = GetFloat(oControl.m_name);
                foreach ( Transform oControlObject in oControl.m_controlObjects )
                {
                    //To allow this when no control has changed, it's important we never use the undo values for this rotation
                    oControlObject.Rotate(oControl.m_vector3, Mathf.Lerp(oControl.m_vector2.x, oControl.m_vector2.y, _fValue) - Mathf.Lerp(oControl.m_vector2.x, oControl.m_vector2.y, fUndo), Space.Self);
                }
                break;

            case ControlType.Blendshape:
                for (int i = 0; i < oControl.m_controlObjects.Length; i++)
                {
                    // m_ints runs parallel to m_controlObjects, so index i names the blend shape
                    // on object i. An index at or beyond the mesh's blend shape count is skipped
                    // rather than set.
                    SkinnedMeshRenderer skinMesh = oControl.m_controlObjects[i].GetComponent<SkinnedMeshRenderer>();
                    if(skinMesh.sharedMesh != null && oControl.m_ints[i] < skinMesh.sharedMesh.blendShapeCount)
                    {
                        skinMesh.SetBlendShapeWeight(oControl.m_ints[i], Mathf.Lerp(oControl.m_vector2.x, oControl.m_vector2.y, _fValue));
                    }
                }

                break;

            case ControlType.AnimationLayer:
                foreach ( Transform oControlObject in oControl.m_controlObjects )
                {
                    Animator oAnimator = oControlObject.GetComponent<Animator>();
                    // m_string names the layer, and the lerped value becomes its weight.
                    oAnimator.SetLayerWeight(oAnimator.GetLayerIndex(oControl.m_string), Mathf.Lerp(oControl.m_vector2.x, oControl.m_vector2.y, _fValue));
                }
                break;

            case ControlType.AnimatorParameterFloat:
                foreach ( Transform oControlObject in oControl.m_controlObjects )
                {
                    // m_string names the animator float parameter.
                    oControlObject.GetComponent<Animator>().SetFloat(oControl.m_string, Mathf.Lerp(oControl.m_vector2.x, oControl.m_vector2.y, _fValue));
                }
                break;

            case ControlType.MeshSelect:
                for (int i = 0; i < oControl.m_controlObjects.Length; i++)
                {
                    // Only the object whose index equals the value stays active. A fractional
                    // value such as 1.5 equals no index and deactivates every object, and null
                    // slots are skipped.
                    if(oControl.m_controlObjects[i] != null)
                        oControl.m_controlObjects[i].gameObject.SetActive(i == _fValue);
                }
                break;

            default:
                Debug.LogError("SHOULD NOT REACH THIS POINT. control " + _sControlName + ", value " + _fValue);
                break;
        }

        // Morph frames run with m_bAnimating set, so they do not overwrite the target that
        // SetAvatarData recorded.
        if ( !m_bAnimating )
        {
            AddControlValue(new ControlValue(_sControlName, _fValue));
        }

        // Linked duplicates receive the same value through full SetFloat calls, each of which
        // raises the dirty event and records its own entry.
        foreach ( string sLinkedControl in oControl.m_linkedControls )
        {
            SetFloat(sLinkedControl, _fValue);
        }

        // Checked with this control's name only; the linked calls check their own names.
        CheckMiniCrestChanged(_sControlName);
    }
    
    /// => Public => IN => B.M.
    public void SetAsset(string _sControlName, string _sAsset)
    {
        Singleton<EventManager>.Instance.TriggerEvent(AVATAR_GETS_DIRTY);
        if ( !m_controlsDict.ContainsKey(_sControlName) )
        {
            Debug.LogWarning("Control(asset) not found: " + _sControlName);
            return;
        }

        CustomizationControl oControl = m_controlsDict[_sControlName];
        // AvatarResources is told about the change before the switch applies it.
        SceneSingleton<AvatarResources>.Instance.UpdateChildControls(_sControlName, _sAsset, this);

        switch ( oControl.m_controlType )
        {
            case ControlType.MeshChange:
                foreach ( Transform oControlObject in oControl.m_controlObjects )
                {
                    if ( oControlObject.GetComponent<MeshFilter>() != null )
                    {
                        // An empty asset name hides the renderer and leaves the previous mesh
                        // assigned.
                        oControlObject.GetComponent<MeshRenderer>().enabled = _sAsset.Length > 0;
                        if ( _sAsset.Length > 0 )
                        {
                            oControlObject.GetComponent<MeshFilter>().mesh = SceneSingleton<AvatarResources>.Instance.GetMesh(_sControlName, _sAsset);
                        }
                    }
                    else if ( oControlObject.GetComponent<SkinnedMeshRenderer>() != null )
                    {
                        oControlObject.GetComponent<SkinnedMeshRenderer>().enabled = _sAsset.Length > 0;
                        if ( _sAsset.Length > 0 )
                        {
                            Mesh mesh = SceneSingleton<AvatarResources>.Instance.GetMesh(_sControlName, _sAsset);
                            oControlObject.GetComponent<SkinnedMeshRenderer>().sharedMesh = mesh;
                        }
                    }
                }
                break;

            case ControlType.TextureChange:
                foreach ( Transform oControlObject in oControl.m_controlObjects )
                {
                    if ( oControlObject.GetComponent<MeshRenderer>() != null )
                    {
                        // m_string picks the shader texture property, and _diffuse is used when it
                        // is empty. Renderer.material gives the renderer its own material
                        // instance.
                        if ( oControl.m_string.Length > 0 )
                        {
                            oControlObject.GetComponent<MeshRenderer>().material.SetTexture(oControl.m_string, SceneSingleton<AvatarResources>.Instance.GetTexture(_sControlName, _sAsset));
                        }
                        else
                        {
                            oControlObject.GetComponent<MeshRenderer>().material.SetTexture("_diffuse", SceneSingleton<AvatarResources>.Instance.GetTexture(_sControlName, _sAsset));
                        }
                    }
                    else if ( oControlObject.GetComponent<SkinnedMeshRenderer>() != null )
                    {
                        if ( oControl.m_string.Length > 0 )
                        {
                            oControlObject.GetComponent<SkinnedMeshRenderer>().material.SetTexture(oControl.m_string, SceneSingleton<AvatarResources>.Instance.GetTexture(_sControlName, _sAsset));
                        }
                        else
                        {
                            oControlObject.GetComponent<SkinnedMeshRenderer>().material.SetTexture("_diffuse", SceneSingleton<AvatarResources>.Instance.GetTexture(_sControlName, _sAsset));
                        }
                    }
                    else if ( oControlObject.GetComponent<Projector>() )
                    {
                        if ( oControl.m_string.Length > 0 )
                        {
                            oControlObject.GetComponent<Projector>().material.SetTexture(oControl.m_string, SceneSingleton<AvatarResources>.Instance.GetTexture(_sControlName, _sAsset));
                        }
                        else
                        {
                            oControlObject.GetComponent<Projector>().material.SetTexture("_diffuse", SceneSingleton<AvatarResources>.Instance.GetTexture(_sControlName, _sAsset));
                        }
                    }
                    else if ( oControlObject.GetComponent<Image>() )
                    {
                        Texture tMaterial = SceneSingleton<AvatarResources>.Instance.GetTexture(_sControlName, _sAsset);
                        // The Image is hidden whenever the texture lookup returns null.
                        oControlObject.GetComponent<Image>().enabled = tMaterial != null;
                        if ( oControl.m_string.Length > 0 )
                        {
                            oControlObject.GetComponent<Image>().material.SetTexture(oControl.m_string, tMaterial);
                        }
                        else
                        {
                            oControlObject.GetComponent<Image>().material.SetTexture("_diffuse", tMaterial);
                        }

                        // Marks the UI graphic's material dirty so the canvas redraws it with the
                        // new texture.
                        oControlObject.GetComponent<Image>().SetMaterialDirty();
                    }
                }
                break;

            case ControlType.SpriteChange:
                foreach ( Transform oControlObject in oControl.m_controlObjects )
                {
                    if ( oControlObject.GetComponent<SpriteRenderer>() != null )
                    {
                        oControlObject.GetComponent<SpriteRenderer>().sprite = SceneSingleton<AvatarResources>.Instance.GetSprite(_sControlName, _sAsset);
                    }
                    else if ( oControlObject.GetComponent<Image>() )
                    {
                        oControlObject.GetComponent<Image>().sprite = SceneSingleton<AvatarResources>.Instance.GetSprite(_sControlName, _sAsset);
                    }
                }
                break;

            case ControlType.Text:
                foreach ( Transform oControlObject in oControl.m_controlObjects )
                {
                    // The asset string is shown directly as text; SetPlayerName and
                    // SetPlayerNumber set their labels this way.
                    if ( oControlObject.GetComponent<TextMeshPro>() != null )
                    {
                        oControlObject.GetComponent<TextMeshPro>().text = _sAsset;
                    }
                    else if ( oControlObject.GetComponent<TextMeshProUGUI>() != null )
                    {
                        oControlObject.GetComponent<TextMeshProUGUI>().text = _sAsset;
                    }
                }
                break;

            default:
                Debug.LogError("SHOULD NOT REACH THIS POINT. control " + _sControlName + ", asset " + _sAsset);
                break;
        }

        // Strings are recorded like floats, so GetAsset returns this name afterwards.
        if ( !m_bAnimating )
        {
            AddControlValue(new ControlValue(_sControlName, _sAsset));
        }

        // Crest and flag textures exclude each other: a non-empty crest clears the flag, and a
        // non-empty flag clears the crest. The clearing call passes an empty string, so it does
        // not enter the reverse branch, and the recursion stops after one step.
        if ( _sControlName.Equals("crestTexture") && !UnityUtils.isNullOrEmpty(_sAsset) )
        {
            SetAsset("flagTexture", "" );
        }
        else if ( _sControlName.Equals("flagTexture") && !UnityUtils.isNullOrEmpty(_sAsset) )
        {
            SetAsset("crestTexture", "");
        }

        CheckMiniCrestChanged(_sControlName);
    }

    /// => Public => IN => B.M.
    public void SetColor(string _sControlName, Color _cColor)
    {
        Singleton<EventManager>.Instance.TriggerEvent(AVATAR_GETS_DIRTY);
        if ( !m_controlsDict.ContainsKey(_sControlName) )
        {
            Debug.LogWarning("Control(color) not found: " + _sControlName);
            return;
        }

        CustomizationControl oControl = m_controlsDict[_sControlName];

        switch ( oControl.m_controlType )
        {
            case ControlType.Color:
                foreach ( Transform oControlObject in oControl.m_controlObjects )
                {
                    
                    if ( oControlObject.GetComponent<MeshRenderer>() != null )
                    {
                        // Every material on the renderer gets the colour, and Renderer.materials
                        // returns per-renderer instances. An empty m_string sets the main colour;
                        // otherwise the named shader property is set.
                        foreach ( Material oMaterial in oControlObject.GetComponent<MeshRenderer>().materials)
                        {
                            if (oControl.m_string == "")
                            {
                                oMaterial.color = _cColor;
                            }
                            else
                            {
                                oMaterial.SetColor(oControl.m_string, _cColor);
                            }
                        }
                    }
                    else if ( oControlObject.GetComponent<SkinnedMeshRenderer>() != null )
                    {
                        foreach ( Material oMaterial in oControlObject.GetComponent<SkinnedMeshRenderer>().materials )
                        {
                            if (oControl.m_string == "")
                            {
                                oMaterial.color = _cColor;
                            }
                            else
                            {
                                oMaterial.SetColor(oControl.m_string, _cColor);
                            }
                        }
                    }
                    else if ( oControlObject.GetComponent<Projector>() != null )
                    {
                        if ( oControl.m_string == "" )
                        {
                            oControlObject.GetComponent<Projector>().material.color = _cColor;
                        }
                        else
                        {
                            oControlObject.GetComponent<Projector>().material.SetColor(oControl.m_string, _cColor);
                        }
                    }
                    else if ( oControlObject.GetComponent<Image>() != null )
                    {
                        if ( oControl.m_string == "" )
                        {
                            oControlObject.GetComponent<Image>().material.color = _cColor;
                        }
                        else
                        {
                            oControlObject.GetComponent<Image>().material.SetColor(oControl.m_string, _cColor);
                        }
                    }
                        
                }
                break;

            case ControlType.VertexColor:
                foreach ( Transform oControlObject in oControl.m_controlObjects )
                {
                    Mesh mesh = null;
                    // MeshFilter.mesh is this filter's own instance, while the skinned branch
                    // writes to sharedMesh itself.
                    if ( oControlObject.GetComponent<MeshFilter>() != null )
                    {
                        mesh = oControlObject.GetComponent<MeshFilter>().mesh;
                    }
                    else if ( oControlObject.GetComponent<SkinnedMeshRenderer>() != null )
                    {
                        mesh = oControlObject.GetComponent<SkinnedMeshRenderer>().sharedMesh;
                    }

                    if ( mesh != null )
                    {
                        // Every vertex gets the same colour, and the array length matches
                        // vertexCount as Unity requires.
                        Color32[] newColors = new Color32[mesh.vertexCount];
                        for ( int j = 0; j < newColors.Length; j++ )
                        {
                            newColors[j] = _cColor;
                        }
                        mesh.colors32 = newColors;
                    }
                }
                break;

            default:
                Debug.LogError("SHOULD NOT REACH THIS POINT. control " + _sControlName + ", color " + _cColor);
                break;
        }

        if ( !m_bAnimating )
        {
            AddControlValue(new ControlValue(_sControlName, _cColor));
        }

        CheckMiniCrestChanged(_sControlName);
    }

    /// => Public => IN => B.M.
    public float GetFloat(string name)
    {
        // Unknown names return 0 rather than throwing.
        if ( !m_controlsDict.ContainsKey(name) )
        {
            return 0;
        }

        CustomizationControl oControl = m_controlsDict[name];
        Transform oControlObject = null;
        // Only the first control object is read, and types that read it need at least one.
        if ( oControl.m_controlObjects.Length > 0 )
        {
            oControlObject = oControl.m_controlObjects[0];
        }
        switch ( oControl.m_controlType )
        {
            case ControlType.MoveRelative:
                // MoveRelative and RotateAxis are not read back from the transform. The recorded
                // value is used instead, falling back to the fraction at which the range gives 0.
                // Example: range (-0.1, 0.1) gives 0.5, and range (0, 1) gives 0.
                if ( m_controlValuesDict.ContainsKey(name) )
                {
                    return m_controlValuesDict[name].m_float;
                }
                
                return Mathf.InverseLerp(oControl.m_vector2.x, oControl.m_vector2.y, 0);
                
            case ControlType.ScaleDecal:
                // Inverse of the ScaleDecal mapping in SetFloat, read from the first object's
                // ProjectorScaler.
                return Mathf.InverseLerp(oControl.m_vector2.x, oControl.m_vector2.y, oControlObject.GetComponent<ProjectorScaler>().OrtographicSize);

            case ControlType.Scale:
                // Averages the scale of the axes flagged in m_vector3 and maps it back into 0..1.
                // Example: axes x and y with scales 1.1 and 0.9, and range (0.8, 1.2), give an
                // average of 1.0 and return 0.5.
                float fAxisCount = 0;
                float fValue = 0;
                if ( oControl.m_vector3.x != 0 )
                {
                    fAxisCount++;
                    fValue += oControlObject.localScale.x;
                }
                if ( oControl.m_vector3.y != 0 )
                {
                    fAxisCount++;
                    fValue += oControlObject.localScale.y;
                }
                if ( oControl.m_vector3.z != 0 )
                {
                    fAxisCount++;
                    fValue += oControlObject.localScale.z;
                }
                fValue /= fAxisCount;
                return Mathf.InverseLerp(oControl.m_vector2.x, oControl.m_vector2.y, fValue);

            case ControlType.RotateAxis:
                if ( m_controlValuesDict.ContainsKey(name) )
                {
                    return m_controlValuesDict[name].m_float;
                }
                
                return Mathf.InverseLerp(oControl.m_vector2.x, oControl.m_vector2.y, 0);
                
            case ControlType.Blendshape:

                SkinnedMeshRenderer oMesh = oControlObject.GetComponent<SkinnedMeshRenderer>();
                // Reads the blend shape of the first object only, using the first index in m_ints.
                return Mathf.InverseLerp(oControl.m_vector2.x, oControl.m_vector2.y, oMesh.GetBlendShapeWeight(oControl.m_ints[0]));

            case ControlType.AnimationLayer:
                Animator oAnimator = oControlObject.GetComponent<Animator>();
                return Mathf.InverseLerp(oControl.m_vector2.x, oControl.m_vector2.y, oAnimator.GetLayerWeight(oAnimator.GetLayerIndex(oControl.m_string)));

            case ControlType.AnimatorParameterFloat:
                Animator oAnimator2 = oControlObject.GetComponent<Animator>();
                return Mathf.InverseLerp(oControl.m_vector2.x, oControl.m_vector2.y, oAnimator2.GetFloat(oControl.m_string));
                
                case ControlType.MeshSelect:
                // With no objects, the recorded index is returned, or 0 if none is recorded.
                if(oControl.m_controlObjects.Length == 0)
                {
                    if (m_controlValuesDict.ContainsKey(name))
                        return m_controlValuesDict[name].m_float;
                    else
                        return 0;
                }

                // Returns the index of the first active object, or 0 when none is active.
                int iActiveIndex = 0;
                for (int i = 0; i < oControl.m_controlObjects.Length; i++)
                {
                    if(oControl.m_controlObjects[i] != null)
                    {
                        if (oControl.m_controlObjects[i].gameObject.activeSelf)
                        {
                            iActiveIndex = i;
                            break;
                        }
                    }
                }
                return iActiveIndex;

            default:
                // Asset and colour controls fall here and return the recorded m_float, which is 0
                // for values recorded as strings or colours.
                if ( m_controlValuesDict.ContainsKey(name) )
                {
                    return m_controlValuesDict[name].m_float;
                }

                return 0;
        }
    }

    /// => Public => IN => B.M.
    public Color GetColor(string name)
    {
        // Vector4.zero converts to a Color with all four channels at 0. That is the result for
        // unknown names and for unhandled cases such as an Image object.
        if ( !m_controlsDict.ContainsKey(name) )
        {
            return Vector4.zero;
        }

        CustomizationControl oControl = m_controlsDict[name];

        switch ( oControl.m_controlType )
        {
            case ControlType.Color:
                // Reads the first object's material: the main colour when m_string is empty,
                // otherwise the named property.
                Transform oControlObject = oControl.m_controlObjects[0];
                if ( oControlObject.GetComponent<MeshRenderer>() != null )
                {
                    if ( oControl.m_string == "" )
                    {
                        return oControlObject.GetComponent<MeshRenderer>().material.color;
                    }
                    else
                    {
                        return oControlObject.GetComponent<MeshRenderer>().material.GetColor(oControl.m_string);
                    }
                }
                else if ( oControlObject.GetComponent<SkinnedMeshRenderer>() != null )
                {
                    if ( oControl.m_string == "" )
                    {
                        return oControlObject.GetComponent<SkinnedMeshRenderer>().material.color;
                    }
                    else
                    {
                        return oControlObject.GetComponent<SkinnedMeshRenderer>().material.GetColor(oControl.m_string);
                    }
                }
                else if ( oControlObject.GetComponent<Projector>() )
                {
                    if ( oControl.m_string == "" )
                    {
                        return oControlObject.GetComponent<Projector>().material.color;
                    }
                    else
                    {
                        return oControlObject.GetComponent<Projector>().material.GetColor(oControl.m_string);
                    }
                }
                break;
            case ControlType.VertexColor:

                Transform oControlObject2 = oControl.m_controlObjects[0];
                if ( oControlObject2.GetComponent<MeshFilter>() != null)
                {
                    // Returns the first vertex's colour, which matches every vertex after the
                    // VertexColor fill in SetColor.
                    if ( oControlObject2.GetComponent<MeshFilter>().mesh.colors.Length > 0 )
                    {
                        return oControlObject2.GetComponent<MeshFilter>().mesh.colors32[0];
                    }
                }
                else if ( oControlObject2.GetComponent<SkinnedMeshRenderer>() != null )
                {
                    if ( oControlObject2.GetComponent<SkinnedMeshRenderer>().sharedMesh.colors.Length > 0 )
                    {
                        return oControlObject2.GetComponent<SkinnedMeshRenderer>().sharedMesh.colors[0];
                    }
                }

                break;

            default:
                break;
        }

        return Vector4.zero;
    }

    /// => Public => IN => B.M.
    public string GetAsset(string name)
    {
        // Reads only recorded values, not the scene, so controls that were never set return an
        // empty string.
        if ( m_controlValuesDict.ContainsKey(name) )
        {
            return m_controlValuesDict[name].m_string;
        }

        return "";
    }

    /// => Private => IN => B.M.
    void AddControlValue(ControlValue controlValue) {
        // Replaces any earlier value with the same name, so each control keeps only its latest
        // value.
        m_controlValuesDict[controlValue.m_name] = controlValue;
    }

    /// => Public => IN => B.M.
    public void SetControlValue(ControlValue _oControlValue) {
        // Null is ignored, so callers can pass a lookup result that found nothing.
        if ( _oControlValue != null )
        {
            switch ( _oControlValue.m_controlValueType )
            {
                case ControlValueType.Float:
                    SetFloat(_oControlValue.m_name, _oControlValue.m_float);
                    break;
                case ControlValueType.Color:
                    // Needs all four colour floats.
                    SetColor(_oControlValue.m_name, new Color(_oControlValue.m_color[0], _oControlValue.m_color[1], _oControlValue.m_color[2], _oControlValue.m_color[3]));
                    break;

                case ControlValueType.String:
                    SetAsset(_oControlValue.m_name, _oControlValue.m_string);
                    break;
            }
        }
    }

    /// => Public => IN => G.M.
    public void SaveAvatarData(string fileName) {
        // Saves the recorded values, not values read from the scene.
        AvatarData avatarData = GetAvatarData();
        avatarData.SaveToBinary(fileName);
    }

    /// => Public => IN => B.M.
    public void SetAnimating(bool value) {
        // Setting this true stops the setters from recording; Update sets it around each morph
        // frame.
        m_bAnimating = value;
    }

    public delegate void LoadAvatar();
    /// <summary>
    /// Raised once the avatar is fully applied: at once by SetAvatarData for non-animated loads, or
    /// by Update when a morph completes.
    /// </summary>
    public event LoadAvatar OnAvatarLoaded;

    public void OnEnable () 
    {
        if ( m_bIsCrest )
        {
            // Registration lasts while the component is enabled; OnDisable removes it.
            Singleton<MiniCrestManager>.Instance.AddMiniCrest(this);
        }
    }

    private void OnDisable () 
    {
        if ( m_bIsCrest )
        {
            Singleton<MiniCrestManager>.Instance.RemoveMiniCrest(this);
        }
    }

    /// <summary>
    /// Builds a new AvatarData holding only the team controls from the input and applies it at
    /// once. With _bSetCommonData false, the goalkeeper common controls are left out, so the avatar
    /// keeps its current values for them.
    /// </summary>
    public void SetTeamData (AvatarData _oAvatarData, bool _bSetCommonData = true) {
        AvatarData avatarData = new AvatarData();
        List<ControlValue> avatarControlValues = new List<ControlValue>();
        foreach ( ControlValue controlValue in _oAvatarData.values )
        {
            if ( m_teamControls.Contains( controlValue.m_name ))
            {
                if(_bSetCommonData == true || m_aoGoalkeeperCommonControls.Contains(controlValue.m_name) == false)
                    avatarControlValues.Add(controlValue);
            }
        }
        avatarData.values = avatarControlValues.ToArray();

        // Runs without undo, so controls absent from the filtered data keep their current values.
        SetAvatarData(avatarData, false, false, false);
    }

    public void SetAvatarDataRandomizeMissing(AvatarData _oAvatarData, string _sName) {
        // The randomizer runs first and the given data is applied over it, so any value in the
        // data overrides what the randomizer set.
        SceneSingleton<AvatarRandomizer>.Instance.RandomAvatarByName(_sName, this, false);
        SetAvatarData(_oAvatarData, false, false, false);
    }

    /// <summary>
    /// Applies each value in the data whose name is a known control, and skips unknown names.
    /// Strings always apply at once. When animated, floats and colours are queued instead: the
    /// target is recorded now, and the current value is kept as the start that Update blends from.
    /// </summary>
    public void SetAvatarData (AvatarData avatarData, bool animated = true, bool hideStuff = false, bool _bUndoMissing = false) {
        
        // A running morph keeps its start points, so its earlier targets still finish.
        if ( animated && !m_bIsMorphing )
        {
            m_odAnimatedValues.Clear();
        }

        // Null values are replaced on the caller's object itself, so later reads of it see an
        // empty array.
        if ( avatarData.values == null )
        {
            avatarData.values = new ControlValue[0];
            Debug.LogWarning("Empty avatar");
        }

        // Undo restores controls the data leaves out: gender goes to 0, non-team asset controls
        // are cleared, and undo-listed controls go to 0.5.
        if ( _bUndoMissing )
        {
            if ( avatarData.getControlValue("gender") == null )
            {
                SetFloat("gender", 0);
            }
            for ( int iControl = 0; iControl < m_controlList.Count; iControl++ )
            {
                CustomizationControl oControl = m_controlList[iControl];
                // Names from m_controlList are the authored ones, so a _LINK_ duplicate is checked
                // under its original name.
                if ( !m_teamControls.Contains( oControl.m_name ) && avatarData.getControlValue(oControl.m_name) == null )
                {
                    if ( oControl.m_controlType == ControlType.TextureChange ||
                        oControl.m_controlType == ControlType.MeshChange ||
                        oControl.m_controlType == ControlType.SpriteChange )
                    {
                        SetAsset(oControl.m_name, "");
                    }
                }
            }

            List<string> undo = new List<string>(m_undoList);
            foreach ( ControlValue controlValue in avatarData.values )
            {
                // A primary control present in the data also spares its _LINK_ names from the
                // reset.
                if ( undo.Contains(controlValue.m_name) )
                {
                    undo.Remove(controlValue.m_name);
                    foreach ( string name in m_controlsDict[controlValue.m_name].m_linkedControls )
                    {
                        undo.Remove(name);
                    }
                }
            }
            foreach ( string undoName in undo )
            {
                // 0.5 is the middle of each control's range.
                SetFloat(undoName, 0.5f);
            }
        }

        foreach ( ControlValue controlValue in avatarData.values )
        {
            if ( m_controlsDict.ContainsKey(controlValue.m_name) )
            {
                switch ( controlValue.m_controlValueType )
                {
                    case ControlValueType.Float:
                        ControlType controlType = m_controlsDict[controlValue.m_name].m_controlType;
                        // These types are set directly even when animated. RotateAxis and
                        // MoveRelative read their start from m_controlValuesDict, which the
                        // animated branch overwrites with the target first. MeshSelect values are
                        // indexes that only match whole numbers.
                        if ( !animated || controlType == ControlType.RotateAxis || controlType == ControlType.MoveRelative || controlType == ControlType.MeshSelect )
                        {
                            SetFloat(controlValue.m_name, controlValue.m_float);
                        }
                        else
                        {
                            // The target is recorded first, and GetFloat below still reads the
                            // start from the scene for the blended types. Example: a blend shape
                            // at 0.2 with target 0.6 stores 0.6 here and queues 0.2 as the start.
                            m_controlValuesDict[controlValue.m_name] = controlValue;
                            ControlValue origControl = new ControlValue(controlValue.m_name, GetFloat(controlValue.m_name));
                            m_odAnimatedValues[controlValue.m_name] = origControl;
                        }
                        break;
                    case ControlValueType.String:
                        SetAsset(controlValue.m_name, controlValue.m_string);
                        break;
                    case ControlValueType.Color:
                        if ( animated )
                        {
                            m_controlValuesDict[controlValue.m_name] = controlValue;
                            ControlValue origControl = new ControlValue(controlValue.m_name, GetColor(controlValue.m_name));
                            m_odAnimatedValues[controlValue.m_name] = origControl;
                        }
                        else
                        {
                            SetColor(controlValue.m_name, new Color(controlValue.m_color[0], controlValue.m_color[1], controlValue.m_color[2], controlValue.m_color[3]));
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        // A morph that is already running keeps its elapsed time, so newly queued values finish
        // with it instead of restarting the clock.
        if ( !m_bIsMorphing )
        {
            m_fMorphingTime = 0;
            m_bIsMorphing = animated;
        }

        // For animated loads, Update raises this when the morph completes.
        if (!animated && OnAvatarLoaded != null)
        {
            OnAvatarLoaded();
        }

        if ( hideStuff )
        {
            if ( GetComponent<SuperAvatarHead>() != null )
            {
                GetComponent<SuperAvatarHead>().HideStuff();
            }
            else
            {
                Debug.LogWarning("No Avatar Head");
            }
        }
    }

    /// => Public => IN => G.M.
    public AvatarData GetAllAvatarData (DataType iDataTypeToGet = DataType.All) {
        // Returns null for None; otherwise it returns the recorded values whose names pass
        // isDataType. Example: Team gives only names in m_teamControls, Avatar gives the rest, and
        // All gives everything.
        if( iDataTypeToGet == DataType.None ) return null;

        AvatarData avatarData = new AvatarData();

        // Values are collected in a dictionary and then copied to an array sized from its count.
        Dictionary<string, ControlValue> values = new Dictionary<string, ControlValue>();

        foreach ( var valueIter in m_controlValuesDict )
        {
            if(isDataType(valueIter.Key, iDataTypeToGet ) )
            {
                values[valueIter.Key] = valueIter.Value;
            }
        }

        avatarData.values = new ControlValue[values.Count];
        values.Values.CopyTo(avatarData.values, 0);

        return avatarData;
    }
    /// <summary>
    /// Snapshot of every recorded value in the dictionary's enumeration order. The array holds the
    /// stored ControlValue objects themselves, not copies.
    /// </summary>
    public AvatarData GetAvatarData () {
        AvatarData avatarData = new AvatarData();

        avatarData.values = new ControlValue[m_controlValuesDict.Count];
        m_controlValuesDict.Values.CopyTo(avatarData.values, 0);

        return avatarData;
    }

    /// <summary>
    /// Each morph frame sets every queued control to its start value blended toward its target by
    /// progress. Example: morphingDuration 0.2 and 0.05 s elapsed give progress 0.25, so a float
    /// going from 0.2 to 0.6 is set to 0.3.
    /// </summary>
    public void Update() {
        if ( m_bIsMorphing ) 
        {
            // The setters run with recording off, so only the scene changes and the targets stay
            // in m_controlValuesDict.
            SetAnimating(true);
            m_fMorphingTime += Time.deltaTime;
            float fProgress = Mathf.Min(1f, m_fMorphingTime / morphingDuration);
            foreach (ControlValue controlValue in m_odAnimatedValues.Values) {
                // Queued names with no recorded target are skipped.
                if (m_controlValuesDict.ContainsKey(controlValue.m_name)) {
                    ControlValue controlValueTo = m_controlValuesDict[controlValue.m_name];
                    switch (controlValueTo.m_controlValueType) {
                        case ControlValueType.Float:
                            SetFloat(controlValueTo.m_name, Mathf.Lerp(controlValue.m_float, controlValueTo.m_float, fProgress));
                            break;
                        case ControlValueType.Color:
                            SetColor(controlValueTo.m_name, new Color(Mathf.Lerp(controlValue.m_color[0], controlValueTo.m_color[0], fProgress), Mathf.Lerp(controlValue.m_color[1], controlValueTo.m_color[1], fProgress), Mathf.Lerp(controlValue.m_color[2], controlValueTo.m_color[2], fProgress), Mathf.Lerp(controlValue.m_color[3], controlValueTo.m_color[3], fProgress)));
                            break;
                        default:
                            break;
                    }
                }
            }
            SetAnimating(false);
            // Progress is capped at 1, so the last frame lands exactly on the targets before the
            // morph ends. The start values stay queued until the next animated SetAvatarData
            // clears them.
            if ( fProgress >= 1f ) 
            {
                m_bIsMorphing = false;
                if (OnAvatarLoaded != null)
                {
                    OnAvatarLoaded();
                }
            }
        }
    }

    public bool IsMale () {
        // Male when the recorded gender value is about 0; throws KeyNotFoundException if gender
        // was never recorded.
        return UnityUtils.approximately(m_controlValuesDict["gender"].m_float, 0f);
    }

    public void SetPlayerName(string _playerName) {
        // Goes through SetAsset, so the name is recorded as a string value and saved with the
        // avatar data.
        SetAsset("playerName", _playerName);
    }

    public void SetPlayerNumber(string _playerNumber) {
        SetAsset("playerNumber", _playerNumber);
    }

    private void CheckMiniCrestChanged(string _sControlName)
    {
        // A mini crest refresh happens only for the avatar MiniCrestManager reports, and only for
        // team controls.
        if ( Singleton<MiniCrestManager>.Instance.GetAvatar() == this )
        {
            if ( m_teamControls.Contains( _sControlName ))
            {
                Singleton<MiniCrestManager>.Instance.UpdateMiniCrests();
            }
        }
    }

    public void GetCommonControlsFrom (AvatarData _oAvatarData)
    {
        // Copies each common goalkeeper control from the data; when a lookup yields null,
        // SetControlValue ignores it.
        for ( int i = 0; i < m_aoGoalkeeperCommonControls.Count; i++ )
        {
            SetControlValue(_oAvatarData.getControlValue(m_aoGoalkeeperCommonControls[i]));
        }
    }
}
