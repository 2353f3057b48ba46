/*
 * Flies the drop helicopter in a straight line and handles the player leaving it. Launch places
 * it, seats the own player and all other players in charSlot, hooks the parachute button, and
 * starts two timers: an automatic drop and a despawn. The drop happens once, by button or by
 * timer, and fires the animator trigger; EndDropPersonAction then hands charSlot to
 * SelfPlayer.HeliDrop. Entering an Outline-layer trigger switches the UI to the parachute state,
 * only once per launch.
 */
using System.Collections;
using UnityEngine;

namespace Battle_Royale
{
	public class Helicopter : BaseObj
	{
		[SerializeField]
		private Transform charSlot;
		private bool launched;
		private bool dropped;

		private Animator animator;
		private float speed;
		private Coroutine autoDropCoroutine;

		private bool enteredOutline;
		private int outlineLayer;

		public float AutoDropTime { get; private set; }
		public bool Launched { get { return launched; } }
		public bool CanParachute { get { return enteredOutline; } }
		public Transform CharSlot { get{ return charSlot; } }

		protected override void OnDespawn()
		{
			StopCoroutine(autoDropCoroutine);

			launched = false;
			dropped = false;
			speed = 0;
		}

		public void DeInit()
		{
			OnDespawn();
			gameObject.SetActive(false);
		}

		public void SetHelicopterBladeSpeed(float speed)
		{
			animator.SetFloat("Speed", speed);
		}

		protected override void OnSpawn()
		{
			launched = false;
			dropped = false;
			speed = 0;
			animator = GetComponent<Animator>();
			enteredOutline = false;
			outlineLayer = LayerMask.NameToLayer("Outline");
		}

		private void OnTriggerEnter(Collider other)
		{
			if (enteredOutline)
				return;

			if (other.gameObject.layer != outlineLayer)
				return;

			enteredOutline = true;
			
			Boot.UIRoot.SetParachute();
		}

		public void Launch(Vector3 pos, Vector2 dir, float _speed, float autoDrop, float despawnTime)
		{
			dropped = false;
			transform.position = pos;
			// The 2D direction maps onto the ground plane, its y becoming world z, so (0, 1) faces
			// world +Z.
			transform.rotation = Quaternion.LookRotation(new Vector3(dir.x, 0f, dir.y));
			speed = _speed;
			Boot.UIRoot.Battle.BtnParachute.OnClick += BtnParachute_OnClick;
			Boot.UIRoot.Battle.BtnParachute.OnDown += BtnParachute_OnClick;
			Boot.NetGame.SelfPlayer.EnterHeli(transform, charSlot);
			foreach (var pl in Boot.NetGame.OtherPlayers)
				pl.Character.EnterHeli(charSlot);
			autoDropCoroutine = StartCoroutine(AutoDrop(autoDrop));
			StartCoroutine(DelayDespawn(despawnTime));
			launched = true;
			enteredOutline = false;
			AutoDropTime = autoDrop;
		}

		private void Update()
		{
			if (!launched)
				return;

			// Speed is in units per second; at 20 the helicopter covers 20 units each second.
			transform.position += transform.forward * speed * Time.deltaTime;
		}

		private void BtnParachute_OnClick(ButtonAdvanced button)
		{
			// Both events are unsubscribed first, so a press that fires OnDown and then OnClick
			// drops only once.
			Boot.UIRoot.Battle.BtnParachute.OnClick -= BtnParachute_OnClick;
			Boot.UIRoot.Battle.BtnParachute.OnDown -= BtnParachute_OnClick;
			DoDrop();
		}

		private IEnumerator AutoDrop(float time)
		{
			yield return new WaitForSeconds(time);
			// A manual drop sets dropped, so the timer then does nothing.
			if (!dropped)
			{
				Boot.UIRoot.Battle.BtnParachute.OnClick -= BtnParachute_OnClick;
				Boot.UIRoot.Battle.BtnParachute.OnDown -= BtnParachute_OnClick;
				DoDrop();
			}
		}

		private IEnumerator DelayDespawn(float time)
		{
			yield return new WaitForSeconds(time);
			Despawn();
			yield return null;
		}

		public void DoDrop()
		{
			dropped = true;
			animator.SetTrigger(AnimHash.HelicopterAction);
		}

		public void EndDropPersonAction()
		{
			Boot.NetGame.SelfPlayer.HeliDrop(charSlot);
		}
	}
}
