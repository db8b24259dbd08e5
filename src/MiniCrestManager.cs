/*
 * Keeps registered mini crest avatars in step with one source avatar by copying its avatar data. A
 * newly added avatar gets the data at once if a source is set. All of them are refreshed whenever
 * the source is set or UpdateMiniCrests is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class MiniCrestManager : Singleton<MiniCrestManager>
{
	private List<SuperAvatar> m_aoMiniCrests = new List<SuperAvatar>();
	private SuperAvatar m_oSourceAvatar;

	public void SetAvatar(SuperAvatar _oAvatar)
	{
		m_oSourceAvatar = _oAvatar;
		UpdateMiniCrests();
	}

	public SuperAvatar GetAvatar()
	{
		return m_oSourceAvatar;
	}

	public void AddMiniCrest(SuperAvatar _oMiniCrest)
	{
		m_aoMiniCrests.Add(_oMiniCrest);
		if (m_oSourceAvatar != null)
		{
			// New entries pass true as the second SetAvatarData argument, while refreshes pass
			// false.
			_oMiniCrest.SetAvatarData(m_oSourceAvatar.GetAvatarData(), true, false, true);
		}
	}

	public void RemoveMiniCrest(SuperAvatar _oMiniCrest)
	{
		m_aoMiniCrests.Remove(_oMiniCrest);
	}

	public void UpdateMiniCrests()
	{
		if (m_oSourceAvatar != null)
		{
			AvatarData oData = m_oSourceAvatar.GetAvatarData();
			for ( int i = 0; i < m_aoMiniCrests.Count; ++i )
			{
				m_aoMiniCrests[i].SetAvatarData(oData, false, false, true);
			}
		}
	}
}
