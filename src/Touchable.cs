/*
 * Text subclass whose Awake only calls the base and adds no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class Touchable : UnityEngine.UI.Text
{
	protected override void Awake()
	{
		base.Awake();
	}
}
