// Stand-in for the Unity engine: the UI (Graphic, Image, Text, InputField, VertexHelper, CanvasGroup); meshes are built as data, nothing is drawn.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }
}

namespace UnityEngine.UI
{
    /// <summary>The mesh a graphic fills in OnPopulateMesh.</summary>
    public class VertexHelper
    {
        readonly List<Vector3> positions = new List<Vector3>();
        public int currentVertCount => positions.Count;
        public void Clear() => positions.Clear();
        public void AddVert(Vector3 position, Color color, Vector2 uv0) => positions.Add(position);
        /// <summary>Triangles are not kept: nothing reads them.</summary>
        public void AddTriangle(int idx0, int idx1, int idx2) { }
    }

    /// <summary>A UI element. Its mesh is built when it is enabled and, once dirtied, before the frame is drawn (after LateUpdate, as the canvas does).</summary>
    public abstract class Graphic : UIBehaviour
    {
        Color tint = Color.white;
        bool verticesDirty;
        public virtual Color color { get => tint; set { if (tint == value) return; tint = value; SetVerticesDirty(); } }
        public RectTransform rectTransform => transform as RectTransform;
        /// <summary>Vertices of the mesh last built.</summary>
        public int vertexCount { get; private set; }
        public int rebuildCount { get; private set; }

        public virtual void SetAllDirty() { SetMaterialDirty(); SetVerticesDirty(); }
        public virtual void SetVerticesDirty() => verticesDirty = true;
        public virtual void SetMaterialDirty() { }

        public virtual void Rebuild()
        {
            verticesDirty = false;
            var vh = new VertexHelper();
            OnPopulateMesh(vh);
            vertexCount = vh.currentVertCount;
            rebuildCount++;
        }

        /// <summary>Unity's default: one quad over the rect, in the graphic's colour.</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = rectTransform != null ? rectTransform.rect : default;
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin), color, new Vector2(0, 0));
            vh.AddVert(new Vector3(r.xMin, r.yMax), color, new Vector2(0, 1));
            vh.AddVert(new Vector3(r.xMax, r.yMax), color, new Vector2(1, 1));
            vh.AddVert(new Vector3(r.xMax, r.yMin), color, new Vector2(1, 0));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        protected override void OnEnable() => Rebuild();
        protected virtual void LateUpdate() { if (verticesDirty) Rebuild(); }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        Sprite shown;
        public Sprite sprite { get => shown; set { if (shown == value) return; shown = value; SetAllDirty(); } }
    }

    public class Text : MaskableGraphic
    {
        string written = "";
        public virtual string text { get => written; set { value ??= ""; if (written == value) return; written = value; SetVerticesDirty(); } }
    }

    /// <summary>An editable field.</summary>
    public class InputField : UIBehaviour
    {
        public string text { get; set => field = value ?? ""; } = "";
    }
}
