/*
 * Runs the garage upgrade page for engine, chassis and tire stages. It shows the browsed stage on
 * the player's dragster and lets the player equip owned stages or buy new ones. The mode passed to
 * Open(MODE) picks the inventory category, the camera, the stage remembered for that mode in
 * selectionStages and the matching player upgrade stage. Refresh redraws the page after every
 * change. Purchases go through the purchase confirmation menu, whose confirm callback deducts
 * credits, equips the stage and hard-saves. Close puts the player's actual stages back on display.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UpgradesMenu : Welmenia.Menu
{
    public UpgradeStatBar statsbars;

    /// <summary>
    /// Its integer value indexes stageMaxes, selectionStages and the inventory categories, so the
    /// enum order has to line up with the inventory layout.
    /// </summary>
    private MODE mode;

    GarageMenu garage
    {
        get { return UIManager.Instance.garageMenu; }
    }

    /// <summary>
    /// Highest selectable stage index per mode, filled in Init; selectionStages holds the stage
    /// being browsed per mode, kept across mode switches until ResetSelection.
    /// </summary>
    private int[] stageMaxes = new int[3];
    private int[] selectionStages = new int[3];

    private int maxStage
    {
        get { return stageMaxes[(int)mode]; }
    }

    private int selectedStage
    {
        get { return selectionStages[(int)mode]; }

        set { selectionStages[(int)mode] = value; }
    }

    private Item selectedItem
    {
        get { return GameManager.Instance.inventory[(int)mode].items[selectedStage]; }
    }

    private Item playerItem
    {
        get
        {
            return GameManager.Instance.inventory[(int)mode].items[playerStage];
            
        }
    }

    /// <summary>
    /// Reads and writes the player's equipped stage for the current mode; any value outside the
    /// three named modes falls through to TIRE.
    /// </summary>
    private int playerStage
    {
        get
        {
            switch (mode)
            {
                case MODE.ENGINE:
                    return GameManager.Instance.player.upgradeStages[UpgradeType.ENGINE];
                case MODE.CHASSIS:
                    return GameManager.Instance.player.upgradeStages[UpgradeType.CHASSIS];
                case MODE.TIRE:
                default:
                    return GameManager.Instance.player.upgradeStages[UpgradeType.TIRE];
            }
            
        }

        set
        {
            switch (mode)
            {
                case MODE.ENGINE:
                    GameManager.Instance.player.upgradeStages[UpgradeType.ENGINE] = value;
                    break;
                case MODE.CHASSIS:
                    GameManager.Instance.player.upgradeStages[UpgradeType.CHASSIS] = value;
                    break;
                case MODE.TIRE:
                default:
                    GameManager.Instance.player.upgradeStages[UpgradeType.TIRE] = value;
                    break;
            }
        }
    }

    private string stageText
    {
        // Stages are stored from 0 but shown from 1, so index 2 reads STAGE 3.
        get { return "STAGE " + (selectedStage + 1).ToString(); }
    }

    private string UpgradeName
    {
        get
        {
            switch (mode)
            {
                case MODE.ENGINE:
                    return "Engine";
                case MODE.CHASSIS:
                    return "Chassis";
                case MODE.TIRE:
                default:
                    return "Tire";
            }
        }
    }

    public override void Init()
    {
        // Stores the last valid index, so an inventory of 4 engine items gives stages 0 to 3.
        stageMaxes[(int)MODE.ENGINE] = GameManager.Instance.inventory[(int)MODE.ENGINE].items.Length - 1;
        stageMaxes[(int)MODE.CHASSIS] = GameManager.Instance.inventory[(int)MODE.CHASSIS].items.Length - 1;
        stageMaxes[(int)MODE.TIRE] = GameManager.Instance.inventory[(int)MODE.TIRE].items.Length - 1;

        statsbars.Init();
        base.Init();
    }

    public void Open(MODE newMode)
    {
        // Mode is set before Open so that Refresh draws the chosen category.
        mode = newMode;
        Open();
    }

    public override void Open()
    {
        HeaderMenuController.OnBackBtnPressed = OnBackBtn;
        GarageMenu.OnPrevBtnPressed = OnPrevBtn;
        GarageMenu.OnNextBtnPressed = OnNextBtn;
        GarageMenu.OnBuyBtnPressed = OnBuyBtn;

        garage.infoBoxBG.SetActive(true);

        Refresh();

        base.Open();
    }

    public override void Close()
    {
        // reset garagedisplay
        GameManager.Instance.spawnUpgrades_localPlayer(GameManager.Instance.player.upgradeStages);

        // The selection is then pulled back to the equipped stages, so the next opening starts
        // from the player's real setup.
        ResetSelection();
        Refresh();

        // Refresh disables the arrows at the stage limits, so they are re-enabled for the next
        // garage page that uses them.
        foreach (Button btn in garage.navBtns)
            btn.interactable = true;

        base.Close();
    }

    public void ResetSelection()
    {
        // Copies the three equipped stages by position, relying on upgradeStages following the
        // same order as MODE.
        for (int i = 0; i < 3; i++)
            selectionStages[i] = GameManager.Instance.player.upgradeStages[i];
    }

    public void Refresh()
    {
        // Browsing stops at the ends instead of wrapping. Prev is off at stage 0 and Next is off
        // at maxStage; with maxStage 3, stage 3 disables Next.
        garage.navBtns[0].interactable = selectedStage != 0;
        garage.navBtns[1].interactable = selectedStage != maxStage;

        string headingText = stageText;
        switch (mode)
        {
            case MODE.ENGINE:
                headingText = "ENGINE " + headingText;
                // Each mode switches the store camera to its own view.
                GameManager.Instance.cam.activeStoreCam(1);
                break;
            case MODE.CHASSIS:
                headingText = "CHASSIS " + headingText;
                GameManager.Instance.cam.activeStoreCam(3);
                break;
            case MODE.TIRE:
                headingText = "TIRE " + headingText;
                GameManager.Instance.cam.activeStoreCam(2);
                break;
        }

        garage.headingText.text = headingText;
        garage.navText.text = stageText;

        // Pips compare equipped stages with browsed ones across all three modes. The preview is
        // spawned from the browsed stages of every mode, not only the current one.
        statsbars.SetPips(GameManager.Instance.player.upgradeStages, selectionStages);
        GameManager.Instance.spawnUpgrades_localPlayer(selectionStages);

        garage.flavourText.text = selectedItem.flavourText.ToUpper();

        if (selectedItem.purchased)
        {
            if (selectedStage == playerStage)
                garage.buyBtnText.text = "SELECTED";
            else
                garage.buyBtnText.text = "CHOOSE";

            garage.buyButton.interactable = true;
        }
        else
        {
            if (selectedItem.price.Affordable())
            {
                garage.buyBtnText.text = "<sprite=\"credits icon\" index=0><#ffffff>" + selectedItem.price.ToString("N0");
                garage.buyButton.interactable = true;
            }
            else
            {
                garage.buyBtnText.text = "<sprite=\"credits icon\" index=0><#ff0000>" + selectedItem.price.ToString("N0");
                garage.buyButton.interactable = false;
            }
        }

        UIManager.Instance.header.Refresh();
        UIManager.Instance.header.RefreshUpgrades();

        // Runs after each preview respawn so assets no longer referenced by the replaced parts can
        // be released.
        Resources.UnloadUnusedAssets();
    }

    public void OnPrevBtn()
    {
        // Clamped to 0..maxStage; Refresh still runs when the stage does not move.
        if (selectedStage > 0)
        {
            selectedStage -= 1;
        }

        Refresh();
    }

    public void OnNextBtn()
    {
        if (selectedStage < maxStage)
        {
            selectedStage += 1;
        }

        Refresh();
    }

    public void OnBuyBtn()
    {
        // On the equipped stage the button leaves the menu, and on an owned stage it equips it.
        // Otherwise it asks for confirmation when affordable; on an unaffordable stage nothing
        // happens.
        if (selectedItem.purchased)
        {
            if (selectedStage == playerStage)
            {
                OnBackBtn();
            }
            else
            {
                playerStage = selectedStage;
                Refresh();
            }
        }
        else if (selectedItem.price.Affordable())
        {
            // Builds the prompt, for example BUY ENGINE STAGE 2? for engine index 1.
            string _itemName = "BUY " + UpgradeName.ToUpper() + " " + stageText.ToUpper() + "?";

            UIManager.Instance.purchaseConfirmationMenu.Open("UPGRADE YOUR DRAGSTER", _itemName, selectedItem.price, OnPurchaseRequestConfirmed);
        }
    }

    void OnPurchaseRequestConfirmed()
    {
        // Marks the item purchased and takes its price in credits, then equips the stage and
        // respawns the preview before the redraw. HardSave writes the purchase out.
        GameManager.Instance.buyAudio.PlayOneShot(GameManager.Instance.buySound);
        selectedItem.purchased = true;
        GameManager.Instance.deductCredits(selectedItem.price);
        playerStage = selectedStage;
        GameManager.Instance.spawnUpgrades_localPlayer(selectionStages);
        Refresh();
        Welmenia.SaveSystem.HardSave();
    }

    public void OnBackBtn()
    {
        Close();
        garage.OnBackBtn();
    }

    void Update()
    {
        // Escape backs out only when neither the purchase confirmation nor the IAP menu is active.
        if (Input.GetKeyUp(KeyCode.Escape) && !UIManager.Instance.purchaseConfirmationMenu.gameObject.activeInHierarchy && !UIManager.Instance.IAPMenu.gameObject.activeInHierarchy)
        {
            OnBackBtn();
        }
    }

    public enum MODE
    {
        ENGINE,
        CHASSIS,
        TIRE
    }
}
