/*
 * When the timed event plays, shows the blinking tutorial button only if save data says the
 * tutorial has not been played.
 */
using UnityEngine;

public class TutorialButtonBlink : TimedEvent
{
    public GameObject m_tutorialButtonBlink;

    public override void play()
    {
        base.play();
        m_tutorialButtonBlink.SetActive(!SceneSingleton<DataManager>.Instance.m_saveData.m_tutorialPlayed);
    }
}
