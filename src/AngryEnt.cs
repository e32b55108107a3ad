/*
 * Adds nothing to Shooter; this enemy's behaviour all comes from Shooter.
 */
using UnityEngine;

public class AngryEnt : Shooter {
	
} 
