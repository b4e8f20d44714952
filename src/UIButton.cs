/*
 * NGUI-style button whose enabled state is its Collider's enabled flag. While disabled, hover and
 * press handling is skipped and the tint moves toward disabledColor.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Button")]
public class UIButton : UIButtonColor {

    public Color disabledColor = Color.grey;

    #region Mono hooks

    protected override void OnEnable()
    {
        // A button that starts disabled snaps straight to the disabled tint instead of tweening.
        if (isEnabled)
            base.OnEnable();
        else
            UpdateColor(false, true);
    }
    #endregion

    protected override void OnHover (bool isOver)
    {
        if (isEnabled) base.OnHover(isOver); 
    }

    protected override void OnPress (bool isPressed)
    {
        if (isEnabled) base.OnPress(isPressed); 
    }

    public bool isEnabled
    {
        get
        {
            Collider col = GetComponent<Collider>();
            // With no Collider the button always reads as disabled.
            return col && col.enabled;
        }
        set
        {
            Collider col = GetComponent<Collider>();
            // Without a Collider the setter does nothing; otherwise it recolors only when the
            // state actually changes.
            if (!col) return;

            if (col.enabled != value)
            {
                col.enabled = value;
                UpdateColor(value,false);
            }
        }
    }
    
    public void UpdateColor (bool shouldBeEnabled, bool immediate)
    {
        if (tweenTarget)
        {
            Color c = shouldBeEnabled ? defaultColor : disabledColor;
            TweenColor tc = TweenColor.Begin(tweenTarget, 0.15f, c);
            
            if (immediate)
            {
                tc.color = c;
                tc.enabled = false;
            }
        }
    }
}
