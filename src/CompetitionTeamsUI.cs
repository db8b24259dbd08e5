/*
 * Shows the current tournament's teams as a grid of pooled buttons and, while the tournament is
 * new, lets the player mark which teams are human controlled. OnEnable reads the tournament from
 * TournamentManager, picks a grid shape for its team count and creates the button pool on first
 * use, then updateScreen lays out and fills the buttons. Update refreshes the layout when the
 * selection moves, routes submit to onToggleHumanControlled and sets the navigation hints each
 * frame. The continue button stays hidden until at least one team is human controlled.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CompetitionTeamsUI : MonoBehaviour
{
    public Vector2Int m_vGridSizeMax = new Vector2Int(6, 6);

    public RectTransform m_oTeamButtonsBG;

    public GameObject m_oContinueButton;

    public GameObject m_oItemsAnchor;
    public CompetitionTeamsUITemplateItem m_oTemplateItem;

    public GameObject m_oSelectHumanTeamsText;

    private Tournament.State m_oTournamentState;
    private CompetitionTeamsUITemplateItem[] m_aoItems;
    private Vector2[] m_aoItemDestination;
    private Vector2 m_vTeamButtonSize;
    private Vector2 m_vAreaSize;

    private int m_iTeamsCount;

    private GameObject m_oCurrentButton;
    private int m_iReplaceTeamIndexAtStart = -1;

    private Vector2Int m_vGridSize;

    private void OnEnable()
    {
        m_oTournamentState = TournamentManager.Instance.getCurrentTournament();
        m_iTeamsCount = m_oTournamentState.getTournament().m_aoTeams.Length;

        // On-screen size of one button, the unit that the grid area and every button position are
        // measured in.
        m_vTeamButtonSize = m_oTemplateItem.GetComponent<RectTransform>().sizeDelta
                            * m_oTemplateItem.transform.localScale;

        // find largest grid size that ends up with a rectangle
        m_vGridSize = m_vGridSizeMax;
        float fSmallestRest = 0;
        // Columns are tried from the maximum down; an exact division giving fewer rows than the
        // maximum wins at once, otherwise the column count with the largest fractional remainder
        // is kept. For 7 teams on 6x6: 6 columns gives 1.17, 5 gives 1.4, 4 gives 1.75 and is
        // kept, and later counts leave less, so the grid is 4 by 2.
        for (int x = m_vGridSizeMax.x; x > 0; x--)
        {
            float fCalc = (float)m_iTeamsCount / x;
            if(fCalc == (int)fCalc && fCalc < m_vGridSizeMax.y)
            {
                m_vGridSize.x = x;
                m_vGridSize.y = (int)fCalc;
                break;
            }
            else
            {
                float fRest = fCalc - (float)System.Math.Truncate(fCalc);
                fCalc = Mathf.Ceil(fCalc);
                if (fRest > fSmallestRest && fCalc <= m_vGridSizeMax.y)
                {
                    fSmallestRest = fRest;
                    m_vGridSize.x = x;
                    m_vGridSize.y = (int)fCalc;
                }
            }
        }

        
        // Hidden before cloning so the clones start inactive until updateScreen shows the ones in
        // use.
        m_oTemplateItem.gameObject.SetActive(false);

        // on reset put new team in edit mode where we used the random button
        if (m_iReplaceTeamIndexAtStart != -1)
        {
            SoccerTeam oTeam = SoccerTeamManager.Instance.getTeamInEditMode();
            if(oTeam != null)
            {
                string[] aoNewNames = m_oTournamentState.getTournament().m_aoTeams;
                if (m_iReplaceTeamIndexAtStart >= 0 && m_iReplaceTeamIndexAtStart < aoNewNames.Length)
                    aoNewNames[m_iReplaceTeamIndexAtStart] = oTeam.m_oName;
            }

            m_iReplaceTeamIndexAtStart = -1;
        }

        // The pool of TEAM_MAX buttons is built once and reused on later enables, so the
        // tournament can't have more teams than that.
        if (m_aoItems == null)
        {
            m_aoItems = new CompetitionTeamsUITemplateItem[Tournament.TEAM_MAX];
            m_aoItemDestination = new Vector2[Tournament.TEAM_MAX];

            // instansiate buttons just hide them at start
            UnityUtils.destroyAllChildrens(m_oItemsAnchor.gameObject);

            for (int i = 0; i < Tournament.TEAM_MAX; i++)
            {
                m_aoItems[i] = GameObject.Instantiate<CompetitionTeamsUITemplateItem>(m_oTemplateItem);
                m_aoItems[i].transform.SetParent(m_oItemsAnchor.transform);
            }
        }

        // set the areaSize
        updateScreen(true);

    }

    private void updateScreen(bool _bSetPositionsToDestinationNow = true)
    {
        int iTeamsCount = m_iTeamsCount;

        // Only the grid's row count is used here: rows are capped by it and columns follow, so 8
        // teams with 2 rows gives 4 columns.
        int iRows = System.Math.Min(iTeamsCount, m_vGridSize.y);
        int iColumns = System.Math.Max(Mathf.CeilToInt((float)iTeamsCount / m_vGridSize.y), 1);

        int iCounter = 0;
        m_vAreaSize = m_vTeamButtonSize;
        m_vAreaSize.x *= iColumns;
        m_vAreaSize.y *= iRows;

        int iFirstEmpty = -1;

        // The background is 15% larger than the button area on each axis.
        if (_bSetPositionsToDestinationNow)
            m_oTeamButtonsBG.sizeDelta = m_vAreaSize + m_vAreaSize * 0.15f;

        // Filled column by column, top to bottom, with the area centred on the anchor. With
        // 100-unit buttons and 4 columns the area is 400 wide and the column centres fall at -150,
        // -50, 50 and 150.
        for (int x = 0; x < iColumns; x++)
        {
            for (int y = 0; y < iRows; y++)
            {
                if (iCounter >= m_iTeamsCount)
                    break;

                m_aoItemDestination[iCounter].x = m_vAreaSize.x * -0.5f + x * m_vTeamButtonSize.x + m_vTeamButtonSize.x * 0.5f;
                m_aoItemDestination[iCounter].y = m_vAreaSize.y * 0.5f - y * m_vTeamButtonSize.y - m_vTeamButtonSize.y * 0.5f;


                SoccerTeam oTeam = m_oTournamentState.getSoccerTeam(iCounter);

                m_aoItems[iCounter].m_iIndex = iCounter;
                // Buttons can only be pressed while the tournament is new, when human control may
                // still change.
                m_aoItems[iCounter].setup(oTeam, m_oTournamentState.m_abTeamIsPlayer[iCounter], m_oTournamentState.isNew());

                // A slot whose team can't be resolved stays hidden but still takes up its grid
                // cell.
                m_aoItems[iCounter].gameObject.SetActive(oTeam != null);
                if (oTeam == null && iFirstEmpty == -1)
                    iFirstEmpty = y;

                if (_bSetPositionsToDestinationNow)
                    m_aoItems[iCounter].transform.localPosition = m_aoItemDestination[iCounter];

                iCounter++;

            }
        }

        // hide the others
        for (int i = iCounter; i < m_aoItems.Length; i++)
        {
            m_aoItems[i].gameObject.SetActive(false);
        }


        m_oContinueButton.gameObject.SetActive(m_oTournamentState.getHumanPlayerCount() > 0);

        // Stored so Update can tell when navigation has moved the selection.
        m_oCurrentButton = EventSystem.current.currentSelectedGameObject;

        m_oSelectHumanTeamsText.SetActive(m_oTournamentState.isNew());
    }

    private void Update()
    {
        if (RewiredManager.Instance.GetMenuPlayerActionDown("UISubmit") && m_oTournamentState.isNew())
        {
            // On a new tournament, submit toggles the selected team; a non-team selection, or none,
            // gives null, which the toggle ignores.
            onToggleHumanControlled(EventSystem.current.currentSelectedGameObject?.GetComponent<CompetitionTeamsUITemplateItem>());
        }
        else if(m_oCurrentButton != EventSystem.current.currentSelectedGameObject)
        {
            // update on navigation change
            updateScreen();
        }

        // Back is always offered; continue shows on the continue button and select on any other
        // selection.
        MenuNavigation.Button iButtons = MenuNavigation.Button.Back;
        if (EventSystem.current.currentSelectedGameObject == m_oContinueButton)
        {
            iButtons |= MenuNavigation.Button.Continue;
        }
        else
        {
            iButtons |= MenuNavigation.Button.SelectWithA;
        }

        MenuNavigation.Instance.setButtons(iButtons);
    }

    public void onToggleHumanControlled(CompetitionTeamsUITemplateItem _oTeamSelected)
    {
        if (_oTeamSelected == null)
            return;

        // The new value is the inverse of the item's visible marker, then the refresh redraws the
        // markers and re-evaluates the continue button.
        m_oTournamentState.setHumanControlledTeam(_oTeamSelected.m_iIndex, !_oTeamSelected.isHumanControlled());
        updateScreen();
    }

}
