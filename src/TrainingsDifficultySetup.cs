/*
 * When played, links the back chain so that this state returns to the minigames state and the
 * minigames state returns to the main state, making Back step through minigames to main.
 */
using TMPro;
using UnityEngine;

public class TrainingsDifficultySetup : TimedEvent
{
	public override void play()
	{
		base.play();
		this.m_minigamesState.SetPreviousState(this.m_mainState);
		((MenuScreenState)this.m_oState).SetPreviousState(this.m_minigamesState);
	}

	[Header("Navigation")]
	public MenuScreenState m_mainState;

	public MenuScreenState m_minigamesState;

	[Header("Scores")]
	public TextMeshProUGUI[] m_maxScores;

	public GameObject[] m_completed;

	[Header("Scenes")]
	public string m_scenePower;

	public string m_sceneForehand;

	public string m_sceneBackhand;

	public string m_sceneSpeed;

	public string m_sceneServe;
}
