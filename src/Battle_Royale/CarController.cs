/*
 * Move runs with driver input each physics step and rebuilds the velocity from the forward speed
 * alone, keeping only the vertical part, so sideways motion is dropped. It also advances the wheel
 * spin angles exposed by the getters and sets CarAudio.Revs.
 */
using UnityEngine;

namespace Battle_Royale
{
	// Drives a car's Rigidbody: motor push along its forward, brakes, and a speed-dependent turn.
	public class CarController : MonoBehaviour
	{
		[SerializeField] private float acceleration = 8f;
		[SerializeField] private float brakeDecel = 20f;
		[SerializeField] private float handbrakeDecel = 2f;
		[SerializeField] private float maxSteerAngle = 25f;
		[SerializeField] private float turnRate = 60f;
		[SerializeField] private float topSpeedKPH = 120f;
		[SerializeField] private float wheelRadius = 0.4f;

		private Rigidbody body;
		private CarAudio carAudio;
		private float accelInput;
		private Vector3 frontWheelsRot;
		private float rearWheelsRot;

		private Rigidbody Body { get { if (body == null) body = GetComponent<Rigidbody>(); return body; } }
		private CarAudio Audio { get { if (carAudio == null) carAudio = GetComponent<CarAudio>(); return carAudio; } }

		public Vector3 FrontWheelsRot { get { return frontWheelsRot; } }
		public float RearWheelsRot { get { return rearWheelsRot; } }
		public float SpeedKPH { get { return Body.velocity.magnitude * 3.6f; } }

		public void SetFrontWheelsRot(Vector3 val) { frontWheelsRot = val; }
		public void SetRearWheelsRot(float val) { rearWheelsRot = val; }
		public void ResetAccelInput() { accelInput = 0f; }

		public void ResetRevs()
		{
			if (Audio != null) Audio.Revs = 0f;
		}

		// accel 0..1 drives forward; footbrake -1..0 brakes, then reverses once stopped.
		public void Move(float steer, float accel, float footbrake, float handbrake)
		{
			float dt = Time.fixedDeltaTime;
			steer = Mathf.Clamp(steer, -1f, 1f);
			accelInput = Mathf.Clamp01(accel);
			footbrake = -Mathf.Clamp(footbrake, -1f, 0f);
			handbrake = Mathf.Clamp01(handbrake);

			Vector3 vel = Body.velocity;
			float topSpeed = topSpeedKPH / 3.6f;
			float speed = Vector3.Dot(vel, transform.forward);
			speed += accelInput * acceleration * dt;
			// Moving forward, the brake slows the car at brakeDecel; at zero or negative speed it
			// pushes backward at half the acceleration, which starts reversing. With acceleration
			// 8, full brake, a still car and dt 0.02, speed becomes -0.08.
			speed -= footbrake * (speed > 0f ? brakeDecel : acceleration * 0.5f) * dt;
			// Removes a fraction of the speed, capped at all of it: handbrake 1, handbrakeDecel 2
			// and dt 0.02 remove 4% per step.
			speed -= speed * Mathf.Min(1f, handbrake * handbrakeDecel * dt);
			// Reverse is capped at 30% of top speed: 120 kph gives 33.3 m/s forward and 10 m/s
			// backward.
			speed = Mathf.Clamp(speed, -topSpeed * 0.3f, topSpeed);

			// The turn grows with speed, and the velocity follows the new heading.
			transform.Rotate(0f, steer * turnRate * (speed / topSpeed) * dt, 0f);
			Body.velocity = transform.forward * speed + Vector3.up * vel.y;

			// Distance over radius is the turn in radians: 10 m/s, dt 0.02 and radius 0.4 add 0.5
			// rad, about 28.6 degrees; % keeps it negative while reversing.
			rearWheelsRot = (rearWheelsRot + speed * dt / wheelRadius * Mathf.Rad2Deg) % 360f;
			frontWheelsRot = new Vector3(rearWheelsRot, steer * maxSteerAngle, 0f);
			if (Audio != null) Audio.Revs = Mathf.Abs(speed) / topSpeed;
		}
	}
}
