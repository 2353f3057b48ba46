/*
 * Pools clones of one prefab. Init stores the original and clones it up front. Spawn hands out an
 * idle clone, activating and parenting it, and Despawn deactivates it and returns it under the
 * pool. The list holds all clones, the free stack the idle ones and the spawned list those in use.
 * Init must precede Spawn.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
    public class TypedPool : MonoBehaviour
    {
        private BaseObj orig;
        private string objName;
        private List<BaseObj> list = new List<BaseObj>();
        private Stack<BaseObj> free = new Stack<BaseObj>();
        private List<BaseObj> spawned = new List<BaseObj>();

        public bool Ready { get; private set; }

        public void Init<T>(T _orig, string _objName) where T : BaseObj
        {
            orig = _orig;
            objName = _objName;
            Enlarge();
            Ready = true;
        }

        /// <summary>
        /// The first fill uses the prefab's PreSpawn, or 4 if that is zero or less; later growth
        /// doubles, so 4 clones become 8, then 16.
        /// </summary>
        private int NewCapacity()
        {
            if (list.Count == 0)
            {
                return orig.PreSpawn > 0 ? orig.PreSpawn : 4;
            }
            return list.Count * 2;
        }

        private void Enlarge()
        {
            var newCap = NewCapacity();
            while (list.Count < newCap)
            {
                var res = Instantiate(orig, transform, false);
                res.name = objName;
                res.gameObject.SetActive(false);
                list.Add(res);
                free.Push(res);
            }
        }

        public T Spawn<T>(Transform parent) where T : BaseObj
        {
            if (free.Count > 0)
                return SpawnFromFree<T>(parent);
            Enlarge();
            return SpawnFromFree<T>(parent);
        }

        private T SpawnFromFree<T>(Transform parent) where T : BaseObj
        {
            var res = free.Pop();
            spawned.Add(res);
            // With a null parent the clone stays under the pool's transform, where Enlarge and
            // Despawn put it.
            if (parent != null)
                res.transform.SetParent(parent,false);
            res.gameObject.SetActive(true);
            res.Spawn(this);
            return res as T;
        }

        public void Despawn(BaseObj res)
        {
            res.gameObject.SetActive(false);
            res.transform.SetParent(transform,false);
            free.Push(res);
            spawned.Remove(res);
        }
    }
}
