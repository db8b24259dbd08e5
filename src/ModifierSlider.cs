/*
 * A customization slider whose control name can be assigned at runtime.
 */
using UnityEngine;

public class ModifierSlider : CustomizationSlider {
    public ModifierSliderType modifierSliderType;

    public void SetControlName(string _controlName)
    {
        controlName = _controlName;
    }
}
