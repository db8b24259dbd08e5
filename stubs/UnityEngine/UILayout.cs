// Stand-in for Unity's UnityEngine.UI.GridLayoutGroup: places its active children in a grid, as the canvas's layout pass does after LateUpdate.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GridLayoutGroup : UIBehaviour
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }

        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; }
        public Constraint constraint { get; set; }
        public int constraintCount { get; set; } = 2;

        // Left to right, then top to bottom; a flexible grid (sized by its rect, which the stand-in lacks) is one row.
        void LateUpdate()
        {
            var children = new System.Collections.Generic.List<Transform>();
            foreach (Transform t in transform)
                if (t.gameObject.activeSelf) children.Add(t);
            int n = children.Count;
            int cols = constraint == Constraint.FixedColumnCount ? constraintCount
                : constraint == Constraint.FixedRowCount ? (n + constraintCount - 1) / constraintCount : n;
            cols = Mathf.Max(cols, 1);
            for (int i = 0; i < n; i++)
                children[i].localPosition = new Vector3((i % cols) * (cellSize.x + spacing.x), -(i / cols) * (cellSize.y + spacing.y), 0f);
        }
    }
}
