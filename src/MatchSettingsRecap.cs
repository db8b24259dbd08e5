/*
 * Shows the AI difficulty as a translated label each time the object is enabled. The difficulty
 * value is divided by 18 and rounded to pick one of six labels. For example, a value of 40 gives
 * 2.22, which rounds to 2, so the label reads Medium. Results outside 0 to 5 match no case, and
 * the previous text stays.
 */
using UnityEngine;
using TMPro;

public class MatchSettingsRecap : MonoBehaviour
{
    public TextMeshProUGUI m_difficulty;

    public void OnEnable()
    {
        // Without an assigned label there is nothing to fill, so the method returns before
        // querying GameCommon.
        if (m_difficulty == null)
        {
            return;
        }

        switch (Mathf.RoundToInt(SceneSingleton<GameCommon>.Instance.GetAIDifficulty() / 18f))
        {
            case 0:
                m_difficulty.text = UnityUtils.getTranslation("menus and UIs/difficultyVeryEasy");
                break;
            case 1:
                m_difficulty.text = UnityUtils.getTranslation("menus and UIs/difficultyEasy");
                break;
            case 2:
                m_difficulty.text = UnityUtils.getTranslation("menus and UIs/difficultyMedium");
                break;
            case 3:
                m_difficulty.text = UnityUtils.getTranslation("menus and UIs/difficultyHard");
                break;
            case 4:
                m_difficulty.text = UnityUtils.getTranslation("menus and UIs/difficultyVeryHard");
                break;
            case 5:
                m_difficulty.text = UnityUtils.getTranslation("menus and UIs/difficultyUltraHard");
                break;
        }
    }
}
