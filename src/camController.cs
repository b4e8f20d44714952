/*
 * Chooses which camera object is active among the driving cameras, the main-menu camera, the
 * multiplayer camera and the store camera, turning the others off through deactiveAllCams. The
 * current driving camera index is stored in GameManager.camMode, shared with other code, and is
 * either wrapped or clamped into the range of drivingCams. Cycling also sends the new index to the
 * light tree and makes the multiplayer camera find its targets. If the multiplayer camera is
 * active when a driving camera is activated, the driving camera first takes the multiplayer
 * camera's position and rotation.
 */
using UnityEngine;

public class camController : MonoBehaviour {
    public GameObject[] drivingCams;
    public GameObject mainMenuCam;
    public CAM_store storeCam;
    public CAM_multiplayer multiplayerCam;
    public CAM_SmoothFollow smoothFollowCam;

    private bool deactiveAllCams() {
        foreach (GameObject cam in drivingCams)
            cam.SetActive(false);

        mainMenuCam.SetActive(false);

        multiplayerCam.gameObject.SetActive(false);
        NGUITools.SetActive(storeCam.gameObject, false);

        return true;
    }

    public void nextDrivingCamera() {
        GameManager GM = GameManager.Instance;
       

        deactiveAllCams();

        // Wraps around: with three driving cameras, camMode 2 becomes 3, which exceeds 2, so it
        // resets to 0.
        GM.camMode++;
        if (GM.camMode > drivingCams.Length - 1) {
            GM.camMode = 0;
        }

        GM.lightTree.SendMessage("setPosition", GM.camMode);

        multiplayerCam.findTargets();
        drivingCams[GM.camMode].SetActive(true);

        if (GM.camMode==0) {
			drivingCams[0].SendMessage("LookAtForward");
		}
    }

    public void activateDrivingCamera() {
        GameManager GM = GameManager.Instance;
        

        // Clamps instead of wrapping: with three cameras, a camMode of 5 becomes 2.
        if (GM.camMode > drivingCams.Length - 1) {
            GM.camMode = drivingCams.Length - 1;
        }


        // This test must run before deactiveAllCams, which turns the multiplayer camera off.
        if (multiplayerCam.gameObject.activeSelf) {
            multiplayerCam.setMatchmaking();

            drivingCams[GM.camMode].transform.position = multiplayerCam.gameObject.transform.position;
            drivingCams[GM.camMode].transform.rotation = multiplayerCam.gameObject.transform.rotation;

            if (GM.camMode == 0) {
				smoothFollowCam.LookAtVehicle();
			}
        }

        deactiveAllCams();
        drivingCams[GM.camMode].SetActive(true);
    }

    public void activeMultiplayerCam() {
        deactiveAllCams();
        multiplayerCam.setMatchmaking();
    }

    public void activateMainMenuCamera() {
        deactiveAllCams();
        mainMenuCam.SetActive(true);
        mainMenuCam.SendMessage("init");
    }

    public void activeStoreCam(int camID) {
        // Cameras are switched only when the store camera is inactive. Later calls just move the
        // store camera to camID.
        if (!storeCam.gameObject.activeInHierarchy) {
            deactiveAllCams();
            NGUITools.SetActive(storeCam.gameObject, true);

            foreach(GameObject cam in drivingCams)
                cam.SetActive(false);

            mainMenuCam.SetActive(false);
        }

        storeCam.gotoCam(camID);
    }
}
