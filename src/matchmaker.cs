/*
 * Runs two-player matchmaking over Photon, with the public matchmaking flag as the shared switch
 * that each callback checks. StartMatchmaker connects with retries, and then OnConnectedToMaster
 * joins a random room, creating a two-seat room if that fails. Once an opponent is present, the
 * room is closed, the message queue is paused and the "game" scene loads. OnLevelWasLoaded then
 * resumes the queue and starts the networked player. cancelMatchmaker clears the flag, disconnects
 * and stops every coroutine.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System;
using System.Collections.Generic;

public class matchmaker : Photon.MonoBehaviour
{

	public bool matchmaking;

	void feedback(string message){UIManager.Instance.setFeedback(message);}
	void feedbackAddLine(string message){UIManager.Instance.feedbackAddLine(message);}
	void debug(string message){UIManager.Instance.setDebug(message);}

	/// <summary>
	/// Losing focus counts as a pause and disconnects. While matchmaking is on,
	/// OnDisconnectedFromPhoton then starts reconnecting.
	/// </summary>
	void OnApplicationFocus(bool unpaused){OnPause (!unpaused);}
	
	void OnPause(bool paused){if (paused && PhotonNetwork.connected) {	PhotonNetwork.Disconnect();	}}

	void Update(){
		
		if (matchmaking) {
			
			if (PhotonNetwork.connected == false)
				return;

			UIManager.Instance.updatePlayerCount(PhotonNetwork.countOfPlayers);
		}

	}

	/// <summary>
	/// Makes up to 10 attempts 3 seconds apart, about 30 seconds in all, and stops early once
	/// connected or cancelled. If every attempt fails, it reports the failure and cancels.
	/// </summary>
	IEnumerator connectToNetwork(){

		int n = 0;
		while (n<10) {
			
			if (PhotonNetwork.connected) {//success
				
				yield break;
			} else if (matchmaking == false) {//cancelled

				yield break;

			} else { //not connected

				debug("attempting to connect to photon network...");
				PhotonNetwork.ConnectUsingSettings("v1.13");
				yield return new WaitForSeconds (3f);
			}
			n+=1;
		}
		feedback ("   NO CONNECTION TRY AGAIN");
		cancelMatchmaker ();
	}


	void OnFailedToConnectToPhoton(){
		Debug.Log ("OnFailedToConnectToPhoton");
	}

	public void StartMatchmaker() {
		StartCoroutine (startMatchmaker());
	}

	IEnumerator startMatchmaker() {

		matchmaking = true;

		StartCoroutine (feedbackLookingForPlayer());	

		// When already connected but not in a room, this starts neither a connection nor a join.
		if (PhotonNetwork.connected == false)
			yield return StartCoroutine (connectToNetwork());

		else if (PhotonNetwork.room != null) {
			PhotonNetwork.LeaveRoom ();
			yield break;
		}

	}

	public void cancelMatchmaker() {
		matchmaking = false;
		PhotonNetwork.Disconnect ();
		StopAllCoroutines ();
	}


	public void OnConnectedToMaster(){
		if (matchmaking) {
			PhotonNetwork.playerName = GameManager.Instance.player.playername;
			PhotonNetwork.JoinRandomRoom ();
		}
	}

	void OnDisconnectedFromPhoton() {
		if (matchmaking) {
			StartCoroutine (connectToNetwork());
		}
	}

	void OnPhotonPlayerDisconnected(PhotonPlayer player) {

		// Compares the local state's position in the enum with tapToContinue: earlier states
		// restart matchmaking, and later ones end the opponent's run.
		if (GameManager.Instance.localGameStateIndex()<(int)GameMode.tapToContinue) { //no race
			GameManager.Instance.resetMultiplayerRace (true); //redrop to matchmaking

		} else { //race

			GameManager.Instance.networkPlayer.isDisqualified = true;
			GameManager.Instance.networkPlayerState = GameMode.finished;
		}
	}

	void OnPhotonRandomJoinFailed() {

		if (matchmaking) {
			RoomOptions roomOptions = new RoomOptions () { maxPlayers = 2 }; 
			PhotonNetwork.CreateRoom (null,roomOptions,null);
		}

	}

	void OnPhotonCreateRoomFailed(){
		if (matchmaking) {
			PhotonNetwork.JoinRandomRoom ();
		}
	}

	IEnumerator OnCreatedRoom() {

		if (matchmaking == false)
			yield break;

		int n = 0;
		while (n<3) {
			// The integer Random.Range excludes 30, so each wait lasts 20 to 29 seconds, 60 to 87
			// seconds over three rounds, before a lone creator leaves.
			yield return new WaitForSeconds (UnityEngine.Random.Range(20,30));

			if (PhotonNetwork.room == null) //room closed
				yield break;
			
			else if (PhotonNetwork.room.playerCount > 1) //playerjoined
				yield break;

			n+=1;
		}
		if (PhotonNetwork.room != null) {
			Debug.Log (" no player joined my room. Leaving to look for another room...");
			PhotonNetwork.LeaveRoom (); //no player joined in time
		}
	}

	IEnumerator OnJoinedRoom() {

		while (PhotonNetwork.otherPlayers.Length < 1) {
			debug ("In a room. Waiting for opponent...");
			yield return new WaitForSeconds (0.2f);

			if (PhotonNetwork.room == null) //room closed
				yield break;
		}

		debug ("opponent has joined. Initialising race...");
		matchmaking = false;
		feedback ("              CONNECTING...");

		//lock the room so no-one else can join
		PhotonNetwork.room.open = false;
		PhotonNetwork.isMessageQueueRunning = false; //stop recieving package events when the level begins loading
		Application.LoadLevel ("game");

	}

	IEnumerator OnLevelWasLoaded(int level) {

		PhotonNetwork.isMessageQueueRunning = true;

		if (level == 3) {
		
			yield return new WaitForSeconds (1);


			// Waits one frame at a time for the joined state. If the opponent is gone meanwhile,
			// the race is reset and the wait ends.
			while (PhotonNetwork.connectionStateDetailed != ClientState.Joined) {


				if (PhotonNetwork.otherPlayers.Length < 1) {//opponent has left - interupt and redrop client to matchmaking

					GameManager.Instance.resetMultiplayerRace(false);
					yield break;

				}
	
				yield return 0;
			}

			debug ("Initialisation successful. Starting race...");
			
			GameManager.Instance.init_networkplayer ();

		}
	}

	/// <summary>
	/// Cycles the text through zero to three dots every half second, and checking the flag between
	/// steps stops it within one step of a cancel.
	/// </summary>
	IEnumerator feedbackLookingForPlayer(){

		while (matchmaking) {
			float delay = .5f;
			feedback ("   searching for opponent");
			yield return new WaitForSeconds (delay);
			if (matchmaking == false)
				yield break;
			feedback ("   searching for opponent.");
			yield return new WaitForSeconds (delay);
			if (matchmaking == false)
				yield break;
			feedback ("   searching for opponent..");
			yield return new WaitForSeconds (delay);
			if (matchmaking == false)
				yield break;
			feedback ("   searching for opponent...");
			yield return new WaitForSeconds (delay);
		}

	}

}
