/*
 * Keeps the in-game distance label current each frame, showing WorldMovement.MovedDistance
 * truncated toward zero.
 */
using UnityEngine;

public class IngameGui : GuiBehaviour<IngameGui>
{
    [SerializeField]
    [Tooltip("The label that will display the distance the player has moved.")]
    private UILabel distanceLabel;

    void Update()
    {
		distanceLabel.text = ((int)WorldMovement.MovedDistance).ToString();
    }
}
