/*
 * Routes Photon's network instantiate and destroy through the game's pool: instantiate spawns a
 * PhotonObj by prefab id and places it, and destroy hands it back through PhotonDespawn.
 */
using Photon;
using UnityEngine;

namespace Battle_Royale
{
	public class PhotonPrefabPool : BaseObj, IPunPrefabPool
	{
		public GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation)
		{
			var newObj = Boot.Spawn<PhotonObj>(prefabId);
			newObj.transform.SetPositionAndRotation(position, rotation);
			return newObj.gameObject;
		}

		public void Destroy(GameObject gameObject)
		{
			var photonObj = gameObject.GetComponent<PhotonObj>();
			photonObj.PhotonDespawn();
		}
	}
}
