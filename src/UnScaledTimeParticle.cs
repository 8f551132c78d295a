using UnityEngine;
using System.Collections;

/// <summary>
/// Steps child particle systems by real time, so they keep animating while Time.timeScale is 0.
/// </summary>
public class UnScaledTimeParticle : MonoBehaviour
{
	double lastTime;
	ParticleSystem[] particles;
	bool isPlay;
	float duration;
	float delTime;
	bool looping;

	// Use this for initialization
	void Awake ()
	{
		// Needs at least one child ParticleSystem; duration and looping come only from the first
		// one found.
		particles = GetComponentsInChildren<ParticleSystem> ();

		duration = particles [0].duration;
		looping = particles [0].loop;
	}

	public void Play ()
	{
		isPlay = true;
		// Each Play starts the systems from their beginning and replaces a coroutine that is
		// still running, so only one of them steps the particles.
		lastTime = Time.realtimeSinceStartup;
		delTime = 0;
		for (int i = 0; i < particles.Length; i++) {
			particles [i].Simulate (0, true, true);
		}
		StopAllCoroutines ();
		StartCoroutine (CoPlay ());
	}

	public void Stop ()
	{
		isPlay = false;
	}

	IEnumerator CoPlay ()
	{
		while (isPlay) {
			delTime += Time.unscaledDeltaTime;

			float deltaTime = Time.realtimeSinceStartup - (float)lastTime;

			for (int i = 0; i < particles.Length; i++) {
				// restart false keeps each step adding to the current state instead of rewinding
				// the system.
				particles [i].Simulate (deltaTime, true, false);
			}

			lastTime = Time.realtimeSinceStartup;

			yield return null;

			// Non-looping effects are cleared and stopped once real elapsed time passes the
			// duration of the first system.
			if (!looping && delTime > duration) {
				for (int i = 0; i < particles.Length; i++) {
					particles [i].Clear ();
				}
				isPlay = false;
			}
		}
	}
}
