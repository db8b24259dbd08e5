/*
 * Deactivates its own GameObject, and with it every child, on Awake.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class SwitchJapaneseLogo : MonoBehaviour
{
    void Awake()
    {
        gameObject.SetActive(false);
    }
}
