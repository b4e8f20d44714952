/*
 * Holds one vehicle's setup, scene references and race statistics as a serializable Unity data
 * class with no behavior of its own. NonSerialized fields hold runtime-only spawned models and
 * spawn points and are left out of serialization. HideInInspector fields are still serialized but
 * hidden in the Inspector. Multiplayer results sit in separate _MP fields beside the singleplayer
 * ones.
 */
using System;
using UnityEngine;

[Serializable]
public class vehicle
{
    public GameObject prefab;

    /// <summary>
    /// Allocated with three entries when the object is constructed, each starting at zero.
    /// </summary>
    public int[] upgradeStages = new int[3];

    public int singleplayerSelectedTrack;

    public int liveryId;
    public string playername;
    /// <summary>
    /// New instances start at 1 rather than the int default of 0.
    /// </summary>
    public int helmetId = 1;

    public GameObject go;

    [NonSerialized]
    public GameObject spawnedEngineModel;
    [NonSerialized]
    public Transform engineModelSpawnPoint;

    [NonSerialized]
    public GameObject spawnedTireModel;
    [NonSerialized]
    public Transform tireModelSpawnPoint;

    [NonSerialized]
    public GameObject spawnedChassisModel;

    public vehicleControllerScript controller;

    [HideInInspector]
    public soundController soundContrllr;
    [HideInInspector]
    public CrashController _crashController;

    public float RT;
    public float bestRT;
    public float ET;
    public float bestET;
    public float TT;
    public float bestTT;
    public float MPH;
    public float bestMPH;
    public int wins;
    public int winsPercent; //with errors/fouls
    [HideInInspector]
    public int losses;
    [HideInInspector]
    public int firstoffline;

    [HideInInspector]
    public int finalsParticipated;

    [HideInInspector]
    public int finalsWon;

    [HideInInspector]
    public GameObject liveryPart;

    [HideInInspector]
    public GameObject helmetPart;


    [HideInInspector]
    public int laneId;
    [HideInInspector]
    public bool hasWon;
    [HideInInspector]
    public bool wonFinal;
    [HideInInspector]
    public bool isDisqualified;
    

    [HideInInspector]
    public int MP_trackID;
    public float bestRT_MP;
    public float bestET_MP;
    public float bestMPH_MP;
    public int wins_MP;
    [HideInInspector]
    public int laneMP = 2;
    [HideInInspector]
    public int firstoffline_MP;
}
