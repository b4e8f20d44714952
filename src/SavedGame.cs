/*
 * Saves and restores game progress and settings by copying fields on the GameManager singleton,
 * its player, the UI options and the inventory to and from SaveSystem under string keys. Save
 * writes each value, and LoadFrom reads the same keys back from a chosen data source, so the two
 * methods must keep their key names and loop shapes in step. Keys for array entries are built from
 * positions, so reordering categories, items, tracks or opponents attaches saved values to
 * different entries. SetupNewInstall sets the starting state for a first launch.
 */
using System;
using System.Linq;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Welmenia;

public static class SavedGame
{
	/// <summary>
	/// Reads GameManager.Instance on every access rather than caching it, so each use sees the
	/// instance current at that moment.
	/// </summary>
	private static GameManager m { get { return GameManager.Instance; } }

	/// <summary>
	/// Writes every persisted value on each call, whether or not it changed; the key strings here
	/// must match those read in LoadFrom exactly.
	/// </summary>
	public static void Save()
	{
		#region VARIABLES
		SaveSystem.SetInt("touchPressurePercent", UIManager.Instance.optionsMenu.touchPressurePercent);
		SaveSystem.SetBool("prizeDoublerPurchased", m.prizeDoublerPurchased);
		SaveSystem.SetBool("doublePrizeActive", m.doublePrizeActive);
		SaveSystem.SetBool("AdsActive", Ads.active);

		// One key per array slot, e.g. slot 2 becomes "blueprintedEngine2"; LoadFrom loops over
		// the array's length at load time, so slots beyond that length are never read back.
		for (int i = 0; i < m.blueprintingPurchasedForEngine.Length; i++)
			SaveSystem.SetBool("blueprintedEngine" + i, m.blueprintingPurchasedForEngine[i]);

		SaveSystem.SetInt("singleplayerSelectedTrack", m.player.singleplayerSelectedTrack);

		SaveSystem.SetFloat("singleplayer_bestRT", m.player.bestRT);
		SaveSystem.SetFloat("singleplayer_bestET", m.player.bestET);
		SaveSystem.SetFloat("singleplayer_bestSpeed", m.player.bestMPH);

		SaveSystem.SetFloat("multiplayer_bestRT", m.player.bestRT_MP);
		SaveSystem.SetFloat("multiplayer_bestET", m.player.bestET_MP);
		SaveSystem.SetFloat("multiplayer_bestSpeed", m.player.bestMPH_MP);
		
		SaveSystem.SetInt("crashCount", m.crashCount);
		SaveSystem.SetInt("raceCount", m.raceCount);
		SaveSystem.SetInt("multiplayer_raceCount", m.raceCount_MP);

		SaveSystem.SetInt("finalsParticipated", m.player.finalsParticipated);
		SaveSystem.SetInt("finalsWon", m.player.finalsWon);

		SaveSystem.SetInt("firstofflineRaceCount", m.firstofflineRaceCount);
		SaveSystem.SetInt("firstoffline", m.player.firstoffline);
		SaveSystem.SetInt("multiplayer_firstofflineRaceCount", m.firstofflineRaceCount_MP);
		SaveSystem.SetInt("multiplayer_firstoffline", m.player.firstoffline_MP);

		SaveSystem.SetInt("winCount", m.player.wins);
		SaveSystem.SetInt("multiplayer_winCount", m.player.wins_MP);
		SaveSystem.SetInt("NPC_winCount", m.NPC_wins);

		SaveSystem.SetBool("EverythingUnlockedPurchased", m.EverythingUnlockedPurchased);
		SaveSystem.SetInt("camMode", m.camMode);
		SaveSystem.SetBool("tiltSteering", m.tiltSteering);
		SaveSystem.SetFloat("SteeringSensitivity", m.SteeringSensitivity);
		SaveSystem.SetBool("soundOption", m.soundOption);

		SaveSystem.SetBool("enableUsageSharing", m.analyticsManager.enableUsageSharing);

		// Only the ENGINE, TIRE and CHASSIS entries of upgradeStages are stored; any other
		// UpgradeType entry is not persisted.
		SaveSystem.SetInt("player_engine_stage", m.player.upgradeStages[UpgradeType.ENGINE]);
		SaveSystem.SetInt("player_tire_stage", m.player.upgradeStages[UpgradeType.TIRE]);
		SaveSystem.SetInt("player_chassis_stage", m.player.upgradeStages[UpgradeType.CHASSIS]);
		
		SaveSystem.SetInt("player_liveryId", m.player.liveryId);
		SaveSystem.SetInt("player_helmetId", m.player.helmetId);

		SaveSystem.SetInt("player_lane", m.player.laneId);
		SaveSystem.SetInt("credits", m.credits);
		

		SaveSystem.SetString("playername", m.player.playername);
		SaveSystem.SetString("fallbackPlayername", m.fallbackPlayername);

		SaveSystem.SetInt("currentOpponentId", m.currentOpponentId);

		// Level and round are stored per track index, e.g. "currentLevel_track1" and
		// "currentRound_track1" for the second track.
		for (int i = 0; i < m.level.Length; i++)
			SaveSystem.SetInt("currentLevel_track" + i, m.level[i]);

		for (int i = 0; i < m.round.Length; i++)
			SaveSystem.SetInt("currentRound_track" + i, m.round[i]);

		SaveSystem.SetBool("UpgradeHintShown", UIManager.Instance.UpgradeHintShown);




		for (int i = 0; i < m.inventory.Length; i++)
		{
			for (int j = 0; j < m.inventory[i].items.Length; j++)
			{
				// Category 1, item 3 gives "inventory_category1_item_3_purchased"; positions, not
				// item identities, tie a flag to an item.
				string ITEM_PURCHASED_KEY = "inventory_category" + i + "_item_" + j + "_purchased";

				SaveSystem.SetBool(ITEM_PURCHASED_KEY, m.inventory[i].items[j].purchased);
			}
		}


		// Opponent statistics are stored only for items in the track category, with the track's
		// position in that category as the index.
		var tracks = m.inventory[(int)itemCategory.track].items;
		for (int i = 0; i < tracks.Length; i++)
		{
			var opponents = tracks[i].opponents;
			for (int j = 0; j < opponents.Length; j++)
			{
				// Track 0, opponent 2 gives the prefix "track0_opponent2", extended per field to
				// names such as "track0_opponent2_bestET".
				string DATAKEY = "track" + i + "_opponent" + j;

				SaveSystem.SetFloat(DATAKEY + "_bestReaction", opponents[j].bestReaction);
				SaveSystem.SetFloat(DATAKEY + "_bestET", opponents[j].bestET);
				SaveSystem.SetFloat(DATAKEY + "_bestSpeed", opponents[j].bestSpeed);
				SaveSystem.SetInt(DATAKEY + "_wins", opponents[j].wins);
				SaveSystem.SetInt(DATAKEY + "_raceCount", opponents[j].raceCount);
				SaveSystem.SetInt(DATAKEY+ "_finalsParticipated", opponents[j].finalsParticipated);
				SaveSystem.SetInt(DATAKEY + "_finalsWon", opponents[j].finalsWon);
			}
		}
		#endregion
	}
	/// <summary>
	/// Restores the same set of fields from SOURCE. Where a call passes a middle argument, that
	/// value is the default given to SaveSystem; calls without one rely on SaveSystem's own
	/// fallback.
	/// </summary>
	public static void LoadFrom(SaveSystem.DATASOURCE SOURCE)
	{
		Debug.Log("Loading saved game from " + SOURCE);
		#region VARIABLES
		UIManager.Instance.optionsMenu.touchPressurePercent = SaveSystem.GetInt("touchPressurePercent", 50, SOURCE);
		m.prizeDoublerPurchased = SaveSystem.GetBool("prizeDoublerPurchased", false, SOURCE);
		m.doublePrizeActive = SaveSystem.GetBool("doublePrizeActive", false, SOURCE);
		// Ads default to off here if nothing is stored, while SetupNewInstall turns them on.
		Ads.active = SaveSystem.GetBool("AdsActive", false, SOURCE);

		for (int i = 0; i < m.blueprintingPurchasedForEngine.Length; i++)
			m.blueprintingPurchasedForEngine[i] = SaveSystem.GetBool("blueprintedEngine" + i, SOURCE);
		
		
		m.player.singleplayerSelectedTrack = SaveSystem.GetInt("singleplayerSelectedTrack", SOURCE);

		m.player.bestRT = SaveSystem.GetFloat("singleplayer_bestRT", SOURCE);
		m.player.bestET = SaveSystem.GetFloat("singleplayer_bestET", SOURCE);
		m.player.bestMPH = SaveSystem.GetFloat("singleplayer_bestSpeed", SOURCE);

		m.player.bestRT_MP = SaveSystem.GetFloat("multiplayer_bestRT", SOURCE);
		m.player.bestET_MP = SaveSystem.GetFloat("multiplayer_bestET", SOURCE);
		m.player.bestMPH_MP = SaveSystem.GetFloat("multiplayer_bestSpeed", SOURCE);

		m.crashCount = SaveSystem.GetInt("crashCount", SOURCE);
		m.raceCount = SaveSystem.GetInt("raceCount", SOURCE);
		m.raceCount_MP = SaveSystem.GetInt("multiplayer_raceCount", SOURCE);

		m.player.finalsParticipated = SaveSystem.GetInt("finalsParticipated", SOURCE);
		m.player.finalsWon = SaveSystem.GetInt("finalsWon", SOURCE);

		m.firstofflineRaceCount = SaveSystem.GetInt("firstofflineRaceCount", SOURCE);
		m.player.firstoffline = SaveSystem.GetInt("firstoffline", SOURCE);
		m.firstofflineRaceCount_MP = SaveSystem.GetInt("multiplayer_firstofflineRaceCount", SOURCE);
		m.player.firstoffline_MP = SaveSystem.GetInt("multiplayer_firstoffline", SOURCE);

		m.player.wins = SaveSystem.GetInt("winCount", SOURCE);
		m.player.wins_MP = SaveSystem.GetInt("multiplayer_winCount", SOURCE);
		m.NPC_wins = SaveSystem.GetInt("NPC_winCount", SOURCE);

		m.EverythingUnlockedPurchased = SaveSystem.GetBool("EverythingUnlockedPurchased", SOURCE);
		m.camMode = SaveSystem.GetInt("camMode", SOURCE);
		// Tilt steering, sound and usage sharing default to on, and sensitivity to 1, unlike most
		// flags read here.
		m.tiltSteering = SaveSystem.GetBool("tiltSteering", true, SOURCE);
		m.SteeringSensitivity = SaveSystem.GetFloat("SteeringSensitivity", 1f, SOURCE);
		m.soundOption = SaveSystem.GetBool("soundOption", true, SOURCE);

		m.analyticsManager.enableUsageSharing = SaveSystem.GetBool("enableUsageSharing", true, SOURCE);

		m.player.upgradeStages[UpgradeType.ENGINE] = SaveSystem.GetInt("player_engine_stage", SOURCE);
		m.player.upgradeStages[UpgradeType.TIRE] = SaveSystem.GetInt("player_tire_stage", SOURCE);
		m.player.upgradeStages[UpgradeType.CHASSIS] = SaveSystem.GetInt("player_chassis_stage", SOURCE);

		m.player.liveryId = SaveSystem.GetInt("player_liveryId", SOURCE);
		m.player.helmetId = SaveSystem.GetInt("player_helmetId", SOURCE);

		// The lane defaults to 2 rather than 0.
		m.player.laneId = SaveSystem.GetInt("player_lane", 2, SOURCE);
		m.credits = SaveSystem.GetInt("credits", SOURCE);

		m.player.playername = SaveSystem.GetString("playername", SOURCE);
		m.fallbackPlayername = SaveSystem.GetString("fallbackPlayername", SOURCE);

		m.currentOpponentId = SaveSystem.GetInt("currentOpponentId", SOURCE);


		for (int i = 0; i < m.level.Length; i++)
			m.level[i] = SaveSystem.GetInt("currentLevel_track" + i, 0, SOURCE);

		for (int i = 0; i < m.round.Length; i++)
			m.round[i] = SaveSystem.GetInt("currentRound_track" + i, 1, SOURCE);

		UIManager.Instance.UpgradeHintShown = SaveSystem.GetBool("UpgradeHintShown", SOURCE);




		for (int i = 0; i < m.inventory.Length; i++)
		{
			for (int j = 0; j < m.inventory[i].items.Length; j++)
			{
				string ITEM_PURCHASED_KEY = "inventory_category" + i + "_item_" + j + "_purchased";

				// This overwrites every item's purchased flag, including any set earlier, such as
				// the free unlocks made in SetupNewInstall.
				m.inventory[i].items[j].purchased = SaveSystem.GetBool(ITEM_PURCHASED_KEY, SOURCE);
			}
		}

		//load opponent database information
		var tracks = m.inventory[(int)itemCategory.track].items;
		// The track list comes from the just-loaded inventory, so it uses the same positions as
		// the keys written in Save.
		for (int i = 0; i < tracks.Length; i++)
		{
			var opponents = tracks[i].opponents;
			for (int j = 0; j < opponents.Length; j++)
			{
				string DATAKEY = "track" + i + "_opponent" + j;

				opponents[j].bestReaction = SaveSystem.GetFloat(DATAKEY + "_bestReaction", SOURCE);
				opponents[j].bestET = SaveSystem.GetFloat(DATAKEY + "_bestET", SOURCE);
				opponents[j].bestSpeed = SaveSystem.GetFloat(DATAKEY + "_bestSpeed", SOURCE);
				opponents[j].wins = SaveSystem.GetInt(DATAKEY + "_wins", SOURCE);
				opponents[j].raceCount = SaveSystem.GetInt(DATAKEY + "_raceCount", SOURCE);
				opponents[j].finalsParticipated = SaveSystem.GetInt(DATAKEY+ "_finalsParticipated", SOURCE);
				opponents[j].finalsWon = SaveSystem.GetInt(DATAKEY + "_finalsWon", SOURCE);
			}
		}


		// Runs after the purchased flags are loaded, so the purchase loop does not overwrite what
		// UnlockEverything sets.
		if (m.EverythingUnlockedPurchased)
			PurchaseManager.UnlockEverything();

		#endregion


		// Populate upgrades up to highest upgrade owned
		if (PlayerPrefs.GetInt("first run v113") == 0)
		{
			Debug.Log("first run on v1.13");
			// This flag lives directly in PlayerPrefs, not in SaveSystem or SOURCE, so the step
			// below runs once per device whatever source is loaded. PlayerPrefs.GetInt returns 0
			// for a missing key, which is what makes the first check pass. The flag is set before
			// SelectHighestAvailableUpgrades is called.
			PlayerPrefs.SetInt("first run v113", 1);

			GameManager.Instance.SelectHighestAvailableUpgrades();
		}
	}

