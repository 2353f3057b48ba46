/*
 * Checks the Start scene: the main menu showing the profile, the minimum-version check against the
 * local server, a retry when the server cannot be reached, and persistence of profile and nick
 * across a restart. NewProfile with Start replaces Fresh where a server version other than the
 * default is needed.
 */
using UnityEngine;
using Xunit;

namespace Battle_Royale.Tests
{
	public class StartTests
	{
		const string Menu = "Boot/UIRoot/UIMain/";

		[Fact]
		public void StartShowsTheMainMenuWithTheProfile ()
		{
			Play.Fresh ();
			string screen = Play.Screen;
			Assert.Contains (Menu + "inputNick [input]: " + Boot.Data.Profile.nick, screen);
			Assert.Contains (Menu + "btnPlay [button]", screen);
			Assert.Contains (Menu + "btnShop [button]", screen);
			Assert.Contains (Menu + "btnSettings [button]", screen);
			Assert.Contains ("UIMenuMoney/textMoney: " + Boot.Data.Game.startProfile.money, screen);
			Assert.DoesNotContain ("Error:", Play.Log);	// a first start warns that it has no profile file yet
		}

		[Fact]
		public void NewerServerMinimumAsksForAnUpdateThatOpensTheStore ()
		{
			Play.NewProfile ();
			// A minimum of 99.0.0 triggers the update message instead of the menu. Closing the
			// message opens the store page.
			Play.Start (2f, "99.0.0");
			Assert.Contains ("Обновление", Play.Screen);
			Assert.DoesNotContain (Menu + "btnPlay [button]", Play.Screen);
			Play.Do ("click Boot/UIRoot/UIMessageBox/btnClose");
			Assert.Contains ("OpenURL: https://play.google.com/store/apps/details?id=", Play.Log);
		}

		[Fact]
		public void UnreachableServerOffersARetry ()
		{
			Play.NewProfile ();
			// Null starts no server, so a connection error appears. Once a server runs, closing
			// the message retries and reaches the menu.
			Play.Start (2f, null);
			Assert.Contains ("Ошибка подключения", Play.Screen);
			Play.Server ("1.0.0");
			Play.Do ("click Boot/UIRoot/UIMessageBox/btnClose", "wait 2");
			Assert.Contains (Menu + "btnPlay [button]", Play.Screen);
		}

		[Fact]
		public void ProfileAndNickSurviveARestart ()
		{
			Play.Fresh ();
			var guid = Boot.Data.Profile.guid;
			// Money is set directly and the nick is typed. Both, along with the guid, must survive
			// the restart.
			Boot.Data.SetMoney (1234);
			Play.Do ("type " + Menu + "inputNick Rambo", "wait 0.5");
			Assert.Equal ("Rambo", PhotonNetwork.playerName);	// the nick the match shows
			Play.Start ();
			Assert.Equal (guid, Boot.Data.Profile.guid);
			Assert.Contains ("UIMenuMoney/textMoney: 1234", Play.Screen);
			Assert.Contains (Menu + "inputNick [input]: Rambo", Play.Screen);
		}
	}
}
