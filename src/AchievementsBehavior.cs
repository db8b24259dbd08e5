/*
 * Builds the achievements screen as a grid of buttons, cloned from one template for each entry in
 * the AchievementsManager array. It also links the buttons for gamepad navigation and shows each
 * achievement's completion state and the running totals. initialize does the cloning and linking
 * once. activate and OnEnable refresh the images and the two total sliders. update fills the
 * details panel when the menu canvas reports a new selection. Each button's m_index points back
 * into the manager's array, so the two arrays must stay in the same order and have the same
 * length.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AchievementsBehavior : Behavior
{
	public override void initialize()
	{
		base.initialize();
		this.m_achievements = new AchievementButton[StateMachineSingleton<AchievementsManager>.Instance.m_achievements.Length];
		for (int i = 0; i < StateMachineSingleton<AchievementsManager>.Instance.m_achievements.Length; i++)
		{
			// Each clone is parented beside the template, so it joins the same layout container.
			this.m_achievements[i] = Object.Instantiate<GameObject>(this.m_source.gameObject, this.m_source.transform.parent).GetComponent<AchievementButton>();
			this.m_achievements[i].m_text.text = global::UnityUtils.getTranslation("achievements/" + StateMachineSingleton<AchievementsManager>.Instance.m_achievements[i].m_name);
			this.m_achievements[i].m_points.text = StateMachineSingleton<AchievementsManager>.Instance.m_achievements[i].m_score.ToString();
			this.m_achievements[i].m_image.sprite = StateMachineSingleton<AchievementsManager>.Instance.m_achievements[i].m_image;
			this.m_achievements[i].m_completedImage.sprite = StateMachineSingleton<AchievementsManager>.Instance.m_achievements[i].m_completedImage;
			this.m_achievements[i].m_index = i;
		}
		for (int j = 0; j < this.m_achievements.Length; j++)
		{
			// Navigation is a struct, so it is copied here, edited, and written back at the end of
			// the loop; editing the copy alone would change nothing.
			Navigation navigation = this.m_achievements[j].GetComponent<Button>().navigation;
			if (j > 0)
			{
				navigation.selectOnLeft = this.m_achievements[j - 1].GetComponent<Button>();
			}
			else
			{
				// Left from the first button wraps to the last one, and right from the last button
				// (below) wraps to the first.
				navigation.selectOnLeft = this.m_achievements[this.m_achievements.Length - 1].GetComponent<Button>();
			}
			if (j >= this.m_cols)
			{
				navigation.selectOnUp = this.m_achievements[j - this.m_cols].GetComponent<Button>();
			}
			else
			{
				// Up from the top row wraps to the bottom row. With 10 buttons and 5 columns,
				// button 2 goes up to 2 + 10 - 5 = 7.
				navigation.selectOnUp = this.m_achievements[j + this.m_achievements.Length - this.m_cols].GetComponent<Button>();
			}
			if (j < this.m_achievements.Length - 1)
			{
				navigation.selectOnRight = this.m_achievements[j + 1].GetComponent<Button>();
			}
			else
			{
				navigation.selectOnRight = this.m_achievements[0].GetComponent<Button>();
			}
			if (j < this.m_achievements.Length - this.m_cols)
			{
				navigation.selectOnDown = this.m_achievements[j + this.m_cols].GetComponent<Button>();
			}
			else
			{
				// Down from the bottom row wraps to the top row. With 10 buttons and 5 columns,
				// button 7 is not below 10 - 5, so it goes to 7 % 5 = 2.
				navigation.selectOnDown = this.m_achievements[j % this.m_cols].GetComponent<Button>();
			}
			this.m_achievements[j].GetComponent<Button>().navigation = navigation;
		}
		// The template is hidden only after cloning, so the clones are created active.
		this.m_source.gameObject.SetActive(false);
	}

	public override void activate()
	{
		base.activate();
		this.CheckCompletedAchievements();
		// The names are translated again on every activation, so they follow the current
		// translation rather than the one used in initialize.
		for (int i = 0; i < StateMachineSingleton<AchievementsManager>.Instance.m_achievements.Length; i++)
		{
			this.m_achievements[i].m_text.text = global::UnityUtils.getTranslation("achievements/" + StateMachineSingleton<AchievementsManager>.Instance.m_achievements[i].m_name);
		}
	}

	public void OnEnable()
	{
		this.CheckCompletedAchievements();
	}

	/// <summary>
	/// Recomputes both totals from scratch. For example, with three achievements worth 10, 20 and
	/// 30 where the first and third are done, the count slider shows 2/3 and the score slider shows
	/// 40/60.
	/// </summary>
	public void CheckCompletedAchievements()
	{
		int score = 0;
		int totalScore = 0;
		int completedCount = 0;
		for (int i = 0; i < StateMachineSingleton<AchievementsManager>.Instance.m_achievements.Length; i++)
		{
			Achievement achievement = StateMachineSingleton<AchievementsManager>.Instance.m_achievements[i];
			// Exactly one of the two images is shown: the plain one while the achievement is
			// incomplete, the completed one after.
			this.m_achievements[i].m_image.enabled = !achievement.IsCompleted();
			this.m_achievements[i].m_completedImage.enabled = achievement.IsCompleted();
			score += ((!achievement.IsCompleted()) ? 0 : achievement.m_score);
			totalScore += achievement.m_score;
			completedCount += ((!achievement.IsCompleted()) ? 0 : 1);
		}
		this.m_sliderTotal.minValue = 0f;
		this.m_sliderTotal.maxValue = StateMachineSingleton<AchievementsManager>.Instance.m_achievements.Length;
		this.m_sliderTotal.value = completedCount;
		this.m_sliderTotalProgress.text = string.Format("{0}/{1}", completedCount, StateMachineSingleton<AchievementsManager>.Instance.m_achievements.Length);
		this.m_sliderTotalScore.minValue = 0f;
		this.m_sliderTotalScore.maxValue = totalScore;
		this.m_sliderTotalScore.value = score;
		this.m_sliderTotalScoreProgress.text = string.Format("{0}/{1}", score, totalScore);
	}

	public override void update()
	{
		// The details panel is rebuilt only when the selection changes. The selected object must
		// carry an AchievementButton for its index lookup.
		if (this.m_menuCanvas.GetLastSelected() != this.m_lastSelected)
		{
			this.m_lastSelected = this.m_menuCanvas.GetLastSelected();
			int index = this.m_lastSelected.GetComponent<AchievementButton>().m_index;
			Achievement achievement = StateMachineSingleton<AchievementsManager>.Instance.m_achievements[index];
			// The description key is the achievement's name key with "Desc" appended.
			this.m_details.text = global::UnityUtils.getTranslation("achievements/" + achievement.m_name + "Desc");
			this.m_slider.gameObject.SetActive(achievement.HasProgress());
			if (achievement.HasProgress())
			{
				this.m_slider.minValue = 0f;
				this.m_slider.maxValue = achievement.m_requirement;
				int progress = achievement.GetProgress();
				// Progress is capped at the requirement, so 12 of 10 is shown as 10/10 with a full
				// slider.
				progress = global::UnityEngine.Mathf.Min(progress, achievement.m_requirement);
				this.m_slider.value = progress;
				this.m_sliderProgress.text = string.Format("{0}/{1}", progress, achievement.m_requirement);
			}
		}
	}

	public MenuCanvas m_menuCanvas;

	/// <summary>
	/// Buttons per row, used only for the up and down wrap-around in initialize.
	/// </summary>
	public int m_cols = 5;

	/// <summary>
	/// The template that is cloned once per achievement and then hidden.
	/// </summary>
	public AchievementButton m_source;

	public TextMeshProUGUI m_details;

	public Slider m_slider;

	public TextMeshProUGUI m_sliderProgress;

	public Slider m_sliderTotal;

	public TextMeshProUGUI m_sliderTotalProgress;

	public Slider m_sliderTotalScore;

	public TextMeshProUGUI m_sliderTotalScoreProgress;

	public GameObject m_progressScore;

	private AchievementButton[] m_achievements;

	/// <summary>
	/// The last selection seen by update, used to detect a change.
	/// </summary>
	private GameObject m_lastSelected;
}
