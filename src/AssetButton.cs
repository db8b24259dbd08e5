/*
 * Shows one asset on a set of target objects, as a texture, sprite or mesh depending on assetType,
 * and keeps the name of the asset that should go onto the avatar. The panel calls SetAsset with a
 * thumbnail to display and the avatar-side asset, then reads the stored name back through
 * getAssetName when the button is pressed. OnSelect and OnDeSelect only toggle the optional cursor
 * object, which Awake and every SetAsset call hide.
 */
using UnityEngine;
using UnityEngine.UI;

public class AssetButton : MonoBehaviour
{
    public enum AssetType
    {
        Texture,
        Mesh,
        Sprite
    }

    /// <summary>
    /// Chooses which branch of SetAsset runs; for Texture it also makes Awake give each Projector
    /// target its own material copy.
    /// </summary>
    public AssetType assetType;
    /// <summary>
    /// Texture property name passed to Material.SetTexture on each target's renderer or projector
    /// material.
    /// </summary>
    public string m_shaderParam = "_diffuse";       //SHADER PARAMETER NAME TO CUSTOMIZE!! DANGEROUS NAMING :( :( :( :(

    /// <summary>
    /// All targets are switched together: they are active only while the shown asset is non-null
    /// for the current type.
    /// </summary>
    public GameObject[] target;

    public GameObject m_oCursor;

    private string m_assetName;

    public void Awake()
    {
        // Different materials of projector between each other affect the behaviour. They must share tha same material or not alter it partially
        if (assetType == AssetType.Texture)
        {
            foreach (GameObject targetObject in target)
            {
                if (targetObject.GetComponent<Projector>())
                {
                    // Assigns a copy of the projector's material, so later SetTexture calls change
                    // only this projector's material.
                    targetObject.GetComponent<Projector>().material = new Material(targetObject.GetComponent<Projector>().material);
                }
            }
        }

        if (m_oCursor != null)
            m_oCursor.SetActive(false);
    }

    public string getAssetName()
    {
        return m_assetName;
    }

    /// <summary>
    /// Only the name is kept; a null asset is stored as an empty string, which the panel passes to
    /// the avatar unchanged.
    /// </summary>
    public void SetAssetForAvatar(Object assetForAvatar)
    {
        if (assetForAvatar != null)
            m_assetName = assetForAvatar.name;
        else
            m_assetName = "";
    }

    public void SetAsset(Object assetToShow, Object assetForAvatar)
    {
        SetAssetForAvatar(assetForAvatar);
        if (m_oCursor != null)
            m_oCursor.SetActive(false);

        Texture2D asTexture = null;
        Sprite asSprite;
        Mesh asMesh;

        switch (assetType)
        {
            case AssetType.Texture:
                // A null thumbnail leaves asTexture null, which deactivates every target in the
                // loop below.
                if (assetToShow != null)
                    asTexture = (Texture2D)assetToShow;

                foreach (GameObject targetObject in target)
                {
                    targetObject.SetActive(asTexture != null);
                    if (asTexture != null)
                    {
                        if (targetObject.GetComponent<MeshRenderer>())
                        {
                            // A MeshRenderer takes priority over a Projector on the same object;
                            // reading .material gives the renderer its own material instance.
                            targetObject.GetComponent<MeshRenderer>().material.SetTexture(m_shaderParam, asTexture);                            
                        }
                        else if (targetObject.GetComponent<Projector>())
                        {
                            targetObject.GetComponent<Projector>().material.SetTexture(m_shaderParam, asTexture);
                        }
                    }
                }
                break;

            case AssetType.Sprite:
                asSprite = (Sprite)assetToShow;

                foreach (GameObject targetObject in target)
                {
                    targetObject.SetActive(asSprite != null);
                    if (asSprite != null)
                    {
                        if (targetObject.GetComponent<SpriteRenderer>())
                        {
                            targetObject.GetComponent<SpriteRenderer>().sprite = asSprite;
                        }
                        else
                        {
                            // Any target without a SpriteRenderer is expected to carry a UI Image.
                            targetObject.GetComponent<Image>().sprite = asSprite;
                        }
                    }
                }
                break;

            case AssetType.Mesh:
                // Uses as rather than a cast, so an asset that is not a Mesh is handled like null
                // and hides the targets.
                asMesh = assetToShow as Mesh;

                foreach (GameObject targetObject in target)
                {
                    targetObject.SetActive(asMesh != null);
                    if (asMesh != null)
                    {
                        if (targetObject.GetComponent<MeshFilter>() != null)
                        {
                            targetObject.GetComponent<MeshFilter>().mesh = asMesh;
                        }
                        else if (targetObject.GetComponent<SkinnedMeshRenderer>() != null)
                        {
                            targetObject.GetComponent<SkinnedMeshRenderer>().enabled = true;
                            targetObject.GetComponent<SkinnedMeshRenderer>().sharedMesh = asMesh;
                        }
                    }
                }
                break;
        }
    }

    public void OnSelect()
    {
        if (m_oCursor != null)
            m_oCursor.SetActive(true);
    }

    public void OnDeSelect()
    {
        if (m_oCursor != null)
            m_oCursor.SetActive(false);
    }
}
