// Stand-in for UnityEngine.UI.Dropdown (Unity UI): the option list, the chosen index and the caption text.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField]
            private string m_Text;

            // For the engine's copy of a serialized option list.
            private OptionData()
            {
            }

            public OptionData(string text)
            {
                m_Text = text;
            }

            public string text
            {
                get { return m_Text; }
                set { m_Text = value; }
            }
        }

        [SerializeField]
        private Text m_CaptionText;

        [SerializeField]
        private List<OptionData> m_Options = new List<OptionData>();

        [SerializeField]
        private int m_Value;

        public List<OptionData> options
        {
            get { return m_Options; }
            set { m_Options = value; }
        }

        // Kept inside the option list, as the control does.
        public int value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp(value, 0, Mathf.Max(0, m_Options.Count - 1)); }
        }

        // Shows the chosen option's text in the caption.
        public void RefreshShownValue()
        {
            if (m_CaptionText == null)
            {
                return;
            }
            m_CaptionText.text = m_Value < m_Options.Count ? m_Options[m_Value].text : string.Empty;
        }
    }
}
