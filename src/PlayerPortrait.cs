/*
 * UI portrait card that shows a player's name, a P-number only for human players, and a portrait
 * image. Each card gets its own copy of the portrait material, so marking one card as lost leaves
 * other cards built from the same material unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PlayerPortrait : MonoBehaviour
{
    [SerializeField]
    TextMeshProUGUI m_name;
    [SerializeField]
    TextMeshProUGUI m_number;
    [SerializeField]
    Image m_portrait;

    public void SetPlayerData(string avatarName, int number, bool isHuman, Material material)
    {
        m_name.text = avatarName;
        m_number.gameObject.SetActive(isHuman);
        if (isHuman)
        {
            // The number is 0-based: 0 shows "P1".
            m_number.text = "P" + (number + 1);
        }
        m_portrait.material = new Material(material);
    }

    public void SetPlayerData(PlayerPortrait player)
    {
        m_name.text = player.m_name.text;
        m_number.gameObject.SetActive(player.m_number.gameObject.activeSelf);
        m_number.text = player.m_number.text;
        m_number.color = player.m_number.color;
        // Copies another card's text, number visibility and colour, with a fresh copy of its
        // material.
        m_portrait.material = new Material(player.m_portrait.material);
    }

    public void Lost()
    {
        // Sets the shader's _disable property on this card's own material copy.
        m_portrait.material.SetFloat("_disable", 1);
    }
}
