using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Computer opponent. init() must run before Start, because Start and every update read r, t and m.
/// The throttle is set only by GetInput and is always 0 or 1.
/// </summary>
public class NPC_VehicleController : MonoBehaviour {
	const float extremumMax = 30f; // max wheel power before wheel spin
	const float asymptoteMax = 15f; // slip after wheel spin

	public Material brakeLights; // renderer with brake lights material

	public float throttle;
    private float steer;
	private bool handbrake;

    public Transform centerOfMass;

	public Transform[] frontWheels;
	public Transform[] rearWheels;

    public Wheel[] wheels;
	public float wheelCount;
	private float wheelRadius = 0.4f;
	public float suspensionRange = 0.1f;
    public float suspensionDamper = 50f;
    public float suspensionSpringFront = 18500; // front 18500
    public float suspensionSpringRear = 9000; // rear 9000

	// Cruising
	public Vector3 dragMultiplier = new Vector3(2, 5, 1);
	public float topSpeed = 160;
	public int numberOfGears = 5;
    private float[] engineForceValues;
    private float[] gearSpeeds;
    private int currentGear;

	// Turning
    public int maximumTurn = 15;
    public int minimumTurn = 10;

	// Reset position
    public float resetTime = 5;

	// PowerSlide only
    public float baseEnginePower = 4.843421f;
    private float currentEnginePower;
	public float enginePower;
    public float[] skidmarkTime;
	private NPC_soundController sound;	// Reference to the NPC_soundController component
    private float handbrakeXDragFactor = 0.5f;
    private float initialDragMultiplierX = 10f;
    private bool canSteer;
    public bool canDrive;

    public Transform sp;

	public int GUI_throttle;
	public bool GUI_reverse;
	public bool GUI_brake;

	public NPC_CrashController crashCntrlr; // this car's collision trigger
	private GameManager m;

	// Flames
	public GameObject flames;
	[HideInInspector]
	public Vector3 FlamesScale;
	[HideInInspector]
	public Transform FlamesT;
	public GameObject flameLight;
	public Material flameMaterial;
	public Vector2[] flameFrames;
	public float flameTimeout;
	public List<Renderer> flameSprites = new List<Renderer>();

	public float maxSpeed = 0f;
	public float currentSpeed = 0f;

	// Unpredictable
	public Vector3 randomSeed;
	public float unpredictabilityDecay = 0.03f; // the higher the value, the faster the vehicle becomes more predictable
	public int RandomLiftPower = 800; // the higher this number the more wild the vehicle becomes
	public int RandomSteerPower = 400; // the higher this number the more wild the vehicle becomes
	public int RandomRollPower = 1000; // the higher this number the more wild the vehicle becomes

	public int smokeCount;

	// Reaction Time
	public bool NPC;
	private bool driverHasReacted = false;
	private float reactionTimer;
	[HideInInspector]
	public float reactionTime;
	
	// Finish Line
	public GameObject finishLine_marker;
	public float finishLine;

	// Deploy parachute
	public Animation parachute;
	public float timer;
	public bool lineCrossed;

	private float startDistance, maxDistSkids;

	public Transform liveryPart;
	public Transform helmetPart;


	// -------------------------------------- HELMET 3D -------------------------------
	public IEnumerator setHelmet(string textureName)
	{
		// Yields every frame until helmetPart is assigned. A missing texture is only logged, and
		// SetTexture still runs with null.
		while(helmetPart == null){
			yield return null;
		}
		Texture tex = Resources.Load<Texture>(textureName);
		if(tex == null){
			Debug.LogWarning("WARNING player helmet 3D-texture "+textureName +" was not found.");
		}
		helmetPart.GetComponent<Renderer>().materials[0].SetTexture("_Decal", tex);
	}

	// -------------------------------------- INIT ------------------------------------
	private Transform t; 
	private Rigidbody r;
	private WheelFrictionCurve wfcForward;
	private WheelFrictionCurve wfcSideway;

    public void init ()
    {
		m = GameManager.Instance;
		t = this.transform;
		r = GetComponent<Rigidbody> ();
	}

