/*
 * Tags a GameObject with a customization category set in the Inspector.
 */
using UnityEngine;

public class CustomizableCategory : MonoBehaviour {
    public CustomizableCategoriesEnum category;
}
