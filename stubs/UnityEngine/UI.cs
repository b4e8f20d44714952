// Stand-in for Unity UI (UnityEngine.UI, UnityEngine.EventSystems.UIBehaviour, UnityEngine.Events.UnityEvent): plain state.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public partial class UnityEvent
    {
        List<UnityAction> m_Listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => m_Listeners.Add(call);
        public void Invoke()
        {
            foreach (UnityAction a in m_Listeners.ToArray()) a();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract partial class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
    }
}

namespace UnityEngine.UI
{
    public partial struct ColorBlock
    {
        public Color disabledColor { get; set; }
        /// <summary>
        /// Only disabledColor is filled in, whereas Unity's default block also sets the normal,
        /// highlighted, pressed and selected colors, the multiplier and the fade duration.
        /// </summary>
        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f)
        };
    }

    public abstract partial class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get => m_Color; set => m_Color = value; }
        // Nothing is drawn: the fade changes nothing.
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { }
    }

    public abstract partial class MaskableGraphic : Graphic { }

    public partial class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
    }

    public partial class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        /// <summary>
        /// Read-only in this stub, unlike Unity's Text, whose text can be set.
        /// </summary>
        public virtual string text => m_Text;
    }

    public partial class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public ColorBlock colors => m_Colors;
        // No target graphic is ever set: the Image on the same object.
        public Image image => GetComponent<Image>();
    }

    // onClick listeners are scene wiring: they are not copied by Instantiate.
    public partial class Button : Selectable
    {
        [NonSerialized] Button.ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick => m_OnClick;
        public partial class ButtonClickedEvent : UnityEvent { }
    }
}
