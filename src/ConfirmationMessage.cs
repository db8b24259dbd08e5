/*
 * Shows modal messages one at a time and queues any that arrive while one is open. A dialog counts
 * as open while the screen is active. Each button records its result and starts a short countdown.
 * When the countdown ends, the callback runs and the next queued message is shown. Callers read
 * GetResult, GetSave or GetCancel from inside their callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using TMPro;

public class ConfirmationMessage : SceneSingleton<ConfirmationMessage>
{
	public enum ConfirmationButtons {YesNo, Ok, SaveIgnoreCancel, None};

	struct MessageToShow
	{
		public string m_message;
		public UnityAction m_action;
		public ConfirmationButtons m_mode;

		public MessageToShow(string message, UnityAction action, ConfirmationButtons mode)
		{
			m_message = message;
			m_action = action;
			m_mode = mode;
		}
	}


	public GameObject m_screen;
	public TextMeshProUGUI m_message;
	public GameObject m_buttonsYesNo;
	public GameObject m_buttonsOk;
    public GameObject m_buttonsSaveIgnoreCancel;
	private UnityEvent m_event = new UnityEvent ();
	private bool m_result;
	private bool m_canceled;
	private bool m_save;

	/// <summary>
	/// -1 means no close is pending. Hide sets it to 1, and HideNow runs on the second Update after
	/// that.
	/// </summary>
	private int m_iHideCowntDown = -1;

	private List<MessageToShow> m_messages = new List<MessageToShow>();

	private ConfirmationButtons m_lastMessageMode = ConfirmationButtons.None;

	public void AddMessage(string message, ConfirmationButtons mode)
	{
		AddMessage(message, null, mode);
	}

	public void AddMessage(string message, UnityAction action)
	{
		AddMessage(message, action, ConfirmationButtons.YesNo);
	}

	public void AddMessage(string message, UnityAction action = null, ConfirmationButtons mode = ConfirmationButtons.YesNo)
	{
		// A message shows at once when nothing is open. Otherwise it waits in arrival order.
		if (IsFinished())
		{
			ShowMessage(message, action, mode);
		}
		else
		{
			m_messages.Add(
				new MessageToShow(message, action, mode)
			);
		}
	}

	private void ShowMessage(string message, UnityAction action = null, ConfirmationButtons mode = ConfirmationButtons.YesNo)
	{
		if (action != null)
		{
			m_event.AddListener (action);
		}

		m_buttonsYesNo.SetActive (mode == ConfirmationButtons.YesNo);
		m_buttonsOk.SetActive (mode == ConfirmationButtons.Ok);
        if (m_buttonsSaveIgnoreCancel != null)
        {
            m_buttonsSaveIgnoreCancel.SetActive(mode == ConfirmationButtons.SaveIgnoreCancel);
        }
		m_screen.SetActive (true);
		m_message.text = message;
		m_lastMessageMode = mode;
	}

	private void Hide()
	{
		m_iHideCowntDown = 1;    
	}

	private void HideNow()
	{
		// The screen stays active when more messages wait, so the next one replaces the text
		// without the screen turning off.
		if (m_messages.Count == 0)
		{
			m_screen.SetActive (false);
		}

		// Listeners fire for every close path, including Cancel, so they must check GetResult,
		// GetSave or GetCancel. They are taken off first, so a dialog that one opens keeps its own.
		UnityEvent oEvent = m_event;
		m_event = new UnityEvent ();
		m_lastMessageMode = ConfirmationButtons.None;

		oEvent.Invoke ();

		oEvent.RemoveAllListeners ();

		CheckMoreMessages ();

	}

	public bool IsFinished()
	{
		return !m_screen.activeSelf;
	}

	public void Accept()
	{
		m_result = true;
		Hide ();
	}

	/// <summary>
	/// Cancel sets all three result flags. Accept changes only m_result, and Save and Ignore leave
	/// m_result unchanged.
	/// </summary>
	public void Cancel()
	{
		m_result = false;

		m_save = false;
		m_canceled = true;

		Hide ();
	}

	public void Save()
	{
		m_save = true;
		m_canceled = false;

		Hide ();
	}

	public void Ignore()
	{
		m_save = false;
		m_canceled = false;

		Hide ();
	}

	public bool GetResult()
	{
		return m_result;
	}

	public bool GetSave()
	{
		return m_save;
	}

	public bool GetCancel()
	{
		return m_canceled;
	}

	public void Update()
	{
		if (m_iHideCowntDown >= 0) 
		{
			if (m_iHideCowntDown == 0) 
			{
				m_iHideCowntDown = -1;
				HideNow();
			}
			m_iHideCowntDown--;
		}
		else if(!IsFinished())
		{
			// Cancel input only applies to Yes/No dialogs.
			if(SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UICancel") && m_lastMessageMode == ConfirmationButtons.YesNo)
			{
				Cancel();
			}
		}
		else
		{
			// Also shows any queued message once the screen is closed.
			CheckMoreMessages();
		}
	}

	public void CheckMoreMessages()
	{
		if (m_messages.Count > 0)
		{
			MessageToShow m = m_messages[0];
			ShowMessage(m.m_message, m.m_action, m.m_mode);
			m_lastMessageMode = m.m_mode;
			m_messages.RemoveAt(0);
		}
	}
}
