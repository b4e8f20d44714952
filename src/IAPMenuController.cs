/*
 * Runs the in-app purchase menu. Open saves the header's back-button action and swaps in this
 * menu's handler, and Close restores it, so the two calls must alternate. Refresh copies store
 * prices and purchased states into the item widgets. The button handlers pass products from
 * Database.purchases to PurchaseManager. The menu also starts rewarded videos and plays the audio
 * for cash rewards.
 */
using UnityEngine;

public class IAPMenuController : Welmenia.Menu
{
    public IAPMenuItem[] items;
    public IAPMenuProcessingPurchasePopup processingPopup;
    public GameObject restorePurchases;
	public GameObject unlockEverythingPurchasedText;
    public GameObject removeAdsPurchasedText;
    System.Action cachedBackBtnAction;

    public override void Init()
    {
        processingPopup.Init();
        base.Init();
    }

    public override void Open()
    {
        // Saved here so Close can put the previous back action back.
        cachedBackBtnAction = HeaderMenuController.OnBackBtnPressed;
        HeaderMenuController.OnBackBtnPressed = OnBackBtn;
        UIManager.Instance.header.ShowBackBtn();
        Refresh();

        restorePurchases.SetActive(false);

        base.Open();
    }

	public override void Close()
	{
		if (UIManager.Instance.mainMenu.gameObject.activeInHierarchy){
			UIManager.Instance.header.HideBackBtn();
		}
		HeaderMenuController.OnBackBtnPressed = cachedBackBtnAction;
		base.Close();
	}

    public void OnProductListReceived()
    {
        Refresh();
    }

    public void Refresh()
    {
        //NB: on android prices appear only after a substantial delay, therefore this method re-called from PurchaseManager after delay too

		var purchases = Database.Instance.purchases;
		// Widgets 0 to 3 map to purchases 0 to 3, purchases[4] is not shown, and widget 4 takes
		// its price from purchases[5].
		items[0].setPrice(purchases[0].formattedPrice);
		items[1].setPrice(purchases[1].formattedPrice);
		items[2].setPrice(purchases[2].formattedPrice);
		items[3].setPrice(purchases[3].formattedPrice);

		if (GameManager.Instance.EverythingUnlockedPurchased) {
			unlockEverythingPurchasedText.SetActive(true);
		}
		else {
			unlockEverythingPurchasedText.SetActive(false);
		}

        // Once the doubler is bought, its widget shows a label instead of a price and its button
        // is disabled.
        if(GameManager.Instance.prizeDoublerPurchased){
            items[4].setPrice("PURCHASED");
            items[4].button.interactable = false;
        }
        else{
			items[4].setPrice(purchases[5].formattedPrice);
        }

		// When ads are inactive, the note saying remove-ads was purchased is shown.
		if (!Ads.active) {
            removeAdsPurchasedText.SetActive(true);
        }
        else{
            removeAdsPurchasedText.SetActive(false);
        }
    }

	public void BuyCashAudioSequence()
	{
		if (GameManager.Instance.soundOption == true)
		{
			// Started on GameManager rather than on this menu, so the sequence does not depend on
			// this menu object staying active.
			GameManager.Instance.StartCoroutine(BuyCashAudioSequenceEnum());
		}
	}

	System.Collections.IEnumerator BuyCashAudioSequenceEnum()
	{
        AudioController.Play("Coins27");
		// The coin sound plays for two seconds and then gives way to the register sound.
		yield return new WaitForSeconds(2);
		AudioController.Stop("Coins27");
		AudioController.Play("Cash Register");
	}

	//EVENTS
	public void OnBackBtn()
	{
		Close();
        UIManager.Instance.header.Refresh();
	}

	public void onItem00()
	{
		var product = Database.Instance.purchases[0];
		PurchaseManager.RequestPurchase(product);
	}
	public void onItem01()
	{
		var product = Database.Instance.purchases[1];
		PurchaseManager.RequestPurchase(product);
	}
	public void onItem02()
	{
		var product = Database.Instance.purchases[2];
		PurchaseManager.RequestPurchase(product);
	}
	public void onItem03()
	{
		var product = Database.Instance.purchases[3];
		PurchaseManager.RequestPurchase(product);
	}
	public void OnWatchAdBtn()
	{
		// Clears the interstitial latch and count, so no interstitial shows until enough new
		// attempts build up after the video.
		InterstitialAds.ResetAdAttemptCount();
        RewardedVideoAds.WatchVideoForReward(RewardedVideoAds.BUYCASHMENU_PLACEMENT_NAME);
    }
	public void OnPrizeDoublerBtn()
	{
		var product = Database.Instance.purchases[5];
		PurchaseManager.RequestPurchase(product);
	}

	public void OnRestorePurchasesBtn()
	{
	}

	void Update()
	{
		// Escape, which is also the Android back key, closes the menu unless the
		// purchase-processing popup is showing.
		if (Input.GetKeyUp(KeyCode.Escape) && !processingPopup.gameObject.activeInHierarchy)
		{
			OnBackBtn();
		}
	}
}
