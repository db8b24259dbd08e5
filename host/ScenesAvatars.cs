/*
 * Builds in code the avatar objects a scene file would hold, giving each component's fields the
 * values Unity's scene loading would give them. sceneNode and uiNode create GameObjects and pass
 * this assembly's components through unityDefaults, which fills null serialized strings, arrays
 * and lists; setSerialized writes private fields by name. buildAvatarManagers fills the asset
 * catalogue, the avatar list from Data/Avatars, the randomizer, the name lists and the flags.
 * buildAvatar assembles one avatar whose customization controls point at its own part transforms,
 * and buildAvatarEditorScreen wires the editor state, its three-avatar stage, category screens,
 * sliders, tab bar, colour picker and load panel. These pieces are linked by control-name strings,
 * so a name must match everywhere it is used.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEditor.Events;
using Object = UnityEngine.Object;
using CT = SuperAvatar.ControlType;
//====================================================================================================================
// The avatar scenes' objects: the avatar managers and catalogue (persistent), and the avatar editor screen with its
// categories, asset panels, sliders, colour pickers, load panel and the avatars themselves. Art is blank placeholders.
public static partial class Scenes
{
    /// <summary>
    /// Sixteen colours, which the colour picker's four-column grid shows as four rows. The
    /// randomizer below picks colours by index into this array (entries 12 to 15 and 1, 5 and 9),
    /// so reordering it changes those picks.
    /// </summary>
    public static readonly Color[] s_aoAvatarPalette =
    {
        new Color(1f, 1f, 1f), new Color(0.1f, 0.1f, 0.1f), new Color(0.85f, 0.1f, 0.1f), new Color(0.1f, 0.3f, 0.8f),
        new Color(0.1f, 0.6f, 0.2f), new Color(1f, 0.85f, 0.1f), new Color(1f, 0.5f, 0.1f), new Color(0.5f, 0.1f, 0.6f),
        new Color(0.5f, 0.8f, 1f), new Color(0.5f, 0.5f, 0.5f), new Color(0.5f, 0.1f, 0.15f), new Color(0.1f, 0.15f, 0.35f),
        new Color(1f, 0.87f, 0.77f), new Color(0.78f, 0.57f, 0.44f), new Color(0.36f, 0.24f, 0.16f), new Color(0.35f, 0.22f, 0.12f),
    };

    //====================================================================================================================
    // A scene object: made under a parent, its game components given the values Unity's loading gives
    // (serialized strings, arrays and lists never null).
    public static GameObject sceneNode(Transform _oParent, string _sName, params Type[] _aoTypes)
    {
        // Unity adds the listed components when the object is made. A list holding RectTransform,
        // as uiNode passes, gives a RectTransform in place of a plain Transform.
        var o = new GameObject(_sName, _aoTypes);
        // Passing false to SetParent keeps the local position, rotation and scale at their
        // defaults under the parent. A null parent leaves the object at the scene root, as the
        // avatar stage is.
        if (_oParent != null)
            o.transform.SetParent(_oParent, false);
        // Only components from SuperAvatar's assembly are filled; Unity's own components are left
        // as they were made.
        foreach (Type t in _aoTypes)
            if (t.Assembly == typeof(SuperAvatar).Assembly)
                unityDefaults(o.GetComponent(t));
        return o;
    }

    public static GameObject uiNode(Transform _oParent, string _sName, params Type[] _aoTypes)
    {
        // RectTransform is appended to the caller's types, so every UI node has one without the
        // caller listing it.
        var aoTypes = new List<Type>(_aoTypes) { typeof(RectTransform) };
        return sceneNode(_oParent, _sName, aoTypes.ToArray());
    }

    static void unityDefaults(object _o)
    {
        // Walks from the runtime type up through its base classes while they stay in SuperAvatar's
        // assembly. DeclaredOnly makes each level list only its own fields, so no field is visited
        // twice.
        for (Type t = _o.GetType(); t != null && t.Assembly == typeof(SuperAvatar).Assembly; t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Skips fields that are already set, marked [NonSerialized], or private without
                // [SerializeField]. Value-type fields box to non-null, so they are never touched.
                // Values assigned before this call survive it.
                if (f.GetValue(_o) != null || f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null))
                    continue;
                // Only strings, arrays and List<T> are filled. A string[] becomes an empty
                // string[] and a List<Sprite> a new empty list; any other class-typed field stays
                // null.
                if (f.FieldType == typeof(string))
                    f.SetValue(_o, "");
                else if (f.FieldType.IsArray)
                    f.SetValue(_o, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                    f.SetValue(_o, Activator.CreateInstance(f.FieldType));
            }
    }

    // A private serialized field, as the scene file sets it.
    public static void setSerialized(object _o, string _sField, object _oValue)
    {
        // Finds the field by name, so a misspelt name makes GetField return null and SetValue
        // throw. Without DeclaredOnly this still finds only public inherited fields, not private
        // fields declared on a base class.
        _o.GetType().GetField(_sField, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(_o, _oValue);
    }

    static TextAsset loadTextAsset(string _sPath)
    {
        // Reads the whole file and throws if it is missing. The asset is named after the file
        // without its extension, for example "MaleNames" for Names/MaleNames.txt.
        return new TextAsset(File.ReadAllBytes(_sPath)) { name = Path.GetFileNameWithoutExtension(_sPath) };
    }

    /// <summary>
    /// Empty meshes, and below 4x4 textures, that carry nothing but the given names.
    /// </summary>
    static Object[] avatarMeshes(params string[] _asNames) => Array.ConvertAll(_asNames, s => (Object)new Mesh { name = s });
    static Object[] avatarTextures(params string[] _asNames) => Array.ConvertAll(_asNames, s => (Object)new Texture2D(4, 4) { name = s });

    static Object[] avatarCrests()
    {
        // 34 crest names with two-digit numbers: i = 0 gives "crest01" and i = 33 gives "crest34".
        var asNames = new string[34];
        for (int i = 0; i < asNames.Length; i++)
            asNames[i] = "crest" + (i + 1).ToString("00");
        // Each crest is a square texture with SoccerCrestManager.CREST_SIZE on each side.
        return Array.ConvertAll(asNames, s => (Object)new Texture2D(SoccerCrestManager.CREST_SIZE, SoccerCrestManager.CREST_SIZE) { name = s });
    }

    static AvatarResources.AvatarResource avatarResource(string _sControl, bool _bEmpty, Object[] _aoAll, Object[] _aoMale = null, Object[] _aoFemale = null)
    {
        // m_dependsOnGender is true exactly when a male list is passed. Missing gender lists and
        // every other array become empty, never null. For hair the shared list is empty and the
        // meshes are split between the male and female lists.
        return new AvatarResources.AvatarResource
        {
            m_avatarControlName = _sControl, m_allowEmptyOption = _bEmpty, m_parentControl = "", m_dependsOnGender = _aoMale != null,
            m_resources = _aoAll, m_resourcesMale = _aoMale ?? new Object[0], m_resourcesFemale = _aoFemale ?? new Object[0],
            m_resourcesEditor = new Object[0], m_resourcesExclusive = new Object[0],
            m_dependantResources = new AvatarResources.DependantResource[0], m_resourcesThumbnails = new AvatarResources.Thumbnail[0],
        };
    }

    //====================================================================================================================
    // The persistent avatar managers: the asset catalogue, the avatars (built-in ones from Data/Avatars), the
    // randomizer, the name lists (Data/Names) and the flags.
    public static GameObject buildAvatarManagers(Transform _oManagers)
    {
        // All five manager components share one GameObject, and sceneNode fills their serialized
        // defaults before the fields are set below.
        GameObject o = sceneNode(_oManagers, "AvatarManagers", typeof(AvatarResources), typeof(AvatarManager), typeof(AvatarRandomizer),
            typeof(NameGenerator), typeof(FlagManager));

        var oResources = o.GetComponent<AvatarResources>();
        // The catalogue's picker colours are the same array the randomizer indexes into, so random
        // colours are always ones the picker offers.
        oResources.m_aoPickerColors = s_aoAvatarPalette;
        // Each entry's control name must match a SuperAvatar control and the editor panel using
        // it; "headAccesory" is spelt the same everywhere. The boolean allows an empty choice, so
        // the crest and shape entries never have one.
        oResources.m_aAssetResources = new[]
        {
            avatarResource("hair", true, new Object[0], avatarMeshes("hair_short", "hair_buzz", "hair_curly"), avatarMeshes("hair_long", "hair_bob", "hair_ponytail")),
            avatarResource("headAccesory", true, avatarMeshes("headband", "cap", "glasses")),
            avatarResource(SuperAvatar.kTeamCrest, false, avatarCrests()),
            avatarResource("flagTexture", true, avatarTextures("flag_spain", "flag_england", "flag_france", "flag_brazil")),
            avatarResource("shapeTexture", false, avatarTextures("shape_circle", "shape_star", "shape_stripe", "shape_shield")),
        };

        var oManager = o.GetComponent<AvatarManager>();
        // Every .bytes file in Data/Avatars becomes a built-in avatar. A missing folder makes
        // GetFiles throw.
        string[] asAvatars = Directory.GetFiles(dataPath("Avatars"), "*.bytes");
        // An ordinal sort gives a fixed order however the file system lists the files. Upper case
        // sorts before lower case, so "B.bytes" comes before "a.bytes".
        Array.Sort(asAvatars, StringComparer.Ordinal);
        setSerialized(oManager, "m_gameAvatars", Array.ConvertAll(asAvatars, loadTextAsset));

        var oRandomizer = o.GetComponent<AvatarRandomizer>();
        // Skin colours come from palette entries 12 to 14 and hair colours from 1, 5, 15 and 9.
        // Each control name must match an avatar control.
        var aoColors = new[]
        {
            new AvatarRandomizer.ColorControl { m_avatarControlName = new[] { "skinColor" }, m_colors = new[] { s_aoAvatarPalette[12], s_aoAvatarPalette[13], s_aoAvatarPalette[14] } },
            new AvatarRandomizer.ColorControl { m_avatarControlName = new[] { "hairColor" }, m_colors = new[] { s_aoAvatarPalette[1], s_aoAvatarPalette[5], s_aoAvatarPalette[15], s_aoAvatarPalette[9] } },
        };
        // Each float control is drawn within its limits, for example height between 0.2 and 0.8,
        // with no linked controls.
        var aoFloats = new[]
        {
            new AvatarRandomizer.FloatControl { m_avatarControlName = "height", m_limits = new Vector2(0.2f, 0.8f), m_linkedControlNames = new string[0] },
            new AvatarRandomizer.FloatControl { m_avatarControlName = "weight", m_limits = new Vector2(0.2f, 0.8f), m_linkedControlNames = new string[0] },
            new AvatarRandomizer.FloatControl { m_avatarControlName = "headSize", m_limits = new Vector2(0.3f, 0.7f), m_linkedControlNames = new string[0] },
        };
        // The head accessory is given an empty-probability of 0.7, with its single control at
        // probability 1.
        var aoAccessory = new[]
        {
            new AvatarRandomizer.AssetOrEmptyAsset { m_fProbabilityEmpty = 0.7f, m_asControls = new[] { new AvatarRandomizer.AssetNoAssetEntry { m_sControl = "headAccesory", m_fProbability = 1f } } },
        };
        // Male and female fields get the same array instances, so changing an element in one
        // changes it in the other.
        oRandomizer.m_randomizableAssets = oRandomizer.m_randomizableAssets_female = new[] { "hair" };
        oRandomizer.m_randomizableColors = oRandomizer.m_randomizableColors_female = aoColors;
        oRandomizer.m_randomizableFloats = oRandomizer.m_randomizableFloats_female = aoFloats;
        oRandomizer.m_asAssetOrEmptyAsset = oRandomizer.m_asAssetOrEmptyAsset_female = aoAccessory;

        var oNames = o.GetComponent<NameGenerator>();
        // The name lists come from text files under Data/Names; each load throws if its file is
        // missing.
        oNames.m_maleNames = loadTextAsset(dataPath("Names/MaleNames.txt"));
        oNames.m_femaleNames = loadTextAsset(dataPath("Names/FemaleNames.txt"));
        oNames.m_surnames = loadTextAsset(dataPath("Names/Surnames.txt"));
        oNames.m_teamNames = loadTextAsset(dataPath("Names/TeamNames.txt"));

        var oFlags = o.GetComponent<FlagManager>();
        // Names and sprites are parallel lists. Index i holds a name and a sprite named "flag_"
        // plus the name in lower case, for example "Brazil" and "flag_brazil".
        string[] asFlags = { "Brazil", "England", "France", "Spain" };
        setSerialized(oFlags, "m_flagsNames", asFlags);
        setSerialized(oFlags, "m_flags", new List<Sprite>(Array.ConvertAll(asFlags, s =>
            named(Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero), "flag_" + s.ToLower()))));
        return o;
    }

    /// <summary>
    /// Sets the name and returns the object, so an object can be named inside an expression.
    /// </summary>
    static T named<T>(T _o, string _sName) where T : Object { _o.name = _sName; return _o; }

    //====================================================================================================================
    // An avatar as the model prefab holds it: body (male and female meshes, kit), head (face, hair, accessory), the
    // crest and flag decals, name and number texts, and the camera its texture controller renders with.
    static Transform avatarPart(Transform _oParent, string _sName)
    {
        // Every part gets its own material instance named after the part, so changing one part's
        // material leaves the others alone.
        GameObject o = sceneNode(_oParent, _sName, typeof(MeshFilter), typeof(MeshRenderer));
        o.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Avatar")) { name = _sName };
        return o.transform;
    }

    static Transform avatarDecal(Transform _oParent, string _sName)
    {
        // Each decal is a projector with a ProjectorScaler and its own Decal material.
        GameObject o = sceneNode(_oParent, _sName, typeof(Projector), typeof(ProjectorScaler));
        o.GetComponent<Projector>().material = new Material(Shader.Find("Decal")) { name = _sName };
        return o.transform;
    }

    static SuperAvatar.CustomizationControl avatarControl(string _sName, CT _eType, Vector2 _vRange, Vector3 _vAxis, string _sParam, params Transform[] _aoObjects)
    {
        // Every list and array field is filled, never null. m_vector2, m_vector3 and m_string take
        // the range, axis and extra string the caller passes.
        return new SuperAvatar.CustomizationControl
        {
            m_name = _sName, m_controlType = _eType, m_controlObjects = _aoObjects, m_string = _sParam, m_ints = new int[0],
            m_vector2 = _vRange, m_vector3 = _vAxis, m_linkedControls = new List<string>(), m_counterScaleObjects = new Transform[0],
        };
    }

    static SuperAvatar.CustomizationControl avatarControl(string _sName, CT _eType, params Transform[] _aoObjects)
    {
        // Shorthand for controls with no range, axis or string: zero vectors and an empty string.
        return avatarControl(_sName, _eType, Vector2.zero, Vector3.zero, "", _aoObjects);
    }

    public static SuperAvatar buildAvatar(Transform _oParent, string _sName, bool _bHeadOnly = false)
    {
        // The root holds the Animator, the SuperAvatar and its texture controller. Body and Head
        // are empty groups holding the parts.
        GameObject o = sceneNode(_oParent, _sName, typeof(Animator), typeof(SuperAvatar), typeof(AvatarTextureController));
        Transform tBody = sceneNode(o.transform, "Body").transform;
        Transform tMale = avatarPart(tBody, "BodyMale"), tFemale = avatarPart(tBody, "BodyFemale");
        // The female body starts inactive, so a new avatar shows the male body first.
        tFemale.gameObject.SetActive(false);
        Transform tShirt = avatarPart(tBody, "Shirt"), tShorts = avatarPart(tBody, "Shorts"), tSocks = avatarPart(tBody, "Socks"), tBoots = avatarPart(tBody, "Boots");
        Transform tCrest = avatarDecal(tBody, "Crest"), tFlag = avatarDecal(tBody, "Flag");
        Transform tNumber = sceneNode(tBody, "Number", typeof(TextMeshPro)).transform;
        Transform tHead = sceneNode(o.transform, "Head").transform;
        Transform tFace = avatarPart(tHead, "Face"), tHair = avatarPart(tHead, "Hair"), tAccessory = avatarPart(tHead, "HeadAccessory");
        Transform tName = sceneNode(tHead, "Name", typeof(TextMeshPro)).transform;

        var oAvatar = o.GetComponent<SuperAvatar>();
        // These names are the keys the catalogue, randomizer, sliders and panels use. Several
        // controls can act on one transform: height scales tBody on y by 0.9 to 1.1, and weight
        // scales it on x and z by 0.85 to 1.15.
        oAvatar.m_controlList = new List<SuperAvatar.CustomizationControl>
        {
            avatarControl("gender", CT.MeshSelect, tMale, tFemale),
            avatarControl("height", CT.Scale, new Vector2(0.9f, 1.1f), new Vector3(0, 1, 0), "", tBody),
            avatarControl("weight", CT.Scale, new Vector2(0.85f, 1.15f), new Vector3(1, 0, 1), "", tBody),
            avatarControl("headSize", CT.Scale, new Vector2(0.9f, 1.1f), Vector3.one, "", tHead),
            avatarControl("skinColor", CT.Color, tMale, tFemale, tFace),
            avatarControl("hair", CT.MeshChange, tHair),
            avatarControl("hairColor", CT.Color, tHair),
            avatarControl("hairSize", CT.Scale, new Vector2(0.8f, 1.2f), Vector3.one, "", tHair),
            avatarControl("hairHeight", CT.MoveRelative, new Vector2(-0.05f, 0.05f), Vector3.up, "", tHair),
            avatarControl("headAccesory", CT.MeshChange, tAccessory),
            avatarControl("accessoryRotation", CT.RotateAxis, new Vector2(-15f, 15f), Vector3.forward, "", tAccessory),
            avatarControl(SuperAvatar.kTeamShirtColorPrimary, CT.Color, tShirt),
            avatarControl("shirtColorSecondary", CT.Color, Vector2.zero, Vector3.zero, "_SecondColor", tShirt),
            avatarControl("shortsColor", CT.Color, tShorts),
            avatarControl("socksColor", CT.Color, tSocks),
            avatarControl("bootsColor", CT.Color, tBoots),
            avatarControl(SuperAvatar.kTeamCrest, CT.TextureChange, tCrest),
            avatarControl("crestSize", CT.ScaleDecal, new Vector2(0.1f, 0.3f), Vector3.zero, "", tCrest),
            avatarControl("flagTexture", CT.TextureChange, tFlag),
            avatarControl("playerName", CT.Text, tName),
            avatarControl("playerNumber", CT.Text, tNumber),
        };
        // The kit controls, listed by name; each must be a control in the list above.
        oAvatar.m_teamControls = new List<string> { SuperAvatar.kTeamShirtColorPrimary, "shirtColorSecondary", "shortsColor", "socksColor",
            "bootsColor", SuperAvatar.kTeamCrest, "crestSize", "flagTexture" };
        // The subset of the kit controls listed for the goalkeeper: the crest, its size and the
        // flag.
        oAvatar.m_aoGoalkeeperCommonControls = new List<string> { SuperAvatar.kTeamCrest, "crestSize", "flagTexture" };

        var oTexture = o.GetComponent<AvatarTextureController>();
        // A disabled camera is not rendered by Unity on its own each frame.
        oTexture.m_oCamera = sceneNode(o.transform, "TextureCamera", typeof(Camera)).GetComponent<Camera>();
        oTexture.m_oCamera.enabled = false;
        // The shirt, shorts and socks renderers only; the boots are not among them.
        oTexture.m_aoRenderers = new Renderer[] { tShirt.GetComponent<MeshRenderer>(), tShorts.GetComponent<MeshRenderer>(), tSocks.GetComponent<MeshRenderer>() };

        if (_bHeadOnly)
        {
            // AddComponent does not go through sceneNode, so the serialized defaults are applied
            // here by hand before the body is set as the object to hide.
            var oHead = o.AddComponent<SuperAvatarHead>();
            unityDefaults(oHead);
            oHead.m_stuffToHide = new[] { tBody.gameObject };
        }
        return oAvatar;
    }

    //====================================================================================================================
    // The avatar editor screen: a menu state holding the editor, the 3D stage with the three avatars (player, away
    // colours, goalkeeper), the main screen, the category screens, the modifier sliders, the tab bar, the colour
    // picker and the load panel.
    public static MenuScreenState s_oAvatarEditor;

    public static AvatarEditor buildAvatarEditorScreen()
    {
        // addScreen makes the menu state, and the same assignment keeps it in s_oAvatarEditor.
        MenuScreenState oScreenState = s_oAvatarEditor = addScreen("AvatarEditor");
        GameObject oState = oScreenState.gameObject;
        addSerialized<AvatarEditorBehavior>(oState);
        var oBack = addSerialized<MenuBackBehavior>(oState);
        oBack.m_listenToEvent = "AvatarEditorExit";
        oBack.m_bReadPadCancel = false;
        var oEditor = addSerialized<AvatarEditor>(oState);
        // Read from the data folder while building; the file must exist.
        oEditor.m_oAvatarEditorKitAsset = loadTextAsset(dataPath("AvatarEditorKit.bytes"));

        // The stage: the camera, and a slot for each preview, turning on a turntable.
        Transform tStage = sceneNode(null, "AvatarStage").transform;
        // The stage is a root object outside the canvas, and its camera starts inactive.
        oEditor.m_oCamera3d = sceneNode(tStage, "AvatarCamera", typeof(Camera)).GetComponent<Camera>();
        oEditor.m_oCamera3d.gameObject.SetActive(false);
        oEditor.m_vPositionNear = new Vector3(0f, 0f, -1f);
        var aoSlots = new GameObject[3];
        var aoAvatars = new SuperAvatar[3];
        // The player stands at the origin. The away-colours and goalkeeper slots sit 1.2 to either
        // side and 1.5 further along z.
        Vector3[] avSlots = { Vector3.zero, new Vector3(1.2f, 0f, 1.5f), new Vector3(-1.2f, 0f, 1.5f) };
        string[] asAvatars = { "Player", "AwayColors", "Goalkeeper" };
        // Index i pairs a slot, a position and a name: 0 is Player, 1 AwayColors and 2 Goalkeeper,
        // matching the three fields set after the loop.
        for (int i = 0; i < 3; i++)
        {
            aoSlots[i] = sceneNode(tStage, "Slot" + i, typeof(GoldenAxe));
            aoSlots[i].transform.localPosition = avSlots[i];
            aoAvatars[i] = buildAvatar(sceneNode(aoSlots[i].transform, "Turntable").transform, asAvatars[i]);
            // The kit being edited is drawn by its camera every frame; the editor redraws the other two on a change.
            aoAvatars[i].GetComponent<AvatarTextureController>().m_bRealtime = true;
            // Every slot starts inactive.
            aoSlots[i].SetActive(false);
        }
        oEditor.m_oAvatarPlayer = aoAvatars[0];
        oEditor.m_oAvatarAwayColors = aoAvatars[1];
        oEditor.m_oAvatarGoalkeeper = aoAvatars[2];
        oEditor.m_aoAvatarTransforms = Array.ConvertAll(aoSlots, o => o.transform);

        // The screen the menu state shows; the editor's always-found parts sit beside it.
        GameObject oScreen = oScreenState.m_screen;

        // Starts inactive, like every category screen.
        GameObject oMain = uiNode(oScreen.transform, "MainScreen", typeof(MenuCanvas));
        oMain.SetActive(false);
        oEditor.m_mainScreen = oMain;
        oEditor.m_avatarName = uiNode(oMain.transform, "Name", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        oEditor.m_oDirtyMarker = uiNode(oMain.transform, "DirtyMarker");
        oEditor.m_oSavedText = uiNode(oMain.transform, "SavedText", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        uiButton(oMain.transform, "Random", oEditor.OnRandomPressed);
        uiButton(oMain.transform, "Save", oEditor.OnSavePressed);

        // The category screens sit under their own Categories node. aoScreens collects them in the
        // order made: Hair, Accessories, Body, Shirt, Shorts, Socks, Crest.
        Transform tCategories = uiNode(oScreen.transform, "Categories").transform;
        var aoScreens = new List<GameObject>();

        // Avatar section: hair, accessories, body; gender and load on its main screen.
        GameObject oAvatarButtons = uiNode(oMain.transform, "AvatarButtons");
        oEditor.m_loadButton = uiButton(oAvatarButtons.transform, "Load", oEditor.OnLoadPressed);
        // The gender slider takes whole numbers only, so it can only rest on integer values.
        GenderSlider oGender = avatarSlider<GenderSlider>(oAvatarButtons.transform, "gender");
        oGender.GetComponent<Slider>().wholeNumbers = true;

        // Hair's asset panel allows size and position modifiers. Its container's main part is the
        // asset grid, reached as the reference button's parent.
        GameObject oHair = avatarCategory(tCategories, CustomizableCategoriesEnum.Hair, aoScreens, oAvatarButtons, oEditor);
        AssetPanel oHairPanel = buildAssetPanel(oHair, "hair", AssetButton.AssetType.Mesh, modifierControl(ModifierSliderType.Size, "hairSize"), modifierControl(ModifierSliderType.Position, "hairHeight"));
        categoryContainer(oHair, oHairPanel.referenceButton.transform.parent.gameObject, buildColorsPanels(oHair, "hairColor"));

        GameObject oAccessories = avatarCategory(tCategories, CustomizableCategoriesEnum.Accessories, aoScreens, oAvatarButtons, oEditor);
        AssetPanel oAccessoryPanel = buildAssetPanel(oAccessories, "headAccesory", AssetButton.AssetType.Mesh, modifierControl(ModifierSliderType.Rotation, "accessoryRotation"));
        categoryContainer(oAccessories, oAccessoryPanel.referenceButton.transform.parent.gameObject, null);

        GameObject oBody = avatarCategory(tCategories, CustomizableCategoriesEnum.Body, aoScreens, oAvatarButtons, oEditor);
        GameObject oSliders = uiNode(oBody.transform, "Sliders");
        foreach (string sControl in new[] { "height", "weight", "headSize" })
            avatarSlider<CustomizationSlider>(oSliders.transform, sControl);
        // The body screen has no asset panel: its main part is the three sliders and its colour is
        // the skin colour.
        categoryContainer(oBody, oSliders, buildColorsPanels(oBody, "skinColor"));

        // Kit sections: shirt, shorts, socks and boots colours, and the crest.
        GameObject oKitButtons = uiNode(oMain.transform, "KitButtons");
        GameObject oShirt = avatarCategory(tCategories, CustomizableCategoriesEnum.Shirt, aoScreens, oKitButtons, oEditor);
        categoryContainer(oShirt, buildColorsPanels(oShirt, SuperAvatar.kTeamShirtColorPrimary, "shirtColorSecondary"), null);
        // buildColorsPanels adds its panels in argument order, so [0] is the primary shirt-colour
        // panel. Shorts and socks are set as the colours it also tints.
        oShirt.GetComponents<ColorsPanel>()[0].m_tintOthers = new[] { "shortsColor", "socksColor" };
        GameObject oShorts = avatarCategory(tCategories, CustomizableCategoriesEnum.Shorts, aoScreens, oKitButtons, oEditor);
        categoryContainer(oShorts, buildColorsPanels(oShorts, "shortsColor"), null);
        GameObject oSocks = avatarCategory(tCategories, CustomizableCategoriesEnum.Socks, aoScreens, oKitButtons, oEditor);
        categoryContainer(oSocks, buildColorsPanels(oSocks, "socksColor", "bootsColor"), null);
        GameObject oCrest = avatarCategory(tCategories, CustomizableCategoriesEnum.Crest, aoScreens, oKitButtons, oEditor);
        AssetPanel oCrestPanel = buildAssetPanel(oCrest, SuperAvatar.kTeamCrest, AssetButton.AssetType.Texture, modifierControl(ModifierSliderType.Size, "crestSize"));
        categoryContainer(oCrest, oCrestPanel.referenceButton.transform.parent.gameObject, null);

        // The array's order follows the avatarCategory calls above.
        oEditor.m_categoriesScreens = aoScreens.ToArray();

        GameObject oModifiers = uiNode(oScreen.transform, "Modifiers");
        oEditor.m_modifiers = oModifiers;
        // One slider per modifier type, in Size, Position, Rotation order. Each gets an empty
        // control name and is renamed after its type, for example "SizeSlider".
        oEditor.m_modifierSliders = Array.ConvertAll(new[] { ModifierSliderType.Size, ModifierSliderType.Position, ModifierSliderType.Rotation }, e =>
        {
            ModifierSlider oSlider = avatarSlider<ModifierSlider>(oModifiers.transform, "");
            oSlider.name = e + "Slider";
            oSlider.modifierSliderType = e;
            return oSlider;
        });

        // Four sections. Index 0 holds the player slot and the avatar buttons; indexes 1 to 3 hold
        // all three slots and the kit buttons.
        oEditor.m_aaoSectionObjects = new GameObjectList[4];
        for (int i = 0; i < 4; i++)
        {
            oEditor.m_aaoSectionObjects[i] = new GameObjectList();
            oEditor.m_aaoSectionObjects[i].m_aoList.AddRange(i == 0 ? new[] { aoSlots[0], oAvatarButtons } : new[] { aoSlots[0], aoSlots[1], aoSlots[2], oKitButtons });
        }

        // The tab bar of the category screens, at the top.
        var oTop = uiNode(s_oCanvas, "TopButtons", typeof(TopButtons)).GetComponent<TopButtons>();
        // The tab bar sits 500 units up and starts hidden. Its buttons are in Assets, Modifiers,
        // Colors order.
        oTop.topButtons = uiNode(oTop.transform, "Bar");
        oTop.topButtons.transform.localPosition = new Vector3(0f, 500f, 0f);
        oTop.topButtons.SetActive(false);
        oTop.buttons = new[] { uiButton(oTop.topButtons.transform, "Assets", oTop.OnAssetButtonPressed),
            uiButton(oTop.topButtons.transform, "Modifiers", oTop.OnModifiersButtonPressed), uiButton(oTop.topButtons.transform, "Colors", oTop.OnColorsButtonPressed) };
        oTop.selected = uiNode(oTop.topButtons.transform, "Selected").transform;

        // The colour picker: a palette grid made from its reference button.
        var oPicker = uiNode(s_oCanvas, "ColorPicker", typeof(ColorPicker)).GetComponent<ColorPicker>();
        oPicker.m_oCanvas = uiNode(oPicker.transform, "Canvas", typeof(MenuCanvas));
        oPicker.m_oCanvas.SetActive(false);
        oPicker.m_oMenuCanvas = oPicker.m_oCanvas.GetComponent<MenuCanvas>();
        // Marks the picker's canvas as a pop-up.
        oPicker.m_oMenuCanvas.m_isPopUp = true;
        // The palette's grid lays out the copies of the reference button, whose scene listeners each copy keeps.
        var oGrid = uiNode(oPicker.m_oCanvas.transform, "Grid", typeof(GridLayoutGroup)).GetComponent<GridLayoutGroup>();
        // Four columns, so the 16 palette colours fill four rows.
        oGrid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
        oGrid.constraintCount = 4;
        // The single reference button the grid's copies are made from.
        Button oColor = oPicker.m_oReferenceButton = uiButton(oGrid.transform, "ColorButton");
        // Explicit: the picker sets each copy's neighbours, wrapping around the rows.
        oColor.navigation = new Navigation { mode = Navigation.Mode.Explicit };
        // Persistent listeners are stored with the button, and Unity's copying remaps references
        // inside the copied object. Each copy therefore passes itself to OnButtonPressed and
        // OnHighlighted. Listeners added with AddListener are not copied.
        UnityEventTools.AddObjectPersistentListener(oColor.onClick, oPicker.OnButtonPressed, oColor);
        var oSelect = new EventTrigger.Entry { eventID = EventTriggerType.Select };
        UnityEventTools.AddObjectPersistentListener(oSelect.callback, oPicker.OnHighlighted, oColor);
        // The Select event comes through an EventTrigger, so selecting a button by navigation also
        // reaches OnHighlighted.
        oColor.gameObject.AddComponent<EventTrigger>().triggers.Add(oSelect);
        oPicker.m_oSelected = uiNode(oPicker.m_oCanvas.transform, "Selected", typeof(Image)).GetComponent<Image>();

        // The load panel: a grid of saved players' heads made from its source button.
        var oLoad = uiNode(s_oCanvas, "AvatarLoadPanel", typeof(Animator), typeof(AvatarLoadPanel)).GetComponent<AvatarLoadPanel>();
        oLoad.m_aAnimator = oLoad.GetComponent<Animator>();
        oLoad.m_oPanel = uiNode(oLoad.transform, "Panel", typeof(MenuCanvas));
        oLoad.m_oPanel.SetActive(false);
        oLoad.m_menuCanvas = oLoad.m_oPanel.GetComponent<MenuCanvas>();
        oLoad.sourceButton = uiButton(oLoad.m_oPanel.transform, "SourceButton").gameObject;
        // The source button holds a head-only avatar and a label, so each button made from it
        // shows a head.
        buildAvatar(oLoad.sourceButton.transform, "Head", true);
        uiNode(oLoad.sourceButton.transform, "Label", typeof(TextMeshProUGUI));
        oLoad.buttonDelta = new Vector2(120f, -120f);
        oLoad.m_pageMarker = buildPageMarker(oLoad.m_oPanel.transform);
        oLoad.marker = (RectTransform)uiNode(oLoad.m_oPanel.transform, "Marker").transform;
        return oEditor;
    }

    static T addSerialized<T>(GameObject _o) where T : Component
    {
        // For components added to an object that already exists, where sceneNode's defaults do not
        // run.
        T c = _o.AddComponent<T>();
        unityDefaults(c);
        return c;
    }

    static Button uiButton(Transform _oParent, string _sName, UnityEngine.Events.UnityAction _oClick = null)
    {
        var o = uiNode(_oParent, _sName, typeof(Image), typeof(Button)).GetComponent<Button>();
        // Listeners added with AddListener are runtime ones. With no action passed, the button
        // gets none.
        if (_oClick != null)
            o.onClick.AddListener(_oClick);
        return o;
    }

    static T avatarSlider<T>(Transform _oParent, string _sControl) where T : CustomizationSlider
    {
        // The object is named after the control, for example "heightSlider". The modifier sliders
        // pass an empty name and are renamed afterwards.
        var o = uiNode(_oParent, _sControl + "Slider", typeof(Slider), typeof(T)).GetComponent<T>();
        o.controlName = _sControl;
        return o;
    }

    static PageMarker buildPageMarker(Transform _oParent)
    {
        var o = uiNode(_oParent, "PageMarker", typeof(PageMarker)).GetComponent<PageMarker>();
        o.m_page = uiNode(o.transform, "Page");
        o.pageText = uiNode(o.m_page.transform, "Text", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        o.m_pageUp = uiNode(o.m_page.transform, "Up");
        o.m_pageDown = uiNode(o.m_page.transform, "Down");
        return o;
    }

    // A category screen, and its button on the main screen.
    static GameObject avatarCategory(Transform _oParent, CustomizableCategoriesEnum _eCategory, List<GameObject> _aoScreens, GameObject _oButtons, AvatarEditor _oEditor)
    {
        // Named after the enum value, for example "Hair", and the main-screen button gets the same
        // name.
        GameObject o = uiNode(_oParent, _eCategory.ToString(), typeof(CustomizableCategory), typeof(MenuCanvas));
        var oTag = o.GetComponent<CustomizableCategory>();
        oTag.category = _eCategory;
        o.SetActive(false);
        _aoScreens.Add(o);
        // The lambda captures this screen's tag, so each button opens its own category.
        uiButton(_oButtons.transform, o.name, () => _oEditor.OnCategoryButtonPressed(oTag));
        return o;
    }

    static AssetPanel.ModifierControls modifierControl(ModifierSliderType _eType, string _sControl)
    {
        return new AssetPanel.ModifierControls { modifierType = _eType, avatarControlName = _sControl };
    }

    // An asset grid: its reference button shows each asset on a preview object, with a cursor when focused.
    static AssetPanel buildAssetPanel(GameObject _oScreen, string _sControl, AssetButton.AssetType _eType, params AssetPanel.ModifierControls[] _aoModifiers)
    {
        // The panel sits on the category screen itself. Its reference button and selection image
        // go under an "Assets" child, which callers use as the container's main part.
        var oPanel = addSerialized<AssetPanel>(_oScreen);
        oPanel.avatarControlName = _sControl;
        oPanel.allowedModifiers = _aoModifiers;
        Transform tGrid = uiNode(_oScreen.transform, "Assets").transform;
        var oButton = uiNode(tGrid, "AssetButton", typeof(Image), typeof(Button), typeof(AssetButton)).GetComponent<AssetButton>();
        oButton.assetType = _eType;
        // The preview is an avatar part with its own material, under the reference button.
        oButton.target = new[] { avatarPart(oButton.transform, "Preview").gameObject };
        oButton.m_oCursor = uiNode(oButton.transform, "Cursor");
        oPanel.referenceButton = oButton;
        oPanel.selected = uiNode(tGrid, "Selected", typeof(Image)).GetComponent<Image>();
        oPanel.m_pageMarker = buildPageMarker(_oScreen.transform);
        return oPanel;
    }

    // The colour buttons of a category screen, one a colour control.
    static GameObject buildColorsPanels(GameObject _oScreen, params string[] _asControls)
    {
        // One ColorsPanel per control is added to the screen object, while their buttons go under
        // a single Colors node. That node is returned for the container.
        GameObject oColors = uiNode(_oScreen.transform, "Colors");
        foreach (string sControl in _asControls)
        {
            var oPanel = addSerialized<ColorsPanel>(_oScreen);
            oPanel.avatarControlName = sControl;
            oPanel.m_oButton = uiButton(oColors.transform, sControl);
        }
        return oColors;
    }

    static void categoryContainer(GameObject _oScreen, GameObject _oMain, GameObject _oColors)
    {
        // Links the screen's main part and its colours node. The colours node is null for screens
        // with no colours, such as Accessories.
        var o = addSerialized<CategoryContainer>(_oScreen);
        o.main = _oMain;
        o.colors = _oColors;
    }
}
