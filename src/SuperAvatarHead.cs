using UnityEngine;

public class SuperAvatarHead : MonoBehaviour
{
    public string m_staticAnimation = "static";
    public GameObject[] m_stuffToHide;
    public string[] m_controlsToReset;

    /// <summary>
    /// Deferred to Update so the Animator change happens on the next frame after HideStuff.
    /// </summary>
    public bool m_stopAnim = false;

    public void HideStuff()
    {
        for (int i = 0; i < m_stuffToHide.Length; ++i)
        {
            m_stuffToHide[i].SetActive(false);
        }

        SuperAvatar superAvatar = GetComponent<SuperAvatar>();
        for (int i=0; i<m_controlsToReset.Length; i++)
        {
            superAvatar.SetFloat(m_controlsToReset[i], 1f);
        }

        m_stopAnim = true;
    }

    public void Update()
    {
        if (m_stopAnim)
        {
            m_stopAnim = false;
            GetComponentInChildren<Animator>().Play(m_staticAnimation);
            // The static pose is evaluated at once, as Play only takes effect at the Animator's
            // next update; the Animator is then frozen on it and left disabled.
            GetComponentInChildren<Animator>().Update(0f);
            GetComponentInChildren<Animator>().enabled = false;
        }
    }

}
