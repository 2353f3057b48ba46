/*
 * Checks how item lists convert to and from flat int arrays of three values per item, when drop
 * data counts as empty, and that an unknown item type throws. Tests that need the weapon table
 * call Play.Fresh (0.1f) first, so Boot.Data is loaded while the game runs only briefly. A
 * weapon's third value is its index in that table, so turning raw data back into names depends on
 * the same table. The emptiness check in the theory needs no running game.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Battle_Royale.Tests
{
	// The network form of item lists: [type, amount, weapon index or -1] per item.
	public class ItemsRawTests
	{
		/// <summary>
		/// The integer codes for the two item types, which sit in the first value of each triple.
		/// </summary>
		const int W = (int)ItemType.Weapon, M = (int)ItemType.Medkit;

		[Fact]
		public void ItemsRoundTripThroughTheWeaponTable ()
		{
			Play.Fresh (0.1f);
			// One weapon per table entry, with amount i + 1 so that every triple differs.
			var items = Boot.Data.Weapons.weapons.Select ((w, i) => new ItemData { name = w.name, type = ItemType.Weapon, amount = i + 1, weapon = w.name }).ToList ();
			items.Add (new ItemData { name = "Medkit", type = ItemType.Medkit, amount = 3, weapon = "" });
			int[] raw = DataUtils.ItemsDataToRaw (items);
			// The fourth item (index 3) starts at 3 * 3 = 9; its amount is 3 + 1 = 4 and its third
			// value is its table index, 3.
			Assert.Equal (new[] { W, 4, 3 }, raw.Skip (9).Take (3));	// the 4th weapon: its table index
			Assert.Equal (new[] { M, 3, -1 }, raw.Skip (raw.Length - 3));
			var back = new List<ItemData> { new ItemData () };	// replaced, not appended to
			// The two extra values make an incomplete triple that the parser ignores. The list
			// held one item beforehand and must still equal the original list exactly afterwards.
			DataUtils.ParseRawItemsData (raw.Append (W).Append (1).ToArray (), back);	// partial record dropped
			Assert.Equal (items.Select (i => (i.name, i.type, i.amount, i.weapon)), back.Select (i => (i.name, i.type, i.amount, i.weapon)));
		}

		[Fact]
		public void EmptyRecordsAreSkipped ()
		{
			Play.Fresh (0.1f);
			var items = new List<ItemData> ();
			// Only two items come back: (W,5,-1) has no weapon index, and (M,0,-1) has no medkits.
			// (W,0,0) is kept as table entry 0 even though its amount is 0.
			DataUtils.ParseRawItemsData (new[] { W, 5, -1, M, 0, -1, M, 1, -1, W, 0, 0 }, items);
			Assert.Equal (new[] { "Medkit", "Knife" }, items.Select (i => i.name));
		}

		/// <summary>
		/// A drop is empty when no triple has a weapon index other than -1 and no medkit triple has
		/// a nonzero amount. For example, (M,1,-1, W,0,-1) is not empty because of its single
		/// medkit.
		/// </summary>
		[Theory]
		[InlineData (true)]
		[InlineData (true, W, 5, -1, M, 0, 0)]
		[InlineData (true, W, 5, -1, M, 2)]	// a trailing partial record is not read
		[InlineData (false, W, 0, 0)]
		[InlineData (false, M, 1, -1, W, 0, -1)]
		public void DropIsEmptyWithoutAWeaponOrMedkits (bool empty, params int[] raw)
		{
			BaseDrop.NetWorldItemDataBase (raw, out bool result);
			Assert.Equal (empty, result);
		}

		[Fact]
		public void UnsupportedItemTypeThrows ()
		{
			Play.Fresh (0.1f);
			// Type 2 is neither code used above, so each of the three converters must throw with
			// the same message.
			var bad = new List<ItemData> { new ItemData { type = (ItemType)2, amount = 1 } };
			Assert.Equal ("Unsupported Item Type 2", Assert.Throws<Exception> (() => DataUtils.ItemsDataToRaw (bad)).Message);
			Assert.Equal ("Unsupported Item Type 2", Assert.Throws<Exception> (() => DataUtils.ParseRawItemsData (new[] { 2, 1, 0 }, bad)).Message);
			// The first medkit triple is valid, so the throw comes from reading the second triple.
			Assert.Equal ("Unsupported Item Type 2", Assert.Throws<Exception> (() => BaseDrop.NetWorldItemDataBase (new[] { M, 1, -1, 2, 1, 0 }, out bool e)).Message);
		}
	}
}
