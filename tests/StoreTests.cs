/*
 * Tests the in-game store, rewarded videos and interstitials by driving a Game with text commands
 * and the test hooks of the billing and ads libraries. Restart reloads from saved state, which is
 * how these tests show that purchases, ad settings and daily ad counts are kept. Credit checks are
 * derived from Database purchases and track prize money rather than fixed amounts.
 */
using System;
using System.Linq;
using Prime31;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class StoreTests
{
    /// <summary>
    /// Presses store item number item, then waits half a second.
    /// </summary>
    static void PressItem(Game game, int item)
    {
        game.Do("press items" + item + "/button", "wait 0.5");
    }

    [Fact]
    public void TheStoreShowsTheCataloguePricesAndAnUnpaidPackIsCancelled()
    {
        using var game = new Game();
        GameManager m = Game.Manager;
        game.Do("wait 0.5", "press buyCashBtn");
        // Substring(12) drops the "priceLabel: " prefix.
        var prices = game.Screen.Split('\n').Where(l => l.StartsWith("priceLabel: ")).Select(l => l.Substring(12));
        Assert.Equal(new[] { "$0.99", "$1.99", "$4.99", "$9.99", "$2.99" }, prices);

        // Nothing was marked paid, so this buy fails: the close button appears after two seconds,
        // and credits stay at 0 with ads still on.
        game.Do("press button", "wait 0.5");
        Assert.True(game.Shows("processingPopup"));
        Assert.False(game.Shows("closeBtn"));
        game.Do("wait 2");
        Assert.True(game.Shows("closeBtn"));
        Assert.Equal(1f, UIManager.Instance.IAPMenu.processingPopup.messageText.alpha);
        game.Do("press closeBtn");
        Assert.False(game.Shows("processingPopup"));
        Assert.Equal(0, (int)m.credits);
        Assert.True(Ads.active);
    }

    [Fact]
    public void PaidCreditsPrizeDoublerAndUnlockEverythingAreAppliedSavedAndSwitchAdsOff()
    {
        using var game = new Game();
        GameManager m = Game.Manager;
        IAPMenuController store = UIManager.Instance.IAPMenu;
        // A pack bought earlier and not yet consumed is found by the inventory query that the start makes.
        GoogleIAB.TestRecordOwned("credits_pack_1");
        PurchaseManager.RequestAllProducts();
        game.Do("wait 0.5");
        // The owned pack is consumed at start and pays purchases[0]; pack adds purchases[1], which
        // is bought next, so quantities of 100 and 250 give 350.
        int pack = Database.Instance.purchases[0].goodsQuantity + Database.Instance.purchases[1].goodsQuantity;
        Assert.Equal(Database.Instance.purchases[0].goodsQuantity, (int)m.credits);

        game.Do("press buyCashBtn");
        GoogleIAB.TestMarkPaid("credits_pack_2");
        PressItem(game, 1);
        Assert.Equal(pack, (int)m.credits);
        Assert.Equal("<sprite=\"credits icon\" index=0>" + Database.Instance.purchases[1].goodsQuantity.ToString("N0"), game.Text("addCreditsAnimText"));
        Assert.False(game.Shows("processingPopup"));
        Assert.False(Ads.active);
        Assert.True(game.Shows("removeAdsPurchasedText"));

        GoogleIAB.TestMarkPaid("prize_doubler");
        PressItem(game, 4);
        Assert.True(m.prizeDoublerPurchased && m.doublePrizeActive);
        // Once bought, the doubler's item reads PURCHASED and can't be pressed.
        Assert.Equal("PURCHASED", store.items[4].priceLabel.text);
        Assert.False(store.items[4].button.interactable);

        // The store has no button for it: the game's own request, as its purchase list holds it.
        GoogleIAB.TestMarkPaid("unlock_everything");
        PurchaseManager.RequestPurchase(Database.Instance.purchases[4]);
        game.Do("wait 0.5");
        Assert.True(m.inventory.All(t => t.items.All(i => i.purchased)));
        Assert.True(game.Shows("unlockEverythingPurchasedText"));

        // Ads, both flags, an engine item and the credit balance must all survive the restart.
        game.Restart();
        m = Game.Manager;
        Assert.False(Ads.active);
        Assert.True(m.EverythingUnlockedPurchased && m.prizeDoublerPurchased);
        Assert.True(m.inventory[(int)itemCategory.engine].items[15].purchased);
        Assert.Equal(pack, (int)m.credits);

        game.StartRace();
        game.Race();
        // The bought doubler doubles the first track's prizemoney[1], so a prize of 500 adds 1000.
        Assert.Equal(pack + 2 * m.inventory[(int)itemCategory.track].items[0].prizemoney[1], (int)m.credits);
        Assert.False(AdMobAndroid.isInterstitialReady());
        // With ads off, no interstitial is readied or shown, and the bought doubler stays active.
        game.Do("press tapToContinueBtn", "wait 1");
        Assert.True(m.doublePrizeActive);
        Assert.Equal(0, AdMobAndroid.interstitialsShown);
    }

    [Fact]
    public void RewardedVideosPayOnlyWhenWatchedToTheEnd()
    {
        using var game = new Game();
        GameManager m = Game.Manager;
        // A watched video pays 30 credits, while one with a Skipped result pays nothing.
        game.Do("wait 0.5", "press buyCashBtn", "press watchAdBtn", "wait 0.1");
        Assert.Equal(30, (int)m.credits);
        Advertisement.TestNextResult = ShowResult.Skipped;
        game.Do("press watchAdBtn", "wait 0.1", "press iapBackBtn");
        Assert.Equal(30, (int)m.credits);

        game.StartRace();
        // The skipped video leaves doubling off; the next press, at the default result, turns it
        // on and hides the button.
        Advertisement.TestNextResult = ShowResult.Skipped;
        game.Do("press doublePrizeBtn", "wait 0.1");
        Assert.False(m.doublePrizeActive);
        game.Do("press doublePrizeBtn", "wait 0.1");
        Assert.False(game.Shows("doublePrizeBtn"));
        Assert.Contains("X2", game.Text("roundAndPrizeText"));
        game.Race();
        Assert.Equal(30 + 2 * m.inventory[(int)itemCategory.track].items[0].prizemoney[1], (int)m.credits);
        game.Do("press tapToContinueBtn", "wait 1");
        // Doubling from a video lasts one race, unlike the bought doubler.
        Assert.False(m.doublePrizeActive);
        Assert.True(game.Shows("doublePrizeBtn"));
    }

    [Fact]
    public void AnInterstitialComesOnceTheDaysThresholdIsReachedAndTheCountRestartsEachDay()
    {
        // PlayerPrefs keys for the daily race count and its day, with the day stored as
        // DateTime.ToBinary text.
        const string Count = "OSJKDFYSBMD", Day = "EBIDLAHDFG";
        using var game = new Game();
        game.StartRace();
        game.Race();
        Assert.Equal(1, PlayerPrefs.GetInt(Count));
        Assert.False(AdMobAndroid.isInterstitialReady());

        // With 19 races already counted today, the next race reaches the threshold and readies an
        // interstitial.
        PlayerPrefs.SetInt(Count, 19);
        PlayerPrefs.SetString(Day, DateTime.Now.Date.ToBinary().ToString());
        game.Restart();
        game.StartRace();
        game.Race();
        Assert.True(AdMobAndroid.isInterstitialReady());
        Assert.Equal(0, AdMobAndroid.interstitialsShown);
        // The interstitial is shown on tapToContinue, not at race end, and showing it resets the
        // count to 0.
        game.Do("press tapToContinueBtn", "wait 1");
        Assert.Equal(1, AdMobAndroid.interstitialsShown);
        Assert.Equal(0, PlayerPrefs.GetInt(Count));

        PlayerPrefs.SetInt(Count, 19);
        // A stored day of yesterday restarts the count, so the race makes it 1 and the day becomes
        // today.
        PlayerPrefs.SetString(Day, DateTime.Now.Date.AddDays(-1).ToBinary().ToString());
        game.Restart();
        game.StartRace();
        game.Race();
        Assert.False(AdMobAndroid.isInterstitialReady());
        Assert.Equal(1, PlayerPrefs.GetInt(Count));
        Assert.Equal(DateTime.Now.Date.ToBinary().ToString(), PlayerPrefs.GetString(Day));
    }
}
