// Stand-in for UnityEngine.UI.Toggle (Unity UI): the on/off state of a check box.
namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
        [SerializeField]
        private bool m_IsOn;

        public bool isOn
        {
            get { return m_IsOn; }
            set { m_IsOn = value; }
        }
    }
}
