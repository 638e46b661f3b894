// Stand-in for UnityEngine.UI.Image, written for this project's host; not Unity's code.
namespace UnityEngine.UI {
    public class Image : Graphic {
        public enum Type { Simple = 0, Filled = 3 }
        public enum FillMethod { Horizontal = 0, Vertical = 1, Radial360 = 4 }

        // A canvas's reference pixels per unit, for SetNativeSize.
        const float ReferencePixelsPerUnit = 100f;

        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Type m_Type = Type.Simple;
        [SerializeField] private FillMethod m_FillMethod = FillMethod.Radial360;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Type type { get { return m_Type; } set { m_Type = value; } }
        public FillMethod fillMethod { get { return m_FillMethod; } set { m_FillMethod = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

        public float pixelsPerUnit {
            get { Sprite s = m_Sprite; return (s != null ? s.pixelsPerUnit : 100f) / ReferencePixelsPerUnit; }
        }

        // Sizes the rectangle to the sprite's pixels, as Unity does for a Simple or Filled image.
        public void SetNativeSize() {
            Sprite s = m_Sprite;
            RectTransform rt = rectTransform;
            if (s == null || rt == null) return;
            float ppu = pixelsPerUnit;
            rt.sizeDelta = new Vector2(s.rect.width / ppu, s.rect.height / ppu);
        }
    }
}
