/*
 * Each late frame, snaps this camera exactly onto an anchor's position and rotation, once a
 * coroutine has found the anchors after the player's object exists.
 */
using UnityEngine;
using System.Collections;

public class CAMdriver : MonoBehaviour
{

	public Transform lookAt;
	public Transform target;
	public float damping = 6;
	

	void LateUpdate()
	{
		// Every late frame without a target starts a fresh init coroutine, and each one assigns
		// the same anchors.
		if (target == null) {

			StartCoroutine (init ());

			return;
		}

		// The pose is copied with no smoothing, so damping and lookAt are not read here.
		transform.position = target.position;
		transform.rotation = target.rotation;

	}

	IEnumerator init()
	{		

		while (GameManager.Instance.player.go == null) {
			yield return null;
		}

		Debug.Log ("driver cam init");

		this.lookAt = GameObject.Find ("CAM driver lookAt").transform;
		this.target = GameObject.Find ("CAM driver pos 2").transform;
	}
		
}
