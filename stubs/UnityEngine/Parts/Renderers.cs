// Stand-in for the Unity engine (UnityEngine): Renderer, SpriteRenderer and MeshRenderer, which keep their state but draw nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];
        [SerializeField] int m_SortingOrder;
        [SerializeField] string m_SortingLayerName = "Default";
        [SerializeField] int m_SortingLayerID;
        // The size of what is drawn, around the object's origin; the host sets it for plain renderers.
        [SerializeField] Bounds m_LocalBounds;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        /// <summary>
        /// Visible here only means enabled on an active object. In Unity it is true only while some
        /// camera renders the renderer, so an off-screen renderer reports false.
        /// </summary>
        public bool isVisible => m_Enabled && gameObject != null && gameObject.activeInHierarchy;
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
        /// <summary>
        /// The layer name and the layer ID are stored separately here. In Unity, setting either one
        /// also changes the other to match the same sorting layer.
        /// </summary>
        public string sortingLayerName { get => m_SortingLayerName; set => m_SortingLayerName = value; }
        public int sortingLayerID { get => m_SortingLayerID; set => m_SortingLayerID = value; }

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set { SetSlot(0, value); }
        }

        public Material[] sharedMaterials
        {
            get => (Material[])m_Materials.Clone();
            set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; }
        }

        // Unity gives each renderer its own copy of the material on first access to .material.
        public Material material
        {
            get => m_Materials.Length > 0 ? Instance(0) : null;
            set { SetSlot(0, value); }
        }

        public Material[] materials
        {
            get
            {
                var result = new Material[m_Materials.Length];
                for (int i = 0; i < result.Length; i++) result[i] = Instance(i);
                return result;
            }
            set => sharedMaterials = value;
        }

        // Arrays are replaced, never written in place, as a copied renderer may share them.
        void SetSlot(int i, Material m)
        {
            var arr = new Material[System.Math.Max(m_Materials.Length, i + 1)];
            m_Materials.CopyTo(arr, 0);
            arr[i] = m;
            m_Materials = arr;
        }

        Material Instance(int i)
        {
            Material m = m_Materials[i];
            if (m != null && !ReferenceEquals(m.owner, this))
            {
                m = new Material(m) { owner = this };
                SetSlot(i, m);
            }
            return m;
        }

        public virtual Bounds localBounds { get => m_LocalBounds; set => m_LocalBounds = value; }

        // The world box around localBounds as placed by the transform.
        public Bounds bounds
        {
            get
            {
                Bounds local = localBounds;
                Vector3 c = local.center, e = local.extents;
                Bounds world = new Bounds(transform.TransformPoint(c), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    var corner = new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
                    world.Encapsulate(transform.TransformPoint(c + corner));
                }
                return world;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_FlipX, m_FlipY;
        [SerializeField] Vector2 m_Size;
        [SerializeField] bool m_HasSize;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }
        public bool flipX { get => m_FlipX; set => m_FlipX = value; }
        public bool flipY { get => m_FlipY; set => m_FlipY = value; }

        public Vector2 size
        {
            get => m_HasSize || m_Sprite == null ? m_Size : (Vector2)m_Sprite.bounds.size;
            set { m_Size = value; m_HasSize = true; }
        }

        public override Bounds localBounds
        {
            get
            {
                if (m_Sprite == null) return base.localBounds;
                Bounds b = m_Sprite.bounds;
                Vector3 c = b.center;
                if (m_FlipX) c.x = -c.x;
                if (m_FlipY) c.y = -c.y;
                return new Bounds(c, b.size);
            }
            set => base.localBounds = value;
        }
    }

    public class MeshRenderer : Renderer
    {
    }
}
