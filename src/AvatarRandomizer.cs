/*
 * Fills a SuperAvatar with random control values drawn from gender-specific tables set in the
 * inspector and from AvatarResources asset lists. RandomizeAvatar collects name/value pairs in a
 * fixed order: gender, asset picks, colors, float ranges, optional asset groups, then mesh-select
 * indices, and applies them as a new AvatarData. Each asset pick also sets any linked control to
 * the asset at the same index in that control's own resource list. RandomAvatarByName seeds the
 * generator from the name so a name maps to a repeatable avatar, and restores the previous random
 * state afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

public class AvatarRandomizer : SceneSingleton<AvatarRandomizer> {


    [Header("General")]
    public string[] m_meshSelectControls;

    [Header("Male")]
    public string[] m_randomizableAssets;
    public ColorControl[] m_randomizableColors;
    public FloatControl[] m_randomizableFloats;
    public AssetOrEmptyAsset[] m_asAssetOrEmptyAsset;

    [Header("Female")]
    public string[] m_randomizableAssets_female;
    public ColorControl[] m_randomizableColors_female;
    public FloatControl[] m_randomizableFloats_female;
    public AssetOrEmptyAsset[] m_asAssetOrEmptyAsset_female;

    [Header("LINKED")]
    public List<LinkedControl> m_linkedControls;

    [Header("Editor")]
    public GameObject m_assetResources;
    
    /// <summary>
    /// Rebuilt on each RandomizeAvatar call; the helper methods append to it, so it is meaningful
    /// only during that call.
    /// </summary>
    private List<SuperAvatar.ControlValue> m_controlValues;

	public void RandomAvatarByName(string oAvatarName, SuperAvatar avatar, bool anim = false)
	{
		// Saved and restored so that seeding for this avatar leaves the random sequence seen by
		// other code unchanged.
		UnityEngine.Random.State currentState = UnityEngine.Random.state;
		// Equal names give equal seeds, so repeated calls in one run with the same tables produce
		// the same avatar.
		Random.InitState(oAvatarName.GetHashCode());
		// Name-based avatars are always built with gender 0, which selects the male tables.
		avatar.SetFloat("gender", 0.0f);
		RandomizeAvatar(avatar, anim);
		UnityEngine.Random.state = currentState;
	}
    
    public void RandomizeAvatar(SuperAvatar avatar, bool anim = false, bool randomGender = false)
    {
        if(randomGender)
        {
            // The integer overload returns 0 or 1.
            avatar.SetFloat("gender", Random.Range(0, 2));
        }

        // Any gender value above 0.5 selects the _female tables.
        bool bFemale = avatar.GetFloat("gender") > 0.5f;

        m_controlValues = new List<SuperAvatar.ControlValue>();

        m_controlValues.Add(new SuperAvatar.ControlValue("gender", avatar.GetFloat("gender")));

        //Assets
        foreach (string sControlName in ((bFemale) ? m_randomizableAssets_female : m_randomizableAssets))
        {
            string sAssetValue = AddRandomAssetControlValue(sControlName, bFemale);
            // Lets AvatarResources adjust controls that depend on the asset just chosen.
            SceneSingleton<AvatarResources>.Instance.UpdateChildControls(sControlName, sAssetValue);
        }

        //Colors
        foreach (ColorControl colorControl in ((bFemale) ? m_randomizableColors_female : m_randomizableColors))
        {
            // An empty palette falls back to the shared picker colors; one color is drawn per
            // group and given to every control name in it.
            Color cColor = colorControl.m_colors.Length == 0 ?
                   UnityUtils.getRandom(SceneSingleton<AvatarResources>.Instance.m_aoPickerColors)
                    : UnityUtils.getRandom(colorControl.m_colors);
                    
            foreach (string sControlName in colorControl.m_avatarControlName)
            {
                m_controlValues.Add(new SuperAvatar.ControlValue(sControlName, cColor));
            }
        }

        //Floats
        foreach (FloatControl floatControl in ((bFemale) ? m_randomizableFloats_female: m_randomizableFloats))
        {
            // The float Range returns a value between x and y, and the linked controls get that
            // identical value.
            float fValue = Random.Range(floatControl.m_limits.x, floatControl.m_limits.y);
            m_controlValues.Add(new SuperAvatar.ControlValue(floatControl.m_avatarControlName, fValue));

            foreach (string sControlName in floatControl.m_linkedControlNames)
            {
                m_controlValues.Add(new SuperAvatar.ControlValue(sControlName, fValue));
            }
        }

        foreach(AvatarRandomizer.AssetOrEmptyAsset asAsset in ((bFemale) ? m_asAssetOrEmptyAsset_female : m_asAssetOrEmptyAsset))
        {
            // The group stays empty with probability m_fProbabilityEmpty; otherwise one of its
            // entries gets an asset.
            bool bUseAsset = UnityEngine.Random.value > asAsset.m_fProbabilityEmpty;
            float fAssetSelector = UnityEngine.Random.value;
            bool bUsedAssetOnPath = false;

            for(int iAsset = 0; iAsset < asAsset.m_asControls.Length; ++iAsset)
            {
                AvatarRandomizer.AssetNoAssetEntry eEntry = asAsset.m_asControls[iAsset];

                // Entries are tested in order against their own threshold, and the last entry is
                // taken if none passes; e.g. thresholds 0.3 and 0.7 with a selector of 0.5 pick
                // the second entry, and every other entry is set empty.
                if(bUseAsset && !bUsedAssetOnPath 
                    && (iAsset == asAsset.m_asControls.Length - 1 || fAssetSelector < eEntry.m_fProbability))
                {
                    // removeEmpty leaves slot 0 of the resource list out of the draw, so the
                    // chosen entry gets an asset from a later slot.
                    AddRandomAssetControlValue(eEntry.m_sControl, bFemale, true);
                    bUsedAssetOnPath = true;
                }
                else
                {
                    m_controlValues.Add(new SuperAvatar.ControlValue(eEntry.m_sControl, ""));
                    // Linked controls of an entry left empty take index 0.
                    UpdateLinked(eEntry.m_sControl, 0, bFemale);
                }
            }
        }


        //Mesh Select controls
        foreach (string sControlName in m_meshSelectControls)
        {
            if (SceneSingleton<AvatarResources>.Instance.GetAssetResource(sControlName).m_dependsOnGender)
            {
                //Choose random asset and translate its name to index
                string sAssetName = GetRandomAsset(sControlName, bFemale);
                int assetIndex = 0;
                Transform[] aoControlObjects = avatar.GetControlObjects(sControlName);
                for(int i = 0; i < aoControlObjects.Length; ++i)
                {
                    if(aoControlObjects[i].name == sAssetName)
                    {
                        assetIndex = i;
                        break;
                    }
                }

                m_controlValues.Add(new SuperAvatar.ControlValue(sControlName, assetIndex));
            }
            else
            {
                // Other mesh selects take any index below the object count.
                int chosenValue = Random.Range(0, avatar.GetControlObjectCount(sControlName));
                m_controlValues.Add(new SuperAvatar.ControlValue(sControlName, chosenValue));
            }

        }
            
        AvatarData data = new AvatarData();

        data.values = m_controlValues.ToArray();
        avatar.SetAvatarData(data, anim, false, true);
    }

    private string AddRandomAssetControlValue(string _sControlName, bool _bFemale = false, bool removeEmpty = false)
    {
        string controlValue = GetRandomAsset(_sControlName, out int iControlIndex, _bFemale, removeEmpty);

        m_controlValues.Add(new SuperAvatar.ControlValue(_sControlName, controlValue));

        // Linked resource lists must be at least as long as this index, since the same index is
        // read from them.
        UpdateLinked(_sControlName, iControlIndex, _bFemale);
        return controlValue;
    }

    private void UpdateLinked(string _sControlName, int _iIndex, bool _bFemale)
    {
        foreach(LinkedControl linkControl in m_linkedControls)
        {
            if(linkControl.m_sourceControl.Equals(_sControlName))
            {
                Object linkedAsset = SceneSingleton<AvatarResources>.Instance.GetAssetResource(
                    linkControl.m_destControl).GetResourceListGender(_bFemale)[_iIndex];
                // A null slot becomes an empty name.
                string sLinkedAssetName = linkedAsset != null ? linkedAsset.name : "";
                m_controlValues.Add(new SuperAvatar.ControlValue(linkControl.m_destControl, sLinkedAssetName));
            }
        }
    }

    private string GetRandomAsset(string controlName, bool female = false, bool removeEmpty = false)
    {
        return GetRandomAsset(controlName, out _, female, removeEmpty);
    }

    private string GetRandomAsset(string controlName, out int _iSelectedIndex, bool female =false, bool removeEmpty = false)
    {
        _iSelectedIndex = 0;
        // An empty resource list yields "" and index 0.
        if(SceneSingleton<AvatarResources>.Instance.GetAssetResource(controlName).GetResourceListGender(female).Length == 0)
        {
            return "";
        }

        Object[] assetList = SceneSingleton<AvatarResources>.Instance.GetAssetResource(controlName).GetResourceListGender(female);
        // Starting at 1 leaves the first slot out of the draw.
        int iMinAsset = removeEmpty ? 1 : 0;
        _iSelectedIndex = Random.Range(iMinAsset, assetList.Length);
        Object asset = assetList[_iSelectedIndex];
        // A null entry in the list yields "".
        return asset != null ? asset.name : "";
    }

    /// <summary>
    /// One option of an optional group: its control and the threshold the selector must fall below.
    /// </summary>
    [System.Serializable]
    public struct AssetNoAssetEntry
    {
        public string m_sControl;
        public float m_fProbability;
    }

    /// <summary>
    /// A group where at most one control receives an asset.
    /// </summary>
    [System.Serializable]
    public struct AssetOrEmptyAsset
    {
        public float m_fProbabilityEmpty;
        public AssetNoAssetEntry[] m_asControls;
    }

    /// <summary>
    /// Control names that share one color, plus their palette; an empty palette means the shared
    /// picker colors.
    /// </summary>
    [System.Serializable]
    public struct ColorControl
    {
        public string[] m_avatarControlName;
        public Color[] m_colors;
    }

    /// <summary>
    /// A control with its [x, y] range and extra names that receive the same value.
    /// </summary>
    [System.Serializable]
    public struct FloatControl
    {
        public string m_avatarControlName;
        public Vector2 m_limits;
        public string[] m_linkedControlNames;
    }

    /// <summary>
    /// When the source control gets an asset, the destination control gets the asset at the same
    /// index.
    /// </summary>
    [System.Serializable]
    public struct LinkedControl
    {
        public string m_sourceControl;
        public string m_destControl;
    }
}
