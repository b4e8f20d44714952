/*
 * Serializable record with one shape for every inventory category, covering stats, price, unlock
 * level, track opponents and prize money. The purchased flag is what achievement checks read.
 */
using UnityEngine;

[System.Serializable]
public class Item
{
    public string name;
    public int price;
	public int helmetID;
	public GameObject prefab;
	public string flavourText;
	public float flavourStat;
	public int grip;
	public int power;
	public int weightReduction;
    public float enginePowerBonus;
    public float enginePowerBonusMP;
    public int levelRequiredToUnlock;
	public bool purchased;
    public opponent[] opponents;
    public int[] prizemoney;
    public float trackDifficultyFactor;
    public float trackDifficultyFactor2;
    public float difficultyLevelCap;

	/// <summary>
	/// Hidden in the Inspector but still serialized.
	/// </summary>
	[HideInInspector] public itemCategory cat;
	[HideInInspector] public int stage;
	public float liveryReflection;
}
