/*
 * Slides the clouds object in its local X-Z plane at the set speeds, scaled by frame time so
 * movement is per second.
 */
using UnityEngine;

public class LowPolyRocks_CloudsControl : MonoBehaviour
{
	[Range(-10.0f, 10.0f)]
	public float cloudsMoveSpeed_x;
	
	[Range(-10.0f, 10.0f)]
	public float cloudsMoveSpeed_z;
	
	void Update()
	{
		gameObject.transform.Translate(cloudsMoveSpeed_x * Time.deltaTime, 0, cloudsMoveSpeed_z * Time.deltaTime);
	}
}
