// Stand-in for UnityEngine.Camera (Unity engine): state and orthographic math, no rendering.
namespace UnityEngine
{
    // The math is that of an unrotated orthographic camera looking along +z, drawing into
    // its target texture or the whole screen.
    public sealed class Camera : Behaviour
    {
        private float m_OrthographicSize = 5f;
        private float m_Aspect = -1f;

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        public float aspect
        {
            get
            {
                if (m_Aspect > 0f)
                {
                    return m_Aspect;
                }
                return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f;
            }
            set { m_Aspect = value; }
        }

        public RenderTexture targetTexture { get; set; }

        public int pixelWidth
        {
            get { return targetTexture != null ? targetTexture.width : Screen.width; }
        }

        public int pixelHeight
        {
            get { return targetTexture != null ? targetTexture.height : Screen.height; }
        }

        // Nothing is drawn: the target keeps its pixels.
        public void Render()
        {
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            // Only the transform's position is used, unlike Unity, which also applies the camera's
            // rotation, so a rotated camera maps to other points there.
            Vector3 origin = CameraPosition();
            float halfHeight = m_OrthographicSize;
            float halfWidth = halfHeight * aspect;
            return new Vector3(origin.x + (position.x * 2f - 1f) * halfWidth,
                origin.y + (position.y * 2f - 1f) * halfHeight,
                origin.z + position.z);
        }

        private Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 origin = CameraPosition();
            float halfHeight = m_OrthographicSize;
            float halfWidth = halfHeight * aspect;
            return new Vector3(halfWidth != 0f ? (position.x - origin.x) / (2f * halfWidth) + 0.5f : 0.5f,
                halfHeight != 0f ? (position.y - origin.y) / (2f * halfHeight) + 0.5f : 0.5f,
                position.z - origin.z);
        }

        internal Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 viewport = WorldToViewportPoint(position);
            return new Vector3(viewport.x * pixelWidth, viewport.y * pixelHeight, viewport.z);
        }

        private Vector3 CameraPosition()
        {
            return transform != null ? transform.position : Vector3.zero;
        }
    }
}
