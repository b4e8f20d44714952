/*
 * Plays a small crash sound and fires the spark effect at the first contact point, but only when
 * this car hits an object on layer 11 faster than sparksTheshold.
 */
using UnityEngine;

public class CrashController : MonoBehaviour
{
	soundController sound;
    public vehicleControllerScript car;
    public GameObject carColliders;
	
	[System.Serializable]
	public class part {
		public GameObject normal;
		public GameObject detached;
	}
	
	public part[] breakables;
	
	public Detonator sparksEmitter;
	
	public float sparksTheshold;
	bool sparks = true;
	public float sparksDelay;
	public float bigCrashThreshold;
	
    void Awake()
    {
		sound = GetComponent<soundController>();		
		car = transform.GetComponent<vehicleControllerScript>();
    }
	
    void OnCollisionEnter(Collision hit)
    {    	
		int hitLayer = hit.gameObject.layer;
        float hitMagnitude = hit.relativeVelocity.magnitude;

        // relativeVelocity magnitude is the closing speed of the two bodies; contacts must be
        // non-empty because the spark position reads contacts[0].
        if (hitMagnitude > sparksTheshold && sparks && hit.contacts.Length > 0 && hitLayer == 11)
		{
            sound.smallCrash();

 			if (sparksEmitter)
                {
                    sparksEmitter.transform.position = hit.contacts[0].point;
                    sparksEmitter.Explode();
                } 
		}
    }
}
