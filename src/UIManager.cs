using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Welmenia;

public class UIManager : MonoBehaviour
{
	public static UIManager Instance { get; set; }

	private GameManager m{
		get{ 
			return GameManager.Instance;
		}
	
	}
	
	public MainMenu mainMenu;
	public TracksMenu tracksMenu;
	public UIOptionsMenu optionsMenu;
	public HeaderMenuController header;
	public PauseMenuController pauseMenu;
	public HUDMenuController HUDMenu;
	public RacingStatsMenu racingStatsMenu;
	public GarageMenu garageMenu;
	public LoadingMenu loadingMenu;
	public ExitGameMenu exitGameMenu;
	public PlayGameServicesMenu playGameServicesMenu;
	public PurchaseConfirmationMenu purchaseConfirmationMenu;
	public IAPMenuController IAPMenu;
	

	public UILabel[] raceInfoUPPER;
	public UILabel[] raceInfoCPU;
	public UILabel[] raceInfoCENTRE;
	public UILabel[] raceInfoPLAYER;

	public UILabel[] scoreboard_reaction;

	public UICheckbox[] checkboxes;
	
	public GameObject HintUpgrades;
	public GameObject HintBlueprinting;
	
	
	public camController cam;
	
	public TweenScale[] pulseAnimsLeft;
	public TweenScale[] pulseAnimsRight;
	
	public UISlider burnoutBarSlider;
	public UILabel burnoutPercent;
	
	[System.NonSerialized]
	public bool newBestET = false;
	[System.NonSerialized]
	public bool newBestRT = false;
	[System.NonSerialized]
	public bool newBestSPD = false;

	public UISprite blackout;
	public UISprite helmetRight;
	public UISprite helmetLeft;
	public UIAtlas[] helmetAtlases;
	public UIburnoutBar burnoutBarController;
	public GameObject feedback;
	public UILabel feedbackLabel;
	public UILabel playerCount;
	public GameObject HUDmessages;

	public UIwinloseButton winlose_left;
	public UIwinloseButton winlose_right;
	public GameObject acceptRejectButtons;
	public GameObject joinRaceButton;
	public UILabel joinRaceCountdown;
	public UILabel tapForNewRace;
	public UISprite acceptLightLeft;
	public UISprite acceptLightRight;

