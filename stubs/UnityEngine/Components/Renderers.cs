// Stand-in for UnityEngine renderers (Unity engine): state only, no drawing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private static Material s_DefaultMaterial;

        private bool m_Enabled = true;
        private Material m_SharedMaterial;
        private bool m_SharedMaterialSet;
        private string m_SortingLayerName = "Default";

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        // Until one is set, every renderer shares one default sprite material, as in Unity.
        public Material sharedMaterial
        {
            get
            {
                if (!m_SharedMaterialSet)
                {
                    if (s_DefaultMaterial == null)
                    {
                        s_DefaultMaterial = new Material(Shader.Find("Sprites/Default"));
                        s_DefaultMaterial.name = "Sprites-Default";
                    }
                    return s_DefaultMaterial;
                }
                return m_SharedMaterial;
            }
            set
            {
                m_SharedMaterial = value;
                m_SharedMaterialSet = true;
            }
        }

        public int sortingOrder { get; set; }

        public string sortingLayerName
        {
            get { return m_SortingLayerName; }
            set { m_SortingLayerName = value ?? "Default"; }
        }

        public virtual Bounds bounds
        {
            // Unlike Unity, whose Renderer.bounds is the world-space box around the drawn
            // geometry, this base gives a zero-size box at the transform's position, or at the
            // world origin when there is no transform.
            get { return new Bounds(transform != null ? transform.position : Vector3.zero, Vector3.zero); }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        private Color m_Color = Color.white;

        public Sprite sprite { get; set; }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        // The sprite's box moved and scaled by the transform (rotation is not applied).
        public override Bounds bounds
        {
            get
            {
                Vector3 position = transform != null ? transform.position : Vector3.zero;
                if (sprite == null)
                {
                    return new Bounds(position, Vector3.zero);
                }
                Vector3 scale = transform != null ? transform.lossyScale : Vector3.one;
                Bounds local = sprite.bounds;
                Vector3 center = position + Vector3.Scale(local.center, scale);
                Vector3 size = Vector3.Scale(local.size, new Vector3(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
                return new Bounds(center, size);
            }
        }
    }
}
