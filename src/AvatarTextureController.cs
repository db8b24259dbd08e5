using UnityEngine;

/// <summary>
/// Bakes the avatar's current look (kit colours, decals, crest, number) into a texture: its camera
/// renders into a render texture that the listed renderers' materials show.
/// </summary>
public class AvatarTextureController : MonoBehaviour
{
    public Camera m_oCamera;
    public Renderer[] m_aoRenderers = new Renderer[0];
    public string m_sTextureProperty = "_diffuse";
    public int m_iTextureSize = 512;
    public bool m_bRealtime;

    RenderTexture m_oTexture;

    void Start()
    {
        render(m_bRealtime);
    }

    /// <summary>
    /// A realtime texture is redrawn by its camera every frame; otherwise it is drawn once here.
    /// </summary>
    public void render(bool _bRealtime)
    {
        m_bRealtime = _bRealtime;

        if (m_oTexture == null)
        {
            m_oTexture = new RenderTexture(m_iTextureSize, m_iTextureSize, 24);
            m_oCamera.targetTexture = m_oTexture;

            foreach (Renderer oRenderer in m_aoRenderers)
            {
                oRenderer.material.SetTexture(m_sTextureProperty, m_oTexture);
            }
        }

        m_oCamera.enabled = m_bRealtime;
        m_oCamera.Render();
    }

    /// <summary>
    /// Draws the texture again after the avatar's controls changed.
    /// </summary>
    public void renderAgain()
    {
        render(m_bRealtime);
    }
}