    // populate flame sprite list
	public void initFlameSprites ()
    {
		flameSprites.Clear ();
		// GetComponentsInChildren also returns a Renderer on the flames object itself.
		foreach (Renderer sr in flames.GetComponentsInChildren<Renderer> ()) {
			flameSprites.Add(sr);
		}
	}

	public void setFinishLine(){
		// GameObject.Find returns null if no object has this exact name, and the next line then
		// throws.
		finishLine_marker = GameObject.Find("finish line");
		finishLine = finishLine_marker.transform.position.z;	
	}

	// Get components
	void Awake ()
	{
		sound = transform.GetComponent <NPC_soundController>();
	}

    void Start ()
    {
		foreach (var wheel in wheels)
			wheel.lastEmitPosition = wheel.collider.transform.position;

		resetParachute (); // retract parachute (if its open)
		
		crashCntrlr = transform.GetComponent<NPC_CrashController>();

		resetRandomSeed (); // set the extra force power for the start of the race (not the first race)
        SetupCenterOfMass ();
        initialDragMultiplierX = dragMultiplier.x;
        // Gear speeds and forces derive from topSpeed, so SetupGears must run again after topSpeed
        // changes, for example after setDifficulty.
        SetupGears ();

	}
	
	public void setDifficulty(){
		int wins = m.player.wins;
		// Above handicapLimit wins, topSpeed keeps its current value. Example: with handicapLimit
		// 10 each win adds 0.034, so 5 wins give 2.37. The clamps keep the result within
		// 2.2..2.54.
		if (wins > m.handicapLimit)
			return;

		// top speed handicap
		float minTS = 2.2f;
		float maxTS = 2.54f;
		float tsRange = maxTS - minTS;
		tsRange /= m.handicapLimit;
		topSpeed = minTS + tsRange * wins;
		if(topSpeed < minTS) topSpeed = minTS;
		if(topSpeed > maxTS) topSpeed = maxTS;
	}

    void Update(){
          Vector3 relativeVelocity = t.InverseTransformDirection(r.velocity);

		// Input reaction time
		GetInput ();

        // Wheel meshes update only while the livery renderer is visible to some camera.
        if (liveryPart.GetComponent<Renderer>().isVisible)
			UpdateWheelGraphics (relativeVelocity);
		UpdateGear (relativeVelocity);

		if (throttle > 0 && !m.NPC_finishedRace) {
			flameLight.GetComponent<Light>().intensity = 5f;
			flames.transform.localScale = FlamesScale;
			// The integer Range excludes its upper bound and picks 0..13, so flameFrames needs at
			// least 14 entries.
			int frame = Random.Range(0, 14);
			foreach (Renderer sr in flameSprites) {
				sr.material.mainTextureOffset = flameFrames[frame];
			}
		} else {
			flameLight.GetComponent<Light>().intensity = 0f;
			flames.transform.localScale = Vector3.zero;
		}

		// Increment timer to track time
		if (m.gameState == GameMode.green || m.gameState == GameMode.racing) {
			if(!m.NPC_finishedRace){
				timer += Time.deltaTime * 1f;
			}
		}

		if (m.gameState == GameMode.green || m.gameState == GameMode.racing) {

			// unpredictable - add random errors (to throw off player reaction times)
			if (randomSeed.x < 1 && randomSeed.x > -1) {
				randomSeed = Vector3.zero;
				smokeCount = 0;
			} else {
				randomSeed = Vector3.Lerp(randomSeed, Vector3.zero, unpredictabilityDecay);
				smokeCount = 42; // 42 is the amount of particles in the smoke bomb system
			}
			
			if (throttle>0)
			{
				// Speed is sampled only under throttle. maxSpeed keeps the peak until resetVehicle
				// clears it.
				currentSpeed = relativeVelocity.z * 2.09f;
				if (currentSpeed > maxSpeed) maxSpeed=currentSpeed;
			}
		}
    }

	
	void resetRandomSeed(){
		// The integer Range gives -100..99 on each axis.
		int rSeed = 100;
		randomSeed = new Vector3(
			Random.Range(-rSeed, rSeed), 
			Random.Range(-rSeed, rSeed), 
			Random.Range(-rSeed, rSeed)
		);
	}

