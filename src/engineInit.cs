/*
 * Gives the player's controller this engine's flame object, records its original scale in
 * FlamesScale, then shrinks it to zero so the flames start invisible.
 */
using UnityEngine;

public class engineInit : MonoBehaviour
{
	public GameObject flames;
	
	public void InitAsPlayer()
	{							
		GameManager gManager = GameManager.Instance;
		
		gManager.player.controller.flames = flames;

        //visual optimizations
        gManager.player.controller.initFlameSprites();
        gManager.player.controller.FlamesScale = flames.transform.localScale;

        flames.transform.localScale = Vector3.zero;
	}
}
