/*
 * Refreshes the distance label every frame with the moved distance truncated to whole units.
 */
using UnityEngine;

public class GameOverGui : GuiBehaviour<GameOverGui> 
{
	[SerializeField]
	private UILabel distanceLabel;

    void Update()
    {
		distanceLabel.text = ((int)WorldMovement.MovedDistance).ToString(); 
	}
}