	// Reset the vehicle
	public IEnumerator resetVehicle (int delay)
	{
		int lane = m.getOpponentLane();

		resetParachute (); // retract parachute (if its open)
		// Kinematic while teleporting so physics does not act on the body. Velocity is zeroed only
		// after the wait re-enables physics.
		r.isKinematic = true;
		t.position = m.spawnPoint[lane].position;
		t.rotation = Quaternion.identity;
		startDistance = m.spawnPoint[lane].position.z;
		foreach (var wheel in wheels)
			wheel.lastEmitPosition = wheel.collider.transform.position;

		// unpredictable
		resetRandomSeed ();
		// reaction time
		reactionTimer = 0;
		driverHasReacted = false;
		// reset finish line timer
		timer = 0f;
		yield return new WaitForSeconds (0.01f);
		r.isKinematic = false;
		r.velocity = Vector3.zero;

		maxSpeed = 0f;
		lineCrossed = false;
	}

	// -----------------------------------------DEPLOY PARACHUTE----------------------------

	// Deploy parachute
	void deployParachute() {
		parachute ["deploy"].speed = 1.0f;
		parachute ["deployed"].speed = 1.0f;
		parachute.Play ("deploy");
		// "deployed" starts when "deploy" finishes.
		parachute.PlayQueued ("deployed");
	}

	void resetParachute() {
		// Both clips are set to time 0 and speed 0, so playing "deploy" holds its first frame.
		parachute ["deploy"].time = 0;
		parachute ["deploy"].speed = 0;
		parachute ["deployed"].time = 0;
		parachute ["deployed"].speed = 0;
		parachute.Play ("deploy");
	}

	void FixedUpdate ()
    {
		// Checking if passed finish line
		if (t.position.z > finishLine && !lineCrossed) {
			deployParachute();
			lineCrossed = true;
			m.opponentCrossFinishline();
		}

		// velocity-----
        Vector3 relativeVelocity = t.InverseTransformDirection(r.velocity);

        CalculateState ();

        // changing friction when boosting
        UpdateFriction (relativeVelocity);
        // Apply drag
        UpdateDrag(relativeVelocity);

        // Engine Power
        CalculateEnginePower (relativeVelocity);

        // Throttling
        ApplyThrottle (canDrive, relativeVelocity);

        // Steering
        ApplySteering(canSteer, relativeVelocity);
	}

    // CENTER OF MASS -----------------------------------------------------
	void SetupCenterOfMass(){
		if(centerOfMass != null)
            r.centerOfMass = centerOfMass.localPosition;
	}

	// Calculate all the force values for the gears
	public void SetupGears () {
		// Initial setup
		engineForceValues = new float[numberOfGears];
		gearSpeeds = new float[numberOfGears];

		float finalTopSpeed = topSpeed;
		for(int i = 0; i < numberOfGears; i++){
			// Setup gears
			if(i > 0){
				// Each gear adds a quarter of the speed still remaining. With topSpeed 160 and 5
				// gears the gears are 40, 70, 92.5, 109.4 and 122.0, so the top gear never reaches
				// topSpeed.
				gearSpeeds[i] = ((finalTopSpeed) / 4) + gearSpeeds[i - 1];
				
			} else {
				gearSpeeds[i] = ((finalTopSpeed) / 4);
			}
			finalTopSpeed -= finalTopSpeed / 4;
		}
		
		// numberOfGears must be at least 1, or this index is -1. Example: 160 / 122.0 gives about
		// 1.31, so the first-gear force is about 1600 * 1.31, or 2098.
		float maxVelocity = topSpeed / gearSpeeds[gearSpeeds.Length - 1];
		
		for(int i = 0; i < numberOfGears; i++){
			// Setup forces based on current gear speeds
			float gearSpeedSquared = gearSpeeds[i] * gearSpeeds[i];
			engineForceValues[i] = gearSpeedSquared * maxVelocity;
		}
	}


