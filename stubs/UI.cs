// Stand-in for the Unity engine, not Unity itself: the UI components that the project's UI scripts
// read and set, and the EventSystem; and for the VR SDK's ControllerState. Nothing is drawn.
using System;
using UnityEngine.UI;

namespace UnityEngine
{
    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public void Clear(bool keepVertexLayout) { vertices = new Vector3[0]; }
    }

    public class Canvas : Behaviour
    {
        /// <summary>Rebuilds the mesh of each active Graphic.</summary>
        public static void ForceUpdateCanvases()
        {
            foreach (Graphic g in EngineHost.Live<Graphic>()) g.Rebuild();
        }
    }

    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public int horizontal { get { return left + right; } }
        public int vertical { get { return top + bottom; } }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public bool raycastTarget = true;
        /// <summary>Stand-in only: the mesh of the last rebuild.</summary>
        public Mesh mesh { get; private set; }

        internal void Rebuild()
        {
            RectTransform rt = transform as RectTransform;
            Rect r = rt != null ? rt.rect : new Rect();
            mesh = new Mesh();
            mesh.vertices = new[] { new Vector3(r.x, r.y, 0), new Vector3(r.x, r.y + r.height, 0), new Vector3(r.x + r.width, r.y + r.height, 0), new Vector3(r.x + r.width, r.y, 0) };
            OnPopulateMesh(mesh);
        }

        /// <summary>The mesh comes holding the rect's quad.</summary>
        protected virtual void OnPopulateMesh(Mesh m) { }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public abstract class LayoutGroup : MonoBehaviour
    {
        public RectOffset padding = new RectOffset(0, 0, 0, 0);
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;
        public Constraint constraint;
        public int constraintCount = 2;
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
    }

    public class LayoutElement : MonoBehaviour
    {
        public float minWidth = -1, minHeight = -1;
    }

    public class ScrollRect : MonoBehaviour
    {
        public bool horizontal = true, vertical = true;
        public float horizontalNormalizedPosition, verticalNormalizedPosition;
    }

    public class RectMask2D : MonoBehaviour { }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }
        public int pixelDragThreshold = 10;
        /// <summary>Stand-in only: what the host says of the pointer.</summary>
        public bool pointerOverGameObject;

        public bool IsPointerOverGameObject() { return pointerOverGameObject; }
        void OnEnable() { current = this; }
    }
}

namespace Gvr.Internal
{
    /// <summary>Stand-in for the VR SDK's controller state; no member of it is called.</summary>
    public class ControllerState { }
}
