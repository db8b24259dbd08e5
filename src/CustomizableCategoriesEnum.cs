/// <summary>
/// The avatar editor's category screens: the avatar's parts first, then the kit's, then the crest editor's shapes.
/// </summary>
public enum CustomizableCategoriesEnum
{
    Hair,
    Accessories,
    Body,
    Shirt,
    Shorts,
    Socks,
    Crest,
    CrestShape
}
