/*
 * Each frame after updates, pulls every live particle of this ParticleSystem toward pointToMoveTo,
 * then destroys the GameObject once the system is no longer alive.
 */
using UnityEngine;

public class ParticleController : MonoBehaviour {
	private ParticleSystem p;
	private ParticleSystem.Particle[] particles;
	public RectTransform pointToMoveTo;

	// Use this for initialization
	void Start () {
		p = GetComponent<ParticleSystem>();
		// The buffer is sized to maxParticles so GetParticles can copy every live particle.
		particles = new ParticleSystem.Particle[p.maxParticles];
		// This replaces any inspector value with the nearest RectTransform on this object or its
		// parents.
		pointToMoveTo = GetComponentInParent<RectTransform>();
	}

	void LateUpdate () {
		int count = p.GetParticles(particles);
		for (int i = 0; i < count; i++) {
			// Slower particles are pulled towards the target faster
			if (Vector3.Magnitude(particles[i].velocity) < 0.75f) {
				// At 60 fps, deltaTime/0.4 moves about 4% of the remaining distance per frame,
				// against about 0.8% for the /2 case.
				particles[i].position = Vector3.Lerp(particles[i].position, pointToMoveTo.position, Time.deltaTime / 0.4f);
			}
			else if (Vector3.Magnitude(particles[i].velocity) < 1.5f) {
				particles[i].position = Vector3.Lerp(particles[i].position, pointToMoveTo.position, Time.deltaTime / 0.8f);
			}
			else {
				particles[i].position = Vector3.Lerp(particles[i].position, pointToMoveTo.position, Time.deltaTime / 2f);
			}
		}
		// Particles are structs copied into the array, so the changes take effect only once they
		// are written back here.
		p.SetParticles(particles, count);
		if (!p.IsAlive()) {
			Destroy(gameObject);
		}
	}
}
