/*
 * Gives a vehicle its sound effects. Awake adds one AudioSource per effect to the same GameObject,
 * and the public methods play them on request, so Awake must run before any of them. Each frame
 * Update reads the car's throttle: it holds the take-off sound at full volume while throttle is
 * positive and starts one fade-out coroutine once it drops. Remote vehicles skip that throttle
 * logic.
 */
using UnityEngine;
using System.Collections;

public class soundController : MonoBehaviour {

    private vehicleControllerScript car;        // Reference to the vehicleControllerScript component

    /// <summary>
    /// Set when a fade-out starts and cleared when throttle returns, so Update starts at most one
    /// fadeOut per throttle release.
    /// </summary>
    bool fadeOutCalled = false;
    // SOUNDS
    public AudioClip takeOffSound;
    AudioSource takeOffAudio;
    public AudioClip revSound;
    AudioSource revAudio;
    public AudioClip crashSound;
    AudioSource crashAudio;
    public AudioClip smallCrashSound;
    AudioSource smallCrashAudio;
    public AudioClip burnoutSound;
    AudioSource burnoutAudio;
    public AudioClip winFinalCheer;
    AudioSource winFinalCheerAudio;

    public bool isRemoteVehicle;


	/// <summary>
	/// Each effect gets its own AudioSource added at runtime, with playOnAwake off so nothing
	/// sounds until a method below plays it.
	/// </summary>
	void Awake ()
	{
		// get components
		car = GetComponent<vehicleControllerScript> ();

		takeOffAudio = gameObject.AddComponent <AudioSource>();
		takeOffAudio.loop = false;
		takeOffAudio.playOnAwake = false;
		takeOffAudio.clip = takeOffSound;
		takeOffAudio.volume = 1f;
		
		
		revAudio = gameObject.AddComponent <AudioSource>();
		revAudio.loop = false;
		revAudio.playOnAwake = false;
		revAudio.clip = revSound;
		revAudio.volume = 1f;
		revAudio.minDistance = 30f;
		
		
		crashAudio = gameObject.AddComponent <AudioSource>();
		crashAudio.loop = false;
		crashAudio.playOnAwake = false;
		crashAudio.clip = crashSound;
		crashAudio.volume = 1f;
		crashAudio.minDistance = 30f;

		smallCrashAudio = gameObject.AddComponent <AudioSource>();
		smallCrashAudio.loop = false;
		smallCrashAudio.playOnAwake = false;
		smallCrashAudio.clip = crashSound;
		smallCrashAudio.volume = 1f;
		smallCrashAudio.minDistance = 30f;
		
		burnoutAudio = gameObject.AddComponent <AudioSource>();
		burnoutAudio.loop = false;
		burnoutAudio.playOnAwake = false;
		burnoutAudio.clip = crashSound; // not used
		burnoutAudio.volume = 1f;
		burnoutAudio.minDistance = 30f;

		winFinalCheerAudio = gameObject.AddComponent <AudioSource>();
		winFinalCheerAudio.loop = false;
		winFinalCheerAudio.playOnAwake = false;
		winFinalCheerAudio.clip = winFinalCheer;
		winFinalCheerAudio.volume = 1f;
	}

    void Update ()
	{
		// Remote vehicles keep the take-off sound at full volume and never fade it.
		if (isRemoteVehicle) {
			takeOffAudio.volume = 1f;
			return;
		}

		if (car.throttle > 0f) {
			takeOffAudio.volume = 1f;
			fadeOutCalled = false;
		}
		else if (!fadeOutCalled){
			StartCoroutine (fadeOut());
			fadeOutCalled = true;
		}
	}

    public void takeOff ()
    {
		// Mutes the burnout source before the launch sound plays.
		burnoutAudio.volume = 0f;
          takeOffAudio.Play ();
    }
    
	IEnumerator fadeOut()
	{
        float timer = 0;
        // The loop ends after one second or as soon as throttle is nonzero; volume falls linearly,
        // e.g. at timer 0.25 it is 0.75. If throttle comes back, Update restores volume to 1.
        while (timer < 1f && (car.throttle == 0f)) {
            takeOffAudio.volume = Mathf.Lerp(1f, 0f, timer);
            timer += Time.deltaTime;
            yield return 0;
        }
	}

    public void rev()
    {   
		revAudio.PlayOneShot (revSound); 
    }

    public void winFinal()
    {
        winFinalCheerAudio.PlayOneShot (winFinalCheer); 
    }

    void crash()
    {   
		crashAudio.PlayOneShot( crashSound); 
    }

    public void smallCrash ()
    {   
		smallCrashAudio.PlayOneShot( smallCrashSound); 
    }

    public IEnumerator burnout()
    {
		burnoutAudio.volume = 1f;
		burnoutAudio.PlayOneShot (burnoutSound);

		float volume = 1f;
		// While the game stays in prestage, volume eases 10% toward zero each frame (1, 0.9,
		// 0.81…) and jumps back to 1 whenever throttle is exactly 1.
		while (GameManager.Instance.prestage) {
			volume = Mathf.Lerp (volume, 0f, 0.1f);
			if (car.throttle == 1f)
				volume = 1f;
			burnoutAudio.volume = volume;
			yield return 0;
		}
	}
}
