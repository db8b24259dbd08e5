/*
 * Drives the on-screen prompt bar. Start finds one child per Button flag by name, and setButtons
 * shows exactly the children whose bits are set. Update swaps between gamepad glyphs
 * (MenuNavigationButton) and keyboard glyphs (MenuNavigationKey), depending on whether player 0
 * has a keyboard. setButtons does nothing until Start has filled the child table.
 */
using Rewired;
using System;
using UnityEngine;
using TMPro;

public class MenuNavigation : SceneSingleton<MenuNavigation>
{
    /// <summary>
    /// Each value is a single bit, 1 &lt;&lt; i, in declaration order, so a flag's bit index
    /// matches its position in Enum.GetNames. Start relies on this to build m_aoButtons.
    /// </summary>
    [Flags]
    public enum Button
    {
        Continue                = (1 << 0),
        Back                    = (1 << 1),
        ControlMode             = (1 << 2),
        Revert                  = (1 << 3),
        EditName				= (1 << 4),
        Favorite				= (1 << 5),
        Numbers					= (1 << 6),
        ChangePlayer			= (1 << 7),
        Move				    = (1 << 8),
        DuplicateAndEdit        = (1 << 9),
        ChallengeInfo           = (1 << 10),
        SeeAllFixtures          = (1 << 11),
        Random                  = (1 << 12),
        Change                  = (1 << 13),
        Select                  = (1 << 14),
        Delete                  = (1 << 15),
        SelectWithA             = (1 << 16),
        Previous                = (1 << 17),
        Next                    = (1 << 18),
        SwapGK                  = (1 << 19),
        RandomWithY             = (1 << 20),
        CopyColor               = (1 << 21),
        PasteColor              = (1 << 22),
        OpenColorPicker         = (1 << 23),
        Apply                   = (1 << 24)
    }

    /// <summary>
    /// Indexed by bit position; an entry is null when no child carries that flag's name.
    /// </summary>
    private Transform[]                     m_aoButtons;
    private Button                          m_iVisibleMask;

    private MenuNavigationButton[]          m_aoGamepadButtons;
    private MenuNavigationKey[]             m_aoKeys;

    private bool                            m_bInitialized;
    private bool                            m_bGamepadOrKeyboard;

    public void Start()
    {
        {
            // Enum.GetNames returns names sorted by value, so entry i is the name of flag 1 << i.
            String[] sNames = Enum.GetNames(typeof(Button));

            m_aoButtons = new Transform[sNames.Length];

            for(int i = 0; i < sNames.Length; i++)
            {
                m_aoButtons[i] = UnityUtils.findChild(base.transform, sNames[i], int.MaxValue);
            }
        }

        // Without includeInactive, GetComponentsInChildren returns only components on active
        // objects, so glyphs inactive at Start are never toggled later.
        m_aoGamepadButtons = base.GetComponentsInChildren<MenuNavigationButton>();
        m_aoKeys = base.GetComponentsInChildren<MenuNavigationKey>();
    }

    public void setButtons(Button iButtonFlags)
    {
        if(m_aoButtons == null)
        {
            return;
        }

        // The mask is stored only after Start has run; earlier calls leave getButtons unchanged.
        m_iVisibleMask = iButtonFlags;

        for(int i = 0; i < m_aoButtons.Length; i++)
        {
            if(m_aoButtons[i] ==  null)
            {
                continue;
            }

            // Example: Back | ControlMode is 0b110, which activates indices 1 and 2 and
            // deactivates every other found child.
            bool bActive = ((1 << i) & (int)iButtonFlags) != 0;

            m_aoButtons[i].gameObject.SetActive(bActive);
        }
    }

    public Button getButtons()
    {
        return m_iVisibleMask;
    }

    public bool getIsVisible(Button iButtonFlags)
    {
        // True if any of the given flags is visible, not all of them.
        return (m_iVisibleMask & iButtonFlags) != 0;
    }

    private void Update()
    {
        if (!SceneSingleton<RewiredManager>.Instance.HasMenuPlayer())
            return;

        bool bGamepadOrKeyboardNew = SceneSingleton<RewiredManager>.Instance.GetPlayer(0).controllers.hasKeyboard;

        // The first pass is forced by m_bInitialized; after that, glyphs change only when player 0
        // gains or loses a keyboard.
        if (!m_bInitialized || bGamepadOrKeyboardNew != m_bGamepadOrKeyboard)
        {
            m_bInitialized = true;
            m_bGamepadOrKeyboard = bGamepadOrKeyboardNew;

            for (int i = 0; i < m_aoGamepadButtons.Length; ++i)
            {
                m_aoGamepadButtons[i].gameObject.SetActive(!m_bGamepadOrKeyboard);
            }

            for (int i = 0; i < m_aoKeys.Length; ++i)
            {
                m_aoKeys[i].gameObject.SetActive(m_bGamepadOrKeyboard);
            }
        }
    }
}
