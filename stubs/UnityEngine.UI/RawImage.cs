// Stand-in for UnityEngine.UI.RawImage (Unity UI): the shown texture; no rendering.
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        [SerializeField]
        private Texture m_Texture;

        public Texture texture
        {
            get { return m_Texture; }
            set { m_Texture = value; }
        }

        // Sizes the rect to the texture's pixel size, with the anchors drawn together.
        public override void SetNativeSize()
        {
            if (m_Texture == null || rectTransform == null)
            {
                return;
            }
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(m_Texture.width, m_Texture.height);
        }
    }
}
