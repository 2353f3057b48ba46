/*
 * Subclasses supply FollowTarget, and the two Unity loops call it with their own time step. Only
 * the loop named by m_UpdateType makes the call, and only while m_Target is set, so the rig moves
 * in one loop only and stays put with no target.
 */
using UnityEngine;

namespace Battle_Royale
{
	// Base of camera rigs that follow a target, updated in FixedUpdate or LateUpdate.
	public abstract class AbstractTargetFollower : MonoBehaviour
	{
		public enum UpdateType
		{
			FixedUpdate,
			LateUpdate
		}

		[SerializeField] protected Transform m_Target;
		[SerializeField] private UpdateType m_UpdateType = UpdateType.LateUpdate;

		public virtual void SetTarget(Transform newTransform)
		{
			m_Target = newTransform;
		}

		protected abstract void FollowTarget(float deltaTime);

		private void FixedUpdate()
		{
			if (m_Target != null && m_UpdateType == UpdateType.FixedUpdate) FollowTarget(Time.fixedDeltaTime);
		}

		private void LateUpdate()
		{
			if (m_Target != null && m_UpdateType == UpdateType.LateUpdate) FollowTarget(Time.deltaTime);
		}
	}
}