    // Get input from reaction time
   void GetInput(){
	   bool react = false;
	   if (m.gameState == GameMode.green || m.gameState == GameMode.racing) {
		   react = true;
	   }

	   // reaction time tracking
	   if (react && !driverHasReacted){
		   reactionTimer += Time.deltaTime;
	   }

	   // The timer grows only in green or racing. The take-off sound, the scoreboard and the ET
	   // start run once per reset, because driverHasReacted stays true.
	   if (reactionTimer > reactionTime) {
		   if(!driverHasReacted){
			   sound.takeOff(true);
			   m.Opponent.reaction = reactionTime;
			   UIManager.Instance.updateOpponentScoreboard(reactionTime);
				m.ETbeginTimeOpponent = Time.time;
		   }
		   driverHasReacted = true;
	   }

	   if (react && driverHasReacted && !m.NPC_finishedRace)
		   {   
			throttle = 1;
		}
	   else
	   {
			throttle = 0f;
	   }
    }




    // Update wheel meshes
    void UpdateWheelGraphics(Vector3 relativeVelocity){
		// Starts at -1 so it ends at the index of the last wheel.
		wheelCount = -1;
        foreach (var wheel in wheels) {
            wheelCount++;
            WheelCollider col = wheel.collider;

			WheelHit wheelHit = new WheelHit();
			
			// Get current wheel controller info
			if(col.GetGroundHit(out wheelHit)){
				wheel.wheelVelo = r.GetPointVelocity (wheelHit.point);
				wheel.groundSpeed = wheel.wheelGraphic.InverseTransformDirection (wheel.wheelVelo);
			} else {
				// Ratio needs to be *0.9, otherwise steer wheels don't rotate
				if (wheel.steerWheel) {
					wheel.wheelVelo *= 0.9f;
				} else {
					// Airborne drive wheels slow faster under throttle. At full throttle their
					// velocity drops to zero at once.
					wheel.wheelVelo *= 0.9f * (1 - throttle);
				}
			}

			// -------------------------- STEER WHEELS ------------------------------
			if (wheel.steerWheel) {
				Vector3 wheelAngles = wheel.wheelGraphic.parent.localEulerAngles;
				wheelAngles.y = this.steer * maximumTurn;
				wheel.wheelGraphic.parent.localEulerAngles = wheelAngles;

				Vector3 tireAngles = wheel.tireGraphic.localEulerAngles;
				tireAngles.z = 90;
				wheel.tireGraphic.localEulerAngles = tireAngles;
				wheel.tireGraphic.Rotate (Vector3.right * (wheel.groundSpeed.z / (wheelRadius)) * Time.deltaTime* Mathf.Rad2Deg * 8.5f);

			// -------------------------- ROTATE TIRES ------------------------------
			} else if (!handbrake && wheel.driveWheel) {
				wheel.tireGraphic.Rotate (Vector3.right * (wheel.groundSpeed.z / (wheelRadius)) * Time.deltaTime* Mathf.Rad2Deg * 0.6f);
			}
        }
    }

	void UpdateGear(Vector3 relativeVelocity){
		// Update current gear based on velocity
		currentGear = 0;
		// Stops one gear short, so currentGear is at most numberOfGears - 1 and stays a valid
		// index.
		for(int i = 0; i < numberOfGears - 1; i++){
			if(relativeVelocity.z > gearSpeeds[i]){
				currentGear = i + 1;
			}
		}
	}

    void UpdateDrag(Vector3 relativeVelocity){
		// Setup basic drag
		Vector3 relativeForce = new Vector3(-relativeVelocity.x * Mathf.Abs(relativeVelocity.x) , -relativeVelocity.y * Mathf.Abs(relativeVelocity.y), -relativeVelocity.z * Mathf.Abs(relativeVelocity.z));
		Vector3 force = Vector3.Scale(dragMultiplier, relativeForce);
		
		// Setup speed bonus for skids
        if (initialDragMultiplierX > dragMultiplier.x) {
            force.x /= (relativeVelocity.magnitude / (topSpeed / (1 + 2 * handbrakeXDragFactor)));
            force.z *= 1 + Mathf.Abs(Vector3.Dot(r.velocity.normalized, t.forward));
            force += r.velocity * Mathf.Clamp01(r.velocity.magnitude / topSpeed);
        } else {
            // Scale drag value based on current velocity
            force.x *= topSpeed / (relativeVelocity.magnitude);
        }
		
		// Below 5 sideways, linear drag replaces the quadratic drag, which becomes too weak to
		// stop a slow drift.
		if(Mathf.Abs(relativeVelocity.x) < 5 && !handbrake){
			force.x = -relativeVelocity.x * dragMultiplier.x;			
		}
		
		// Apply side drag
		r.AddForce(t.TransformDirection(force) * r.mass * Time.deltaTime);
	}

