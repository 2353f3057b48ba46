// Stand-in for Unity's engine (UnityEngine.AI): a navmesh agent that walks straight on X-Z to its destination.

namespace UnityEngine.AI
{
	public class NavMeshAgent : Behaviour, IFrameTick
	{
		public float speed = 3.5f, stoppingDistance;
		public bool isStopped;
		Vector3 destination;
		bool hasPath;

		public Vector3 velocity { get; private set; }

		// On the navmesh while enabled and standing over static ground (a solid collider without a rigidbody: a car roof is off it).
		static readonly RaycastHit[] below = new RaycastHit[1];
		public bool isOnNavMesh => enabled && Physics.RaycastNonAlloc (transform.position + Vector3.up, Vector3.down, below, 100f, Physics.AllLayers, QueryTriggerInteraction.Ignore) > 0 && below[0].collider.attachedRigidbody == null;

		public bool SetDestination (Vector3 target)
		{
			destination = target;
			hasPath = true;
			return true;
		}

		void IFrameTick.FrameTick ()
		{
			velocity = Vector3.zero;
			if (!hasPath || isStopped) return;
			Vector3 d = destination - transform.position;
			d.y = 0;
			float dist = d.magnitude;
			if (dist <= stoppingDistance + 1e-3f) return;
			Vector3 dir = d / dist;
			transform.position += dir * Mathf.Min (speed * Time.deltaTime, dist - stoppingDistance);
			transform.rotation = Quaternion.LookRotation (dir);
			velocity = dir * speed;
		}
	}
}
