using UnityEngine;

/// <summary>
/// Sounds of the CPU car: only the take-off. Like soundController, the AudioSource is made in Awake
/// from the clip set in the inspector.
/// </summary>
public class NPC_soundController : MonoBehaviour {

    public AudioClip takeOffSound;
    AudioSource takeOffaudio;

	void Awake ()
	{
		takeOffaudio = gameObject.AddComponent <AudioSource>();
		takeOffaudio.loop = false;
		takeOffaudio.playOnAwake = false;
		takeOffaudio.clip = takeOffSound;
		takeOffaudio.volume = 1f;
	}

    /// <summary>
    /// Plays the take-off sound when play is true; false leaves it silent.
    /// </summary>
    public void takeOff (bool play)
    {
		if (play)
			takeOffaudio.Play ();
    }
}
