/*
 * Moves the object each frame at the set per-axis speeds in units per second, along its local
 * axes, since Translate defaults to Space.Self.
 */
using UnityEngine;

public class LowPolyRocks_CameraControl : MonoBehaviour
{
	[Range(-10.0f, 10.0f)]
	public float cameraMoveSpeed_x;
	
	[Range(-10.0f, 10.0f)]
	public float cameraMoveSpeed_y;
	
	[Range(-10.0f, 10.0f)]
	public float cameraMoveSpeed_z;
	
	void Update()
	{
		gameObject.transform.Translate(cameraMoveSpeed_x * Time.deltaTime, cameraMoveSpeed_y * Time.deltaTime, cameraMoveSpeed_z * Time.deltaTime);
	}
}
