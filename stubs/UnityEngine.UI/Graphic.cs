// Stand-in for UnityEngine.UI.Graphic (Unity UI): a drawable UI element's state (color); no rendering.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField]
        private Color m_Color = Color.white;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        // UI objects carry a RectTransform; on a plain Transform this is null.
        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        // Sizes the rect to the graphic's own content; a plain graphic has none.
        public virtual void SetNativeSize()
        {
        }

        // Builds the element's mesh; nothing draws it here.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }
}
