/*
 * Keeps menu selection valid across a stack of enabled menu canvases. A static list records
 * canvases in enable order, and only the last entry drives selection in Update. On the first frame
 * after enabling, that canvas picks an initial selection: the last pressed button, then the last
 * selected object, then a first item. On every frame it pulls selection back to an interactable
 * item inside itself, playing a move sound when the selection changes. Button clicks reach
 * OnButtonClick through listeners added in Awake.
 */
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;

public class MenuCanvas : MonoBehaviour
{
	/// <summary>
	/// Ordered by enable time; the last entry is the canvas that manages selection. OnDisable
	/// removes entries, so while a canvas is enabled the list holds it and is never empty in its
	/// Update.
	/// </summary>
	private static List<MenuCanvas> m_saoLastActivatedMenuCanvas = new List<MenuCanvas>();
	
	public Selectable firstItem;
	public bool m_playSounds = true;
	public bool m_bPlayClickSound = true;
	public bool m_alwaysHightlightFirstItem;
	public bool m_isPopUp;
	
	[EnumFlags]
	public MenuNavigation.Button m_iNavigationButtons;
	
	private Selectable m_oLastPressedItem;
	private GameObject m_oLastSelected;
	private Selectable m_oFirstItemUsed;
	
	private bool m_bJustEnabled;
	
	public Animator m_oAnimator { get { return GetComponent<Animator>(); } }
	
	void Awake()
	{
		// Only buttons active in the hierarchy at Awake get a click listener.
		foreach ( var button in transform.GetComponentsInChildren<Button>() )
		{
			button.onClick.AddListener( () =>
			                           {
				OnButtonClick( button );
			} );
		}
	}

	void OnButtonClick( Button b )
	{
		// Clicks during the canvas animation are ignored, so they are neither remembered nor make
		// a sound.
		if ( isAnimationPlaying() )
			return;

		if ( b.interactable )
		{
			m_oLastPressedItem = b;
			if ( m_playSounds && m_bPlayClickSound ) AudioHelper.PlayUISelect();
		}
	}

	/// <summary>
	/// Takes the first enabled, interactable Selectable among active children. Failing that, it
	/// takes the last enabled one, and then the first found, or null. Example: [A disabled, B
	/// enabled not interactable, C enabled not interactable] gives C.
	/// </summary>
	void AssignFirstItem()
	{
		m_oFirstItemUsed = null;
		Selectable[] aoItems = transform.GetComponentsInChildren<Selectable>( false );
		Selectable selItem = null;
		for ( int i = 0; i < aoItems.Length; ++i )
		{
			if ( aoItems[ i ].enabled )
			{
				if ( aoItems[ i ].GetComponent<Selectable>() != null && aoItems[ i ].GetComponent<Selectable>().interactable )
				{
					m_oFirstItemUsed = aoItems[ i ];
					break;
				}
				else
					selItem = aoItems[ i ];
			}
		}
		
		if ( m_oFirstItemUsed == null )
			m_oFirstItemUsed = selItem != null ? selItem : ( aoItems != null && aoItems.Length > 0 ? aoItems[ 0 ] : null );
	}

	public void OnEnable()
	{
		if ( SceneSingleton<MenuNavigation>.Instance != null && m_iNavigationButtons != 0 )
			SceneSingleton<MenuNavigation>.Instance.setButtons( m_iNavigationButtons );

		m_bJustEnabled = true;
		m_oFirstItemUsed = firstItem;
		// A pop-up on top keeps focus, because this canvas is inserted just below it: [Main,
		// Popup] plus Options gives [Main, Options, Popup].
		if ( m_saoLastActivatedMenuCanvas.Count > 0 && m_saoLastActivatedMenuCanvas[ m_saoLastActivatedMenuCanvas.Count - 1 ].m_isPopUp )
		{
			m_saoLastActivatedMenuCanvas.Insert( m_saoLastActivatedMenuCanvas.Count - 1, this );
		}
		else
		{
			m_saoLastActivatedMenuCanvas.Add( this );
		}
	}

