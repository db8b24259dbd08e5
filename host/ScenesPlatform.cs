/*
 * Builds the achievements screen state and connects it to the main menu's Achievements event, so
 * s_oMainMenu must already exist. The screen holds a grid with a single template achievement item
 * for the behaviour to clone. Below the grid are a details text and three read-only progress
 * sliders, each with its own text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
//====================================================================================================================
// The platform area's menu screen: the achievements grid.
public static partial class Scenes
{
    public static AchievementsBehavior buildAchievementsScreen()
    {
        MenuScreenState oState = addScreen("Achievements");
        Transform oScreen = oState.m_screen.transform;
        AchievementsBehavior oBehavior = oState.gameObject.AddComponent<AchievementsBehavior>();
        oBehavior.m_menuCanvas = oScreen.gameObject.AddComponent<MenuCanvas>();
        // Only the Back prompt is shown.
        oBehavior.m_menuCanvas.m_iNavigationButtons = MenuNavigation.Button.Back;
        addEventTransition(s_oMainMenu, "Achievements", oState);
        oState.gameObject.AddComponent<MenuBackBehavior>();

        // The grid's template item, cloned once per achievement; the layout places the copies in m_cols columns, whose
        // neighbours the behaviour sets (Explicit).
        GridLayoutGroup oGrid = add<GridLayoutGroup>("Grid", oScreen);
        oGrid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
        // The column count is read from the behaviour's m_cols at build time, so a later change to
        // m_cols does not reach the grid.
        oGrid.constraintCount = oBehavior.m_cols;
        oBehavior.m_source = add<AchievementButton>("Achievement", oGrid.transform);
        // Explicit mode with no neighbours set, so the template links to nothing until the
        // behaviour assigns them.
        oBehavior.m_source.gameObject.AddComponent<Button>().navigation = new Navigation { mode = Navigation.Mode.Explicit };
        oBehavior.m_source.m_text = add<TextMeshProUGUI>("Name", oBehavior.m_source.transform);
        oBehavior.m_source.m_points = add<TextMeshProUGUI>("Points", oBehavior.m_source.transform);
        oBehavior.m_source.m_image = add<Image>("Icon", oBehavior.m_source.transform);
        oBehavior.m_source.m_completedImage = add<Image>("CompletedIcon", oBehavior.m_source.transform);

        oBehavior.m_details = add<TextMeshProUGUI>("Details", oScreen);
        oBehavior.m_slider = add<Slider>("Progress", oScreen);
        oBehavior.m_sliderProgress = add<TextMeshProUGUI>("ProgressText", oScreen);
        oBehavior.m_sliderTotal = add<Slider>("Total", oScreen);
        oBehavior.m_sliderTotalProgress = add<TextMeshProUGUI>("TotalText", oScreen);
        oBehavior.m_sliderTotalScore = add<Slider>("Score", oScreen);
        oBehavior.m_sliderTotalScoreProgress = add<TextMeshProUGUI>("ScoreText", oScreen);
        // All three sliders only display progress, so none of them takes input.
        oBehavior.m_slider.interactable = oBehavior.m_sliderTotal.interactable = oBehavior.m_sliderTotalScore.interactable = false;
        return oBehavior;
    }
}
