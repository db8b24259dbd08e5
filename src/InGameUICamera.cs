/*
 * Lets the menu player step the gameplay camera through its field-of-view levels with left and
 * right. It shows a translated label and an arrow for each direction still available, and writes
 * the chosen level into the save data.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class InGameUICamera : MonoBehaviour
{
    public GameObject m_oLeftArrow;
    public GameObject m_oRightArrow;

    public TextMeshProUGUI m_oText;

    private GameplayCamera m_oCamera;
    private int m_iCurrentLevel;
    private int m_iCameraCount;

    /// <summary>
    /// Runs on every enable, so the count and the current level are re-read from the camera each
    /// time the panel opens.
    /// </summary>
    private void OnEnable()
    {
        m_oCamera = StateMachineSingleton<GameplayManager>.Instance.m_oGameplayCamera;
        m_iCameraCount = m_oCamera.m_afFovLevels.Length;

        setLevel(m_oCamera.getFOVLevel());
    }

    private void Update()
    {
        // Keeps the level within 0 to count minus 1. With three levels, pressing right at level 2
        // does nothing.
        if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIRight") && m_iCurrentLevel < (m_iCameraCount - 1))
        {
            setLevel(m_iCurrentLevel + 1);
        }
        else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UILeft") && m_iCurrentLevel > 0)
        {
            setLevel(m_iCurrentLevel - 1);
        }
    }

    private void setLevel(int _iIndex)
    {
        m_oCamera.setFOVLevel(_iIndex);
        m_iCurrentLevel = _iIndex;

        // The key ends in the level number, for example level 2 uses "menus and UIs/camera2".
        m_oText.text = UnityUtils.getTranslation("menus and UIs/camera" + m_iCurrentLevel);

        m_oLeftArrow.SetActive(m_iCurrentLevel > 0);
        m_oRightArrow.SetActive(m_iCurrentLevel < (m_iCameraCount - 1));

        // Only updates the in-memory save data, since SaveGame is not called here.
        SceneSingleton<DataManager>.Instance.m_saveData.m_iCameraFOVLevel = m_iCurrentLevel;
    }
}
