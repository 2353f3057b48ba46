using UnityEngine;

namespace Battle_Royale
{
	public class TestPools : BaseObj
	{
		[SerializeField]
		string resName;
		[SerializeField]
		GameObject prefab;

		GameObject res;
		GameObject pref1;
		GameObject pref2;

		void Update()
		{
			if (Input.GetKeyDown(KeyCode.T))
			{
				Boot.PreSpawn(resName);
				Boot.PreSpawn(prefab);
				res = Boot.Spawn(transform, resName);
				pref1 = Boot.Spawn(transform, prefab.name);
				pref2 = Boot.Spawn(transform, prefab);
			}

			if (Input.GetKeyDown(KeyCode.U))
			{
				Boot.Despawn(res);
			}

			if (Input.GetKeyDown(KeyCode.I))
			{
				Boot.Despawn(pref1);
			}

			if (Input.GetKeyDown(KeyCode.O))
			{
				Boot.Despawn(pref2);
			}
		}
	}
}
