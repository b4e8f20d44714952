/*
 * Copies a player's progress out of an older set of preference keys into the live game objects:
 * settings, race statistics, currency, upgrade stages, owned items and per-track opponent records.
 * Load is the only public entry point and runs straight through without branching out, reading
 * each key and writing it onto the GameManager singleton reached through m, plus two fields on
 * UIManager.Instance. Most values come from Unity's PlayerPrefs, while a few (selected series,
 * upgrade stages, helmet and livery ids, credits and the unlock-everything flag) are read through
 * the anti-cheat ObscuredPrefs, so each key has to stay with the API it is read through here.
 * Booleans are stored as the ints 1 and 0, which the private GetBool and SetBool helpers
 * translate. Keys that are absent fall back to PlayerPrefs defaults, and a few fields are then
 * forced or corrected so a fresh or partial save still yields usable state.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;


/// <summary>
/// Static holder with no fields of its own: every value it reads lands on objects owned by
/// GameManager and UIManager, so those singletons must already exist and have their arrays sized
/// before Load runs.
/// </summary>
public static class DepreciatedSavedGame
{
    /// <summary>
    /// Writes a bool in the same int form GetBool reads: true becomes 1 and false becomes 0, so a
    /// value saved here reads back unchanged.
    /// </summary>
    static void SetBool(string name, bool value)
    {
        PlayerPrefs.SetInt(name, value ? 1 : 0);
    }

    /// <summary>
    /// Only the exact stored int 1 counts as true; a missing key reads as 0 and any other number,
    /// such as 2 or -1, also yields false.
    /// </summary>
    static bool GetBool(string name)
    {
        return PlayerPrefs.GetInt(name) == 1;
    }

    /// <summary>
    /// Fetches GameManager.Instance again on every access instead of caching it, so each assignment
    /// in Load goes to whatever instance is current at that moment.
    /// </summary>
    private static GameManager m { get { return GameManager.Instance; } }

    /// <summary>
    /// Every array index below is a fixed literal, so the target arrays must be at least as long as
    /// the highest index used (11 engine blueprint flags, 4 levels and rounds, 6 inventory
    /// categories, 45 liveries, 37 helmets, 7 opponents per track) or an IndexOutOfRangeException
    /// stops the load partway, leaving earlier fields already overwritten.
    /// </summary>
    public static void Load()
    {
        // The log line marks in the console that the older key layout is being read, which helps
        // tell this path apart from other loads when tracing a bad save.
        Debug.Log("Loading saved game from depreciated keys...");
        // Touch pressure is not read from any key; it is reset to 50 on every call, replacing
        // whatever the options menu held before.
        UIManager.Instance.optionsMenu.touchPressurePercent = 50;
        // Blueprint flags for engines 0 through 10 all come from keys, including engine 0; the
        // two-digit suffix of each key matches the array index, e.g. "blueprinted engine07" fills
        // index 7.
        m.blueprintingPurchasedForEngine[0] = GetBool("blueprinted engine00");
        m.blueprintingPurchasedForEngine[1] = GetBool("blueprinted engine01");
        m.blueprintingPurchasedForEngine[2] = GetBool("blueprinted engine02");
        m.blueprintingPurchasedForEngine[3] = GetBool("blueprinted engine03");
        m.blueprintingPurchasedForEngine[4] = GetBool("blueprinted engine04");
        m.blueprintingPurchasedForEngine[5] = GetBool("blueprinted engine05");
        m.blueprintingPurchasedForEngine[6] = GetBool("blueprinted engine06");
        m.blueprintingPurchasedForEngine[7] = GetBool("blueprinted engine07");
        m.blueprintingPurchasedForEngine[8] = GetBool("blueprinted engine08");
        m.blueprintingPurchasedForEngine[9] = GetBool("blueprinted engine09");
        m.blueprintingPurchasedForEngine[10] = GetBool("blueprinted engine10");

        // The selected track is read from the key "player racingSeries" through ObscuredPrefs, so
        // renaming the key or moving it to plain PlayerPrefs would stop existing saves from being
        // found.
        m.player.singleplayerSelectedTrack = ObscuredPrefs.GetInt("player racingSeries");
        // These three single-player bests use keys prefixed "car00"; a missing key yields 0f, so a
        // player who never raced gets zero times and speed, not an empty value.
        m.player.bestRT = PlayerPrefs.GetFloat("car00 best Reaction Time"); //RT
        m.player.bestET = PlayerPrefs.GetFloat("car00 best Lap Time"); //ET
        m.player.bestMPH = PlayerPrefs.GetFloat("car00 best Lap Speed"); //MPH
        // The _MP bests are stored under their own keys and are loaded independently of the
        // single-player values above, so the two sets never overwrite each other.
        m.player.bestRT_MP = PlayerPrefs.GetFloat("bestRT_MP");
        m.player.bestET_MP = PlayerPrefs.GetFloat("bestET_MP");
        m.player.bestMPH_MP = PlayerPrefs.GetFloat("bestMPH_MP"); //MPH
        // Crash and race counters are plain PlayerPrefs ints and default to 0 when the key has
        // never been saved.
        m.crashCount = PlayerPrefs.GetInt("car00 crash count");
        m.raceCount = PlayerPrefs.GetInt("car00 race count"); //offline singleplayer stats
        m.raceCount_MP = PlayerPrefs.GetInt("raceCount_MP");
        // Finals counts for the player are kept separately from the per-opponent finals counts
        // loaded at the end of this method.
        m.player.finalsParticipated = PlayerPrefs.GetInt("player finalsParticipated");
        m.player.finalsWon = PlayerPrefs.GetInt("player finalsWon");
        // The firstoffline counters go to GameManager while the firstoffline values go to the
        // player object; each pair has a separate _MP key.
        m.firstofflineRaceCount = PlayerPrefs.GetInt("firstofflineRaceCount");
        m.firstofflineRaceCount_MP = PlayerPrefs.GetInt("firstofflineRaceCount_MP");
        m.player.firstoffline = PlayerPrefs.GetInt("firstoffline");
        m.player.firstoffline_MP = PlayerPrefs.GetInt("firstoffline_MP");
        m.player.wins = PlayerPrefs.GetInt("car00 wins");
        // The unlock-everything flag is read with ObscuredPrefs.GetBool, not with the local
        // GetBool helper, so it follows that library's storage format and not the 1/0 int
        // convention.
        m.EverythingUnlockedPurchased = ObscuredPrefs.GetBool("EverythingUnlockedPurchased");
        m.NPC_wins = PlayerPrefs.GetInt("NPC wins");
        // Camera mode is taken as a raw int with no range check, so whatever number was saved is
        // handed on unchanged.
        m.camMode = PlayerPrefs.GetInt("camera mode");

        // A stored 0, which is also what a missing key returns, turns tilt steering on; any other
        // value, such as 1 or 5, turns it off. A fresh install therefore starts with tilt steering
        // enabled.
        if (PlayerPrefs.GetInt("4ANDSIC") == 0) { m.tiltSteering = true; }
        else { m.tiltSteering = false; }

        // Unlike the other float reads, sensitivity passes an explicit default, so a save without
        // this key gets 1.0 instead of 0.
        m.SteeringSensitivity = PlayerPrefs.GetFloat("WJDKL7Q", 1.0f);
        // Only 0 and 1 are handled: 0 (or a missing key) sets soundOption true and 1 sets it
        // false. Any other stored number leaves soundOption as it was before Load ran.
        if (PlayerPrefs.GetInt("soundOption") == 0) { m.soundOption = true; }
        if (PlayerPrefs.GetInt("soundOption") == 1) { m.soundOption = false; }
        // This key's name does not follow the descriptive pattern of its neighbours; it must be
        // kept exactly as written for existing saves to be found.
        m.player.wins_MP = PlayerPrefs.GetInt("A3EDF");

        // Upgrade stages are indexed by UpgradeType and read through ObscuredPrefs; the engine,
        // tire and chassis entries each come from their own key.
        m.player.upgradeStages[UpgradeType.ENGINE] = ObscuredPrefs.GetInt("player engine_stage");
        m.player.upgradeStages[UpgradeType.TIRE] = ObscuredPrefs.GetInt("player tire_stage");
        m.player.upgradeStages[UpgradeType.CHASSIS] = ObscuredPrefs.GetInt("player chassis_stage");
        // Helmet and livery ids are the player's current selections, not ownership flags;
        // ownership is loaded into inventory categories 4 and 5 further down.
        m.player.helmetId = ObscuredPrefs.GetInt("player helmet");
        m.player.liveryId = ObscuredPrefs.GetInt("player livery");
        // A lane of 0 is treated as unset and replaced by 2, so a save with no lane key, or one
        // that stored 0, starts in lane 2. Stored values other than 0 pass through unchanged, e.g.
        // 1 stays 1.
        m.player.laneId = PlayerPrefs.GetInt("player lane");
        if (m.player.laneId == 0) { m.player.laneId = 2; }

        //* CREDITS INFO *//
        m.credits = ObscuredPrefs.GetInt("credits");

        // Both names are plain strings; a missing key returns the PlayerPrefs string default.
        m.player.playername = PlayerPrefs.GetString("playername");
        m.fallbackPlayername = PlayerPrefs.GetString("fallbackPlayername");
        // The current opponent index comes from the key "OpponentNum" and is not checked against
        // the size of any opponents array here.
        m.currentOpponentId = PlayerPrefs.GetInt("OpponentNum");
        // The upgrade-hint flag lives on UIManager, not GameManager, so UIManager.Instance must
        // also exist when Load is called.
        UIManager.Instance.UpgradeHintShown = GetBool("shownUpgradesHint");

        // Levels and rounds for tracks 0 to 3 share index numbers with the track suffix in each
        // key, e.g. "track02 level" goes to level[2].
        m.level[0] = PlayerPrefs.GetInt("track00 level");
        m.level[1] = PlayerPrefs.GetInt("track01 level");
        m.level[2] = PlayerPrefs.GetInt("track02 level");
        m.level[3] = PlayerPrefs.GetInt("track03 level");
        m.round[0] = PlayerPrefs.GetInt("track00 round");
        m.round[1] = PlayerPrefs.GetInt("track01 round");
        m.round[2] = PlayerPrefs.GetInt("track02 round");
        m.round[3] = PlayerPrefs.GetInt("track03 round");
        // A round of 0 means no round was saved and is bumped to 1, so rounds are never 0 after
        // loading; e.g. a missing "track03 round" reads 0 and becomes 1, while a saved 4 stays 4.
        if (m.round[0] == 0) { m.round[0]++; }
        if (m.round[1] == 0) { m.round[1]++; }
        if (m.round[2] == 0) { m.round[2]++; }
        if (m.round[3] == 0) { m.round[3]++; }

        // Inventory category 0 holds engines: item 0 is always owned and items 1 to 10 come from
        // "inventory_engineNN" keys, whose two-digit suffix matches the item index.
        m.inventory[0].items[0].purchased = true;
        m.inventory[0].items[1].purchased = GetBool("inventory_engine01");
        m.inventory[0].items[2].purchased = GetBool("inventory_engine02"); 
        m.inventory[0].items[3].purchased = GetBool("inventory_engine03"); 
        m.inventory[0].items[4].purchased = GetBool("inventory_engine04"); 
        m.inventory[0].items[5].purchased = GetBool("inventory_engine05"); 
        m.inventory[0].items[6].purchased = GetBool("inventory_engine06"); 
        m.inventory[0].items[7].purchased = GetBool("inventory_engine07"); 
        m.inventory[0].items[8].purchased = GetBool("inventory_engine08"); 
        m.inventory[0].items[9].purchased = GetBool("inventory_engine09"); 
        m.inventory[0].items[10].purchased = GetBool("inventory_engine10");

        // Category 1 holds chassis with the same layout as engines: item 0 forced to owned, items
        // 1 to 10 read from "inventory_chassisNN".
        m.inventory[1].items[0].purchased = true;
        m.inventory[1].items[1].purchased = GetBool("inventory_chassis01");
        m.inventory[1].items[2].purchased = GetBool("inventory_chassis02");
        m.inventory[1].items[3].purchased = GetBool("inventory_chassis03");
        m.inventory[1].items[4].purchased = GetBool("inventory_chassis04");
        m.inventory[1].items[5].purchased = GetBool("inventory_chassis05");
        m.inventory[1].items[6].purchased = GetBool("inventory_chassis06");
        m.inventory[1].items[7].purchased = GetBool("inventory_chassis07");
        m.inventory[1].items[8].purchased = GetBool("inventory_chassis08");
        m.inventory[1].items[9].purchased = GetBool("inventory_chassis09");
        m.inventory[1].items[10].purchased = GetBool("inventory_chassis10");

        // Category 2 holds tires, again with item 0 always owned and items 1 to 10 taken from
        // "inventory_tireNN".
        m.inventory[2].items[0].purchased = true;
        m.inventory[2].items[1].purchased = GetBool("inventory_tire01");
        m.inventory[2].items[2].purchased = GetBool("inventory_tire02");
        m.inventory[2].items[3].purchased = GetBool("inventory_tire03");
        m.inventory[2].items[4].purchased = GetBool("inventory_tire04");
        m.inventory[2].items[5].purchased = GetBool("inventory_tire05");
        m.inventory[2].items[6].purchased = GetBool("inventory_tire06");
        m.inventory[2].items[7].purchased = GetBool("inventory_tire07");
        m.inventory[2].items[8].purchased = GetBool("inventory_tire08");
        m.inventory[2].items[9].purchased = GetBool("inventory_tire09");
        m.inventory[2].items[10].purchased = GetBool("inventory_tire10");

        // Category 3 is the track list: track 0 is always owned and tracks 1 to 3 use the bare
        // keys "track01" to "track03". The same items also carry the opponent records loaded at
        // the end of this method.
        m.inventory[3].items[0].purchased = true;
        m.inventory[3].items[1].purchased = GetBool("track01");
        m.inventory[3].items[2].purchased = GetBool("track02");
        m.inventory[3].items[3].purchased = GetBool("track03");

        // Liveries fill category 4, items 0 to 44. Unlike the other categories, item 0 is read
        // from its key, not forced.
        m.inventory[4].items[0].purchased = GetBool("livery00");
        m.inventory[4].items[1].purchased = GetBool("livery01");
        m.inventory[4].items[2].purchased = GetBool("livery02");
        m.inventory[4].items[3].purchased = GetBool("livery03");
        m.inventory[4].items[4].purchased = GetBool("livery04");
        m.inventory[4].items[5].purchased = GetBool("livery05");
        m.inventory[4].items[6].purchased = GetBool("livery06");
        m.inventory[4].items[7].purchased = GetBool("livery07");
        m.inventory[4].items[8].purchased = GetBool("livery08");
        m.inventory[4].items[9].purchased = GetBool("livery09");
        m.inventory[4].items[10].purchased = GetBool("livery10");
        m.inventory[4].items[11].purchased = GetBool("livery11");
        m.inventory[4].items[12].purchased = GetBool("livery12");
        m.inventory[4].items[13].purchased = GetBool("livery13");
        m.inventory[4].items[14].purchased = GetBool("livery14");
        m.inventory[4].items[15].purchased = GetBool("livery15");
        m.inventory[4].items[16].purchased = GetBool("livery16");
        m.inventory[4].items[17].purchased = GetBool("livery17");
        m.inventory[4].items[18].purchased = GetBool("livery18");
        m.inventory[4].items[19].purchased = GetBool("livery19");
        m.inventory[4].items[20].purchased = GetBool("livery20");
        m.inventory[4].items[21].purchased = GetBool("livery21");
        m.inventory[4].items[22].purchased = GetBool("livery22");
        m.inventory[4].items[23].purchased = GetBool("livery23");
        m.inventory[4].items[24].purchased = GetBool("livery24");
        m.inventory[4].items[25].purchased = GetBool("livery25");
        m.inventory[4].items[26].purchased = GetBool("livery26");
        m.inventory[4].items[27].purchased = GetBool("livery27");
        m.inventory[4].items[28].purchased = GetBool("livery28");
        m.inventory[4].items[29].purchased = GetBool("livery29");
        m.inventory[4].items[30].purchased = GetBool("livery30");
        // Livery 31 is forced to owned without reading a key, so any stored "livery31" value has
        // no effect here.
        m.inventory[4].items[31].purchased = true;
        m.inventory[4].items[32].purchased = GetBool("livery32");
        m.inventory[4].items[33].purchased = GetBool("livery33");
        m.inventory[4].items[34].purchased = GetBool("livery34");
        m.inventory[4].items[35].purchased = GetBool("livery35");
        m.inventory[4].items[36].purchased = GetBool("livery36");
        m.inventory[4].items[37].purchased = GetBool("livery37");
        m.inventory[4].items[38].purchased = GetBool("livery38");
        m.inventory[4].items[39].purchased = GetBool("livery39");
        m.inventory[4].items[40].purchased = GetBool("livery40");
        // Livery 41 is likewise set to owned unconditionally, skipping the key lookup.
        m.inventory[4].items[41].purchased = true;
        m.inventory[4].items[42].purchased = GetBool("livery42");
        m.inventory[4].items[43].purchased = GetBool("livery43");
        m.inventory[4].items[44].purchased = GetBool("livery44");

        m.inventory[5].items[0].purchased = true; //helmet 00 is always on
        // Helmets 1 to 36 are read from "helmetNN" keys, so the helmet item list needs at least 37
        // entries.
        m.inventory[5].items[1].purchased = GetBool("helmet01");
        m.inventory[5].items[2].purchased = GetBool("helmet02");
        m.inventory[5].items[3].purchased = GetBool("helmet03");
        m.inventory[5].items[4].purchased = GetBool("helmet04");
        m.inventory[5].items[5].purchased = GetBool("helmet05");
        m.inventory[5].items[6].purchased = GetBool("helmet06");
        m.inventory[5].items[7].purchased = GetBool("helmet07");
        m.inventory[5].items[8].purchased = GetBool("helmet08");
        m.inventory[5].items[9].purchased = GetBool("helmet09");
        m.inventory[5].items[10].purchased = GetBool("helmet10");
        m.inventory[5].items[11].purchased = GetBool("helmet11");
        m.inventory[5].items[12].purchased = GetBool("helmet12");
        m.inventory[5].items[13].purchased = GetBool("helmet13");
        m.inventory[5].items[14].purchased = GetBool("helmet14");
        m.inventory[5].items[15].purchased = GetBool("helmet15");
        m.inventory[5].items[16].purchased = GetBool("helmet16");
        m.inventory[5].items[17].purchased = GetBool("helmet17");
        m.inventory[5].items[18].purchased = GetBool("helmet18");
        m.inventory[5].items[19].purchased = GetBool("helmet19");
        m.inventory[5].items[20].purchased = GetBool("helmet20");
        m.inventory[5].items[21].purchased = GetBool("helmet21");
        m.inventory[5].items[22].purchased = GetBool("helmet22");
        m.inventory[5].items[23].purchased = GetBool("helmet23");
        m.inventory[5].items[24].purchased = GetBool("helmet24");
        m.inventory[5].items[25].purchased = GetBool("helmet25");
        m.inventory[5].items[26].purchased = GetBool("helmet26");
        m.inventory[5].items[27].purchased = GetBool("helmet27");
        m.inventory[5].items[28].purchased = GetBool("helmet28");
        m.inventory[5].items[29].purchased = GetBool("helmet29");
        m.inventory[5].items[30].purchased = GetBool("helmet30");
        m.inventory[5].items[31].purchased = GetBool("helmet31");
        m.inventory[5].items[32].purchased = GetBool("helmet32");
        m.inventory[5].items[33].purchased = GetBool("helmet33");
        m.inventory[5].items[34].purchased = GetBool("helmet34");
        m.inventory[5].items[35].purchased = GetBool("helmet35");
        m.inventory[5].items[36].purchased = GetBool("helmet36");

        // Opponent records for track 0: each of opponents 0 to 6 gets three floats (best reaction,
        // best ET, best speed) and four ints (wins, races, finals entered and won). Keys follow
        // "trackTT opponentOO field", e.g. "track00 opponent03 wins" fills opponents[3].wins on
        // items[0].
        m.inventory[3].items[0].opponents[0].bestReaction = PlayerPrefs.GetFloat("track00 opponent00 bestReaction");
        m.inventory[3].items[0].opponents[0].bestET = PlayerPrefs.GetFloat("track00 opponent00 bestET");
        m.inventory[3].items[0].opponents[0].bestSpeed = PlayerPrefs.GetFloat("track00 opponent00 bestSpeed");
        m.inventory[3].items[0].opponents[0].wins = PlayerPrefs.GetInt("track00 opponent00 wins");
        m.inventory[3].items[0].opponents[0].raceCount = PlayerPrefs.GetInt("track00 opponent00 raceCount");
        m.inventory[3].items[0].opponents[0].finalsParticipated = PlayerPrefs.GetInt("track00 opponent00 finalsParticipated");
        m.inventory[3].items[0].opponents[0].finalsWon = PlayerPrefs.GetInt("track00 opponent00 finalsWon");

        // Same seven fields for opponent 1 on track 0; missing float keys read as 0f and missing
        // int keys as 0.
        m.inventory[3].items[0].opponents[1].bestReaction = PlayerPrefs.GetFloat("track00 opponent01 bestReaction");
        m.inventory[3].items[0].opponents[1].bestET = PlayerPrefs.GetFloat("track00 opponent01 bestET");
        m.inventory[3].items[0].opponents[1].bestSpeed = PlayerPrefs.GetFloat("track00 opponent01 bestSpeed");
        m.inventory[3].items[0].opponents[1].wins = PlayerPrefs.GetInt("track00 opponent01 wins");
        m.inventory[3].items[0].opponents[1].raceCount = PlayerPrefs.GetInt("track00 opponent01 raceCount");
        m.inventory[3].items[0].opponents[1].finalsParticipated = PlayerPrefs.GetInt("track00 opponent01 finalsParticipated");
        m.inventory[3].items[0].opponents[1].finalsWon = PlayerPrefs.GetInt("track00 opponent01 finalsWon");

        m.inventory[3].items[0].opponents[2].bestReaction = PlayerPrefs.GetFloat("track00 opponent02 bestReaction");
        m.inventory[3].items[0].opponents[2].bestET = PlayerPrefs.GetFloat("track00 opponent02 bestET");
        m.inventory[3].items[0].opponents[2].bestSpeed = PlayerPrefs.GetFloat("track00 opponent02 bestSpeed");
        m.inventory[3].items[0].opponents[2].wins = PlayerPrefs.GetInt("track00 opponent02 wins");
        m.inventory[3].items[0].opponents[2].raceCount = PlayerPrefs.GetInt("track00 opponent02 raceCount");
        m.inventory[3].items[0].opponents[2].finalsParticipated = PlayerPrefs.GetInt("track00 opponent02 finalsParticipated");
        m.inventory[3].items[0].opponents[2].finalsWon = PlayerPrefs.GetInt("track00 opponent02 finalsWon");

        // Opponent 3 on track 0; the order of fields inside each block does not matter, since no
        // read depends on an earlier one.
        m.inventory[3].items[0].opponents[3].bestReaction = PlayerPrefs.GetFloat("track00 opponent03 bestReaction");
        m.inventory[3].items[0].opponents[3].bestET = PlayerPrefs.GetFloat("track00 opponent03 bestET");
        m.inventory[3].items[0].opponents[3].bestSpeed = PlayerPrefs.GetFloat("track00 opponent03 bestSpeed");
        m.inventory[3].items[0].opponents[3].wins = PlayerPrefs.GetInt("track00 opponent03 wins");
        m.inventory[3].items[0].opponents[3].raceCount = PlayerPrefs.GetInt("track00 opponent03 raceCount");
        m.inventory[3].items[0].opponents[3].finalsParticipated = PlayerPrefs.GetInt("track00 opponent03 finalsParticipated");
        m.inventory[3].items[0].opponents[3].finalsWon = PlayerPrefs.GetInt("track00 opponent03 finalsWon");

        m.inventory[3].items[0].opponents[4].bestReaction = PlayerPrefs.GetFloat("track00 opponent04 bestReaction");
        m.inventory[3].items[0].opponents[4].bestET = PlayerPrefs.GetFloat("track00 opponent04 bestET");
        m.inventory[3].items[0].opponents[4].bestSpeed = PlayerPrefs.GetFloat("track00 opponent04 bestSpeed");
        m.inventory[3].items[0].opponents[4].wins = PlayerPrefs.GetInt("track00 opponent04 wins");
        m.inventory[3].items[0].opponents[4].raceCount = PlayerPrefs.GetInt("track00 opponent04 raceCount");
        m.inventory[3].items[0].opponents[4].finalsParticipated = PlayerPrefs.GetInt("track00 opponent04 finalsParticipated");
        m.inventory[3].items[0].opponents[4].finalsWon = PlayerPrefs.GetInt("track00 opponent04 finalsWon");

        m.inventory[3].items[0].opponents[5].bestReaction = PlayerPrefs.GetFloat("track00 opponent05 bestReaction");
        m.inventory[3].items[0].opponents[5].bestET = PlayerPrefs.GetFloat("track00 opponent05 bestET");
        m.inventory[3].items[0].opponents[5].bestSpeed = PlayerPrefs.GetFloat("track00 opponent05 bestSpeed");
        m.inventory[3].items[0].opponents[5].wins = PlayerPrefs.GetInt("track00 opponent05 wins");
        m.inventory[3].items[0].opponents[5].raceCount = PlayerPrefs.GetInt("track00 opponent05 raceCount");
        m.inventory[3].items[0].opponents[5].finalsParticipated = PlayerPrefs.GetInt("track00 opponent05 finalsParticipated");
        m.inventory[3].items[0].opponents[5].finalsWon = PlayerPrefs.GetInt("track00 opponent05 finalsWon");

        // Opponent 6 is the last one loaded per track, so each track item needs an opponents array
        // of at least 7 entries.
        m.inventory[3].items[0].opponents[6].bestReaction = PlayerPrefs.GetFloat("track00 opponent06 bestReaction");
        m.inventory[3].items[0].opponents[6].bestET = PlayerPrefs.GetFloat("track00 opponent06 bestET");
        m.inventory[3].items[0].opponents[6].bestSpeed = PlayerPrefs.GetFloat("track00 opponent06 bestSpeed");
        m.inventory[3].items[0].opponents[6].wins = PlayerPrefs.GetInt("track00 opponent06 wins");
        m.inventory[3].items[0].opponents[6].raceCount = PlayerPrefs.GetInt("track00 opponent06 raceCount");
        m.inventory[3].items[0].opponents[6].finalsParticipated = PlayerPrefs.GetInt("track00 opponent06 finalsParticipated");
        m.inventory[3].items[0].opponents[6].finalsWon = PlayerPrefs.GetInt("track00 opponent06 finalsWon");

        // Track 1 repeats the track 0 layout with the key prefix "track01", writing into
        // inventory[3].items[1].
        m.inventory[3].items[1].opponents[0].bestReaction = PlayerPrefs.GetFloat("track01 opponent00 bestReaction");
        m.inventory[3].items[1].opponents[0].bestET = PlayerPrefs.GetFloat("track01 opponent00 bestET");
        m.inventory[3].items[1].opponents[0].bestSpeed = PlayerPrefs.GetFloat("track01 opponent00 bestSpeed");
        m.inventory[3].items[1].opponents[0].wins = PlayerPrefs.GetInt("track01 opponent00 wins");
        m.inventory[3].items[1].opponents[0].raceCount = PlayerPrefs.GetInt("track01 opponent00 raceCount");
        m.inventory[3].items[1].opponents[0].finalsParticipated = PlayerPrefs.GetInt("track01 opponent00 finalsParticipated");
        m.inventory[3].items[1].opponents[0].finalsWon = PlayerPrefs.GetInt("track01 opponent00 finalsWon");

        m.inventory[3].items[1].opponents[1].bestReaction = PlayerPrefs.GetFloat("track01 opponent01 bestReaction");
        m.inventory[3].items[1].opponents[1].bestET = PlayerPrefs.GetFloat("track01 opponent01 bestET");
        m.inventory[3].items[1].opponents[1].bestSpeed = PlayerPrefs.GetFloat("track01 opponent01 bestSpeed");
        m.inventory[3].items[1].opponents[1].wins = PlayerPrefs.GetInt("track01 opponent01 wins");
        m.inventory[3].items[1].opponents[1].raceCount = PlayerPrefs.GetInt("track01 opponent01 raceCount");
        m.inventory[3].items[1].opponents[1].finalsParticipated = PlayerPrefs.GetInt("track01 opponent01 finalsParticipated");
        m.inventory[3].items[1].opponents[1].finalsWon = PlayerPrefs.GetInt("track01 opponent01 finalsWon");

        m.inventory[3].items[1].opponents[2].bestReaction = PlayerPrefs.GetFloat("track01 opponent02 bestReaction");
        m.inventory[3].items[1].opponents[2].bestET = PlayerPrefs.GetFloat("track01 opponent02 bestET");
        m.inventory[3].items[1].opponents[2].bestSpeed = PlayerPrefs.GetFloat("track01 opponent02 bestSpeed");
        m.inventory[3].items[1].opponents[2].wins = PlayerPrefs.GetInt("track01 opponent02 wins");
        m.inventory[3].items[1].opponents[2].raceCount = PlayerPrefs.GetInt("track01 opponent02 raceCount");
        m.inventory[3].items[1].opponents[2].finalsParticipated = PlayerPrefs.GetInt("track01 opponent02 finalsParticipated");
        m.inventory[3].items[1].opponents[2].finalsWon = PlayerPrefs.GetInt("track01 opponent02 finalsWon");

        // Opponent 3 on track 1; note the track index selects items[1] while the opponent index
        // selects opponents[3].
        m.inventory[3].items[1].opponents[3].bestReaction = PlayerPrefs.GetFloat("track01 opponent03 bestReaction");
        m.inventory[3].items[1].opponents[3].bestET = PlayerPrefs.GetFloat("track01 opponent03 bestET");
        m.inventory[3].items[1].opponents[3].bestSpeed = PlayerPrefs.GetFloat("track01 opponent03 bestSpeed");
        m.inventory[3].items[1].opponents[3].wins = PlayerPrefs.GetInt("track01 opponent03 wins");
        m.inventory[3].items[1].opponents[3].raceCount = PlayerPrefs.GetInt("track01 opponent03 raceCount");
        m.inventory[3].items[1].opponents[3].finalsParticipated = PlayerPrefs.GetInt("track01 opponent03 finalsParticipated");
        m.inventory[3].items[1].opponents[3].finalsWon = PlayerPrefs.GetInt("track01 opponent03 finalsWon");

        m.inventory[3].items[1].opponents[4].bestReaction = PlayerPrefs.GetFloat("track01 opponent04 bestReaction");
        m.inventory[3].items[1].opponents[4].bestET = PlayerPrefs.GetFloat("track01 opponent04 bestET");
        m.inventory[3].items[1].opponents[4].bestSpeed = PlayerPrefs.GetFloat("track01 opponent04 bestSpeed");
        m.inventory[3].items[1].opponents[4].wins = PlayerPrefs.GetInt("track01 opponent04 wins");
        m.inventory[3].items[1].opponents[4].raceCount = PlayerPrefs.GetInt("track01 opponent04 raceCount");
        m.inventory[3].items[1].opponents[4].finalsParticipated = PlayerPrefs.GetInt("track01 opponent04 finalsParticipated");
        m.inventory[3].items[1].opponents[4].finalsWon = PlayerPrefs.GetInt("track01 opponent04 finalsWon");

        m.inventory[3].items[1].opponents[5].bestReaction = PlayerPrefs.GetFloat("track01 opponent05 bestReaction");
        m.inventory[3].items[1].opponents[5].bestET = PlayerPrefs.GetFloat("track01 opponent05 bestET");
        m.inventory[3].items[1].opponents[5].bestSpeed = PlayerPrefs.GetFloat("track01 opponent05 bestSpeed");
        m.inventory[3].items[1].opponents[5].wins = PlayerPrefs.GetInt("track01 opponent05 wins");
        m.inventory[3].items[1].opponents[5].raceCount = PlayerPrefs.GetInt("track01 opponent05 raceCount");
        m.inventory[3].items[1].opponents[5].finalsParticipated = PlayerPrefs.GetInt("track01 opponent05 finalsParticipated");
        m.inventory[3].items[1].opponents[5].finalsWon = PlayerPrefs.GetInt("track01 opponent05 finalsWon");

        // Final opponent block for track 1, again fixing the minimum opponents length at 7.
        m.inventory[3].items[1].opponents[6].bestReaction = PlayerPrefs.GetFloat("track01 opponent06 bestReaction");
        m.inventory[3].items[1].opponents[6].bestET = PlayerPrefs.GetFloat("track01 opponent06 bestET");
        m.inventory[3].items[1].opponents[6].bestSpeed = PlayerPrefs.GetFloat("track01 opponent06 bestSpeed");
        m.inventory[3].items[1].opponents[6].wins = PlayerPrefs.GetInt("track01 opponent06 wins");
        m.inventory[3].items[1].opponents[6].raceCount = PlayerPrefs.GetInt("track01 opponent06 raceCount");
        m.inventory[3].items[1].opponents[6].finalsParticipated = PlayerPrefs.GetInt("track01 opponent06 finalsParticipated");
        m.inventory[3].items[1].opponents[6].finalsWon = PlayerPrefs.GetInt("track01 opponent06 finalsWon");


        // Track 2 uses the prefix "track02" and writes into inventory[3].items[2] for opponents 0
        // to 6.
        m.inventory[3].items[2].opponents[0].bestReaction = PlayerPrefs.GetFloat("track02 opponent00 bestReaction");
        m.inventory[3].items[2].opponents[0].bestET = PlayerPrefs.GetFloat("track02 opponent00 bestET");
        m.inventory[3].items[2].opponents[0].bestSpeed = PlayerPrefs.GetFloat("track02 opponent00 bestSpeed");
        m.inventory[3].items[2].opponents[0].wins = PlayerPrefs.GetInt("track02 opponent00 wins");
        m.inventory[3].items[2].opponents[0].raceCount = PlayerPrefs.GetInt("track02 opponent00 raceCount");
        m.inventory[3].items[2].opponents[0].finalsParticipated = PlayerPrefs.GetInt("track02 opponent00 finalsParticipated");
        m.inventory[3].items[2].opponents[0].finalsWon = PlayerPrefs.GetInt("track02 opponent00 finalsWon");

        m.inventory[3].items[2].opponents[1].bestReaction = PlayerPrefs.GetFloat("track02 opponent01 bestReaction");
        m.inventory[3].items[2].opponents[1].bestET = PlayerPrefs.GetFloat("track02 opponent01 bestET");
        m.inventory[3].items[2].opponents[1].bestSpeed = PlayerPrefs.GetFloat("track02 opponent01 bestSpeed");
        m.inventory[3].items[2].opponents[1].wins = PlayerPrefs.GetInt("track02 opponent01 wins");
        m.inventory[3].items[2].opponents[1].raceCount = PlayerPrefs.GetInt("track02 opponent01 raceCount");
        m.inventory[3].items[2].opponents[1].finalsParticipated = PlayerPrefs.GetInt("track02 opponent01 finalsParticipated");
        m.inventory[3].items[2].opponents[1].finalsWon = PlayerPrefs.GetInt("track02 opponent01 finalsWon");

        m.inventory[3].items[2].opponents[2].bestReaction = PlayerPrefs.GetFloat("track02 opponent02 bestReaction");
        m.inventory[3].items[2].opponents[2].bestET = PlayerPrefs.GetFloat("track02 opponent02 bestET");
        m.inventory[3].items[2].opponents[2].bestSpeed = PlayerPrefs.GetFloat("track02 opponent02 bestSpeed");
        m.inventory[3].items[2].opponents[2].wins = PlayerPrefs.GetInt("track02 opponent02 wins");
        m.inventory[3].items[2].opponents[2].raceCount = PlayerPrefs.GetInt("track02 opponent02 raceCount");
        m.inventory[3].items[2].opponents[2].finalsParticipated = PlayerPrefs.GetInt("track02 opponent02 finalsParticipated");
        m.inventory[3].items[2].opponents[2].finalsWon = PlayerPrefs.GetInt("track02 opponent02 finalsWon");

        // Opponent 3 on track 2; as elsewhere, the floats are best values and the ints are
        // counters, with no check that counters are non-negative.
        m.inventory[3].items[2].opponents[3].bestReaction = PlayerPrefs.GetFloat("track02 opponent03 bestReaction");
        m.inventory[3].items[2].opponents[3].bestET = PlayerPrefs.GetFloat("track02 opponent03 bestET");
        m.inventory[3].items[2].opponents[3].bestSpeed = PlayerPrefs.GetFloat("track02 opponent03 bestSpeed");
        m.inventory[3].items[2].opponents[3].wins = PlayerPrefs.GetInt("track02 opponent03 wins");
        m.inventory[3].items[2].opponents[3].raceCount = PlayerPrefs.GetInt("track02 opponent03 raceCount");
        m.inventory[3].items[2].opponents[3].finalsParticipated = PlayerPrefs.GetInt("track02 opponent03 finalsParticipated");
        m.inventory[3].items[2].opponents[3].finalsWon = PlayerPrefs.GetInt("track02 opponent03 finalsWon");

        m.inventory[3].items[2].opponents[4].bestReaction = PlayerPrefs.GetFloat("track02 opponent04 bestReaction");
        m.inventory[3].items[2].opponents[4].bestET = PlayerPrefs.GetFloat("track02 opponent04 bestET");
        m.inventory[3].items[2].opponents[4].bestSpeed = PlayerPrefs.GetFloat("track02 opponent04 bestSpeed");
        m.inventory[3].items[2].opponents[4].wins = PlayerPrefs.GetInt("track02 opponent04 wins");
        m.inventory[3].items[2].opponents[4].raceCount = PlayerPrefs.GetInt("track02 opponent04 raceCount");
        m.inventory[3].items[2].opponents[4].finalsParticipated = PlayerPrefs.GetInt("track02 opponent04 finalsParticipated");
        m.inventory[3].items[2].opponents[4].finalsWon = PlayerPrefs.GetInt("track02 opponent04 finalsWon");

        m.inventory[3].items[2].opponents[5].bestReaction = PlayerPrefs.GetFloat("track02 opponent05 bestReaction");
        m.inventory[3].items[2].opponents[5].bestET = PlayerPrefs.GetFloat("track02 opponent05 bestET");
        m.inventory[3].items[2].opponents[5].bestSpeed = PlayerPrefs.GetFloat("track02 opponent05 bestSpeed");
        m.inventory[3].items[2].opponents[5].wins = PlayerPrefs.GetInt("track02 opponent05 wins");
        m.inventory[3].items[2].opponents[5].raceCount = PlayerPrefs.GetInt("track02 opponent05 raceCount");
        m.inventory[3].items[2].opponents[5].finalsParticipated = PlayerPrefs.GetInt("track02 opponent05 finalsParticipated");
        m.inventory[3].items[2].opponents[5].finalsWon = PlayerPrefs.GetInt("track02 opponent05 finalsWon");

        // Last opponent for track 2.
        m.inventory[3].items[2].opponents[6].bestReaction = PlayerPrefs.GetFloat("track02 opponent06 bestReaction");
        m.inventory[3].items[2].opponents[6].bestET = PlayerPrefs.GetFloat("track02 opponent06 bestET");
        m.inventory[3].items[2].opponents[6].bestSpeed = PlayerPrefs.GetFloat("track02 opponent06 bestSpeed");
        m.inventory[3].items[2].opponents[6].wins = PlayerPrefs.GetInt("track02 opponent06 wins");
        m.inventory[3].items[2].opponents[6].raceCount = PlayerPrefs.GetInt("track02 opponent06 raceCount");
        m.inventory[3].items[2].opponents[6].finalsParticipated = PlayerPrefs.GetInt("track02 opponent06 finalsParticipated");
        m.inventory[3].items[2].opponents[6].finalsWon = PlayerPrefs.GetInt("track02 opponent06 finalsWon");


        // Track 3 is the highest track index loaded, so the track item list in category 3 needs at
        // least 4 entries to hold these records.
        m.inventory[3].items[3].opponents[0].bestReaction = PlayerPrefs.GetFloat("track03 opponent00 bestReaction");
        m.inventory[3].items[3].opponents[0].bestET = PlayerPrefs.GetFloat("track03 opponent00 bestET");
        m.inventory[3].items[3].opponents[0].bestSpeed = PlayerPrefs.GetFloat("track03 opponent00 bestSpeed");
        m.inventory[3].items[3].opponents[0].wins = PlayerPrefs.GetInt("track03 opponent00 wins");
        m.inventory[3].items[3].opponents[0].raceCount = PlayerPrefs.GetInt("track03 opponent00 raceCount");
        m.inventory[3].items[3].opponents[0].finalsParticipated = PlayerPrefs.GetInt("track03 opponent00 finalsParticipated");
        m.inventory[3].items[3].opponents[0].finalsWon = PlayerPrefs.GetInt("track03 opponent00 finalsWon");

        m.inventory[3].items[3].opponents[1].bestReaction = PlayerPrefs.GetFloat("track03 opponent01 bestReaction");
        m.inventory[3].items[3].opponents[1].bestET = PlayerPrefs.GetFloat("track03 opponent01 bestET");
        m.inventory[3].items[3].opponents[1].bestSpeed = PlayerPrefs.GetFloat("track03 opponent01 bestSpeed");
        m.inventory[3].items[3].opponents[1].wins = PlayerPrefs.GetInt("track03 opponent01 wins");
        m.inventory[3].items[3].opponents[1].raceCount = PlayerPrefs.GetInt("track03 opponent01 raceCount");
        m.inventory[3].items[3].opponents[1].finalsParticipated = PlayerPrefs.GetInt("track03 opponent01 finalsParticipated");
        m.inventory[3].items[3].opponents[1].finalsWon = PlayerPrefs.GetInt("track03 opponent01 finalsWon");

        m.inventory[3].items[3].opponents[2].bestReaction = PlayerPrefs.GetFloat("track03 opponent02 bestReaction");
        m.inventory[3].items[3].opponents[2].bestET = PlayerPrefs.GetFloat("track03 opponent02 bestET");
        m.inventory[3].items[3].opponents[2].bestSpeed = PlayerPrefs.GetFloat("track03 opponent02 bestSpeed");
        m.inventory[3].items[3].opponents[2].wins = PlayerPrefs.GetInt("track03 opponent02 wins");
        m.inventory[3].items[3].opponents[2].raceCount = PlayerPrefs.GetInt("track03 opponent02 raceCount");
        m.inventory[3].items[3].opponents[2].finalsParticipated = PlayerPrefs.GetInt("track03 opponent02 finalsParticipated");
        m.inventory[3].items[3].opponents[2].finalsWon = PlayerPrefs.GetInt("track03 opponent02 finalsWon");

        // Opponent 3 on track 3, keyed "track03 opponent03" followed by the field name.
        m.inventory[3].items[3].opponents[3].bestReaction = PlayerPrefs.GetFloat("track03 opponent03 bestReaction");
        m.inventory[3].items[3].opponents[3].bestET = PlayerPrefs.GetFloat("track03 opponent03 bestET");
        m.inventory[3].items[3].opponents[3].bestSpeed = PlayerPrefs.GetFloat("track03 opponent03 bestSpeed");
        m.inventory[3].items[3].opponents[3].wins = PlayerPrefs.GetInt("track03 opponent03 wins");
        m.inventory[3].items[3].opponents[3].raceCount = PlayerPrefs.GetInt("track03 opponent03 raceCount");
        m.inventory[3].items[3].opponents[3].finalsParticipated = PlayerPrefs.GetInt("track03 opponent03 finalsParticipated");
        m.inventory[3].items[3].opponents[3].finalsWon = PlayerPrefs.GetInt("track03 opponent03 finalsWon");

        m.inventory[3].items[3].opponents[4].bestReaction = PlayerPrefs.GetFloat("track03 opponent04 bestReaction");
        m.inventory[3].items[3].opponents[4].bestET = PlayerPrefs.GetFloat("track03 opponent04 bestET");
        m.inventory[3].items[3].opponents[4].bestSpeed = PlayerPrefs.GetFloat("track03 opponent04 bestSpeed");
        m.inventory[3].items[3].opponents[4].wins = PlayerPrefs.GetInt("track03 opponent04 wins");
        m.inventory[3].items[3].opponents[4].raceCount = PlayerPrefs.GetInt("track03 opponent04 raceCount");
        m.inventory[3].items[3].opponents[4].finalsParticipated = PlayerPrefs.GetInt("track03 opponent04 finalsParticipated");
        m.inventory[3].items[3].opponents[4].finalsWon = PlayerPrefs.GetInt("track03 opponent04 finalsWon");

        m.inventory[3].items[3].opponents[5].bestReaction = PlayerPrefs.GetFloat("track03 opponent05 bestReaction");
        m.inventory[3].items[3].opponents[5].bestET = PlayerPrefs.GetFloat("track03 opponent05 bestET");
        m.inventory[3].items[3].opponents[5].bestSpeed = PlayerPrefs.GetFloat("track03 opponent05 bestSpeed");
        m.inventory[3].items[3].opponents[5].wins = PlayerPrefs.GetInt("track03 opponent05 wins");
        m.inventory[3].items[3].opponents[5].raceCount = PlayerPrefs.GetInt("track03 opponent05 raceCount");
        m.inventory[3].items[3].opponents[5].finalsParticipated = PlayerPrefs.GetInt("track03 opponent05 finalsParticipated");
        m.inventory[3].items[3].opponents[5].finalsWon = PlayerPrefs.GetInt("track03 opponent05 finalsWon");

        // These last seven reads complete the load; nothing is saved back or deleted, so the older
        // keys remain in PlayerPrefs after Load returns.
        m.inventory[3].items[3].opponents[6].bestReaction = PlayerPrefs.GetFloat("track03 opponent06 bestReaction");
        m.inventory[3].items[3].opponents[6].bestET = PlayerPrefs.GetFloat("track03 opponent06 bestET");
        m.inventory[3].items[3].opponents[6].bestSpeed = PlayerPrefs.GetFloat("track03 opponent06 bestSpeed");
        m.inventory[3].items[3].opponents[6].wins = PlayerPrefs.GetInt("track03 opponent06 wins");
        m.inventory[3].items[3].opponents[6].raceCount = PlayerPrefs.GetInt("track03 opponent06 raceCount");
        m.inventory[3].items[3].opponents[6].finalsParticipated = PlayerPrefs.GetInt("track03 opponent06 finalsParticipated");
        m.inventory[3].items[3].opponents[6].finalsWon = PlayerPrefs.GetInt("track03 opponent06 finalsWon");

    }
}
