/*
 * Offers one avatar control's colour as a button that opens the shared ColorPicker and then
 * receives the picked colour. The button shows the avatar's colour each time the panel is enabled.
 * Gamepad actions copy the colour to other controls and copy or paste colours between panels.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ColorsPanel : MonoBehaviour, ColorPickerUser
{
	public Button m_oButton;

	public string avatarControlName;

	public string[] m_tintOthers;

	private Color m_oCurrentColor;

	public void InitColorsPanel()
	{
		// The click listener is added only here, so this must be called once before the button can
		// open the picker.
		m_oButton.onClick.AddListener (OpenColorPicker);
	}

	public void OnEnable()
	{
		SetButtonColor(GetColorFromAvatar());
	}

	public void OpenColorPicker()
	{
		SceneSingleton<ColorPicker>.Instance.Show (m_oCurrentColor, this);
		// The button stays disabled until the picker calls OnColorPickerClose.
		m_oButton.enabled = false;
	}

	public void SetButtonColor(Color _oColor)
	{
		m_oCurrentColor = _oColor;
		m_oButton.GetComponent<Image> ().color = m_oCurrentColor;
	}

	public Color GetColorFromAvatar()
	{
		return SceneSingleton<AvatarEditor>.Instance.m_oCurrentAvatar.GetColor (avatarControlName);
	}

	public void SetColor(Color _oColor)
	{
		SetButtonColor (_oColor);
		SceneSingleton<AvatarEditor>.Instance.m_oCurrentAvatar.SetColor (avatarControlName, _oColor);
	}

	public void OnColorPickerClose()
	{
		m_oButton.enabled = true;
	}

    /// <summary>
    /// Static, so a colour stored from one panel can be pasted into any other panel.
    /// </summary>
    private static Color m_scStoredColor = Color.black;

    public void Update()
	{
		// L3 gives each control listed in m_tintOthers this panel's current colour.
		if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("L3") && m_tintOthers != null && m_tintOthers.Length > 0) 
		{
			for(int i=0; i<m_tintOthers.Length; i++)
			{
				SceneSingleton<AvatarEditor>.Instance.m_oCurrentAvatar.SetColor(m_tintOthers[i], m_oCurrentColor);
			}

			AudioHelper.PlayUISelect ();
		}

        // UIRandom stores the colour of this panel's button while it has focus. UIDelete then
        // applies the stored colour to a focused panel.
        if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIRandom") && EventSystem.current.currentSelectedGameObject != null && EventSystem.current.currentSelectedGameObject == m_oButton.gameObject)
        {
            Image img = EventSystem.current.currentSelectedGameObject.GetComponent<Image>();
            if(img != null)
            {
                m_scStoredColor = img.color;
            }
        }


        if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIDelete") && EventSystem.current.currentSelectedGameObject != null && EventSystem.current.currentSelectedGameObject == m_oButton.gameObject)
        {
            SetColor(m_scStoredColor);

        }
    }
}
