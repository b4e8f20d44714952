// Stand-in for the Skidmarks effect: no mesh, it hands out mark indices from a ring buffer.
using UnityEngine;

public class Skidmarks : MonoBehaviour
{
	public int maxMarks = 1024;

	int next;

	// Returns the index of the new mark, which the caller passes back as lastIndex to continue the strip.
	public int AddSkidMark(Vector3 pos, Vector3 normal, float intensity, float width, int lastIndex)
	{
		int index = next;
		next = (next + 1) % maxMarks;
		return index;
	}
}
