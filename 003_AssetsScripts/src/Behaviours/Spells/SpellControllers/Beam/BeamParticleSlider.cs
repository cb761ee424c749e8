/*
 * Keeps a beam's particles in step with its stretched scale. Each LateUpdate sets the emission
 * rate from the world scale weighted by affect. When the z scale has moved more than deltaToUpdate
 * since the last check, particles lying beyond half that length have their lifetime zeroed.
 */
using UnityEngine;

namespace Assets.Scripts.Behaviours.Spells.SpellControllers.Beam
{
    [RequireComponent(typeof(ParticleSystem))]
	public class BeamParticleSlider : MonoBehaviour
	{
		public float deltaToUpdate;
		public Vector3 affect;
		private ParticleSystem particles;
		private float lastUpdateScale;

		void Start()
		{
			particles = GetComponent<ParticleSystem>();
			lastUpdateScale = transform.lossyScale.z;
		}

		void LateUpdate()
		{
			// scale back the particles
			var scale = affect.x*transform.lossyScale.x + affect.y*transform.lossyScale.y + affect.z*transform.lossyScale.z;
			particles.emissionRate = scale;

			// check if we have changed enough to make the particle system display correct
			var delta = Mathf.Abs(transform.lossyScale.z - lastUpdateScale);
			if (delta > deltaToUpdate)
			{
				KillFarParticles();

				lastUpdateScale = transform.lossyScale.z;
			}

		}

		private void KillFarParticles()
		{
			var array = new ParticleSystem.Particle[particles.particleCount];
			// Half the z scale is used because particle z positions are compared by absolute
			// value, i.e. on both sides of the centre.
			var max = transform.lossyScale.z/2.0f;
			var length = particles.GetParticles(array);
			for (int i = 0; i < length; i++)
			{
				if (Mathf.Abs(array[i].position.z) > max)
				{
					array[i].lifetime = 0;
				}
			}
			particles.SetParticles(array, length);
		}
	}
}
