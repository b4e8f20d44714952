using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One pip of an upgrade row in UpgradeStatBar. SetMode colours the pip's Image.
/// </summary>
public class UpgradePip : MonoBehaviour
{
    public Color inactiveColor = new Color(0.3f, 0.3f, 0.3f, 1f);
    public Color inactivePurchasedColor = new Color(0.6f, 0.6f, 0.6f, 1f);
    public Color activePurchasedColor = Color.white;
    /// <summary>
    /// [0] is the IMPROVEMENT colour (green) and [1] the REDUCTION colour (red). Keep at least two
    /// entries.
    /// </summary>
    public Color[] previewColor = new Color[] { new Color(0.2f, 0.9f, 0.2f, 1f), new Color(0.9f, 0.2f, 0.2f, 1f) };

    Image cachedImage;
    Image image
    {
        get
        {
            // Looked up on first use: pips can be set while their row is still inactive, before
            // Awake would run.
            if (cachedImage == null)
            {
                cachedImage = GetComponent<Image>();
            }
            return cachedImage;
        }
    }

    public void SetMode(MODE mode)
    {
        switch (mode)
        {
            case MODE.INACTIVE:
                image.color = inactiveColor;
                break;
            case MODE.INACTIVEPURCHASED:
                image.color = inactivePurchasedColor;
                break;
            case MODE.IMPROVEMENT:
                image.color = previewColor[0];
                break;
            case MODE.ACTIVEPURCHASED:
                image.color = activePurchasedColor;
                break;
            case MODE.REDUCTION:
                image.color = previewColor[1];
                break;
        }
    }

    public enum MODE
    {
        INACTIVE,
        INACTIVEPURCHASED,
        IMPROVEMENT,
        ACTIVEPURCHASED,
        REDUCTION
    }
}
