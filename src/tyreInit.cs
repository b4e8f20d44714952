/*
 * Assigns the rear wheel graphics, tyre graphics and stretch handles to wheel slots 2 (rear left)
 * and 3 (rear right), on either the player's controller or GameManager's NPCvehicle.
 */
using UnityEngine;

public class tyreInit : MonoBehaviour
{
	public Transform wheelGraphicRL;
	public Transform tyreGraphicRL;
    public Transform stretchHandleRL;
    public Transform wheelGraphicRR;
	public Transform tyreGraphicRR;
    public Transform stretchHandleRR;
	
	public void InitAsPlayer()
	{
        GameManager gManager = GameManager.Instance;

		// The player's wheel array must hold at least four entries, since slots 2 and 3 are
		// written.
		gManager.player.controller.wheels[2].wheelGraphic = wheelGraphicRL;
		gManager.player.controller.wheels[2].tireGraphic = tyreGraphicRL;
		gManager.player.controller.wheels[3].wheelGraphic = wheelGraphicRR;
		gManager.player.controller.wheels[3].tireGraphic = tyreGraphicRR;
        // deformHandle receives the stretch handle transforms for the two rear wheels.
        gManager.player.controller.wheels[2].deformHandle = stretchHandleRL;
        gManager.player.controller.wheels[3].deformHandle = stretchHandleRR;
	}

    void InitAsRemote()
    {

    }
	
	public void InitAsOpponent()
	{
        GameManager gManager = GameManager.Instance;

        // Opponent setup targets GameManager.NPCvehicle rather than a parent component, so it
        // writes to whichever vehicle that field holds when called.
        gManager.NPCvehicle.wheels[2].wheelGraphic = wheelGraphicRL;
        gManager.NPCvehicle.wheels[2].tireGraphic = tyreGraphicRL;
        gManager.NPCvehicle.wheels[3].wheelGraphic = wheelGraphicRR;
        gManager.NPCvehicle.wheels[3].tireGraphic = tyreGraphicRR;
        gManager.NPCvehicle.wheels[2].deformHandle = stretchHandleRL;
        gManager.NPCvehicle.wheels[3].deformHandle = stretchHandleRR;
    }
}
