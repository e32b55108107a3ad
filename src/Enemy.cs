/*
 * Shared helpers that let enemies face and range the player on the horizontal plane. The direction
 * and squared-distance properties feed the sight and attack checks. The rotation helpers slerp
 * toward the player, or toward the point the world's forward movement will carry the player to by
 * the time a projectile arrives. When there is no player, or no aiming solution, the directions
 * come back with NaN in x and z, and only the projected rotation tests for it. Subclasses drive
 * these helpers from their own Update.
 */
using UnityEngine;

public abstract class Enemy : CollidesWithPlayer
{
	[SerializeField] protected PlayerController.DeathTypes CollisionKill;

	[SerializeField] protected float SightRange;

	[SerializeField] protected float RotationSpeed;

	[SerializeField] protected float AttackRange;
	
	[Tooltip("Sound effect to play when the enemy attacks.")]
	[SerializeField] protected AudioClip _soundEffect = null;

	/// <summary>
	/// The y component is zeroed, so facing and distance ignore any difference in height.
	/// </summary>
	protected Vector3 DirectionToPlayer
	{
		get
		{
			if (!PlayerController.IsInstantiated)
			{
				return new Vector3(0.0f / 0.0f, 0, 0.0f / 0.0f);
			}

			Vector3 towardPlayer = PlayerController.Instance.transform.position - transform.position;
			towardPlayer.y = 0;
			return towardPlayer;
		}
	}

	protected Vector3 DirectionToPlayersProjectedPosition(float speed)
	{
		if (!PlayerController.IsInstantiated)
		{
			return new Vector3(0.0f / 0.0f, 0, 0.0f / 0.0f);
		}
		Vector3 towardPlayer = PlayerController.Instance.transform.position - transform.position;
		// When the player is behind (negative z), the speed is scaled by 1.5 before the lead is
		// worked out.
		if(towardPlayer.z < 0)
		{
			speed = speed * 1.5f;
		}

		float distance = DirectionToPlayer.magnitude;
		float lateralDistance = Mathf.Abs(DirectionToPlayer.x);

		// sinB is |z| / distance; the angles then follow from the law of sines. Example: offset
		// (3, 0, 4), ForwardSpeed 10, speed 20 give sinB 0.8, sinA 0.4, arrowDistance about
		// 3.08, travelTime about 0.154, so the aim leads by about 1.54 along z.
		float sinB = Mathf.Sqrt(1 - (lateralDistance / distance) * (lateralDistance / distance));
		float sinA = sinB * WorldMovement.ForwardSpeed / speed;
		// A sine outside [-1, 1] means no triangle exists, so NaN marks that there is no solution.
		if (sinA > 1 || sinA < -1)
		{
			return new Vector3(0.0f / 0.0f, 0, 0.0f / 0.0f);
		}
		float angleA = Mathf.Asin(sinA);
		float angleB = Mathf.Asin(sinB);
		float sinC = Mathf.Sin(angleB + angleA);
		float arrowDistance = lateralDistance / sinC;
		float travelTime = arrowDistance / speed;
		return DirectionToPlayer + (WorldMovement.ForwardSpeed * travelTime * Vector3.forward); // Also the direction to the future position of the player.

	}

	protected void RotateTowardPlayer()
	{
		Quaternion toPlayer = Quaternion.LookRotation(DirectionToPlayer);
		transform.rotation = Quaternion.Slerp(transform.rotation, toPlayer, RotationSpeed * Time.deltaTime);
	}
	protected void RotateTowardPlayerProjectedPosition(float speed)
	{
		Vector3 direction = DirectionToPlayersProjectedPosition(speed);
		// NaN means there is no player or no solution; the current rotation is kept.
		if(float.IsNaN(direction.x))
		{
			return;
		}
		Quaternion toPlayer = Quaternion.LookRotation(direction);
		transform.rotation = Quaternion.Slerp(transform.rotation, toPlayer, RotationSpeed * Time.deltaTime);
	}

	/// <summary>
	/// Squared distance avoids a square root, so the range checks below compare against squared
	/// ranges.
	/// </summary>
	protected float SqrDistanceToPlayer
	{
		get { return DirectionToPlayer.sqrMagnitude; }
	}

	protected bool InSightRange
	{
		get { return SqrDistanceToPlayer < SightRange * SightRange; }
	}

	protected bool InAttackRange
	{
		get { return PlayerController.Alive && SqrDistanceToPlayer < AttackRange * AttackRange; }
	}

	public override void OnCollisionWithPlayer(PlayerController player, ControllerColliderHit col)
	{
		// Contact kills only for enemies whose AttackRange exceeds 16; otherwise the collision
		// does nothing here.
		if (AttackRange > 16f)
		{
			player.Kill(CollisionKill, gameObject);
			if(_soundEffect != null)
			{
				_soundEffect.PlayAtCamera();
			}
		}

	}
}
