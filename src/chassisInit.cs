/*
 * Hands the chassis model's front wheel transforms and its livery and helmet objects to the
 * controller on the parent object. Player and opponent setups both move wheel colliders 0 and 1
 * onto the front tyre graphics and assign the front wheel and tyre graphics; remote setup only
 * passes livery and helmet. The player controller takes livery and helmet as GameObjects, the
 * opponent controller as Transforms.
 */
using UnityEngine;

public class chassisInit : MonoBehaviour
{
    public Transform wheelGraphicFL;
    public Transform tyreGraphicFL;
    public Transform wheelGraphicFR;
    public Transform tyreGraphicFR;
    public Transform engineSP;
    public Transform tireSP;
    public Animation anim;
    public GameObject liveryPart;
    public GameObject helmetPart;

    vehicleControllerScript controllerPlayer;
    NPC_VehicleController controllerOpponent;
	
	public void InitAsPlayerCar()
	{		
        // Requires a vehicleControllerScript on the parent; wheel indices 0 and 1 are filled from
        // the FL and FR graphics.
        controllerPlayer = transform.parent.GetComponent<vehicleControllerScript>();
        controllerPlayer.liveryPart = liveryPart;
        controllerPlayer.helmetPart = helmetPart;

        // Moves each collider to its tyre graphic's world position so the wheel colliders sit
        // where the tyres are drawn.
        controllerPlayer.wheels[0].collider.transform.position = tyreGraphicFL.position;
        controllerPlayer.wheels[1].collider.transform.position = tyreGraphicFR.position;

        controllerPlayer.wheels[0].wheelGraphic = wheelGraphicFL;
        controllerPlayer.wheels[0].tireGraphic = tyreGraphicFL;
        controllerPlayer.wheels[1].wheelGraphic = wheelGraphicFR;
        controllerPlayer.wheels[1].tireGraphic = tyreGraphicFR;
	}

    public void InitAsRemote(vehicleControllerScript controller)
    {
        controller.liveryPart = liveryPart;
        controller.helmetPart = helmetPart;
    }
	
	public void InitAsOpponentCar()
	{
        // Requires an NPC_VehicleController on the parent, with the same front wheel slots 0 and
        // 1.
        controllerOpponent = transform.parent.GetComponent<NPC_VehicleController>();

        controllerOpponent.wheels[0].collider.transform.position = tyreGraphicFL.position;
        controllerOpponent.wheels[1].collider.transform.position = tyreGraphicFR.position;

        controllerOpponent.wheels[0].wheelGraphic = wheelGraphicFL;
        controllerOpponent.wheels[0].tireGraphic = tyreGraphicFL;
        controllerOpponent.wheels[1].wheelGraphic = wheelGraphicFR;
        controllerOpponent.wheels[1].tireGraphic = tyreGraphicFR;

        controllerOpponent.liveryPart = liveryPart.transform;
        controllerOpponent.helmetPart = helmetPart.transform;
    }
	
	void launchAnim()
	{
		anim["launch"].speed = 1;
        anim.Play("launch");
        // Launch plays at normal speed, then idle is queued with a 0.3 second crossfade that
        // starts only after the other animations have finished.
        anim.CrossFadeQueued("idle", .3f, QueueMode.CompleteOthers);
    }

    void resetAnim()
	{
	}
}
