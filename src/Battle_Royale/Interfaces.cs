using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
	public delegate void ProfileHandler();
	public delegate void CharHandler(Character character, int killer);
	public delegate void CarHandler(Car car);
	public delegate void VarHandler();

	// Something that can be aimed at and damaged: a character or a car.
	public interface ITarget
	{
		Transform transform { get; }
		TargetType Type { get; }
		int ViewId { get; }
		int MaxHealth { get; }
		bool IsDead { get; }
		bool IsHostile { get; }
		void Point();
		void TakeDamage(IAttacker attacker, int damage);
	}

	public interface IAttacker
	{
		Transform transform { get; }
		Vector3 Pos { get; }
		bool IsBot { get; }
		int OwnerId { get; }
		int ViewId { get; }
	}

	// A networked crate or map item whose contents characters can pick up.
	public interface IWorldItem
	{
		List<ItemData> Data { get; }
		int ViewId { get; }
		void NetWorldItemData(int[] raw);
	}

	public interface IAnalyticsService
	{
		void Event(string eventName, string eventParam);
		void Purchase(string currency, string revenue);
		void Flush();
	}
}
