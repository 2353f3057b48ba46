/*
 * Load and Unload only forward to overridable hooks, and CamSlot falls back to the map's own
 * transform when no camera slot is assigned.
 */
using UnityEngine;

namespace Battle_Royale
{
	public class BaseMap : BaseObj
	{
		[SerializeField]
		private Transform camSlot;

		public Transform CamSlot { get { return camSlot != null ? camSlot : transform; } }

		public void Load()
		{
			OnLoad();
		}

		public void Unload()
		{
			OnUnload();
		}

		protected virtual void OnLoad() { }
		protected virtual void OnUnload() { }
	}
}
