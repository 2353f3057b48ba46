/*
 * Shop entry for one slot. Init shows a lock with a price when the slot costs something, and each
 * button press reports the slot's index to the buy callback. Unlock hides the lock.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UISlotShopButton : BaseUI
    {
        [SerializeField] private GameObject LockLayer;
        [SerializeField] private Text PriceText;
        [SerializeField] private ButtonAdvanced BuyButton;

        public void Init(int price, int idx, Action<int> buyCallback)
        {
            // A price of 0 marks the slot as owned, so the lock is hidden and no price is written.
            if (price > 0)
            {
                LockLayer.SetActive(true);
                PriceText.text = price.ToString();
            }
            else
            if (LockLayer != null)
            {
                LockLayer.SetActive(false);
            }

            BuyButton.OnClick += (ButtonAdvanced btn) => { buyCallback(idx); };
        }

        public void Unlock()
        {
            LockLayer.SetActive(false);
        }
    }
}
