// Stand-in for NGUI's UICheckbox (2.x API): a click toggles it; a change shows on checkSprite and sends functionName to eventReceiver.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	public bool startsChecked = true;
	public UISprite checkSprite;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";

	bool mSet;
	bool mChecked;

	public bool isChecked
	{
		get { return mSet ? mChecked : startsChecked; }
		set
		{
			bool was = isChecked;
			mSet = true;
			mChecked = value;
			if (checkSprite != null) checkSprite.alpha = value ? 1f : 0f;
			if (was != value && eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnClick()
	{
		isChecked = !isChecked;
	}
}
