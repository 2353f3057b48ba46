/*
 * Turns a placed weapon or medkit into a trigger volume that tells a character's Pickup when the
 * item is stepped on or left, and syncs the item's contents over Photon. NetWorldItemData chooses
 * between disabling the item and sending new data. Both choices go out as buffered RPCs, so
 * clients that join later replay them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale {

	public class MapItem : Photon.PunBehaviour, IWorldItem {

		[SerializeField] private ItemData item = null;

		private Rigidbody body;
		private Collider coll;
		private List<ItemData> data;

		private void Awake() {
			body = GetComponent<Rigidbody>();
			coll = GetComponent<Collider>();

			// Kinematic and without gravity so the item stays where placed; the trigger collider
			// fires OnTriggerEnter and OnTriggerExit.
			body.isKinematic = true;
			body.useGravity = false;
			coll.isTrigger = true;

			// Any other item type aborts Awake with an exception before data is created.
			switch(item.type) {
			case ItemType.Weapon:
			case ItemType.Medkit:
				break;
			default:
				throw new Exception("Unsupported Item Type "+item.type);
			}
			data= new List<ItemData> {item};
		}

		public List<ItemData> Data { get { return data; }}

        public void NetWorldItemData(int[] raw) {
            // An empty array means nothing is left; otherwise BaseDrop.NetWorldItemDataBase can
            // also request deactivation through its out value.
            bool deactivate = raw.Length == 0;
            if(!deactivate) BaseDrop.NetWorldItemDataBase(raw, out deactivate);
            if (deactivate) {
                photonView.RPC("RpcDisableMapItem", PhotonTargets.AllBufferedViaServer);
            }
            else {
                photonView.RPC("RpcWorldItemData", PhotonTargets.AllBufferedViaServer, raw);
            }
        }
        [PunRPC]
        public void RpcDisableMapItem() {
            gameObject.SetActive(false);
        }
        [PunRPC]
		public void RpcWorldItemData(int[] raw) {
			// Parses into the existing list, so Data keeps returning the same reference.
			DataUtils.ParseRawItemsData(raw, data);
		}
		
		private void OnTriggerEnter(Collider other) {
			// Colliders without a Character component are ignored.
			Character character = other.GetComponent<Character>();
			if(character == null) { return; }
			character.Pickup.StepOnWorldItem(this);
		}
		
		private void OnTriggerExit(Collider other) {
			Character character = other.GetComponent<Character>();
			if(character == null) { return; }
			character.Pickup.StepOutWorldItem(this);
		}

        public int OwnerId { get { return photonView.ownerId;} }
        public int ViewId { get { return photonView.viewID; } }
        public PhotonView PhotonView { get { return photonView; } }
	}
}
