/*
 * Popup shown while a purchase is processed. It opens in a connecting state with an animated
 * dotted label, and can switch to a cancelled state that shows the message and lets the user close
 * it by button or Escape. The DotDotDot coroutine is started and stopped by name, and every start
 * is paired with a stop so only one loop runs.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using Welmenia;

public class IAPMenuProcessingPurchasePopup : Menu
{
    public TextMeshProUGUI connectingText;

    public TextMeshProUGUI messageText;

    public GameObject closeBtn;

    /// <summary>
    /// Set only by SetAsCancelled; it gates the Escape shortcut in Update.
    /// </summary>
    bool AllowUserToClose;

    public override void Open()
    {
        base.Open();
        SetAsConnecting();
    }
    
    

    public void SetAsConnecting()
    {
        connectingText.alpha = 1;
        messageText.alpha = 0;
        closeBtn.SetActive(false);
        AllowUserToClose = false;

        // StartCoroutine fails on an inactive GameObject, so the dots animate only while the popup
        // is visible.
        if (gameObject.activeInHierarchy)
        {
            StopCoroutine("DotDotDot");
            StartCoroutine("DotDotDot");
        }
            
    }

    public void SetAsCancelled()
    {
        StopCoroutine("DotDotDot");
        connectingText.alpha = 0;
        messageText.alpha = 1;
        closeBtn.SetActive(true);
        AllowUserToClose = true;
    }

    public void SetAsCancelled(float delay)
    {
        gameObject.SetActive(true);
        SetAsConnecting();
        StartCoroutine("delayedCancel", delay);
    }


    IEnumerator delayedCancel(float delay)
    {
        yield return new WaitForSeconds(delay);

        if (gameObject.activeInHierarchy)
            SetAsCancelled();
    }


    IEnumerator DotDotDot()
    {
        // Each label state lasts 0.4 s, so a full cycle takes 1.6 s.
        float interval = 0.4f;
        while (true)
        {
            yield return new WaitForSeconds(interval);
            connectingText.text = "CONNECTING";
            yield return new WaitForSeconds(interval);
            connectingText.text = "CONNECTING.";
            yield return new WaitForSeconds(interval);
            connectingText.text = "CONNECTING..";
            yield return new WaitForSeconds(interval);
            connectingText.text = "CONNECTING...";
        }
    }

    public void OnCloseBtn()
    {
        Close();
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape) && AllowUserToClose)
            OnCloseBtn();
    }

}
