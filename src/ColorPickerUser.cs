using UnityEngine;

/// <summary>
/// Receives the colour picker's colours: previews while highlighting, the chosen one, and the close.
/// </summary>
public interface ColorPickerUser
{
    void SetColor(Color c);
    void OnColorPickerClose();
}