	public void OnDisable()
	{
		m_saoLastActivatedMenuCanvas.Remove( this );
	}

	void Update()
	{
		if ( m_saoLastActivatedMenuCanvas[ m_saoLastActivatedMenuCanvas.Count - 1 ] == this )
		{
			if ( SceneSingleton<MenuNavigation>.Instance != null && m_iNavigationButtons != 0 )
				SceneSingleton<MenuNavigation>.Instance.setButtons( m_iNavigationButtons );

			if ( m_bJustEnabled )
			{
				m_bJustEnabled = false;
				if ( m_oFirstItemUsed == null || !IsInteractable( m_oFirstItemUsed.gameObject ) )
					AssignFirstItem();
				
				// Cleared first, so if no candidate below applies, the recovery step starts from
				// an empty selection.
				EventSystem.current.SetSelectedGameObject( null );
				if ( !m_alwaysHightlightFirstItem && m_oLastPressedItem != null )
				{
					EventSystem.current.SetSelectedGameObject( m_oLastPressedItem.gameObject );
					m_oLastPressedItem = null;
				}
				else if ( !m_alwaysHightlightFirstItem && m_oLastSelected != null )
				{
					EventSystem.current.SetSelectedGameObject( m_oLastSelected.gameObject );
				}
				else if ( m_oFirstItemUsed != null )
				{
					EventSystem.current.SetSelectedGameObject( m_oFirstItemUsed.gameObject );
					m_oLastPressedItem = null;
					m_oLastSelected = m_oFirstItemUsed.gameObject;
				}
			}
			
			var select = EventSystem.current.currentSelectedGameObject;
			// A selection outside this canvas counts as none, so focus returns to the top canvas.
			if ( select != null && !select.transform.IsChildOf( transform ) )
				select = null;
			
			if ( select == null || !IsInteractable( select ) )
			{
				if ( m_oLastSelected != null && IsInteractable( m_oLastSelected ) )
				{
					EventSystem.current.SetSelectedGameObject( m_oLastSelected );
				}
				else if ( m_oLastPressedItem != null && IsInteractable( m_oLastPressedItem.gameObject ) )
				{
					EventSystem.current.SetSelectedGameObject( m_oLastPressedItem.gameObject );
				}
				else if ( m_oFirstItemUsed != null && IsInteractable( m_oFirstItemUsed.gameObject ) )
				{
					EventSystem.current.SetSelectedGameObject( m_oFirstItemUsed.gameObject );
				}
				else
				{
					AssignFirstItem();
					if ( m_oFirstItemUsed != null ) EventSystem.current.SetSelectedGameObject( m_oFirstItemUsed.gameObject );
				}
			}
			else
			{
				if ( m_oLastSelected != select )
				{
					// The sound plays only when replacing an earlier selection, so the first
					// assignment is silent.
					if ( m_oLastSelected != null && m_playSounds ) AudioHelper.PlayUIMove();
					m_oLastSelected = select;
				}
			}
		}
	}

	public void SetLastSelected( Button _oButton )
	{
		m_oLastPressedItem = _oButton;
		m_oLastSelected = _oButton.gameObject;
	}
	
	public bool IsInteractable( GameObject go )
	{
		return go != null && go.activeInHierarchy && go.GetComponent<Selectable>() != null && go.GetComponent<Selectable>().enabled && go.GetComponent<Selectable>().interactable;
	}

	public GameObject GetLastSelected()
	{
		return m_oLastSelected;
	}

	public void ResetCanvas()
	{
		m_oLastSelected = null;
		m_oLastPressedItem = null;
	}

	public bool isAnimationPlaying()
	{
		// Layer 0 counts as playing until normalizedTime reaches 1; at 0.4 clicks are ignored.
		if ( m_oAnimator != null )
			return ( m_oAnimator.GetCurrentAnimatorStateInfo( 0 ).normalizedTime < 1.0f );
		else
			return false;
	}
}
