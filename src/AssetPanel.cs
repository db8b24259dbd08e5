/*
 * Builds a paged grid of AssetButtons for one avatar control and writes the picked asset back to
 * the current avatar. InitPanel must run first: it loads the resource lists, completes the 1-based
 * m_order display order, finds child panels and clones the reference button into one page of
 * slots. ActivatePanel then reads which asset the avatar uses, moves to the page holding it and
 * fills the slots, while Update turns menu input into page changes and highlight moves. Picking a
 * button writes the asset and any linked asset, then cascades through the child panels so their
 * controls are applied again.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AssetPanel : MonoBehaviour
{
    #region Structs
    [Serializable]
    public struct ModifierControls
    {
        public ModifierSliderType modifierType;
        public string avatarControlName;
    }
    #endregion

    #region Public Variables
    /// <summary>
    /// maxColumns*maxRows is both the number of buttons per page and the most slots CreateButtons
    /// ever makes.
    /// </summary>
    public int maxColumns = 5;
    public int maxRows = 4;
    /// <summary>
    /// Offset between neighbouring slots measured from the reference button: x per column, y per
    /// row, with negative y placing rows downward.
    /// </summary>
    public Vector2 gap = new Vector2(110, -110);
    /// <summary>
    /// 1-based resource positions in display order; slot s on page p shows resource
    /// m_order[p*perPage+s]-1.
    /// </summary>
    public List<int> m_order = new List<int>();
    public string avatarControlName;                // Control related to the subsection. It must be this panel 'cause we move between asset panels of different controls, this because the selected asset control is attached to this panel and be shared by all derived ones.
    /// <summary>
    /// When set, the avatar stores this control as a float index instead of an asset name.
    /// </summary>
    public bool m_assetIsIndex;
    public AssetButton referenceButton;
    /// <summary>
    /// Marker image that is reparented onto the button of the asset in use.
    /// </summary>
    public Image selected;
    public PageMarker m_pageMarker;
    
    [Header("Linked")]
    public string m_avatarControlName_LINKED;       // Asset control name of the asset that will be set to the avatar along with the current one.

    public ModifierControls[] allowedModifiers;     // Sliders types that will be shown
    #endregion

    #region Private Variables
    private int m_iCurrentPage;
    private int m_iButtonsPerPage;
    private int m_iNumPages;
    private int m_iButtonCount;
    private List<AssetButton> m_aoButtonList = new List<AssetButton>();
    private AssetButton m_oHighlightedButton;
    /// <summary>
    /// Set by OnHighlighted when the highlighted button changes; makes Update skip directional
    /// input once.
    /// </summary>
    private bool m_bJustHighlighted;
    /// <summary>
    /// Set by ActivatePanel so the next Update highlights the button of the current asset.
    /// </summary>
    private bool m_bJustEntered;

    /// <summary>
    /// Index into the avatar-side resource list of the asset in use, or -1 when nothing matches.
    /// </summary>
    private int m_iCurrentAssetIndex = -1;

    private AvatarResources.AvatarResource m_oAssetResource;
    private AvatarResources.AvatarResource m_oAssetResource_LINKED;
    /// <summary>
    /// Lists from GetResourceList(true), used only for thumbnails; avatar-side assets come from
    /// GetResourceList(false) at the same index.
    /// </summary>
    private UnityEngine.Object[] m_aoAssetsToShow;
    private UnityEngine.Object[] m_aoAssetsToShow_LINKED;
    private List<AssetPanel> m_aoChildPanels = new List<AssetPanel>();
    #endregion

    #region Functions
    /// Initiates the asset panel
    public void InitPanel()
    {
        // Get the resource we'll use
        m_oAssetResource = SceneSingleton<AvatarResources>.Instance.GetAssetResource(avatarControlName);
        m_aoAssetsToShow = m_oAssetResource.GetResourceList(true);

        if (!UnityUtils.isNullOrEmpty(m_avatarControlName_LINKED))
        {
            m_oAssetResource_LINKED = SceneSingleton<AvatarResources>.Instance.GetAssetResource(m_avatarControlName_LINKED);
            m_aoAssetsToShow_LINKED = m_oAssetResource_LINKED.GetResourceList(true);
        }

        // Existing entries are kept and never duplicated. Example: with 4 resources and m_order
        // set to [3], the result is [3, 1, 2, 4], so resource 2 is shown first.
        for (int i = 0; i < m_oAssetResource.GetResourceListCount(); ++i)
        {
            if (m_order.IndexOf(i + 1) < 0)
                m_order.Add(i + 1);
        }

        //Updating AssetPanel-children relations
        string[] childControls = m_oAssetResource.GetChildControls().ToArray();
        foreach (string childControlName in childControls)
        {
            // A null result is kept in the list and skipped later in SetAssetToAvatar.
            m_aoChildPanels.Add(SceneSingleton<AvatarEditor>.Instance.GetAssetPanel(childControlName));
        }

        // Setup the page variables
        m_iButtonsPerPage = maxRows * maxColumns;
        // Example: 23 resources at 20 per page gives CeilToInt(1.15) = 2 pages.
        m_iNumPages = Mathf.CeilToInt((float)m_oAssetResource.GetResourceListCount() / m_iButtonsPerPage);
        CreateButtons();
    }

    /// Creates the required buttons.
    private void CreateButtons()
    {
        // Only one page of buttons is ever created; UpdateButtons reuses them for every page.
        for (int i = 0; i < Mathf.Min(m_iButtonsPerPage, m_oAssetResource.GetResourceListCount()); ++i)
        {
            var newButton = Instantiate(referenceButton, referenceButton.transform.parent);
            m_aoButtonList.Add(newButton);

            // The lambda captures this iteration's newButton, so each click reports its own
            // button.
            newButton.GetComponent<Button>().onClick.AddListener(() => OnButtonPressed(newButton));

            int row = (m_aoButtonList.Count - 1) / maxColumns;      // 0, 0, 0, 0, 0, 1, 1, 1, 1, 1, 2, 2, 2, 2, 2, ...
            int col = (m_aoButtonList.Count - 1) % maxColumns;      // 0, 1, 2, 3, 4, 0, 1, 2, 3, 4, 0, 1, 2, 3, 4, ...

            Vector3 positionAddition = new Vector3(gap.x * col, gap.y * row, 0);
            // Example with the default gap: the 7th button is row 1, col 1, placed 110 right of
            // and 110 below the reference button.
            newButton.GetComponent<RectTransform>().localPosition = referenceButton.GetComponent<RectTransform>().localPosition + positionAddition;
        }
        referenceButton.gameObject.SetActive(false);
    }

    /// Refreshes the buttons with the current state.
    private void UpdateButtons()
    {
        // Everything is hidden first so that unused slots and the marker from the previous page do
        // not stay visible.
        selected.gameObject.SetActive(false);
        foreach (var button in m_aoButtonList)
        {
            button.gameObject.SetActive(false);
        }

        int pageAssetIndex = m_iCurrentPage * m_iButtonsPerPage; //start at 0 offset of our page
        // Example: 23 resources on page 1 start at 20, and Min(20, 3) leaves 3 active slots.
        m_iButtonCount = Mathf.Min(m_iButtonsPerPage, m_oAssetResource.GetResourceListCount() - pageAssetIndex); //the current amount of buttons in use
        for (int i = 0; i < m_iButtonCount; ++i)
        {
            int resourceIndex = pageAssetIndex + i;
            // Maps the slot position through the display order into a 0-based resource index.
            resourceIndex = m_order[resourceIndex] - 1;
            UnityEngine.Object thumbnail = m_oAssetResource.GetThumbnail(m_aoAssetsToShow[resourceIndex]);
            m_aoButtonList[i].SetAsset(thumbnail, m_oAssetResource.GetResourceList(false)[resourceIndex]);
            m_aoButtonList[i].gameObject.SetActive(true);

            //Linked resources
            if (!UnityUtils.isNullOrEmpty(m_avatarControlName_LINKED))
            {
                UnityEngine.Object thumbnail_LINKED = m_oAssetResource_LINKED.GetThumbnail(m_aoAssetsToShow_LINKED[resourceIndex]);      //  resourceIndex is the index of the cloath wanted
                // The linked asset goes to the second AssetButton component on the same slot
                // object and is read at the same resourceIndex as the main list.
                m_aoButtonList[i].GetComponents<AssetButton>()[1].SetAsset(thumbnail_LINKED,
                    m_oAssetResource_LINKED.GetResourceList(false)[resourceIndex]);
            }

            // The marker is placed only when the asset in use lies on this page.
            if (resourceIndex == m_iCurrentAssetIndex)
                SetSelected(m_aoButtonList[i].GetComponent<RectTransform>());
        }
    }

    /// Called when the asset panel is activated.
    public void ActivatePanel()
    {
        m_oAssetResource = SceneSingleton<AvatarResources>.Instance.GetAssetResource(avatarControlName);

        SceneSingleton<AvatarEditor>.Instance.SetupModifiers(allowedModifiers);
        // Order matters: the page is derived from the current index, and UpdateButtons needs the
        // page to fill the slots and place the marker.
        UpdateCurrentAssetIndex();
        UpdateCurrentPage();
        UpdateButtons();
        m_bJustEntered = true;
    }

    /// Re-checks the avatar to see what the currently used item is.
    private void UpdateCurrentAssetIndex()
    {
        UnityEngine.Object[] resources = m_oAssetResource.GetResourceList(false); // only care about what the avatar can equip

        if (m_assetIsIndex)
        {
            // Index mode: the avatar's float is truncated to an int and used as the index
            // directly.
            m_iCurrentAssetIndex = (int)SceneSingleton<AvatarEditor>.Instance.m_oCurrentAvatar.GetFloat(avatarControlName);
            return;
        }
        string avatarCurrentAsset = SceneSingleton<AvatarEditor>.Instance.m_oCurrentAvatar.GetAsset(avatarControlName);

        m_iCurrentAssetIndex = -1;
        for (int i = 0; i < resources.Length; ++i)
        {
            // A null resource entry stands for nothing equipped and matches an empty asset name;
            // the first match wins.
            if ((resources[i] != null && resources[i].name == avatarCurrentAsset) || (resources[i] == null && avatarCurrentAsset == ""))
            {
                m_iCurrentAssetIndex = i;
                return;
            }
        }
    }

    /// Re-setups the current page based on the asset index
    private void UpdateCurrentPage()
    {
        // Example: an asset at position 21 of m_order gives 21 / 20 = page 1. With no asset (-1),
        // IndexOf(0) is normally -1, and integer division rounds toward zero, so the result is
        // page 0.
        m_iCurrentPage = m_order.IndexOf(m_iCurrentAssetIndex + 1) / (maxRows * maxColumns);
        UpdatePageMarker();
    }

    /// Called when an item has been picked.
    public void OnButtonPressed(AssetButton button)
    {
        if (m_assetIsIndex)
        {
            // This must be set before SetAssetToAvatar, which writes m_iCurrentAssetIndex to the
            // avatar in index mode.
            m_iCurrentAssetIndex = m_order[m_iCurrentPage * m_iButtonsPerPage + UnityUtils.getIndexOfPointer<AssetButton>(m_aoButtonList, button)] - 1;
        }
        SetAssetToAvatar(button.getAssetName());

        if (m_avatarControlName_LINKED.Length > 0)
        {
            // Same slot-to-resource mapping as UpdateButtons, so the linked asset matches what the
            // pressed button displays.
            int resourceIndex = m_order[(m_iCurrentPage * m_iButtonsPerPage) +
                                UnityUtils.getIndexOfPointer<AssetButton>(m_aoButtonList, button)] - 1;

            UnityEngine.Object asset = m_oAssetResource_LINKED.GetResourceList(false)[resourceIndex];

            SceneSingleton<AvatarEditor>.Instance.m_oCurrentAvatar.SetAsset(m_avatarControlName_LINKED,
                asset != null ? asset.name : "");
        }

        // Re-read from the avatar so the stored index reflects what was actually written.
        UpdateCurrentAssetIndex();
        SetSelected(button.GetComponent<RectTransform>());
    }

    private void SetAssetToAvatar(string asset)
    {
        if (m_assetIsIndex)
        {
            int resourceIndex = m_iCurrentAssetIndex;
            // The index is written as the float and its string form is sent as the asset argument
            // to UpdateChildControls.
            SceneSingleton<AvatarEditor>.Instance.m_oCurrentAvatar.SetFloat(avatarControlName, resourceIndex);
            asset = resourceIndex.ToString();
        }
        else
        {
            SceneSingleton<AvatarEditor>.Instance.m_oCurrentAvatar.SetAsset(avatarControlName, asset);
        }
        // Runs before the child panels' UpdateAssets; each child then calls its own
        // SetAssetToAvatar, so the update passes down the whole panel hierarchy.
        SceneSingleton<AvatarResources>.Instance.UpdateChildControls(avatarControlName, asset);

        //update children asset panels
        foreach (AssetPanel panel in m_aoChildPanels)
        {
            if(panel != null)
                panel.UpdateAssets();
        }
    }

    private void UpdateAssets()
    {
        m_oAssetResource = SceneSingleton<AvatarResources>.Instance.GetAssetResource(avatarControlName);
        UpdateCurrentAssetIndex();
        UnityEngine.Object[] assets = m_oAssetResource.GetResourceList(false);
        // If the avatar's asset is not in the list, the first entry is applied instead, so
        // resource index 0 must exist.
        if(m_iCurrentAssetIndex == -1)
        {
            m_iCurrentAssetIndex = 0;
        }
        // A null entry is written as an empty name.
        SetAssetToAvatar(assets[m_iCurrentAssetIndex] != null? assets[m_iCurrentAssetIndex].name : "");
    }

    /// Sets the currently selected/used item marker.
    private void SetSelected(RectTransform rt)
    {
        selected.gameObject.SetActive(true);
        UnityUtils.setParent(selected.rectTransform, rt, reset:true, stretchX:true, stretchY:true);
        selected.transform.localPosition = Vector3.zero;
        selected.transform.localScale = Vector3.one;
        // Sibling index 0 puts the marker first among the button's children, so UI draws it
        // beneath them.
        selected.transform.SetSiblingIndex(0);
    }

    /// Checks for input from the player
    public void Update()
    {
        int pageDirection = 0; //No change, 1 right, -1 left
        // This falls back to slot 0 when no visible button is highlighted.
        int oldButtonIndex = GetHighlightedButtonIndex();
        int highlightAbleIndex = oldButtonIndex;

        if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIPageDown"))
        {
            pageDirection = 1;
        }

        else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionRepeating("UILeft") && !m_bJustHighlighted)
        {
            // Example on a 5x4 grid: Left on slot 0 of page 1 goes to page 0 and aims at slot 19.
            if (oldButtonIndex == 0 && m_iCurrentPage > 0)
            {
                pageDirection = -1;
                highlightAbleIndex = (maxColumns * maxRows) - 1;
            }
            else if (oldButtonIndex % maxColumns == 0 && oldButtonIndex > 0)
            {
                // Left from the first column of a row other than the first steps to the last slot
                // of the previous row, e.g. 5 to 4.
                highlightAbleIndex -= 1;
            }
        }

        else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionRepeating("UIRight") && !m_bJustHighlighted)
        {
            // Right on the last active button goes to slot 0 of the next page; from the last
            // column it steps to the first slot of the next row, e.g. 4 to 5.
            if (oldButtonIndex == m_iButtonCount - 1 && m_iCurrentPage < m_iNumPages - 1)
            {
                pageDirection = 1;
                highlightAbleIndex = 0;
            }
            else if (oldButtonIndex < m_iButtonCount - 1 && oldButtonIndex % maxColumns == maxColumns - 1)
            {
                highlightAbleIndex += 1;
            }
        }

        else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIDown") &&
                 (oldButtonIndex / maxColumns == maxRows - 1) && !m_bJustHighlighted)
        {
            pageDirection = 1;
            // Down on the bottom row: with pageDirection 1 this subtracts maxColumns*(maxRows-1),
            // so slot 17 becomes slot 2 on the next page.
            highlightAbleIndex += maxColumns * (maxRows - 1) * -pageDirection;
        }

        else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIPageUp"))
        {
            pageDirection = -1;
        }

        else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIUp") &&
                 oldButtonIndex < maxColumns && !m_bJustHighlighted)
        {
            pageDirection = -1;
            // Up on the top row adds the same amount, so slot 2 becomes slot 17 on the previous
            // page.
            highlightAbleIndex += maxColumns * (maxRows - 1) * -pageDirection;
        }

        // Cleared every frame, so a highlight change blocks directional moves for one Update only.
        m_bJustHighlighted = false;

        if (pageDirection != 0)
        {
            int wantedPage = m_iCurrentPage + pageDirection;
            // An out-of-range page is ignored, and highlightAbleIndex is dropped with it.
            if (wantedPage >= 0 && wantedPage < m_iNumPages)
            {
                ChangePage(wantedPage);
                // If the target slot is inactive on the new page because it has fewer buttons,
                // slot 0 is highlighted instead.
                HightlightButton(m_aoButtonList[highlightAbleIndex].gameObject.activeSelf ? m_aoButtonList[highlightAbleIndex].gameObject : m_aoButtonList[0].gameObject);

            }
        }

        else if (highlightAbleIndex != oldButtonIndex)
            HightlightButton(m_aoButtonList[highlightAbleIndex].gameObject.activeSelf ? m_aoButtonList[highlightAbleIndex].gameObject : m_aoButtonList[0].gameObject);

        if (m_bJustEntered)
        {
            m_bJustEntered = false;
            if (m_iCurrentAssetIndex < 0)
            {
                DebugManager.LogPlus("No asset in avatar. Cannot highlight button.");
                return;
            }

            // Example: an asset at m_order position 21 with 20 per page lands on slot 1;
            // ActivatePanel has already moved to that page.
            int iButton = m_order.IndexOf(m_iCurrentAssetIndex + 1) % m_iButtonsPerPage;
            if (iButton < m_aoButtonList.Count && iButton >= 0)
            {
                HightlightButton(m_aoButtonList[iButton].gameObject);
            }
        }
    }

    /// Returns the index of the currently highlighted item.
    private int GetHighlightedButtonIndex()
    {
        for (int i = 0; i < m_aoButtonList.Count; ++i)
        {
            if (m_aoButtonList[i].gameObject.activeSelf && m_aoButtonList[i] == m_oHighlightedButton)
            {
                return i;
            }
        }
        return 0;
    }

    /// Changes the page.
    private void ChangePage(int wantedPage)
    {
        m_iCurrentPage = wantedPage;
        UpdatePageMarker();
        UpdateButtons();
    }

    /// Refreshes the page marker.
    private void UpdatePageMarker()
    {
        m_pageMarker.UpdateMarker(m_iCurrentPage, m_iNumPages);
    }

    /// Called when an item is highlighted.
    public void OnHighlighted(AssetButton button)
    {
        // The flag is set only on a change, so reporting the same button again leaves input
        // handling alone.
        if (m_oHighlightedButton != button)
            m_bJustHighlighted = true;

        m_oHighlightedButton = button;
    }

    /// Clears and sets a new highlighted button.
    private void HightlightButton(GameObject go)
    {
        // SetSelectedGameObject does nothing for the object already selected, so clearing first
        // makes the selection events fire again.
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(go);
    }

    /// Shows the page marker again.
    public void OnEnable()
    {
        m_pageMarker.UpdateMarker(m_iCurrentPage, m_iNumPages);
    }

    /// Specifies that the page marker is hidden.
    public void OnDisable()
    {
        // Only hides the marker; OnEnable refreshes it with the stored page and page count when
        // the panel is enabled again.
        m_pageMarker.SetVisible(false);
    }
    #endregion
}
