/*
 * Fires one burst from each emitter, using the particle count at the same index in numParticles,
 * which must be at least as long as emitters.
 */
using System;

[Serializable]
public class EffectParticlePlay : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject[] emitters;

	public int[] numParticles;

	public virtual void startEmitter()
	{
		for (int i = 0; i < emitters.Length; i++)
		{
			emitters[i].GetComponent<UnityEngine.ParticleSystem>().Emit(numParticles[i]);
		}
	}
}
