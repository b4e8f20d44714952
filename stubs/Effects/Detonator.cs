// Stand-in for the Detonator explosion effect: nothing is drawn, it counts its explosions.
using UnityEngine;

public class Detonator : MonoBehaviour
{
	public int explosions;

	public void Explode()
	{
		explosions++;
	}
}