    void UpdateFriction(Vector3 relativeVelocity){
		if(throttle > 0){
            float relativeSpeedSquared = relativeVelocity.x * relativeVelocity.x;
            // Example: a sideways speed of 3 gives extremum 21 and asymptote 10.5. From about 5.5
            // sideways the extremum is 0.
            float extremumValue = Mathf.Clamp(extremumMax - relativeSpeedSquared, 0, extremumMax);
            float asymptoteValue = Mathf.Clamp(asymptoteMax - relativeSpeedSquared / 2, 0, asymptoteMax);

            wfcForward.extremumSlip = 1;
            wfcForward.extremumValue = extremumValue;
            wfcForward.asymptoteSlip = 2;
		    wfcForward.asymptoteValue = asymptoteValue;
		    wfcForward.stiffness = 1;

            wfcSideway.extremumSlip = 1;
            wfcSideway.extremumValue = extremumValue;
            wfcSideway.asymptoteSlip = 2;
		    wfcSideway.asymptoteValue = asymptoteValue;
		    wfcSideway.stiffness = 1;
		} else {
            wfcForward.extremumSlip = 0.4f;
            wfcForward.extremumValue = 1;
            wfcForward.asymptoteSlip = 0.8f;
            wfcForward.asymptoteValue = 0.5f;
            wfcForward.stiffness = 1;

            wfcSideway.extremumSlip = 0.2f;
            wfcSideway.extremumValue = 1;
            wfcSideway.asymptoteSlip = 0.5f;
            wfcSideway.asymptoteValue = 0.75f;
            wfcSideway.stiffness = 1;
		}
		
		foreach(Wheel wheel in wheels) {
			wheel.collider.forwardFriction = wfcForward;
			wheel.collider.sidewaysFriction = wfcSideway;
		}
	}

    void CalculateEnginePower(Vector3 relativeVelocity) {
        if (this.throttle == 0) {
            // Power drains at 200 per second after release and is floored at 0. Any throttle
            // restores full enginePower at once.
            currentEnginePower -= Time.deltaTime * 200;
            if (currentEnginePower < 0) {
                currentEnginePower = 0;
            }
        }
        else {
            currentEnginePower = enginePower;
        }
    }

	// Determine some vehicle state data
	void CalculateState () {
		// Recomputed every physics step, so with no grounded drive wheel there is no engine force.
		canDrive = false;
		canSteer = false;

		foreach(Wheel wheel in wheels) {
			// Check grounded wheels for steering and drive
			if(wheel.collider.isGrounded){
				if(wheel.steerWheel)
					canSteer = true;
				if(wheel.driveWheel)
					canDrive = true;
			}
		}
	}

	void ApplyThrottle (bool canDrive, Vector3 relativeVelocity)
	{
		if (canDrive && throttle != 0) {

            float finalAccel = 0f, finalAccelOnWrongTrajectory = 0f;

			// Mathf.Sign(0) is 1, so forward throttle from a standstill counts as the same sign.
			if (HaveTheSameSign (relativeVelocity.z, throttle)) {
				if (!handbrake) {
                    finalAccel = Mathf.Sign (throttle) * currentEnginePower * r.mass;
				} 
			}else { // Throttling on wrong trajectory
				finalAccelOnWrongTrajectory = Mathf.Sign(throttle) * engineForceValues[0] * r.mass;
			}

				// Y is dropped and z is made positive, so the random push never lifts the car or
				// pushes it back along world z.
				Vector3 seed = randomSeed;
				seed.y = 0;
				seed.z = Mathf.Abs(seed.z);

				r.AddForce(seed*0.2f+t.forward * Time.deltaTime* (finalAccel+finalAccelOnWrongTrajectory), ForceMode.Acceleration );

				// Randomness
				float upwards = -RandomLiftPower * randomSeed.x;
				float side = RandomSteerPower * randomSeed.y;
				float spin = Random.Range(randomSeed.z * RandomRollPower, randomSeed.z * -RandomRollPower);
				r.AddRelativeTorque (upwards, side, spin);
		}
        
		// Runs even without throttle or ground contact, pinning the car while gameState is before
		// green and the race is unfinished.
		ZeroVeloBeforeRace ();
	}

