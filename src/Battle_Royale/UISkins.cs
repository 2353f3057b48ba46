/*
 * Skin browser that steps through Data.Game.skins in a loop, starting at the profile's current
 * skin. One button either selects an owned skin, starts a store purchase for skins that have a
 * purchase code, or spends in-game money through Boot.Game.TryBuy. UpdateSkin refreshes the name,
 * price and buy/select caption and raises OnSkinChanged. OnSkinSelected fires once a skin becomes
 * the profile's skin. PurchaseCallBack and SelectedSkin let outside code refresh the view after a
 * store purchase or an external skin change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
	public class UISkins : BaseUI
	{
        [SerializeField] private Text textSkin;
		[SerializeField] private ButtonAdvanced btnPrev;
		[SerializeField] private ButtonAdvanced btnNext;
		[SerializeField] private ButtonAdvanced btnBuySkin;
		[SerializeField] private Text textPrice;
		[SerializeField] private Text textBuySelect;

        [Header("Localization")]
        [SerializeField] private Text btnPrevText;
        [SerializeField] private Text btnNextText;
        [SerializeField] private Text btnBuySkinText;
        
        Data data;
        Profile profile;
        List<SkinData> skins;
        SkinData skinData;
        /// <summary>
        /// Position of skinData within skins; every assignment in this class updates both together.
        /// </summary>
        int skinIndex;
        string buyText;
        string selectText;

        /// <summary>
        /// Both events start as empty delegates, so they can be invoked without null checks.
        /// </summary>
        public System.Action<string> OnSkinChanged = (string a) => { };
        public System.Action OnSkinSelected = () => { };
        StringFast str = new StringFast(32);

        public ButtonAdvanced BtnBuySkin {
            get { return btnBuySkin; }
        }

        public int SkinIndex
        {
            get { return skinIndex; }
        }

        protected override void OnSpawn()
		{
            data = Boot.Data;
            profile = data.Profile;
            textSkin.text = profile.skin;
            skins = data.Game.skins;

            // Precondition: the profile's skin must resolve to an entry of skins. Otherwise
            // IndexOf gives -1 and skins[-1] on the next line throws.
            skinIndex = skins.IndexOf(data.Game.GetSkin(profile.skin));

            skinData = skins[skinIndex];
            UpdateSkin();

            btnPrev.OnClick += (ButtonAdvanced button) =>
            {
                // Wraps around: with 5 skins, Prev from index 0 goes to 4.
                skinIndex = skinIndex > 0 ? skinIndex - 1 : skins.Count - 1;
                skinData = skins[skinIndex];
                UpdateSkin();
            };
            btnNext.OnClick += (ButtonAdvanced button) =>
            {
                // Next from the last index, e.g. 4 of 5, wraps back to 0.
                skinIndex = skinIndex < skins.Count - 1 ? skinIndex + 1 : 0;
                skinData = skins[skinIndex];
                UpdateSkin();
            };
            btnBuySkin.OnClick += (ButtonAdvanced button) =>
            {
                // Owned skins are only selected; no money is spent.
                if (profile.HasSkin(skinData.name))
                {
                    data.SetSkin(skinData.name);
                    OnSkinSelected();
                }
                else
                {
                    // A non-empty purchase code sends the purchase to the Purchaser on the UIShop
                    // object. Nothing here changes the profile or the view.
                    if (skinData.purchase_code != string.Empty)
                    {
                        Boot.Get<UIShop>().GetComponent<Purchaser>().BuyProductID(skinData.purchase_code);
                        return;

                    }
                    // The success callback reads the skinData field when TryBuy calls it, not a
                    // copy, so it grants whichever skin is current at that moment.
                    Boot.Game.TryBuy(skinData.price, skinData.name + " skin", () =>
                    {
                        profile.AddSkin(skinData.name);
                        data.SetSkin(skinData.name);
                        UpdateSkin();
                        OnSkinSelected();
                    });
                }
            };
		}
        
        public void InitLocalization(string locBtnBuySkin, string locBtnSelectSkin)
        {
            buyText = locBtnBuySkin;
            selectText = locBtnSelectSkin;

            // UpdateSkin writes these strings into the caption, and they are null until this
            // method runs, so the caption is set here directly.
            textBuySelect.text = profile.HasSkin(skinData.name) ? selectText : buyText;
        }

        void UpdateSkin()
        {
            OnSkinChanged(skinData.name);

            if (profile.HasSkin(skinData.name))
            {
                textBuySelect.text = selectText;
                // Owned skins show no price, so the caption gets a different offset from the
                // priced layout below.
                textBuySelect.rectTransform.offsetMax = new Vector2(-7, -28);
                textPrice.text = string.Empty;
            }
            else
            {
                if (skinData.purchase_code != string.Empty)
                {
                    // Store-bought skins show the price with a currency suffix; in-game skins show
                    // the bare number.
                    textPrice.text = str.S(skinData.price + " РУБ").ToString();
                }
                else
                {
                    textPrice.text = str.S(skinData.price).ToString();
                }

                textBuySelect.text = buyText;
                textBuySelect.rectTransform.offsetMax = new Vector2(0, -8);
            }

            textSkin.text = skinData.name;
        }

        public void PurchaseCallBack()
        {
            UpdateSkin();
            OnSkinSelected();
        }

        public void SelectedSkin()
        {
            // Resyncs to the profile's current skin, with the same precondition as in OnSpawn.
            skinIndex = skins.IndexOf(data.Game.GetSkin(profile.skin));
            skinData = skins[skinIndex];
            UpdateSkin();
        }
    }
}
