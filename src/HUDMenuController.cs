/*
 * In-race heads-up menu that forwards Init, Open and Close to a legacy NGUI panel and the vehicle
 * input menu before running the base Menu logic. It also holds button handlers for cycling the
 * driving camera and buying blueprinting. The blueprint button's look is switched by
 * PurchaseBlueprinting from a two-entry sprite array.
 */
using UnityEngine;
using UnityEngine.UI;
using Welmenia;

public class HUDMenuController : Menu {
    public UIHUD_NGUI oldNGUImenu;

    public VehicleInputMenu vehicleInput;
    public Button blueprintBtn;
    public GameObject blueprintBtnText;
    public Sprite[] blueprintingBtnSprites;
    public UIDoublePrizeBtn doublePrizeBtn;
    public Button camButton;

    public override void Init() {
        oldNGUImenu.Init();

        vehicleInput.Init();
        base.Init();
    }

    public override void Open() {
        oldNGUImenu.Open();

        vehicleInput.Open();
        base.Open();
    }

    public override void Close() {
        oldNGUImenu.Close();

        vehicleInput.Close();
        base.Close();
    }

    public void SetActiveBlueprintingBtn(bool state) {
        blueprintBtn.gameObject.SetActive(state);
    }

    /// <summary>
    /// The purchased state uses sprite index 1 and the unpurchased state uses index 0, so
    /// blueprintingBtnSprites needs at least two entries. Purchasing also makes the button
    /// non-interactable and hides its label.
    /// </summary>
    public void PurchaseBlueprinting(bool purchased) {
        if (purchased) {
            blueprintBtn.image.sprite = blueprintingBtnSprites[1];
            blueprintBtn.interactable = false;
            blueprintBtnText.SetActive(false);
        } else {
            blueprintBtn.image.sprite = blueprintingBtnSprites[0];
            blueprintBtn.interactable = true;
            blueprintBtnText.SetActive(true);
        }
    }
    public void OnCamBtn() {
        UIManager.Instance.cam.nextDrivingCamera();
    }

    public void OnBlueprintBtn() {
        GameManager.Instance.purchaseBlueprinting();
    }
}
