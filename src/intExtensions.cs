using UnityEngine;

public static class intExtensions {
	/// <summary>
	/// Always returns true whatever the cost.
	/// </summary>
	public static bool Affordable(this int cost) { 
		return true; 
	}
}
