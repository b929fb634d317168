// Stand-in for UnityEngine.UI.HorizontalOrVerticalLayoutGroup (Unity UI): a row or column layout's settings.
namespace UnityEngine.UI
{
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField]
        protected float m_Spacing;

        public float spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }
    }
}
