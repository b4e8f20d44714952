// Stand-in for NGUI's UIButtonColor (2.x API): tints tweenTarget on hover and press, back to its default colour.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color hover = new Color(0.6f, 1f, 0.2f, 1f);
	public Color pressed = Color.grey;
	public float duration = 0.2f;

	Color mColor = Color.white;
	bool mInit;
	bool mStarted;

	public Color defaultColor
	{
		get { Init(); return mColor; }
	}

	void Init()
	{
		if (mInit) return;
		mInit = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		UIWidget w = tweenTarget.GetComponent<UIWidget>();
		if (w != null) mColor = w.color;
	}

	protected void Awake()
	{
		Init();
	}

	protected void Start()
	{
		mStarted = true;
	}

	protected virtual void OnEnable()
	{
		if (mStarted && tweenTarget != null) TweenColor.Begin(tweenTarget, 0.15f, defaultColor);
	}

	protected virtual void OnHover(bool isOver)
	{
		if (tweenTarget != null) TweenColor.Begin(tweenTarget, duration, isOver ? hover : defaultColor);
	}

	protected virtual void OnPress(bool isPressed)
	{
		// Release goes to defaultColor even while hovered, where NGUI goes back to hover.
		if (tweenTarget != null) TweenColor.Begin(tweenTarget, duration, isPressed ? pressed : defaultColor);
	}
}
