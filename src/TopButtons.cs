/*
 * Drives the top tab bar. Page-left and page-right input cycles through the active tab buttons by
 * invoking their click handlers, and the three press handlers notify the receiver, record the
 * current index and move the selection marker. InitButtons must run first, since it sets the
 * receiver the handlers call, and it opens the assets tab.
 */
using UnityEngine;
using UnityEngine.UI;
using Anzu;
using UnityEngine.EventSystems;

/// Panel that has the three main buttons at the top (assets, modifiers and colors)
public class TopButtons : SceneSingleton<TopButtons>
{
    public GameObject topButtons;
    public Button[] buttons;
    public Transform selected;

    private ITopButtonReceiver m_oReceiver;
    private int m_iCurrentPanelIndex = 0;

    // Update is called once per frame
    void Update()
    {
        // Paging is ignored while the bar is hidden, while the color picker is open, or when there
        // is only one button.
        if( topButtons.activeSelf && !ColorPicker.Instance.m_bIsOpen && buttons.Length > 1)
        {
            int iDelta = 0;
            if( RewiredManager.Instance.GetMenuPlayerActionDown("UIPageRight"))
            {
                iDelta = 1;
            }
            else if (RewiredManager.Instance.GetMenuPlayerActionDown("UIPageLeft"))
            {
                iDelta = -1;
            }

            if ( iDelta != 0) {
                // Adding buttons.Length keeps the index non-negative: from 0 with delta -1 and
                // three buttons, (0 - 1 + 3) % 3 = 2.
                int buttonIndex = (m_iCurrentPanelIndex + iDelta + buttons.Length) % buttons.Length;
                // Steps in the same direction past inactive buttons. InitButtons never deactivates
                // buttons[0], so the search can land there.
                while (true)
                {
                    if (buttons[buttonIndex].gameObject.activeSelf)
                    {
                        m_iCurrentPanelIndex = buttonIndex;
                        buttons[m_iCurrentPanelIndex].onClick.Invoke();
                        AudioHelper.PlayUIMove();
                        break;
                    }
                    else
                    {
                        // Inactive button: search for the next button
                        buttonIndex = (buttonIndex + iDelta + buttons.Length) % buttons.Length;
                    }
                }
            }
        }
    }

    public void OnAssetButtonPressed()
    {
        m_oReceiver.OnAssetsPressed();
        // Indices 0, 1 and 2 are fixed, so the buttons array must list assets, modifiers and
        // colors in that order.
        m_iCurrentPanelIndex = 0;
        selected.transform.position = buttons[m_iCurrentPanelIndex].transform.position;
    }

    public void OnModifiersButtonPressed()
    {
        m_oReceiver.OnModifiersPressed();
        m_iCurrentPanelIndex = 1;
        selected.transform.position = buttons[m_iCurrentPanelIndex].transform.position;
    }

    public void OnColorsButtonPressed()
    {
        m_oReceiver.OnColorsPressed();
        m_iCurrentPanelIndex = 2;
        selected.transform.position = buttons[m_iCurrentPanelIndex].transform.position;
    }

    public void InitButtons(bool bModifiers, bool bColors, ITopButtonReceiver  iReceiver)
    {
        buttons[1].gameObject.SetActive(bModifiers);
        buttons[2].gameObject.SetActive(bColors);
        m_oReceiver = iReceiver;
        OnAssetButtonPressed();
    }

    public void SetTopButtonsVisible(bool bVisible)
    {
        topButtons.SetActive(bVisible);
    }
}
