/*
 * Drives the garage menus by pressing buttons, then reads back credits, upgrade stages, engine pip
 * colours, stat text, the car's decal textures and, after Game.Restart, the saved state. The
 * helpers reach the engine row of the upgrade stats bars and sort colours by loose channel
 * thresholds, so preview colours can be recognised as green or red. The tests cover the buy
 * confirmation, a refused buy when the price is too high, paints and helmets bought with one
 * press, and blueprinting that lasts for one race.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GarageTests
{
    /// <summary>
    /// Pip i stands for zero-based stage i, so buying engine stage 2 (stored as 1) fills pip 1.
    /// </summary>
    static List<UpgradePip> EnginePips => UIManager.Instance.garageMenu.upgradesMenu.statsbars.upgrades[UpgradeType.ENGINE].pips;

    static Color PipColor(int i) => EnginePips[i].GetComponent<Image>().color;

    /// <summary>
    /// Matches any colour that is mostly green: (0.2, 0.8, 0.2) passes, while yellow (1, 1, 0)
    /// counts as neither green nor red.
    /// </summary>
    static bool IsGreen(Color c) => c.g > 0.5f && c.r < 0.5f;

    static bool IsRed(Color c) => c.r > 0.5f && c.g < 0.5f;

    /// <summary>
    /// Name of the _Decal texture on the part's first material, or null when there is none; it is
    /// compared with inventory item names.
    /// </summary>
    static string CarTexture(Renderer part) => part.materials[0].GetTexture("_Decal")?.name;

    [Fact]
    public void BuyingEngineStage2AsksFirstTakesItsPriceEquipsItAndIsSaved()
    {
        using var game = new Game();
        GameManager m = Game.Manager;
        m.addCredits(5000);
        // The price is read before buying so that the credit check afterwards is exact; items[1]
        // is the item reached with one press of nextBtn.
        int price = m.inventory[(int)itemCategory.engine].items[1].price;
        game.Do("press garageBtn", "press engineBtn", "press nextBtn", "press buyButton");
        Assert.Equal("BUY ENGINE STAGE 2?", game.Text("textLines1"));
        // Cancel closes the dialog and charges nothing.
        game.Do("press cancelBtn");
        Assert.False(game.Shows("okButton"));
        Assert.Equal(5000, (int)m.credits);

        game.Do("press buyButton", "press okButton");
        Assert.Equal(5000 - price, (int)m.credits);
        // Stages are zero-based: engine stage 2 is stored as 1.
        Assert.Equal(1, m.player.upgradeStages[UpgradeType.ENGINE]);
        Assert.Equal("SELECTED", game.Text("buyBtnText"));
        // The colours stored on pip 0 serve as the reference: pip 1 now shows as purchased and pip
        // 2 as not yet bought.
        Assert.Equal(EnginePips[0].activePurchasedColor, PipColor(1));
        Assert.Equal(EnginePips[0].inactiveColor, PipColor(2));
        TMPro.TextMeshProUGUI stat = UIManager.Instance.garageMenu.upgradesMenu.statsbars.upgrades[UpgradeType.ENGINE].flavorText;
        // Browsing on to stage 3 only previews it. The pip that would be gained takes
        // previewColor[0] and turns green, and the stat text shows the improvement icon.
        game.Do("press nextBtn");
        Assert.True(IsGreen(PipColor(2)) && IsGreen(stat.color));
        // A gained pip shows the improvement mode's colour, a lost one the reduction mode's.
        Assert.Equal(EnginePips[2].previewColor[0], PipColor(2));
        Assert.Contains("improvement icon", stat.text);
        // Two presses back from stage 3 reach stage 1, below the equipped stage 2. Pip 1 would be
        // lost, so it takes previewColor[1] and turns red.
        game.Do("press prevBtn", "press prevBtn");
        Assert.True(IsRed(PipColor(1)) && IsRed(stat.color));
        Assert.Equal(EnginePips[1].previewColor[1], PipColor(1));
        Assert.Contains("reduction icon", stat.text);

        game.Do("press backBtn");
        Assert.True(game.Shows("singlePlayerBtn"));
        // Leaving the garage keeps the bought stage, not the one last previewed.
        Assert.Equal(1, m.player.upgradeStages[UpgradeType.ENGINE]);
        // After the restart, both the stage and the lowered credits are read back from the save.
        game.Restart();
        Assert.Equal(1, Game.Manager.player.upgradeStages[UpgradeType.ENGINE]);
        Assert.Equal(5000 - price, (int)Game.Manager.credits);
    }

    [Fact]
    public void AnItemDearerThanTheCreditsShowsARedPriceAndCannotBeBought()
    {
        using var game = new Game();
        GameManager m = Game.Manager;
        m.addCredits(200);
        game.Do("press garageBtn", "press engineBtn", "press nextBtn");
        // With only 200 credits, the button text shows the price after a red colour tag, formatted
        // with digit grouping (for example 1,500). Pressing buy then opens no dialog.
        Assert.Contains("<#ff0000>" + m.inventory[(int)itemCategory.engine].items[1].price.ToString("N0"), game.Text("buyBtnText"));
        game.Do("press buyButton");
        Assert.False(game.Shows("okButton"));

        game.Do("press helmetsBtn", "press nextBtn");
        Assert.Contains("<#ff0000>", game.Text("buyBtnText"));
        game.Do("press buyButton");
        // A helmet that costs too much behaves the same way and stays unbought.
        Assert.False(m.inventory[(int)itemCategory.helmet].items[1].purchased);

        game.Do("press backBtn");
        game.StartRace();
        game.Do("press blueprintBtn");
        Assert.Equal("ENGINE BLUEPRINTING", game.Text("textLines0"));
        // During a race the blueprint dialog still opens, but its OK button cannot be pressed, so
        // pressing OK and then Cancel leaves the credits at 200 and the flag unset.
        Assert.False(UIManager.Instance.purchaseConfirmationMenu.okButton.interactable);
        game.Do("press okButton", "press cancelBtn");
        Assert.Equal(200, (int)m.credits);
        Assert.False(m.blueprintingPurchasedForEngine[0]);
    }

    [Fact]
    public void PaintsAndHelmetsAreBoughtOrChosenAndStayOnTheCar()
    {
        using var game = new Game();
        GameManager m = Game.Manager;
        m.addCredits(5000);
        // storeLiveries and storeHelmets map a store position to an inventory index. Two presses
        // of nextBtn reach paint position 2, and one press reaches helmet position 1.
        Item paint = m.inventory[(int)itemCategory.livery].items[m.storeLiveries[2]];
        Item helmet = m.inventory[(int)itemCategory.helmet].items[m.storeHelmets[1]];
        game.Do("press garageBtn", "press paintBtn", "press nextBtn", "press nextBtn");
        Assert.Equal(paint.name, game.Text("headingText"));
        // Paints are bought with a single press and no confirmation. The 0.1 s wait lets the car's
        // materials update.
        game.Do("press buyButton", "wait 0.1");
        Assert.Equal(5000 - paint.price, (int)m.credits);
        Assert.Equal(2, m.player.liveryId);
        // Pressing buy on the owned position 1 selects it, and pressing buy on position 2 again
        // selects it again. Moving on to position 3 without buying only previews it: liveryId
        // stays 2 while the car shows position 3's texture.
        game.Do("press prevBtn", "press buyButton", "wait 0.1");
        Assert.Equal(1, m.player.liveryId);
        game.Do("press nextBtn", "press buyButton", "press nextBtn", "wait 0.1");
        Assert.Equal(2, m.player.liveryId);
        Assert.Equal(m.inventory[(int)itemCategory.livery].items[m.storeLiveries[3]].name, CarTexture(m.player.controller.liveryPart.GetComponent<Renderer>()));

        game.Do("press helmetsBtn", "press nextBtn", "press buyButton", "wait 0.1");
        Assert.Equal(5000 - paint.price - helmet.price, (int)m.credits);
        Assert.Equal(1, m.player.helmetId);
        // Selecting helmets that are already owned charges nothing, and a final nextBtn without
        // buying leaves helmetId at 1.
        game.Do("press prevBtn", "press buyButton", "press nextBtn", "press buyButton", "press nextBtn", "wait 0.1");
        Assert.Equal(1, m.player.helmetId);
        Assert.Equal(5000 - paint.price - helmet.price, (int)m.credits);

        // Leaving the garage puts the equipped paint back on the car in place of the previewed
        // one.
        game.Do("press backBtn", "wait 0.1");
        Assert.True(game.Shows("singlePlayerBtn"));
        Assert.Equal(paint.name, CarTexture(m.player.controller.liveryPart.GetComponent<Renderer>()));
        Assert.Equal("HELMET_02", CarTexture(m.player.controller.helmetPart.GetComponent<Renderer>()));
        game.Restart();
        // The short wait lets the restarted game apply the saved paint and helmet textures to the
        // car.
        game.Do("wait 0.1");
        m = Game.Manager;
        Assert.Equal(paint.name, CarTexture(m.player.controller.liveryPart.GetComponent<Renderer>()));
        Assert.Equal("HELMET_02", CarTexture(m.player.controller.helmetPart.GetComponent<Renderer>()));
    }

    [Fact]
    public void BlueprintingTakesItsPriceAndRaisesEnginePowerForOneRace()
    {
        using var game = new Game();
        GameManager m = Game.Manager;
        m.addCredits(1000);
        game.StartRace();
        // The engine power is read at the start of the race, before blueprinting, as the baseline.
        float power = m.player.controller.enginePower;
        game.Do("press blueprintBtn", "press okButton");
        Assert.Equal(1000 - m.blueprintingPrice[0], (int)m.credits);
        float blueprinted = m.player.controller.enginePower;
        // Blueprinting adds more than 1 to the engine power and disables its button, so it cannot
        // be bought twice for the same race.
        Assert.True(blueprinted > power + 1);
        Assert.False(UIManager.Instance.HUDMenu.blueprintBtn.interactable);

        game.Race();
        // The raised power lasts through the race, and the purchase flag is already cleared once
        // the race is over.
        Assert.Equal(blueprinted, m.player.controller.enginePower);
        Assert.False(m.blueprintingPurchasedForEngine[0]);
        game.Do("press tapToContinueBtn", "wait 1");
        // Moving on to the next race brings the power back down and re-enables the button.
        Assert.True(m.player.controller.enginePower < power + 1);
        Assert.True(UIManager.Instance.HUDMenu.blueprintBtn.interactable);
    }
}
