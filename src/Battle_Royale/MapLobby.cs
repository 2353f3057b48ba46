/*
 * Menu map variant that shows one randomly chosen lobby object and drives it with the spawned
 * character skin.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using System;

namespace Battle_Royale
{
	public class MapLobby : MapMenu
	{
		private LobbyObjectEventController _lb_object;
		[SerializeField] List<GameObject> _objects = new List<GameObject>();
		private int _random;
		[SerializeField] string NameIntLobbyObjectAnimator = "Lobby_choice";
		private Animator _am_skin;
		
		protected override void OnLoad()
		{
			// Chosen before base.OnLoad, because that call spawns the skin and runs UpdateSkin,
			// which reaches InitSkin and needs _lb_object and _random; the int Range excludes its
			// upper bound, so the index fits a non-empty list.
			_random = UnityEngine.Random.Range (0,_objects.Count);
			_lb_object = _objects[_random].GetComponent<LobbyObjectEventController> ();
			for (int i = 0; i < _objects.Count; i++) {
				_objects[i].SetActive(false);
			}
			_lb_object.gameObject.SetActive (true);
			
			base.OnLoad();
		}
		
		protected override void OnUpdateSkin() {
			InitSkin ();
		}
		
		private void InitSkin()
		{
			if (_lb_object == null)
				return;
			_am_skin = skin.Animator;
			
			_am_skin.SetBool ("InGame", false);
			// The same random index selects the matching state in the skin's animator.
			_am_skin.SetInteger (NameIntLobbyObjectAnimator, _random);
			_lb_object.SetMain_Person (skin.View);
			_lb_object.Init ();
		}

		protected override void OnUnload() {
			_am_skin = null;
			_random = 0;
			_lb_object = null;
			
			base.OnUnload();
		}
		
		public void StartRandomScene(Action callback) {
			// The callback is handed to the selected lobby object, which decides when it runs.
			_lb_object.LobbyAnimatorAction (callback);
		}
		
		public void SkipScene ()
		{
		}
	}
}
