// Stand-in for ClockStone Audio Toolkit's AudioController: no sound, it records the audio IDs it is told to play and stop.
using System.Collections.Generic;

public static class AudioController
{
	public static List<string> played = new List<string>();
	public static List<string> stopped = new List<string>();

	public static void Play(string audioID, float volume = 1f, float delay = 0f, float startTime = 0f)
	{
		played.Add(audioID);
	}

	public static void Stop(string audioID)
	{
		stopped.Add(audioID);
	}
}
