/*
 * Runs a Photon-networked dragster on Unity wheel colliders. A setup coroutine or the remote-setup
 * RPC prepares the car. After that, FixedUpdate applies friction, drag, throttle force and
 * steering, while Update reads input, animates wheels, flames and tire deformation, and watches
 * for rollovers. Neither loop does anything until one setup path sets init_status, and in
 * multiplayer only the owning client simulates; remote copies just show flames driven by the
 * throttle value pushed over RPC. A decaying randomSeed vector adds sideways kicks and torque so
 * runs wander differently, and resetVehicle restores position, seed, parachute and finish-line
 * state between runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class vehicleControllerScript : Photon.MonoBehaviour
{
    private const bool handbrake = false;
    /// <summary>
    /// Scales steer, which ranges from -1 to 1, into degrees inside the sine term of ApplySteering.
    /// </summary>
    private const float extremumMax = 30.0f;
    /// <summary>
    /// Subtracted from a wheel's sideways ground speed as the starting slip amount, which throttle
    /// then overrides.
    /// </summary>
    private const float asymptoteMax = 15.0f;
    /// <summary>
    /// When true and the photonView is not owned here, FixedUpdate skips all physics and Update
    /// only animates flames.
    /// </summary>
    public bool  isMultiplayer;
    public Material brakeLights;
    /// <summary>
    /// Only whether it is above zero matters for force, flames, smoke and skidmarks; Update zeroes
    /// it whenever input is false, and setNetworkPedalState sets it to exactly 0 or 1 on remote
    /// copies.
    /// </summary>
    public float throttle;
    public bool input;
    private float steer;
    public Transform  centerOfMass;
    public Transform[]  frontWheels;
    public Transform[]  rearWheels;
    /// <summary>
    /// NonSerialized, so any inspector value is ignored and 0.9 is always used for the wheel spin
    /// visuals.
    /// </summary>
    [NonSerialized]
    public float wheelRadius = 0.9f;
    public float suspensionRange = 0.1f;
    public float suspensionDamper = 50.0f;
    public float suspensionSpringFront = 18500.0f;
    public float suspensionSpringRear = 9000.0f;
    /// <summary>
    /// Per-axis coefficients in local space (x sideways, y up, z forward) used by UpdateDrag.
    /// </summary>
    public  Vector3  dragMultiplier = new Vector3(2f, 5f, 1f);
    /// <summary>
    /// Entered in miles per hour; init converts it to metres per second in place, so init must run
    /// only once per car or the value is converted twice.
    /// </summary>
    public float topSpeed = 160.0f;
    public int numberOfGears = 5;
    /// <summary>
    /// Upper end of the EvaluateSpeedToTurn range; it also scales the visible steer angle of the
    /// front wheels.
    /// </summary>
    public int maximumTurn = 15;
    public int minimumTurn = 10;
    /// <summary>
    /// Seconds the car may stay rolled past 80 degrees before the race is reset.
    /// </summary>
    public float resetTime = 5.0f;
    /// <summary>
    /// Entries 2 and 3 are treated as the deformable rear tires, and skidmarkTime has four slots,
    /// so the array is expected to hold four wheels.
    /// </summary>
    public Wheel[]  wheels;
    /// <summary>
    /// Holds the loop index inside UpdateWheelGraphics, not a wheel total.
    /// </summary>
    public int wheelCount;
    private float resetTimer;
    public int currentGear;
    /// <summary>
    /// Engine power above this value counts as upgrade power when ApplyThrottle sizes the random
    /// sideways kick.
    /// </summary>
    public float baseEnginePower = 5.3f;
    public float enginePower;
    /// <summary>
    /// Fraction of the remaining randomSeed removed each racing frame by the Lerp toward zero.
    /// </summary>
    public float  unpredictabilityDecay = 0.030f;
    public float kickPowerFromUpgrades = 0.341f;
    public int RandomLiftPower = 800;
    public int RandomSteerPower = 400;
    public int RandomRollPower = 1000;
    /// <summary>
    /// Multiplies the absolute steer value into force subtracted from forward thrust at speed.
    /// </summary>
    public int SteeringSpeedDecay = 1000;
    public int rollDampening = 10;
    private Skidmarks skidmarks;
    private ParticleSystem smokeParticleSystem;
    /// <summary>
    /// Per-wheel time accumulated since the last skidmark segment was placed.
    /// </summary>
    public float[]  skidmarkTime;
    private soundController sound;
    private bool canSteer;
    private bool canDrive;
    private float GUI_steer;
    public CrashController crashCntrlr;
    private GameManager m;
    /// <summary>
    /// Peak currentSpeed of the current run; resetVehicle sets it back to zero.
    /// </summary>
    public float maxSpeed;
    public float currentSpeed;
    /// <summary>
    /// Each component starts as an integer from -100 to 99 and decays toward zero while racing.
    /// </summary>
    public Vector3 randomSeed;
    /// <summary>
    /// Set to 0 once the seed has settled and to 42 while it is still decaying.
    /// </summary>
    public int smokeCount;
    public Animation parachute;
    public Material parachuteMaterial;
    private bool parachuteDeployed;
    public  GameObject finishLine_marker;
    /// <summary>
    /// World z coordinate; FixedUpdate treats the car as finished once its z is beyond this.
    /// </summary>
    public float finishLine;
    private bool lineCrossed;
    /// <summary>
    /// Gives a 1-in-N chance each racing frame of drawing a fresh random seed; with 0 or 1 the
    /// integer Random.Range returns 0 every frame, so the seed is reset every frame.
    /// </summary>
    public int crazynessResurgence;
    public  GameObject flameLight;
    public  Color flameLightRed;
    public  Color flameLightBlue;
    public  Material flameMaterial;
    public  Texture flamesRed;
    public  Texture flamesBlue;
    /// <summary>
    /// Must hold at least 14 offsets, because UpdateFlames picks an index from 0 to 13.
    /// </summary>
    public  Vector2[]  flameFrames;
    public float  flameTimeout;
    public  GameObject flames;
    [HideInInspector]
    public Vector3 FlamesScale;
    /// <summary>
    /// Edge flag that makes sound.rev play once per throttle press instead of every frame.
    /// </summary>
    public bool revSound;
    private float startDistance;
    /// <summary>
    /// Forward distance from this run's spawn point; skidmarks stop once it passes maxDistSkids.
    /// </summary>
    private float distanceTraveled;
    private float maxDistSkids;
    private Transform t;
    private Rigidbody r;
    /// <summary>
    /// Gate for both update loops and for the livery and helmet coroutines.
    /// </summary>
    private bool init_status;
    /// <summary>
    /// Destroyed on remote copies so only the prefabs spawned by setupAsNetworkVehicle remain.
    /// </summary>
    public GameObject localParts;
    public GameObject liveryPart;
    public GameObject helmetPart;
    public bool hasRemoteSpawned;
    /// <summary>
    /// Set in Start; the setup coroutines poll it so that the GameManager reference m exists before
    /// init runs.
    /// </summary>
    private bool started;
    public  List<Renderer> flameSprites = new List <Renderer> ();
    /// <summary>
    /// Overwritten to 0.5 in Start and applied to accelerometer tilt in GetInput.
    /// </summary>
    private float tiltMultiplier = 1;
    public  GameObject[]  colliders;
    /// <summary>
    /// Local-car setup shared by the single-player and local multiplayer paths. It caches
    /// transform, rigidbody, sound and crash components before anything uses them, resets the
    /// parachute and seed, restores the rear tire scale, applies the center of mass and locates the
    /// skidmarks. init_status is set last, so the update loops start only after all of this is
    /// done.
    /// </summary>
    private void init()
    {
        sound = transform.GetComponent <soundController> ();
        t = transform;
        r = GetComponent <Rigidbody> ();
        resetParachute ();
        crashCntrlr = t.GetComponent <CrashController> ();
        resetRandomSeed ();
        wheels[2].deformHandle.localScale = Vector3.one;
        wheels[3].deformHandle.localScale = Vector3.one;
        SetupCenterOfMass ();
        // Example: 160 mph becomes about 71.5 m/s, the unit used by EvaluateSpeedToTurn and
        // UpdateDrag.
        topSpeed = Convert_Miles_Per_Hour_To_Meters_Per_Second (topSpeed);
        SetUpSkidmarks ();
        UIManager.Instance.refreshBlueprintingUI ();
        flameLight.GetComponent <Light> ().intensity = 0;
        init_status = true;
        return ;
    }
    /// <summary>
    /// Seeds every wheel's lastEmitPosition with its real position, so the first smoke trail is
    /// measured from where the wheel is.
    /// </summary>
    void Start (
    )
    {
        m = GameManager.Instance;
        started = true;
        foreach (Wheel wheel in wheels)
        {
            wheel.lastEmitPosition = wheel.collider.transform.position;
        }
        tiltMultiplier = 0.5f;
        return ;
    }
    /// <summary>
    /// Waits for Start, runs init, then announces this car's chassis, engine and tire stages,
    /// livery and helmet to the other clients. OthersBuffered keeps the call on the server, so
    /// players who join later still build the remote copy.
    /// </summary>
    public IEnumerator  setupAsMultiplayerLocal (
    )
    {
        while (!started)
        {
            yield return 0;
        }
        gameObject.name = "*SPAWN* local dragster";
        init ();
        // Maps the player's livery slot through storeLiveries to the inventory index the remote
        // side looks up.
        int liveryId = m.storeLiveries[m.player.liveryId];
        photonView.RPC ("setupAsNetworkVehicle", PhotonTargets.OthersBuffered, m.player.upgradeStages[UpgradeType.CHASSIS], m.player.upgradeStages[UpgradeType.ENGINE], m.player.upgradeStages[UpgradeType.TIRE], liveryId, m.player.helmetId);
    }
    [PunRPC()]
    void setupAsNetworkVehicle (
                                                int chassisStage, 
                                                int engineStage, 
                                                int tyreStage, 
                                                int liveryID, 
                                                int helmetID)
    {
        GameManager gm = GameManager.Instance;
        // Every part id must index its inventory list before anything is spawned, so a bad remote
        // id leaves the car untouched.
        if (!IsValidIndex (gm.inventory[(int)itemCategory.chassis].items, chassisStage) ||
            !IsValidIndex (gm.inventory[(int)itemCategory.engine].items, engineStage) ||
            !IsValidIndex (gm.inventory[(int)itemCategory.tire].items, tyreStage) ||
            !IsValidIndex (gm.inventory[(int)itemCategory.livery].items, liveryID))
        {
            UnityEngine.Debug.LogWarning ("Ignoring network vehicle setup with unknown part ids.");
            return ;
        }
        foreach (GameObject collider in colliders)
        {
            collider.layer = 19;
        }
        gameObject.name = "*SPAWN* network-dragster";
        m = GameManager.Instance;
        // Removes the local-only parts before the network prefabs are parented under this
        // transform.
        UnityEngine.Object.Destroy (localParts);
        sound = transform.GetComponent <soundController> ();
        sound.isRemoteVehicle = true;
        m.networkPlayer.controller = this;
        GameObject newChassis = UnityEngine.Object.Instantiate (m.inventory[(int)itemCategory.chassis].items[chassisStage].prefab) as GameObject;
        chassisInit newChassisInit = newChassis.GetComponent <chassisInit> ();
        newChassisInit.InitAsRemote (this);
        newChassis.transform.parent = transform;
        newChassis.transform.localPosition = Vector3.zero;
        m.networkPlayer.helmetId = helmetID;
        UIManager.Instance.refreshHelmets ();
        // Safe to call before the livery part exists, because setLiveryEnum waits for init_status
        // and liveryPart.
        setLivery (liveryID);
        GameObject newEngine = UnityEngine.Object.Instantiate (m.inventory[(int)itemCategory.engine].items[engineStage].prefab) as GameObject;
        newEngine.transform.parent = newChassisInit.engineSP;
        newEngine.transform.localPosition = Vector3.zero;
        flames = newEngine.GetComponent <engineInit> ().flames;
        // Flame renderers are collected and their full scale is stored before the flames are
        // hidden until the first throttle.
        initFlameSprites ();
        FlamesScale = flames.transform.localScale;
        flames.transform.localScale = Vector3.zero;
        UIManager.Instance.refreshBlueprintingUI ();
        GameObject newTires = UnityEngine.Object.Instantiate (m.inventory[(int)itemCategory.tire].items[tyreStage].prefab) as GameObject;
        newTires.transform.parent = newChassisInit.tireSP;
        newTires.transform.localPosition = Vector3.zero;
        newTires.transform.localEulerAngles = Vector3.zero;
        init_status = true;
    }
    /// <summary>
    /// Rejects null lists and out-of-range ids; for example, a Count of 3 accepts 0 to 2 and
    /// rejects -1 and 3.
    /// </summary>
    private static bool IsValidIndex (ICollection items, int index)
    {
        return items != null && index >= 0 && index < items.Count;
    }
    public IEnumerator  setupAsSingleplayer (
    )
    {
        while (!started)
        {
            yield return 0;
        }
        gameObject.name = "*SPAWN* single-player dragster";
        init ();
        init_status = true;
    }
    /// <summary>
    /// Minimal setup that caches components and resets the parachute, without the seed, skidmarks,
    /// center of mass or topSpeed conversion. It sets m itself, since it does not wait for Start.
    /// </summary>
    public void  setupAsDummyCar (
    )
    {
        m = GameManager.Instance;
        sound = transform.GetComponent <soundController> ();
        t = transform;
        r = GetComponent <Rigidbody> ();
        resetParachute ();
        crashCntrlr = t.GetComponent <CrashController> ();
        init_status = true;
    }
    /// <summary>
    /// Plays the burnout locally and, in multiplayer mode, on the other clients. The RPC handler
    /// only plays the sound and does not send it on again.
    /// </summary>
    public void  playBurnoutSound (
    )
    {
        StartCoroutine (sound.burnout ());
        if (m.gameMode == RaceType.multiplayer)
        {
            photonView.RPC ("playNetworkplayerBurnoutSound", PhotonTargets.Others);
        }
    }
    [PunRPC()]
    void  playNetworkplayerBurnoutSound (
    )
    {
        StartCoroutine (sound.burnout ());
    }
    /// <summary>
    /// Same pattern as the burnout sound: play here, then mirror to the others only in multiplayer
    /// mode.
    /// </summary>
    public void  playLaunchSound (
    )
    {
        sound.takeOff ();
        if (m.gameMode == RaceType.multiplayer)
        {
            photonView.RPC ("playNetworkplayerLaunchSound", PhotonTargets.Others);
        }
    }
    [PunRPC()]
    void  playNetworkplayerLaunchSound (
    )
    {
        sound.takeOff ();
    }
    public void  setLivery (
                                        int liveryID)
    {
        StartCoroutine (setLiveryEnum (liveryID));
        return ;
    }
    /// <summary>
    /// Waits across frames until the car is set up and the livery part exists, then reads the
    /// livery name and reflectivity from inventory. A missing texture is logged, but the null
    /// texture is still assigned to the decal slot.
    /// </summary>
    public IEnumerator setLiveryEnum(
                                        int liveryID)
    {
        //wait till all player parts are spawned
        while (!init_status)
        {
            yield return 0;
        }
        //wait for this livery part to exist, so we can apply livery to it
        while (liveryPart == null)
        {
            yield return 0;
        }
        string liveryName = m.inventory[(int)itemCategory.livery].items[liveryID].name;
        float reflectionLevel = m.inventory[(int)itemCategory.livery].items[liveryID].liveryReflection;
        string path = "Vehicles/Paints/" + liveryName;
        UnityEngine.Texture tex = UnityEngine.Resources.Load <Texture> (path);
        if (tex == null)
        {
            UnityEngine.Debug.Log ("WARNING player livery " + liveryName + " was not found.");
        }
        // Reading materials gives this renderer its own material instances, so the decal change
        // does not touch other cars that share the asset.
        Material mat = liveryPart.GetComponent <Renderer> ().materials[0];
        mat.SetTexture ("_Decal", tex);
        mat.SetFloat ("_Reflectivity", reflectionLevel);
    }
    public void  setHelmet (
                                        string textureName
    )
    {
        StartCoroutine (setHelmetEnum (textureName));
    }
    /// <summary>
    /// Same waiting pattern as setLiveryEnum; textureName is used directly as the Resources path.
    /// </summary>
    public IEnumerator setHelmetEnum(
        string textureName
        )
    {
        //wait till all player parts are spawned
        while (!init_status)
        {
            yield return 0;
        }
        //wait for this helmet part to exist, so we can apply helmet to it
        while (helmetPart == null)
        {
            yield return 0;
        }
        UnityEngine.Texture tex = UnityEngine.Resources.Load <Texture> (textureName);
        if (tex == null)
        {
            UnityEngine.Debug.LogWarning ("WARNING player helmet 3D-texture " + textureName + " was not found.");
        }
        helmetPart.GetComponent <Renderer> ().materials[0].SetTexture ("_Decal", tex);
    }
    /// <summary>
    /// The finish check runs before physics. CalculateState must run before throttle and steering
    /// because it sets canDrive and canSteer from grounded wheels. The local velocity is computed
    /// once and shared by all four steps.
    /// </summary>
    void FixedUpdate()
    {
        if (!init_status)
            return;
        else if (isMultiplayer && !photonView.isMine)
            return;
        // Fires once per run; resetVehicle clears lineCrossed.
        if ((t.position.z > finishLine) && !lineCrossed)
        {
            StartCoroutine (deployParachute ());
            lineCrossed = true;
            if (m.gameMode == RaceType.singleplayer)
            {
                StartCoroutine (m.playerCrosslineSingleplayer ());
            }
            else
            {
                StartCoroutine (m.playerCrosslineMultiplayer ());
            }
        }
        // In local space, z is forward speed and x is sideways slide.
        Vector3 relativeVelocity = t.InverseTransformDirection (r.velocity);
        CalculateState ();
        UpdateFriction (relativeVelocity);
        UpdateDrag (relativeVelocity);
        ApplyThrottle (canDrive, relativeVelocity);
        ApplySteering (canSteer, relativeVelocity);
    }
    /// <summary>
    /// Remote copies only update flames; the local car reads input, animates and, while racing,
    /// updates seed decay, speed tracking and rear tire deformation.
    /// </summary>
    void  Update (
    )
    {
        if (!init_status)
            return;
        else if (isMultiplayer && !photonView.isMine)
        {
            UpdateFlames ();
            return ;
        }
        GetInput ();
        if (!input)
        {
            throttle = 0;
            steer = 0;
        }
        UpdateFlames ();
        Vector3 relativeVelocity = t.InverseTransformDirection (r.velocity);
        Check_If_Car_Is_Flipped ();
        UpdateWheelGraphics (relativeVelocity);
        currentGear = 4;
        if (m.gameState == GameMode.racing)
        {
            distanceTraveled = t.position.z - startDistance;
            // Once seed x is within (-1, 1), the whole vector snaps to zero; otherwise it shrinks
            // by unpredictabilityDecay, for example x 100 becomes 97 the next frame.
            if ((randomSeed.x < 1) && randomSeed.x > -1)
            {
                randomSeed = Vector3.zero;
                smokeCount = 0;
            }
            else
            {
                randomSeed = Vector3.Lerp (randomSeed, Vector3.zero, unpredictabilityDecay);
                smokeCount = 42;
            }
            if (UnityEngine.Random.Range (0, crazynessResurgence) == 0)
            {
                resetRandomSeed ();
            }
            // Forward local velocity scaled by 2.09; it drives maxSpeed, reverse correction and
            // tire scaling.
            currentSpeed = relativeVelocity.z * 2.09f;
            if (currentSpeed > maxSpeed)
            {
                maxSpeed = currentSpeed;
            }
            // Rolling backward without the clutch adds forward force in proportion to speed; for
            // example, -10 gives 1,000,000 times deltaTime.
            if (((currentSpeed < 0) && currentSpeed > (-100)) && !m.clutch)
                r.AddRelativeForce (Vector3.forward * UnityEngine.Time.deltaTime * currentSpeed * (-100000));
            float minScale = 1.0f;
            float maxScale = 1.300f;
            const float decay = 0.004f;
            // Rear tire height and depth grow with speed: speed times 0.004, clamped to 1 to 1.3,
            // so they stay at 1 below 250 and reach 1.3 at 325.
            float currentScale = currentSpeed * decay;
            currentScale = Mathf.Clamp (currentScale, minScale, maxScale);
            wheels[2].deformHandle.localScale = new Vector3 (wheels[2].deformHandle.localScale.x, currentScale, wheels[2].deformHandle.localScale.z);
            wheels[2].deformHandle.localScale = new Vector3 (wheels[2].deformHandle.localScale.x, wheels[2].deformHandle.localScale.y, currentScale);
            wheels[3].deformHandle.localScale = new Vector3 (wheels[3].deformHandle.localScale.x, currentScale, wheels[3].deformHandle.localScale.z);
            wheels[3].deformHandle.localScale = new Vector3 (wheels[3].deformHandle.localScale.x, wheels[3].deformHandle.localScale.y, currentScale);
            const float minScaleY = 0.9f;
            const float maxScaleY = 1.0f;
            const float decayY = 0.002f;
            // Width shrinks instead: 1 minus speed times 0.002, clamped to 0.9 to 1, so 0 gives 1
            // and 50 or more gives 0.9; negative speed clamps to 1.
            float currentScaleY = maxScaleY - currentSpeed * decayY;
            currentScaleY = Mathf.Clamp (currentScaleY, minScaleY, maxScaleY);
            wheels[2].deformHandle.localScale = new Vector3 (currentScaleY, wheels[2].deformHandle.localScale.y, wheels[2].deformHandle.localScale.z);
            wheels[3].deformHandle.localScale = new Vector3 (currentScaleY, wheels[3].deformHandle.localScale.y, wheels[3].deformHandle.localScale.z);



            float minSize = 1.0f;
            float maxSize = 1.300f;
            const float decaySize = 0.004f;
            // The wheel collider transform is scaled uniformly by the same factor as the tire
            // height, which overrides any value set through setTireHeight.
            float currentSize = currentSpeed * decaySize;
            currentSize = Mathf.Clamp (currentSize, minSize, maxSize);
            wheels[2].collider.transform.localScale = Vector3.one * currentSize;
            wheels[3].collider.transform.localScale = Vector3.one * currentSize;
        }
        return ;
    }
    /// <summary>
    /// Makes the body kinematic while teleporting to the player's lane spawn, so physics does not
    /// act on the move, then re-enables it after a short wait with zero velocity.
    /// </summary>
    public IEnumerator  resetVehicle (
                                        int delay)
    {
        int lane = m.player.laneId;
        r.isKinematic = true;
        t.position = m.spawnPoint[lane].position;
        t.rotation = Quaternion.identity;
        startDistance = m.spawnPoint[lane].position.z;
        // Skidmarks are drawn for a random 180 to 319 units of travel each run.
        maxDistSkids = 180 + UnityEngine.Random.Range (0, 140);
        resetRandomSeed ();
        resetParachute ();
        lineCrossed = false;
        m.player.spawnedChassisModel.SendMessage ("resetAnim");
        yield return new WaitForSeconds (0.010f);
        r.isKinematic = false;
        r.velocity = Vector3.zero;
        maxSpeed = 0;
        // Resets the smoke origin so the first trail does not stretch back to the previous run's
        // position.
        foreach (Wheel wheel in wheels)
        {
            wheel.lastEmitPosition = wheel.collider.transform.position;
        }
        wheels[2].deformHandle.localScale = Vector3.one;
        wheels[3].deformHandle.localScale = Vector3.one;
    }
    /// <summary>
    /// For each grounded wheel, measures contact velocity, lays smoke and chained skidmarks while
    /// throttle is on, and spins and steers the visual tires. For each airborne wheel, decays the
    /// stored velocity and breaks the skidmark chain.
    /// </summary>
    void  UpdateWheelGraphics (
                                        Vector3 relativeVelocity)
    {
        wheelCount = -1;
        foreach (Wheel wheel in wheels)
        {
            wheelCount++;
            WheelCollider collider = wheel.collider;
            WheelHit hit = new WheelHit ();
            if (collider.GetGroundHit (out hit))
            {
                wheel.wheelVelo = r.GetPointVelocity (hit.point);
                wheel.groundSpeed = wheel.wheelGraphic.InverseTransformDirection (wheel.wheelVelo);
                if (skidmarks)
                {
                    // While a chain continues, time is only accumulated until 0.02 s have passed,
                    // so segments are placed at that interval rather than every frame.
                    if (skidmarkTime[wheelCount] < 0.020f && wheel.lastSkidmark != -1)
                    {
                        skidmarkTime[wheelCount] += UnityEngine.Time.deltaTime;
                    }
                    else
                    {
                        // Uses the accumulated time, or this frame's time if none, to place the
                        // mark ahead of the contact point by twice the velocity over that time.
                        var dt = skidmarkTime[wheelCount] == 0f ? UnityEngine.Time.deltaTime : skidmarkTime[wheelCount];
                        skidmarkTime[wheelCount] = 0;
                        float idealSlip = 0f;
                        float slipAmount = Mathf.Abs (wheel.groundSpeed.x) - asymptoteMax;
                        if (throttle > 0)
                        {
                            slipAmount = 10.0f;
                            Vector3 emitPos = hit.point;
                            if (smokeParticleSystem.particleCount < smokeParticleSystem.maxParticles)
                            {
                                float randomFactor = 3.0f;
                                float minDistance = 0.25f;
                                float startSize = smokeParticleSystem.startSize;
                                float randomVerticalVelocity = 1.0f;
                                float velocityFactor = 0.1f;
                                Color color = UnityEngine.Color.white;
                                // Three smoke profiles: after finishing, the defaults (opaque,
                                // widest spread); with the clutch held, medium density; otherwise
                                // thin, low and moving with the car.
                                if (m.player_finishedRace)
                                {
                                }
                                else if (m.clutch)
                                {
                                    randomFactor = 2.0f;
                                    minDistance = 0.3f;
                                    color.a = 0.6f;
                                }
                                else
                                {
                                    randomFactor = 0.8f;
                                    minDistance = 0.5f;
                                    randomVerticalVelocity = 0.45f;
                                    color.a = 0.25f;
                                    velocityFactor = 0.8f;
                                }                           
                                Vector3 startPos = wheel.lastEmitPosition;
                                // The loop emits at every minDistance step; for example,
                                // minDistance 0.5 and distance 2.0 emit at 2.0, 1.5 and 1.0, and
                                // the 0.6 floor guarantees at least one emission.
                                float distance = Mathf.Clamp ((emitPos - startPos).magnitude, minDistance + 0.1f, 10);
                                Vector3 forwardDir = (startPos - emitPos).normalized;
                                // The first particle lands at the contact point, and each later
                                // one is a further step away from the last emit position, plus
                                // random offset.
                                Vector3 anchorPos = emitPos - forwardDir * distance;
                                if (wheel.driveWheel && throttle > 0)
                                {
                                    for (; distance > minDistance; distance -= minDistance)
                                    {
                                        Vector3 randomDir = new Vector3 (UnityEngine.Random.Range (-0.25f, 0.25f), 
                                                                                        UnityEngine.Random.Range (0.3f, 
                                                                                                                        randomVerticalVelocity), 
                                                                                        UnityEngine.Random.Range (-0.75f, 
                                                                                                                    -1.5f));
                                        Vector3 randomVelocity = r.velocity * velocityFactor + new Vector3 (UnityEngine.Random.Range (-3f, 
                                                                                                                                        3f), 
                                                                                                            UnityEngine.Random.Range (0.3f, 
                                                                                                                                        1), 
                                                                                                            UnityEngine.Random.Range (-3f, 
                                                                                                                                        1));
                                        Vector3 smokePos = anchorPos + forwardDir * distance + randomDir;
                                        smokeParticleSystem.Emit (smokePos, randomVelocity, startSize, randomFactor, color);
                                    }
                                }
                            }
                            wheel.lastEmitPosition = emitPos;
                            wheel.lastEmitTime = Time.time;
                            // Only drive wheels leave skidmarks, and only in the first
                            // maxDistSkids units of the run.
                            if (wheel.driveWheel && distanceTraveled < maxDistSkids)
                            {
                                float intensity = slipAmount * 0.1f + idealSlip;
                                // With throttle on, intensity is 1, scaled by suspension load; for
                                // example, a hit force of 9000 against a spring of 18500 gives a
                                // grip of about 0.49.
                                float grip = intensity * Mathf.Clamp01 (hit.force / collider.suspensionSpring.spring);
                                // AddSkidMark returns the new segment index, which links the next
                                // segment to this one; -1 starts a new chain.
                                wheel.lastSkidmark = skidmarks.AddSkidMark (hit.point + r.velocity * dt * 2, 
                                                                        hit.normal, 
                                                                        grip, 
                                                                        0.6f, 
                                                                        wheel.lastSkidmark);
                            }
                        }
                    }
                }
                if (wheel.steerWheel)
                {
                    Vector3 wheelAngles = wheel.wheelGraphic.parent.localEulerAngles;
                    // Visual steer angle only; for example, steer 1 with maximumTurn 15 turns the
                    // parent by 7.5 degrees.
                    wheelAngles.z = steer * maximumTurn * 0.5f;
                    wheel.wheelGraphic.parent.localEulerAngles = wheelAngles;
                    wheel.tireGraphic.Rotate (Vector3.left * (wheel.groundSpeed.y / (wheelRadius * 0.770f)) * UnityEngine.Time.deltaTime * Mathf.Rad2Deg);
                }
                else if (wheel.driveWheel)
                {
                    // Spin in degrees per frame from forward ground speed divided by radius;
                    // during prestage with throttle, an extra 80 over the radius is added as a
                    // burnout spin.
                    wheel.tireGraphic.Rotate (Vector3.right * (wheel.groundSpeed.z / wheelRadius) * UnityEngine.Time.deltaTime * Mathf.Rad2Deg);
                    if (throttle > 0 && m.prestage)
                    {
                        wheel.tireGraphic.Rotate (Vector3.right * (80f / wheelRadius) * UnityEngine.Time.deltaTime * Mathf.Rad2Deg);
                    }
                }
            }
            else
            {
                if (wheel.steerWheel)
                {
                    wheel.wheelVelo *= 0.9f;
                }
                else
                {
                    // At full throttle, an airborne drive wheel's stored velocity drops to zero at
                    // once; with no throttle, it decays by 10 percent per frame.
                    wheel.wheelVelo *= 0.9f * (1f - throttle);
                }
                if (skidmarks)
                {
                    wheel.lastSkidmark = -1;
                }
            }
        }
        return ;
    }
    /// <summary>
    /// Also runs on remote copies, where throttle comes from setNetworkPedalState. A random frame
    /// from 0 to 13 is chosen every frame while throttle is on, and the rev sound fires only on the
    /// rising edge.
    /// </summary>
    void  UpdateFlames (
    )
    {
        if (throttle > 0)
        {
            flameLight.GetComponent <Light> ().intensity = 5.0f;
            flames.transform.localScale = FlamesScale;
            int frame = UnityEngine.Random.Range (0, 14);
            foreach (Renderer sr in flameSprites)
            {
                sr.material.mainTextureOffset = flameFrames[frame];
            }
            if (!revSound)
            {
                sound.rev ();
            }
            revSound = true;
        }
        else
        {
            flameLight.GetComponent <Light> ().intensity = 0;
            flames.transform.localScale = Vector3.zero;
            revSound = false;
        }
    }
    /// <summary>
    /// Needs a grounded drive wheel, throttle above zero and input. Forward thrust is enginePower
    /// times mass, reduced by a steering penalty at speeds of 50 and above, and applied together
    /// with a sideways kick taken from the random seed. ZeroVeloBeforeRace runs afterwards on every
    /// call, whether or not throttle was applied.
    /// </summary>
    void  ApplyThrottle (
                                        bool  _canDrive, 
                                        Vector3 relativeVelocity)
    {
        if (_canDrive && throttle > 0 && input)
        {
            float force = 0;
            float rotationalForce = 0;
            rotationalForce = steer;
            // Absolute steer times SteeringSpeedDecay; for example, steer 0.5 subtracts 500.
            rotationalForce *= (-SteeringSpeedDecay);
            rotationalForce = Mathf.Abs (rotationalForce);
            if (relativeVelocity.magnitude < 50)
            {
                rotationalForce = 0f;
            }
            if (throttle == 0)
            {
                rotationalForce = 0f;
            }
            // For example, enginePower 5.3 and mass 1000 give a thrust of 5300 before deltaTime.
            force = Mathf.Sign (throttle) * enginePower * r.mass;
            force = Mathf.Abs (force);
            Vector3 rndImpulse = randomSeed;
            rndImpulse.y = 0;
            rndImpulse.z = Mathf.Abs (rndImpulse.z);
            // Upgrade power is at least 1, then scaled by kickPowerFromUpgrades; for example,
            // enginePower 8.3 gives 3 times 0.341, about 1.02.
            float upgradePower = enginePower - baseEnginePower;
            if (upgradePower < 1)
            {
                upgradePower = 1;
            }
            upgradePower *= kickPowerFromUpgrades;
            // For example, seed x 99 times 1.023 is about 101, which is over 90, so power becomes
            // about 1.23 and the kick about 121, inside the ±130 clamp.
            float sidewaysKick = rndImpulse.x * upgradePower;
            if (sidewaysKick > 90f || sidewaysKick < -90f)
            {
                //intended overkick
                upgradePower *= 1.2f;
            }
            rndImpulse.x *= upgradePower;
            rndImpulse.x = Mathf.Clamp (rndImpulse.x, -130.0f, 130.0f);
            if (!m.clutch)
            {
                // The random impulse has y removed and z made positive, so it never pushes the car
                // backward or upward.
                r.AddForce (rndImpulse * 0.2f +
                                t.forward * UnityEngine.Time.deltaTime * (force - rotationalForce), ForceMode.Acceleration);
                MotorFixUnity5 (true);
            }
            int xRndPower = 0;
            // Yaw torque comes from seed y; roll is random within ±seed z times RandomRollPower,
            // plus damping that opposes the current local roll rate.
            int yRndPower = Mathf.RoundToInt (RandomSteerPower * randomSeed.y);
            int zRndPower = Mathf.RoundToInt (UnityEngine.Random.Range (randomSeed.z * RandomRollPower, 
                                                                        randomSeed.z * -RandomRollPower));
            Vector3 localSpeed = t.InverseTransformDirection (r.angularVelocity);
            float zDampening = localSpeed.z * (-1000) * rollDampening;
            if (!m.clutch)
            {
                r.AddRelativeTorque (xRndPower, yRndPower, zRndPower + zDampening);
            }
        }
        ZeroVeloBeforeRace ();
    }
    /// <summary>
    /// Called at the end of every ApplyThrottle, so it applies on each physics step of the local
    /// car.
    /// </summary>
    void ZeroVeloBeforeRace()
    {
        // Holds the car still while gameState is before green and the race is unfinished.
        if ((m.gameState < GameMode.green) && !m.player_finishedRace)
        {
            r.velocity = Vector3.zero;
            r.angularVelocity = Vector3.zero;
        }
    }
    /// <summary>
    /// Sets every wheel's motor torque to 0.01 only while driving slower than 0.5 m/s, and to 0
    /// otherwise; the parameter shadows the throttle field.
    /// </summary>
    public void  MotorFixUnity5 (
                                        bool  throttle)
    {
        float torque = 0.0f;
        if (throttle)
        {
            if (GetComponent <Rigidbody> ().velocity.magnitude < 0.5f)
            {
                torque = 0.01f;
            }
        }
        foreach (Wheel wheel in wheels)
        {
            wheel.collider.motorTorque = torque;
        }
    }
    /// <summary>
    /// Turns the car by rotating the transform directly. The turn rate is forward speed divided by
    /// a steer-dependent factor, clamped to a tenth of the speed-based turn limit. For example, at
    /// 30 m/s with steer 0.5, the factor is 3/sin 75° ≈ 3.11, giving 9.66, which is clamped to
    /// about ±1.08 when topSpeed is 71.5 m/s.
    /// </summary>
    void  ApplySteering (
                                        bool  canSteer, 
                                        Vector3 relativeVelocity)
    {
        if (canSteer && !m.clutch)
        {
            float steerAngle = steer;
            float wheelAngle = 3.0f / Mathf.Sin ((90.0f - steerAngle * extremumMax) * Mathf.Deg2Rad);
            float turnSpeed = EvaluateSpeedToTurn (r.velocity.magnitude);
            float turningAngle = Mathf.Clamp (relativeVelocity.z / wheelAngle, 
                                                -turnSpeed / 10.0f, 
                                                    turnSpeed / 10.0f);
            t.Rotate (Vector3.up * steerAngle * UnityEngine.Time.deltaTime * turningAngle * Mathf.Rad2Deg);
        }
    }
    public void  setFlameColor (
                                        bool  red)
    {
        if (red)
        {
            setFlamesToRed ();
            //give view adjust reques to others
            if (isMultiplayer)
            {
                photonView.RPC ("setFlamesToRed", PhotonTargets.Others);
            }
        }
        //BLUE
        else
        {
            setFlamesToBlue ();
            //give view adjust reques to others
            if (isMultiplayer)
            {
                photonView.RPC ("setFlamesToBlue", PhotonTargets.Others);
            }
        }
        return ;
    }
    [PunRPC()]
    void  setFlamesToBlue (
    )
    {
        flameLight.GetComponent <Light> ().color = flameLightBlue;
        foreach (Renderer sr in flameSprites)
        {
            sr.material.mainTexture = flamesBlue;
        }
    }
    [PunRPC()]
    void  setFlamesToRed (
    )
    {
        flameLight.GetComponent <Light> ().color = flameLightRed;
        foreach (Renderer sr in flameSprites)
        {
            sr.material.mainTexture = flamesRed;
        }
    }
    /// <summary>
    /// Must run after flames is assigned; the color and frame methods iterate this list.
    /// </summary>
    public void  initFlameSprites (
    )
    {
        flameSprites.Clear ();
        foreach (Renderer sr in flames.GetComponentsInChildren <Renderer> ())
        {
            flameSprites.Add (sr);
        }
    }
    /// <summary>
    /// Looks up the object named "finish line" and stores its z position for the FixedUpdate
    /// crossing test.
    /// </summary>
    public void  setFinishLine (
    )
    {
        finishLine_marker = GameObject.Find ("finish line");
        finishLine = finishLine_marker.transform.position.z;
    }
    float  currentTireHeight;
    /// <summary>
    /// Applies one value to the rear tire height, depth and collider scale, matching the scaling in
    /// Update, which overwrites it on the next racing frame.
    /// </summary>
    public float setTireHeight {
        get 
        {
            return currentTireHeight;
        }
        set 
        {
            currentTireHeight = value;

            wheels[2].deformHandle.localScale = new Vector3(wheels[2].deformHandle.localScale.x, currentTireHeight, wheels[2].deformHandle.localScale.z);
            wheels[2].deformHandle.localScale = new Vector3(wheels[2].deformHandle.localScale.x, wheels[2].deformHandle.localScale.y, currentTireHeight);
            wheels[3].deformHandle.localScale = new Vector3(wheels[3].deformHandle.localScale.x, currentTireHeight, wheels[3].deformHandle.localScale.z);
            wheels[3].deformHandle.localScale = new Vector3(wheels[3].deformHandle.localScale.x, wheels[3].deformHandle.localScale.y, currentTireHeight);

            wheels[2].collider.transform.localScale = Vector3.one * currentTireHeight;
            wheels[3].collider.transform.localScale = Vector3.one * currentTireHeight;
        }
    }
    /// <summary>
    /// Plays the deploy clip, then the deployed clip, and after 4.5 s fades the canopy to
    /// transparent unless resetParachute cleared parachuteDeployed in the meantime.
    /// </summary>
    IEnumerator deployParachute (
    )
    {
        parachuteMaterial.color = UnityEngine.Color.white;
        parachuteDeployed = true;
        parachute ["deploy"].speed = 1.0f;
        parachute ["deployed"].speed = 1.0f;
        parachute.Play ("deploy");
        parachute.PlayQueued ("deployed");
        yield return new WaitForSeconds (4.5f);
        if (!parachuteDeployed)
            yield break;
        parachuteMaterial.color = new UnityEngine.Color (1, 1, 1, 0);
    }
    /// <summary>
    /// Zero time and zero speed, followed by Play, hold the parachute on the first frame of the
    /// deploy clip.
    /// </summary>
    void  resetParachute (
    )
    {
        parachuteDeployed = false;
        parachuteMaterial.color = UnityEngine.Color.white;
        parachute ["deploy"].time = 0;
        parachute ["deploy"].speed = 0.0f;
        parachute ["deployed"].time = 0;
        parachute ["deployed"].speed = 0.0f;
        parachute.Play ("deploy");
    }
    public void  launch (
    )
    {
        m.player.spawnedChassisModel.SendMessage ("launchAnim");
    }
    private void  resetRandomSeed (
    )
    {
        // Evaluates to 100, so each axis is an integer from -100 to 99.
        int kRndPower = Mathf.RoundToInt (1000.0f * 0.1f);
        randomSeed.x = UnityEngine.Random.Range (-kRndPower, kRndPower);
        randomSeed.y = UnityEngine.Random.Range (-kRndPower, kRndPower);
        randomSeed.z = UnityEngine.Random.Range (-kRndPower, kRndPower);
    }
    void  SetupCenterOfMass (
    )
    {
        if (centerOfMass != null)
        {
            r.centerOfMass = centerOfMass.localPosition;
        }
    }
    /// <summary>
    /// Without a Skidmarks object, skidmarks stays null and UpdateWheelGraphics skips both smoke
    /// and skidmarks.
    /// </summary>
    void  SetUpSkidmarks (
    )
    {
        if (FindObjectOfType (typeof(Skidmarks)))
        {
            skidmarks = FindObjectOfType (typeof(Skidmarks)) as Skidmarks;
            smokeParticleSystem = skidmarks.GetComponentInChildren <ParticleSystem> ();
        }
        else
        {
            UnityEngine.Debug.Log ("No skidmarks object found. Skidmarks will not be drawn");
        }
        skidmarkTime = new float[4];
        for (int i = 0; i < skidmarkTime.Length; i++)
        {
            skidmarkTime[i] = 0.0f;
        }
    }
    void  GetInput (
    )
    {
        // Tilt or touch input is scaled by sensitivity and by 7, then added to the keyboard axis
        // and clamped; for example, a tilt of 0.2 times 0.5 at sensitivity 1 gives 0.7.
        float inputTiltSteering = GameManager.Instance.tiltSteering?Input.acceleration.x*tiltMultiplier:GUI_steer;
        inputTiltSteering *= GameManager.Instance.SteeringSensitivity;
        steer = inputTiltSteering * 7f + Input.GetAxis ("Horizontal");
        steer = Mathf.Clamp (steer, -1, 1);

    }
    /// <summary>
    /// Scales by 0.1, so a value of 5 becomes 0.5, which GetInput multiplies by 7 and clamps to 1.
    /// </summary>
    public void  SetTouchSteerValue (
                                        float value)
    {
        value *= .1f;
        GUI_steer = Mathf.Clamp (value, -1, 1);
    }
    /// <summary>
    /// Sends only whether throttle is above zero, so remote cars see 0 or 1.
    /// </summary>
    public void  SyncThrottleOverNetwork ()
    {
        if (isMultiplayer)
        {
            photonView.RPC ("setNetworkPedalState", PhotonTargets.Others, throttle > 0);
        }
    }
    [PunRPC()]
    void  setNetworkPedalState (
                                        bool  state)
    {
        throttle = (state == true)?1:0;
    }
    void  Check_If_Car_Is_Flipped (
    )
    {
        // A roll between 80 and 280 degrees counts as on the side or upside down; the timer resets
        // as soon as the car rolls back.
        if ((t.localEulerAngles.z > 80 && t.localEulerAngles.z < 280))
        {
            resetTimer += UnityEngine.Time.deltaTime;
        }
        else
        {
            resetTimer = 0;
        }
        if (resetTimer > resetTime)
        {
            if (m.gameMode == RaceType.singleplayer)
            {
                m.resetSingleplayerRace ();
            }
            else
            {
                m.resetMultiplayerRace (true);
            }
            UnityEngine.Debug.Log ("rollover decteted, resetting....");
        }
    }
    /// <summary>
    /// Keeps the heading, removes roll and pitch, lifts the car 0.5 units, and clears its motion
    /// and the rollover timer.
    /// </summary>
    void  FlipCar (
    )
    {
        t.rotation = Quaternion.LookRotation (t.forward);
        t.position += Vector3.up * 0.5f;
        r.velocity = Vector3.zero;
        r.angularVelocity = Vector3.zero;
        resetTimer = 0;
    }
    /// <summary>
    /// Drag grows with the square of each local velocity component. Sideways drag is further scaled
    /// by topSpeed over total speed and dropped below 5 m/s sideways, which also discards the
    /// division when the car is still. Nothing is applied while the clutch is held.
    /// </summary>
    void  UpdateDrag (
                                        Vector3 relativeVelocity)
    {
        Vector3 relativeDrag = new Vector3 (relativeVelocity.x * Mathf.Abs (relativeVelocity.x),
                                        relativeVelocity.y * Mathf.Abs (relativeVelocity.y),
                                        relativeVelocity.z * Mathf.Abs (relativeVelocity.z));
        Vector3 finalRelativeDrag = Vector3.Scale (dragMultiplier * -1, relativeDrag);
        finalRelativeDrag.x = finalRelativeDrag.x * (topSpeed / relativeVelocity.magnitude);
        if (Mathf.Abs (relativeVelocity.x) < 5f)
            finalRelativeDrag.x = 0f;
        if (!m.clutch)
            r.AddForce (t.TransformDirection (finalRelativeDrag) * r.mass * UnityEngine.Time.deltaTime);
    }
    /// <summary>
    /// Rebuilds the same curves every physics step: forward grip peaks at slip 0.4, while sideways
    /// grip peaks at 0.2 and keeps 0.75 past 0.5.
    /// </summary>
    void  UpdateFriction (
                                        Vector3 relativeVelocity)
    {
        WheelFrictionCurve wfcForward;
        WheelFrictionCurve wfcSideway;
        wfcForward = new WheelFrictionCurve ();
        wfcForward.extremumSlip = 0.4f;
        wfcForward.extremumValue = 1.0f;
        wfcForward.asymptoteSlip = 0.8f;
        wfcForward.asymptoteValue = 0.5f;
        wfcForward.stiffness = 1f;
        wfcSideway = new WheelFrictionCurve ();
        wfcSideway.extremumSlip = 0.2f;
        wfcSideway.extremumValue = 1.0f;
        wfcSideway.asymptoteSlip = 0.5f;
        wfcSideway.asymptoteValue = 0.75f;
        wfcSideway.stiffness = 1.0f;
        foreach (Wheel wheel in wheels)
        {
            wheel.collider.forwardFriction = wfcForward;
            wheel.collider.sidewaysFriction = wfcSideway;
        }
    }
    /// <summary>
    /// Any one grounded steer wheel enables steering, and any one grounded drive wheel enables
    /// throttle.
    /// </summary>
    void  CalculateState (
    )
    {
        canDrive = false;
        canSteer = false;
        foreach (Wheel wheel in wheels)
        {
            WheelCollider collider = wheel.collider;
            if (collider.isGrounded)
            {
                if (wheel.steerWheel)
                {
                    canSteer = true;
                }
                if (wheel.driveWheel)
                {
                    canDrive = true;
                }
            }
        }
    }
    float  Convert_Miles_Per_Hour_To_Meters_Per_Second (
                                        float  value)
    {
        return value * 0.44704f;
    }
    float  Convert_Meters_Per_Second_To_Miles_Per_Hour (
                                        float  value)
    {
        return value * 2.2369363f;
    }
    /// <summary>
    /// Mathf.Sign returns 1 for zero, so zero counts as having the same sign as any positive value.
    /// </summary>
    bool  HaveTheSameSign (
                                        float  first, 
                                        float  second)
    {
        if (Mathf.Sign (first) == Mathf.Sign (second))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Above half of topSpeed, the limit is minimumTurn; below that, it rises linearly to
    /// maximumTurn at rest. For example, half of topSpeed at 35.75 and speed 30 give 10 plus 0.16
    /// times 5, about 10.8.
    /// </summary>
    float  EvaluateSpeedToTurn (
                                        float  speed)
    {
        if (speed > topSpeed / 2f)
        {
            return minimumTurn;
        }
        float speedTurnRatio = 1f - (speed / (topSpeed / 2f));
        return minimumTurn + speedTurnRatio * ((float)maximumTurn - (float)minimumTurn);
    }
    /// <summary>
    /// Falls from 10 at 0 to 1 at 1, then continues down by 0.9 per unit, for example 0.1 at 2;
    /// both branches meet at 1.
    /// </summary>
    float  EvaluateNormPower (
                                        float normPower)
    {
        if (normPower < 1)
        {
            return 10 - normPower * 9.0f;
        }
        return 1.9f - normPower*0.9f;
    }
}
