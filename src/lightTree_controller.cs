/*
 * Drives a two-lane start tree by recolouring bulb renderers and switching flare objects on or
 * off. Awake registers the tree and the lane spawn points with GameManager, resets every bulb and
 * parks the tree on the first anchor. Race code then lights it step by step through prestageLane,
 * stageLane, yellow, and greenlight or redlight per lane, while yellowOff and reset restore unlit
 * states. Every colour is read from the colours array by index, and the mode only changes which
 * pair of indices the staging bulbs use. Lane ids are crossed, so lane 1 drives the P2 groups and
 * lane 2 drives the P1 groups.
 */
using UnityEngine;

public class lightTree_controller : MonoBehaviour {

	public enum lightTreeMode {globes,LED};
	public lightTreeMode type;

	/// <summary>
	/// The staging colours are chosen again at the start of Awake, reset and yellowOff: globes mode
	/// uses indices 0 and 1, LED mode uses 8 and 9.
	/// </summary>
	Color stagingActiveColour;
	Color stagingInactiveColour;

	/// <summary>
	/// Awake needs index 0, and index 1 is read only when setPosition is given 1.
	/// </summary>
	public Transform[] positions;
	/// <summary>
	/// The track's start position of each lane, indexed by lane id (1 left, 2 right).
	/// </summary>
	public Transform[] spawnPoints;

	/// <summary>
	/// Each element of these groups must carry a Renderer, and the matching _flare array is
	/// switched on whenever its group is lit.
	/// </summary>
	public GameObject[] _P1stagingA;
	public GameObject[] _P1stagingB;
	public GameObject[] _P1stagingBwhite;
	public GameObject[] _P1yellow;
	public GameObject[] _P1green;
	public GameObject[] _P1red;

	public GameObject[] _P2stagingA;
	public GameObject[] _P2stagingB;
	public GameObject[] _P2stagingBwhite;
	public GameObject[] _P2yellow;
	public GameObject[] _P2green;
	public GameObject[] _P2red;

	public GameObject[] _flareP1stagingA;
	public GameObject[] _flareP1stagingB;
	public GameObject[] _flareP1stagingBwhite;
	public GameObject[] _flareP1yellow;
	public GameObject[] _flareP1green;
	public GameObject[] _flareP1red;

	public GameObject[] _flareP2stagingA;
	public GameObject[] _flareP2stagingB;
	public GameObject[] _flareP2stagingBwhite;
	public GameObject[] _flareP2yellow;
	public GameObject[] _flareP2green;
	public GameObject[] _flareP2red;

	/// <summary>
	/// Palette read by fixed index: 0 lights yellow and 1 dims it, 2 lights green and 3 dims it, 4
	/// lights red and 5 dims it, 6 lights the white staging bulbs and 7 dims them. Globes mode also
	/// uses 0 and 1 for staging. Globes mode reads up to index 7 and LED mode up to index 9.
	/// </summary>
	public Color[] colours;

	private GameObject light;

	void Awake() {

		// Registers itself and the lanes with GameManager so race code can reach them. This needs
		// GameManager.Instance to exist before this Awake runs.
		GameManager.Instance.lightTree = this;
		GameManager.Instance.spawnPoint = spawnPoints;

		reset ();

		setPosition (0);

		if (type == lightTreeMode.globes) {
			stagingActiveColour = colours[0];
			stagingInactiveColour = colours[1];
		} else {
			stagingActiveColour = colours[8];
			stagingInactiveColour = colours[9];
		}

	}

