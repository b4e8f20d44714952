/*
 * Controls a camera that, in its three tween modes, glides from wherever it is to a per-view
 * target point and rotation, then hands control to the driving camera. The view comes from
 * m.camMode, which selects the target, the look point and the goal FOV in findTargets.
 * startSlowTweening is the only entry that runs findTargets, so it must run before normal or fast
 * tweening. If either transform is missing while tweening, the camera falls back to matchmaking.
 * In the matchmaking and stationary modes LateUpdate leaves the camera alone, and setStationary
 * snaps it to a waiting pose.
 */
using UnityEngine;

public class CAM_multiplayer : MonoBehaviour {

	public camController CamController;

	private Transform waitingCamNull;

	enum mode { matchmaking, stationary, slowTween, normalTween, fastTween }
	private mode Mode = mode.matchmaking;

	private Transform lookAt;

	private Transform target;

	/// <summary>
	/// Filled by getLookAt in track side view, where it replaces the look point's x.
	/// </summary>
	private float trackCentreX;

	/// <summary>
	/// Speed factor; each frame the camera covers 0.016 × damping of the remaining gap, so damping
	/// 5 means 8%.
	/// </summary>
	private float damping;

    public GameManager m;

	public float slowSpeed;
	public float normalSpeed;
	public float fastSpeed;

	/// <summary>
	/// Goal field of view for the tween, set by getFOV through findTargets.
	/// </summary>
	public float FOV = 80;

	void LateUpdate () {

		// Make up for glitchy random timing (maybe camera awakens before references set up?)
		if ( Mode == CAM_multiplayer.mode.normalTween
            || Mode == CAM_multiplayer.mode.slowTween
            || Mode == CAM_multiplayer.mode.fastTween) {

			if (target == null || lookAt == null)
			{
				Mode = CAM_multiplayer.mode.matchmaking;
				return;
			}

			if (Mode == CAM_multiplayer.mode.fastTween) {
                // Only fast tween changes damping while running, easing it 0.8% per frame toward
                // fastSpeed: from 2 toward 10 it becomes 2.064.
                damping = Mathf.Lerp(damping, fastSpeed, 0.008f);
			}

            transform.position = Vector3.Lerp(transform.position,
                                              target.position,
                                              0.016f * damping);

            var lookAtPosition = lookAt.position;
            // Track side view keeps the look point's height and depth but aims at the track
            // centre's x.
            if (m.camMode == 4)
                lookAtPosition = new Vector3(trackCentreX, lookAt.position.y, lookAt.position.z);

			var lookAtRotation = Quaternion.LookRotation(lookAtPosition - transform.position);
			transform.rotation = Quaternion.Slerp(transform.rotation, 
                                                  lookAtRotation,
                                                  0.016f * damping);

			//Stretch FOV less for normal tween
            float toSpeed;
			if (Mode == CAM_multiplayer.mode.fastTween) {
				toSpeed = damping;
			} else {
				// Slow and normal tweens widen or narrow the FOV at half the motion rate.
				toSpeed = damping * 0.5f;
			}

            GetComponent<Camera>().fieldOfView = Mathf.Lerp(GetComponent<Camera>().fieldOfView,
                                                            FOV,
                                                            0.016f * toSpeed);

            // Squared distance avoids a square root; 0.001 matches a distance of about 0.032
            // units.
            float squaredDistance = (target.position - transform.position).sqrMagnitude;
			if (squaredDistance < 0.001f) {
                // Runs on every frame the camera is this close while a tween mode is still set.
                CamController.activateDrivingCamera();
			}
		}
	}

	public void setMatchmaking() {
		Mode = CAM_multiplayer.mode.matchmaking;
		gameObject.SetActive(true);
	}

	public void setStationary () {
		Mode = CAM_multiplayer.mode.stationary;
		gameObject.SetActive(true);
		GetComponent<Camera>().fieldOfView = 80;

		// Local values are copied as they stand, not converted through world space.
		waitingCamNull = GameObject.Find ("waitingCam null").transform;

		transform.localPosition = waitingCamNull.localPosition;
		transform.localRotation = waitingCamNull.localRotation;
	}

	// ----------------------------------------------------------------------
	// ----------------------------------------------------------------------
	// ----------------------------------------------------------------------

	public void startSlowTweening () {
		// Targets are looked up before the mode changes, so LateUpdate sees them on its next tween
		// frame.
		findTargets ();
		Mode = CAM_multiplayer.mode.slowTween;
		damping = slowSpeed;
	}

	public void startNormalTweening () {
		Mode = CAM_multiplayer.mode.normalTween;
		damping = normalSpeed;
	}

	public void startFastTweening () {
		
		Debug.Log("start fast-tweening");

		// Damping is left at its previous value here and eased toward fastSpeed in LateUpdate.
		Mode = CAM_multiplayer.mode.fastTween;
	}

	public void findTargets() {
		target = getTarget();
		lookAt = getLookAt();
		FOV = getFOV();
	}

	/// <summary>
	/// Returns 40 for every view except track side on tracks 2 and 3, which get 53; an unmatched
	/// track keeps 40.
	/// </summary>
	float getFOV() {

		float fov = 40;

		switch (m.camMode) {
		
		case 0: // rear chase
			fov = 40;
			break;
		case 1: // driver
			fov = 40;
			break;
		case 2: // top
			fov = 40;
			break;

		case 3: // springy
			fov = 40;
			break;

		case 4: // track side

			switch(m.player.singleplayerSelectedTrack) {

			case 0: // hills

				fov = 40;
				break;

			case 1: // suburbs

				fov = 40;
				break;

			case 2: // country

				fov = 53;
				break;

			case 3: // coast

				fov = 53;
				break;
			}
			break;

		case 5: // side view

			fov = 40;
			break;
		}

		return fov;
	}

	/// <summary>
	/// An unmatched camMode returns null, which sends LateUpdate back to matchmaking.
	/// </summary>
	Transform getTarget() {

		Transform target = null;

		switch (m.camMode) {
		
		case 0: // rear chase
			target = GameObject.Find ("CAM smotth follow pos").transform;
			break;
		case 1: // driver
			target = GameObject.Find ("CAM driver pos 2").transform;
			break;
		case 2: // top
			target = GameObject.Find ("CAM topView pos").transform;
			break;
		case 3: // springy
			target = GameObject.Find ("CAM springy pos").transform;
			break;

		case 4: // track side

			target = GameObject.Find ("fixed cam null").transform;
			break;

		case 5: // side veiw
			target = GameObject.Find ("CAM sideVeiw pos").transform;
			break;
		}

		return target;
	}

	Transform getLookAt () {

		Transform pos = null;

		switch (m.camMode) {
		
		case 0: // rear chase
			pos = GameObject.Find ("cam LookAt").transform;
			break;
		case 1: // driver
			pos = GameObject.Find ("CAM driver pos 2").transform;
			break;
		case 2: // top
			pos = GameObject.Find ("CAM topView lookAt").transform;
			break;
		case 3: // springy
			pos = GameObject.Find ("cam LookAt").transform;
			break;

		case 4: // track side

			// Side effect: trackCentreX must be set here before LateUpdate uses it for this view.
			trackCentreX = GameObject.Find("track centre null").transform.position.x;
			pos = GameObject.Find ("CAM topView lookAt").transform;
			break;

		case 5: // side veiw
			pos = GameObject.Find ("CAM sideVeiw pos").transform;
			break;

		}

		return pos;
	}
}
