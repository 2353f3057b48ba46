/*
 * Spawns the character skin into the menu slot on load and keeps it in step with the skin chosen
 * in the UI. It despawns the skin on unload, and subclasses react to changes through OnUpdateSkin.
 */
using UnityEngine;

namespace Battle_Royale {
    public class MapMenu : BaseMap {

		[SerializeField]
		private Transform charSlot = null;

		protected CharSkin skin;

		public Transform CharSlot {
			get {
				return charSlot;
			}
		}

		protected override void OnLoad() {
			skin = Boot.Spawn<CharSkin>(CharSlot);
			Boot.UIRoot.Skins.OnSkinChanged += UpdateSkin;
			UpdateSkin(Boot.Data.Profile.skin);
		}

		public void UpdateSkin(string newSkin) {
            skin.SetSkin(Boot.Data.Game.GetSkin(newSkin));
			OnUpdateSkin();
		}

		protected virtual void OnUpdateSkin() {
			
		}
		
		protected override void OnUnload() {
			// Unsubscribing first matters: a later skin change would otherwise call UpdateSkin
			// with skin already null.
			Boot.UIRoot.Skins.OnSkinChanged -= UpdateSkin;

			skin.Despawn();
			skin = null;
		}
	}
}
