/*
 * Spawn records the pool and runs OnSpawn. Despawn acts only after a Spawn: it runs OnDespawn and
 * then returns the object to that pool, or destroys it when there is no pool, so a repeated
 * Despawn does nothing.
 */
using UnityEngine;

namespace Battle_Royale
{
	public class BaseObj : MonoBehaviour
	{
		private TypedPool pool;
		private bool spawned;

		public virtual int PreSpawn { get { return 0; } }

		public void Spawn(TypedPool _pool)
		{
			pool = _pool;
			spawned = true;
			OnSpawn();
		}

		public void Despawn()
		{
			if (!spawned) return;
			spawned = false;
			OnDespawn();
			if (pool != null) pool.Despawn(this);
			else Destroy(gameObject);
		}

		public void Activate()
		{
			gameObject.SetActive(true);
		}

		public void Deactivate()
		{
			gameObject.SetActive(false);
		}

		protected virtual void OnSpawn() { }
		protected virtual void OnDespawn() { }
	}
}
