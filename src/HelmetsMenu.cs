/*
 * Runs the helmet store page in the garage. It moves a selection index through the store list,
 * shows each helmet on the player, and lets the player equip an owned helmet or buy a new one.
 * Open points the shared garage prev/next/buy buttons, the header back button and the
 * purchase-success hook at this menu's handlers. Refresh then redraws the heading, buy button,
 * icon and preview from the selected item. Close sets the selection back to the equipped helmet so
 * the preview reverts, unhooks the purchase callback and soft-saves.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class HelmetsMenu : Welmenia.Menu
{
    public Sprite[] iconSprites;
    public Image iconImage;
    public Image ownedTick;

    GarageMenu garage
    {
        get { return UIManager.Instance.garageMenu; }
    }

    /// <summary>
    /// Index into GameManager.storeHelmets, not into the inventory; inventoryId turns it into the
    /// inventory slot that holds the item.
    /// </summary>
    private int selectionId;
    private int inventoryId
    {
        get { return GameManager.Instance.storeHelmets[selectionId]; }
    }

    private Item inventoryItem
    {
        // Reads inventory category 5 at the slot that storeHelmets maps the current selection to.
        get { return GameManager.Instance.inventory[5].items[inventoryId]; }
    }

    public override void Open()
    {
        HeaderMenuController.OnBackBtnPressed = OnBackBtn;
        GameManager.OnItemPurchaseSuccessful = OnSuccessfulPurchase;

        UIManager.Instance.cam.activeStoreCam(5);

        // Starts on the equipped helmet, so the first Refresh shows what the player already wears.
        selectionId = GameManager.Instance.player.helmetId;

        GarageMenu.OnPrevBtnPressed = OnPrevBtn;
        GarageMenu.OnNextBtnPressed = OnNextBtn;
        GarageMenu.OnBuyBtnPressed = OnBuyBtn;

        // Both arrows stay enabled because helmet browsing wraps around instead of stopping at the
        // ends.
        garage.navBtns[0].interactable = true;
        garage.navBtns[1].interactable = true;

        garage.infoBoxBG.SetActive(true);

        Refresh();
        base.Open();
    }

    public override void Close()
    {
        selectionId = GameManager.Instance.player.helmetId;
        // Cleared so a later purchase success is no longer routed to this menu.
        GameManager.OnItemPurchaseSuccessful = null;
        // Refreshing after the reset puts the equipped helmet back on the player preview and drops
        // whatever was being browsed.
        Refresh();
        Welmenia.SaveSystem.SoftSave();
        base.Close();
    }

    public void Refresh()
    {
        int _id = inventoryItem.helmetID;
        int _price = inventoryItem.price;
        bool _purchased = inventoryItem.purchased;
        string _itemName = inventoryItem.name;

        garage.flavourText.text = string.Empty;

        garage.headingText.text = _itemName.ToUpper();
        garage.navText.text = "NEXT";

        // Owned helmets show SELECTED when equipped and CHOOSE otherwise. Unowned ones show the
        // price, in white with the button enabled when affordable, or in red with the button
        // disabled when not.
        if (_purchased)
        {
            ownedTick.enabled = true;
            garage.buyBtnHeadingText.text = "OWNED";
            if (selectionId == GameManager.Instance.player.helmetId)
            {
                garage.buyBtnText.text = "SELECTED";
            }
            else
            {
                garage.buyBtnText.text = "CHOOSE";
            }

            garage.buyButton.interactable = true;
        }
        else
        {
            ownedTick.enabled = false;
            if (_price.Affordable())
            {
                garage.buyBtnHeadingText.text = "BUY";
                garage.buyBtnText.text = "<sprite=\"credits icon\" index=0><#ffffff>" + _price.ToString("N0");
                garage.buyButton.interactable = true;

            }
            else
            {
                garage.buyBtnHeadingText.text = string.Empty;

                garage.buyBtnText.text = "<sprite=\"credits icon\" index=0><#ff0000>" + _price.ToString("N0");
                garage.buyButton.interactable = false;
            }
        }

        // Helmet IDs count from 1 while sprites count from 0, so helmet 3 shows iconSprites[2].
        iconImage.sprite = iconSprites[(_id - 1)];

        // The preview needs a spawned player controller. The helmet name is the ID padded to two
        // digits, so ID 7 gives HELMET_07.
        if (GameManager.Instance.player.controller != null)
        {
            string helmetName = "HELMET_"+_id.ToString("00");
            GameManager.Instance.player.controller.setHelmet(helmetName);
        }
    }

    public void OnPrevBtn()
    {
        int _selectionId = selectionId - 1;
        // Wraps from the first entry to the last; with 6 items, index 0 goes to 5.
        int _maxSelection = GameManager.Instance.inventory[(int)itemCategory.helmet].items.Length;

        if (_selectionId < 0)
            _selectionId = _maxSelection - 1;

        selectionId = _selectionId;

        Refresh();
    }

    public void OnNextBtn()
    {
        int _selectionId = selectionId + 1;
        int _maxSelection = GameManager.Instance.inventory[(int)itemCategory.helmet].items.Length;

        // Wraps past the last entry back to 0.
        if (_selectionId == _maxSelection)
            _selectionId = 0;

        selectionId = _selectionId;

        Refresh();
    }

    public void OnBuyBtn()
    {
        // On an equipped helmet the button leaves the menu, and on an owned one it equips it. An
        // unowned helmet is bought only if affordable, and equipping then waits for
        // OnSuccessfulPurchase.
        if (inventoryItem.purchased)
        {
            if (selectionId == GameManager.Instance.player.helmetId)
            {
                OnBackBtn();
            }
            else
            {
                GameManager.Instance.player.helmetId = selectionId;
                Refresh();
            }
        }
        else if (inventoryItem.price.Affordable())
        {
            GameManager.Instance.buyHelmet(inventoryId);
        }
    }

    void OnSuccessfulPurchase()
    {
        // Equips the helmet that is selected when the purchase success arrives.
        GameManager.Instance.player.helmetId = selectionId;
        Refresh();
    }


    public void OnBackBtn()
    {
        Close();
        garage.OnBackBtn();
    }


    void Update()
    {
        // Escape backs out only when neither the purchase confirmation nor the IAP menu is active,
        // so pressing it over those menus does not also close this one.
        if (Input.GetKeyUp(KeyCode.Escape) && !UIManager.Instance.purchaseConfirmationMenu.gameObject.activeInHierarchy && !UIManager.Instance.IAPMenu.gameObject.activeInHierarchy)
        {
            OnBackBtn();
        }
    }
}
