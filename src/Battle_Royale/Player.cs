/*
 * Binds a player object to a Character and forwards the character's life cycle to overridable
 * hooks. SetChar parents this object under the character, subscribes to its death event and calls
 * OnSetChar. DropChar removes that subscription and resets the owner id to -1. Update and
 * FixedUpdate run the per-frame hooks only while a character is bound, and despawning runs Deinit,
 * which drops the character before OnDeinit.
 */
using UnityEngine;

namespace Battle_Royale
{
	public class Player : BaseObj
	{
		[SerializeField]
		protected Character character;
		protected bool hasChar;
		int ownerId;

		public virtual bool IsSelf { get { return false; } }
		public Character Character { get { return character; } }
		public virtual string PlayerName { get { return character.Nickname; } }
		public int OwnerId { get { return ownerId; } }

		public virtual void SetChar(Character _character)
		{
			character = _character;
			ownerId = character.OwnerId;
			transform.SetParent(character.transform);
			character.OnDeath += Character_OnDeath;
			character.Init(this);
			hasChar = true;
			OnSetChar();
		}

		public void DropChar()
		{
			// Makes a second drop do nothing, so the death handler is removed and OnDropChar runs
			// only once per bind.
			if (!hasChar) return;
			OnDropChar();
			character.OnDeath -= Character_OnDeath;
			character = null;
			ownerId = -1;
			hasChar = false;
		}

		public void Deinit()
		{
			DropChar();
			OnDeinit();
		}

		protected override void OnDespawn()
		{
			Deinit();
		}

		private void Character_OnDeath(Character character, int killer)
		{
			OnDeath(killer);
		}

		private void Update()
		{
			if (!hasChar) return;

			OnFrameUpdate();
		}

		private void FixedUpdate()
		{
			if (!hasChar) return;

			OnFixedUpdate();
		}

		protected virtual void OnSetChar() { }
		protected virtual void OnDropChar() { }
		protected virtual void OnDeinit() { }

		protected virtual void OnDeath(int killer) { }
		protected virtual void OnFrameUpdate() { }
		protected virtual void OnFixedUpdate() { }

		public virtual void OnLanded() { }
		public virtual void OnHeliLaunched() { }

		public virtual void OnTakeDamage(IAttacker attacker) { }
	}


	public class PlayerDrop : BaseDrop
	{
	}
}