	/// <summary>
	/// Searches every helmet atlas for a sprite with this exact name. The loop does not stop at a
	/// match, so if two atlases hold the same name the later atlas index wins. When nothing matches
	/// it logs a warning and returns 0, so the caller still gets a valid index, but the sprite name
	/// may not exist in atlas 0.
	/// </summary>
	private int getAtlasIDForSprite(string newSpriteName)
	{
		int atlasID = -1;
		for (int i = 0; i < helmetAtlases.Length; ++i)
		{
			for (int j = 0; j < helmetAtlases[i].spriteList.Count; ++j)
			{
				if (helmetAtlases[i].spriteList[j].name == newSpriteName)
				{
					atlasID = i;
				}
			}
		}

		if (atlasID == -1)
		{
			atlasID = 0;
			Debug.LogWarning("*******HELMET LOOKUP FAILED: Could not find player helmet "+newSpriteName);
		}

		return atlasID;
	}
	

	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
		Instance = this;
	}
	
	public void init()
	{
		tracksMenu.Init();
		header.Init();
		pauseMenu.Init();	
		mainMenu.Init(); 
		mainMenu.Open();
		HUDMenu.Init();
		racingStatsMenu.Init();

		garageMenu.Init();
		loadingMenu.Init();
		exitGameMenu.Init();
		playGameServicesMenu.Init();
		purchaseConfirmationMenu.Init();

		optionsMenu.gameObject.SetActive(false);
		IAPMenu.Init();

		//the tracks menu should be disabled for the initial startup
		tracksMenu.gameObject.SetActive(false);

		HUDmessages.SetActive(false);

		hideFeedback();


	}

	public void refreshHelmets()
	{
		if(m.gameMode == RaceType.singleplayer)
		{
			refreshPlayerHelmet();
			refreshOpponentHelmet();
		}
		else
		{
			refreshPlayerHelmetMP();
			refreshNetworkPlayerHelmetMP();
		}


		
	}

	/// <summary>
	/// Maps the player's selected helmet through storeHelmets into inventory list 5, whose helmetID
	/// becomes the sprite name. ToString("00") pads single digits, so ID 7 becomes "07" and ID 12
	/// stays "12". The same name prefixed with "HELMET_" is what the vehicle controller receives,
	/// so sprite names and vehicle graphic names must share this two-digit scheme.
	/// </summary>
	private void refreshPlayerHelmet()
	{
		//FIND PLAYER HELMET
		//get the player's actual helmet ID from game manager
		int helmetListID = GameManager.Instance.storeHelmets[m.player.helmetId];
		int helmetID = m.inventory[(int)itemCategory.helmet].items[helmetListID].helmetID;
		string thisName = helmetID.ToString("00");

		int atlasID = getAtlasIDForSprite(thisName);

		//set helmet graphic on ui
		if(m.player.laneId == 1)
		{
			helmetLeft.atlas = helmetAtlases[atlasID];
			helmetLeft.spriteName = thisName;
		}
		else
		{
			helmetRight.atlas = helmetAtlases[atlasID];
			helmetRight.spriteName = thisName;
		}


		//set helmet graphic on vehicle controller
		string vehicleGraphic = "HELMET_"+thisName;

		if(m.player.controller != null)
		{
			m.player.controller.setHelmet(vehicleGraphic);
		}

	}

	private void refreshOpponentHelmet()
	{
		//FIND OPPONENT HELMET
		//get the opponent's actual helmet ID from game manager
		int helmetListID = GameManager.Instance.storeHelmets[m.Opponent.helmetID];
		int helmetID = m.inventory[(int)itemCategory.helmet].items[helmetListID].helmetID;
		string thisName = helmetID.ToString("00");

		int atlasID = getAtlasIDForSprite(thisName);

		//set helmet graphic on ui
		if(m.player.laneId == 1)
		{
			helmetRight.atlas = helmetAtlases[atlasID];
			helmetRight.spriteName = thisName;
		}
		else
		{
			helmetLeft.atlas = helmetAtlases[atlasID];
			helmetLeft.spriteName = thisName;
		}


		//set helmet graphic on vehicle controller
		string vehicleGraphic = "HELMET_"+thisName;

		if(m.NPCvehicle != null)
		{
			StartCoroutine(m.NPCvehicle.setHelmet(vehicleGraphic));
		}

	}

	/// <summary>
	/// Multiplayer version that reads laneMP instead of laneId. Single player and multiplayer keep
	/// separate lane fields, so mixing them up would swap the helmet sides.
	/// </summary>
	private void refreshPlayerHelmetMP()
	{
		//FIND PLAYER HELMET
		//get the player's actual helmet ID from game manager
		int helmetListID = GameManager.Instance.storeHelmets[m.player.helmetId];
		int helmetID = m.inventory[(int)itemCategory.helmet].items[helmetListID].helmetID;
		string thisName = helmetID.ToString("00");

		int atlasID = getAtlasIDForSprite(thisName);

		//set helmet graphic on ui
		if(m.player.laneMP == 1)
		{
			helmetLeft.atlas = helmetAtlases[atlasID];
			helmetLeft.spriteName = thisName;
		}
		else
		{
			helmetRight.atlas = helmetAtlases[atlasID];
			helmetRight.spriteName = thisName;
		}


		//set helmet graphic on vehicle controller
		string vehicleGraphic = "HELMET_"+thisName;

		if(m.player.controller != null)
		{
			m.player.controller.setHelmet(vehicleGraphic);
		}
		else
		{
			Debug.Log("could not find player vehicle-controller to set 3D helmet with");
		}

		
	}

	/// <summary>
	/// Only the local player's own helmet comes from player.helmetId. The remote racer's vehicle
	/// and picture both use networkPlayer.helmetId.
	/// </summary>
	private void refreshNetworkPlayerHelmetMP()
	{

		//NOTE, local player HUD info for UI should use playerhelmet
		//however all remote players, as well their their vehicles,
		//should use the networkplayer helmet
		int helmetListID = GameManager.Instance.storeHelmets[m.networkPlayer.helmetId];
		int helmetID = m.inventory[(int)itemCategory.helmet].items[helmetListID].helmetID;
		string thisName = helmetID.ToString("00");

		int atlasID = getAtlasIDForSprite(thisName);
		string vehicleGraphic = "HELMET_"+thisName;

		if(m.networkPlayer.controller != null)
		{
			m.networkPlayer.controller.setHelmet(vehicleGraphic);
		}

		//other player HUD on UI:
		if(m.player.laneMP == 1)
		{
			helmetRight.atlas = helmetAtlases[atlasID];
			helmetRight.spriteName = thisName;
		}
		else
		{
			helmetLeft.atlas = helmetAtlases[atlasID];
			helmetLeft.spriteName = thisName;
		}

	}


	public void hideFeedback()
	{
		setFeedback(" ");
		feedback.SetActive(false);
	}

	private void showFeedback()
	{
		setFeedback(" ");
		feedback.SetActive(true);
	}

	public void setFeedback(string text)
	{
		feedbackLabel.text = text.ToUpper();
	}

	public void feedbackAddLine(string text)
	{
		feedbackLabel.text += "\n"+text.ToUpper();
	}

	public void setDebug(string text)
	{
	}

	public void updatePlayerCount(int count)
	{
		playerCount.text = count.ToString()+" RACES AVAILABLE";
	}
	
	private void refreshBurnoutBar()
	{
		burnoutBarController.gameObject.SetActive(true);
		
		if(m.player.laneId == 1)
		{
			burnoutBarController.setRight();
		}
		
		if(m.player.laneId == 2)
		{
			burnoutBarController.setLeft();
		}
		
	}
	
	//being used by both BurnoutBehaviour and UIburnoutBar to update this value during animations
	public void SetBurnoutBar(float sliderValue)
	{
		burnoutBarSlider.sliderValue = sliderValue;
		
		//decided to only display backburn vhealth level, 
		//since backburn is where the race logicially begins
		float backburnhealthPercent = sliderValue * 1.25f;

		burnoutPercent.text = backburnhealthPercent.ToString("00%");
	}
	
	private void hideBurnoutBar()
	{
		burnoutBarController.gameObject.SetActive(false);
	}


	
	public void pauseBTN()
	{
		StartCoroutine(m.exitRaceToMainMenu()); //this also reloads the player and shows saved content
	}

	public void updatePlayerScoreboard(float reaction)
	{
		//it was discovered that for unknown reasons, this function is getting called with invalid reaction values, 
		//therefore doing sanity check to make sure we ignore bogus update requests
		if(reaction > 1.0f)
		{
			return;
		}


		string txt = reaction.ToString(".000");

		int id;
		// Lane 1 writes to scoreboard index 1 and every other lane writes to index 0. The opponent
		// method uses the same mapping through getOpponentLane.
		if(m.getPlayerLane() == 1)
			id = 1;
		else
			id = 0;
		
		scoreboard_reaction[id].text = txt;
	}

	public void updateOpponentScoreboard(float reaction)
	{
		//it was discovered that for unknown reasons, this function is getting called with invalid reaction values, 
		//therefore doing sanity check to make sure we ignore bogus update requests
		if(reaction > 1.0f)
		{
			return;
		}

		string txt = reaction.ToString(".000");
		
		int id;
		if(m.getOpponentLane() == 1)
			id = 1;
		else
			id = 0;
		
		scoreboard_reaction[id].text = txt;
	}

	private void clearScoreboards()
	{
		// Unity's object-to-bool check treats destroyed labels as false, so each entry is tested
		// before clearing. Only a missing first entry is logged.
		if(scoreboard_reaction[0])
		{
			scoreboard_reaction[0].text = string.Empty;
		}
		else
		{
			Debug.LogWarning("ui.clearScoreboards() skipped becuase scoreboards are null!");
		}

		if(scoreboard_reaction[1])
		{
			scoreboard_reaction[1].text = string.Empty;
		}
	}

	public void refreshBlueprintingUI()
	{
		// Blueprinting is tracked per engine stage, using upgradeStages[0] as the index. A
		// purchase turns the flame colour flag off, and no purchase turns it on.
		bool isBluePrintingPurchased = m.blueprintingPurchasedForEngine[m.player.upgradeStages[0]];
		
		
		if(isBluePrintingPurchased)
		{
			 HUDMenu.PurchaseBlueprinting(true);    //this updates engine UI and the buy button

			if(m.player.controller != null)
			{
				m.player.controller.setFlameColor(false);
			}
		}
		else
		{
			HUDMenu.PurchaseBlueprinting(false);    //this updates engine UI and the buy button

			if(m.player.controller != null)
			{
				m.player.controller.setFlameColor(true);
			}
		}		
		

	}
	
	[System.NonSerialized]
	public bool UpgradeHintShown;
	public void refreshHints()
	{
		//when the player hits 200 credits, check if hustler hints should be shown
		if(m.credits> 200 && UpgradeHintShown == false)
		{
			UpgradeHintShown = true;
			HintUpgrades.SetActive(true);
		}
		
		//if loss count is at 5, check if blueprint hints should be shown
			//we want player to have enough cash to buy the upgrade
		if(m.blueprintingPrice[m.player.singleplayerSelectedTrack].Affordable() && 
		   m.blueprintingPurchasedForEngine[m.player.upgradeStages[0]] == false)
		{
			if(m.lossCount == 5)
			{
				HintBlueprinting.SetActive(true);
			}
			
		}
	}

	/// <summary>
	/// Stops every pulse tween and resets its scale to one, so a label caught mid-pulse does not
	/// stay enlarged. Array index 0 is RT, 1 is ET and 2 is MPH, matching pulseRT, pulseET and
	/// pulseMPH.
	/// </summary>
	private bool disablePulseAnims()
	{
		foreach(TweenScale anim in pulseAnimsLeft)
		{
			anim.enabled = false;
			anim.transform.localScale = Vector3.one;
		}
		
		foreach(TweenScale anim in pulseAnimsRight)
		{
			anim.enabled = false;
			anim.transform.localScale = Vector3.one;
		}

		return true;
	}

	/// <summary>
	/// Lane 1 pulses the left column and any other lane pulses the right.
	/// </summary>
	private void pulseET(int lane)
	{
		if(lane == 1)
			pulseAnimsLeft[1].enabled = true;
		else
			pulseAnimsRight[1].enabled = true;
	}

	private void pulseRT(int lane)
	{
		if(lane == 1)
			pulseAnimsLeft[0].enabled = true;
		else
			pulseAnimsRight[0].enabled = true;
	}

	private void pulseMPH(int lane)
	{
		if(lane == 1)
			pulseAnimsLeft[2].enabled = true;
		else
			pulseAnimsRight[2].enabled = true;
	}
	
	
	//the racingStatsMenu comes into view when results or winners are displayed etc.
	public IEnumerator showRaceInfo_SP_start()
	{
		// The game state is set before any UI work, so the tap-to-continue input is live as soon
		// as this coroutine starts.
		m.gameState = GameMode.tapToContinue;
		
		refreshHelmets();		
		refreshBurnoutBar();
		clearScoreboards();
		HUDMenu.camButton.interactable = true;
		
		header.DQ(HeaderMenuController.DQTYPE.OK);
		
		racingStatsMenu.Open();
		blackout.gameObject.SetActive(false);
		racingStatsMenu.tapToContinueBtn.SetActive(true);
		hideFeedback();
		
		winlose_left.gameObject.SetActive(false);
		winlose_right.gameObject.SetActive(false);
		joinRaceButton.SetActive(false);
		
		refreshBlueprintingUI();

		HUDMenu.doublePrizeBtn.Refresh();
		HUDMenu.SetActiveBlueprintingBtn(true);
		HUDMenu.doublePrizeBtn.Show();
		HUDMenu.vehicleInput.Close();
		
		HintUpgrades.SetActive(false);
		HintBlueprinting.SetActive(false);
		
		//disable animations from previous race (while waiting a frame for global animation to be off)
		while(!disablePulseAnims())
		{yield return null;}
		
		header.Refresh();
		refreshUpperInfoPanel();
		
		acceptRejectButtons.SetActive(false);
		hideAcceptLights();
		
		// Before the race the centre column labels rows 1 to 4 as bests and win counts. The
		// end-of-race screens relabel the same rows as RT, ET, MPH and TOTAL, so the row order
		// must stay the same in both.
		raceInfoCENTRE[1].text = "ET";
		raceInfoCENTRE[2].text = "MPH";
		raceInfoCENTRE[3].text = "WINS";	
		raceInfoCENTRE[4].text = "WINS%";

		// The raceInfoCPU column is the left side and raceInfoPLAYER is the right, whatever the
		// names suggest. Lane 1 puts the local player in the CPU column.
		if(m.player.laneId == 1)
		{
			raceInfoCPU[0].text = getPlayername();
			raceInfoCPU[1].text = m.player.bestET.ToString("0.000f");
			raceInfoCPU[2].text = m.player.bestMPH.ToString("000.00f");
			raceInfoCPU[3].text = m.player.wins.ToString();
			raceInfoCPU[4].text = getCareerWinsPercentage();
			
			raceInfoPLAYER[0].text = m.Opponent.name;
			raceInfoPLAYER[1].text = m.Opponent.bestET.ToString("0.000f");
			raceInfoPLAYER[2].text = m.Opponent.bestSpeed.ToString("000.00f");
			raceInfoPLAYER[3].text = m.Opponent.wins.ToString();
			raceInfoPLAYER[4].text = getOpponentWinsPercentage();
		}
		else
		{
			raceInfoCPU[0].text = m.Opponent.name;
			raceInfoCPU[1].text = m.Opponent.bestET.ToString("0.000f");
			raceInfoCPU[2].text = m.Opponent.bestSpeed.ToString("000.00f");
			raceInfoCPU[3].text = m.Opponent.wins.ToString();
			raceInfoCPU[4].text = getOpponentWinsPercentage();
			
			raceInfoPLAYER[0].text = getPlayername();
			raceInfoPLAYER[1].text = m.player.bestET.ToString("0.000f");
			raceInfoPLAYER[2].text = m.player.bestMPH.ToString("000.00f");
			raceInfoPLAYER[3].text = m.player.wins.ToString();
			raceInfoPLAYER[4].text = getCareerWinsPercentage();
		}
	}	
	
	
	
	//the racingStatsMenu comes into view when results or winners are displayed etc.
	public IEnumerator showRaceInfo_SP_endOfRace()
	{
		racingStatsMenu.Open();
		blackout.gameObject.SetActive(false);		
		m.gameState = GameMode.tapToContinue;
		
		HintUpgrades.SetActive(false);
		HintBlueprinting.SetActive(false);
		joinRaceButton.SetActive(false);
		HUDMenu.vehicleInput.Close();
		
		header.Refresh();
		
		winlose_left.gameObject.SetActive(true);
		winlose_right.gameObject.SetActive(true);
		hideFeedback();

		acceptRejectButtons.SetActive(false);
		hideAcceptLights();


		//disable animations from previous race (while waiting a frame for global animation to be off)
		while(!disablePulseAnims())
		{yield return null;}
		
		//pulse the values that are new bests...
		if(newBestET == true) 
			pulseET(m.player.laneId);
		
		if(newBestRT == true) 
			pulseRT(m.player.laneId);
		
		if(newBestSPD == true) 
			pulseMPH(m.player.laneId);
		
		//reset and wait for the next race, where player may get new bests 
		newBestET = false;
		newBestRT = false;
		newBestSPD = false;

		
		raceInfoCENTRE[1].text = "RT";
		raceInfoCENTRE[2].text = "ET";
		raceInfoCENTRE[3].text = "MPH";	
		raceInfoCENTRE[4].text = "TOTAL";
		
		
		if(m.player.laneId == 1)
		{
			raceInfoCPU[0].text = getPlayername();
			raceInfoCPU[1].text = m.player.RT.ToString("0.000f");
			raceInfoCPU[2].text = m.player.ET.ToString("0.000f");
			raceInfoCPU[3].text = m.player.MPH.ToString("000.00f");
			raceInfoCPU[4].text = m.player.TT.ToString("0.000f");
			
			
			raceInfoPLAYER[0].text = m.Opponent.name;
			raceInfoPLAYER[1].text = m.Opponent.reaction.ToString("0.000f");
			raceInfoPLAYER[2].text = m.Opponent.ET.ToString("0.000f");
			raceInfoPLAYER[3].text = m.Opponent.speed.ToString("000.00f");
			raceInfoPLAYER[4].text = m.Opponent.TT.ToString("0.000f");
			
			
			if( m.player.hasWon ==true){
				if(m.player.wonFinal)
				winlose_left.setLevelUp();
				else
				winlose_left.setWinner();
				winlose_right.setLoser();
			}
			
			
			if(m.player.hasWon == false ){
				winlose_right.setWinner();
				winlose_left.setLoser();	
			}

			//check for disqualified player
			if(m.player.isDisqualified) //player disqualify
			{
				//set all of the player's data to red to show as being invalid
				raceInfoCPU[1].text = "[ff0000]---";
				raceInfoCPU[2].text = "[ff0000]---";
				raceInfoCPU[3].text = "[ff0000]---";
				raceInfoCPU[4].text = "[ff0000]---";
				
				//give an extra banner for player disqualifying
				winlose_right.setWinner();
				winlose_left.setDisqualified(); 
			}
			
		}
		
		else   //if laneId is 2
		{
			raceInfoCPU[0].text = m.Opponent.name;
			raceInfoCPU[1].text = m.Opponent.reaction.ToString("0.000f");
			raceInfoCPU[2].text = m.Opponent.ET.ToString("0.000f");
			raceInfoCPU[3].text = m.Opponent.speed.ToString("000.00f");
			raceInfoCPU[4].text = m.Opponent.TT.ToString("0.000f");
			
			raceInfoPLAYER[0].text = getPlayername();
			raceInfoPLAYER[1].text = m.player.RT.ToString("0.000f");
			raceInfoPLAYER[2].text = m.player.ET.ToString("0.000f");
			raceInfoPLAYER[3].text = m.player.MPH.ToString("000.00f");
			raceInfoPLAYER[4].text = m.player.TT.ToString("0.000f");
			
			if(m.player.hasWon ==true){
				if(m.player.wonFinal)
				winlose_right.setLevelUp();
				else 
				winlose_right.setWinner();
				winlose_left.setLoser();
			}
			
			
			if(m.player.hasWon == false ){
				winlose_right.setLoser();
				winlose_left.setWinner();	
			}

			//check for disqualified player
			if(m.player.isDisqualified) //player disqualify
			{
				//set all of the player's data to red to show as being invalid
				raceInfoPLAYER[1].text = "[ff0000]---";
				raceInfoPLAYER[2].text = "[ff0000]---";
				raceInfoPLAYER[3].text = "[ff0000]---";
				raceInfoPLAYER[4].text = "[ff0000]---";
				
				//give an extra banner for player disqualifying
				winlose_left.setWinner();
				winlose_right.setDisqualified(); 
			}

		}

		
			
	}	


	public void ShowRaceInfo_MP_matchmaking(bool isDelayed)
	{

		StartCoroutine(showRaceInfo_MP_matchmaking(isDelayed));

	}


	/// <summary>
	/// Shows the versus screen before an opponent is known. The opponent's side gets placeholder
	/// dashes and sprite "32" from helmet atlas 1 until showRaceInfo_MP_readyToRace fills in the
	/// real data.
	/// </summary>
	private IEnumerator showRaceInfo_MP_matchmaking(bool isDelayed)
	{

		//get helmets for the online players. These are both in-ram stored versions
		// that will get rebuilt at the start of each multiplayer, a little clntr->svr->clnt race going on here
		refreshPlayerHelmetMP();

		//refresh UI
		setFeedback(" ");
		playerCount.alpha = 1.0f;
		HUDmessages.SetActive(true);
		HUDMenu.camButton.interactable = false;
		

		//center display
		racingStatsMenu.Open();
		
		header.Refresh();
		raceInfoUPPER[0].text = "[f6d54f]ONLINE MULTIPLAYER";
		raceInfoUPPER[1].text = string.Empty;
		
		raceInfoCENTRE[1].text = "ET";
		raceInfoCENTRE[2].text = "MPH";
		raceInfoCENTRE[3].text = "WINS";	
		raceInfoCENTRE[4].text = "WINS%";
		

		//upper displays
		if(m.player.laneMP == 1)
		{
			helmetRight.atlas = helmetAtlases[1];
			helmetRight.spriteName = "32";
			
			raceInfoPLAYER[0].text = "---";
			raceInfoPLAYER[1].text = "---";
			raceInfoPLAYER[2].text = "---";
			raceInfoPLAYER[3].text = "---";
			raceInfoPLAYER[4].text = "---";
			
			raceInfoCPU[0].text = getPlayername();
			raceInfoCPU[1].text = m.player.bestET_MP.ToString("0.000f");
			raceInfoCPU[2].text = m.player.bestMPH_MP.ToString("000.00f");
			raceInfoCPU[3].text = m.player.wins_MP.ToString();
			raceInfoCPU[4].text = getCareerWinsPercentageMP();
		}
		
		else
		{
			helmetLeft.atlas = helmetAtlases[1];
			helmetLeft.spriteName = "32";
			
			raceInfoCPU[0].text = "---";
			raceInfoCPU[1].text = "---";
			raceInfoCPU[2].text = "---";
			raceInfoCPU[3].text = "---";
			raceInfoCPU[4].text = "---";
			
			raceInfoPLAYER[0].text = getPlayername();
			raceInfoPLAYER[1].text = m.player.bestET_MP.ToString("0.000f");
			raceInfoPLAYER[2].text = m.player.bestMPH_MP.ToString("000.00f");
			raceInfoPLAYER[3].text = m.player.wins_MP.ToString();
			raceInfoPLAYER[4].text = getCareerWinsPercentageMP();
		}

		blackout.gameObject.SetActive(true);
		// The argument passed to the blackout's Play selects the direction. This call passes
		// false, and bothPlayersAccepted passes true.
		blackout.SendMessage("Play",false);

		//if the match is delayed, first wait a bit, that happens after
		if(isDelayed)
			yield return new WaitForSeconds(0.5f);

		//obviously enough, we need to see the UI to see the race versus screen
		HUDMenu.Open();

		header.DQ(HeaderMenuController.DQTYPE.OK);
		header.OpenInRacingMode();

		hideBurnoutBar();
		showFeedback();

		clearScoreboards();

		//bottom buttons
		racingStatsMenu.tapToContinueBtn.SetActive(false);
		winlose_left.gameObject.SetActive(false);
		winlose_right.gameObject.SetActive(false);
		joinRaceButton.SetActive(false);

		HUDMenu.SetActiveBlueprintingBtn(true);	
		HUDMenu.doublePrizeBtn.Hide();
		
		refreshBlueprintingUI();
		HUDMenu.vehicleInput.Close();
		
		HintUpgrades.SetActive(false);
		HintBlueprinting.SetActive(false);

		//disable animations from previous race
		disablePulseAnims();

		acceptRejectButtons.SetActive(false);
		// Both accept lights are switched on in the off state here. activateAcceptLight later
		// turns on the light for one lane.
		resetAcceptLights();

	}


	public IEnumerator showRaceInfo_MP_readyToRace()
	{
		
		refreshBurnoutBar();
		
		playerCount.alpha = 0.0f;
		HUDMenu.camButton.interactable = true;
		
		acceptRejectButtons.SetActive(true);
		
		//        __________________________
		//       \_____|___________________\__
		//			 |    |
		//       		 |
		//  
		raceInfoUPPER[0].text = "[f6d54f]ONLINE MULTIPLAYER";
		
		// Inventory list 3 holds the tracks, and MP_trackID indexes it for the track name.
		raceInfoUPPER[1].text = m.inventory[(int)itemCategory.track].items[m.player.MP_trackID].name;
		
		//        _________________
		//       \_______________|__\__
		//			 |      |
		//       	     |
		if(m.player.laneMP == 1)
		{
			raceInfoCPU[0].text = getPlayername();
			raceInfoCPU[1].text = m.player.bestET_MP.ToString("0.000f");
			raceInfoCPU[2].text = m.player.bestMPH_MP.ToString("000.00f");
			raceInfoCPU[3].text = m.player.wins_MP.ToString();
			raceInfoCPU[4].text = getCareerWinsPercentageMP();
			
			raceInfoPLAYER[0].text = getNetworkPlayername();
			raceInfoPLAYER[1].text = m.networkPlayer.bestET.ToString("0.000f");
			raceInfoPLAYER[2].text = m.networkPlayer.bestMPH.ToString("000.00f");
			raceInfoPLAYER[3].text = m.networkPlayer.wins.ToString();
			raceInfoPLAYER[4].text = m.networkPlayer.winsPercent.ToString("0") + "%";
		}
		
		else
		{
			raceInfoCPU[0].text = getNetworkPlayername();
			raceInfoCPU[1].text = m.networkPlayer.bestET.ToString("0.000f");
			raceInfoCPU[2].text = m.networkPlayer.bestMPH.ToString("000.00f");
			raceInfoCPU[3].text = m.networkPlayer.wins.ToString();
			raceInfoCPU[4].text = m.networkPlayer.winsPercent.ToString("0") + "%";
			
			raceInfoPLAYER[0].text = getPlayername();
			raceInfoPLAYER[1].text = m.player.bestET_MP.ToString("0.000f");
			raceInfoPLAYER[2].text = m.player.bestMPH_MP.ToString("000.00f");
			raceInfoPLAYER[3].text = m.player.wins_MP.ToString();
			raceInfoPLAYER[4].text = getCareerWinsPercentageMP();
		}
		
		//center feedback area
		setFeedback("         ACCEPT OPPONENT?");


		//check if other player is still there
		if(PhotonNetwork.otherPlayers.Length < 1)
		{
			m.raceRejected();
			Debug.Log("opponent has left. Rejecting race...");
			yield break;
		}


		//wait for a while for the player to check out the whole screen, 
		//but keep checking in contrast to a single long wait
		//also check that the game state is still on tapToContinue
		yield return new WaitForSeconds (1.0f);
		float timeout = Time.time + 10.0f;
		
		while(Time.time < timeout)
		{
			
			if(PhotonNetwork.otherPlayers.Length < 1)
			{
				m.raceRejected();
				Debug.Log("opponent has left. Rejecting race...");
				yield break;
			}
			if(m.gameState!=GameMode.tapToContinue) 
				yield break;
			
			yield return null;
		}
		

		Debug.Log("starting auto-accept countdown");
		
		//and countdown to automatically accept the race
		float delay = 1;
		setFeedback("         ACCEPTING IN 5...");
		yield return new WaitForSeconds(delay);
		
		if(PhotonNetwork.otherPlayers.Length < 1)
		{
			m.raceRejected();
			Debug.Log("opponent has left. Rejecting race...");
			yield break;
		}
		if(m.gameState!=GameMode.tapToContinue) 
		{
			setFeedback(" ");
			yield break;
		}
		
		
		setFeedback("         ACCEPTING IN 4...");
		yield return new WaitForSeconds(delay);
		
		if(PhotonNetwork.otherPlayers.Length < 1)
		{
			m.raceRejected();
			Debug.Log("opponent has left. Rejecting race...");
			yield break;
		}
		if(m.gameState!=GameMode.tapToContinue) 
		{
			setFeedback(" ");
			yield break;
		}
		
		setFeedback("         ACCEPTING IN 3...");
		yield return new WaitForSeconds(delay);

		if(PhotonNetwork.otherPlayers.Length < 1)
		{
			m.raceRejected();
			Debug.Log("opponent has left. Rejecting race...");
			yield break;
		}
		if(m.gameState!=GameMode.tapToContinue) 
		{
			setFeedback(" ");
			yield break;
		}
		
		setFeedback("         ACCEPTING IN 2...");
		yield return new WaitForSeconds(delay);
		
		if(PhotonNetwork.otherPlayers.Length < 1)
		{
			m.raceRejected();
			Debug.Log("opponent has left. Rejecting race...");
			yield break;
		}
		if(m.gameState!=GameMode.tapToContinue) 
		{
			setFeedback(" ");
			yield break;
		}
		
		setFeedback("         ACCEPTING IN 1...");
		yield return new WaitForSeconds(delay);
		
		if(PhotonNetwork.otherPlayers.Length < 1)
		{
			m.raceRejected();
			Debug.Log("opponent has left. Rejecting race...");
			yield break;
		}
		if(m.gameState!=GameMode.tapToContinue) 
		{
			setFeedback(" ");
			yield break;
		}
		
		//after countdown, simulate that we clicked accept
		setFeedback(" ");
		
		acceptBTN();

	}

	private void rejectBTN()
	{
		m.raceRejected();
	}

	private void acceptBTN()
	{
		m.youAcceptedRace();

		//remove buttons
		acceptRejectButtons.SetActive(false);
		setFeedback("                 WAITING...");
	}

	public IEnumerator bothPlayersAccepted()
	{

		acceptRejectButtons.SetActive(false);
		blackout.SendMessage("Play",true);
		
		//countdown to starting the race:
		float delay = 1;
		
		setFeedback("           starting in 3...");
		yield return new WaitForSeconds(delay);

		// Each step stops the countdown if the game state has fallen below waitingForBurnout.
		// That prevents a race from starting after the session has reset.
		if(m.localGameStateIndex() < (int)GameMode.waitingForBurnout)
			yield break;

		setFeedback("           starting in 2...");
		yield return new WaitForSeconds(delay);

		if(m.localGameStateIndex() < (int)GameMode.waitingForBurnout)
			yield break;

		setFeedback("           starting in 1..."); 
		yield return new WaitForSeconds(delay);

		if(m.localGameStateIndex() < (int)GameMode.waitingForBurnout)
			yield break;

		setFeedback(" ");

		StartCoroutine(m.beginMultiplayerRace());
		racingStatsMenu.Close();
		
		HUDMenu.vehicleInput.Open();
		
		HUDMenu.SetActiveBlueprintingBtn(false);
		HUDMenu.doublePrizeBtn.Hide();
		
		header.Refresh();

	}

	private void hideAcceptLights()
	{
		acceptLightLeft.gameObject.SetActive(false);
		acceptLightRight.gameObject.SetActive(false);
	}

	private void resetAcceptLights()
	{
		acceptLightLeft.gameObject.SetActive(true);
		acceptLightRight.gameObject.SetActive(true);
		
		acceptLightLeft.spriteName = "acceptLightOff"; 
		acceptLightRight.spriteName = "acceptLightOff"; 
	}

	public void activateAcceptLight(int lane)
	{
		if(lane == 1)
			acceptLightLeft.spriteName = "acceptLightOn"; 
		else
			acceptLightRight.spriteName = "acceptLightOn"; 
	}

	//the racingStatsMenu comes into view when results or winners are displayed etc.
	public IEnumerator showRaceInfo_MP_endOfRace()
	{
		racingStatsMenu.Open();
		
		winlose_left.gameObject.SetActive(true);
		winlose_right.gameObject.SetActive(true);
		
		HintUpgrades.SetActive(false);
		HintBlueprinting.SetActive(false);
		HUDMenu.vehicleInput.Close();
		hideFeedback();
		racingStatsMenu.tapToContinueBtn.SetActive(false);


		hideAcceptLights();
		joinRaceButton.SetActive(true);
		// Runs alongside this coroutine. The join button stays unclickable until that countdown
		// finishes.
		StartCoroutine (startCountdownJoinNewRace ());
		
		header.Refresh();



		
		//disable animations from previous race (while waiting a frame for global animation to be off)
		while(!disablePulseAnims())
		{yield return null;}
		
		
		//pulse the values that are new bests...
		if(newBestET == true) 
			pulseET(m.player.laneMP);
		
		if(newBestRT == true) 
			pulseRT(m.player.laneMP);
		
		if(newBestSPD == true) 
			pulseMPH(m.player.laneMP);
		
		//reset and wait for the next race, where player may get new bests 
		newBestET = false;
		newBestRT = false;
		newBestSPD = false;
		
		
		raceInfoCENTRE[1].text = "RT";
		raceInfoCENTRE[2].text = "ET";
		raceInfoCENTRE[3].text = "MPH";	
		raceInfoCENTRE[4].text = "TOTAL";
		
		if(m.player.laneMP == 1)
		{
			//display left side as your current player:
			raceInfoCPU[0].text = getPlayername();
			raceInfoCPU[1].text = m.player.RT.ToString("0.000f");
			raceInfoCPU[2].text = m.player.ET.ToString("0.000f");
			raceInfoCPU[3].text = m.player.MPH.ToString("000.00f");
			raceInfoCPU[4].text = m.player.TT.ToString("0.000f");
			
			
			raceInfoPLAYER[0].text = getNetworkPlayername();
			raceInfoPLAYER[1].text = m.networkPlayer.RT.ToString("0.000f");
			raceInfoPLAYER[2].text = m.networkPlayer.ET.ToString("0.000f");
			raceInfoPLAYER[3].text = m.networkPlayer.MPH.ToString("000.00f");
			raceInfoPLAYER[4].text = m.networkPlayer.TT.ToString("0.000f");
			
			
			// Both banners are first set to loser, and then one is promoted to winner. Each
			// disqualification check afterwards can replace that banner on its own side.
			winlose_left.setLoser();
			winlose_right.setLoser();
			if(m.player.hasWon ==true)
				winlose_left.setWinner();
			else
				winlose_right.setWinner();

			//check for disqualified player
			if(m.player.isDisqualified) //player disqualify
			{
				//set all of the player's data to red to show as being invalid
				raceInfoCPU[1].text = "[ff0000]---";
				raceInfoCPU[2].text = "[ff0000]---";
				raceInfoCPU[3].text = "[ff0000]---";
				raceInfoCPU[4].text = "[ff0000]---";
				
				//give an extra banner for player disqualifying
				winlose_left.setDisqualified(); 
			}
			
			if(m.networkPlayer.isDisqualified) //opponent disqualify
			{
				//set all of the player's data to red to show as being invalid
				raceInfoPLAYER[1].text = "[ff0000]---";
				raceInfoPLAYER[2].text = "[ff0000]---";
				raceInfoPLAYER[3].text = "[ff0000]---";
				raceInfoPLAYER[4].text = "[ff0000]---";
				
				//give an extra banner for player disqualifying
				winlose_right.setDisqualified(); 
			}
			
		}
		else   //if laneId is 2
		{
			raceInfoCPU[0].text = getNetworkPlayername();
			raceInfoCPU[1].text = m.networkPlayer.RT.ToString("0.000f");
			raceInfoCPU[2].text = m.networkPlayer.ET.ToString("0.000f");
			raceInfoCPU[3].text = m.networkPlayer.MPH.ToString("000.00f");
			raceInfoCPU[4].text = m.networkPlayer.TT.ToString("0.000f");
			
			raceInfoPLAYER[0].text = getPlayername();
			raceInfoPLAYER[1].text = m.player.RT.ToString("0.000f");
			raceInfoPLAYER[2].text = m.player.ET.ToString("0.000f");
			raceInfoPLAYER[3].text = m.player.MPH.ToString("000.00f");
			raceInfoPLAYER[4].text = m.player.TT.ToString("0.000f");
			
			winlose_right.setLoser();
			winlose_left.setLoser();
			
			if(m.player.hasWon == true)
				winlose_right.setWinner();
			else
				winlose_left.setWinner();


			//check for disqualified player
			if(m.player.isDisqualified) //player disqualify
			{
				//set all of the player's data to red to show as being invalid
				raceInfoPLAYER[1].text = "[ff0000]---";
				raceInfoPLAYER[2].text = "[ff0000]---";
				raceInfoPLAYER[3].text = "[ff0000]---";
				raceInfoPLAYER[4].text = "[ff0000]---";
				
				//give an extra banner for player disqualifying
				winlose_right.setDisqualified(); 
			}
			
			if(m.networkPlayer.isDisqualified) //opponent disqualify
			{
				//set all of the player's data to red to show as being invalid
				raceInfoCPU[1].text = "[ff0000]---";
				raceInfoCPU[2].text = "[ff0000]---";
				raceInfoCPU[3].text = "[ff0000]---";
				raceInfoCPU[4].text = "[ff0000]---";
				
				//give an extra banner for player disqualifying
				winlose_left.setDisqualified(); 
			}
			
			
		}
	}


	private IEnumerator startCountdownJoinNewRace()
	{
		// The collider is disabled so the join button cannot be tapped during the countdown. If
		// the game state drops below finished, the coroutine stops early and leaves the button
		// disabled and dimmed.
		joinRaceButton.GetComponent<Collider> ().enabled = false;
		joinRaceCountdown.alpha = 0.5f;
		tapForNewRace.alpha = 0.5f;
		
		//countdown to starting the race:
		float delay = 1;
		
		joinRaceCountdown.text = "READY IN 3...";
		yield return new WaitForSeconds(delay);
		
		if(m.localGameStateIndex() < (int)GameMode.finished)
			yield break;

		joinRaceCountdown.text = "READY IN 2...";
		yield return new WaitForSeconds(delay);
		
		if(m.localGameStateIndex() < (int)GameMode.finished)
			yield break;

		joinRaceCountdown.text = "READY IN 1..."; 
		yield return new WaitForSeconds(delay);
		
		if(m.localGameStateIndex() < (int)GameMode.finished)
			yield break;

		joinRaceCountdown.text = "TAP FOR NEW RACE"; 
		joinRaceButton.GetComponent<Collider> ().enabled = true;
		joinRaceCountdown.alpha = 0.0f;
		tapForNewRace.alpha = 1.0f;
	}

	private void joinRaceBTN()
	{
		// The reset is passed true and is followed by a hard save. The option toggles below use
		// SoftSave.
		m.resetMultiplayerRace(true);
		
		SaveSystem.HardSave(); 
	}
	
	
	/// <summary>
	/// The first two seconds show blank text, and the burnout numbers follow. The countdown stops
	/// once the game state moves past waitingForBurnout. Nothing is started at the end, so this only
	/// updates the text.
	/// </summary>
	public IEnumerator burnoutCountdown()
	{
		showFeedback();
		
		//countdown to starting the race:
		float delay = 1;
		
		setFeedback(" ");
		yield return new WaitForSeconds(delay);
		
		if(m.localGameStateIndex() > (int)GameMode.waitingForBurnout)
			yield break;

		setFeedback(" ");
		yield return new WaitForSeconds(delay);

		if(m.localGameStateIndex() > (int)GameMode.waitingForBurnout)
			yield break;

		setFeedback("            burnout in 3...");
		yield return new WaitForSeconds(delay);

		if(m.localGameStateIndex() > (int)GameMode.waitingForBurnout)
			yield break;

		setFeedback("            burnout in 2...");
		yield return new WaitForSeconds(delay);

		if(m.localGameStateIndex() > (int)GameMode.waitingForBurnout)
			yield break;

		setFeedback("            burnout in 1..."); 
		yield return new WaitForSeconds(delay);

		if(m.localGameStateIndex() > (int)GameMode.waitingForBurnout)
			yield break;
		
	}

	private void refreshUpperInfoPanel()
	{
		int roundID = m.round[m.player.singleplayerSelectedTrack];
		
		raceInfoUPPER[0].text = getRoundName(roundID);
		
		raceInfoUPPER[1].text = 
			m.inventory[(int)itemCategory.track].items[m.player.singleplayerSelectedTrack].name + "  LEVEL " + getTrackLevel();
	}

	/// <summary>
	/// Returns a whole-number percentage, and 0 when there are no races. For example, 2 wins in 3
	/// races gives 66.67, which rounds to 67.
	/// </summary>
	public int GetWinsPercent(int raceCount, int wins)
	{
		if(raceCount > 0) //avoid division by zero
		{
			float percent = ((float)wins / (float)raceCount) * 100.0f;
			return Mathf.RoundToInt(percent);
		}
		return 0;
	}
	
	public string getCareerWinsPercentage()
	{		
		return GetWinsPercentText(m.raceCount, m.player.wins);
	}
	
	public string getCareerWinsPercentageMP()
	{
		return GetWinsPercentText(m.raceCount_MP, m.player.wins_MP);
	}
	
	public string getOpponentWinsPercentage()
	{
		return GetWinsPercentText(m.Opponent.raceCount, m.Opponent.wins);
	}

	private string GetWinsPercentText(int raceCount, int wins)
	{
		return GetWinsPercent(raceCount, wins).ToString("0") + "%";
	}

	public string getFirstoffline()
	{
		// With no races counted, this single-player version shows "--%" while getFirstofflineMP
		// shows "0%". The "00" format pads, so 1 in 20 shows "05%".
		if(m.firstofflineRaceCount == 0)   //avoid division by zero
			return "--%"; 
		float firstOfflineCount = m.player.firstoffline;
		float firstOfflineRaces    = m.firstofflineRaceCount;
		
		float percent = (firstOfflineCount / firstOfflineRaces)*100;
		
		return percent.ToString("00")+"%"; 
	}
	
	public string getFirstofflineMP()
	{
		if(m.firstofflineRaceCount_MP == 0)   //avoid division by zero
			return "0%"; 
		float firstOfflineCount = m.player.firstoffline_MP;
		float firstOfflineRaces    = m.firstofflineRaceCount_MP; 
		
		float percent = (firstOfflineCount / firstOfflineRaces)*100;
		
		
		
		return percent.ToString("00")+"%"; 
	}
	
	private string getTrackLevel()
	{
		int level = m.level[m.player.singleplayerSelectedTrack];
		// The stored level is zero-based, so level 0 shows as "LEVEL 1".
		level++; //otherwise it will not start from level 1
		
		return level.ToString();
	}

	/// <summary>
	/// An empty name falls back to fallbackPlayername, which is returned without the cut or
	/// uppercasing. Other names are cut to 10 characters and uppercased for display only. The
	/// stored playername is never changed.
	/// </summary>
	public string getPlayername()
	{
		string result = m.player.playername;
		
		if( result == string.Empty )
		{
			return m.fallbackPlayername;
		}

		// Note: this is a temp hotfix for overlapping names on UI.
		// This fix is only for displaying purposes and should never set m.player.playername,
		// and should be gone when the new free text field has a character limit.
		if (result.Length > 10)
		{
			result = result.Substring(0, 10);
		}

		result = result.ToUpper();

		return result;
	}
	
	/// <summary>
	/// Unlike getPlayername there is no empty-name fallback here, so an empty network name shows
	/// blank.
	/// </summary>
	private string getNetworkPlayername()
	{
		string result = m.networkPlayer.playername;

		// Note: this is a temp hotfix for overlapping names on UI.
		// This fix is only for displaying purposes and should never set m.player.playername,
		// and should be gone when the new free text field has a character limit.
		if (result.Length > 10)
		{
			result = result.Substring(0, 10);
		}
		
		result = result.ToUpper();
		return result;
	}
	
	/// <summary>
	/// Only rounds 1 to 4 have a title. Any other round ID gives an empty header line.
	/// </summary>
	private string getRoundName(int roundID)
	{
		string s = string.Empty;
		
		switch (roundID)
		{
			case 1:
			s = "[f6d54f] ROUND 1 QUALIFYING";
			break;
			case 2:
			s = "[f6d54f] ROUND 2 QUARTER-FINAL";
			break;
			case 3:
			s = "[f6d54f] ROUND 3 SEMI-FINAL";
			break;
			case 4:
			s = "[f6d54f] ROUND 4 FINAL";
			break;
		}
		
		return s;
	}
	
	//CHECKBOXES:
	private void helpCHECKBOX(GameObject sender)
	{
		
		UICheckbox cb = sender.GetComponent<UICheckbox>();
		
		
		if (cb.isChecked == true)
		{
			//tutorials
			m.tutorial = true;
		}
		else
		{
			m.tutorial = false;
		}
		
		SaveSystem.SoftSave();
	}

	private void soundCHECKBOX(GameObject sender)
	{
		
		UICheckbox cb = sender.GetComponent<UICheckbox>();
		
		if (cb.isChecked == true)
		{
			m.soundOption = true;
			// Sets the global AudioListener volume, so it mutes or restores all game audio, not
			// just one source.
			AudioListener.volume = 1f;
		}
		else
		{
			m.soundOption = false;
			AudioListener.volume = 0f;
		}
		
		// Each option toggle saves with SoftSave right away, so the setting persists without a
		// hard save.
		SaveSystem.SoftSave();
	}

	public void OnEnableUsageSharing(GameObject sender)
	{
		UICheckbox cb = sender.GetComponent<UICheckbox>();
		GameManager.Instance.analyticsManager.enableUsageSharing = cb.isChecked;
		
		SaveSystem.SoftSave();
	}

	public void OnTiltSteeringCheckbox(GameObject sender)
	{
		m.tiltSteering = sender.GetComponent<UICheckbox>().isChecked;
		SaveSystem.SoftSave();
	}

}
