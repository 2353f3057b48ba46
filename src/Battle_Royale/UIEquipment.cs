/*
 * Weapon slot panel with a player list and a pickup list of UISlot, both indexed by the integer
 * value of SlotType. Init must run first; it needs at least SlotType.Count entries in each list,
 * in SlotType order, and wires their click events. Clicks are latched, and UpdateInput publishes
 * them as the selected slots, lets the number keys override the player slot, and resets the
 * latches to Unknown.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
    public class UIEquipment : BaseUI
    {
        [SerializeField] private List<UISlot> playerSlots;
        [SerializeField] private List<UISlot> pickupSlots;
        /// <summary>
        /// Click latches; each UpdateInput resets them to Unknown, so a click counts for one call
        /// only.
        /// </summary>
        private SlotType        clickedPlayerSlot = SlotType.Unknown;
        private SlotType        clickedPickupSlot = SlotType.Unknown;

        public SlotType SelectedPlayerSlot { get; private set; }
        public SlotType SelectedPickupSlot { get; private set; }

        public UISlot GetPlayerSlot(SlotType type)
        {
            // The list order must match the SlotType order, because the enum value is used
            // directly as the index.
            return playerSlots[(int)type];
        }
        public UISlot GetPickupSlot(SlotType type)
        {
            return pickupSlots[(int)type];
        }

        public void Init()
        {
            for (int i = 0; i < (int)SlotType.Count; ++i)
            {
                playerSlots[i].Init((SlotType)i);
                playerSlots[i].OnClick  += (SlotType type) => { clickedPlayerSlot = type; };

                pickupSlots[i].Init((SlotType)i);
                pickupSlots[i].OnClick  += (SlotType type) => { clickedPickupSlot = type; };
            }

            UpdateLockedSlots();
            HideAllPickupSlots();
        }

        public void UpdateLockedSlots()
        {
            // Locks each player slot that the profile reports as lacking.
            for (int i = 0; i < (int)SlotType.Count; ++i)
                playerSlots[i].SetLocked(Boot.Data.Profile.LackSlot(i));
        }

        public void UpdateInput()
        {
            SelectedPlayerSlot = clickedPlayerSlot;
            SelectedPickupSlot = clickedPickupSlot;

            // A key press overrides a click in the same frame; only the first key pressed, checked
            // from 1 to 5, counts.
            if (Input.GetKeyDown(KeyCode.Alpha1))
                SelectedPlayerSlot = SlotType.Melees;
            else if (Input.GetKeyDown(KeyCode.Alpha2))
                SelectedPlayerSlot = SlotType.Pistols;
            else if (Input.GetKeyDown(KeyCode.Alpha3))
                SelectedPlayerSlot = SlotType.Shotguns;
            else if (Input.GetKeyDown(KeyCode.Alpha4))
                SelectedPlayerSlot = SlotType.Automatics;
            else if (Input.GetKeyDown(KeyCode.Alpha5))
                SelectedPlayerSlot = SlotType.Rifles;

            clickedPlayerSlot = SlotType.Unknown;
            clickedPickupSlot = SlotType.Unknown;
        }

        public void HideAllPickupSlots()
        {
            for (int i = 0; i < (int)SlotType.Count; ++i)
                pickupSlots[i].gameObject.SetActive(false);
        }

        public void ShowPickup(SlotType type, Sprite weapon)
        {
            // Only the given slot is shown; other pickup slots keep their current visibility.
            pickupSlots[(int)type].gameObject.SetActive(true);
            pickupSlots[(int)type].SetWeaponIcon(weapon);
        }
    }
}
