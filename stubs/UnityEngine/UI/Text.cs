// Stand-in for UnityEngine.UI.Text, written for this project's host; not Unity's code.
namespace UnityEngine.UI {
    public class Text : Graphic {
        [SerializeField] private string m_Text = "";
        [SerializeField] private TextAnchor m_Alignment = TextAnchor.UpperLeft;

        public Text() {
            // Unity's new Text is dark grey.
            m_Color = new Color(0.19607843f, 0.19607843f, 0.19607843f, 1f);
        }

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
    }
}
