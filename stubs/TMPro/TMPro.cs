// Stand-in for TextMeshPro (TMPro.TMP_Text, TMPro.TextMeshProUGUI): text and alpha kept as plain state.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract partial class TMP_Text : MaskableGraphic
    {
        [SerializeField] string m_text = "";
        public virtual string text { get => m_text; set => m_text = value; }
        public float alpha
        {
            get => color.a;
            set { Color c = color; c.a = value; color = c; }
        }
    }

    public partial class TextMeshProUGUI : TMP_Text { }
}
