/*
 * Holds this camera at a fixed pose and smoothly turns it toward a look-at anchor whose x is
 * pinned to the track centre, with a field of view chosen per track. A coroutine fills the
 * references and places the camera once the player's object exists. After that, LateUpdate only
 * rotates it.
 */
using UnityEngine;
using System.Collections;

public class CAMfixed : MonoBehaviour
{

	public Transform target;
	public Transform camPosTarget;
	public float trackCentreX;
	public GameManager m;
	public float damping = 6;


	void LateUpdate()
	{
		if (target == null || camPosTarget == null)
		{
			StartCoroutine (init ());
			return;
		}


		// Replacing x with trackCentreX makes the camera follow the anchor only in height and
		// depth, never sideways.
		Vector3 tarPos = new Vector3(trackCentreX, target.position.y, target.position.z);
		Quaternion rot = Quaternion.LookRotation(tarPos - transform.position);
		// The Slerp fraction is 0.016 × damping, which is 0.096 at the default of 6, so each frame
		// covers about a tenth of the remaining angle whatever the frame time.
		transform.rotation = Quaternion.Slerp(transform.rotation, rot,  0.016f  * damping);

	}

	IEnumerator init()
	{

		while (GameManager.Instance.player.go == null) {
			yield return null;
		}

		this.target = GameObject.Find ("CAM topView lookAt").transform;
		this.camPosTarget = GameObject.Find ("fixed cam null").transform;
		this.trackCentreX = GameObject.Find ("track centre null").transform.position.x;
		transform.position = this.camPosTarget.position;
		transform.rotation = this.camPosTarget.rotation;

		// Reads the track from field m, not GameManager.Instance. Tracks 0 and 1 get 40 degrees
		// and 2 and 3 get 53; any other index leaves the field of view as it was.
		switch (m.player.singleplayerSelectedTrack) {
		case 0:
			GetComponent<Camera> ().fieldOfView = 40;
			break;
		case 1:
			GetComponent<Camera> ().fieldOfView = 40;
			break;
		case 2:
			GetComponent<Camera> ().fieldOfView = 53;
			break;
		case 3:
			GetComponent<Camera> ().fieldOfView = 53;
			break;
		}

	}
		


}
