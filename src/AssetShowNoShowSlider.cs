/*
 * Turns a slider into an on/off choice between the first two avatar-side resources of controlName.
 */
using UnityEngine;

public class AssetShowNoShowSlider : CustomizationSlider
{

    void OnEnable()
    {
        // Blocks OnSliderValueChanged while the slider is set from the avatar, so enabling writes
        // nothing back and plays no sound.
        ignoreValueChange = true;
        UnityEngine.Object[] assets = SceneSingleton<AvatarResources>.Instance.GetAssetResource(controlName).GetResourceList(false);
        // 1 only when the avatar's asset equals entry 1's name; any other name shows as 0.
        slider.value = SceneSingleton<AvatarEditor>.Instance.m_oCurrentAvatar.GetAsset(controlName).Equals(assets[1].name) ? 1:0;
        ignoreValueChange = false;
    }

    public override void OnSliderValueChanged()
    {
        if (ignoreValueChange)
            return;

        AudioHelper.PlaySlider(true);

        UnityEngine.Object[] assets = SceneSingleton<AvatarResources>.Instance.GetAssetResource(controlName).GetResourceList(false);
        // Values below 0.5 select entry 0, all others entry 1.
        SceneSingleton<AvatarEditor>.Instance.m_oCurrentAvatar.SetAsset(controlName, slider.value < 0.5f ? assets[0].name : assets[1].name);
    }
}
