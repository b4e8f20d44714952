using UnityEngine;

/// <summary>
/// Garage camera. Each store tab has its own view point: 1 engine, 2 tire, 3 chassis, 4 paint and
/// 5 helmets; entry 0 is unused.
/// </summary>
public class CAM_store : MonoBehaviour {
    public Transform[] camPoints;

    public void gotoCam(int camID) {
        transform.position = camPoints[camID].position;
        transform.rotation = camPoints[camID].rotation;
    }
}
