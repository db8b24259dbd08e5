/*
 * Marker that MenuNavigation shows while player 0 has a keyboard; it holds input-naming fields.
 */
using Rewired;
using UnityEngine;
using TMPro;

public class MenuNavigationKey : MonoBehaviour
{
    public TextMeshProUGUI          m_oText;
    public string                   m_sInputCategory;
    public string                   m_sInputName;
    public AxisRange                m_iAxis;

    private void OnEnable()
    {
    }
}
