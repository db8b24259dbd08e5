/*
 * Empty marker that MenuNavigation shows while player 0 has no keyboard.
 */
using UnityEngine;
using TMPro;

public class MenuNavigationButton : MonoBehaviour
{

}
