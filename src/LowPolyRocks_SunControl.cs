/*
 * Rotates the sun object every frame by the set X and Y speeds in degrees per second, leaving Z
 * unchanged.
 */
using UnityEngine;

public class LowPolyRocks_SunControl : MonoBehaviour
{
	[Range(-10.0f, 10.0f)]
	public float sunRotationSpeed_x;
	
	[Range(-10.0f, 10.0f)]
	public float sunRotationSpeed_y;
	
	void Update()
	{
		gameObject.transform.Rotate(sunRotationSpeed_x * Time.deltaTime, sunRotationSpeed_y * Time.deltaTime, 0);
	}
}
