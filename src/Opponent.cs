/*
 * Serializable AI opponent record. It holds a fixed setup, Inspector-hidden reaction, ET, TT and
 * speed values next to visible bests, win and race counts, and finals statistics.
 */
using UnityEngine;

[System.Serializable]
public class opponent
{
	public string name;
	public string track;
	public int helmetID;
	public int engine, chassis, tire, livery;
	[HideInInspector]public float reaction;
    /// <summary>
    /// Default reaction range is 0.05 to 0.15, and the default engine power bonus range below is
    /// 0.99 to 1.01.
    /// </summary>
    public float reaction_min = 0.05f;
    public float reaction_max = 0.15f;
	public float bestReaction;
	[HideInInspector]public float ET;
	public float bestET;
	[HideInInspector]public float TT;
	[HideInInspector]public float speed;
	public float bestSpeed;
	public int wins;
	public int raceCount;
    public float enginePowerBonusMin = 0.99f;
    public float enginePowerBonusMax = 1.01f;
    public int finalsParticipated;
	public int finalsWon;
}
