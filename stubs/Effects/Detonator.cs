// Stand-in for the Detonator explosion effect: nothing is drawn, it counts its explosions.
using UnityEngine;

public class Detonator : MonoBehaviour
{
	public int explosions { get; private set; }

	public void Explode()
	{
		explosions++;
	}
}
