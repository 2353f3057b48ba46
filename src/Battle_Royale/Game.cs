/*
 * Drives start-up and in-game purchases. Go can first fetch a minimum version from the server; it
 * then starts analytics with Unity and AppsFlyer services and, five frames later, the network
 * game. An outdated client gets a store prompt, and a failed request offers a retry. OnSpawn
 * caches the Boot singletons, and InitLocalization must run before any purchase so the message
 * texts are set. Money is taken only after the player confirms in the dialog.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Battle_Royale
{
	public class Game : BaseObj
	{
		private Data data;
		private Profile profile;
		private GameData gameData;

		private UIRoot uiRoot;
		private UIMessageBox messageBox;
		private UIMessageConfirmBuy messageConfirmBuy;

		private NetGame netGame;
		private Analytics analytics;

		private string radioTextNotEnough;
		private string radioHeaderEnough;
		private string tryBuyHeader;
		private string tryBuyTextNotEnough;
		private string tryBuyHeaderNotEnough;

		private HttpConnection http;

		protected override void OnSpawn()
		{
			data = Boot.Data;
			profile = data.Profile;
			gameData = data.Game;

			uiRoot = Boot.UIRoot;
			messageBox = uiRoot.MessageBox;
			messageConfirmBuy = uiRoot.MessageConfirmBuy;

			netGame = Boot.NetGame;
			analytics = Boot.Analytics;
			http = new HttpConnection(Boot.Starter.versionServerUrl);
		}

		public void InitLocalization(
			string locRadioTextNotEnough,
			string locRadioHeaderEnough,
			string locTryBuyHeaderNotEnough,
			string locTryBuyTextNotEnough,
			string locTryBuyHeader)
		{
			radioTextNotEnough = locRadioTextNotEnough;
			radioHeaderEnough = locRadioHeaderEnough;
			tryBuyHeaderNotEnough = locTryBuyHeaderNotEnough;
			tryBuyTextNotEnough = locTryBuyTextNotEnough;
			tryBuyHeader = locTryBuyHeader;
		}

		public void Go(bool checkVersion)
		{
			if (!checkVersion)
			{
				analytics.Init();
				analytics.AddService(Boot.Create<UnityAnalyticsService>());
				analytics.AddService(Boot.Create<AppsFlyerAnalyticsService>());

				Boot.WaitFrames(5, delegate
				{
					netGame.Go();
				});

				return;
			}

			http.SendGet("version/online", string.Empty, string.Empty,
				delegate(DownloadHandler dh)
				{
					if (IsVersionAllowed(dh.text))
					{
						analytics.Init();
						analytics.AddService(Boot.Create<UnityAnalyticsService>());
						analytics.AddService(Boot.Create<AppsFlyerAnalyticsService>());

						Boot.WaitFrames(5, delegate
						{
							netGame.Go();
						});

					}
					else
					{
						Boot.UIRoot.MessageBox.ShowMessage("Обновление", "Данная версия клиента устарела. Пожалуйста скачайте новую версию с магазина.", () =>
						{
							Application.OpenURL("https://play.google.com/store/apps/details?id=com.zalrarel.BattleGroundRoyale");
						});
					}

				},
				errorStr =>
				{
					Boot.UIRoot.MessageBox.ShowMessage("Ошибка подключения", "Проверьте наличие интернета и попробуйте еще раз", () =>
					{
						// Closing the error box reruns the whole check, so a lost connection loops
						// until a request succeeds.
						Go(true);
					});
				});
		}

		/// <summary>
		/// Compares major, minor and patch in order and stops at the first part that differs. For
		/// current 1.4.2 and minimum 1.5.0, minor 4 &lt; 5 gives false; 2.0.0 passes because its
		/// major is higher. Both strings need at least three integer parts, extra parts are
		/// ignored, and int.Parse throws on anything else.
		/// </summary>
		private bool IsVersionAllowed(string minAllowed)
		{
			var curArr = Application.version.Split('.');
			var minArr = minAllowed.Split('.');

			var cv = new[] { int.Parse(curArr[0]), int.Parse(curArr[1]), int.Parse(curArr[2]) };
			var mv = new[] { int.Parse(minArr[0]), int.Parse(minArr[1]), int.Parse(minArr[2]) };

			if (cv[0] < mv[0])
				return false;

			if (cv[0] == mv[0] && cv[1] < mv[1])
				return false;

			if (cv[0] == mv[0] && cv[1] == mv[1] && cv[2] < mv[2])
				return false;

			return true;
		}

		public void TryBuyRadio()
		{
			if (profile.money < gameData.radioPrice)
			{
				// The price fills the {0} placeholder of the localized text.
				messageBox.ShowMessage(tryBuyHeaderNotEnough, string.Format(radioTextNotEnough, gameData.radioPrice));
			}
			else
			{
				messageConfirmBuy.ShowQuestion(radioHeaderEnough, gameData.radioPrice, delegate
				{
					// Reads profile.money again when the player confirms, not the value checked
					// earlier.
					data.SetMoney(profile.money - gameData.radioPrice);
					data.SetRadios(profile.radios + 1);
					Boot.UIRoot.SetMenuShop();
				});
			}
		}

		public void TryBuy(int price, string name, Action callback)
		{
			if (profile.money < price)
			{
				// The name is appended before formatting, so the price still fills {0} of the
				// localized text.
				messageBox.ShowMessage(tryBuyHeaderNotEnough, string.Format(tryBuyTextNotEnough + " " + name, price));
			}
			else
			{
				messageConfirmBuy.ShowQuestion(tryBuyHeader + " " + name.ToUpper() + "?", price, delegate
				{
					data.SetMoney(profile.money - price);
					callback();
				});
			}
		}

		public void RadioSpawn()
		{
			// With no radios left nothing happens; otherwise one is taken from the profile before
			// NetRadioDrop is called on the own character.
			if (profile.radios <= 0)
				return;

			data.SetRadios(profile.radios - 1);
			netGame.SelfPlayer.Character.NetRadioDrop();
		}
	}
}