	/// <summary>
	/// Reparenting keeps the world position, so the local position is zeroed to put the tree
	/// exactly on the anchor. Any value other than 1 falls back to positions[0].
	/// </summary>
	void setPosition(int cam) {
		if (cam == 1) {
			transform.parent = positions[1];	
		} else {
			transform.parent = positions[0];
		}
		transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Restores the idle look in both lanes: staging bulbs take the mode's inactive colour and
	/// white, yellow, green and red bulbs take indices 7, 1, 3 and 5. Every flare is then hidden,
	/// so calling it twice gives the same state.
	/// </summary>
	public void reset() {

		if (type == lightTreeMode.globes) {
			stagingActiveColour = colours[0];
			stagingInactiveColour = colours[1];
		}
		else {
			stagingActiveColour = colours[8];
			stagingInactiveColour = colours[9];
		}

		foreach (GameObject x in _P1stagingA)
		{ x.GetComponent<Renderer>().material.color = stagingInactiveColour;} 
		foreach (GameObject x in _P1stagingB)
		{ x.GetComponent<Renderer>().material.color = stagingInactiveColour;} 
		foreach (GameObject x in _P1stagingBwhite)
		{ x.GetComponent<Renderer>().material.color = colours[7];} 
		foreach (GameObject x in _P1yellow)
		{x.GetComponent<Renderer>().material.color = colours[1];}
		foreach (GameObject x in _P1green)
		{ x.GetComponent<Renderer>().material.color = colours[3];} 
		foreach (GameObject x in _P1red)
		{x.GetComponent<Renderer>().material.color = colours[5];} 

		foreach (GameObject x in _P2stagingA)
		{ x.GetComponent<Renderer>().material.color = stagingInactiveColour;} 
		foreach (GameObject x in _P2stagingB)
		{ x.GetComponent<Renderer>().material.color = stagingInactiveColour;} 
		foreach (GameObject x in _P2stagingBwhite)
		{ x.GetComponent<Renderer>().material.color = colours[7];} 
		foreach (GameObject x in _P2yellow)
		{x.GetComponent<Renderer>().material.color = colours[1];}
		foreach (GameObject x in _P2green)
		{ x.GetComponent<Renderer>().material.color = colours[3];} 
		foreach (GameObject x in _P2red)
		{x.GetComponent<Renderer>().material.color = colours[5];} 

		foreach (GameObject x in _flareP1stagingA)
		{ x.SetActive(false);} 
		foreach (GameObject x in _flareP1stagingB)
		{ x.SetActive(false);} 
		foreach (GameObject x in _flareP1stagingBwhite)
		{ x.SetActive(false);} 
		foreach (GameObject x in _flareP1yellow)
		{x.SetActive(false);}
		foreach (GameObject x in _flareP1green)
		{ x.SetActive(false);} 
		foreach (GameObject x in _flareP1red)
		{x.SetActive(false);} 

		foreach (GameObject x in _flareP2stagingA)
		{ x.SetActive(false);} 
		foreach (GameObject x in _flareP2stagingB)
		{ x.SetActive(false);} 
		foreach (GameObject x in _flareP2stagingBwhite)
		{ x.SetActive(false);} 
		foreach (GameObject x in _flareP2yellow)
		{x.SetActive(false);}
		foreach (GameObject x in _flareP2green)
		{ x.SetActive(false);} 
		foreach (GameObject x in _flareP2red)
		{x.SetActive(false);} 

	}

	/// <summary>
	/// Works like reset, but only for the staging and yellow groups. Green and red bulbs and their
	/// flares keep whatever greenlight or redlight set, so a lane that got its green stays green.
	/// </summary>
	public void yellowOff() {

		if (type == lightTreeMode.globes) {
			stagingActiveColour = colours[0];
			stagingInactiveColour = colours[1];
		} else {
			stagingActiveColour = colours[8];
			stagingInactiveColour = colours[9];
		}

		foreach (GameObject x in _P1stagingA)
		{ x.GetComponent<Renderer>().material.color = stagingInactiveColour;} 
		foreach (GameObject x in _P1stagingB)
		{ x.GetComponent<Renderer>().material.color = stagingInactiveColour;} 
		foreach (GameObject x in _P1stagingBwhite)
		{ x.GetComponent<Renderer>().material.color = colours[7];} 
		foreach (GameObject x in _P1yellow)
		{x.GetComponent<Renderer>().material.color = colours[1];}

		foreach (GameObject x in _P2stagingA)
		{ x.GetComponent<Renderer>().material.color = stagingInactiveColour;} 
		foreach (GameObject x in _P2stagingB)
		{ x.GetComponent<Renderer>().material.color = stagingInactiveColour;} 
		foreach (GameObject x in _P2stagingBwhite)
		{ x.GetComponent<Renderer>().material.color = colours[7];} 
		foreach (GameObject x in _P2yellow)
		{x.GetComponent<Renderer>().material.color = colours[1];}

		foreach (GameObject x in _flareP1stagingA)
		{ x.SetActive(false);} 
		foreach (GameObject x in _flareP1stagingB)
		{ x.SetActive(false);} 
		foreach (GameObject x in _flareP1stagingBwhite)
		{ x.SetActive(false);} 
		foreach (GameObject x in _flareP1yellow)
		{x.SetActive(false);}

		foreach (GameObject x in _flareP2stagingA)
		{ x.SetActive(false);} 
		foreach (GameObject x in _flareP2stagingB)
		{ x.SetActive(false);} 
		foreach (GameObject x in _flareP2stagingBwhite)
		{ x.SetActive(false);} 
		foreach (GameObject x in _flareP2yellow)
		{x.SetActive(false);}

	}

	/// <summary>
	/// Lane 2 lights the P1 prestage group and lane 1 lights the P2 group, and any other value
	/// changes nothing. The colour comes from stagingActiveColour, so the mode choice in Awake or
	/// reset must already have run.
	/// </summary>
	public void prestageLane(int lane){

		if (lane == 2) {
			foreach (GameObject x in _P1stagingA)
			{ x.GetComponent<Renderer>().material.color = stagingActiveColour;} 
			foreach (GameObject x in _flareP1stagingA)
			{ x.SetActive(true);} 
		}

		if (lane == 1) {
			foreach (GameObject x in _P2stagingA)
			{ x.GetComponent<Renderer>().material.color = stagingActiveColour;} 
			foreach (GameObject x in _flareP2stagingA)
			{ x.SetActive(true);} 
		}

	}

	/// <summary>
	/// The lane mapping is the same as in prestageLane. The normal staging bulbs take
	/// stagingActiveColour and the white ones take colours[6], each with its flare.
	/// </summary>
	public void stageLane(int lane){

		if (lane == 2) {

			foreach (GameObject x in _P1stagingB)
			{ x.GetComponent<Renderer>().material.color = stagingActiveColour;} 
			foreach (GameObject x in _flareP1stagingB)
			{ x.SetActive(true);} 

			foreach (GameObject x in _P1stagingBwhite)
			{ x.GetComponent<Renderer>().material.color = colours[6];} 
			foreach (GameObject x in _flareP1stagingBwhite)
			{ x.SetActive(true);} 

		// In LED mode the prestage flare goes off once the lane is staged, although its bulb keeps
		// the active colour. In globes mode both stay lit.
		if (type == lightTreeMode.LED) {
				foreach (GameObject x in _flareP1stagingA)
					{ x.SetActive(false);} 
			}
		}

		if (lane == 1) {
			foreach (GameObject x in _P2stagingB)
			{ x.GetComponent<Renderer>().material.color = stagingActiveColour;} 
			foreach (GameObject x in _flareP2stagingB)
			{ x.SetActive(true);} 
			foreach (GameObject x in _P2stagingBwhite)
			{ x.GetComponent<Renderer>().material.color = colours[6];} 
			foreach (GameObject x in _flareP2stagingBwhite)
			{ x.SetActive(true);} 

			if (type == lightTreeMode.LED) {
				foreach (GameObject x in _flareP2stagingA)
				{ x.SetActive(false);}
			}
		}

	}

	/// <summary>
	/// Lights yellow in both lanes at once, and only yellowOff or reset dims it again.
	/// </summary>
	public void yellow(){
		foreach (GameObject x in _P1yellow)
		{x.GetComponent<Renderer>().material.color = colours[0];}
		foreach (GameObject x in _flareP1yellow)
		{ x.SetActive(true);}
		foreach (GameObject x in _P2yellow)
		{ x.GetComponent<Renderer>().material.color = colours[0];}
		foreach (GameObject x in _flareP2yellow)
		{ x.SetActive(true);}
	}

	/// <summary>
	/// Unlike the staging methods, any lane other than 1 falls through to the P1 bulbs, so lane 0
	/// or lane 3 lights the P1 green.
	/// </summary>
	public void greenlight(int lane){
		if (lane == 1) {P2green();}
		else {P1green();}
	}

	void P1green() { //p1
		foreach (GameObject x in _P1green)
		{ x.GetComponent<Renderer>().material.color = colours[2];} 
		foreach (GameObject x in _flareP1green)
		{ x.SetActive(true);} 
	}

	void P2green() {//p2
		foreach (GameObject x in _P2green)
		{ x.GetComponent<Renderer>().material.color = colours[2];} 
		foreach (GameObject x in _flareP2green)
		{ x.SetActive(true);} 
	}

	/// <summary>
	/// Uses the same crossed mapping as greenlight: lane 1 lights the P2 red with colours[4] and
	/// any other value lights P1 red.
	/// </summary>
	public void redlight(int lane){
		if (lane == 1) {P2red();}
		else {P1red();}
	}

	void P1red() {
		foreach (GameObject x in _P1red)
		{ x.GetComponent<Renderer>().material.color = colours[4];} 
		foreach (GameObject x in _flareP1red)
		{ x.SetActive(true);} 
	}

	void P2red() {
		foreach (GameObject x in _P2red)
		{ x.GetComponent<Renderer>().material.color = colours[4];} 
		foreach (GameObject x in _flareP2red)
		{ x.SetActive(true);} 
	}
}
