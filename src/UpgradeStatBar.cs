/*
 * Draws upgrade pips for engine, chassis and tire, and shows how a selected stage's stat compares
 * with the current stage. Init must run first: it clones one pip per inventory item under each
 * upgrade's title text. SetPips then colors each row's pips from the current and selected stages.
 * It also writes the stat value, a colored difference and an icon into the row's flavor text.
 */
using UnityEngine;
using TMPro;
using System;
using System.Collections.Generic;

public class UpgradeStatBar : MonoBehaviour
{
    public GameObject pipTemplate;

    public List<Upgrade> upgrades;

    public float spacing;
    public float offset;
    public float heightOffset;

    public bool showInactivePurchased;

    private int gripBarValue;
    private int powerBarValue;
    private int weightBarValue;

    public void Init()
    {
        SpawnUpgradePips(UpgradeType.ENGINE, GameManager.Instance.inventory[(int)itemCategory.engine].items.Length);
        SpawnUpgradePips(UpgradeType.CHASSIS, GameManager.Instance.inventory[(int)itemCategory.chassis].items.Length);
        SpawnUpgradePips(UpgradeType.TIRE, GameManager.Instance.inventory[(int)itemCategory.tire].items.Length);
    }

    private void SpawnUpgradePips(int upgradeId, int amount)
    {
        // The template is activated so the clones start active, then hidden again at the end.
        pipTemplate.SetActive(true);
        upgrades[upgradeId].pips = new List<UpgradePip>();

        Vector3 originalScale = pipTemplate.transform.localScale;

        for (int i = 0; i < amount; i++)
        {
            GameObject pipObject = Instantiate(pipTemplate) as GameObject;
            // Zero-padded, for example index 3 becomes "pip 003".
            pipObject.name = "pip " + i.ToString("000");

            // Placement is local to the title: with offset 10 and spacing 20, pip 2 sits at x 50.
            pipObject.transform.SetParent(upgrades[upgradeId].titleText.transform, false);
            pipObject.transform.localPosition = new Vector3(offset + (i * spacing), heightOffset, 0);
            pipObject.transform.localScale = originalScale;

            UpgradePip upgradePip = pipObject.GetComponent<UpgradePip>();
            upgrades[upgradeId].pips.Add(upgradePip);
        }

        pipTemplate.SetActive(false);
    }

    public void SetPips(int[] stages, int[] selectedStages)
    {
        SetUpgrade(UpgradeType.ENGINE, stages[UpgradeType.ENGINE], selectedStages[UpgradeType.ENGINE]);
        SetUpgrade(UpgradeType.CHASSIS, stages[UpgradeType.CHASSIS], selectedStages[UpgradeType.CHASSIS]);
        SetUpgrade(UpgradeType.TIRE, stages[UpgradeType.TIRE], selectedStages[UpgradeType.TIRE]);
    }

    void SetUpgrade(int upgradeId, int stage, int selectedStage)
    {
        Item[] items = GameManager.Instance.inventory[upgradeId].items;
        List<UpgradePip> pips = upgrades[upgradeId].pips;
        // The pip count drives both loops, so items must hold at least as many entries as there
        // are pips.
        int length = pips.Count;

        // Ends as the last purchased index. It stays 0 when nothing is purchased, so with
        // showInactivePurchased set, pip 0 still counts as purchased below.
        int highestPurchasedItem = 0;

        for (int i = 0; i < length; i++)
        {
            if (items[i].purchased)
                highestPurchasedItem = i;
        }

        for (int i = 0; i < length; i++)
        {
            UpgradePip.MODE mode = UpgradePip.MODE.INACTIVE;
            
            if (showInactivePurchased)
            {
                if (i < highestPurchasedItem + 1)
                    mode = UpgradePip.MODE.INACTIVEPURCHASED;
            }
            
            // These rules override INACTIVEPURCHASED. With stage 4 and selectedStage 2, pips 0-2
            // are ACTIVEPURCHASED and 3-4 are REDUCTION. With stage 2 and selectedStage 4, pips
            // 3-4 are IMPROVEMENT.
            if (i < stage + 1)
            {
                if (i > selectedStage)
                    mode = UpgradePip.MODE.REDUCTION;
                else
                    mode = UpgradePip.MODE.ACTIVEPURCHASED;
            }
            else if (i < selectedStage + 1)
                mode = UpgradePip.MODE.IMPROVEMENT;

            pips[i].SetMode(mode);
        }

        var text = upgrades[upgradeId].flavorText;

        if(text != null)
        {
            // Stats come from the current stage and the selected stage, so both indexes must fall
            // within items.
            float oldStat = GameManager.Instance.inventory[upgradeId].items[stage].flavourStat;
            float newStat = GameManager.Instance.inventory[upgradeId].items[selectedStage].flavourStat;
            bool positive = upgrades[upgradeId].moreIsBetter;
            
            // moreIsBetter decides which of the two preview colors means better; equal stats keep
            // white and no icon.
            Color positiveCol = positive ? pips[0].previewColor[0] : pips[0].previewColor[1];
            Color negativeCol = positive ? pips[0].previewColor[1] : pips[0].previewColor[0];
            Color chosen = Color.white;
            string iconName = string.Empty;

            if (newStat > oldStat)
            {
                chosen = positiveCol;
                iconName = "improvement icon";
            }
            else if (newStat < oldStat)
            {
                chosen = negativeCol;
                iconName = "reduction icon";
            }
            
            float diff = Mathf.Abs(oldStat - newStat);
            // Numeric format with that many decimals: with 2 decimals, 1.5 shows as 1.50.
            string accuracy = "N" + upgrades[upgradeId].decimalsDisplayed;
            string chosenHex = ColorToHex(chosen);
            string icon = "<sprite=\"" + iconName + "\" index=0 color=#" + chosenHex + ">";
            string diffText = "<#" + chosenHex + ">" + diff.ToString(accuracy) + " " + icon;

            // No change drops the difference and icon, leaving only the new value.
            if (diff == 0)
                diffText = string.Empty;

            // The new value is forced to white by its own color tag, whatever text.color is set
            // to.
            string newText = "<#ffffff>" + newStat.ToString(accuracy);

            text.text = diffText + " " + newText;
            text.color = chosen;
        }
        
    }

    /// <summary>
    /// Converts the color to 0–255 channels and emits RRGGBB, dropping alpha; pure red gives
    /// FF0000.
    /// </summary>
    private string ColorToHex(Color32 color)
    {
        return color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
    }

    [Serializable]
    public class Upgrade
    {
        /// <summary>
        /// Swaps which preview color reads as an improvement.
        /// </summary>
        public bool moreIsBetter;
        public int decimalsDisplayed;
        public TextMeshProUGUI titleText;
        public TextMeshProUGUI flavorText;
        /// <summary>
        /// Filled by SpawnUpgradePips, which replaces any inspector value.
        /// </summary>
        public List<UpgradePip> pips;
    }
}
