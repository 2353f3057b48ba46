/*
 * Slot purchase screen. On spawn each slot button is initialised with price 0 if the slot is
 * owned, or with its entry in slotPrices. Clicks go to OnBuySlotClick, which buys through
 * Boot.Game.TryBuy, records and saves the slot, and unlocks that button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UISlots : BaseUI
    {
        [SerializeField] private List<UISlotShopButton> Slots;
        
        Profile _profile;
        Data _data;

        protected override void OnSpawn()
        {
            _profile = Boot.Data.Profile;
            _data = Boot.Data;

            Slots.ForEachI((sl, i) => {

                // Slots and slotPrices are matched by index, so slotPrices needs at least as many
                // entries as Slots.
                sl.Init(_profile.HasSlot(i) ? 0 : Boot.Data.Game.slotPrices[i], i, (a) => {

                    OnBuySlotClick(a);
                });
                
            });
        }

        protected void OnBuySlotClick(int i)
        {
            // Owned slots are ignored, so a click on one spends nothing.
            if (_profile.HasSlot(i))
            {
                return;
            }
            
            // The object name passed here is the text set by InitLocalization.
            Boot.Game.TryBuy(_data.Game.slotPrices[i], base.name, () => {
                _profile.AddSlot(i);
                _profile.SaveRequest();
                Slots[i].Unlock();
            });
        }

        public void InitLocalization(string locName)
        {
            name = locName;
        }
    }
}
