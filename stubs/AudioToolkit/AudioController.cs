// Stand-in for ClockStone Audio Toolkit's AudioController: no sound, it holds the audio IDs that are playing.
using System.Collections.Generic;

public static class AudioController
{
	public static List<string> playing = new List<string>();

	public static void Play(string audioID, float volume = 1f, float delay = 0f, float startTime = 0f)
	{
		playing.Add(audioID);
	}

	public static void Stop(string audioID)
	{
		playing.Remove(audioID);
	}
}
