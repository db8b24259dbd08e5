/*
 * A gender slider that initializes itself in Start.
 */
using UnityEngine;

public class GenderSlider : CustomizationSlider {

    public bool             randomAfterChange = true;
   


    void Start()
    {
        InitSlider();
    }

    
    

    public override void OnSliderValueChanged()
    {
        if ( ignoreValueChange ) {
            return;
        }

        // The avatar is auto-saved before the new gender is written, and GenderChanged runs
        // afterwards unless randomAfterChange is off.
        AvatarEditor.Instance.AutoSaveAvatar();
        base.OnSliderValueChanged();

        if (randomAfterChange)
        {
            AvatarEditor.Instance.GenderChanged();
        }
    }



    

    

}
