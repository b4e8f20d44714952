/*
 * Orbits the menu background camera around a centre chosen per track while it keeps facing a
 * look-at anchor. FixedUpdate relaunches the setup coroutine until a target is found. That setup
 * picks a random start angle and sets the orbit radius and centre offset from the selected track.
 */
using UnityEngine;
using System.Collections;

public class CAMmenuBG : MonoBehaviour {
	public GameManager m;
	public Transform target;
	public Quaternion rot;
	public Vector3 centreOffset;
	public float currentRotation;
	public Vector3 radius = new Vector3(5.0f, 0.0f, 0.0f);

	void FixedUpdate() {

		if (target == null) {

			StartCoroutine (init ());

			return;
		}
		transform.LookAt(target);
		currentRotation += 1.0f * Time.deltaTime * 10.0f;
		rot.eulerAngles = new Vector3(0.0f, currentRotation,0.0f);
		transform.position = rot * radius;

		// The offset is added after the rotation, so the circle is centred on centreOffset. For
		// track 0 at angle 0, the camera is at (10,0,0) + (-4.25,0,-38.9) = (5.75,0,-38.9).
		transform.position += centreOffset;

	}

	/// <summary>
	/// Because this component runs in FixedUpdate, disabling it stops the orbit; the target is
	/// looked up again in either case.
	/// </summary>
	void switchCam_menuBG(bool state){

		if (state) {
			this.enabled = true;
			currentRotation = Random.Range (0, 359);
		} else {
			this.enabled = false;
		}

		target = GameObject.Find ("CAM menuBG lookAt").transform;
	}

	IEnumerator init()
	{		
		// While the player object is missing, the coroutine waits 0.05 s and quits without setting
		// target. FixedUpdate then starts a new attempt every physics step until the object
		// exists.
		if (GameManager.Instance.player.go == null) {
			yield return new WaitForSeconds (0.05f);
			yield break;
		}

		currentRotation = Random.Range (0, 359);

		target = GameObject.Find ("CAM menuBG lookAt").transform;

		// Tracks 1 and 3 share the same orbit. Any other index keeps the defaults: radius 5 and a
		// zero offset.
		switch (GameManager.Instance.player.singleplayerSelectedTrack) {
		case 0:
			centreOffset = new Vector3(-4.25f, 0.0f, -38.9f);
			radius = new Vector3(10.0f, 0.0f, 0.0f);
			break;
		case 1:
			centreOffset = new Vector3(-6.0f, 0.0f, -38.9f);
			radius = new Vector3(12.5f, 0.0f, 0.0f);
			break;			
		case 2:
			centreOffset = new Vector3(-20.0f, 0.0f, -40.0f);
			radius = new Vector3(11.0f, 0.0f, 0.0f);
			break;		
		case 3:
			centreOffset = new Vector3(-6.0f, 0.0f, -38.9f);
			radius = new Vector3(12.5f, 0.0f, 0.0f);
			break;			
		}

	}

}
