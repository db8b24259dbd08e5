/*
 * Stores each avatar control's asset lists, finds them by control name and turns saved asset names
 * back into Unity objects. Initialize must run before any lookup. It fills the name-to-index map,
 * builds each control's key-to-list dictionary, links child controls to their parent, merges the
 * male and female lists, and puts a null entry first where an empty option is allowed. When a
 * parent control's asset changes, UpdateChildControls calls UpdateParentAsset for each child. That
 * stores the new parent value, so GetResourceList returns the matching dependant list, and moves
 * the avatar's current pick to the same index in that list.
 */
using System.Collections.Generic;
using UnityEngine;

public class AvatarResources : SceneSingleton<AvatarResources>
{
	[System.Serializable]
	public class AvatarResource
	{
		public string m_avatarControlName;
		public bool m_allowEmptyOption;
		public string m_parentControl;
		public bool m_dependsOnGender;

		public Object[] m_resources;
		public Object[] m_resourcesMale;
		public Object[] m_resourcesFemale;
		public Object[] m_resourcesEditor;
        public Object[] m_resourcesExclusive;


        public DependantResource[] m_dependantResources;
		public Thumbnail[] m_resourcesThumbnails;

		/// <summary>
		/// Stays null until InitChildControls runs, so AddChildControl must not be called before
		/// it.
		/// </summary>
		private List<string> m_childControls;
		public Dictionary<string,Object[]> m_dependantResourcesByParentValue;

		private string m_parentValue;

		public List<string> GetChildControls()
		{
			return m_childControls;
		}

		/// <summary>
		/// For a child control this counts the first dependant list, whatever the current parent
		/// value is.
		/// </summary>
		public int GetResourceListCount()	
		{
			if(m_parentControl.Length > 0)
			{
				return m_dependantResources[0].m_resources.Length;
			}

			return m_resources.Length;
		}

		/// <summary>
		/// A parent value with no matching key falls back to the first dependant list.
		/// dontUseParentKey forces that fallback.
		/// </summary>
		public Object[] GetResourceList(bool dontUseParentKey = false)
		{
			if (m_parentControl.Length > 0)
			{
				if(!dontUseParentKey && m_parentValue != null && m_dependantResourcesByParentValue.ContainsKey(m_parentValue))
				{
					return m_dependantResourcesByParentValue[m_parentValue];
				}
				
				return m_dependantResources[0].m_resources;
			}

			return m_resources;
		}

		/// <summary>
		/// Searches the thumbnail pairs in order and returns the asset itself when it has no
		/// thumbnail.
		/// </summary>
		public Object GetThumbnail(Object _oAsset)
		{
			for(int i=0; i<m_resourcesThumbnails.Length; i++)
			{
				if(m_resourcesThumbnails[i].m_oSource == _oAsset)
				{
					return m_resourcesThumbnails[i].m_oThumbnail;
				}
			}

			return _oAsset;
		}

		/// <summary>
		/// The gender lists take priority. The parent-value lookup applies only to controls that do
		/// not depend on gender.
		/// </summary>
		public Object[] GetResourceListGender(bool female) 
		{
			if (m_dependsOnGender)
			{
				if (female)
				{
					return m_resourcesFemale;
				}

				return m_resourcesMale;
			}

			if (m_parentControl.Length > 0)
			{
				if(m_parentValue != null && m_dependantResourcesByParentValue.ContainsKey(m_parentValue))
				{
					return m_dependantResourcesByParentValue[m_parentValue];
				}
				
				return m_dependantResources[0].m_resources;
			}

			return m_resources;
		}

		/// <summary>
		/// Only the first call builds anything. Later calls keep the existing child list and
		/// dictionary.
		/// </summary>
		public void InitChildControls()
		{
			if (m_childControls == null)
			{
				m_childControls = new List<string>();
				m_dependantResourcesByParentValue = new Dictionary<string, Object[]>();

				foreach (DependantResource d in m_dependantResources)
				{
					m_dependantResourcesByParentValue[d.m_keyValue] = d.m_resources;
				}
			}
		}

		public void AddChildControl(string controlName)
		{
			m_childControls.Add(controlName);
		}

		public void SetParentAsset(string parentAsset)
		{
			m_parentValue = parentAsset;
		}
	}

	[System.Serializable]
	public struct DependantResource
	{
		public string m_keyValue;
		public Object[] m_resources;
	}

	[System.Serializable]
	public struct Thumbnail
	{
		public Object m_oSource;
		public Object m_oThumbnail;
	}
	
	public AvatarResource[] m_aAssetResources;

	/// <summary>
	/// Filled by Initialize. It maps each m_avatarControlName to its index in m_aAssetResources,
	/// and a duplicate name keeps the later index.
	/// </summary>
	private Dictionary<string,int> m_assetsIndexByControlName = new Dictionary<string,int> ();

