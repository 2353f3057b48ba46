/*
 * Tracks which world items the local player's character is standing on, and takes items from them.
 * On entering an item, StepOnWorldItem consumes medkits, fills empty weapon slots and adds ammo
 * for weapons already held. It edits the item's data list in place, then sends the result over the
 * network. Weapons that would replace a held one are only offered: UpdatePickup shows them as
 * pickup slots in the equipment UI. When the player selects one of those slots, the held weapon is
 * dropped as a new item and the offered one is taken. Init must run before any of this, and every
 * entry point does nothing for characters that are not the player's own.
 */
using System;
using System.Collections.Generic;

namespace Battle_Royale {


// Attached To Character
public class CharPickup : BaseObj {
  public override int PreSpawn => 16;

  /// <summary>
  /// Set by Init and cleared on despawn; every public method returns early while it is false.
  /// </summary>
  bool inited;
  Character character;
  List<IWorldItem> items = new List<IWorldItem>();
  /// <summary>
  /// Tells UpdatePickup that the set of items stood on has changed, so it must redraw the pickup
  /// slots.
  /// </summary>
  bool itemsChanged;

  WeaponsData weapons;
  UIEquipment uiEquipment;

  protected override void OnDespawn() {
    uiEquipment = null;
    weapons = null;
    character = null;
    items.Clear();
    itemsChanged = false;
    inited = false;
  }

  public void Init(Character _character) {
    character = _character;
    weapons = Boot.Data.Weapons;

    uiEquipment = Boot.UIRoot.Equipment;
    itemsChanged = false;
    inited = true;
  }

  public void StepOnWorldItem(IWorldItem item) {
    if (!inited) { return; }
    if (!character.IsMine) { return; }
    // Each item is processed only once per entry; repeated step events while still on it are
    // ignored.
    if (items.Contains(item)) {  return; }
    items.Add(item);
    itemsChanged = true;
    bool removed = false;
    // The index advances only when an entry is kept, because RemoveAt shifts the next entry into
    // position i.
    for (int i = 0; i < item.Data.Count;) {
      var itemData = item.Data[i];
      switch (itemData.type) {
        case ItemType.Medkit:
          #region Medkit
          // Medkit entries are always removed from the item, but only a positive amount is added
          // and counts as a change to send.
          if (itemData.amount > 0) {
            character.AddMedKits(itemData.amount);
            removed = true;
          }
          item.Data.RemoveAt(i);
          #endregion
          break;
        case ItemType.Weapon:
          #region Weapon
          var weapon = weapons.GetWeapon(itemData.weapon);
          var slot = character.Data.slots[(int)weapon.slot]; // slot in character
          // An entry for a locked slot stays on the item untouched.
          if (slot.Locked) {
            i++; continue;
          }
          // For an empty slot, the whole entry is taken, and its amount becomes the slot's ammo.
          if (slot.LackWeapon) {
            removed = true;
            character.Weapon.PickupWeapon(weapon, itemData.amount);
            item.Data.RemoveAt(i);
          }
          else if (slot.weapon == itemData.weapon && itemData.amount > 0) {
            removed = true;
            int remain = character.Weapon.AddAmmo(weapon.slot, itemData.amount);
            if (remain > 0) {
              itemData.amount = remain;
              i++;
              continue;
            }
            else {
              item.Data.RemoveAt(i);
            }
          }
          else { i++; continue; }
          #endregion
          break;
        default:
          // Any other item type throws.
          throw new Exception("Unsupported Item Type " + itemData.type);
      }
    }
    // The item's new contents are sent only when something was actually taken.
    if (removed) {
      character.NetUpdateWorldItem(item.ViewId, item.Data);
    }
  }

  public void StepOutWorldItem(IWorldItem item) {
    if (!inited) { return; }
    if (!character.IsMine) { return; }
    if (items.Contains(item)) {
      items.Remove(item);
      itemsChanged = true;
    }
  }

  public void UpdatePickup() {
    if (!inited) { return; }
    if (!character.IsMine) { return; }
    // Redraws only when the set changed or the player has selected a pickup slot.
    if (!itemsChanged && uiEquipment.SelectedPickupSlot == SlotType.Unknown) { return; }
    
    itemsChanged = false;
    // All slots are hidden first, so each pass shows only what is currently available.
    uiEquipment.HideAllPickupSlots();
    if (items.Count == 0) { return; }
    for (int i = 0; i < items.Count; i++) {
      var item = items[i];
      for (int k = 0; k < item.Data.Count;) {
        var itemData = item.Data[k];
        switch (itemData.type) {
          case ItemType.Weapon:
            var weapon = weapons.GetWeapon(itemData.weapon);
            int amount = itemData.amount;
            var slot = character.Data.slots[(int)weapon.slot];
            // Locked slots and the weapon already held are not offered.
            if (slot.Locked) {
              k++; continue;
            }
            if (slot.weapon == itemData.weapon) {
              k++; continue;
            }
            // A weapon for a slot that is not selected is shown as a pickup option.
            if (uiEquipment.SelectedPickupSlot != weapon.slot) {
              uiEquipment.ShowPickup(weapon.slot, weapon.View.icon);
              k++; continue;
            }
            else {
              // For the selected slot, the weapon is taken off the item and the item is synced.
              // Then the held weapon is dropped with its clip plus reserve ammo, and the new
              // weapon is picked up.
              item.Data.RemoveAt(k);
              character.NetUpdateWorldItem(item.ViewId, item.Data);
              // Drop Weapon
              character.NetPlayerDrop(new List<ItemData>() { new ItemData() {
                type = itemData.type,
                amount = slot.Ammo + slot.Clip,
                weapon = slot.weapon,
                name = slot.weapon
              }});
              slot.weapon = string.Empty;
              character.Weapon.PickupWeapon(weapon, amount);
              // Leaves the switch without k++, since the removed entry's place at k now holds the
              // next entry.
              break;
            }
          case ItemType.Medkit:
            // Medkits are consumed on entry, so finding one here throws.
            throw new Exception("Invalid Medkits After Step");
          default:
            throw new Exception("Unsupported Item Type " + itemData.type);
        }
      }
    }
  }
}
}
