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

		// On the navmesh while enabled and standing over a collider.
		public bool isOnNavMesh => enabled && Physics.Raycast (transform.position + Vector3.up, Vector3.down, out _, 100f, Physics.AllLayers);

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
			if (dist <= stoppingDistance || dist < 1e-3f) return;
			Vector3 dir = d / dist;
			transform.position += dir * Mathf.Min (speed * Time.deltaTime, dist - stoppingDistance);
			transform.rotation = Quaternion.LookRotation (dir);
			velocity = dir * speed;
		}
	}
}
