/*
 * Switches a category screen between its asset, colour and modifier views. Enabling it sets up the
 * shared top buttons. Each press shows one view, hides the others and turns the AssetPanel
 * component on or off.
 */
using UnityEngine;

public class CategoryContainer : MonoBehaviour, ITopButtonReceiver
{
	public GameObject main;

	public GameObject colors;

    public GameObject modifiers;

    private AssetPanel assetPanel;


	private void Awake()
	{
		assetPanel = GetComponent<AssetPanel> ();
	}

	private void OnEnable()
	{
        // The modifiers button is offered when the asset panel allows modifiers or a separate
        // modifiers object exists. The colours button is offered only when a colours object is
        // set.
        SceneSingleton<TopButtons>.Instance.InitButtons(((assetPanel != null && assetPanel.allowedModifiers.Length>0) || modifiers != null), colors != null, this);
    }
			
	public void OnAssetsPressed()
	{
		main.SetActive (true);
		if(assetPanel!=null)
		{
			assetPanel.enabled = true;
		}
		if(colors!=null)
		{
			colors.SetActive (false);
		}
		if(modifiers!=null)
		{
			modifiers.SetActive (false);
		}
        SceneSingleton<AvatarEditor>.Instance.SetModifiersVisible(false);
    }

    public void OnModifiersPressed()
    {
        main.SetActive(false);
        if (assetPanel != null)
        {
            assetPanel.enabled = false;
        }
        if (colors != null)
        {
            colors.SetActive(false);
        }

        if (modifiers != null)
        {
            modifiers.SetActive(true);
		}
        else
        {
            SceneSingleton<AvatarEditor>.Instance.SetModifiersVisible(true);
		}
	}

    public void OnColorsPressed()
	{
		main.SetActive (false);
        if (assetPanel != null)
        {
            assetPanel.enabled = false;
        }
        // The colours button exists only when colors is set, so no null check is made here.
        colors.SetActive (true);
        if (modifiers != null)
        {
            modifiers.SetActive(false);
        }
        SceneSingleton<AvatarEditor>.Instance.SetModifiersVisible(false);
    }
}
