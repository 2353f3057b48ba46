using UnityEngine;

namespace Battle_Royale
{
	public class PhotonObj : BaseObj
	{
		private PhotonView view;

		public PhotonView photonView
		{
			get { if (view == null) view = GetComponent<PhotonView>(); return view; }
			set { view = value; }
		}

		public virtual bool IsMine { get { return photonView.isMine; } }
		public virtual bool NotMine { get { return !photonView.isMine; } }
		public bool IsMaster { get { return PhotonNetwork.isMasterClient; } }

		// PhotonNetwork sends it once the view has its owner and id.
		private void OnPhotonInstantiate(PhotonMessageInfo info)
		{
			OnPhotonSpawn();
		}

		// PhotonNetwork.Destroy reaches it through PhotonPrefabPool.
		public void PhotonDespawn()
		{
			OnPhotonDespawn();
			Despawn();
		}

		protected virtual void OnPhotonSpawn() { }
		protected virtual void OnPhotonDespawn() { }
	}
}
