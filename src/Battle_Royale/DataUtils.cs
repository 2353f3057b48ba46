/*
 * Packs a list of items into a flat int array for the network and unpacks it again, using three
 * ints per item: type, amount, then a weapon index into Boot.Data.Weapons, or -1 for a medkit.
 * Both directions use the same weapon table, so the sender and the receiver must hold it in the
 * same order.
 */
using System.Collections.Generic;

namespace Battle_Royale
{
	public static class DataUtils
	{
		public static int[] ItemsDataToRaw(List<ItemData> src)
		{
			if (src.Count == 0)
				return new int[0];

			int size = src.Count * 3;
			int[] dest = new int[size];

			for (int i = 0; i < src.Count; i++)
			{
				var item = src[i];
				dest[i * 3] = (int)item.type;
				dest[i * 3 + 1] = item.amount;
				switch (item.type)
				{
					case ItemType.Weapon:
						int index = Boot.Data.Weapons.WeaponIndex(item.weapon);
						var weapon = Boot.Data.Weapons.GetWeapon(index);
						dest[i * 3 + 2] = index;
						break;
					case ItemType.Medkit:
						dest[i * 3 + 2] = -1;
						break;
					default:
						throw new System.Exception("Unsupported Item Type " + item.type);
				}
			}

			return dest;
		}

		public static void ParseRawItemsData(int[] raw, List<ItemData> dest)
		{
			dest.Clear();

			if (raw.Length == 0)
				return;

			// Integer division drops a trailing partial record, so 7 ints yield two items.
			int count = raw.Length / 3;

			for (int i = 0; i < count; i++)
			{
				var item = new ItemData();
				item.type = (ItemType)raw[i * 3];
				item.amount = raw[i * 3 + 1];
				switch (item.type)
				{
					case ItemType.Weapon:
						var weaponIndex = raw[i * 3 + 2];
						// Negative weapon indices and medkits with zero amount are skipped, so the
						// output can hold fewer than count items.
						if (weaponIndex < 0)
							continue;
						item.weapon = Boot.Data.Weapons.GetWeapon(weaponIndex).name;
						item.name = item.weapon;
						dest.Add(item);
						break;
					case ItemType.Medkit:
						item.weapon = string.Empty;
						item.name = "Medkit";
						if (item.amount > 0)
							dest.Add(item);
						break;
					default:
						throw new System.Exception("Unsupported Item Type " + item.type);
				}
			}
		}
	}
}
