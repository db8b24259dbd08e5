/*
 * Lets the player build a team crest by stamping a shape onto a canvas texture, with undo, and
 * saves the result to the team. Each stamp renders the shape through a camera into its target
 * render texture, reads that back into a Texture2D, and blends it into the canvas to make a new
 * texture. The replaced canvas goes onto an undo list capped at m_iUndoMax. Update maps input
 * actions to add, erase or undo, and exit, while a stamp counter drives the dirty flag that gates
 * saving. setSoccerTeam loads a team's crest and resets history; saveCrest writes the canvas back
 * through the crest manager and the team data.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrestEditor : SceneSingleton<CrestEditor>
{
	public float m_fMovement = 10f;

	public Camera					m_oCamera;
	public Transform				m_oShapeParent;
	public GameObject				m_oShape;
	public MeshRenderer				m_oCanvas;
	public Collider					m_oValidArea;
	public CategoryContainer		m_oCategoryContainer;

	//	History
	public int						m_iUndoMax = 8;
	/// <summary>
	/// Older canvases, newest last; undo pops from the end, and stamp drops the oldest at index 0
	/// once the count passes m_iUndoMax.
	/// </summary>
	List<Texture2D>					m_aoUndoMemory = new List<Texture2D>();

	enum MixOp
	{
		Add,
		Remove,
	}

	Texture2D						m_oCanvasTexture;
	SoccerTeam						m_oSoccerTeam;
    #region DIRTY

    /// <summary>
    /// Goes up per stamp and down per undo. After 10 stamps with m_iUndoMax 8, only 8 can be
    /// undone, so the count stays at 2 and the crest still reads as dirty.
    /// </summary>
    int     m_iNumStamps = 0;
	/// <summary>
	/// Counts stamps since the editor opened or saved, so undoing every stamp makes the crest clean again.
	/// </summary>
	public bool m_bIsDirty { get { return m_iNumStamps > 0; } }
    
    #endregion

    //	UNITY
    //-------------------------------------------------------

    void Start() {
		// The first canvas takes the camera target's size and is then wiped to transparent, so it
		// matches the stamps that mixTextures compares it with.
		m_oCanvasTexture = getCurrentStampAsTexture();
		clear(m_oCanvasTexture);
		m_oCanvas.material.SetTexture("_MainTex", m_oCanvasTexture);
    }

	//	Clear
	public void clear(Texture2D oTexture)
	{
		// One transparent color per pixel is written in a single call; Apply uploads the change.
		Color[] oPixels = new Color[oTexture.width * oTexture.height];
		for ( int iPixel = 0; iPixel < oPixels.Length; iPixel++ ) 
		{
			oPixels[iPixel] = Color.clear;
		}
		oTexture.SetPixels(oPixels);
		oTexture.Apply();
	}

	/// <summary>
	/// ReadPixels reads from whichever RenderTexture is active, so the camera's target is made
	/// active for the copy and the previous one is restored afterwards. The caller owns the new
	/// texture.
	/// </summary>
	Texture2D getCurrentStampAsTexture()
	{
		//	Create Texture
		Texture2D oTexture = new Texture2D(m_oCamera.targetTexture.width, m_oCamera.targetTexture.height, TextureFormat.ARGB32, true);
		
        RenderTexture oCurrentTexture = RenderTexture.active;
		RenderTexture.active = m_oCamera.targetTexture;
        oTexture.ReadPixels(
				new Rect(	0,
							0,
							m_oCamera.targetTexture.width,
							m_oCamera.targetTexture.height),
				0,
				0);
        oTexture.Apply();

        RenderTexture.active = oCurrentTexture;
		return oTexture;
	}

    /// <summary>
    /// With empty history nothing happens. The canvas being replaced is not kept anywhere, so an
    /// undo cannot be redone.
    /// </summary>
    void undo()
    {
		//	UNDO
		if (m_aoUndoMemory.Count > 0)
		{
			int iLast = m_aoUndoMemory.Count - 1;
			m_oCanvasTexture = m_aoUndoMemory[iLast];
			m_oCanvas.material.SetTexture("_MainTex", m_oCanvasTexture);
			m_aoUndoMemory.RemoveAt(iLast);
			m_iNumStamps--;
		}
    }

	void stamp(MixOp oMixOp)
	{
		//	UNDO
		m_aoUndoMemory.Add(m_oCanvasTexture);
		if (m_aoUndoMemory.Count > m_iUndoMax)
		{
			m_aoUndoMemory.RemoveAt(0);
		}
		m_iNumStamps++;

		//	TEXTURE
		//	Render Texture
		int iLayer = m_oShape.layer;
		// The shape sits on the crestRenderTexture layer only for this one Render call; its own
		// layer is put back right after.
		m_oShape.layer = LayerMask.NameToLayer("crestRenderTexture");
		m_oCamera.Render();
		m_oShape.layer = iLayer;
		Texture2D oStamp = getCurrentStampAsTexture();
		// The blend always yields a new texture. The temporary read-back is destroyed, while the
		// previous canvas lives on in the undo list.
		Texture2D oTexture = mixTextures(m_oCanvasTexture, oStamp, oMixOp);
		Destroy(oStamp);
		m_oCanvasTexture = oTexture;
		m_oCanvas.material.SetTexture("_MainTex", m_oCanvasTexture);
	}

	/// <summary>
	/// Returns null when the pixel counts differ. Add moves each channel from canvas toward stamp
	/// by the stamp's alpha and sums alphas, capped at 1: canvas r 1 a 1 with stamp r 0 a 0.25
	/// gives r 0.75 a 1. Remove keeps the canvas color and scales its alpha by one minus stamp
	/// alpha: 0.8 with a stamp alpha of 0.5 gives 0.4.
	/// </summary>
	Texture2D mixTextures(Texture2D oTexture1, Texture2D oTexture2, MixOp iMixOp)
	{
		//	Get Arrays
		Color[] oColor1 = oTexture1.GetPixels();
		Color[] oColor2 = oTexture2.GetPixels();
		if (oColor1.Length != oColor2.Length)
		{
			return null;
		}
		
		//	Create Output
		Texture2D output = new Texture2D(oTexture1.width, oTexture1.height, TextureFormat.ARGB32, true);
		// The fresh texture's pixels only give an array of the right length; the loop overwrites
		// every entry.
		Color[] outputPixels = output.GetPixels();
		for ( int iPixel = 0; iPixel < outputPixels.Length; iPixel++ ) {
			
			//	original colors
			Color origColor1 = oColor1[iPixel];
			Color origColor2 = oColor2[iPixel];
			
			//	newColor
			Color newColor = Color.clear;
			
			//	ADD
			float inverseStampAlpha = 1-origColor2.a;
			if (iMixOp == MixOp.Add)
			{
				newColor.r = origColor1.r * inverseStampAlpha + origColor2.r * origColor2.a;
				newColor.g = origColor1.g * inverseStampAlpha + origColor2.g * origColor2.a;
				newColor.b = origColor1.b * inverseStampAlpha + origColor2.b * origColor2.a;
				newColor.a = Mathf.Min(origColor1.a + origColor2.a, 1);
			}
			//	 REMOVE
			else if (iMixOp == MixOp.Remove)
			{
				newColor = origColor1;
				newColor.a *= inverseStampAlpha;
			}
			
			//	Return
			outputPixels[iPixel] = newColor;
		}
		output.SetPixels(outputPixels);
		output.Apply();
		
		return output;
	}

	//	UPDATE
	//------------------------------------------------------------------
	void Update()
	{
		// The shape is shown only while the current avatar has a shapeTexture asset.
		m_oShape.gameObject.SetActive(!UnityUtils.isNullOrEmpty(AvatarEditor.Instance.m_oCurrentAvatar.GetAsset("shapeTexture")));
		if ( RewiredManager.Instance.GetMenuPlayerActionDown("UIDelete")) {
			stamp(MixOp.Add);
		} else if ( RewiredManager.Instance.GetMenuPlayerActionDown("UIRandom")) {
            // The same action erases with the shape when it is visible, and undoes the last stamp
            // when it is not.
            if (m_oShape.gameObject.activeSelf)
            {
                stamp(MixOp.Remove);
            }
            else
            {
                undo();
            }
		} else if (RewiredManager.Instance.GetMenuPlayerActionDown( "UICancel" )) {
			if ( m_bIsDirty ) {
				ConfirmationMessage.Instance.AddMessage( I2.Loc.LocalizationManager.GetTranslation( "menus and UIs/askSaveChanges" ), exitAndSave, ConfirmationMessage.ConfirmationButtons.SaveIgnoreCancel );
			}
		}
	}

	public void exitAndSave() {
		// Callback from the save prompt; it saves only when GetSave reports the save choice.
		if ( ConfirmationMessage.Instance.GetSave() ) {
			saveCrest();
		}
	}

	public void onSavePressed() {
		saveCrest();
	}

	public void saveCrest() {
		// Nothing is written without unsaved stamps and a team with a non-empty name; the team
		// name is the crest's key.
		if ( m_bIsDirty && m_oSoccerTeam != null && !UnityUtils.isNullOrEmpty( m_oSoccerTeam.m_oName ) ) {
			string name = m_oSoccerTeam.m_oName;
			SoccerCrestManager.Instance.setCrest(name, m_oCanvasTexture);
			SoccerCrestManager.Instance.saveCrests();

			// The outfield and goalkeeper data both point their crestTexture control at the crest
			// by team name; a missing control is skipped.
			SuperAvatar.ControlValue oControlValue = m_oSoccerTeam.m_oAvatarTeamData.getControlValue("crestTexture");
			if (oControlValue != null)
			{
				oControlValue.m_string = name;
			}

			oControlValue = m_oSoccerTeam.m_oGoalkeeperTeamData.getControlValue("crestTexture");
			if (oControlValue != null) {
				oControlValue.m_string = name;
            }
			// The crest value goes to disk with the team, and the crest counts as saved.
			SceneSingleton<SoccerTeamManager>.Instance.saveTeamInEditMode();
			m_iNumStamps = 0;
		}
	}

	public void setSoccerTeam(SoccerTeam oTeam)
	{
		// Clearing the shape asset makes Update hide the shape.
		AvatarEditor.Instance.m_oCurrentAvatar.SetAsset("shapeTexture", null);
		m_oSoccerTeam = oTeam;
		// The other team's history and stamps do not carry over.
		m_aoUndoMemory.Clear();
		m_iNumStamps = 0;
		if (m_oSoccerTeam != null)		
		{
			// Stamping never changes this texture in place, because each blend makes a new one.
			// With a null team, the old canvas stays shown.
			m_oCanvasTexture = m_oSoccerTeam.getCrest().texture;
			m_oCanvas.material.SetTexture("_MainTex", m_oCanvasTexture);	
		}
	}
}
