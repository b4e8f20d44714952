/*
 * Drives a chase camera in LateUpdate: it eases toward a target transform, turns toward one of two
 * look points and can widen its field of view as speed builds. A lag value from 0 to 1 rises while
 * the player's controller has input and positive throttle. Lag both speeds up the easing and
 * pushes the camera forward along z. LookAtForward and LookAtVehicle switch the look point, and
 * the camera drops back to the vehicle once its z falls behind the reset point. Until the target
 * and reset point exist, each frame starts init, which finds the scene objects by name after the
 * player object appears.
 */
using UnityEngine;
using System.Collections;

public class CAM_SmoothFollow : MonoBehaviour
{

    public Transform lookAtNull;

    public Transform lookForwardNull;

    public Transform lookAtResetNull;

    /// <summary>
    /// World point the camera aims at, re-chosen every frame from lookForwardNull or lookAtNull.
    /// </summary>
    private Vector3 lookAt;

    public bool lookForward = false;

    public Transform target;

    public float lookingForwardTimeout;

    public int dynamicDampening;

    public bool dynamicFOV = false;

    public int maxDynamicFOV;

    private float lag = 0;

    /// <summary>
    /// Taken once in Awake from the attached Camera; the dynamic FOV never goes below it.
    /// </summary>
    private float baseFOV;

    private float applyDampening = 0;

    void Awake()
    {
        baseFOV = gameObject.GetComponent<Camera>().fieldOfView;
    } 

    void LateUpdate()
    {

        // Early out if we don't have a target
        if (target == null) {
            // Returning here keeps the rest of LateUpdate from reading an empty transform.
            StartCoroutine(init());
            return;
        }

        if (lookAtResetNull == null) {
            StartCoroutine(init());
            return;
        }

        if (GameManager.Instance.player.controller.input && GameManager.Instance.player.controller.throttle > 0)
            lag += 2 * Time.deltaTime;
        else
            lag -= 2 * Time.deltaTime;

        // Lag builds at 2 per second under throttle up to 1, never goes below 0, and drops to 0
        // outside racing or below speed 1.
        if (lag < 0 || GameManager.Instance.gameState != GameMode.racing || GameManager.Instance.player.controller.currentSpeed < 1)
            lag = 0;
        if (lag > 1)
            lag = 1;

        // Used as the interpolation fraction for both position and rotation, so lag 0 gives 0.05
        // per frame and lag 0.5 gives 0.55.
        applyDampening = 0.05f + lag;

        // SET POSITION
        transform.position = Vector3.Lerp(this.transform.position, target.position, applyDampening);
        // At full lag the camera sits 0.2 units further along z than the eased position.
        transform.position += new Vector3(0, 0, lag * 0.2f);

        // Depending on which state 'lookForward' is set, set the LookAt direction
        if (transform.position.z < lookAtResetNull.position.z)
            lookForward = false;

        if (lookForward)
            lookAt = lookForwardNull.position;
        else
            lookAt = lookAtNull.position;


        // SET ROTATION
        var lookAtRotation = Quaternion.LookRotation(lookAt - transform.position);
        transform.rotation = Quaternion.Slerp(transform.rotation, lookAtRotation, applyDampening);

        if (dynamicFOV) {

            float newFOV = 0;

            if (lag > 0)
                newFOV = baseFOV + (15 * lag);

            // With lag at 0, newFOV is still 0 here, so this raises it to the base value.
            if (newFOV < baseFOV)
                newFOV = baseFOV;

            if (newFOV > maxDynamicFOV)
                newFOV = maxDynamicFOV;

            // Eases 4.8% of the gap per frame; with base 60 and lag 0.5 the goal is 67.5, capped
            // by maxDynamicFOV.
            GetComponent<Camera>().fieldOfView = Mathf.Lerp(gameObject.GetComponent<Camera>().fieldOfView,
                                                            newFOV,
                                                            0.048f);
        }

    }

    public void LookAtForward() {
        lookForward = true;
    } 

    public void LookAtVehicle() {
        lookForward = false;
    } 

    /// <summary>
    /// Waits frame by frame for the player object, then looks up the four transforms by scene
    /// object name.
    /// </summary>
    IEnumerator init() {

        while (GameManager.Instance.player.go == null) {
            yield return null;
        }

        lookAtNull = GameObject.Find("cam LookAt").transform;
        lookForwardNull = GameObject.Find("lookForward null").transform;
        lookAtResetNull = GameObject.Find("cam LookAt reset").transform;
        target = GameObject.Find("CAM smotth follow pos").transform;

    }

}
