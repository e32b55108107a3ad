using UnityEngine;

/// <summary>
/// An enemy that fires straight green balls.
/// </summary>
public class SpittingPlant : Shooter
{
}
