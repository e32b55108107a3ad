using UnityEngine;

/// <summary>
/// An enemy that fires curving projectiles that land at the player's current position.
/// </summary>
public class Snowman : Shooter
{
}
