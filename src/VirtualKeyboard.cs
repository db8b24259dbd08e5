/*
 * Name entry by gamepad or keyboard. Awake labels one button per character of m_asLetters and
 * builds a parallel KeyCode list, so m_keys[i] types m_asLetters[i]. ShowKeyboard(true) backs up
 * the current text and plays the in animation. Update then turns physical keys and Rewired menu
 * actions into the same handlers the buttons call. Enter or Cancel raise NameEntered or NameCancel
 * and set m_bExit, so the next Update hides the keyboard. A three-state shift decides the case of
 * each typed letter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Anzu;
using UnityEngine.EventSystems;

/// To input letters with the gamepad
public class VirtualKeyboard : SceneSingleton<VirtualKeyboard>
{
    public int m_iNameLengthAllowed = 20;
    public GameObject m_oKeyboard;
    public Animator m_aKeyboard;
    public Button[] m_aoLetters;
    public Button m_oSpacebar;
    public Button m_oBackspace;
    public Button m_oShift;
    public Button m_oEnter;
    public TextMeshProUGUI m_oInputText;
    public GameObject[] m_aoShiftImages;

    public string m_asLetters;
    private string m_sText;
    private string m_sTextBackup;

    private List<KeyCode> m_keys = new List<KeyCode>();

    private bool m_bExit;
    private bool m_bActive;

    /// <summary>
    /// OFF types lowercase, ONE types one uppercase letter and then drops back to OFF, and DOWN
    /// keeps uppercase. NUM_STATES is the cycle length used by OnShiftPressed.
    /// </summary>
    public enum eShiftState
    {
        OFF,
        ONE,
        DOWN,
        NUM_STATES
    }
    /// <summary>
    /// Starting in ONE matches the uppercase labels set in Awake.
    /// </summary>
    private eShiftState m_eShiftState = eShiftState.ONE;  // Initial state if text is empty

    public override void Awake()
    {
        base.Awake();
        SetInputText("");
        // Characters with no button, and buttons with no character, are skipped; surplus buttons
        // are hidden below.
        for (int i = 0; i < m_asLetters.Length && i < m_aoLetters.Length; ++i)
        {
            Button oButton = m_aoLetters[i];
            string letter = m_asLetters.Substring(i, 1);
            oButton.GetComponentInChildren<TextMeshProUGUI>().text = letter.ToUpper();
            oButton.onClick.AddListener(
                () =>
                {
                    OnLetterPressed(letter);
                }
            );

            oButton.gameObject.SetActive(true);

            // Fill the array with the mapping for the KeyCode
            if (letter.ToUpper() == "Ñ")
            {
                m_keys.Add(KeyCode.Semicolon);
            }
            else if (letter == ".")
            {
                m_keys.Add(KeyCode.Period);
            }
            else if (letter == ",")
            {
                m_keys.Add(KeyCode.Comma);
            }
            else if (letter == "_")
            {
                m_keys.Add(KeyCode.Underscore);
            }
            else if (letter == "/")
            {
                m_keys.Add(KeyCode.Slash);
            }
            else
            {
                // Any other character must be a KeyCode name once uppercased, such as a letter;
                // otherwise Enum.Parse throws and Awake stops.
                m_keys.Add((KeyCode)Enum.Parse(typeof(KeyCode), letter.ToUpper()));
            }
        }

        if (m_aoLetters.Length > m_asLetters.Length)
        {
            for (int i = m_asLetters.Length; i < m_aoLetters.Length; i++)
            {
                m_aoLetters[i].gameObject.SetActive(false);
            }
        }

    }

    public void ShowKeyboard(bool value)
    {
        if (value)
        {
            m_sTextBackup = m_sText;
            // Empty text starts with a capital, while existing text continues in lowercase.
            SetShiftState(m_sText.Length == 0 ? eShiftState.ONE : eShiftState.OFF);
            m_oKeyboard.SetActive(value);
            m_aKeyboard.SetTrigger("keyboardIn");
            // Selecting Enter gives the gamepad a focused button straight away.
            EventSystem.current.SetSelectedGameObject(m_oEnter.gameObject);
            // Makes the next Update skip input, so the press that opened the keyboard is not read
            // as typing.
            m_justEntered = true;
        }
        else
        {
            // Hiding only plays the out animation; m_oKeyboard stays active.
            m_aKeyboard.SetTrigger("keyboardOut");
        }
        m_bActive = value;
    }

    public string GetInputText()
    {
        return m_sText;
    }

    public void SetInputText(string text)
    {
        m_sText = text;
        m_oInputText.text = m_sText;
    }

    private void AppendText(string text)
    {
        // Caps the length: with the default of 20, a 19-character name takes one more character
        // and a 20-character name takes none.
        if (m_sText.Length < m_iNameLengthAllowed)
        {
            SetInputText(m_sText + text);
        }
    }

    public void OnLetterPressed(string letter)
    {
        AppendText(m_eShiftState == eShiftState.OFF ? letter.ToLower() : letter.ToUpper());
        if (m_eShiftState == eShiftState.ONE)
        {
            SetShiftState(eShiftState.OFF);
        }
    }

    public void OnShiftPressed()
    {
        // Cycles OFF to ONE to DOWN and back to OFF.
        SetShiftState((eShiftState)(((int)m_eShiftState + 1) % (int)eShiftState.NUM_STATES));
    }

    public void SetShiftState(eShiftState newState)
    {
        if (m_eShiftState != newState)
        {
            // Uppercase-lowercase
            if (m_eShiftState == eShiftState.OFF)
            {
                for (int i = 0; i < m_asLetters.Length && i < m_aoLetters.Length; ++i)
                {
                    Button oButton = m_aoLetters[i];
                    string letter = m_asLetters.Substring(i, 1);
                    oButton.GetComponentInChildren<TextMeshProUGUI>().text = letter.ToUpper();
                }
            }
            else if (newState == eShiftState.OFF)
            {
                for (int i = 0; i < m_asLetters.Length && i < m_aoLetters.Length; ++i)
                {
                    Button oButton = m_aoLetters[i];
                    string letter = m_asLetters.Substring(i, 1);
                    oButton.GetComponentInChildren<TextMeshProUGUI>().text = letter.ToLower();
                }
            }

            m_eShiftState = newState;
            // Shift image i is shown when the state's value is i, so m_aoShiftImages must follow
            // the enum order.
            for (int i = 0; i < m_aoShiftImages.Length; ++i)
            {
                m_aoShiftImages[i].SetActive(m_eShiftState == (eShiftState)i);
            }
        }
    }

    public void OnSpacePressed()
    {
        // Blocks leading and repeated spaces. A space typed in OFF arms ONE, so the next word
        // starts with a capital.
        if (m_sText.Length > 0 && !m_sText.EndsWith(" "))
        {
            AppendText(" ");
            if (m_eShiftState == eShiftState.OFF)
            {
                SetShiftState(eShiftState.ONE);
            }
        }
    }

    public void OnBackspacePressed()
    {
        if (m_sText.Length > 0)
        {
            SetInputText(m_sText.Substring(0, m_sText.Length - 1));
            // Clearing the last character re-arms ONE, as for an empty name on opening.
            if (m_oInputText.text.Length == 0 && m_eShiftState == eShiftState.OFF)
            {
                SetShiftState(eShiftState.ONE);
            }
        }
    }

    public void OnEnterPressed()
    {
        if (!m_oEnter.interactable) return; // Condition in Update could be true and event be pending. This fixes the problem.

        // An empty name on confirm falls back to the text saved when the keyboard opened.
        if (m_sText.Length == 0)
        {
            m_sText = m_sTextBackup;
        }
        EventManager.Instance.TriggerEvent("NameEntered");
        // Hiding is deferred to the next Update.
        m_bExit = true;
    }

    public void OnCancelPressed()
    {
        m_sText = m_sTextBackup;
        EventManager.Instance.TriggerEvent("NameCancel");
        m_bExit = true;
    }

    bool m_justEntered;
    private void Update()
    {
        // Enter is usable only when there is some text and no exit is pending.
        m_oEnter.interactable = !m_bExit && m_sText.Length > 0;
        if (m_bExit)
        {
            m_bExit = false;
            ShowKeyboard(false);
        }
        else
        {
            if (m_bActive && !m_justEntered)
            {
                bool bWrite = false;
                // A held physical Shift forces DOWN. On release, the state returns to ONE for
                // empty text or OFF otherwise.
                if (Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift))
                {
                    SetShiftState(eShiftState.DOWN);
                }
                else if (Input.GetKeyUp(KeyCode.RightShift) || Input.GetKeyUp(KeyCode.LeftShift))
                {
                    SetShiftState(m_sText.Length == 0 ? eShiftState.ONE : eShiftState.OFF);
                }

                // Space, delete, confirm and letters are handled as one group per frame, in this
                // order.
                if (Input.GetKeyDown(KeyCode.Space))
                {
                    OnSpacePressed();
                }
                else if (Input.GetKeyDown(KeyCode.Backspace) || Input.GetKeyDown(KeyCode.Delete) || RewiredManager.Instance.GetMenuPlayerActionDown("UIDelete"))
                {
                    bWrite = true;
                    OnBackspacePressed();
                }
                else
                {
                    // The UIStart action confirms only when the keyboard's Enter or Return key is
                    // not also pressed this frame.
                    if (RewiredManager.Instance.GetMenuPlayerActionDown("UIStart") && !Input.GetKeyDown(KeyCode.KeypadEnter) && !Input.GetKeyDown(KeyCode.Return))
                    {
                        OnEnterPressed();
                    }
                    else
                    {
                        // Every letter key pressed in the same frame is typed, in m_keys order.
                        // The index also picks the matching character from m_asLetters.
                        for (int i = 0; i < m_keys.Count; i++)
                        {
                            if (Input.GetKeyDown(m_keys[i]))
                            {
                                OnLetterPressed(m_asLetters.Substring(i, 1));
                                bWrite = true;
                            }
                        }
                    }
                }

                // Cancel is checked only on frames where no letter or delete was handled, and it
                // does what OnCancelPressed does.
                if (!bWrite)
                {
                    if (RewiredManager.Instance.GetMenuPlayerActionDown("UICancel") || Input.GetKeyDown(KeyCode.Escape))
                    {
                        m_sText = m_sTextBackup;
                        EventManager.Instance.TriggerEvent("NameCancel");
                        m_bExit = true;
                    }
                }
            }
        }
        m_justEntered = false;
    }
}
