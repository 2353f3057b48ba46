// Stand-in for Unity's engine (UnityEngine): camera, light, particles, audio and art placeholders (state only).

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f;
		public bool layerCullSpherical;
		public float[] layerCullDistances = new float[32];

		// Perspective projection: pixels from the bottom left, z = depth in front of the camera.
		public Vector3 WorldToScreenPoint (Vector3 position)
		{
			Vector3 p = Quaternion.Inverse (transform.rotation) * (position - transform.position);
			float f = Screen.height * 0.5f / Mathf.Tan (fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector3 (Screen.width * 0.5f + p.x * f / p.z, Screen.height * 0.5f + p.y * f / p.z, p.z);
		}
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
	}

	public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play (bool withChildren = true) { foreach (var p in Systems (withChildren)) p.isPlaying = true; }
		/// <summary>
		/// stopBehavior is ignored: no particles are simulated, so either way only isPlaying is
		/// cleared.
		/// </summary>
		public void Stop (bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting) { foreach (var p in Systems (withChildren)) p.isPlaying = false; }
		ParticleSystem[] Systems (bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem> () : new[] { this };
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool isPlaying { get; private set; }

		public void Play () => isPlaying = true;
		public void Stop () => isPlaying = false;
		/// <summary>
		/// This does nothing here, whereas Unity plays the clip once.
		/// </summary>
		public void PlayOneShot (AudioClip clip) { }
	}

	public class AudioClip : Object { }

	public class Sprite : Object { }
}
