/*
 * Init sets the prefab and name for new instances. Spawn reuses a deactivated instance from the
 * free stack, or else instantiates the prefab under parent, or under the pool when parent is null.
 * Despawn deactivates the object, moves it back under the pool and stacks it for reuse.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
	public class GameObjectPool : MonoBehaviour
	{
		private GameObject orig;
		private string objName;
		private Stack<GameObject> free = new Stack<GameObject>();

		public bool Ready { get; private set; }

		public void Init(GameObject res, string name)
		{
			orig = res;
			objName = name;
			Ready = true;
		}

		public GameObject Spawn(Transform parent)
		{
			GameObject res;
			if (free.Count > 0)
			{
				res = free.Pop();
				if (parent != null)
					res.transform.SetParent(parent, false);
			}
			else
			{
				res = Instantiate(orig, parent != null ? parent : transform, false);
				res.name = objName;
			}
			res.SetActive(true);
			return res;
		}

		public void Despawn(GameObject res)
		{
			res.SetActive(false);
			res.transform.SetParent(transform, false);
			free.Push(res);
		}
	}
}
