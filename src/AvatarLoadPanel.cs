/*
 * Shows the user's editor avatars as a paged grid of buttons and lets a player pick or delete one
 * with menu input or clicks. Awake clones a template button into a fixed cols-by-rows grid once.
 * ShowLoadPanel reads the avatar list from AvatarManager and fills the first page, and every page
 * change refills the same buttons. Update runs a small state machine: it waits on
 * ConfirmationMessage dialogs, carries out a confirmed delete, hides the panel on a later Update
 * after a pick or cancel, and otherwise moves the marker. The chosen avatar is kept as an index
 * into the shared list and read back through the GetSelected methods after the
 * "AvatarSelectionDone" event.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;

public class AvatarLoadPanel : SceneSingleton<AvatarLoadPanel>
{
	public int maxCols = 5;
	public int maxRows = 5;
	public GameObject m_oPanel;
	
	public Animator m_aAnimator;

	public MenuCanvas m_menuCanvas;

	public GameObject sourceButton;
	public Vector2 buttonDelta;
	public PageMarker m_pageMarker;
    
    public bool m_bCheckIfAvatarIsInTeamBeforeDelete = true;

	public RectTransform marker;

	/// <summary>
	/// Receives the list object held by AvatarManager rather than a copy, so removals done by the
	/// manager show up here.
	/// </summary>
	private List<AvatarManager.AvatarEntry> m_allAvatars = new List<AvatarManager.AvatarEntry>();
	
	/// <summary>
	/// Indexed [column, row]; built once in Awake and reused for every page.
	/// </summary>
	private GameObject[,] m_buttons;

	private int m_numPages;
	/// <summary>
	/// Slot of the marker within the current page, from 0 to m_buttonCount - 1; the avatar's list
	/// index is m_currentPage * maxCols * maxRows + m_currentIndex.
	/// </summary>
	private int m_currentIndex;
	private int m_currentPage;
	/// <summary>
	/// Number of filled slots on the shown page, set by FillButtons; every page but the last is
	/// full.
	/// </summary>
	private int m_buttonCount;
	/// <summary>
	/// A list index, not a slot, because FillButtons binds each button to the full list index.
	/// </summary>
	private int m_selectedIndex;

	private bool m_active;
	/// <summary>
	/// Set by a pick, a cancel or an emptied list so that the next Update hides the panel.
	/// </summary>
	private bool m_exit;
    /// <summary>
    /// A yes/no delete prompt is open; input and clicks are ignored until it finishes.
    /// </summary>
    private bool m_deleting;
	/// <summary>
	/// An OK-only notice is open; it blocks input the same way, and its result is not read.
	/// </summary>
	private bool m_bWaitingForConfirmation;

    public override void Awake()
    {
        base.Awake();

        // Must be allocated before CreateButtons fills it.
        m_buttons = new GameObject[maxCols, maxRows];
        CreateButtons();
        m_bCheckIfAvatarIsInTeamBeforeDelete = true;
    }

    public void ShowLoadPanel(bool value)
	{
		m_active = value;
        
		if(value)
		{
            m_oPanel.SetActive(true);
            // Runs first so m_numPages is known before FillButtons computes the button count.
            ReadAllAvatars();
            m_currentPage = 0;
            m_currentIndex = 0;
            FillButtons(m_currentPage);
            UpdateMarker();

            m_menuCanvas.OnEnable();

            m_aAnimator.SetTrigger("showPanel");
		}
		else
		{
			m_aAnimator.SetTrigger("hidePanel");
		}
        
        // The player camera is shown only while the panel is hidden.
        SceneSingleton<AvatarEditor>.Instance.ShowPlayerCamera(!value);
	}

	void Update()
	{
		if (m_bWaitingForConfirmation)
		{
			m_bWaitingForConfirmation = !SceneSingleton<ConfirmationMessage>.Instance.IsFinished();
			return;
		}
		else if(m_deleting)
        {
            if(SceneSingleton<ConfirmationMessage>.Instance.IsFinished())
            {
                m_deleting = false;
                if(SceneSingleton<ConfirmationMessage>.Instance.GetResult())
                {
                    // The dialog does not move the marker, so this flat index still names the
                    // avatar the prompt asked about.
                    SceneSingleton<AvatarManager>.Instance.DeleteEditorAvatar(m_allAvatars[m_currentPage*maxCols*maxRows + m_currentIndex].m_avatarName);

                    // Refreshes the page count after the removal.
                    ReadAllAvatars();

                    // With no avatars left the panel closes as a cancel instead of showing an
                    // empty grid.
                    if (m_allAvatars.Count == 0)
                    {
                        Singleton<EventManager>.Instance.TriggerEvent("AvatarSelectionCancel");
                        m_exit = true;
                        return;
                    }

                    // When the last item was deleted, the marker steps back one slot, or to the last
                    // slot of the page before if it sat on slot 0.
                    if (m_currentPage * maxCols * maxRows + m_currentIndex >= m_allAvatars.Count)
                    {
                        // Example with 25 slots per page: deleting the only avatar on page 1 (list
                        // index 25) leaves 25 avatars; 25 >= 25 and the slot is 0, so the marker
                        // goes to page 0, slot 24.
                        if (m_currentIndex == 0)
                        {
                            m_currentPage--;
                            m_currentIndex = maxCols * maxRows - 1;
                        }
                        else
                            m_currentIndex--;
                    }

                    FillButtons(m_currentPage);
                    UpdateMarker();
                }
            }
        }
		else if(m_exit)
		{
			m_exit = false;
			ShowLoadPanel(false);
		}
		else if(m_active)
		{
			if(SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionRepeating("UILeft"))
			{
				if(m_currentIndex == 0 && m_currentPage > 0)
				{
					PageUp();
					// Pages before the last are always full, so this lands on the last slot of the
					// previous page.
					m_currentIndex = m_buttonCount - 1;
				}
				else
				{
					// Wraps inside the page; on the first page slot 0 wraps to the last filled
					// slot, e.g. slot 24 of 25.
					m_currentIndex = (m_currentIndex - 1 + m_buttonCount) % m_buttonCount;
				}
				UpdateMarker();
			}
			else if(SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionRepeating("UIRight"))
			{
				if(m_currentIndex == m_buttonCount - 1 && m_currentPage < m_numPages - 1)
				{
					PageDown();
					m_currentIndex = 0;
				}
				else
				{
					// On the last slot of the last page this wraps to slot 0.
					m_currentIndex = (m_currentIndex + 1 + m_buttonCount) % m_buttonCount;
				}
				UpdateMarker();
			}
			else if(SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionRepeating("UIDown"))
			{
				// Integer division already yields the row, e.g. slot 22 with 5 columns is row 4;
				// this branch runs only on the bottom row.
				if(Mathf.CeilToInt(m_currentIndex / maxCols) == maxRows - 1)
				{
					// Moves to the same column in the top row, and PageDown then clamps it to the
					// next page's filled slots; on the last page PageDown does nothing, so the
					// marker wraps to the top row of the same page.
					m_currentIndex -= maxCols * (maxRows - 1);
					PageDown();
				}
				else
				{
					// Clamps to the last filled slot of a partial page, e.g. 12 buttons and slot 8
					// give min(13, 11) = 11.
					m_currentIndex = Mathf.Min(m_currentIndex + maxCols, m_buttonCount - 1);
				}
				UpdateMarker();
			}
			else if(SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionRepeating("UIUp"))
			{
				if(m_currentIndex < maxCols)
				{
					// Lands in the same column of the bottom row of the previous, full page; on
					// the first page the marker stays where it is.
					if(PageUp())
					{
						m_currentIndex += maxCols * (maxRows - 1);
					}
				}
				else 
				{
					// Here m_currentIndex >= maxCols, so this is simply one row up.
					m_currentIndex = (m_currentIndex - maxCols + m_buttonCount) % m_buttonCount;
				}
				UpdateMarker();
			}
			else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIPageDown"))
			{
				if(PageDown())
				{
					AudioHelper.PlayUIMove();
					UpdateMarker();
				}
			}
			else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIPageUp"))
			{
				if(PageUp())
				{
					AudioHelper.PlayUIMove();
					UpdateMarker();
				}
			}
			else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UICancel"))
			{
				Singleton<EventManager>.Instance.TriggerEvent("AvatarSelectionCancel");
				m_exit = true;
			}
            else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIDelete"))
            {
                AvatarManager.AvatarEntry selectedAvatar = m_allAvatars[m_currentPage * maxCols * maxRows + m_currentIndex];
                // An avatar that a team uses is not deleted; an OK-only notice naming the team is
                // shown instead.
                var team = SceneSingleton<SoccerTeamManager>.Instance.getTeamWithAvatar(selectedAvatar.m_avatarType, selectedAvatar.m_avatarName);
                // getTranslationWithParams reads these parameters to fill in the message text.
                Singleton<LocalizationGlobalParameters>.Instance.SetParam("AvatarName", selectedAvatar.m_avatarName);
				if (team != null)
				{
					Singleton<LocalizationGlobalParameters>.Instance.SetParam("TeamName", team.m_oName);
					SceneSingleton<ConfirmationMessage>.Instance.AddMessage(UnityUtils.getTranslationWithParams("editor/cantDeleteAvatar"), ConfirmationMessage.ConfirmationButtons.Ok);
					m_bWaitingForConfirmation = true;
				}
				else
				{
					SceneSingleton<ConfirmationMessage>.Instance.AddMessage(UnityUtils.getTranslationWithParams("editor/deleteAvatar"), null, ConfirmationMessage.ConfirmationButtons.YesNo);
					m_deleting = true;
				}
			}
		}
	}

    /// <summary>
    /// Maps the slot to a cell row by row, e.g. slot 7 with 5 columns is column 2, row 1, then
    /// moves the marker there and makes that button the EventSystem selection.
    /// </summary>
    private void UpdateMarker()
    {
        int col = m_currentIndex%maxCols;
        int row = m_currentIndex/maxCols;

		marker.transform.position = m_buttons[col, row].transform.position;
		EventSystem.current.SetSelectedGameObject(m_buttons[col, row]);
    }

	public void OnButtonPressed(int selectedIndex)
	{
		// Clicks that arrive while a dialog is open are dropped.
		if(m_deleting || m_bWaitingForConfirmation)
			return;

		AudioHelper.PlayUISelect();
		m_selectedIndex = selectedIndex;
		Singleton<EventManager>.Instance.TriggerEvent("AvatarSelectionDone");
		m_exit = true;
	}

	private bool PageDown()
	{
		// Clamps at the last page; when already there it returns false without refilling.
		int nNewPage = Mathf.Min(m_numPages - 1, m_currentPage + 1);

		if(nNewPage != m_currentPage)
		{
			m_currentPage = nNewPage;
			FillButtons(m_currentPage);
            // The next page may be a partial last page, so the slot is pulled back inside it.
            m_currentIndex = Mathf.Min(m_currentIndex, m_buttonCount-1);
			return true;
		}

        return false;
	}

	private bool PageUp()
	{
		// No slot clamp is needed because every earlier page is full.
		if(m_currentPage > 0)
		{ 
			m_currentPage--;
			FillButtons(m_currentPage);
			return true;
		}

		return false;
	}

	public string GetSelectedName()
	{
        // Valid only after OnButtonPressed has stored an index that the list still holds.
        return m_allAvatars[m_selectedIndex].m_avatarName;
	}

    public AvatarData GetSelectedAvatar()
    {
        return m_allAvatars[m_selectedIndex].m_avatarData;
    }

    public AvatarManager.AvatarEntry GetSelectedAvatarEntry()
    {
        return m_allAvatars[m_selectedIndex];
    }

	private void ReadAllAvatars()
    {
        SceneSingleton<AvatarManager>.Instance.GetEditorAvatars(ref m_allAvatars);
        // Divides as float before rounding up, e.g. 26 avatars with 25 slots give 2 pages, and 0
        // avatars give 0 pages.
        m_numPages = Mathf.CeilToInt(m_allAvatars.Count / (float)(maxRows * maxCols));
	}

	private void CreateButtons()
	{
		for(int r = 0; r < maxRows; r++)
		{
			for(int c = 0; c < maxCols; c++)
			{
				GameObject oBtn = GameObject.Instantiate(sourceButton, sourceButton.transform.parent);
				m_buttons[c, r] = oBtn;
				// Offsets by buttonDelta per column and row, e.g. a delta of (100, -120) puts
				// column 2, row 1 at +200, -120 from the template.
				oBtn.transform.position = sourceButton.transform.position + new Vector3(buttonDelta.x * c, buttonDelta.y * r, 0.0f);
				oBtn.SetActive(false);
                oBtn.name = "Button" + r + "-" + c;
			}
		}
		// The template stays hidden; only the clones are shown.
		sourceButton.gameObject.SetActive(false);
	}

	private void FillButtons(int page)
	{
		// The last page holds the remainder, e.g. 27 avatars on page 1 give 27 - 25 = 2 buttons.
		if(page < m_numPages - 1)
		{
			m_buttonCount = maxCols*maxRows;
		}
		else
		{
            m_buttonCount = m_allAvatars.Count - (maxCols*maxRows) * page;
		}

		m_pageMarker.UpdateMarker(m_currentPage, m_numPages);

		for(int c = 0; c < maxCols; c++)
		{
			for(int r = 0; r < maxRows; r++)
			{
				// Same row-by-row order that the marker math uses.
				int avatarIndex = page * (maxCols * maxRows) + (r*maxCols) + c;
                if(avatarIndex < m_allAvatars.Count)
				{
                    GameObject oBtn = m_buttons[c, r];
                    oBtn.SetActive(true);

                    SuperAvatar avatar = oBtn.GetComponentInChildren<SuperAvatar>();

                    avatar.SetAvatarData(m_allAvatars[avatarIndex].m_avatarData, false, true, true);
                    avatar.GetComponent<AvatarTextureController>().render(false);
                    oBtn.GetComponentInChildren<TextMeshProUGUI>().text = m_allAvatars[avatarIndex].m_avatarName;

                    // Buttons are reused across pages, so the old listener is removed before this
                    // page's avatar is bound.
                    oBtn.GetComponent<Button>().onClick.RemoveAllListeners();
                    // avatarIndex is declared inside the loop, so each closure captures its own
                    // value.
                    oBtn.GetComponent<Button>().onClick.AddListener(() => { this.OnButtonPressed(avatarIndex); });
                }
                else
				{
					// Slots past the end of the list are hidden.
					m_buttons[c, r].SetActive(false);
				}
			}
		}
	}
}
