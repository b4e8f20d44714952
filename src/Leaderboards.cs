/*
 * Sends the player's career stats to Play Games leaderboards in one Report call. Best time and
 * speed are sent as integer thousandths and only when positive. Starts, wins, the level in each
 * championship, credits and multiplayer wins are always submitted.
 */
using UnityEngine;
using System;

public static class Leaderboards
{
    const string LBID_ET_RECORD = "YOUR_LEADERBOARD_ID_ET_RECORD";
    const string LBID_CAREER_BEST_SPEED = "YOUR_LEADERBOARD_ID_CAREER_BEST_SPEED";
    const string LBID_CAREER_STARTS = "YOUR_LEADERBOARD_ID_CAREER_STARTS";
    const string LBID_CAREER_WINS = "YOUR_LEADERBOARD_ID_CAREER_WINS";
    const string LBID_LEVEL_WORLDWIDE_NATIONALS = "YOUR_LEADERBOARD_ID_LEVEL_WORLDWIDE_NATIONALS";
    const string LBID_LEVEL_SUMMER_SUPER_NATIONALS = "YOUR_LEADERBOARD_ID_LEVEL_SUMMER_SUPER_NATIONALS";
    const string LBID_LEVEL_CHAMPIONSHIP_NATIONALS = "YOUR_LEADERBOARD_ID_LEVEL_CHAMPIONSHIP_NATIONALS";
    const string LBID_LEVEL_XTREME_PRO_CHAMPIONSHIP = "YOUR_LEADERBOARD_ID_LEVEL_XTREME_PRO_CHAMPIONSHIP";
    const string LBID_CREDITS = "YOUR_LEADERBOARD_ID_CREDITS";
    const string LBID_MULTIPLAYER_WINS = "YOUR_LEADERBOARD_ID_MULTIPLAYER_WINS";

    static GameManager gm
    {
        get
        {
            return GameManager.Instance;
        }
    }
    static vehicle playerSettings
    {
        get
        {
            return gm.player;
        }
    }

    public static void Report()
    {


        // Example: a bestET of 6.4321 becomes 6432. An unset best of 0 gives 0 and is not
        // reported.
        long bestetLbScore = Mathf.RoundToInt(playerSettings.bestET * 1000f);
        if (bestetLbScore > 0)
        {
            ReportScore(bestetLbScore, LBID_ET_RECORD);
        }

        long bestSpeedLbScore = Mathf.RoundToInt(playerSettings.bestMPH * 1000f);
        if (bestSpeedLbScore > 0)
        {
            ReportScore(bestSpeedLbScore, LBID_CAREER_BEST_SPEED);
        }

        // Sent even when zero, unlike the two best values above.
        ReportScore(gm.raceCount, LBID_CAREER_STARTS);
        ReportScore(playerSettings.wins, LBID_CAREER_WINS);

        // Levels are zero-based, so +1 reports level 0 as 1; indexes 0 to 3 feed the four
        // championship boards.
        ReportScore(gm.level[0] + 1, LBID_LEVEL_WORLDWIDE_NATIONALS);
        ReportScore(gm.level[1] + 1, LBID_LEVEL_SUMMER_SUPER_NATIONALS);
        ReportScore(gm.level[2] + 1, LBID_LEVEL_CHAMPIONSHIP_NATIONALS);
		ReportScore(gm.level[3] + 1, LBID_LEVEL_XTREME_PRO_CHAMPIONSHIP);

		ReportScore((int)gm.credits, LBID_CREDITS);
		ReportScore(playerSettings.wins_MP, LBID_MULTIPLAYER_WINS);
	}

    /// <summary>
    /// Every score passes through here as a long, the type Play Games uses for scores.
    /// </summary>
    private static void ReportScore (long score, string Id)
	{
        Prime31.PlayGameServices.submitScore(Id, score, String.Empty );
    }

	public static void ShowNativePopup() {
		Prime31.PlayGameServices.showLeaderboards();
	}
}
