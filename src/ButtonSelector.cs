/*
 * Turns a Button into a left/right option picker. While the button is selected, UILeft and UIRight
 * step through m_aoOptions within the m_vClamp index range, either wrapping around or stopping at
 * the ends. Each step refreshes the label and arrows and invokes m_oOptionChangeEvent with the new
 * option. setOptions, setClamp and setSelectedOption change the selection from code and keep it
 * within both the list and the clamp.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonSelector : MonoBehaviour
{
	private void Awake()
	{
		this.initialize();
	}

	public void initialize()
	{
		// The components are looked up only on the first call, so calling initialize again is
		// harmless.
		if (this.m_oButton == null)
		{
			this.m_oText = base.GetComponentInChildren<TextMeshProUGUI>();
			this.m_oButton = base.GetComponent<Button>();
		}
	}

	private void OnEnable()
	{
		// Re-applying the current options re-clamps the index and redraws the label each time the
		// object is enabled.
		this.setOptions(this.m_aoOptions, null);
		this.updateText();
	}

	private void Update()
	{
		// Input is read only while this button is the EventSystem's selection and has options.
		if (EventSystem.current.currentSelectedGameObject == base.gameObject && base.isActiveAndEnabled && this.m_aoOptions != null && this.m_aoOptions.Count > 0)
		{
			bool bChanged = false;
			if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UILeft"))
			{
				this.m_iSelectedOption--;
				if (this.m_iSelectedOption < 0 || this.m_iSelectedOption < this.m_vClamp.x)
				{
					// Example with five options and clamp (1, 3), index 1: moving left gives 0,
					// which is below 1. With cycling this becomes 4 and is clamped to 3. Without
					// cycling, 0 % 5 stays 0 and the clamp raises it back to 1. A -1 from index 0
					// with clamp (0, max) likewise clamps back to 0.
					this.m_iSelectedOption = (this.m_bCycleOptions ? (this.m_aoOptions.Count - 1) : (this.m_iSelectedOption % this.m_aoOptions.Count));
					this.m_iSelectedOption = UnityUtils.clamp(this.m_iSelectedOption, this.m_vClamp.x, this.m_vClamp.y);
				}
				bChanged = true;
			}
			else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIRight"))
			{
				this.m_iSelectedOption++;
				if (this.m_iSelectedOption >= this.m_aoOptions.Count || this.m_iSelectedOption > this.m_vClamp.y)
				{
					// Without cycling, the index stops at the last option, and the clamp that
					// follows caps it at m_vClamp.y.
					this.m_iSelectedOption = (this.m_bCycleOptions ? 0 : (this.m_aoOptions.Count - 1));
					this.m_iSelectedOption = UnityUtils.clamp(this.m_iSelectedOption, this.m_vClamp.x, this.m_vClamp.y);
				}
				bChanged = true;
			}
			if (bChanged)
			{
				this.updateText();
				this.m_oOptionChangeEvent.Invoke(this.m_aoOptions[this.m_iSelectedOption]);
			}
		}
	}

	public void updateText()
	{
		string sText = null;
		int iCount = 0;
		if (this.m_aoOptions != null)
		{
			iCount = this.m_aoOptions.Count;
			// An index outside the list leaves the label text null.
			sText = ((this.m_iSelectedOption >= 0 && this.m_iSelectedOption < iCount) ? this.m_aoOptions[this.m_iSelectedOption] : null);
		}
		if (this.m_oText != null)
		{
			if (!string.IsNullOrEmpty(sText) && !string.IsNullOrEmpty(this.m_sTranslateWithGroup))
			{
				// The lookup key is "group/option". If there is no translation, the raw option
				// string is shown.
				sText = (LocalizationManager.GetTranslation(string.Format("{0}/{1}", this.m_sTranslateWithGroup, sText), true, 0, true, false, null, null) ?? sText);
			}
			this.m_oText.text = sText;
		}
		if (this.m_oArrowRight != null)
		{
			// With cycling, both arrows show whenever there are at least two options. Without
			// cycling, the right arrow hides at the last option or at m_vClamp.y, and the left
			// arrow hides at 0 or at m_vClamp.x.
			this.m_oArrowRight.SetActive(iCount > 1 && (this.m_bCycleOptions || (this.m_iSelectedOption < iCount - 1 && this.m_iSelectedOption < this.m_vClamp.y)));
		}
		if (this.m_oArrowLeft != null)
		{
			this.m_oArrowLeft.SetActive(iCount > 1 && (this.m_bCycleOptions || (this.m_iSelectedOption > 0 && this.m_iSelectedOption > this.m_vClamp.x)));
		}
	}

	public int getOptionsCount()
	{
		if (this.m_aoOptions != null)
		{
			return this.m_aoOptions.Count;
		}
		return 0;
	}

	public void setButtonEnabled(bool bEnabled)
	{
		this.m_oButton.enabled = bEnabled;
		if (!bEnabled)
		{
			// Fires the animator's "Normal" trigger so a disabled button drops its highlighted
			// look.
			this.m_oButton.animator.SetTrigger("Normal");
		}
	}

	public void setInteractive(bool bInteractive, string sText = null)
	{
		this.m_oButton.interactable = bInteractive;
		if (sText != null)
		{
			this.m_oText.text = sText;
		}
	}

	public void setClamp(Vector2Int vClamp, bool bNotifyIfChange = false)
	{
		int iSelectedOption = this.m_iSelectedOption;
		this.m_vClamp = vClamp;
		this.m_iSelectedOption = UnityUtils.clamp(this.m_iSelectedOption, this.m_vClamp.x, this.m_vClamp.y);
		// Listeners are notified only when the clamp actually moved the index and bNotifyIfChange
		// is set.
		if (this.m_iSelectedOption != iSelectedOption)
		{
			this.updateText();
			if (bNotifyIfChange)
			{
				this.m_oOptionChangeEvent.Invoke(this.m_aoOptions[this.m_iSelectedOption]);
			}
		}
	}

	public void setOptions(List<string> aoOptions, string oSelectedOption = null)
	{
		this.m_aoOptions = aoOptions;
		// A named option selects its index in the new list; otherwise the old index is kept and
		// then fitted to the new list and the clamp.
		this.m_iSelectedOption = ((!string.IsNullOrEmpty(oSelectedOption)) ? aoOptions.FindIndex((string item) => item == oSelectedOption) : this.m_iSelectedOption);
		// A null list resets the index to 0.
		this.m_iSelectedOption = ((aoOptions != null) ? UnityUtils.clampIndex<string>(aoOptions, this.m_iSelectedOption) : 0);
		this.m_iSelectedOption = UnityUtils.clamp(this.m_iSelectedOption, this.m_vClamp.x, this.m_vClamp.y);
		this.updateText();
	}

	public string getSelectedOption()
	{
		if (this.m_aoOptions == null || this.m_aoOptions.Count <= 0)
		{
			return null;
		}
		return this.m_aoOptions[this.m_iSelectedOption];
	}

	public bool setSelectedOption(string oNewSelected)
	{
		// An option that is not found gives index -1, which the int overload rejects, so the
		// result is false.
		return this.m_aoOptions != null && this.setSelectedOption(this.m_aoOptions.FindIndex((string oOption) => oOption == oNewSelected));
	}

	public bool setSelectedOption(int iIndex)
	{
		// An index outside either the clamp or the list is refused, and nothing changes.
		if (iIndex >= this.m_vClamp.x && iIndex <= this.m_vClamp.y && iIndex >= 0 && iIndex < this.m_aoOptions.Count)
		{
			this.m_iSelectedOption = iIndex;
			this.updateText();
			this.m_oOptionChangeEvent.Invoke(this.m_aoOptions[this.m_iSelectedOption]);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Localization group for the option labels. If it is empty, the labels are shown untranslated.
	/// </summary>
	public string m_sTranslateWithGroup;

	public List<string> m_aoOptions;

	public int m_iSelectedOption;

	public bool m_bCycleOptions = true;

	public GameObject m_oArrowLeft;

	public GameObject m_oArrowRight;

	/// <summary>
	/// By default the only limit is the list itself.
	/// </summary>
	public Vector2Int m_vClamp = new Vector2Int(0, int.MaxValue);

	private TextMeshProUGUI m_oText;

	private Button m_oButton;

	public GroupChangedEvent m_oOptionChangeEvent = new GroupChangedEvent();
}
