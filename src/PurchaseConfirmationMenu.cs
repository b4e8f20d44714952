/*
 * Confirmation dialog for a purchase: Open fills three text lines with heading, message and credit
 * price, enables OK only when the price is affordable, and stores a callback that OnOkBtn runs
 * before closing, while Cancel or Escape closes without running it.
 */
using Welmenia;
using Welmenia.UI;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PurchaseConfirmationMenu : Menu
{
	public TextMeshProUGUI[] textLines;
	public Button okButton;

	Action OnConfirmed;

	public void Open(string headingText, string messageText, int price, Action newOnConfirmed)
	{
		OnConfirmed = newOnConfirmed;

		textLines[0].text = headingText;
		textLines[1].text = messageText;
		// N0 adds group separators and no decimals, so 12500 shows as 12,500 in an English
		// culture.
		textLines[2].text = "<sprite=\"credits icon\" index=0>" + price.ToString("N0");

		Tools.SetButtonState(okButton, price.Affordable());

		base.Open();
	}

    public override void Close()
    {
        base.Close();
    }

    public void OnOkBtn()
	{
		if (OnConfirmed != null)
			OnConfirmed();

		Close();
	}

	public void OnCancelBtn()
    {
        Close();
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
            OnCancelBtn();
    }
}
