/*
 * Runs the game session as a single persistent manager. It starts the services, spawns the track,
 * the player's car and a computer opponent, and runs singleplayer and Photon multiplayer drag
 * races as chains of coroutines. A race steps through GameMode values: waiting for burnout,
 * burnout, prestaged, staged, green, racing and finished. Several checks compare these states by
 * their integer order, so the order of the enum matters. Singleplayer runs startSingleplayerRace,
 * beginSinglePlayerRace and playerCrosslineSingleplayer, with resetSingleplayerRace between
 * rounds; multiplayer runs enterMultiplayerLobby, the accept handshake RPCs, beginMultiplayerRace
 * and playerCrosslineMultiplayer. The shared resetting flag breaks every waiting loop, and engine
 * power is recomputed from the inventory whenever parts, blueprinting or the burnout bonus change.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using Prime31.ZestKit;
using Random = UnityEngine.Random;


/*
 * GameManager.cs
 *
 * Responsible for loading up game data, spawning tracks and vehicles, and running singleplayer and multiplayer races.
 * The gameState variable is used in many scripts to drive the game's state machine.
*/

public class GameManager : Photon.MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; other scripts reach the manager through it, and DontDestroyOnLoad keeps
    /// the object alive across scene loads.
    /// </summary>
    public static GameManager Instance { get; private set; }
    /// <summary>
    /// Local race state. Writes made through setGameState are also sent to the other client in
    /// multiplayer; direct assignments stay local.
    /// </summary>
    public GameMode gameState;
    /// <summary>
    /// The other client's state, as last received by updateNetworkPlayerState or
    /// networkPlayerFinishRace, or forced to finished by the finish-line timeout in
    /// playerCrosslineMultiplayer.
    /// </summary>
    public GameMode networkPlayerState;
    public RaceType gameMode;
    public bool multiplayer;
    public ProjectSettings projectSettings;

    /// <summary>
    /// Index into the current track's opponents array; getOpponent draws a new value in 0 to 6
    /// after a singleplayer win.
    /// </summary>
    [System.NonSerialized]  public int currentOpponentId;
    /// <summary>
    /// Indexed by engine stage (player.upgradeStages[0]). It is set on purchase and cleared again
    /// at every green light, so one purchase covers one race.
    /// </summary>
    [System.NonSerialized]  public bool[] blueprintingPurchasedForEngine = new bool[16]; // keeps track on which engine the blueprinting was purchased for

    public UIManager ui;

    /// <summary>
    /// Every race step drives the light tree, and respawnTrack sends it setPosition, so it has to
    /// be set before Awake reaches respawnTrack.
    /// </summary>
    [HideInInspector]    public lightTree_controller lightTree;

    /// <summary>
    /// Changed only through addCredits and deductCredits, which also refresh the header display.
    /// </summary>
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt       credits;
    public float yellowTime = 1;
    public int handicapLimit = 100;


    public vehicle player;
    public vehicle networkPlayer;
    public opponent Opponent;

    /// <summary>
    /// Indexed by item category. Besides the (int)itemCategory casts, the code reads fixed indexes
    /// 0 to 5, and SelectHighestAvailableUpgrades treats 0 to 2 as the upgrade categories.
    /// </summary>
    public itemType[]  inventory;
    /// <summary>
    /// storeLiveries maps player.liveryId to an item index in the livery category.
    /// </summary>
    public int[]       storeLiveries, storeHelmets;
    /// <summary>
    /// Indexed by engine stage, the same way as blueprintingPurchasedForEngine.
    /// </summary>
    public int[]   blueprintingPrice;
    /// <summary>
    /// Per-track counters indexed by singleplayerSelectedTrack, so only track ids 0 to 3 fit. round
    /// runs from 1 to 4, with 4 the final; level counts finals won and raises opponent difficulty
    /// in refreshOpponentEnginePower.
    /// </summary>
    [System.NonSerialized] public int[] round = new int[4], level = new int[4];

    /// <summary>
    /// Indexed by chassis stage; the distance both cars creep forward during the burnout.
    /// </summary>
    public float[] perChassisBurnoutDistances;
    /// <summary>
    /// Both arrays are indexed by getBestTrackUnlocked().
    /// </summary>
    public int[] prizeWin_MP, prizeLoss_MP;
    public Material[] mipMaps;
    /// <summary>
    /// Set by opponentCrossFinishline; playerCrosslineSingleplayer waits on it before comparing
    /// times.
    /// </summary>
    public bool NPC_finishedRace;
    public bool player_finishedRace;
    public int NPC_wins;

    /// <summary>
    /// CPUprefab is the template; CPUgo is the spawned opponent, which is destroyed and replaced on
    /// each respawn.
    /// </summary>
    public GameObject	CPUprefab, CPUgo;
    public NPC_VehicleController NPCvehicle;
    /// <summary>
    /// Mode 0 uses cam00controller, whose lookForward flag gates the start of a singleplayer race.
    /// </summary>
    public int camMode;
    public bool tiltSteering;
    public bool tutorial;
    /// <summary>
    /// True from race start until the yellow light; the comment at yellow says it drives the
    /// starting-rpm pusher.
    /// </summary>
    public bool clutch;
	[HideInInspector] public bool prestage; 
    public int crashCount;
    /// <summary>
    /// Increased at each singleplayer launch; a value of zero in Awake turns the tutorial on.
    /// </summary>
    public int raceCount;
    public int raceCount_MP;
    public float mipMapBias;

    [HideInInspector] public string fallbackPlayername = "PLAYER0000";
    public float SteeringSensitivity = 1;
    public GameObject track;
    public camController cam;
    /// <summary>
    /// Time.time of the yellow light; reaction time is measured from it.
    /// </summary>
    public float raceBeginTime;
    /// <summary>
    /// Time.time of each car's launch; ET is the finish time minus these values.
    /// </summary>
    public float ETbeginTimePlayer;
    public float ETbeginTimeOpponent;
    public AudioClip buySound;

    // tracking
    [HideInInspector] public int firstofflineRaceCount;
    [HideInInspector] public int firstofflineRaceCount_MP;

    [System.NonSerialized]public AudioSource buyAudio;
    [HideInInspector]  public int lossCount;
    public matchmaker Matchmaker;

    [HideInInspector]	public bool soundOption;
    /// <summary>
    /// Indexed directly by lane id; lanes 1 and 2 are the ones used in races.
    /// </summary>
    [System.NonSerialized] public Transform[] spawnPoint = new Transform[5];
    public bool EverythingUnlockedPurchased;
    /// <summary>
    /// prizeDoublerPurchased makes the doubler re-arm after every race. doublePrizeActive is the
    /// armed state, and raceHasDoubledPrize marks the race whose payouts get doubled.
    /// </summary>
    [System.NonSerialized] public bool prizeDoublerPurchased;
    [System.NonSerialized] public bool doublePrizeActive;
    [System.NonSerialized] public bool raceHasDoubledPrize;

    public AnalyticsManager analyticsManager;
    /// <summary>
    /// Set by the reset paths and cleared when a race begins; the waiting loops in the race
    /// coroutines exit when it is true.
    /// </summary>
    public bool resetting = false;

    /// <summary>
    /// TextMeshPro rich-text tags used in UI strings.
    /// </summary>
    public const string TMP_creditIcon = "<sprite=\"credits icon\" index=0>";
    public const string TMP_redCircleIcon = "<sprite=\"red circle\" index=0>";
    public const string TMP_red = "<#ff0000>";
    public const string TMP_white = "<#ffffff>";

    /// <summary>
    /// Each flag is true while its prestage or stage coroutine is still waiting;
    /// beginSinglePlayerRace polls them.
    /// </summary>
    private bool P1prestaging = false;
    private bool P2prestaging = false;
    private bool P1staging = false;
    private bool P2staging = false;
    public CAM_SmoothFollow cam00controller;

    /// <summary>
    /// Multiplayer accept handshake. Each side sets one flag, and the acceptance that arrives
    /// second calls bothPlayersAccepted.
    /// </summary>
    private bool raceAccepted = false;
    private bool opponentAccepted = false;
    /// <summary>
    /// Keeps startDNFcountdown from being started again while it runs.
    /// </summary>
    private bool DNFcountdown = false;

    /// <summary>
    /// Extra engine power earned in the burnout minigame. It is zeroed at burnout start and added
    /// in refreshPlayerEnginePower.
    /// </summary>
    [HideInInspector] public float burnoutgame_engineBonus;
    /// <summary>
    /// min and max shape the burnout bonus; the two rates are the Lerp factors per physics step for
    /// filling and draining the burnout bar.
    /// </summary>
    public float burnoutgame_minEngineBonus = 0.01f;
    public float burnoutgame_maxEngineBonus = 0.05f;
    public float burnoutgame_increaserate = 0.2f;
    public float burnoutgame_decreaserate = 0.035f;
    /// <summary>
    /// The opponent's part models. CPUchassis is destroyed before each respawn of the opponent's
    /// parts.
    /// </summary>
    private GameObject CPUchassis;
    private GameObject CPUengine;
    private GameObject CPUtire;

    /// <summary>
    /// "N0" adds group separators and drops decimals, so 12345 credits shows as 12,345 in an
    /// English culture.
    /// </summary>
    public string creditsTextAndIcon { get { return TMP_creditIcon + credits.ToString("N0"); } }

    /// <summary>
    /// Raised by makePurchase after a successful store purchase.
    /// </summary>
    public static System.Action OnItemPurchaseSuccessful;

    /// <summary>
    /// Instance and UIManager.Instance are set before the services start. The track is spawned
    /// before the cars, which take their positions from spawnPoint.
    /// </summary>
    void Awake() {
        // Keeps the manager alive through Application.LoadLevel in exitRaceToMainMenu.
        DontDestroyOnLoad(gameObject);
        Prime31.ZestKit.ZestKit.enableBabysitter = true;
        DOTween.Init();
        Instance = this;
        UIManager.Instance = ui;
        PurchaseManager.Init();
        QualityManager.Init();
        GameServices.Init();

        if (Application.isEditor) {
            // A value of -1 lifts the profiler's per-frame sample cap in the editor.
            Profiler.maxNumberOfSamplesPerFrame = -1;
        } else {
           Application.targetFrameRate = 60;   
        }

        buyAudio = gameObject.AddComponent<AudioSource>();
        buyAudio.loop = false;
        buyAudio.playOnAwake = false;
        buyAudio.clip = buySound;
        buyAudio.volume = 1.0f; 

        // Applies one shared mip bias to the main texture of every listed material.
        foreach (Material mat in mipMaps) {
            mat.mainTexture.mipMapBias = mipMapBias;
        }

        Welmenia.SaveSystem.Init();

        Ads.Init();

        analyticsManager.Init();


        /// unlock all tracks
		foreach (Item item in inventory [3].items) { 
			// Every item in inventory[3] is marked owned on each launch, so getBestTrackUnlocked
			// returns the last index of that list.
			item.purchased = true; 
		}

        /// tutorial
        if (raceCount == 0)
            tutorial = true;

		// Sound off mutes everything through the global listener volume rather than through single
		// sources.
		if (soundOption == false)
			AudioListener.volume = 0;
		else
			AudioListener.volume = 1;

        // singleplayerSelectedTrack and currentOpponentId must be valid indexes here, before any
        // race code runs.
        Opponent = inventory[(int)itemCategory.track].items[player.singleplayerSelectedTrack].opponents[currentOpponentId];

        /// repair invalid opponent PRIZE save data
        if (Opponent.wins > Opponent.raceCount)
            Opponent.raceCount = Opponent.wins;
        /// repair playername
        if (player.playername == string.Empty)
            player.playername = this.fallbackPlayername;

        // ui.init runs before the spawns because spawnDummyVehicle calls ui.refreshHelmets.
        ui.init ();
		ui.refreshHelmets();

        respawnTrack(player.singleplayerSelectedTrack);
        spawnDummyVehicle(); // no player-input & resting
		spawnCPUvehicle(); // no player-input & resting
		cam.activateMainMenuCamera();
		gameState = GameMode.mainmenu;

		// Lanes 0 and 2 both become right (2) and lane 1 becomes left; other values are left as
		// they are. The dummy car was already spawned above at the old lane's spawn point.
		switch (player.laneId) {
		case 0:
			setLaneRight ();
			break;
		case 1:
			setLaneLeft ();
			break;
		case 2:
			setLaneRight ();
			break;
		}
    }


    
	/// <summary>
	/// For each of categories 0 to 2, the last purchased index wins. For example, purchased stages
	/// 0, 1 and 4 select stage 4.
	/// </summary>
	public void SelectHighestAvailableUpgrades () {
		for (int i = 0; i < 3; i++) {
			for (int j = 0; j < inventory[i].items.Length;j++) {
				if (inventory [i].items [j].purchased) {
					player.upgradeStages [i] = j;
				}
			}
		}
	}

    /// <summary>
    /// Started at the yellow light. After 0.2 s the opponent's lane goes green, while a
    /// disqualified player's lane gets no green.
    /// </summary>
    IEnumerator greenLightsTimer() {
        yield return new WaitForSeconds(0.2f);
        lightTree.greenlight(getOpponentLane());
        lightTree.yellowOff();
        if (player.isDisqualified)
            yield break;
        lightTree.greenlight(getPlayerLane());
    }

	/// <summary>
	/// Leaves a race for the main menu. It loads the "menu" scene, then rebuilds the resting track,
	/// dummy car and CPU car and reopens the main menu.
	/// </summary>
	public IEnumerator exitRaceToMainMenu () {

        // Quitting mid-race restarts that track's series at round 1.
        if (gameState == GameMode.racing)
            round[player.singleplayerSelectedTrack] = 1;

		gameState = GameMode.mainmenu;
		networkPlayerState = GameMode.mainmenu;

		Matchmaker.cancelMatchmaker();
		Resources.UnloadUnusedAssets ();

        //wait for the disconnect from photon if previous race was multiplayer
        if (gameMode == RaceType.multiplayer) {
            // wait until we are disconnected before changing level.
            while (PhotonNetwork.connectionState != ConnectionState.Disconnected) {
                // Polls once per frame with no time limit, so the scene does not load until Photon
                // reports Disconnected.
                Debug.Log("waiting for photon to disconnect. ConnectionState: " + PhotonNetwork.connectionState);
                yield return null;
            }
        }
		// Set before the respawns below so the lane and power helpers use singleplayer values.
		gameMode = RaceType.singleplayer;
		Application.LoadLevel ("menu");
        while (Application.isLoadingLevel)
            yield return null;

		gameState = GameMode.mainmenu;
		networkPlayerState = GameMode.mainmenu;

        // respawnTrack also stores the track id and repositions the light tree.
        respawnTrack(player.singleplayerSelectedTrack);
        Welmenia.SaveSystem.HardSave();
		despawnCPUvehicle ();
		spawnCPUvehicle (); // resting
		despawnPlayerVehicle ();
        spawnDummyVehicle(); // resting & noinput
        ui.HUDMenu.Close();
        UIManager.Instance.racingStatsMenu.Close();
		ui.mainMenu.Open();
		ui.HUDmessages.SetActive (false);
		cam.activateMainMenuCamera();
        // Ends every coroutine running on this manager, including any race or burnout loop that is
        // still waiting.
        StopAllCoroutines();
	}

    /// <summary>
    /// Timed wait that checks resetting each frame. With timeout 0.3 started at time 10, it returns
    /// at 10.3, or on the first frame that resetting is true.
    /// </summary>
    IEnumerator WaitForSecondsEscapeOnReset(float timeout) {
        timeout = timeout + Time.time;
        while (Time.time < timeout) {
            if (resetting)
                Debug.Log("breaking yield-loop for restart!!");
            if (resetting)
                break;
            // Yielding WaitForSeconds(deltaTime) checks the flag about once per frame.
            yield return new WaitForSeconds(Time.deltaTime);
        }
    }

    /// <summary>
    /// Arms the doubler for the next race and hides its button.
    /// </summary>
    public void EnableDoublePrizeMoney() {
        doublePrizeActive = true;
        UIManager.Instance.HUDMenu.doublePrizeBtn.Hide();
        UIManager.Instance.header.Refresh();
    }

    /// <summary>
    /// Called at race start. A one-off activation is used up here, a purchased doubler stays armed,
    /// and the race is marked for doubled payouts.
    /// </summary>
    public void TryUseDoublePrizeThisRace() {
        if (doublePrizeActive) {
            if (!prizeDoublerPurchased)
                doublePrizeActive = false;
            raceHasDoubledPrize = true;
        }
    }

    /// <summary>
    /// Clears the per-race mark and re-arms a purchased doubler for the next race.
    /// </summary>
    void ResetPrizeDoubler() {
        raceHasDoubledPrize = false;
        if (prizeDoublerPurchased) {
            EnableDoublePrizeMoney();
        }
    }

	/// <summary>
	/// Prepares the next singleplayer round on the same track after a result and leaves the game in
	/// tapToContinue; beginSinglePlayerRace then starts the round.
	/// </summary>
	public void resetSingleplayerRace () {
        // Makes any waiting race coroutine exit; beginSinglePlayerRace clears the flag again.
        resetting = true;
        clutch = false;
        player.controller.input = false;
        if (camMode == 0) cam00controller.LookAtForward();
		player_finishedRace = false;
		NPC_finishedRace = false;
        lightTree.reset();
        player.controller.flameLight.GetComponent<Light>().intensity = 0;
        player.controller.flames.transform.localScale = Vector3.zero;
        player.RT = 0;

        /// reset UI
        ui.SetBurnoutBar(0);
        // Each car is returned by its own coroutine, which runs alongside the rest of this method.
        StartCoroutine(player.controller.resetVehicle(0));
        spawnUpgrades_localPlayer(player.upgradeStages);
        gameState = GameMode.tapToContinue;
        
        /// prizeDoubler
        ResetPrizeDoubler();

        // reset NPC
        StartCoroutine(NPCvehicle.resetVehicle(0));
        NPCvehicle.setDifficulty();
        NPCvehicle.SetupGears();

        /// assign a new npc if the player won the last race
        if (player.hasWon)
        {
            // Round progression: winning round 2 moves to round 3 against a new random opponent.
            // Losing keeps the opponent and restarts at round 1. Winning round 4, the final, gives
            // 5, which the check below wraps back to 1.
            Opponent = getOpponent(); /// set opponent for new track, round and level
            /// repair invalid opponent PRIZE save data
            if (Opponent.wins > Opponent.raceCount)
                Opponent.raceCount = Opponent.wins;
            round[player.singleplayerSelectedTrack] += 1;
        }
        if (!player.hasWon)
            round[player.singleplayerSelectedTrack] = 1; /// reset round but keep npc to repeat race once

        /// reset round if player was disqualified
        if (player.isDisqualified)
            round[player.singleplayerSelectedTrack] = 1;
        /// lastRace was FINAL, so reset track round.
        if (round[player.singleplayerSelectedTrack]> 4)
            round[player.singleplayerSelectedTrack] = 1;

        // Started after the round and opponent are updated, so the info shows the coming race.
        StartCoroutine(ui.showRaceInfo_SP_start());

        // reset player
        player.hasWon = false;
        player.wonFinal = false;
        player.isDisqualified = false;

        /// resets opponent enginepower
        refreshOpponentEnginePower();
        // The opponent's power is rerolled and its parts respawned, because the opponent may be
        // new.
        spawnUpgrades_NPC();

    }




    /// <summary>
    /// Opens a singleplayer race on trackID. It shows loading, swaps the track, picks the opponent
    /// and respawns both cars with the driving camera; the race itself starts later in
    /// beginSinglePlayerRace.
    /// </summary>
    public IEnumerator startSingleplayerRace (int trackID) {
        ResetPrizeDoubler();
        gameMode = RaceType.singleplayer;
        UIManager.Instance.loadingMenu.Open();
        // The half-second wait lets the loading menu appear before the spawns.
        yield return new WaitForSeconds(0.5f);

        ui.tracksMenu.Close();
		respawnTrack (trackID);
		ui.HUDMenu.Open();
        ui.SetBurnoutBar(0);

        //select the npc for this track
        Opponent = inventory[(int)itemCategory.track].items[trackID].opponents[currentOpponentId];

        StartCoroutine(ui.showRaceInfo_SP_start());
        if (tutorial)
        {
            UIManager.Instance.racingStatsMenu.tutorialA.SetActive(true);
        }
        ui.header.OpenInRacingMode();

        // Opponent is assigned above first, because spawnCPUvehicle reads it for power and parts.
        despawnCPUvehicle();
		spawnCPUvehicle();
		despawnPlayerVehicle();
		SpawnSingleplayerVehicle ();
		cam.activateDrivingCamera();
        Welmenia.SaveSystem.SoftSave();

    }
		

    /// <summary>
    /// Spawns the idle player car shown behind the main menu at the lane's spawn point; every path
    /// returns true.
    /// </summary>
    bool spawnDummyVehicle () {  /// used in MAIN MENU
		int laneId = player.laneId;

		// Lane 0 only logs a warning; the car still spawns at spawnPoint[0].
		if (laneId == 0)
			Debug.Log ("WARNING: player lane is 0");

		Vector3 spawnPos = spawnPoint [laneId].position;
		Quaternion spawnRot = spawnPoint [laneId].rotation;
		player.go = (GameObject) Instantiate (Resources.Load<GameObject> ("Vehicles/Bases/sp player"), spawnPos, spawnRot);

		player.go.name = "SPAWN: dummy dragster";
		player.controller = player.go.GetComponent<vehicleControllerScript> ();
		player.controller.setupAsDummyCar ();
		player.soundContrllr = player.go.GetComponent<soundController> ();
		player._crashController = player.go.GetComponent<CrashController> ();
		// Parts are spawned after player.go and controller are stored, because
		// spawnUpgrades_localPlayer parents to the car and sets the livery through the controller.
		spawnUpgrades_localPlayer (player.upgradeStages);
		ui.refreshHelmets ();

		return true;
	}
		

	/// <summary>
	/// Same spawn as the dummy car, but with the singleplayer driving setup and its finish line
	/// set.
	/// </summary>
	void SpawnSingleplayerVehicle () {  /// used for Singleplayer Spawning
		int laneId = player.laneId;

		if (laneId == 0)
			Debug.Log ("WARNING: player lane is 0");

		Vector3 spawnPos = spawnPoint [laneId].position;
		Quaternion spawnRot = spawnPoint [laneId].rotation;
		player.go = (GameObject) Instantiate (Resources.Load<GameObject> ("Vehicles/Bases/sp player"), spawnPos, spawnRot);

		player.go.name = "singlePlayer dragster";
		player.controller = player.go.GetComponent<vehicleControllerScript> ();
		StartCoroutine(player.controller.setupAsSingleplayer());
		player.soundContrllr = player.go.GetComponent<soundController> ();
		player._crashController = player.go.GetComponent<CrashController> ();
		spawnUpgrades_localPlayer (player.upgradeStages);
		player.controller.setFinishLine();
		ui.refreshHelmets ();
	}


	/// <summary>
	/// Spawns the idle opponent car in the lane opposite the player. NPCvehicle is assigned before
	/// refreshOpponentEnginePower and spawnUpgrades_NPC, because both read it.
	/// </summary>
	public void spawnCPUvehicle () {  /// resting / noinput
		
		int laneId = getOpponentLane();
		Vector3 spawnPos = spawnPoint [laneId].position;
		Quaternion spawnRot = spawnPoint [laneId].rotation;

		CPUgo = (GameObject)Instantiate (CPUprefab, spawnPos, spawnRot);
		CPUgo.name = "SPAWN: NPC dragster";

		NPCvehicle = CPUgo.GetComponent<NPC_VehicleController> ();
        NPCvehicle.init();
        NPCvehicle.setFinishLine();
        NPCvehicle.sp = spawnPoint [laneId];
		NPCvehicle.setDifficulty ();
        refreshOpponentEnginePower();
        spawnUpgrades_NPC();
    }



	void despawnPlayerVehicle () {
		Destroy (player.go);
	}
	/// <summary>
	/// Guarded so it can be called when no opponent car exists.
	/// </summary>
	public void despawnCPUvehicle () {
		if (CPUgo != null)
			Destroy (CPUgo);
	}


	/// <summary>
	/// Finishes a singleplayer race once the player's car crosses the line. It waits for the
	/// opponent, decides the winner by total time, updates records, pays prize money and saves.
	/// </summary>
	public IEnumerator playerCrosslineSingleplayer(){
        player.controller.input = false;
        // A disqualified player loses outright, with no ET, no records and no prize.
        if (player.isDisqualified)
        {
            player_finishedRace = true;

            // Waits for opponentCrossFinishline with no time limit.
            while (!NPC_finishedRace)
                yield return null;

            Opponent.wins += 1;
            if (round[player.singleplayerSelectedTrack] == 4)
            {
                Opponent.finalsWon += 1;
            }

            StartCoroutine(ui.showRaceInfo_SP_endOfRace());
            yield break;
        }
        else
        {
            player_finishedRace = true;
            // ET runs from the player's launch; RT is added separately below.
            player.ET = Time.time - ETbeginTimePlayer;
            while (!NPC_finishedRace)
                yield return null;
            //break ties between identical ETs
            if (player.ET == Opponent.ET)
            {
                // Only exact ET ties are adjusted, by making the opponent 0.001 to 0.005 s slower;
                // equal total times still go to the player through the <= test.
                var randomOffset = Random.Range(0.001f, 0.005f);
                Debug.Log("****ET's are the same. Adding " + randomOffset.ToString("0.000f"));
                Opponent.ET += randomOffset;
            }

            // Example: ET 6.200 and RT 0.150 give TT 6.350. An opponent with ET 6.100 and reaction
            // 0.300 totals 6.400, so the player wins despite the slower ET.
            player.TT = player.ET + player.RT;
            Opponent.TT = Opponent.ET + Opponent.reaction;

            if (player.TT <= Opponent.TT)
                player.hasWon = true;
            else
                player.hasWon = false;

            if (player.hasWon) /// CASE PLAYER WON
            {  
                // Any win clears the loss streak.
                lossCount = 0;
                player.wins += 1;
                // Round 4 is the final. Winning it raises the track level, which makes later
                // opponents stronger in refreshOpponentEnginePower.
                if (round[player.singleplayerSelectedTrack] == 4)
                {
                    player.wonFinal = true;
                    player.soundContrllr.winFinal();
                    player.finalsWon += 1;
                    level[player.singleplayerSelectedTrack] += 1;
                }
            }
            else /// CASE PLAYER LOST
            {  
                lossCount += 1;
                Opponent.wins += 1;
                if (round[player.singleplayerSelectedTrack] == 4)
                {
                    Opponent.finalsWon += 1;
                }
            }

            /// update reactiontime records
            if ((Opponent.reaction < Opponent.bestReaction) || (Opponent.bestReaction == 0))
                Opponent.bestReaction = Opponent.reaction;
            /// update ET records
            if ((Opponent.ET < Opponent.bestET) || (Opponent.bestET == 0))
                Opponent.bestET = Opponent.ET;
            // In these record checks a stored 0 counts as no record yet, so the first value is
            // taken.
            Opponent.speed = NPCvehicle.maxSpeed;
            /// update SPEED records
            if ((Opponent.speed > Opponent.bestSpeed) || (Opponent.bestSpeed == 0))
                Opponent.bestSpeed = Opponent.speed;

            // Writes the updated Opponent back into the track's opponent slot so the roster keeps
            // its stats.
            inventory[(int)itemCategory.track].items[player.singleplayerSelectedTrack].opponents[currentOpponentId] = Opponent;


            /// get player MPH
            player.MPH = player.controller.maxSpeed;

            /// update ET records
            if (player.ET < player.bestET || player.bestET == 0)
            {
                // The ui.newBest flags tell the end-of-race screen which records were beaten.
                player.bestET = player.ET;
                ui.newBestET = true;
            }
            /// update RT records
            if (player.RT < player.bestRT || player.bestRT == 0)
            {
                player.bestRT = player.RT;
                ui.newBestRT = true;
            }
            /// update MPH records
            if (player.MPH > player.bestMPH || player.bestMPH == 0)
            {
                player.bestMPH = player.MPH;
                ui.newBestSPD = true;
            }

            /// update first offline
            if (player.RT < Opponent.reaction)
            {
                // Counts races where the player reacted faster than the opponent.
                player.firstoffline += 1;
            }

            InterstitialAds.AttemptDownload();

            ui.refreshBlueprintingUI();
            StartCoroutine(ui.showRaceInfo_SP_endOfRace());

            if (player.hasWon)
            {
                // Coin and cash-register sounds play 0.8 s apart, louder for a final win. With
                // sound on, the payout below comes 0.8 s later.
                if (soundOption == true)
                {
                    float winVolume = 0.75f;
                    if (player.wonFinal) winVolume = 1;

                    AudioController.Play("Coins27", winVolume, 0, 0);
                    yield return new WaitForSeconds(0.8f);
                    AudioController.Stop("Coins27");
                    AudioController.Play("Cash Register", winVolume, 0, 0);
                }

                // The win prize is indexed by the current round, 1 to 4; for example, round 3
                // reads prizemoney[3]. Index 5 is used for the loss prize below.
                int prizeMoney = inventory[(int)itemCategory.track].items[player.singleplayerSelectedTrack].prizemoney[round[player.singleplayerSelectedTrack]];
                //Is prize doubler purchased and activated?
                if (Instance.raceHasDoubledPrize) 
                    prizeMoney *= 2;

                addCredits(prizeMoney);
                ui.header.AddCreditsAnim(prizeMoney);
            }
            if (!player.hasWon)
            {
                // A loss still pays prizemoney[5], which is also doubled when the race is marked.
                int prizeMoney = inventory[(int)itemCategory.track].items[player.singleplayerSelectedTrack].prizemoney[5];
                //Is prize doubler purchased and activated?
                if (Instance.raceHasDoubledPrize)
                    prizeMoney *= 2;
                
                addCredits(prizeMoney);
                ui.header.AddCreditsAnim(prizeMoney);
            }


            //hint logic
            if (gameMode == RaceType.singleplayer)
            {
                ui.refreshHints();
            }

        }
        /// write save data to the file-system
        Welmenia.SaveSystem.EnableCloudSaving();
        // Saving waits 0.2 s. A won final is hard-saved; every other result is soft-saved.
        yield return new WaitForSeconds(0.2f);
        if (player.wonFinal)
            Welmenia.SaveSystem.HardSave();
        else
            Welmenia.SaveSystem.SoftSave();

        GameServices.Submit();
    }


	/// <summary>
	/// Called when the opponent crosses the line. It sets the opponent's ET from its launch time
	/// and releases the wait in playerCrosslineSingleplayer.
	/// </summary>
	public void opponentCrossFinishline () {
		Opponent.ET = Time.time - ETbeginTimeOpponent;
		NPC_finishedRace = true;
	}


	/// <summary>
	/// Lights the player's prestage bulb after a random 0.5 to 2.5 s and moves the state to
	/// prestaged. A reset cuts the wait short, but the bulb and state still change afterwards.
	/// </summary>
	IEnumerator prestagePlayer(){
		P1prestaging = true;

        int laneId = player.laneId;
        float delay = UnityEngine.Random.Range (0.5f, 2.5f);
        yield return StartCoroutine(WaitForSecondsEscapeOnReset(delay));

        lightTree.prestageLane (laneId);
        P1prestaging = false;
        setGameState(GameMode.prestaged);
	}
	/// <summary>
	/// The opponent's prestage uses a wider 0 to 3.5 s delay and leaves the game state alone.
	/// </summary>
	IEnumerator prestageOpponent() {
		P2prestaging = true;

        int laneId = getOpponentLane();
		float delay = Random.Range(0f, 3.5f); 
        yield return StartCoroutine(WaitForSecondsEscapeOnReset(delay));

        lightTree.prestageLane (laneId);
		P2prestaging = false;
	}

	/// <summary>
	/// Same pattern for staging, with a 0.7 to 2 s delay, ending in the staged state.
	/// </summary>
	IEnumerator stagePlayer(){
		P1staging = true;

        int laneId = player.laneId;
        float delay = UnityEngine.Random.Range (0.7f, 2f);
        yield return StartCoroutine(WaitForSecondsEscapeOnReset(delay));

        lightTree.stageLane (laneId);
        P1staging = false;
        setGameState(GameMode.staged);
	}

	/// <summary>
	/// Opponent staging uses the same delay range and leaves the game state alone.
	/// </summary>
	IEnumerator stageOpponent() {
		P2staging = true;

        int laneId = getOpponentLane();
        float delay = Random.Range(0.7f, 2f);
        yield return StartCoroutine(WaitForSecondsEscapeOnReset(delay));

        lightTree.stageLane (laneId);
		P2staging = false;
	}


	/// <summary>
	/// Runs a singleplayer round from first tap to launch. It waits for the camera and the first
	/// throttle, runs the burnout (which starts the prestage coroutines), stages both cars, shows
	/// yellow and green, and measures the player's reaction time. A reset ends it at the next wait.
	/// </summary>
	public IEnumerator beginSinglePlayerRace () {
        gameState = GameMode.waitingForBurnout;

        resetting = false;
        // clutch stays true until the yellow light.
        clutch = true;

        lightTree.reset ();        
        /// wait until player is in position
        if (camMode == 0) {
            // Waits for the follow camera to finish turning forward.
            while (cam00controller.lookForward)
            {
                if (resetting)
                    yield break;
                yield return null;
            }
        } else {
            yield return StartCoroutine(WaitForSecondsEscapeOnReset(0.3f));
        }
        // Input is enabled only now, so throttle before this point has no effect here.
        player.controller.input = true;


        // The first throttle press starts the burnout.
        while (player.controller.throttle == 0) {
            if (resetting)
                yield break;
            yield return null;
        }
        /// burnout
        gameState = GameMode.burnout;
        yield return (StartCoroutine(doLocalPlayerBurnout()));
        ///wait until both vehicles are prestaged
        while (P1prestaging || P2prestaging) {
            if (resetting)
                yield break;
            yield return null;
        }

        // Set directly, without setGameState; in singleplayer no RPC would be sent either way.
        gameState = GameMode.prestaged;
        // Both stage coroutines run in parallel, and the loop below waits for the slower one.
        StartCoroutine(stagePlayer());
        StartCoroutine(stageOpponent());

        while (P1staging || P2staging) {
            if (resetting)
                yield break;
            yield return null;
        }
        gameState = GameMode.staged;
        // A 0.3 s pause after both cars are staged, before the yellow light.
        yield return StartCoroutine(WaitForSecondsEscapeOnReset(0.3f));

        //Yellow-Lights - Racing about to begin
        lightTree.yellow();
        // raceBeginTime is taken at yellow, and greenLightsTimer shows green 0.2 s later.
        StartCoroutine(greenLightsTimer());
        clutch = false; //this flag turns off the starting-rpm pusher
        raceBeginTime = Time.time;

        setGameState(GameMode.green);
        //Disable the ability to blueprint
        disableBlueprinting();

        //player already on the throttle at green is a red light DQ
        if (player.controller.throttle > 0) {
            // The method returns before launch, so no RT is taken and raceCount does not increase.
            player.isDisqualified = true;
            UIManager.Instance.header.DQ(HeaderMenuController.DQTYPE.REDLIGHT);
            lightTree.redlight(getPlayerLane());
            setGameState(GameMode.racing);
            yield break;
        } else {
            // Waits with no time limit for the launch press.
            while (player.controller.throttle == 0) {
                if (resetting) yield break;
                yield return null;
            }
            setGameState(GameMode.racing);
        }

        /// player accelerated after green, so RT is the time since raceBeginTime
        player.RT = Time.time - raceBeginTime;
        // RT counts from yellow, not green. For example, yellow at 20.00 s and throttle at 20.45 s
        // give RT 0.45, and the ET clock starts at 20.45.
        ETbeginTimePlayer = Time.time;
        ui.updatePlayerScoreboard(player.RT);
        player.soundContrllr.takeOff ();
        player.controller.launch ();

        raceCount++;
        // The opponent's race count rises here, before the result, which is why the wins repair
        // follows.
        Opponent.raceCount++;
        /// repair invalid opponent PRIZE save data
        if (Opponent.wins > Opponent.raceCount)
            Opponent.raceCount = Opponent.wins;
        /// count final participations
        if (round[player.singleplayerSelectedTrack] == 4) {
            // A round-4 race counts as a final appearance for both drivers.
            player.finalsParticipated += 1;
            Opponent.finalsParticipated += 1;
        }

        firstofflineRaceCount += 1;
	}

	/// <summary>
	/// In multiplayer, a pause in any state ordered after matchmaking counts as an ongoing race and
	/// triggers a reset with a delayed UI. Singleplayer pauses are ignored here.
	/// </summary>
	void OnApplicationPause (bool pause) {
		if (gameMode == RaceType.multiplayer) {
			if (localGameStateIndex () == (int)GameMode.matchmaking)
				Debug.Log ("paused during matchmaking");
			/// when paused durring MP session
			else if (localGameStateIndex () > (int)GameMode.matchmaking) {
				Debug.Log ("paused during a race so triggering multiplayer-reset");
				resetMultiplayerRace (true);
			}
		}
	}

	/// this gets used to go from MAIN MENU to a MULTIPLAYER lobby
	public void enterMultiplayerLobby () {
		// Switches to multiplayer before the reset so prizes, lanes and power use multiplayer
		// values. The singleplayer cars are removed, and resetMultiplayerRace starts matchmaking.
		gameMode = RaceType.multiplayer;
        ResetPrizeDoubler();
        ui.tracksMenu.Close();
		despawnCPUvehicle ();
		Destroy (player.go);
		resetMultiplayerRace (false);
	}

	/// sends the local player's data to the other players in the room
	public void init_networkplayer () {
		int winsPercent = ui.GetWinsPercent (raceCount_MP, player.wins_MP);
		// OthersBuffered keeps the RPC in the room, so a player who joins later still receives it.
		photonView.RPC ("init_local_MP_race", PhotonTargets.OthersBuffered, player.MP_trackID, player.laneId, player.playername, player.bestET_MP, player.bestMPH_MP, player.wins_MP, (float)winsPercent);
	}

	/// receives the network player's data and spawns the local multiplayer vehicle
	[PunRPC] 
	void init_local_MP_race (int trackID, int lane, string newName, float bestET, float bestMPH, int wins, float winsPercent) {
		// The master keeps its own lane. The other client takes the lane opposite the sender's and
		// adopts the sender's track: a sender on lane 1 puts this client on lane 2, and any other
		// sender lane gives lane 1.
		if (PhotonNetwork.isMasterClient) {
			player.laneMP = player.laneId;
		} else {
			// An out-of-range track id from the other client is ignored, so no race is set up from
			// it.
			if (trackID < 0 || trackID >= inventory [(int)itemCategory.track].items.Length)
				return;
			if (lane == 1) {
				player.laneMP = 2;
			} else {
				player.laneMP = 1;
			}
			player.MP_trackID = trackID;
		}

		// resetMultiplayerRaceEnumerator destroys this track before the next match.
		track = (GameObject)Instantiate (inventory [(int)itemCategory.track].items [player.MP_trackID].prefab);
		lightTree.SendMessage ("setPosition", camMode);

		networkPlayer.playername = newName;
		networkPlayer.bestET = bestET;
		networkPlayer.bestMPH = bestMPH;
		networkPlayer.wins = wins;
		networkPlayer.winsPercent = (int)winsPercent;
		Vector3 spawnPos = spawnPoint [player.laneMP].position;
		Quaternion spawnRot = spawnPoint [player.laneMP].rotation;

		// Networked instantiation from a Resources prefab, so the other client sees this car.
		player.go = PhotonNetwork.Instantiate ("Vehicles/Bases/mp player", spawnPos, spawnRot, 0);
		player.controller = player.go.GetComponent<vehicleControllerScript> ();
		StartCoroutine(player.controller.setupAsMultiplayerLocal());
		player.soundContrllr = player.go.GetComponent<soundController> ();
		player._crashController = player.go.GetComponent<CrashController> ();

		spawnUpgrades_localPlayer (player.upgradeStages);
		player.controller.setFinishLine();
		player.controller.input = false;
		// tapToContinue is also sent to the other client.
		setGameState (GameMode.tapToContinue);

		/// dynamic camera reset for multiplayer
		cam.multiplayerCam.setStationary();
		StartCoroutine(ui.showRaceInfo_MP_readyToRace());
	}

	/// <summary>
	/// Local half of the accept handshake; whichever acceptance arrives second starts
	/// bothPlayersAccepted.
	/// </summary>
	public void youAcceptedRace () {
		raceAccepted = true;
		ui.activateAcceptLight (getPlayerLane ());
		if (opponentAccepted == true)
			bothPlayersAccepted ();
		// Sent even after both sides have accepted, so the other client also reaches
		// bothPlayersAccepted.
		photonView.RPC ("opponentAcceptedRace", PhotonTargets.Others);
	}

	[PunRPC] void opponentAcceptedRace () {
		opponentAccepted = true;
		ui.activateAcceptLight (getOpponentLane ());
		if (raceAccepted == true)
			bothPlayersAccepted ();
	}

	/// <summary>
	/// Clears the handshake flags for the next match and moves to waitingForBurnout, which is
	/// broadcast.
	/// </summary>
	void bothPlayersAccepted () {
		raceAccepted = false;
		opponentAccepted = false;
		setGameState (GameMode.waitingForBurnout);

		/// dynamic camera change
		cam.multiplayerCam.startSlowTweening();
		StartCoroutine(ui.bothPlayersAccepted());
	}

	/// <summary>
	/// The rejecting side tells the other client first, then both return to matchmaking.
	/// </summary>
	public void raceRejected () {
		photonView.RPC ("youWereRejected", PhotonTargets.Others);
		resetMultiplayerRace (false);
	}

	[PunRPC] void youWereRejected () {
		resetMultiplayerRace (false);
	}

	/// <summary>
	/// Wrapper that lets UI buttons and RPCs start the reset coroutine.
	/// </summary>
	public void resetMultiplayerRace (bool UIisDelayed) {
		StartCoroutine(resetMultiplayerRaceEnumerator(UIisDelayed));
	}

	/// <summary>
	/// Returns to matchmaking. It clears race results and flags, removes the track, picks a random
	/// track and restarts the matchmaker; resetting stays true until beginMultiplayerRace clears
	/// it.
	/// </summary>
	IEnumerator resetMultiplayerRaceEnumerator (bool UIisDelayed) {
        gameState = GameMode.matchmaking;
        networkPlayerState = GameMode.matchmaking;

        //Reset prize double mulitplayer flag for next race
        ResetPrizeDoubler();

        resetting = true;

        ui.ShowRaceInfo_MP_matchmaking(UIisDelayed);
        // The half-second wait gives the matchmaking UI time to show before the camera switch and
        // cleanup.
        yield return new WaitForSeconds(0.5f);

        /// switch to the multiplayer camera
        cam.activeMultiplayerCam();

        if (track != null)
            Destroy(track);

        cam00controller.LookAtForward();

        clutch = false;
        /// disable input if a vehicle is still around
        if (player.controller != null)
        {
            player.controller.input = false;
        }

        player_finishedRace = false;
        NPC_finishedRace = false;
        ui.SetBurnoutBar(0);
        player.hasWon = false;
        player.isDisqualified = false;
        DNFcountdown = false;
        raceAccepted = false;
        opponentAccepted = false;
        networkPlayer.ET = 0;
        networkPlayer.RT = 0;
        networkPlayer.TT = 0;
        networkPlayer.MPH = 0;
        networkPlayer.isDisqualified = false;
        networkPlayer.helmetId = 4;

        /// pick a random track for the next race
        player.MP_trackID = Random.Range(0, inventory[(int)itemCategory.track].items.Length);
        // Any earlier matchmaker coroutines are stopped before a new search starts; the int
        // Random.Range above excludes its upper bound, so every track index can be drawn.
        Matchmaker.StopAllCoroutines();
        Matchmaker.StartMatchmaker();

    }

    /// <summary>
    /// Runs a multiplayer start. It waits for the burnout press with an autostart, runs the
    /// burnout, syncs prestage and stage with the other client through networkPlayerState, shows
    /// the lights, handles red-light and DNF cases, and launches the car.
    /// </summary>
    public IEnumerator beginMultiplayerRace()
    {
        Debug.Log("beginMultiplayerRace");
        // Uses up a one-off doubler for this race; the next reset re-arms a purchased one.
        TryUseDoublePrizeThisRace();
        resetting = false;
        clutch = true;

        lightTree.reset();

        player.controller.input = true;

        // Example: called at t = 100 s, the countdown shows at 102 s, and the burnout starts by
        // itself at 107 s if the player never presses.
        var countdownBeginTime = Time.time + 2f;
        var autostartTime = countdownBeginTime + 5f;
        bool timedout = false;

        //wait for the player to start the burnout, autostart after a timeout
        if (player.controller != null)
        {
            while (player.controller.throttle == 0)
            {
                if (resetting || player.controller == null)
                    yield break;

                // Shows the opponent's prestage bulb as soon as its state is past burnout.
                if (networkGameStateIndex() > (int)GameMode.burnout)
                    lightTree.prestageLane(getOpponentLane());

                var time = Time.time;
                if (time > countdownBeginTime && timedout == false)
                {
                    timedout = true;
                    StartCoroutine(ui.burnoutCountdown());
                }
                if (time > autostartTime)
                    break;

                yield return null;
            }
        }
        else
            yield break;
        
        ui.hideFeedback();

        /// start the camera tween for the burnout
        cam.multiplayerCam.startNormalTweening();
        //do the burnout
        yield return (StartCoroutine(doLocalPlayerBurnout()));

        //wait until the local player is prestaged
        while (localGameStateIndex() < (int)GameMode.prestaged)
        {
            if (resetting) yield break;
            yield return null;
        }

        //Prestage Lights are set manually
        lightTree.prestageLane(getPlayerLane());

        //wait for opponent prestage
        while (networkGameStateIndex() < (int)GameMode.prestaged)
        {
            if (resetting) yield break;
            yield return null;
        }

        //Client can show prestage lights at the same time
        lightTree.prestageLane(getOpponentLane());

        cam.multiplayerCam.startFastTweening();

        //wait for stage lights
        yield return StartCoroutine(WaitForSecondsEscapeOnReset(Random.Range(2f, 2f)));
        // Random.Range(2f, 2f) always yields 2, so the player stages a fixed 2 s after both cars
        // are prestaged.
        lightTree.stageLane(getPlayerLane());

        setGameState(GameMode.staged);

        //wait for opponent to STAGE if he did not do so yet
        while (networkGameStateIndex() < (int)GameMode.staged)
        {
            if (resetting) yield break;
            yield return null;
        }

        //Client can show stage lights at the same time
        lightTree.stageLane(getOpponentLane());


        //Yellow-Lights - Racing about to begin
        yield return (StartCoroutine(WaitForSecondsEscapeOnReset(0.4f)));
        // Yellow comes 0.4 s after both cars are staged, then follows the same green-light steps
        // as singleplayer.
        lightTree.yellow();
        StartCoroutine(greenLightsTimer());
        clutch = false; //this flag turns off the starting-rpm pusher
        raceBeginTime = Time.time;

        setGameState(GameMode.green);
        //Disable the ability to blueprint
        disableBlueprinting();

        //red light if the player pressed the gas before green
        if (player.controller != null)
        {
            // Any throttle at the green-light moment is a red light; broadcasting racing lets the
            // other client move on.
            if (player.controller.throttle > 0)
            {
                player.isDisqualified = true;
                UIManager.Instance.header.DQ(HeaderMenuController.DQTYPE.REDLIGHT);
                lightTree.redlight(getPlayerLane());
                setGameState(GameMode.racing);
                yield break;
            }
        }
        else
            yield break;

        //DNF COUNTDOWN -Player did not respond to green in time
        if (player.controller != null)
        {
            // Waits for launch. If the other client has already finished, one DNF countdown is
            // started, which disqualifies the player if they still have not launched.
            while (player.controller.throttle == 0 && !player.isDisqualified)
            {
                if (resetting || player.controller == null)
                    yield break;

                if (networkGameStateIndex() == (int)GameMode.finished)
                    if (DNFcountdown == false)
                        StartCoroutine(startDNFcountdown());

                yield return null;
            }
        }
        else
            yield break;
        // A DNF disqualification set by the countdown ends the start without a launch.
        if (player.isDisqualified)
            yield break;

        setGameState(GameMode.racing);
        ui.hideFeedback();
        DNFcountdown = false;

        // One timestamp serves both RT and the ET start. Example: yellow at 50.0 and launch at
        // 50.6 give RT 0.6, which is also sent to the other client's scoreboard.
        var timeNow = Time.time;
        player.RT = timeNow - raceBeginTime;
        ETbeginTimePlayer = timeNow;
        ui.updatePlayerScoreboard(player.RT);
        photonView.RPC("updateRTscoreboardNetworkPlayer", PhotonTargets.Others, player.RT);

        if (player.controller != null)
        {
            player.controller.playLaunchSound();
            player.controller.launch();
        }
        else
            yield break; 

        // Counted only after a real launch.
        raceCount_MP++;
        firstofflineRaceCount_MP++;

    }
        
    //MP
    [PunRPC]
    void updateRTscoreboardNetworkPlayer (float RT) {
        ui.updateOpponentScoreboard(RT);
    }

    /// <summary>
    /// Counts 5 to 1, one second apart. Each step exits if the state has moved past racing or to
    /// any state ordered before tapToContinue; otherwise the count ends with a DNF disqualification
    /// broadcast as racing.
    /// </summary>
    IEnumerator startDNFcountdown () {
        DNFcountdown = true;
        var delay = 1f;
        ui.setFeedback("    HIT THE GAS! DNF IN 5...");
        yield return new WaitForSeconds(delay);
        if (localGameStateIndex() > (int)GameMode.racing)
            yield break;
        if (localGameStateIndex() < (int)GameMode.tapToContinue)
            yield break;
        ui.setFeedback("    HIT THE GAS! DNF IN 4...");
        yield return new WaitForSeconds(delay);
        if (localGameStateIndex() > (int)GameMode.racing)
            yield break;
        if (localGameStateIndex() < (int)GameMode.tapToContinue)
            yield break;
        ui.setFeedback("    HIT THE GAS! DNF IN 3...");
        yield return new WaitForSeconds(delay);
        if (localGameStateIndex() > (int)GameMode.racing)
            yield break;
        if (localGameStateIndex() < (int)GameMode.tapToContinue)
            yield break;
        ui.setFeedback("    HIT THE GAS! DNF IN 2...");
        yield return new WaitForSeconds(delay);
        if (localGameStateIndex() > (int)GameMode.racing)
            yield break;
        if (localGameStateIndex() < (int)GameMode.tapToContinue)
            yield break;
        ui.setFeedback("    HIT THE GAS! DNF IN 1...");
        yield return new WaitForSeconds(delay);
        if (localGameStateIndex() > (int)GameMode.racing)
            yield break;
        if (localGameStateIndex() < (int)GameMode.tapToContinue)
            yield break;
        ui.setFeedback(string.Empty);

        player.isDisqualified = true;
        UIManager.Instance.header.DQ(HeaderMenuController.DQTYPE.DNF);
        lightTree.redlight(getPlayerLane());
        setGameState(GameMode.racing);
    }

    //MP
    public IEnumerator playerCrosslineMultiplayer () {
        //SAVE player's stats
        Debug.Log("local-player crossed finish line in a multiplayer race");
        // Input is turned off and ET, TT and speed are computed locally and then sent. gameState
        // is set directly, because networkPlayerFinishRace carries the result to the other client.
        player.controller.input = false;
        player.ET = Time.time - ETbeginTimePlayer;
        player.TT = player.ET + player.RT;
        player.MPH = player.controller.maxSpeed;
        gameState = GameMode.finished;

        photonView.RPC("networkPlayerFinishRace", 
            PhotonTargets.OthersBuffered, 
            player.ET, 
            player.RT, 
            player.MPH, 
            player.isDisqualified);

        // If no result arrives within 5 s, the other player is marked finished and disqualified,
        // so a non-disqualified local player wins.
        float timeOut = Time.time + 5f;
        while (networkPlayerState != GameMode.finished) {
            if (resetting)
                yield break;
            yield return null;
            if (Time.time > timeOut) {
                networkPlayerState = GameMode.finished;
                networkPlayer.isDisqualified = true;
            }
        }
        /// What happens after cross-finishline
        /// case player - IS DISQUALIFIED
        if (player.isDisqualified) {
            // A disqualified local player gets no prize, no records and no save from this path.
            StartCoroutine(ui.showRaceInfo_MP_endOfRace());
            Debug.Log("local-player was disqualified");
            yield break;
        } else /// case player - IS NOT DQ
        {

            // A disqualified opponent gives the win to the local player regardless of times.
            if (networkPlayer.isDisqualified) {
                player.hasWon = true;
            } else /// case player - is not dq AND network player - IS NOT DQ
                  {

                   // Only exact ET ties are adjusted; networkPlayer.TT is rebuilt so the shifted
                   // ET counts in the comparison.
                   if (player.ET == networkPlayer.ET) /// ET TIE BREAKER
                       {
                    Debug.Log("WARNING: BOTH ETs ARE THE SAME!");
                var tieBreakerDelay = Random.Range(0.001f, 0.005f);
                // Both clients break the tie against the same player, the one who is not the
                // master client, or each would add the delay to the other and both would win.
                if (!PhotonNetwork.isMasterClient)
                    tieBreakerDelay = -tieBreakerDelay;
                Debug.Log("****ET's are the same. Locally adding " + tieBreakerDelay.ToString("0.000f") + "to network-player");

                networkPlayer.ET += tieBreakerDelay;
                networkPlayer.TT = networkPlayer.ET + networkPlayer.RT;
            }

            /// compare TT
            if (player.TT <= networkPlayer.TT)
                player.hasWon = true;
                }
            }
        ui.refreshBlueprintingUI();
        StartCoroutine(ui.showRaceInfo_MP_endOfRace());

        // Wins pay getMultiplayerPrize, doubled when marked, and only paid wins raise wins_MP.
        if (player.hasWon || networkPlayer.isDisqualified)
        {
            int prizeMoney = getMultiplayerPrize();

            //Is prize doubler purchased and activated?
            if (raceHasDoubledPrize)
                prizeMoney *= 2;

            addCredits(prizeMoney);
            ui.header.AddCreditsAnim(prizeMoney);

            player.wins_MP += 1;
        }
        // A loss pays prizeLoss_MP for the best unlocked track, also doubled when marked.
        if (!player.hasWon)
        {
            int prizeMoney = prizeLoss_MP[getBestTrackUnlocked()];
            //Is prize doubler purchased and activated?
            if (raceHasDoubledPrize)
                prizeMoney *= 2;

            addCredits(prizeMoney);
            ui.header.AddCreditsAnim(prizeMoney);
        }

        /// update multiplayer records
        if (player.ET < player.bestET_MP || player.bestET_MP == 0)
        {
            // Multiplayer records are kept apart from singleplayer ones, with 0 again meaning no
            // record yet.
            player.bestET_MP = player.ET;
            ui.newBestET = true;
        }
        if (player.RT < player.bestRT_MP || player.bestRT_MP == 0)
        {
            player.bestRT_MP = player.RT;
            ui.newBestRT = true;
        }
        if (player.MPH > player.bestMPH_MP || player.bestMPH_MP == 0)
        {
            player.bestMPH_MP = player.MPH;
            ui.newBestSPD = true;
        }
        /// update first offline
        if (player.RT < networkPlayer.RT)
        {
            player.firstoffline_MP += 1;
        }

        /// write save data to the file-system
        Welmenia.SaveSystem.EnableCloudSaving();
        yield return new WaitForSeconds(0.2f);
        // Multiplayer results are soft-saved after the same 0.2 s wait.
        Welmenia.SaveSystem.SoftSave();

        GameServices.Submit();  
    }


    /// receives the network player's race result
    [PunRPC] 
	void networkPlayerFinishRace (float ET, float RT, float MPH, bool isDisqualified) {
		// Receives the other client's ET, RT, MPH and DQ flag, and rebuilds TT the same way as the
		// local TT. The DQ flag is only set here; the reset clears it. Setting networkPlayerState
		// to finished releases the wait in playerCrosslineMultiplayer.
		networkPlayer.ET = ET;
		networkPlayer.RT = RT;
		networkPlayer.TT = networkPlayer.ET + networkPlayer.RT;
		networkPlayer.MPH = MPH;
		if (isDisqualified)
			networkPlayer.isDisqualified = true;

		networkPlayerState = GameMode.finished;
	}


	//// set GS with RPC SEND
	void setGameState (GameMode state) {
		// The one path for state changes the other client must see; in singleplayer it only sets
		// the field.
		gameState = state;

		/// only send RPC in multiplayer
		if (gameMode == RaceType.multiplayer)
			photonView.RPC ("updateNetworkPlayerState", PhotonTargets.OthersBuffered, (int)state);
	}


	[PunRPC] 
	void updateNetworkPlayerState (int index) {
		// Ignored when the room holds no other player, so the opponent state stays as the reset
		// left it.
		if (PhotonNetwork.otherPlayers.Length > 0)
			networkPlayerState = (GameMode)index;
	}

	/// <summary>
	/// The integer forms let callers compare states by enum order.
	/// </summary>
	int networkGameStateIndex () {
		return (int)networkPlayerState;
	}

	public int localGameStateIndex () {
		return (int)gameState;
	}





	//// MULTIPLAYER STUFF --after here 
	public int getMultiplayerPrize () {
		// bonus reads the same entry as winPrize. With an entry of 500 the prize is 500, or 1000
		// when the opponent's best ET is above zero and lower than the player's best multiplayer
		// ET.
		int winPrize = prizeWin_MP [getBestTrackUnlocked ()];
		int bonus = prizeWin_MP [getBestTrackUnlocked ()];

		var prize = winPrize;
		if (networkPlayer.bestET > 0 && networkPlayer.bestET < player.bestET_MP)
			prize = winPrize + bonus;
		
		return prize;
	}



    /// <summary>
    /// Runs the 2.5 s burnout minigame. It moves the cars forward by the chassis distance, deforms
    /// the tires and fills a bar from the throttle, then turns the final bar value into a lasting
    /// engine bonus. In singleplayer it also starts prestaging at 85% of the time; in multiplayer
    /// it broadcasts prestaged at the end.
    /// </summary>
    IEnumerator doLocalPlayerBurnout()
    {

        setGameState(GameMode.burnout);
        UnityEngine.UI.Button pauseMenuRestartBtn = UIManager.Instance.pauseMenu.restartBtn;
        // Restart is blocked during the burnout; singleplayer turns it back on at the end, and
        // multiplayer leaves it off.
        Welmenia.UI.Tools.SetButtonState(pauseMenuRestartBtn, false);

        /// burnout distance per-chassis
        var distance = perChassisBurnoutDistances[player.upgradeStages[UpgradeType.CHASSIS]];

        const float timeLimit = 2.5f;

        var beginTime = Time.time;

        const float prestageFraction = 0.85f;

        // With timeLimit 2.5 and a fraction of 0.85, prestaging starts 2.125 s into the burnout.
        var prestageLightTime = beginTime + (timeLimit * prestageFraction);
        var endTime = beginTime + timeLimit;
        var sliderValue = 0f;
        var powerContribution = 0f;

        var playerTrans = player.go.transform;
        float lastZpos = playerTrans.position.z;

        Rigidbody playerRB = player.go.GetComponent<Rigidbody>();

        player.controller.playBurnoutSound();
        // Velocity is zeroed so only the tween moves the car forward.
        playerRB.velocity = Vector3.zero;


        // Zeroed and refreshed before upgradesBonus is read, so an earlier burnout bonus is not
        // counted in it.
        burnoutgame_engineBonus = 0;
        refreshPlayerEnginePower();
        float upgradesBonus = player.controller.enginePower - player.controller.baseEnginePower; // the extra power bonus from physics perspective

        bool prestageLight = false;


        float t = Time.time;
        var tweenEasyFlow = Prime31.ZestKit.EaseType.CubicOut;

        // One 2.5 s tween group holds the 0.3 s forward moves of both cars.
        Prime31.ZestKit.TweenParty vehicleMotionTweenGroup = new Prime31.ZestKit.TweenParty(timeLimit);
        vehicleMotionTweenGroup.setEaseType(tweenEasyFlow);

        //move vehicle forward at burnout
        var playerToPos = player.go.transform.position + (Vector3.forward * distance);
        vehicleMotionTweenGroup.addTween(player.go.transform.ZKpositionTo(playerToPos, 0.3f));
        player.controller.setTireHeight = 1.0f;

        // singleplayer also moves the opponent forward
        if (gameMode == RaceType.singleplayer)
        {
            var opponentToPos = CPUgo.transform.position + (Vector3.forward * distance);
            vehicleMotionTweenGroup.addTween(CPUgo.transform.ZKpositionTo(opponentToPos, 0.3f));
        }

        vehicleMotionTweenGroup.start();

        //Tyre Deformation tireHeight = 1.18f
        Prime31.ZestKit.TweenParty playerTireDeformTweenGroup = new Prime31.ZestKit.TweenParty(timeLimit * .5f);
        // Ping-pong with one loop: the tire height goes to 1.18 over 1.25 s and back over the next
        // 1.25 s.
        playerTireDeformTweenGroup.setEaseType(tweenEasyFlow).setLoops(Prime31.ZestKit.LoopType.PingPong, 1, 0);
        playerTireDeformTweenGroup.addTween(Prime31.ZestKit.PropertyTweens.floatPropertyTo(player.controller, "setTireHeight", 1.18f, timeLimit*.5f));
        playerTireDeformTweenGroup.start();

        // Runs once per physics step until endTime. Returning to the menu, losing the car or a
        // reset stops both tween groups and ends without a bonus.
        while (t < endTime) {
            /// stop burnout when user went back to mainmenu.
            if (gameState == GameMode.mainmenu || player.go == null || resetting)
            {
                vehicleMotionTweenGroup.stop(false);
                playerTireDeformTweenGroup.stop(false);
                yield break;
            }

            t = Time.time;
            float distDelta = playerTrans.position.z - lastZpos;
            lastZpos = playerTrans.position.z;
            // Wheel spin follows the forward distance moved this step: distance × 75 / wheelRadius
            // × deltaTime, turned into degrees. In singleplayer the opponent's wheels get the same
            // rotation.
            Vector3 rotationAmount = Vector3.right * (distDelta * 75f / player.controller.wheelRadius) * Time.deltaTime * Mathf.Rad2Deg;

            for (int i = 0; i < 4; i++) {
				player.controller.wheels[i].tireGraphic.Rotate (rotationAmount);

				if (gameMode == RaceType.singleplayer)
					NPCvehicle.wheels [i].tireGraphic.Rotate (rotationAmount);
			}

            if (player.controller.throttle > 0)
            {
                //uses 20% STATIC throttle during burnout unless you touch the screen more than that
                float dynamicIncreaseRate = Mathf.Clamp01(0.2f + player.controller.throttle);
                // With the default rate of 0.2, each step moves the bar 20% of the way toward 0.2
                // + throttle, capped at 1. Releasing the throttle drains it 3.5% of the way toward
                // 0 per step.
                sliderValue = Mathf.Lerp(sliderValue, dynamicIncreaseRate, burnoutgame_increaserate);
            }
            else
                sliderValue = Mathf.Lerp(sliderValue, 0f, burnoutgame_decreaserate);

            // Bar to power: up to 0.8 the power is bar × 1.25, so 0.8 gives 1.0. Above 0.8 it
            // drops steeply: 0.85 gives 0.25 and 0.9 gives -0.3, so overfilling cuts the bonus or
            // turns it negative.
            if (sliderValue > 0.8f)
                powerContribution = sliderValue - ((sliderValue - 0.8f) * 12);
            else
                powerContribution = sliderValue * 1.25f;

            ui.SetBurnoutBar(sliderValue);

			// Starts the prestage coroutines once; in multiplayer prestaging is set after the loop
			// instead.
			if (t > prestageLightTime && prestageLight == false && gameMode == RaceType.singleplayer) {
				prestageLight = true;
				StartCoroutine (prestagePlayer ());
				if (gameMode == RaceType.singleplayer)
					StartCoroutine (prestageOpponent ());
			}

			yield return new WaitForFixedUpdate ();
        }

        // Only the last step's powerContribution counts. With defaults 0.01 and 0.05 and an
        // upgradesBonus of 2, a bar ending at 0.8 gives (0.01 + 2 × 0.05) × 1.0 = 0.11.
        burnoutgame_engineBonus = burnoutgame_minEngineBonus + upgradesBonus * burnoutgame_maxEngineBonus;
        burnoutgame_engineBonus *= powerContribution;

        refreshPlayerEnginePower();///Sets a persistent burnout boost



        ///setting prestage happens at the end of burnout
        /// this is so player can do a burnout, but not have the ability to cancel the race once he reaches prestage
        if (gameMode == RaceType.multiplayer) {
            // Prestaged is broadcast only once the burnout has finished.
            setGameState(GameMode.prestaged);
        }
        else
        {
            //Reenable restart button after burnout
            Welmenia.UI.Tools.SetButtonState(pauseMenuRestartBtn, true);
        }
	}


	/// <summary>
	/// Rebuilds the player's part models on player.go from the stage indexes in Ids. The chassis
	/// comes first because the tire and engine attach to its spawn points, and engine power is
	/// refreshed at the end. player.go and player.controller must already be set.
	/// </summary>
	public void spawnUpgrades_localPlayer (int[] Ids) {
        Destroy(player.spawnedChassisModel); // if it exists
        player.spawnedChassisModel = (GameObject)Instantiate(inventory[(int)itemCategory.chassis].items[Ids[UpgradeType.CHASSIS]].prefab);
        chassisInit chassisscript = player.spawnedChassisModel.GetComponent<chassisInit>();
        player.engineModelSpawnPoint = chassisscript.engineSP;
        player.tireModelSpawnPoint = chassisscript.tireSP;
        player.spawnedChassisModel.transform.parent = player.go.transform;
        player.spawnedChassisModel.transform.localPosition = Vector3.zero;
		chassisscript.InitAsPlayerCar ();

		// The livery id is mapped through storeLiveries before it reaches the controller.
		player.controller.setLivery (storeLiveries [player.liveryId]);

		player.spawnedTireModel = (GameObject)Instantiate (inventory [(int)itemCategory.tire].items [Ids [UpgradeType.TIRE]].prefab);
		tyreInit tyreScript = player.spawnedTireModel.GetComponent<tyreInit>();
		player.spawnedTireModel.transform.parent = player.tireModelSpawnPoint;
		player.spawnedTireModel.transform.localPosition = Vector3.zero;
		player.spawnedTireModel.transform.localEulerAngles = Vector3.zero;
		tyreScript.InitAsPlayer ();

		player.spawnedEngineModel = (GameObject)Instantiate (inventory [(int)itemCategory.engine].items [Ids [UpgradeType.ENGINE]].prefab);
		engineInit engineScript = player.spawnedEngineModel.GetComponent<engineInit>();
		player.spawnedEngineModel.transform.parent = player.engineModelSpawnPoint;
		player.spawnedEngineModel.transform.localPosition = Vector3.zero;
        engineScript.InitAsPlayer();
        refreshPlayerEnginePower();
	}

	/// <summary>
	/// Builds the opponent's parts from Opponent's chassis, engine, tire, livery and helmet ids,
	/// parented under CPUgo. CPUgo and NPCvehicle must already be set, as spawnCPUvehicle does
	/// first.
	/// </summary>
	void spawnUpgrades_NPC () {
        Destroy(CPUchassis); // if it exists
        CPUchassis = (GameObject) Instantiate (inventory[(int)itemCategory.chassis].items[Opponent.chassis].prefab);
        chassisInit chassisScript = CPUchassis.GetComponent<chassisInit>();
        Transform engineModelSpawnPoint = chassisScript.engineSP;
        Transform tireModelSpawnPoint = chassisScript.tireSP;
        CPUchassis.transform.parent = CPUgo.transform;
        // The opponent's chassis sits 0.11 units above the car's root.
        CPUchassis.transform.localPosition = new Vector3(0,0.11f,0);
        chassisScript.InitAsOpponentCar ();

        CPUengine = (GameObject) Instantiate (inventory[(int)itemCategory.engine].items[Opponent.engine].prefab);
        CPUengine.transform.parent = engineModelSpawnPoint;
        CPUengine.transform.localPosition = Vector3.zero;
        engineInit engineScript = CPUengine.GetComponent<engineInit>();
        NPCvehicle.flames = engineScript.flames;
        // The flames' original scale is kept in FlamesScale before being zeroed, so the flames
        // start hidden.
        NPCvehicle.FlamesScale = engineScript.flames.transform.localScale;
        NPCvehicle.initFlameSprites();
        NPCvehicle.flames.transform.localScale = Vector3.zero;

        CPUtire = (GameObject) Instantiate (inventory[(int)itemCategory.tire].items[Opponent.tire].prefab);
        tyreInit tyreScript = CPUtire.GetComponent<tyreInit>();
        CPUtire.transform.parent = tireModelSpawnPoint;
        CPUtire.transform.localPosition = Vector3.zero;
        CPUtire.transform.localEulerAngles = Vector3.zero;
        tyreScript.InitAsOpponent ();

        /// apply the opponent's livery
        string liveryName = inventory [(int)itemCategory.livery].items [Opponent.livery].name;
		string liveryPath = "Vehicles/Paints/" + liveryName;
        Texture liveryTexture = Resources.Load<Texture> (liveryPath);
		// A missing texture only logs a warning; SetTexture below still runs, with null.
		if (liveryTexture == null) {
			Debug.Log ("WARNING opponent livery " + liveryName + " was not found.");
		}
		var liveryRenderer = chassisScript.liveryPart.GetComponent<Renderer>();
		var liveryMaterial = liveryRenderer.materials[0];

		liveryMaterial.SetTexture ("_Decal", liveryTexture);

		// "00" pads to two digits, so helmet 3 becomes HELMET_03.
		string helmetID = "HELMET_" + Opponent.helmetID.ToString("00");
		StartCoroutine(NPCvehicle.setHelmet(helmetID));
	}

    /// <summary>
    /// Sums base power, the installed engine, chassis, tire and livery bonuses (MP fields in
    /// multiplayer) and the burnout bonus. Example: base 10 with bonuses 0.5, 0.3, 0.2 and 0.1 and
    /// burnout 0.11 gives 11.21. If blueprinting is bought for the current engine stage,
    /// getBlueprintingPower replaces the whole sum, burnout bonus included.
    /// </summary>
    void refreshPlayerEnginePower () {
        var baseline = player.controller.baseEnginePower;

        var engine = inventory [(int)itemCategory.engine].items[player.upgradeStages[UpgradeType.ENGINE]].enginePowerBonus;
        var chassis = inventory [(int)itemCategory.chassis].items[player.upgradeStages[UpgradeType.CHASSIS]].enginePowerBonus;
        var tires = inventory [(int)itemCategory.tire].items [player.upgradeStages[UpgradeType.TIRE]].enginePowerBonus;
        var paint = inventory [(int)itemCategory.livery].items [storeLiveries [player.liveryId]].enginePowerBonus;
        // Reads index 0 of upgradeStages, the same index purchaseBlueprinting uses for the engine
        // id.
        var isBlueprinting = blueprintingPurchasedForEngine[player.upgradeStages[0]];

        if (gameMode == RaceType.multiplayer) {
            engine = inventory[(int)itemCategory.engine].items[player.upgradeStages[UpgradeType.ENGINE]].enginePowerBonusMP;
            chassis = inventory[(int)itemCategory.chassis].items[player.upgradeStages[UpgradeType.CHASSIS]].enginePowerBonusMP;
            tires = inventory[(int)itemCategory.tire].items[player.upgradeStages[UpgradeType.TIRE]].enginePowerBonusMP;
            paint = inventory[(int)itemCategory.livery].items[storeLiveries[player.liveryId]].enginePowerBonusMP;
        }


        if (isBlueprinting) {
            player.controller.enginePower = getBlueprintingPower();
        } else {
            player.controller.enginePower = baseline 
                                          + engine 
                                          + chassis 
                                          + tires 
                                          + paint 
                                          + burnoutgame_engineBonus;
        }
    }

    /// <summary>
    /// Rolls the opponent's power and reaction for the current track. Power is base plus a random
    /// bonus between the opponent's min and max plus a track difficulty term that grows with the
    /// track level; reaction is drawn between the opponent's reaction bounds.
    /// </summary>
    void refreshOpponentEnginePower()
    {
        var opponentBaseEngine = NPCvehicle.baseEnginePower;
        var opponentMaxEngine = Opponent.enginePowerBonusMax;
        var opponentMinEngine = Opponent.enginePowerBonusMin;
        var opponentRand = Random.Range(opponentMinEngine, opponentMaxEngine);

        ///get reaction bounds from the current opponent
        var maxReaction = Opponent.reaction_max;
        var minReaction = Opponent.reaction_min;

        // everything in this section is trackbased, not NPC based
        var trackId = player.singleplayerSelectedTrack;
        /// above the level cap the difficulty grows with the second factor
        var classLevel = this.level[trackId];
        // Example: a cap setting of 5 gives levelCap 4. Level 6 with factor1 0.1 and factor2 0.05
        // gives 4 × 0.1 + 2 × 0.05 = 0.5, while level 3 gives 0.3.
        var levelCap = inventory[(int)itemCategory.track].items[trackId].difficultyLevelCap - 1;
        var factor1 = inventory[(int)itemCategory.track].items[trackId].trackDifficultyFactor;
        var factor2 = inventory[(int)itemCategory.track].items[trackId].trackDifficultyFactor2;

        var difficultyMod = classLevel * factor1;
        if (classLevel > levelCap)
        {
            difficultyMod = (levelCap) * factor1;
            difficultyMod = difficultyMod + ((classLevel - levelCap) * factor2);
        }


        NPCvehicle.enginePower = opponentBaseEngine + opponentRand + difficultyMod;
        NPCvehicle.reactionTime = Random.Range(minReaction, maxReaction);
    }




	////   BLUEPRINTING
	public void purchaseBlueprinting () {
		// Opens a confirmation for blueprinting the current engine stage; if that engine is
		// already blueprinted it returns without a dialog.
		int engineId = player.upgradeStages[0];
		int price = blueprintingPrice [engineId];
		bool alreadyPurchasedForThisEngine = blueprintingPurchasedForEngine [engineId];

        //Cant repurchase the blueprinting
		if (alreadyPurchasedForThisEngine == true)
			return;

		string details = "SINGLE-USE BLUEPRINT REBUILD FOR EXTREME PERFORMANCE";
		UIManager.Instance.purchaseConfirmationMenu.Open("ENGINE BLUEPRINTING", details, price, OnBlueprintingPurchaseConfirmed);
	}

    /// <summary>
    /// Callback from the confirmation menu: it enables blueprinting, plays the buy sound, deducts
    /// the price for the engine stage and soft-saves.
    /// </summary>
    void OnBlueprintingPurchaseConfirmed() {
        enableBlueprinting();
        buyAudio.PlayOneShot (buySound);

        /// deduct the price
        int engineId = player.upgradeStages[0];

        int price = blueprintingPrice[engineId];
        deductCredits(price);
        Welmenia.SaveSystem.SoftSave();
    }
	

	/// <summary>
	/// Marks the current engine stage and refreshes power, so the boost applies at once.
	/// </summary>
	public void enableBlueprinting () {

		blueprintingPurchasedForEngine[player.upgradeStages[0]] = true;
		ui.refreshBlueprintingUI ();
        refreshPlayerEnginePower();
    }


	/// <summary>
	/// Called at each green light, so a purchase lasts one race.
	/// </summary>
	void disableBlueprinting () {
		blueprintingPurchasedForEngine[player.upgradeStages[0]] = false;
	}


	/// <summary>
	/// Ignores the installed parts and uses the bonuses of engine, chassis and tire stage 15 and
	/// livery 32. It adds 0.5 when the engine, tire and chassis stages are all above 11, and adds
	/// no burnout bonus.
	/// </summary>
	float getBlueprintingPower () {
		float baseline = player.controller.baseEnginePower;

		float engine = inventory [(int)itemCategory.engine].items[15].enginePowerBonus;
		float chassis = inventory [(int)itemCategory.chassis].items[15].enginePowerBonus;
		float tires = inventory [(int)itemCategory.tire].items [15].enginePowerBonus;
		float paint = inventory [(int)itemCategory.livery].items [32].enginePowerBonus;

		if (gameMode == RaceType.multiplayer) {
			engine = inventory [(int)itemCategory.engine].items [15].enginePowerBonusMP;
			chassis = inventory [(int)itemCategory.chassis].items [15].enginePowerBonusMP;
			tires = inventory [(int)itemCategory.tire].items [15].enginePowerBonusMP;
			paint = inventory [(int)itemCategory.livery].items [32].enginePowerBonusMP;
		}

        /// all parts above stage 11 give an extra boost
        float boost = 0;
        if (player.upgradeStages[UpgradeType.ENGINE] > 11 && player.upgradeStages[UpgradeType.TIRE] > 11 && player.upgradeStages[UpgradeType.CHASSIS] > 11)
            boost = 0.5f;

        return baseline + engine + chassis + tires + paint + boost;
	}



	/// GENERAL MAINMENU PURCHASE STUFF
	public IEnumerator makePurchase (Item sel) {
		// Buys a store item only if it is not owned and is affordable. It marks the item
		// purchased, deducts the price, raises OnItemPurchaseSuccessful and hard-saves; it is a
		// coroutine but never waits.
		if (sel.purchased == true) {
			Debug.Log ("Cancelling purchase becuase player already owns it");
			yield break;
		}
		if (!sel.price.Affordable()) {
			Debug.Log ("Cancelling purchase becuase player cannot afford it");
			yield break;
		}
		Debug.Log ("PURCHASE: cat: " + sel.cat + " stage: " + sel.stage + " price: " + sel.price);
		buyAudio.PlayOneShot (buySound);
		// Writes to the inventory entry rather than sel, because buyLivery and buyHelmet pass a
		// freshly built Item.
		inventory [(int)sel.cat].items [sel.stage].purchased = true;
		deductCredits (sel.price);
        if(null!= OnItemPurchaseSuccessful)
            OnItemPurchaseSuccessful.Invoke();
        Welmenia.SaveSystem.HardSave();
    }
	
	/// <summary>
	/// Refreshing the header keeps the displayed total in step with credits.
	/// </summary>
	public void addCredits (int amount) {
		credits += amount;
		UIManager.Instance.header.Refresh ();
	}

	public void deductCredits (int amount) {
		credits -= amount;
		UIManager.Instance.header.Refresh ();
	}

	public int getPrice (Item sel) {
		return inventory[(int)sel.cat].items [sel.stage].price;
	}

	/// <summary>
	/// Builds a temporary Item from inventory[4] data for makePurchase; liveryID indexes the
	/// inventory directly, not through storeLiveries.
	/// </summary>
	public void buyLivery (int liveryID) {
		Item sel = new Item ();
		sel.stage = liveryID;
		sel.cat = itemCategory.livery;
		sel.price = getPrice (sel);
		sel.purchased = inventory [4].items [sel.stage].purchased;
		StartCoroutine (makePurchase (sel));
	}

	/// <summary>
	/// Same steps for helmets, using inventory[5].
	/// </summary>
	public void buyHelmet (int helmetID) {
		Item sel = new Item ();
		sel.stage = helmetID;
		sel.cat = itemCategory.helmet;
		sel.price = getPrice (sel);
		sel.purchased = inventory [5].items [sel.stage].purchased;
		StartCoroutine (makePurchase (sel));
	}


	
    /// <summary>
    /// The int Random.Range excludes 7, so one of opponents 0 to 6 is picked and kept in
    /// currentOpponentId.
    /// </summary>
    opponent getOpponent()
    {
        currentOpponentId = Random.Range(0, 7);
        return inventory[(int)itemCategory.track].items[player.singleplayerSelectedTrack].opponents[currentOpponentId];
    }


	public void setLaneLeft () {
		player.laneId = 1;
	}

	public void setLaneRight () {
		player.laneId = 2;
	}

	/// <summary>
	/// Returns the lane opposite the player: 1 gives 2 and 2 gives 1, using laneId in singleplayer
	/// and laneMP in multiplayer. Any other value, such as 0, gives 1.
	/// </summary>
	public int getOpponentLane () {
		var foe = 1;
		if (gameMode == RaceType.singleplayer) {
			if (player.laneId == 1) {
				foe = 2;
			} else if (player.laneId == 2) {
				foe = 1;
			}
		} else {
			if (player.laneMP == 1) {
				foe = 2;
			} else 	if (player.laneMP == 2) {
				foe = 1;
			}
		}
		return foe;
	}

	/// <summary>
	/// Singleplayer uses laneId; multiplayer uses laneMP, which init_local_MP_race sets.
	/// </summary>
	public int getPlayerLane () {
		int lane;
		if (gameMode == RaceType.singleplayer)
			lane = player.laneId;
		else
			lane = player.laneMP;
		return lane;
	}


	/// <summary>
	/// Returns the highest purchased index in inventory[3], or 0 if none is purchased.
	/// </summary>
	public int getBestTrackUnlocked () {
		int bestTrack = 0;
		for (int i = 0; i < inventory[3].items.Length; i++) {
			if (inventory [3].items [i].purchased) {
				bestTrack = i;
			}
		}
		return bestTrack;
	}


	public void despawnTrack () {
		Destroy(track);
	}


	/// <summary>
	/// Destroys the current track, spawns trackID's prefab, records it as the selected track and
	/// sends the camera mode to the light tree so it repositions.
	/// </summary>
	public void respawnTrack (int trackID) {
		Destroy (track);
		track = (GameObject)Instantiate (inventory [(int)itemCategory.track].items [trackID].prefab);
		player.singleplayerSelectedTrack = trackID;
		lightTree.SendMessage ("setPosition", camMode);
	}
}
