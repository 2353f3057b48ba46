/*
 * Flickers the Light on the same object by sampling Perlin noise along time and mapping it between
 * the minimum and maximum intensity. A random row per instance keeps separate fires out of step.
 */
using UnityEngine;

public class LowPolyRocks_FireLightControl : MonoBehaviour
{
	[Range(0.0f, 8.0f)]
	public float minIntensity = 1.5f;
	
	[Range(0.0f, 8.0f)]
	public float maxIntensity = 2.5f;	
	
	private Light fireLight;
	private float randomValue;
	
	// Use this for initialization
	void Start ()
	{
		fireLight = GetComponent<Light>();
		randomValue = UnityEngine.Random.Range(0.0f, 65000.0f);
	}

	// Update is called once per frame
	void Update()
	{
		float noise = Mathf.PerlinNoise(randomValue, Time.time);
		
		fireLight.intensity = Mathf.Lerp(minIntensity, maxIntensity, noise);
	}
}
