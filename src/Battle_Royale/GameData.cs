/*
 * Holds the game's tuning data: rewards, prices, effect names, skins, the starting profile and
 * player, and bot settings. Init must run once before use. It validates the configuration,
 * throwing a UnityException on the first problem, fills the skin lookup, and pre-spawns skin
 * prefabs and effects so later Spawn calls find them ready. The effect helpers pick a random name
 * from a list and place the spawned effect at a hit point. BotSystemData supplies bot targeting
 * and random bot identities.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using UnityEngine;


namespace Battle_Royale
{
	/// <summary>
	/// One inventory entry; when built by DataUtils, weapon holds a weapon name for weapons and is
	/// empty for medkits.
	/// </summary>
	[Serializable]
	public class ItemData
	{
		public string name;
		public ItemType type;
		public int amount;
		public string weapon;
	}

	public class GameData : BaseObj
	{
		public int killReward;
		public List<int> placeReward;
		public int radioPrice;
		public List<string> fleshEffects;
		public List<string> impactEffects;
		public List<string> explosionEffects;
		public string defaultSkin;
		public List<int> defaultSlots;
		public List<int> slotPrices;
		public List<SkinData> skins;
		public ProfileData startProfile;
		public PlayerData startPlayer;
		public List<ItemData> radioDrop;
		public BotSystemData botSystem;

		public int adRewardMultiplier = 2;
		public int adRewardMoney = 10;

		public float enemyBarTime = 1f;
		public float enemyBarBias = 0.5f;

		private bool inited;
		/// <summary>
		/// Filled only by Init and keyed by skin name; before Init, every GetSkin call throws
		/// KeyNotFoundException.
		/// </summary>
		private Dictionary<string, SkinData> skinMap = new Dictionary<string, SkinData>();

		public SkinData GetSkin(string name)
		{
			return skinMap[name];
		}

		public string GetRandomFleshEffect()
		{
			// The int overload of Random.Range excludes the upper bound, so the index runs from 0
			// to Count - 1.
			return fleshEffects[UnityEngine.Random.Range(0, fleshEffects.Count)];
		}

		public string GetRandomImpactEffect()
		{
			return impactEffects[UnityEngine.Random.Range(0, impactEffects.Count)];
		}

		public string GetRandomExplosionEffect()
		{
			return explosionEffects[UnityEngine.Random.Range(0, explosionEffects.Count)];
		}

		public void SpawnFlesh(Vector3 pos, Vector3 normal)
		{
			BaseEffect impact = Boot.Spawn<BaseEffect>(GetRandomFleshEffect()); ;
			// LookRotation points the effect's forward axis along the surface normal.
			impact.transform.SetPositionAndRotation(pos, Quaternion.LookRotation(normal));
		}

		public void SpawnImpact(Vector3 pos, Vector3 normal)
		{
			BaseEffect impact = Boot.Spawn<BaseEffect>(GetRandomImpactEffect()); ;
			impact.transform.SetPositionAndRotation(pos, Quaternion.LookRotation(normal));
		}

		public void SpawnExplosion(Vector3 pos, Vector3 normal)
		{
			BaseEffect expl = Boot.Spawn<BaseEffect>(GetRandomExplosionEffect());
			expl.transform.SetPositionAndRotation(pos, Quaternion.LookRotation(normal));
		}

		public void Init(WeaponsData weapons)
		{
			foreach (var skin in skins)
			{
				if (string.IsNullOrEmpty(skin.name))
					throw new UnityException(string.Format("Skin Name Is Empty"));
				// Names must be unique and non-empty because they are dictionary keys.
				if (skinMap.ContainsKey(skin.name))
					throw new UnityException(string.Format("Duplicate Skin Name \"{0}\"", skin.name));

				skinMap.Add(skin.name, skin);
				Boot.PreSpawn(skin.prefab);
			}
			if (string.IsNullOrEmpty(defaultSkin) || !skinMap.ContainsKey(defaultSkin))
				throw new UnityException(string.Format("Default Skin \"{0}\" Not Found", defaultSkin));
			if (string.IsNullOrEmpty(startProfile.skin) || !skinMap.ContainsKey(startProfile.skin))
				throw new UnityException(string.Format("Start Data Skin \"{0}\" Not Found", startProfile.skin));
			if (startPlayer.maxHealth <= 0)
				throw new UnityException(string.Format("Start Player Health \"{0}\" Must Be Greater Than 0", startPlayer.maxHealth));
			// Slots must line up one-to-one with SlotType: the entry at index i has type i and a
			// name equal to that type's name. If SlotType.Count is 3, the list needs exactly three
			// entries ordered by enum value.
			if (startPlayer.slots.Count != (int)SlotType.Count)
				throw new UnityException(string.Format("Start Player Slots \"{0}\" Must Be Equal \"{1}\"", startPlayer.slots.Count, (int)SlotType.Count));
			for (int i = 0; i < startPlayer.slots.Count; i++)
			{
				var slot = startPlayer.slots[i];
				if (slot.name != slot.type.ToString())
					throw new UnityException(string.Format("Invalid Start Player Slot Name \"{0}\" Expected \"{1}\"", slot.name, slot.type));
				if ((int)slot.type != i)
					throw new UnityException(string.Format("Invalid Start Player Slot Type \"{0}\" Expected \"{1}\"", slot.type, (SlotType)i));

				// A start weapon must exist and must belong to the slot it sits in.
				if (slot.HasWeapon)
				{
					if (!weapons.HasWeapon(slot.weapon))
						throw new UnityException(string.Format("Start Slot Weapon \"{0}\" For Not Found For Slot \"{1}\"", slot.weapon, slot.type));

					var weapon = weapons.GetWeapon(slot.weapon);
					if (weapon.slot != slot.type)
						throw new UnityException(string.Format("Invalid Start Weapon \"{0}\" For Slot \"{1}\"", weapon.name, slot.type));
				}
			}

			foreach (var name in fleshEffects)
				Boot.PreSpawn<BaseEffect>(name);
			foreach (var name in impactEffects)
				Boot.PreSpawn<BaseEffect>(name);
			foreach (var name in explosionEffects)
				Boot.PreSpawn<BaseEffect>(name);

			inited = true;
		}
	}

	[Serializable]
	public class SkinData
	{
		public string name;
		public GameObject prefab;
		public int price;
		public string purchase_code;
	}

	[Serializable]
	public class BotSystemData
	{
		[Serializable]
		public class BotWeaponSet
		{
			public List<BotWeaponCell> Cells;
		}

		public class BotSpecialValues
		{
			public string Name;
			public BotWeaponSet WeaponSet;
			public string Skin;
		}

		[Serializable]
		public struct BotWeaponCell
		{
			public string Name;
			public int Ammo;
		}

		public int botFakeViewIdOffset = 20000;
		public float newTargetToZoneMinDist = 10f;
		public float shootingCharMinDistance = 6f;
		public float shootingCarMinDistance = 14f;

		public float botFov;
		public float botViewDistance;
		public float botAwarenessDistance;
		public float botCarViewDistane;
		public float botCarAwarenessDistance;

		public float targetsRefreshRate = 0.08f;
		public LayerMask layersToShoot;

		public float minTimeToEquip = 4.5f;
		public float maxTimeToEquip = 15f;

		public float botAccurancy = 0.65f;

		public List<BotWeaponSet> WeaponSets;
		public List<string> Names;

		public float botAddPeriod = 3.5f;

		/// <summary>
		/// Priority is the inverse of the squared distance from Utils.PlaneDistSquared, so nearer
		/// targets rank higher: distance 2 gives 0.25 and distance 4 gives 0.0625. A distance of
		/// zero gives float infinity.
		/// </summary>
		public float CalculatePriorityValue(ITarget me, ITarget enemy)
		{
			return 1f / Utils.PlaneDistSquared(me.transform.position, enemy.transform.position);
		}

		public ITarget TargetByPriority(List<ITarget> enemies, ITarget me)
		{
			// Returns the enemy with the largest priority, which is the nearest one.
			return enemies.MaxBy(a => CalculatePriorityValue(me, a));
		}

		/// <summary>
		/// Each field is drawn independently, so the same name or weapon set can repeat across
		/// bots.
		/// </summary>
		public BotSpecialValues GenerateSpecialValues()
		{
			return new BotSpecialValues()
			{
				Name = Names.RandomElement(),
				WeaponSet = WeaponSets.RandomElement(),
				Skin = Boot.Data.Game.skins.RandomElement().name
			};
		}

	}
}
