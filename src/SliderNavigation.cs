/*
 * Each frame, moves the selected custom slider with the menu player's left and right actions. A
 * whole-number slider steps by exactly one on the press frame, after its value is truncated. While
 * the action is held, it glides at a rate proportional to its range. Other sliders glide at
 * sliderSpeed value units per second, whatever their range.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SliderNavigation : MonoBehaviour
{
    /// <summary>
    /// For whole-number sliders this is the fraction of the full range per second; for other
    /// sliders it is value units per second.
    /// </summary>
    public float sliderSpeed = 2.0f;

    // Update is called once per frame
    void Update()
    {
        var selected = EventSystem.current.currentSelectedGameObject;
        if ( selected )
        {
            CustomSlider oSlider = selected.GetComponent<CustomSlider>();
            if ( oSlider )
            {
                if ( oSlider.wholeNumbers )
                {
                    // Press and release frames both take this branch. On a release frame neither
                    // Down check is true, so only the truncation runs, which drops a fractional
                    // value left by holding.
                    if ( SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown( "UILeft" ) || SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown( "UIRight" ) ||
                         SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionUp( "UILeft" ) || SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionUp( "UIRight" ) )
                    {
                        // The cast truncates toward zero: 3.7 becomes 3, and -2.5 becomes -2.
                        oSlider.value = (int)oSlider.value;
                        if ( SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown( "UILeft" ) )
                        {
                            oSlider.value = oSlider.value - 1.0f;
                        }
                        else if ( SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown( "UIRight" ) )
                        {
                            oSlider.value = oSlider.value + 1.0f;
                        }
                    }
                    else
                    {
                        if ( SceneSingleton<RewiredManager>.Instance.GetMenuPlayerAction( "UILeft" ) )
                        {
                            // Example: sliderSpeed 2, deltaTime 0.016 and range 0 to 10 move the
                            // value by 0.32 this frame.
                            oSlider.value = oSlider.value - sliderSpeed * Time.deltaTime * ( oSlider.maxValue - oSlider.minValue );
                        }
                        else if ( SceneSingleton<RewiredManager>.Instance.GetMenuPlayerAction( "UIRight" ) )
                        {
                            oSlider.value = oSlider.value + sliderSpeed * Time.deltaTime * ( oSlider.maxValue - oSlider.minValue );
                        }
                    }
                }
                else
                {
                    if ( SceneSingleton<RewiredManager>.Instance.GetMenuPlayerAction( "UILeft" ) )
                    {
                        // The rate is fixed: 2 × 0.016 = 0.032 per frame, whatever the slider's
                        // range.
                        oSlider.value = oSlider.value - sliderSpeed * Time.deltaTime;
                    }
                    else if ( SceneSingleton<RewiredManager>.Instance.GetMenuPlayerAction( "UIRight" ) )
                    {
                        oSlider.value = oSlider.value + sliderSpeed * Time.deltaTime;
                    }
                }
            }
        }
    }
}
