/*
 * Shows a palette of colour buttons, one cloned from the reference button for each colour in
 * AvatarResources.m_aoPickerColors. The buttons are built on the first Show. Highlighting a button
 * previews its colour on the current user. Pressing a button commits it and closes the picker.
 * Cancel puts back the colour the picker opened with. The first Update after the buttons are laid
 * out works out the grid and sets up gamepad navigation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ColorPicker : SceneSingleton<ColorPicker>
{	
	public GameObject m_oCanvas;
	public MenuCanvas m_oMenuCanvas;
	public Button m_oReferenceButton;
	[NonSerialized] public bool m_bIsOpen;

	public Image m_oSelected;
					

	private List<Color> m_aoAllowedColors;
	private List<Button> m_aoButtons;
	private Button m_oHighlightedButton;
	private ColorPickerUser m_oCurrentUser;

	private Color m_oInitialColor;

	private Button m_oMarkButton;

	private void Initialize()
	{
		m_aoAllowedColors = SceneSingleton<AvatarResources>.Instance.m_aoPickerColors.toList();

		m_aoButtons = new List<Button> ();

		for (int i=0; i<m_aoAllowedColors.Count; i++) 
		{

			Button oButton = Instantiate (m_oReferenceButton, m_oReferenceButton.transform.parent);
			oButton.GetComponent<Image> ().color = m_aoAllowedColors [i];

			m_aoButtons.Add (oButton);
		}

		m_oReferenceButton.gameObject.SetActive (false);
	}

	private void SetActive(bool _bValue)
	{
        m_oCanvas.SetActive(_bValue);
		m_bIsOpen = _bValue;
	}

	public void Show(Color _oCurrentColor, ColorPickerUser _oCurrentUser) 
	{
        if (m_aoButtons == null)
        {
            Initialize();
        }
        SetActive (true);

		m_oInitialColor = _oCurrentColor;

		m_oCurrentUser = _oCurrentUser;

		// An exact match is selected directly. Otherwise the colour nearest by toVector3 distance
		// is chosen, starting from index 0.
		int index = m_aoAllowedColors.IndexOf(_oCurrentColor);

		if (index == -1)
		{
			Vector3 seleccionado = _oCurrentColor.toVector3();
			float mindistance = m_aoAllowedColors[0].toVector3().distance(seleccionado);
			index = 0;
			for(int i=0; i<m_aoAllowedColors.Count; i++)
			{
				float dist = m_aoAllowedColors[i].toVector3().distance(seleccionado);
				if ( dist < mindistance)
				{
					mindistance = dist;
					index = i;
				}
			}
		}

		MarkSelectedButton(m_aoButtons[index]);
		m_oMarkButton = m_aoButtons[index];

        m_oMenuCanvas.SetLastSelected(m_aoButtons [index]);
		HightlightButton (m_aoButtons [index]);
	}

	void MarkSelectedButton(Button _oButton)
	{
		m_oSelected.transform.position = _oButton.transform.position;
	}

	public void OnButtonPressed(Button _oButton)
	{
		SelectColor (GetButtonColor(_oButton));
	}

	private void SelectColor(Color _oColor)
	{
		m_oCurrentUser.SetColor (_oColor);
		m_oCurrentUser.OnColorPickerClose ();
		SetActive (false);
	}

	/// <summary>
	/// Both stay -1 until the layout puts a button on a new row, so the check runs again on each
	/// frame while the picker is open.
	/// </summary>
	int m_iNumCols = -1;
	int m_iNumRows = -1;

	private void Update()
	{
		if (m_bIsOpen)
		{
			if (m_iNumCols == -1) 
			{
				for(int i = 0; i<m_aoButtons.Count; i++)
				{
					// The column count is the index of the first button lower than button 0. For
					// 12 colours with row two starting at index 4, this gives 4 columns and 3
					// rows.
					if(m_aoButtons[i].transform.position.y != m_aoButtons[0].transform.position.y)
					{
						m_iNumCols = i;
						m_iNumRows = m_aoAllowedColors.Count/m_iNumCols;
						break;
					}
				}

				if(m_iNumCols != -1)
				{
					for(int i=0; i<m_aoAllowedColors.Count; i++)
					{
						Navigation nav = m_aoButtons[i].navigation;
						// Left and right wrap within a row, a short last row too; up and down wrap
						// across the whole list, which only lines up when the colour count is a
						// multiple of the column count.
						nav.selectOnLeft = m_aoButtons[i%m_iNumCols == 0?Mathf.Min(i+m_iNumCols - 1, m_aoButtons.Count - 1):i-1];
						nav.selectOnRight = m_aoButtons[(i+1)%m_iNumCols == 0 || i+1 == m_aoButtons.Count?i-i%m_iNumCols:i+1];
						nav.selectOnUp = m_aoButtons[(i-m_iNumCols + m_aoButtons.Count)%m_aoButtons.Count];
						nav.selectOnDown = m_aoButtons[(i+m_iNumCols)%m_aoButtons.Count];

						m_aoButtons[i].navigation = nav;
					}
				}

				// The marker is placed again now that the buttons have their laid-out positions.
				MarkSelectedButton(m_oMarkButton);
				
			}
		
			if(SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UICancel"))
			{
				SelectColor(m_oInitialColor);
			}
		}
	}

	private int GetButtonIndex(Button _oButton)
	{
		return m_aoButtons.IndexOf(_oButton);
	}

	private Color GetButtonColor(Button _oButton)
	{
		return m_aoAllowedColors[GetButtonIndex(_oButton)];
	}

	/// <summary>
	/// The preview updates only when the highlight moves to a different button.
	/// </summary>
	public void OnHighlighted(Button _oButton)
	{
		if (m_oHighlightedButton != _oButton)
		{
			m_oCurrentUser.SetColor(GetButtonColor(_oButton));
		}

		m_oHighlightedButton = _oButton;
	}

    private void HightlightButton(Button _oButton)
	{
		// Clearing the selection first makes setting it again take effect even when the same
		// button was already selected.
		EventSystem.current.SetSelectedGameObject (null);

		EventSystem.current.SetSelectedGameObject (_oButton.gameObject);
	}
}
