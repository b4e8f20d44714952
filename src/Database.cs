/*
 * Scene component holding the purchase and achievement lists, reached through a singleton that is
 * found on first access and then kept across scene loads.
 */
using UnityEngine;
using System.Collections.Generic;

public class Database : MonoBehaviour
{
	static Database instance;
	public List<PurchaseData> purchases;
	public List<AchievementData> achievements;
	

	public static Database Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType<Database>();
				if (instance != null) {
					DontDestroyOnLoad(instance.gameObject);
				}
			}
			return instance;
		}
	}
}
