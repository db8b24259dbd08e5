/*
 * On each behavior update, calls update on the configured transitions in order. When the first one
 * returns true, it plays the named sound once and skips the rest for that frame.
 */
using UnityEngine;

public class LinkedSound : Behavior
{
    [SerializeField]
    private StateTransition[] m_transitionsToCheck;

    [SerializeField]
    private string m_sound;

    public override void update()
    {
        base.update();

        for (int i = 0; i < m_transitionsToCheck.Length; i++)
        {
            if (m_transitionsToCheck[i].update())
            {
                SceneSingleton<AudioManager>.Instance.playAudioClipByName(m_sound);
                break;
            }
        }
    }
}
