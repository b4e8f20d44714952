using UnityEngine;

/// <summary>
/// One wheel of a car: its collider and graphics, set in the inspector, and the per-wheel state the
/// vehicle controllers keep for smoke and skidmarks.
/// </summary>
[System.Serializable]
public class Wheel
{
    public WheelCollider collider;
    public Transform wheelGraphic;
    public Transform tireGraphic;
    public Transform deformHandle;
    public bool steerWheel;
    public bool driveWheel;

    public Vector3 lastEmitPosition;
    public float lastEmitTime;
    public Vector3 wheelVelo;
    public Vector3 groundSpeed;
    /// <summary>
    /// -1 means no skid strip is running, so the next mark starts a new one.
    /// </summary>
    public int lastSkidmark = -1;
}
