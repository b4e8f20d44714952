using UnityEngine;

public static class intExtensions {
	/// <summary>
	/// Whether the player's credits cover the cost.
	/// </summary>
	public static bool Affordable(this int cost) { 
		return cost <= GameManager.Instance.credits; 
	}
}
