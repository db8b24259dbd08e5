// Stand-in for Unity's UnityEngine.UI.ScrollRect: keeps the scroll position and its scrollbar.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public Scrollbar verticalScrollbar { get; set; }
        public Vector2 normalizedPosition { get; set; }
        public float verticalNormalizedPosition
        {
            get { return normalizedPosition.y; }
            set { normalizedPosition = new Vector2(normalizedPosition.x, value); }
        }
    }
}