	void ZeroVeloBeforeRace ()
	{
		if (m.gameState < GameMode.green && !m.NPC_finishedRace) {
			r.velocity = Vector3.zero;
			r.angularVelocity = Vector3.zero;
		}
	}

	void ApplySteering (bool canSteer, Vector3 relativeVelocity) {
        if (canSteer) {
            // All this relative stuff shouldn't be necessary, but the .forward values do not
            // seem to be returning values for the car's local forward direction...
            // What a pain!
            float steerAngle = 3 / Mathf.Sin(((90 - extremumMax * steer) * Mathf.PI / 180));
            float turnSpeed = EvaluateSpeedToTurn(r.velocity.magnitude);
            float change = Mathf.Clamp((relativeVelocity.z / steerAngle), -turnSpeed / 10, turnSpeed / 10);


            // simulate ackerman steering (at the moment: a rotation around a point somewhere nearer the middle of the back wheels for now)
            t.RotateAround(t.position + t.right * steerAngle * steer, t.up, change * Mathf.Rad2Deg * Time.deltaTime * steer);

            // debug draw
            Vector3 a = t.position + t.right * steerAngle * steer;
            Vector3 b = a + Vector3.up * 5;
            Debug.DrawLine(a, b, Color.red);


            if (initialDragMultiplierX > dragMultiplier.x) {
                float rotationAboutMassFactor = Mathf.Sign(steer);

                if (steer == 0) {
                    if (r.angularVelocity.y < 1) {
                        rotationAboutMassFactor = Random.Range(-1f, 1f);
                    } else {
                        rotationAboutMassFactor = r.angularVelocity.y;
                    }
                }

                t.RotateAround(t.TransformPoint((frontWheels[0].localPosition + frontWheels[1].localPosition) * 0.5f), t.up, r.velocity.magnitude * Mathf.Clamp01(1 - r.velocity.magnitude / topSpeed) * rotationAboutMassFactor * Time.deltaTime * 2f);
            }
        }
	}

	bool HaveTheSameSign (float first, float second)
	{
		return Mathf.Sign (first) == Mathf.Sign (second);
	}
	
	// Compute a turn speed at the current velocity
	float EvaluateSpeedToTurn(float speed){
		// Full turn at rest, falling linearly to minimumTurn at half topSpeed. Example: topSpeed
		// 160 at speed 40 gives 12.5.
		if(speed > topSpeed / 2){
			return minimumTurn;
		} else {
			float normSpeed = 1 - (speed / (topSpeed / 2));
			return minimumTurn + normSpeed * (maximumTurn - minimumTurn);
		}
	}

	// Computing aerial power for the car while in the air
	float EvaluateNormPower(float normPower){
	  // Both branches give 1 at normPower 1, so the curve is continuous. It gives 10 at 0.
	  if(normPower < 1){
			return 10 - (normPower * 9);
		} else {
			return 1.9f - (normPower * 0.9f);
		}
	}
	
	// Calculate speed to gear difference
	float GetGearState(){
		Vector3 relativeVelocity = t.InverseTransformDirection(r.velocity);
		// From low gear to high gear, the gearState goes from 0 to 1
		int minGearSpeed = Mathf.RoundToInt(currentGear == 0 ? 0 : gearSpeeds[currentGear - 1]);
		// Each gear adds 0.1 as an offset. Gear 0 measures from 0 up to gearSpeeds[0].
		return ((relativeVelocity.z - minGearSpeed) / (gearSpeeds[currentGear] - minGearSpeed)) * (1f - (currentGear * 0.1f)) + (currentGear * 0.1f);
	}
}
