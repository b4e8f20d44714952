/*
 * Switches one UISprite between result images; level up, winner and disqualified show at full
 * alpha, while loser sets alpha to 0, hiding it.
 */
using UnityEngine;

public class UIwinloseButton : MonoBehaviour
{
	public UISprite sprite;

    public void setLevelUp()
    {
        sprite.spriteName = "LEVEL UP";
        sprite.alpha = 1;
    }
	
	public void setWinner()
	{
		sprite.spriteName = "WINNER";
		sprite.alpha = 1;
	}
	
	public void setLoser()
	{
		sprite.spriteName = "LOSER";
		sprite.alpha = 0;
	}

    public void setDisqualified()
    {
        sprite.spriteName = "DISQUALIFIED";
        sprite.alpha = 1;
    }
	
	/// <summary>
	/// Toggles a given GameObject through NGUITools.
	/// </summary>
	void hide(GameObject go)
	{
        NGUITools.SetActive(go,false);
	}

    void show(GameObject go)
    {
        NGUITools.SetActive(go, true);
    }
}
