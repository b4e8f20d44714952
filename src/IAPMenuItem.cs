/*
 * Holds the price label and button for one purchasable item's menu entry.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class IAPMenuItem : MonoBehaviour
{

    public TextMeshProUGUI priceLabel;
    public Button button;

    public void setPrice(string price)
    {
        priceLabel.text = price;
    }
}
