/*
 * Name tag for a world-space avatar that shows a name, a player label and a flag sprite. The flag
 * is either set directly or looked up by index in the FlagManager singleton.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class PlayerName : MonoBehaviour
{
    [SerializeField]
    TextMeshPro m_name;
    [SerializeField]
    TextMeshPro m_number;
    [SerializeField]
    Image m_flag;

    public void SetName(string playerName)
    {
        m_name.text = playerName;
    }

    public void SetNumber(string playerNumber)
    {
        m_number.text = playerNumber;
    }

    public void SetFlag(Sprite flag)
    {
        m_flag.sprite = flag;
    }

    public void SetFlag(int flagIndex)
    {
        m_flag.sprite = SceneSingleton<FlagManager>.Instance.GetFlag(flagIndex);
    }

    /// <summary>
    /// Returns the text on display, which is the last name set.
    /// </summary>
    public string GetName()
    {
        return m_name.text;
    }
}
