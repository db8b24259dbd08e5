/*
 * Shows a page counter, with up and down markers, for a paged list.
 */
using UnityEngine;
using TMPro;

public class PageMarker : MonoBehaviour {
    public TextMeshProUGUI  pageText;
    public GameObject       m_page;
    public GameObject       m_pageUp;
    public GameObject       m_pageDown;



    public void SetVisible(bool value)
    {
        m_page.SetActive( value );
    }

    public void UpdateMarker( int currentPage, int numPages )
    {
        // currentPage is zero-based: currentPage 1 of 3 shows "2/3" with both markers, and a
        // single page hides the counter.
        m_page.SetActive( numPages > 1 );
        m_pageDown.SetActive( currentPage < numPages - 1 );
        m_pageUp.SetActive( currentPage > 0 );
        pageText.text = (currentPage+1) + "/" + numPages;
    }

}
