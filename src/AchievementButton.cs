using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One item of the achievements grid (the template AchievementsBehavior clones), beside its Button.
/// </summary>
public class AchievementButton : MonoBehaviour
{
    public TextMeshProUGUI m_text;
    public TextMeshProUGUI m_points;
    public Image m_image;
    public Image m_completedImage;
    public int m_index;
}
