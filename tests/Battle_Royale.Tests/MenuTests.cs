/*
 * Exercises the main menu through clicks on UI paths: back navigation, settings that persist and
 * take effect, the twelve languages, skins, slots, radios, store cash packs, ads and analytics.
 * Money checks start from the 1000 that a fresh profile shows here, and every purchase is traced
 * from that figure. Play.Start restarts the game in the same profile folder, which is how
 * persistence is checked. It also replaces the captured log, so log checks after a restart see
 * only the new run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Battle_Royale.Tests
{
	public class MenuTests
	{
		const string UI = "Boot/UIRoot/", Shop = UI + "UIShop/", Skins = UI + "UISkins/", Set = UI + "UISettings/", Lobby = "Map_Lobby/CharSlot/CharSkin/Skin_";

		/// <summary>
		/// Each click must print nothing; any output from the Player fails the test at that click.
		/// </summary>
		static void Click (params string[] paths)
		{
			foreach (var p in paths)
				Assert.Equal ("", Play.Do ("click " + UI + p));
		}

		static void Money (int money)
		{
			// The trailing newline keeps 500 from matching 5000.
			Assert.Contains ("UIMenuMoney/textMoney: " + money + "\n", Play.Screen);
		}

		[Fact]
		public void BackReturnsFromEveryMenuScreen ()
		{
			Play.Fresh ();
			// Each string is the space-separated click path to one screen. After walking it, the
			// main menu is gone. Each Back then reveals the button that opened the screen before
			// it, until the back button itself disappears.
			foreach (var screen in new[] { "UIMain/btnShop UIShop/btnSkins", "UIMain/btnShop UIShop/btnSlots", "UIMain/btnShop UIShop/btnCashShop", "UIMain/btnShop UIShop/btnBuyRadio", "UIMain/btnSettings" }) {
				var clicks = screen.Split (' ');
				Click (clicks);
				Assert.DoesNotContain (UI + "UIMain/", Play.Screen);
				for (int i = clicks.Length - 1; i >= 0; i--) {
					Click ("UIMenuBack/btnBack");
					Assert.Contains (UI + clicks [i], Play.Screen);
				}
				Assert.DoesNotContain ("UIMenuBack", Play.Screen);
			}
		}

		[Fact]
		public void SettingsAreKeptAcrossRestartsAndQualitySetsResolutionAndFarClip ()
		{
			var culture = CultureInfo.CurrentCulture;
			// The culture differs only while the game starts and the settings open. It is restored
			// before the checks.
			CultureInfo.CurrentCulture = new CultureInfo ("de-DE");	// a device with comma decimals and dot group separators
			Play.Fresh ();
			Click ("UIMain/btnSettings");
			CultureInfo.CurrentCulture = culture;
			Assert.Contains (Set + "sliderSens [slider]: 0.5\n", Play.Screen);	// the default
			Click ("UISettings/btnClassic", "UISettings/btnLQ");
			// A 60-pixel drag raises the sensitivity from 0.5 to 0.8, as read after the restart.
			Play.Do ("drag " + Set + "sliderSens 60 0");
			// Low quality gives a width of 640 and a far clip of 300. The HQ button later gives
			// 1280 and 1000.
			Assert.Equal (640, UnityEngine.Screen.width);
			Assert.Equal (300f, Boot.CamMain.Cam.farClipPlane);
			// The restart keeps the profile folder, so these values must come from what was saved.
			Play.Start ();
			Click ("UIMain/btnSettings");
			Assert.Contains (Set + "sliderSens [slider]: 0.8\n", Play.Screen);
			Assert.True (Play.Active (Set + "iconClassic") && Play.Active (Set + "iconLQ"));
			Assert.False (Play.Active (Set + "iconNew") || Play.Active (Set + "iconHQ"));
			Assert.Equal (640, UnityEngine.Screen.width);
			Click ("UIMenuBack/btnBack", "UIMain/btnPlay", "UIMain/btnSkip");
			Play.Do ("wait 3");
			Click ("UIPause/btnPause");
			// The pause screen inside a match shows the same saved settings.
			Assert.Contains ("UIPause/pauseObj/sliderSens [slider]: 0.8\n", Play.Screen);
			Assert.True (Play.Active (UI + "UIPause/pauseObj/iconClassic") && Play.Active (UI + "UIPause/pauseObj/iconLQ"));
			Click ("UIPause/pauseObj/btnHQ", "UIPause/pauseObj/btnNew");
			Assert.Equal (1280, UnityEngine.Screen.width);
			Assert.Equal (1000f, Boot.CamMain.Cam.farClipPlane);
			Assert.True (Play.Active (UI + "UIPause/pauseObj/iconNew") && Play.Active (UI + "UIPause/pauseObj/iconHQ"));
		}

		[Fact]
		public void EachLanguageButtonRelabelsMovesTheMarkerAndIsUsedAtTheNextStart ()
		{
			// Each row holds a key followed by one column per language, so 13 filled cells per
			// row. loc reads the column for language index lang + 1.
			var rows = File.ReadAllLines (Path.Combine (AppContext.BaseDirectory, "Resources", "localization.txt")).Select (l => l.Split ('\t')).ToList ();
			Assert.All (rows, r => Assert.Equal (13, r.Count (c => c.Trim () != "")));
			Func<string, int, string> loc = (key, lang) => rows.First (r => r [0] == key) [lang + 1].Trim ();
			var buttons = new[] { "En", "Ru", "Sp", "SpLat", "Pt", "PtBr", "Fr", "De", "Ja", "Kr", "Cn", "Cnt" };
			Play.Fresh ();
			Click ("UIMain/btnSettings");
			// The buttons follow the column order, so button i must show column i + 1. Only the
			// marker active<i> may be on.
			for (int i = 0; i < buttons.Length; i++) {
				Click ("UISettings/btn" + buttons [i]);
				foreach (var (label, key) in new[] { ("labelSensitivity", "labelSensitivity"), ("btnClassic/labelClassic", "labelClassic"), ("btnLQ/labelLow", "low"), ("btnHQ/labelHigh", "high") })
					Assert.Contains (Set + label + ": " + loc (key, i) + "\n", Play.Screen);
				for (int a = 0; a < buttons.Length; a++)
					Assert.Equal (a == i, Play.Active (Set + "active" + a));
			}
			Click ("UIMenuBack/btnBack", "UIMain/btnShop");
			// Index 11 is Cnt, the last button clicked, so the shop labels use that language.
			Assert.Contains (Shop + "btnSkins/btnSkinsText: " + loc ("skin", 11) + "\n", Play.Screen);
			Assert.DoesNotContain ("Localization.Get", Play.Log);
			Play.Start ();
			// The last chosen language is saved and used after the restart.
			Assert.Equal (Localization.PseudoLanguage.ChineseTW, Boot.Data.Profile.lang);
			Assert.Contains (UI + "UIMain/btnPlay/btnPlayText: " + loc ("play", 11) + "\n", Play.Screen);
		}

		[Fact]
		public void SkinsAreBrowsedBoughtWithMoneySelectedAndStoreSkinsDeclined ()
		{
			Play.Fresh ();
			// Browsing starts at the selected skin, Soldier, so Next shows Hunter at 500 and puts
			// it on the lobby character.
			Click ("UIMain/btnShop", "UIShop/btnSkins", "UISkins/btnNext");
			Assert.Contains (Skins + "textSkin: Hunter\n", Play.Screen);
			Assert.Contains (Skins + "btnBuySkin/textPrice: 500\n", Play.Screen);
			Assert.True (Play.Active (Lobby + "Hunter"));
			Click ("UISkins/btnBuySkin");
			Assert.Contains ("UIMessageConfirmBuy/title: BUY HUNTER SKIN?\n", Play.Screen);
			Assert.Contains ("UIMessageConfirmBuy/priceText: 500\n", Play.Screen);
			Click ("UIMessageConfirmBuy/btnYes");
			// 1000 - 500 = 500, and the bought skin becomes selected.
			Money (500);
			Assert.Equal ("Hunter", Boot.Data.Profile.skin);
			Click ("UIMenuBack/btnBack");
			Assert.True (Boot.Data.Profile.HasSkin ("Hunter") && Play.Active (Lobby + "Hunter"));
			Click ("UIMain/btnShop", "UIShop/btnSkins", "UISkins/btnNext", "UISkins/btnBuySkin");
			// Ranger costs 3000, more than the 500 left.
			Assert.Contains ("UIMessageBox/message: You need 3000 to buy Ranger skin\n", Play.Screen);
			Click ("UIMessageBox/btnClose", "UISkins/btnPrev", "UISkins/btnPrev", "UISkins/btnPrev");
			// Three steps back from Ranger reach a skin sold by the store with a rouble price.
			// Buying it fails there, and Villain is not granted.
			Assert.Contains (Skins + "btnBuySkin/textPrice: 229 РУБ\n", Play.Screen);
			Click ("UISkins/btnBuySkin");
			Assert.Contains ("OnPurchaseFailed: FAIL. Product: 'skin_3'", Play.Log);
			Assert.False (Boot.Data.Profile.HasSkin ("Villain"));
			Click ("UISkins/btnNext");
			// Next returns to Soldier, which is owned, so the button offers SELECT. Selecting it
			// costs nothing.
			Assert.Contains (Skins + "btnBuySkin/textBuySelect: SELECT\n", Play.Screen);
			Click ("UISkins/btnBuySkin");
			Assert.Equal ("Soldier", Boot.Data.Profile.skin);
			Assert.True (Play.Active (Lobby + "Soldier"));
			Money (500);
			Click ("UIShop/btnSkins", "UISkins/btnPrev", "UIMenuBack/btnBack", "UIShop/btnSkins", "UISkins/btnNext");
			Assert.Contains (Skins + "textSkin: Hunter\n", Play.Screen);	// browsing starts again at the selected skin
		}

		[Fact]
		public void ABoughtSlotIsUnlockedAndKeptForTheNextMatch ()
		{
			Play.Fresh ();
			// Set after the start so the slot screen treats slots 0 and 1 as owned by every
			// profile.
			Boot.Data.Game.defaultSlots = new List<int> { 0, 1 };	// slots that every profile has
			Click ("UIMain/btnShop", "UIShop/btnSlots", "slot/Slots2/BuyButton");
			Assert.Contains ("UIMessageConfirmBuy/priceText: 300\n", Play.Screen);
			Click ("UIMessageConfirmBuy/btnYes");
			// Slot 2 costs 300: 1000 - 300 = 700. Slot 4 costs 1000, more than what is left.
			Money (700);
			Assert.DoesNotContain ("Slots2/LockLayer", Play.Screen);
			Click ("slot/Slots4/BuyButton");
			Assert.Contains ("UIMessageBox/message: You need 1000 to buy slot\n", Play.Screen);
			Play.Start ();
			Click ("UIMain/btnShop", "UIShop/btnSlots");
			Assert.DoesNotContain ("Slots2/LockLayer", Play.Screen);
			// After the restart, slot 2 stays unlocked and slot 3 still shows its price.
			Assert.Contains ("Slots3/LockLayer/PriceText: 600\n", Play.Screen);
			Assert.True (Boot.Data.Profile.HasSlot (2));	// what Character applies to the own player's slots
		}

		[Fact]
		public void RadiosAreBoughtUntilTheMoneyRunsOut ()
		{
			Play.Fresh ();
			// Declining in the radio dialog buys nothing; a fresh profile shows one radio.
			Click ("UIMain/btnShop", "UIShop/btnBuyRadio", "UIRadio/btnNo");
			Assert.Contains (Shop + "btnBuyRadio/textRadios: 1\n", Play.Screen);
			for (int i = 1; i <= 5; i++) {
				Click ("UIShop/btnBuyRadio", "UIRadio/btnYes", "UIMessageConfirmBuy/btnYes");
				Assert.Contains (Shop + "btnBuyRadio/textRadios: " + (1 + i) + "\n", Play.Screen);
				// Five radios at 200 each: 1000 - 200 * 5 = 0 left and 6 radios. A sixth attempt
				// only shows the price.
				Money (1000 - 200 * i);
			}
			Click ("UIShop/btnBuyRadio", "UIRadio/btnYes");
			Assert.Contains ("UIMessageBox/message: A radio costs 200\n", Play.Screen);
			Play.Start ();
			Assert.Equal (6, (int)Boot.Data.Profile.radios);
		}

		[Fact]
		public void CashPacksAreDeclinedByTheStoreAndGrantedWhenPaid ()
		{
			Play.Fresh ();
			Click ("UIMain/btnShop", "UIShop/btnCashShop");
			// The store declines every pack, so the money stays at 1000.
			for (int i = 1; i <= 5; i++) {
				Click ("UICashShop/money_pack_" + i);
				Assert.Contains ("OnPurchaseFailed: FAIL. Product: 'money_pack_" + i + "', PurchaseFailureReason: PaymentDeclined", Play.Log);
			}
			Money (1000);
			var store = Boot.Get<UIShop> ().GetComponent<Purchaser> ();
			// Calling ProcessPurchase directly grants pack 1: 1000 becomes 1710. It also reports
			// the purchase to AppsFlyer.
			store.ProcessPurchase (new PurchaseEventArgs (new Product ("money_pack_1")));
			Money (1710);
			Assert.Contains ("AppsFlyer: trackRichEvent af_purchase af_currency=USD", Play.Log);
			Click ("UIMenuBack/btnBack", "UIShop/btnSkins", "UISkins/btnPrev", "UISkins/btnPrev", "UISkins/btnPrev", "UISkins/btnBuySkin");
			Assert.Contains ("OnPurchaseFailed: FAIL. Product: 'skin_1'", Play.Log);
			// The store product skin_1 grants and selects Criminal, and the shop screen is shown
			// again.
			store.ProcessPurchase (new PurchaseEventArgs (new Product ("skin_1")));
			Assert.Equal ("Criminal", Boot.Data.Profile.skin);
			Assert.True (Play.Active (Lobby + "Criminal"));
			Assert.Contains (Shop + "btnSkins", Play.Screen);
		}

		[Fact]
		public void FreeCashPlaysARewardedAdAndShowsTheAmount ()
		{
			Play.Fresh ();
			Click ("UIMenuMoney/adsButton");
			Assert.Contains ("Ad shown: rewardedVideo", Play.Log);
			Money (1000 + Boot.Data.Game.adRewardMoney);
			Assert.Contains ("UIFreeCashMessage/moneyText: " + Boot.Data.Game.adRewardMoney + "\n", Play.Screen);
			Click ("UIFreeCashMessage/btnClose");
			Assert.DoesNotContain ("UIFreeCashMessage", Play.Screen);
		}

		[Fact]
		public void EveryFifthMenuLoadPlaysTheVideoAd ()
		{
			Play.Fresh ();
			// Fresh is the first menu load and four restarts make five. Only the fifth shows the
			// video. The sixth does not, and the counter is then 1.
			for (int i = 2; i <= 5; i++) {
				Assert.DoesNotContain ("Ad shown: video", Play.Log);
				Play.Start ();
			}
			Assert.Contains ("Ad shown: video", Play.Log);
			Play.Start ();
			Assert.DoesNotContain ("Ad shown: video", Play.Log);
			Assert.Equal (1, Settings.Inst.AdShows.Int);
		}

		[Fact]
		public void AnalyticsForwardsToUnityThenAppsFlyerAndFlushesOnMenuLoad ()
		{
			Play.Fresh ();
			Assert.Contains ("AppsFlyer: init", Play.Log);
			Assert.Contains ("UnityAnalytics: FlushEvents", Play.Log);
			Boot.Analytics.Event ("menu_test", "p");
			// EndsWith checks that Unity Analytics receives the event before AppsFlyer, and that
			// both lines come last.
			Assert.EndsWith ("UnityAnalytics: CustomEvent menu_test param=p\nAppsFlyer: trackEvent menu_test p\n", Play.Log);
			Play.Start ();
			Assert.Contains ("UnityAnalytics: FlushEvents", Play.Log);
		}
	}
}
