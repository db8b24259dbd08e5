/*
 * Shows the listed objects only while the current avatar's gender matches m_male, checked on each
 * enable or call to Check.
 */
using UnityEngine;

public class GenderDependantSlider : MonoBehaviour {

    public GameObject[]         m_gameObjects;
    public bool                 m_male;


    public void OnEnable()
    {
        Check();
    }

    public void Check()
    {
        bool bMatch = AvatarEditor.Instance.m_oCurrentAvatar.IsMale() == m_male;
        foreach (GameObject go in m_gameObjects)
        {
            go.SetActive( bMatch );
        }
    }
    
}
