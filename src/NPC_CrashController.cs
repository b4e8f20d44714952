using UnityEngine;

/// <summary>
/// Crash handling of the CPU car. NPC_VehicleController only keeps a reference to it.
/// </summary>
public class NPC_CrashController : MonoBehaviour
{
}
