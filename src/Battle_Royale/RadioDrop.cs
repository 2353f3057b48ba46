/*
 * Networked supply drop that falls under a parachute. A server-buffered RPC places it dropHeight
 * above the target on all clients, including later joiners. Update then lowers it at dropSpeed
 * until the fall time runs out.
 */
using UnityEngine;

namespace Battle_Royale
{
	public class RadioDrop : BaseDrop
	{
		[SerializeField]
		GameObject parachute;
		[SerializeField]
		float dropHeight;
		[SerializeField]
		float dropSpeed;
		float dropping = -1;

		protected override void OnPhotonDespawn()
		{
			base.OnPhotonDespawn();
			parachute.SetActive(false);
			dropping = -1;
		}

		protected override void OnPhotonSpawn()
		{
			base.OnPhotonSpawn();
			parachute.SetActive(false);
			dropping = -1;
		}

		public void NetRadioDrop(Vector3 dropPos)
		{
			photonView.RPC("RpcRadioDrop", PhotonTargets.AllBufferedViaServer, dropPos);
		}

		[PunRPC]
		public void RpcRadioDrop(Vector3 dropPos)
		{
			parachute.SetActive(true);
			transform.position = dropPos + Vector3.up * dropHeight;
			// Fall time in seconds, e.g. height 100 at speed 20 gives 5; -1 means idle.
			dropping = dropHeight / dropSpeed;
		}
 
		void Update()
		{
			if (dropping < 0) return;
			transform.Translate(0, -dropSpeed * Time.deltaTime, 0);
			dropping -= Time.deltaTime;
			if (dropping < 0) parachute.SetActive(false);
		}
	}
}
