/*
 * Holds the avatar customization controls and finds one by name.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class AvatarControls : MonoBehaviour
{
    #region Public Variables
    public Dictionary<String, SuperAvatar.CustomizationControl> m_controlsDict = new Dictionary<String, SuperAvatar.CustomizationControl>();

    public List<SuperAvatar.CustomizationControl> m_controlList;
    #endregion
    #region Functions
    /// Gets the CustomizationControl with the given name. Probably unecessary (should of just used the dictionary lol).
    public SuperAvatar.CustomizationControl? GetControl(String name)
    {
        // Linear scan of m_controlList in which the first control with a matching m_name wins, and
        // null is returned when none matches; m_controlsDict is not consulted.
        for (int i = 0; i < m_controlList.Count; ++i)
        {
            if (m_controlList[i].m_name == name)
                return m_controlList[i];
        }
        return null;
    }

    #endregion
}
