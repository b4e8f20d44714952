/*
 * Each late frame, eases the camera toward a top-view position anchor and turns it to face a
 * look-at anchor, after a coroutine finds both once the player's object exists.
 */
using UnityEngine;
using System.Collections;

public class CAMtopView : MonoBehaviour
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

		// Position and rotation share one per-frame fraction, 0.016 × damping, so the smoothing
		// speed depends on the frame rate.
		transform.position = Vector3.Lerp(transform.position, camPosTarget.position, 0.016f * damping);

		var rotation = Quaternion.LookRotation(target.position - transform.position);
		transform.rotation = Quaternion.Slerp(transform.rotation, rotation, 0.016f * damping);
	}

	IEnumerator init()
	{		
		// Polls once per frame; meanwhile LateUpdate keeps starting more coroutines, and each of
		// them waits here too.
		while (GameManager.Instance.player.go == null) {
			yield return null;
		}

		this.target = GameObject.Find ("CAM topView lookAt").transform;
 		this.camPosTarget = GameObject.Find ("CAM topView pos").transform;
	}
		
}
