/*
 * Slider that lists each distinct resolution size as "width x height" text and starts on the saved
 * size. Each value change updates the label and plays a move sound, except for the first update
 * after enabling. The saved width and height come from the DataManager save data.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using System.Text;

public class ResolutionsSlider : MonoBehaviour
{
    public Slider m_slider;
    public TextMeshProUGUI m_text;
    public List<string> m_texts = new List<string>();

    bool m_justEnabled = true;
 
    public void Awake()
    {
        m_slider.minValue = 0.0f;

        int currentWidth = SceneSingleton<DataManager>.Instance.m_saveData.m_resolutionWidth;
        int currentHeigth = SceneSingleton<DataManager>.Instance.m_saveData.m_resolutionHeight;
        int valueSlider = 0;
        StringBuilder label = new StringBuilder();

        var resolutions = SceneSingleton<DataManager>.Instance.GetResolutions();
        for(int i = 0; i < resolutions.Count; i++)
        {
            Resolution res = resolutions[i];
            
            label.Length = 0;
            label.Append(res.width);
            label.Append("x");
            label.Append(res.height);

            // Only the first resolution of each size is kept.
            if (!m_texts.Contains(label.ToString()))
            {
                m_texts.Add(label.ToString());
                if ((res.width == currentWidth) && (res.height == currentHeigth))
                {
                    valueSlider = i;
                }
            }
        }

        // The range covers the distinct sizes: 3 sizes give 0 to 2.
        m_slider.maxValue = m_texts.Count - 1;
        // Added before the initial value is set, so that change updates the label; m_justEnabled
        // starts true, so it makes no sound.
        m_slider.onValueChanged.AddListener((a) => { OnSliderValueChanged(); });

        //update initial value
        m_slider.value = valueSlider;
    }

    void OnEnable()
    {
        // The forced invoke refreshes the label on every enable, and m_justEnabled keeps it
        // silent.
        m_justEnabled = true;
        m_slider.onValueChanged.Invoke(m_slider.value);
    }

    public void OnSliderValueChanged()
    {
        m_text.text = m_texts[(int)m_slider.value];
        if (m_justEnabled)
        {
            m_justEnabled = false;
            return;
        }

        AudioHelper.PlayUIMove();
    }
}
