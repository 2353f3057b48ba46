/*
 * Holds the object near (5,5,5) while the chosen axis swings between -5 and 5 by the sine of time.
 */
using UnityEngine;

public class MB_ExampleMover : MonoBehaviour {
	/// <summary>
	/// Must be 0, 1 or 2; the Vector3 indexer throws for other values.
	/// </summary>
	public int axis = 0;

	void Update(){
		Vector3 p = new Vector3 (5.0f, 5.0f, 5.0f);
		p [axis] *= Mathf.Sin (Time.time);
		transform.position = p;
	}
	
}
