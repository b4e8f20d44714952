using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Garage screen for browsing paints. selectionId indexes the store list, which maps to a slot in
/// inventory category 4, the livery category.
/// </summary>
public class PaintMenu : Welmenia.Menu
{
    public Image ownedTick;

    GarageMenu garage
    {
        get { return UIManager.Instance.garageMenu; }
    }

    private int selectionId;
    /// <summary>
    /// Slot in inventory[4].items for the current selection. It goes through storeLiveries, like
    /// player.liveryId does.
    /// </summary>
    private int inventoryId
    {
        get { return GameManager.Instance.storeLiveries[selectionId]; }
    }

    private Item inventoryItem
    {
        get { return GameManager.Instance.inventory[4].items[inventoryId]; }
    }

    /// <summary>
    /// Handlers are assigned with "=", so opening this menu replaces whatever another garage menu
    /// hooked onto the shared buttons.
    /// </summary>
    public override void Open()
    {
        HeaderMenuController.OnBackBtnPressed = OnBackBtn;
        GameManager.OnItemPurchaseSuccessful = OnSuccessfulPurchase;

        UIManager.Instance.cam.activeStoreCam(4);

        // Browsing starts on the chosen paint.
        selectionId = GameManager.Instance.player.liveryId;

        GarageMenu.OnPrevBtnPressed = OnPrevBtn;
        GarageMenu.OnNextBtnPressed = OnNextBtn;
        GarageMenu.OnBuyBtnPressed = OnBuyBtn;

        // Paint browsing wraps around, so both nav buttons stay enabled.
        garage.navBtns[0].interactable = true;
        garage.navBtns[1].interactable = true;

        garage.infoBoxBG.SetActive(true);

        Refresh();
        base.Open();
    }

    public override void Close()
    {
        // Undoes any preview. Refresh then puts the chosen paint back on the car before the menu
        // hides.
        selectionId = GameManager.Instance.player.liveryId;
        // Clears the callback so a later purchase cannot choose the paint browsed in this menu.
        GameManager.OnItemPurchaseSuccessful = null;
        Refresh();
        Welmenia.SaveSystem.SoftSave();
        base.Close();
    }

    public void Refresh()
    {
        int _price = inventoryItem.price;
        bool _purchased = inventoryItem.purchased;
        string _itemName = inventoryItem.name;

        garage.flavourText.text = string.Empty;

        garage.headingText.text = _itemName.ToUpper();
        garage.navText.text = "NEXT";

        if (_purchased)
        {
            ownedTick.enabled = true;
            garage.buyBtnHeadingText.text = "OWNED";
            if (selectionId == GameManager.Instance.player.liveryId)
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

        // Shows the browsed paint on the car.
        if (GameManager.Instance.player.controller != null)
        {
            GameManager.Instance.player.controller.setLivery(inventoryId);
        }
    }

    public void OnPrevBtn()
    {
        int _selectionId = selectionId - 1;
        int _maxSelection = GameManager.Instance.storeLiveries.Length;

        if (_selectionId < 0)
            _selectionId = _maxSelection - 1;

        selectionId = _selectionId;

        Refresh();
    }

    public void OnNextBtn()
    {
        int _selectionId = selectionId + 1;
        int _maxSelection = GameManager.Instance.storeLiveries.Length;

        if (_selectionId == _maxSelection)
            _selectionId = 0;

        selectionId = _selectionId;

        Refresh();
    }

    public void OnBuyBtn()
    {
        if (inventoryItem.purchased)
        {
            if (selectionId == GameManager.Instance.player.liveryId)
            {
                // Pressing the button again on the chosen paint acts as Back.
                OnBackBtn();
            }
            else
            {
                GameManager.Instance.player.liveryId = selectionId;
                Refresh();
            }
        }
        else if (inventoryItem.price.Affordable())
        {
            // Choosing happens later in OnSuccessfulPurchase, only if GameManager reports success.
            GameManager.Instance.buyLivery(inventoryId);
        }
    }

    void OnSuccessfulPurchase()
    {
        GameManager.Instance.player.liveryId = selectionId;
        Refresh();
    }


    public void OnBackBtn()
    {
        Close();
        garage.OnBackBtn();
    }


    void Update()
    {
        // Escape is ignored while the purchase confirmation or IAP menu is showing, so those
        // dialogs are not closed from underneath.
        if (Input.GetKeyUp(KeyCode.Escape) && !UIManager.Instance.purchaseConfirmationMenu.gameObject.activeInHierarchy && !UIManager.Instance.IAPMenu.gameObject.activeInHierarchy)
        {
            OnBackBtn();
        }
    }
}
