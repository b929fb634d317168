// Stand-in for UnityEngine.Sprite (Unity engine): a blank sprite asset.
namespace UnityEngine
{
    // A blank sprite has no pixels: an empty rect, its pivot at the rect's corner.
    public sealed class Sprite : Object
    {
        private const float k_PixelsPerUnit = 100f;

        private Rect m_Rect;
        private Vector2 m_Pivot;

        public Sprite()
        {
        }

        public Rect rect
        {
            get { return m_Rect; }
        }

        // In pixels, from the rect's bottom-left corner.
        public Vector2 pivot
        {
            get { return m_Pivot; }
        }

        // In local units: the rect around the pivot.
        public Bounds bounds
        {
            get
            {
                Vector2 size = m_Rect.size / k_PixelsPerUnit;
                Vector2 center = (m_Rect.size * 0.5f - m_Pivot) / k_PixelsPerUnit;
                return new Bounds(new Vector3(center.x, center.y, 0f), new Vector3(size.x, size.y, 0f));
            }
        }
    }
}
