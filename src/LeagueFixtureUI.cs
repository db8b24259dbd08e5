/*
 * Lists every league match in a vertical scroll view and scrolls to the first unfinished one.
 * OnEnable creates one item per match but activates and fills only those overlapping the viewport.
 * Update scrolls on stick input and re-checks each item's visibility every frame, so an item is
 * filled the first time it scrolls into view.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class LeagueFixtureUI : MonoBehaviour
{
    public TextMeshProUGUI m_oLeagueName;
    public LeagueFixtureUITemplateItem m_oTemplateItem;
    public ScrollRect m_oScrollRect;
    public RectTransform m_oItemsAnchor;
    public RectTransform m_oViewport;

    private LeagueFixtureUITemplateItem[] m_aoItems;

    private void OnEnable()
    {
        // Copies inherit this inactive state until the visibility check below activates them.
        m_oTemplateItem.gameObject.SetActive(false);

        Tournament.State oTournament = SceneSingleton<TournamentManager>.Instance.getCurrentTournament();
        if(oTournament == null)
            return;

        m_oLeagueName.text = oTournament.m_oTournamentName;
        m_aoItems = new LeagueFixtureUITemplateItem[oTournament.m_aoMatches.Length];
        
        Vector2 vSizeItem = m_oTemplateItem.GetComponent<RectTransform>().sizeDelta * (Vector2)m_oTemplateItem.transform.localScale;
        // Centres the column on the anchor. Example: 4 items 50 high give an offset of 75, so the
        // items sit at 75, 25, -25 and -75 inside a 200 high anchor.
        float fOffsetY = (0.5f * vSizeItem.y * m_aoItems.Length) - vSizeItem.y * 0.5f ;
        int iStart= -1;
       
        UnityUtils.destroyAllChildrens(m_oItemsAnchor.gameObject);
        m_oItemsAnchor.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,vSizeItem.y*m_aoItems.Length);

        for(int i=0; i < m_aoItems.Length; i++)
        {
            m_aoItems[i] = Instantiate(m_oTemplateItem);
            m_aoItems[i].transform.SetParent(m_oItemsAnchor.transform);
            m_aoItems[i].transform.localPosition = new Vector2(0, i*-vSizeItem.y + fOffsetY);
            
            Tournament.MatchState oMatchState = oTournament.getMatchState(i);
            m_aoItems[i].gameObject.SetActive(m_aoItems[i].isVisible(m_oViewport));
            if(m_aoItems[i].gameObject.activeSelf)
                m_aoItems[i].setup(oMatchState);
            
            // iStart becomes the first unfinished match; with none it falls back to 0, which
            // scrolls to the top. Example: 10 matches with index 4 first unfinished give 1 - 4/10
            // = 0.6.
            if(iStart == -1 && !oMatchState.m_bIsFinished)
                iStart = i;
        }
        iStart = (iStart < 0)? 0 : iStart;

        //Si se ha jugado todo se posiciona arriba del todo
        float fTargetNormalizePos = 1.0f - iStart / (float)m_aoItems.Length;
        
        m_oScrollRect.verticalScrollbar.numberOfSteps = m_aoItems.Length*100;
        m_oScrollRect.verticalNormalizedPosition = fTargetNormalizePos;
    }

    private void Update()
    {
        Vector2 vInput = SceneSingleton<RewiredManager>.Instance.GetRightStickV2(0) + SceneSingleton<RewiredManager>.Instance.GetLeftStickV2(0);
        vInput.x = 0;
        vInput.y = Mathf.Clamp(vInput.y,-1.0f,1.0f) / (m_oScrollRect.verticalScrollbar.numberOfSteps / 10) ;
        if((vInput.y < 0 && m_oScrollRect.normalizedPosition.y > 0) || (vInput.y > 0 && m_oScrollRect.normalizedPosition.y < 1))
        {
           m_oScrollRect.normalizedPosition += vInput;
        }

        Tournament.State oTournament = SceneSingleton<TournamentManager>.Instance.getCurrentTournament();
        // Scrolling above runs even with no tournament; only the visibility pass needs the items
        // built by OnEnable.
        if(oTournament == null || m_aoItems == null)
            return;

        for(int i=0; i < m_aoItems.Length; i++)
        {
            m_aoItems[i].gameObject.SetActive(m_aoItems[i].isVisible(m_oViewport));
            if(m_aoItems[i].gameObject.activeSelf)
            {
                Tournament.MatchState oMatchState = oTournament.getMatchState(i);
                m_aoItems[i].setup(oMatchState);
            }
        }
    }
}
