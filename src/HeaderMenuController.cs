/*
 * Drives a header bar that switches between a menu layout and a racing layout and fills its texts
 * from the game and UI managers. Opening in either mode stores the mode, refreshes the texts,
 * toggles the two layout objects and then activates the header. In racing mode the stats and
 * round/prize lines depend on whether the race is single or multiplayer. The prize line is written
 * only while the disqualification state is OK, and DQ replaces it with a banner otherwise. The
 * header also animates credit gains and raises a static back-button event.
 */
using Prime31.ZestKit;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HeaderMenuController : MonoBehaviour
{
    public enum DQTYPE
    {
        OK,
        CENTRELINE,
        REDLIGHT,
        DNF
    }

    public enum Mode
    {
        nullState,
        menus,
        racing
    }

    /// <summary>
    /// Set through DQ. While it is anything other than OK, refreshes leave roundAndPrizeText alone
    /// so the banner stays visible.
    /// </summary>
    public DQTYPE DQstate;

    public Mode mode = Mode.nullState;

    public GameObject menuMode;

    public GameObject racingMode;

    public UpgradeStatBar upgrades;

    public Button backBtn;

    public TextMeshProUGUI creditsText;

    public TextMeshProUGUI playerNameText;

    public TextMeshProUGUI roundAndPrizeText;

    public TextMeshProUGUI statsText;

    public TextMeshProUGUI addCreditsAnimText;

    public static System.Action OnBackBtnPressed;

    /// <summary>
    /// Leaves the header hidden with the credits popup fully transparent; one of the Open methods
    /// has to be called to show it.
    /// </summary>
    public void Init()
    {
        addCreditsAnimText.alpha = 0f;

        gameObject.SetActive(false);

        upgrades.Init();
    }

    public void OpenInMenuMode()
    {
        SwitchMode(Mode.menus);

        gameObject.SetActive(true);
    }

    public void OpenInRacingMode()
    {
        SwitchMode(Mode.racing);

        gameObject.SetActive(true);
    }

    public void RefreshUpgrades()
    {
        upgrades.SetPips(GameManager.Instance.player.upgradeStages, GameManager.Instance.player.upgradeStages);
    }

    public void Refresh()
    {
        playerNameText.text = UIManager.Instance.getPlayername();

        creditsText.text = GameManager.Instance.creditsTextAndIcon;

        // nullState matches neither case, so only the name and credits texts update.
        switch (mode)
        {
            case Mode.menus:
                RefreshMenusModeItems();
                break;
            case Mode.racing:
                RefreshRacingModeItems();
                break;
        }
    }

    private void RefreshMenusModeItems()
    {

    }

    private void RefreshRacingModeItems()
    {
        string firstOff = string.Empty;
        string wins = string.Empty;
        string mph = string.Empty;

        switch (GameManager.Instance.gameMode)
        {
            case RaceType.singleplayer:
                firstOff = UIManager.Instance.getFirstoffline();
                wins = UIManager.Instance.getCareerWinsPercentage();
                // The "000.00" format zero-pads, so 98.5 becomes "098.50".
                mph = GameManager.Instance.player.bestMPH.ToString("000.00");

                if (DQstate == DQTYPE.OK)
                {
                    roundAndPrizeText.text = GetSingleplayerPrizeAndRoundText();
                }
                break;
            case RaceType.multiplayer:

                firstOff = UIManager.Instance.getFirstofflineMP();
                wins = UIManager.Instance.getCareerWinsPercentageMP();
                mph = GameManager.Instance.player.bestMPH_MP.ToString("000.00");

                if (DQstate == DQTYPE.OK)
                {
                    roundAndPrizeText.text = GetMultiplayerPrizeText();
                }
                break;
        }

        statsText.text = "1ST OFF LINE: " + firstOff +
          "   WINS: " + wins +
          "   " + mph + " MPH";
    }

    private string GetSingleplayerPrizeAndRoundText()
    {
        int track = GameManager.Instance.player.singleplayerSelectedTrack;
        // Each track keeps its own round counter, and that round also indexes the prize list
        // below.
        int round = GameManager.Instance.round[track];

        // The track slot of the inventory holds the per-track items whose prizemoney list is
        // indexed by round.
        int prize = GameManager.Instance.inventory[(int)itemCategory.track].items[track].prizemoney[round];
        // N0 gives thousands separators and no decimals, so 12500 becomes "12,500" under an
        // English culture.
        string prizeS = prize.ToString("N0");

        if (GameManager.Instance.doublePrizeActive)
        {
            // The TextMeshPro colour tag tints the " X2" suffix.
            prizeS += "<#f6d54f> X2";
        }



        return "ROUND " + round + "   PRIZE: <sprite=\"credits icon\" index=0>" + prizeS.ToUpper();
    }

    private string GetMultiplayerPrizeText()
    {
        int track = GameManager.Instance.getBestTrackUnlocked();
        int prize = GameManager.Instance.prizeWin_MP[track];

        // This reads the same entry as prize, so when the condition below holds the shown amount
        // is twice the table value, for example 5000 shows as "10,000".
        int bonus = GameManager.Instance.prizeWin_MP[track];

        string prizeS;

        // This holds only when the network player has a positive best ET that is lower than the
        // local player's multiplayer best ET.
        if (GameManager.Instance.networkPlayer.bestET > 0 && GameManager.Instance.networkPlayer.bestET < GameManager.Instance.player.bestET_MP)
        {
            prizeS = (prize + bonus).ToString("N0");
        }
        else
        {
            prizeS = prize.ToString("N0");
        }

        // During matchmaking the amount is replaced by "---", but the X2 suffix below can still be
        // appended.
        if ((GameManager.Instance.gameMode == RaceType.multiplayer) && (GameManager.Instance.gameState == GameMode.matchmaking))
        {
            prizeS = "---";
        }

        if (GameManager.Instance.doublePrizeActive)
        {
            prizeS += "<#f6d54f>  X2";
        }

        return "PRIZE: <sprite=\"credits icon\" index=0>" + prizeS;
    }

    public void DQ(DQTYPE newState)
    {
        DQstate = newState;

        // Returning to OK only records the state; the prize line is rewritten on the next Refresh
        // in racing mode.
        if (DQstate == DQTYPE.OK)
        {
            return;
        }

        string DQtext = string.Empty;

        switch (DQstate)
        {
            case DQTYPE.CENTRELINE:
                DQtext = "CENTRELINE CROSSED";
                break;
            case DQTYPE.REDLIGHT:
                DQtext = "REDLIGHTED";
                break;
            case DQTYPE.DNF:
                DQtext = "DNF";
                break;
        }

        // The reason is framed by three red circle sprites on each side.
        roundAndPrizeText.text = "<sprite=\"red circle\" index=0><sprite=\"red circle\" index=0><sprite=\"red circle\" index=0>" +
            "   <color=red>" + DQtext +
            "   <sprite=\"red circle\" index=0><sprite=\"red circle\" index=0><sprite=\"red circle\" index=0>";
    }

    private void SwitchMode(Mode newMode)
    {
        mode = newMode;

        // Mode is assigned first so Refresh takes the matching branch, and the texts are filled
        // before the layout objects are toggled.
        Refresh();

        switch (mode)
        {
            case Mode.menus:
                menuMode.SetActive(true);
                racingMode.SetActive(false);
                break;
            case Mode.racing:
                menuMode.SetActive(false);
                racingMode.SetActive(true);
                break;
        }
    }

    public void ShowBackBtn()
    {
        backBtn.interactable = true;
    }

    public void HideBackBtn()
    {
        backBtn.interactable = false;
    }

    public void AddCreditsAnim(int amount)
    {
        addCreditsAnimText.text = "<sprite=\"credits icon\" index=0>" + amount.ToString("N0");

        addCreditsAnimText.alpha = 1;

        // The start point is in fixed local coordinates, and the popup rises 75 units from it.
        Vector3 startPos = new Vector3(-421, -110, 0);

        Vector3 endPos = new Vector3(startPos.x, startPos.y + 75, startPos.z);

        // Alpha fades to 0 over 1.9 seconds while the move takes 2.0 seconds. The completion
        // handler snaps the text back to startPos so the next call starts from the same place.
        PropertyTweens.floatPropertyTo(addCreditsAnimText, "alpha", 0, 1.9f).start();

        addCreditsAnimText.transform.ZKlocalPositionTo(endPos, 2.0f).setEaseType(EaseType.Linear).setCompletionHandler(x =>
        {
            addCreditsAnimText.transform.localPosition = startPos;
        }).start();

    }

    public void OnBackBtn()
    {
        // The delegate is static, so it reaches subscribers regardless of which header instance
        // they registered against. The null check skips the call when there are none.
        if (OnBackBtnPressed != null) OnBackBtnPressed();

    }

    public void OnBuyCashBtn()
    {
        UIManager.Instance.IAPMenu.Open();
    }
}