	/// <summary>
	/// Gives a fresh install its starting values: a generated fallback name, default livery and
	/// helmet, a first opponent, the free inventory items and ads switched on.
	/// </summary>
	public static void SetupNewInstall()
	{
		Debug.Log("Setting up for new install...");
		var m = GameManager.Instance;
		var player = m.player;

		// Random.Range with integer bounds excludes the upper bound, so the suffix runs from 0 to
		// 9998 and is zero-padded to four digits, e.g. 7 becomes "PLAYER0007".
		m.fallbackPlayername = "PLAYER" + UnityEngine.Random.Range(0, 9999).ToString("0000");
		player.liveryId = 0;
		player.helmetId = 0;

		// Uses the player's selected track as an index into the track category, so that track must
		// exist and have at least one opponent.
		m.Opponent = m.inventory[(int)itemCategory.track].items[player.singleplayerSelectedTrack].opponents[0];

		//unlock free things
		m.inventory[0].items[0].purchased = true;
		m.inventory[1].items[0].purchased = true;
		m.inventory[2].items[0].purchased = true;
		m.inventory[3].items[0].purchased = true;
		m.inventory[4].items[31].purchased = true;
		m.inventory[4].items[41].purchased = true;
		m.inventory[5].items[0].purchased = true;

		Ads.active = true;
	}

	
}