	public Color[] m_aoPickerColors;

	public bool m_showEditorAssets = true;

	public bool isAvatarAsset(string controlName)
	{
		return m_assetsIndexByControlName.ContainsKey(controlName);
	}

	private void initializeAvatarAssets(AvatarResource[] aoAssetResources, Dictionary<string,int> aoAssetsIndexByControlName)
	{
		for (int i = 0; i < aoAssetResources.Length; i++)
		{
			AvatarResource resources = aoAssetResources[i];
            
            // The map holds only controls visited so far. A parent control must come earlier in
            // the array than its children, or the lookup below throws KeyNotFoundException.
            aoAssetsIndexByControlName[resources.m_avatarControlName] = i;

			resources.InitChildControls();

			if (resources.m_parentControl.Length > 0) 
			{
				if(resources.m_allowEmptyOption)
				{
					// The null goes first, so index 0 means "nothing selected" and every real
					// asset moves up by one.
					for (int j = 0; j < resources.m_dependantResources.Length; j++)
					{
						DependantResource dependantResource = resources.m_dependantResources[j];
						List<Object> oList = resources.m_dependantResources[j].m_resources.toList();
						oList.Insert(0,null);
						dependantResource.m_resources = oList.ToArray();
						resources.m_dependantResources[j] = dependantResource;
					}
				}
				// InitChildControls filled this dictionary before the null entries were added, so
				// it is rebuilt here to point at the padded arrays.
				foreach(DependantResource d in resources.m_dependantResources)
				{
					resources.m_dependantResourcesByParentValue[d.m_keyValue] = d.m_resources;
				}

				AvatarResource parentResources = aoAssetResources[aoAssetsIndexByControlName[resources.m_parentControl]];
				parentResources.AddChildControl(resources.m_avatarControlName);
				aoAssetResources[aoAssetsIndexByControlName[resources.m_parentControl]] = parentResources;
			}

			if (resources.m_dependsOnGender)
			{
				// The union keeps every male asset, then the female assets not already in it. Male
				// [A,B] and female [B,C] give m_resources [A,B,C]. With the empty option this
				// becomes [null,A,B,C], with male [null,A,B] and female [null,B,C].
				List<Object> oAllResources = new List<Object>();
                for (int j = 0; j < resources.m_resourcesMale.Length; j++)
                {
                    oAllResources.Add(resources.m_resourcesMale[j]);
                }
                for (int j = 0; j < resources.m_resourcesFemale.Length; j++)
				{
					if(!oAllResources.Contains(resources.m_resourcesFemale[j]))
					{
						oAllResources.Add(resources.m_resourcesFemale[j]);
					}
				}

				resources.m_resources = oAllResources.ToArray();

				if (resources.m_allowEmptyOption)
				{
					List<Object> oList;

					oList = resources.m_resourcesMale.toList();
					oList.Insert(0,null);
					resources.m_resourcesMale = oList.ToArray();
					oList = resources.m_resourcesFemale.toList();
					oList.Insert(0,null);
					resources.m_resourcesFemale = oList.ToArray();
				}
			}

			if (resources.m_allowEmptyOption && resources.m_parentControl.Length == 0)
			{
				List<Object> oList = resources.m_resources.toList();
				oList.Insert(0,null);
				resources.m_resources = oList.ToArray();
			}

			aoAssetResources[i] = resources;
		}
	}

	public void Initialize()
	{
		initializeAvatarAssets(m_aAssetResources, m_assetsIndexByControlName);
	}

	/// <summary>
	/// Matches by object name and skips null slots. Returns -1 when there is no match.
	/// </summary>
	private int GetAssetIndex(Object[] _aoResources, string _sCurrentAsset)
	{
		for (int i = 0; i < _aoResources.Length; i++)
		{
			if (_aoResources[i] != null && _aoResources[i].name == _sCurrentAsset)
			{
				return i;
			}
		}

		return -1;
	}

