/*
 * One team button shared by both competition team screens: setup shows a team's name and crest, or
 * "?" for no team, and the screens read the index, team and human marker back when handling input.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CompetitionTeamsUITemplateItem : MonoBehaviour
{
    public SuperAvatar m_oCrest;
    public TextMeshProUGUI m_oName;
    public Button m_oButton;
    public GameObject m_oHumanControlled;

    [System.NonSerialized, HideInInspector]
    public int m_iIndex;

    private SoccerTeam m_oTeam;

    public void setup(SoccerTeam _oTeam, bool _bHumanControlled, bool _bInteractive)
    {
        m_oTeam = _oTeam;
        m_oButton.interactable = _bInteractive;

        m_oName.text = _oTeam != null ? _oTeam.m_oName : "?";
        m_oCrest.SetCrest(_oTeam, m_oName.text);
        m_oHumanControlled.SetActive(_bHumanControlled);
    }

    public SoccerTeam getSoccerTeam()
    {
        return m_oTeam;
    }

    /// <summary>
    /// The marker object's active state is the stored value, set by the last setup call.
    /// </summary>
    public bool isHumanControlled()
    {
        return m_oHumanControlled.activeSelf;
    }
}
