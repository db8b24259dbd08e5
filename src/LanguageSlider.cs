/*
 * Fills a slider with the translated names of all localization languages and starts it on the
 * language held in the save data. Each slider move sets both the current localization language and
 * the saved language to the entry at the slider's index.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;

public class LanguageSlider : SliderPlus
{
    List<string> m_languages;

    public override void Awake()
    {
        defaultIndex = -1;
        // Stays 0 when no listed language equals the saved one.
        int defaultlanguage = 0;
        
        m_languages = LocalizationManager.GetAllLanguages(true);
        texts = new string[m_languages.Count];
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i] = UnityUtils.getTranslation("menus and UIs/" + m_languages[i].ToLower());
            if(m_languages[i] == SceneSingleton<DataManager>.Instance.m_saveData.m_language)
            {
                defaultlanguage = i;
            }
        }

        base.Awake();

        slider.value = defaultlanguage;
    }

    public override void OnSliderValueChanged()
    {
        base.OnSliderValueChanged();

        int index = (int)slider.value;
        // m_languages and texts share indices, so the slider value picks the matching language
        // code directly.
        LocalizationManager.CurrentLanguage = m_languages[index];
        SceneSingleton<DataManager>.Instance.m_saveData.m_language = m_languages[index];
    }

}
