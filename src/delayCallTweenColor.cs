/*
 * Keeps the sibling TweenColor disabled on Awake and enables it after delay seconds, 1.75 by
 * default.
 */
using UnityEngine;
using System.Collections;

public class delayCallTweenColor : MonoBehaviour {

    private TweenColor _TweenColor;

    public float delay = 1.75f;

    void Awake()
    {
        // Requires a TweenColor on the same GameObject.
        _TweenColor = GetComponent<TweenColor>();
        _TweenColor.enabled = false;
        StartCoroutine(delayedCall(delay));
    }

    IEnumerator delayedCall(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        _TweenColor.enabled = true;
    }

}
