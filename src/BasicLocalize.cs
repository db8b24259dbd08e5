/*
 * Fills the TextMeshProUGUI on its object with a translated term. It subscribes to the
 * language-change event while enabled and unsubscribes when disabled, so inactive or destroyed
 * objects are not left registered.
 */
using UnityEngine;
using TMPro;
using I2.Loc;

//====================================================================================================================
// Shows the translation of "m_sCategory/m_sTerm" in its object's text, again whenever the language changes.
// Global parameters ({[NAME]}) are filled in; m_params fill {0}, {1}...
public class BasicLocalize : MonoBehaviour
{
    public string m_sCategory;
    public string m_sTerm;
    public string[] m_params;

    //====================================================================================================================
    void OnEnable()
    {
        LocalizationManager.OnLocalizeEvent += UpdateText;
        // Runs once at enable so the text is right without waiting for a language change.
        UpdateText();
    }
    //====================================================================================================================
    void OnDisable()
    {
        LocalizationManager.OnLocalizeEvent -= UpdateText;
    }
    //====================================================================================================================
    public void UpdateText()
    {
        // Without a TextMeshProUGUI on the same object, or without a term, nothing changes.
        TextMeshProUGUI oText = GetComponent<TextMeshProUGUI>();
        if (oText == null || string.IsNullOrEmpty(m_sTerm))
            return;

        // An empty category looks the term up by its bare name.
        string sText = UnityUtils.getTranslationWithParams(string.IsNullOrEmpty(m_sCategory) ? m_sTerm : m_sCategory + "/" + m_sTerm);
        // Each {i} is replaced wherever it appears; placeholders beyond the array stay in the text
        // as written.
        for (int i = 0; m_params != null && i < m_params.Length; i++)
            sText = sText.Replace("{" + i + "}", m_params[i]);
        oText.text = sText;
    }
}
