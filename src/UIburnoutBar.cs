using UnityEngine;

/// <summary>
/// Moves the burnout bar to one side of the HUD; UIManager picks the side from the player's lane.
/// </summary>
public class UIburnoutBar : MonoBehaviour {
    public Vector3 leftPosition;
    public Vector3 rightPosition;

    public void setLeft() {
        transform.localPosition = leftPosition;
    }

    public void setRight() {
        transform.localPosition = rightPosition;
    }
}
