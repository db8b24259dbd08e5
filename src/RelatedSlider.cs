/*
 * Links a slider to a group of related sliders, treating all values as lying in 0 to 1, so that it
 * acts as their average. Moving a related slider sets this one to the group mean. Moving this one
 * pushes every related slider by the same share of its remaining room. The ignoreChange flag stops
 * the two handlers from re-triggering each other.
 */
using UnityEngine;
using UnityEngine.UI;

public class RelatedSlider : MonoBehaviour {
    public Slider[]         relatedSliders;

    private Slider          slider;
    private bool            ignoreChange;
    private float           lastValue;

    public void OnEnable() {
        if ( slider == null ) {
            InitSlider();
        }
        // Each enable resyncs this slider to the average of the related ones.
        OnRelatedSliderValueChanged();
    }

    private void InitSlider() {
        slider = GetComponent<Slider>();
        lastValue = slider.value;
        slider.onValueChanged.AddListener( (float a) => { OnSliderValueChanged(); } );
        foreach (Slider oSlider in relatedSliders) {
            oSlider.onValueChanged.AddListener( (float a) => { OnRelatedSliderValueChanged(); } );
        }
    }

    public void OnSliderValueChanged() {
        if ( ignoreChange ) {
            return;
        }
        ignoreChange = true;

        // The change becomes a fraction of the room left in that direction. Going from 0.5 up to
        // 0.75 covers half the way to 1, so a related slider at 0.2 moves to 0.6. Going from 0.5
        // down to 0.25 halves every related slider.
        float inc = slider.value - lastValue;
        if ( inc > 0 ) {
            inc = inc / ( 1 - lastValue );
        }
        else if ( inc < 0 ) {
            inc = inc / lastValue;
        }
        foreach ( Slider oSlider in relatedSliders ) {
            if ( inc > 0 ) {
                oSlider.value += ( 1 - oSlider.value ) * inc;
            }
            else {
                oSlider.value += oSlider.value * inc;
            }
        }
        lastValue = slider.value;
        ignoreChange = false;
    }

    public void OnRelatedSliderValueChanged() {
        if ( ignoreChange ) {
            return;
        }

        ignoreChange = true;
        slider.value = 0;
        foreach ( Slider oSlider in relatedSliders ) {
            slider.value += oSlider.value / relatedSliders.Length;
        }
        lastValue = slider.value;

        ignoreChange = false;
    }
}
