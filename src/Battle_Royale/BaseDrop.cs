/*
 * Represents a networked loot crate whose contents travel as a flat int array. The owner calls
 * NetWorldItemData, which either destroys an empty crate or sends the array, buffered, to all
 * clients, where RpcWorldItemData rebuilds the local item list. Its trigger collider reports
 * characters stepping onto and off the crate to their pickup logic.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
    public class BaseDrop : PhotonObj, IWorldItem
    {
        protected Rigidbody body;
        protected Collider coll;
        protected List<ItemData> data = new List<ItemData>();

        public List<ItemData> Data
        {
            get
            {
                return data;
            }
        }

        protected override void OnPhotonDespawn()
        {
            data.Clear();
        }

        protected override void OnPhotonSpawn()
        {
            photonView = GetComponent<PhotonView>();
            body = GetComponent<Rigidbody>();
            coll = GetComponent<Collider>();

            // Setting the body kinematic, without gravity, and the collider as a trigger keeps the
            // crate fixed in place and lets characters pass through while the trigger callbacks
            // still fire.
            body.isKinematic = true;
            body.useGravity = false;
            coll.isTrigger = true;

            data.Clear();
        }

        /// <summary>
        /// Reads raw as [type, count, index] triples and ignores any leftover elements. For
        /// example, Weapon,0,-1 followed by Medkit,2,0 is not empty, because the medkit count is 2.
        /// Any other type throws before the caller can destroy or send the crate.
        /// </summary>
        public static void NetWorldItemDataBase(int[] raw, out bool empty)
        {
            empty = true;
            int count = raw.Length / 3;

            for (int i = 0; i < count; ++i)
            {
                ItemType type = (ItemType)raw[i * 3];
                int amount = raw[i * 3 + 1];
                int weaponIndex = raw[i * 3 + 2];

                switch (type)
                {
                    case ItemType.Weapon:
                        if (weaponIndex >= 0) empty = false;
                        break;
                    case ItemType.Medkit:
                        if (amount > 0) empty = false;
                        break;
                    default:
                        throw new Exception("Unsupported Item Type " + type);
                }
            }
        }

        public void NetWorldItemData(int[] raw)
        {
            bool empty = raw.Length == 0;

            if (!empty)
            {
                NetWorldItemDataBase(raw, out empty);
            }

            if (empty)
            {
                PhotonNetwork.Destroy(photonView);
            }
            else
            {
                // The call is buffered via the server, so clients that join later still receive
                // it, and the sender receives it too.
                photonView.RPC("RpcWorldItemData", PhotonTargets.AllBufferedViaServer, new object[] { raw });
            }
        }

        [PunRPC]
        public void RpcWorldItemData(int[] raw)
        {
            DataUtils.ParseRawItemsData(raw, data);
        }

        #region CALLBACKS

        private void OnTriggerEnter(Collider other)
        {
            Character character = other.GetComponent<Character>();
            if (character == null) return;

            character.Pickup.StepOnWorldItem(this);
        }

        private void OnTriggerExit(Collider other)
        {
            Character character = other.GetComponent<Character>();
            if (character == null) return;

            character.Pickup.StepOutWorldItem(this);
        }

        #endregion

        #region PROPERTIES

        public int OwnerId { get { return photonView.ownerId; } }

        public int ViewId { get { return photonView.viewID; } }

        #endregion
    }
}