	/// <summary>
	/// Moves the avatar's pick for a child control to the same position in the list chosen by the
	/// new parent value. An empty pick is cleared. A pick found in no list is logged and cleared.
	/// </summary>
	public void UpdateParentAsset(string _sControlName, string _sParentAsset, SuperAvatar _oAvatar = null)
	{
		int keep = -1;
		bool reset = false;

		if (_oAvatar != null)
		{
			string sCurrentAsset = _oAvatar.GetAsset(_sControlName);
			if (sCurrentAsset.isNullOrEmpty())
			{
				reset = true;
			}
			else
			{
				// The index must be read before SetParentAsset below, because GetResourceList
				// follows the stored parent value. At this point it still returns the list for the
				// old parent.
				Object[] resources = m_aAssetResources[m_assetsIndexByControlName[_sControlName]].GetResourceList();

				keep = GetAssetIndex(resources, sCurrentAsset);

				if (keep == -1)
				{
					// If the pick is not in the current list, each dependant list is tried in
					// turn. The first one that holds the name supplies the index.
					DependantResource[] aoDependantResources = m_aAssetResources[m_assetsIndexByControlName[_sControlName]].m_dependantResources;

					for (int i = 0; i < aoDependantResources.Length; i++)
					{
						resources = aoDependantResources[i].m_resources;

						keep = GetAssetIndex(resources, sCurrentAsset);

						if (keep != -1)
						{
							break;
						}
					}
				}

				if (keep == -1)
				{
					Debug.LogWarning("WOT: " + _sControlName + ", " + _sParentAsset + ", " + sCurrentAsset);
					reset = true;
				}
			}
		}
		m_aAssetResources[m_assetsIndexByControlName[_sControlName]].SetParentAsset(_sParentAsset);

		if (_oAvatar != null)
		{
			if (reset)
			{
				_oAvatar.SetAsset(_sControlName, "");
			}
			else if (keep > -1)
			{
				// The index is reused in the new list; past the end of a shorter list, the control
				// is cleared.
				Object[] aoResources = m_aAssetResources[m_assetsIndexByControlName[_sControlName]].GetResourceList();
				Object oObject = keep < aoResources.Length ? aoResources[keep] : null;
				_oAvatar.SetAsset (_sControlName, (oObject == null ? "" : oObject.name));
			}
		}
	}

	/// <summary>
	/// Names that are not avatar controls are ignored. The child names are copied to an array
	/// before the loop.
	/// </summary>
	public void UpdateChildControls(string controlName, string parentAsset, SuperAvatar _avatar = null)
	{
		if (m_assetsIndexByControlName.ContainsKey(controlName))
		{
			string[] childControls = m_aAssetResources[m_assetsIndexByControlName[controlName]].GetChildControls().ToArray();

			for (int i = 0; i < childControls.Length; i++)
			{
				UpdateParentAsset(childControls[i], parentAsset, _avatar);
			}
		}
	}

	public AvatarResource GetAssetResource(string controlName)
	{
		return m_aAssetResources[m_assetsIndexByControlName [controlName]];
	}

	/// <summary>
	/// Takes only the text after the last "/". "a/b/c" gives LastIndexOf 3, so nameIndex 4 and the
	/// name "c". A name with no slash gives nameIndex 0 and is used whole.
	/// </summary>
	public Object GetResource(string controlName, string assetName)
    {
        if (assetName == null)
        {
            return null;
        }
        int nameIndex = assetName.LastIndexOf("/") + 1;
		assetName = assetName.Substring (nameIndex, assetName.Length - nameIndex);

		AvatarResource assetResource = GetAssetResource (controlName);

		if (assetResource.m_parentControl.Length > 0)
		{
			// Only the list for the current parent value is searched, not every dependant list.
			Object[] resources = assetResource.GetResourceList();
			for(int i=0; i<resources.Length; i++)
			{
				if(resources[i] != null && resources[i].name == assetName)
				{
					return resources[i];
				}
			}

			// An empty name that is not found returns null. A non-empty name that is not found
			// gives the first entry, unless the control allows empty.
			if (!assetName.isNullOrEmpty())
			{
				Debug.LogWarning ("GetResource not found: " + controlName + " -> " + assetName);
				if(!assetResource.m_allowEmptyOption)
				{
					resources = assetResource.GetResourceList();
					return resources[0];
				}
				return null;
			}
		}
		else
		{
			// For gender controls this is the merged male and female list. The editor-only list is
			// searched after it.
			Object[] resources = assetResource.m_resources;
			for(int i=0; i<resources.Length; i++)
			{
				if(resources[i] != null && resources[i].name == assetName)
				{
					return resources[i];
				}
			}

			resources = assetResource.m_resourcesEditor;
			for(int i=0; i<resources.Length; i++)
			{
				if(resources[i] != null && resources[i].name == assetName)
				{
					return resources[i];
				}
			}
			
			if (!assetName.isNullOrEmpty())
			{
				Debug.LogWarning ("GetResource not found: " + controlName + " -> " + assetName);
				if(!assetResource.m_allowEmptyOption)
				{
					return assetResource.m_resources[0];
				}
				return null;
			}
		}
		
		return null;
	}

	/// <summary>
	/// A direct cast throws if the object is not a Texture. GetMesh uses "as" and returns null
	/// instead.
	/// </summary>
	public Texture GetTexture(string controlName, string assetName)
    {
		return (Texture)GetResource (controlName, assetName);
	}

	public Mesh GetMesh(string controlName, string assetName)
    {
		return GetResource (controlName, assetName) as Mesh;
	}

	public Sprite GetSprite(string controlName, string assetName)
    {
		return (Sprite)GetResource (controlName, assetName);
	}
}
