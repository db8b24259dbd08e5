using UnityEngine;
using UnityEngine.UI;
using TMPro;

//====================================================================================================================
// A slider that picks one of a list of labels: its value is the index of the label shown.
public class SliderPlus : MonoBehaviour
{
    public Slider slider;
    public TextMeshProUGUI text;
    public string[] texts = new string[0];
    // Applied at Awake when 0 or more.
    public int defaultIndex = -1;

    // Set while the value is refreshed on enable, so no move sound plays.
    protected bool m_justEnabled = true;

    //====================================================================================================================
    public virtual void Awake()
    {
        if (texts.Length > 0)
        {
            slider.wholeNumbers = true;
            slider.minValue = 0;
            slider.maxValue = texts.Length - 1;
        }
        slider.onValueChanged.AddListener(onValueChanged);
        if (defaultIndex >= 0)
            slider.value = defaultIndex;
    }
    //====================================================================================================================
    void onValueChanged(float _fValue)
    {
        OnSliderValueChanged();
    }
    //====================================================================================================================
    public virtual void OnEnable()
    {
        m_justEnabled = true;
        OnSliderValueChanged();
        m_justEnabled = false;
    }
    //====================================================================================================================
    public virtual void OnSliderValueChanged()
    {
        int iIndex = (int)slider.value;
        if (text != null && iIndex >= 0 && iIndex < texts.Length)
            text.text = texts[iIndex];
        if (!m_justEnabled)
            AudioHelper.PlayUIMove();
    }
}
