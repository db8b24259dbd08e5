/*
 * Binds a UI Slider, both ways, to a named float control on the editor's current avatar.
 * InitSlider must run first: it finds the Slider, forwards its changes to the avatar, and re-reads
 * the value whenever an avatar loads.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomizationSlider : MonoBehaviour {
    public string controlName;

    protected Slider        slider;
    protected bool          ignoreValueChange;

    public void InitSlider() {
        slider = GetComponent<Slider>();
        slider.onValueChanged.AddListener((float value) => { OnSliderValueChanged(); });
        AvatarEditor.Instance.m_oCurrentAvatar.OnAvatarLoaded += UpdateSliderValue;
        UpdateSliderValue();
    }

    public virtual void OnSliderValueChanged() {
        if (ignoreValueChange) {
            return;
        }

        AvatarEditor.Instance.m_oCurrentAvatar.SetFloat(controlName, slider.value);
        AudioHelper.PlaySlider(false);
    }

    public void UpdateSliderValue() {
        // An empty control name leaves the slider untouched.
        if (controlName != "") {
            // The flag stops this programmatic set from firing OnSliderValueChanged and writing
            // the same value back.
            ignoreValueChange = true;
            slider.value = AvatarEditor.Instance.m_oCurrentAvatar.GetFloat(controlName);
            ignoreValueChange = false;
        }
    }
}
