using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// One match box of the knockout bracket: the player slots of the top and the bottom team.
/// </summary>
[System.Serializable]
public class DrawMatch
{
    public DrawPlayer[] m_topPlayers;
    public DrawPlayer[] m_bottomPlayers;
}

/// <summary>
/// One player slot of a bracket box: name, flag, human highlight and the winner mark.
/// </summary>
public class DrawPlayer : MonoBehaviour
{
    public TextMeshProUGUI m_oName;
    public Image m_oFlag;
    public Sprite[] m_aoFlags;
    public Color m_oHumanColor = Color.yellow;
    public Color m_oCpuColor = Color.white;
    public GameObject m_oWinnerMark;

    //====================================================================================================================
    public void SetPlayer(bool _bHuman, string _sName, int _iFlagIndex)
    {
        m_oName.text = _sName;
        m_oName.color = _bHuman ? m_oHumanColor : m_oCpuColor;
        if (m_oFlag != null)
        {
            m_oFlag.gameObject.SetActive(UnityUtils.isValidIndex(m_aoFlags, _iFlagIndex));
            if (UnityUtils.isValidIndex(m_aoFlags, _iFlagIndex))
                m_oFlag.sprite = m_aoFlags[_iFlagIndex];
        }
        if (m_oWinnerMark != null)
            m_oWinnerMark.SetActive(false);
    }
    //====================================================================================================================
    public void SetWinner()
    {
        if (m_oWinnerMark != null)
            m_oWinnerMark.SetActive(true);
    }
}
