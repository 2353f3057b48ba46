using UnityEngine;

namespace Battle_Royale
{
	// Engine sound state of a car: the revs CarController drives (0 idle .. 1 top speed).
	public class CarAudio : MonoBehaviour
	{
		public float Revs { get; set; }
	}
}
