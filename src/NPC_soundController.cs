using UnityEngine;

/// <summary>
/// Sounds of the CPU car: only the take-off. Like soundController, the AudioSource is made in Awake
/// from the clip set in the inspector.
/// </summary>
public class NPC_soundController : MonoBehaviour {

    public AudioClip takeOffSound;
    AudioSource takeOffAudio;

	void Awake ()
	{
		takeOffAudio = gameObject.AddComponent <AudioSource>();
		takeOffAudio.loop = false;
		takeOffAudio.playOnAwake = false;
		takeOffAudio.clip = takeOffSound;
		takeOffAudio.volume = 1f;
	}

    /// <summary>
    /// Plays the take-off sound when play is true; false leaves it silent.
    /// </summary>
    public void takeOff (bool play)
    {
		if (play)
			takeOffAudio.Play ();
    }
}
