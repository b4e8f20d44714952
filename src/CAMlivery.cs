/*
 * Orbits the camera around the world origin at a fixed radius while facing a target, advancing 10
 * degrees per second. switchCam_menuBG turns it on at a random start angle or turns it off.
 */
using UnityEngine;
using System.Collections;

public class CAMlivery : MonoBehaviour {
	public Transform target;
	public Quaternion rot;
	public float currentRotation;
	public Vector3 radius = new Vector3(5.0f, 0.0f, 0.0f);

		void FixedUpdate() {

		transform.LookAt(target);
		// Inside FixedUpdate, Time.deltaTime is the fixed timestep, so the angle grows 10 degrees
		// per second of game time.
		currentRotation += 1.0f * Time.deltaTime * 10.0f;
		rot.eulerAngles = new Vector3(0.0f, currentRotation,0.0f);
		// Rotating (5,0,0) about the y axis traces a horizontal circle of radius 5; at 90 degrees
		// the camera sits at (0,0,-5).
		transform.position = rot * radius; 
	}
		
	void switchCam_menuBG(bool state){
		
		if (state) {
			this.enabled = true;
			currentRotation = Random.Range (0, 359);
		} else {
			this.enabled = false;
		}

		// The target is looked up again whether the component is being enabled or disabled.
		target = GameObject.Find ("CAM menuBG lookAt").transform;
	}

	IEnumerator init()
	{		
		if (GameManager.Instance.player.go == null) {
			yield return new WaitForSeconds (0.05f);
		}

		currentRotation = Random.Range (0, 359);

		target = GameObject.Find ("CAM menuBG lookAt").transform;
	}

}
