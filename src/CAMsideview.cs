/*
 * Each late frame, eases the camera toward a side-view position anchor and turns it toward a
 * look-at anchor, once a coroutine has found both.
 */
using UnityEngine;
using System.Collections;

public class CAMsideview : MonoBehaviour
{

	public Transform target;
	public Transform camPosTarget;
	public float damping = 6;
	

	void LateUpdate()
	{
		if (target == null || camPosTarget == null)
		{
			StartCoroutine (init ());
			return;
		}

		// With the default damping the fraction is 0.096, so each frame closes about a tenth of
		// the remaining gap and the camera trails a moving anchor.
		transform.position = Vector3.Lerp(transform.position, camPosTarget.position, 0.016f * damping);

		var rotation = Quaternion.LookRotation(target.position - transform.position);
		transform.rotation = Quaternion.Slerp(transform.rotation, rotation, 0.016f * damping);
	}

	IEnumerator init()
	{		

		// Waits a single 0.05 s at most, then looks up the anchors whether or not the player
		// object exists yet.
		if (GameManager.Instance.player.go == null) {
			yield return new WaitForSeconds (0.05f);
		}

		this.target = GameObject.Find ("cam LookAt").transform;
 		this.camPosTarget = GameObject.Find ("CAM sideVeiw pos").transform;

	}
		
}
