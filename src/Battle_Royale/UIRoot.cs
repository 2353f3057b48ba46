/*
 * Owns every UI panel and decides which ones are visible from three states: a top-level mode
 * (black, menu or game), a menu page and a game phase, plus a separate paused flag. Init creates
 * the panels, wires the menu, shop, radio and pause buttons to the state setters, and ends on the
 * black screen. Each Set method writes all three states together and calls UpdateState, which
 * recomputes every panel's visibility from scratch. Init must run before any Set call, since
 * UpdateState uses every panel field.
 */
using UnityEngine;

namespace Battle_Royale
{
	public class UIRoot : BaseObj
	{
		public enum MainState
		{
			Unknown,
			Black,
			Menu,
			Game,
		}

		enum MenuState
		{
			Unknown,
			Main,
			Skins,
			Slots,
			Scene,
			Shop,
			CashShop,
			Settings,
			Radio,
		}

		enum GameState
		{
			Unknown,
			Wait,
			Chopper,
			Drop,
			Parachute,
			Battle,
			Car,
			Observer
		}

		private Canvas canvas;

		private UIRotate rotate;
		private UIStick stick;
		private UIMain main;
		private UISkins skins;
		private UISlots slots;
		private UIMenuMoney menuMoney;
		private UIMenuBack menuBack;
		private UIIndicators indicators;
        private UIGameLog gameLog;
        private UIMatch match;
		private UIPlayer player;
		private UIEquipment equipment;
		private UIBattle battle;

		private UIPause pause;

		private UIMessageBox messageBox;
		private UIMessageConfirmBuy messageConfirmBuy;
		private UIFreeCashMessage messageFreeCash;

		private UIDefeat defeat;
		private UIVictory victory;
		private UIReady ready;
		private UIStats stats;
		
		private UIBlack black;
		private UIShop shop;
		private UICashShop cashShop;
		private UIRadio radioShop;
		private UISettings settings;

		/// <summary>
		/// Kept apart from the three states: no state setter resets it, so it clears only through
		/// Init or the unpause paths, which include a confirmed quit.
		/// </summary>
		private bool paused = false;

		/// <summary>
		/// All three start as Unknown until the SetBlack call at the end of Init replaces them.
		/// </summary>
		private MainState mainState = MainState.Unknown;
		private MenuState menuState = MenuState.Unknown;
		private GameState gameState = GameState.Unknown;

		private bool inited = false;

		public UIRotate         Rotate { get { return rotate; } }
		public UIStick          Stick { get { return stick; } }
		public UIIndicators     Indicators { get { return indicators; } }
        public UIGameLog        GameLog { get { return gameLog; } }
		public UIMatch          Match { get { return match; } }
		public UIPlayer         Player { get { return player; } }
		public UIEquipment      Equipment { get { return equipment; } }
		public UIBattle         Battle { get { return battle; } }
		public UIDefeat         Defeat { get { return defeat; } }
		public UIVictory        Victory { get { return victory; } }
		public UIReady          Ready { get { return ready; } }
		public UIStats          Stats { get { return stats; } }
		public UISkins          Skins { get { return skins; } }
		public UIPause          Pause { get { return pause; } }
		public UIMessageBox     MessageBox { get { return messageBox; } }
		public UIMessageConfirmBuy     MessageConfirmBuy { get { return messageConfirmBuy; } }
		public UIFreeCashMessage     MessageFreeCash { get { return messageFreeCash; } }
		
		public bool             Paused { get { return paused; } }
		public Canvas           Canvas { get { return canvas; } }
		public MainState        GetMainState { get { return mainState; } }

		public void Init()
		{
			canvas = GetComponent<Canvas>();

			rotate = Boot.Create<UIRotate>(transform);
			stick = Boot.Create<UIStick>(transform);
			main = Boot.Create<UIMain>(transform);
			shop = Boot.Create<UIShop>(transform);
			cashShop = Boot.Create<UICashShop>(transform);
			skins = Boot.Create<UISkins>(transform);
			slots = Boot.Create<UISlots>(transform);
			radioShop = Boot.Create<UIRadio>(transform);
			settings = Boot.Create<UISettings>(transform);
			menuMoney = Boot.Create<UIMenuMoney>(transform);
			menuBack = Boot.Create<UIMenuBack>(transform);
			indicators = Boot.Create<UIIndicators>(transform);

			Boot.PreSpawn<UIEnemy>();
			Boot.PreSpawn<UIGetIn>();
			Boot.PreSpawn<UICarInfo>();

			gameLog = Boot.Create<UIGameLog>(transform);
			match = Boot.Create<UIMatch>(transform);
			player = Boot.Create<UIPlayer>(transform);
			equipment = Boot.Create<UIEquipment>(transform);
			battle = Boot.Create<UIBattle>(transform);
			pause = Boot.Create<UIPause>(transform);
			defeat = Boot.Create<UIDefeat>(transform);
			victory = Boot.Create<UIVictory>(transform);
			ready = Boot.Create<UIReady>(transform);
			stats = Boot.Create<UIStats>(transform);

			black = Boot.Create<UIBlack>(transform);

			paused = false;

			messageConfirmBuy = Boot.Create<UIMessageConfirmBuy>(transform);
            messageFreeCash = Boot.Create<UIFreeCashMessage>(transform);
            messageBox = Boot.Create<UIMessageBox>(transform);

			// MAIN
			main.BtnPlay.OnClick += OnBtnPlay;
			main.BtnSkip.OnClick += OnBtnSkip;

			main.BtnShop.OnClick += OnBtnShop;
			main.BtnSettings.OnClick += OnBtnSettings;

			shop.BtnCashShop.OnClick += OnBtnCashShop;

			shop.BtnSkins.OnClick += OnBtnSkins;

			shop.BtnSlots.OnClick += OnBtnSlots;

            //buy radio
            shop.BtnBuyRadio.OnClick += (ButtonAdvanced button) => { SetMenuRadio(); };

            radioShop.BtnNo.OnClick += (ButtonAdvanced button) => { SetMenuShop(); };

            radioShop.BtnYes.OnClick += (ButtonAdvanced button) => 
            { 
                Boot.Game.TryBuyRadio();
            };

            battle.BtnRadio.OnClick += (ButtonAdvanced button) => { Boot.Game.RadioSpawn(); };
            
            menuBack.BtnBack.OnClick += OnBtnBack;

			// PAUSE
			pause.BtnPause.OnClick += OnBtnPause;
			pause.BtnUnpause.OnClick += OnBtnUnpause;
            pause.BtnQuit.OnClick += OnBtnQuit;

            // Choosing a skin acts like pressing Back. Because OnBtnBack switches on menuState,
            // this returns to the shop from the Skins page and throws on pages that have no Back
            // case.
            skins.OnSkinSelected += () => { OnBtnBack(null); };

			// This SetBlack runs the first UpdateState, which gives every newly created panel its
			// starting visibility.
			SetBlack();

            inited = true;
		}

		/// <summary>
		/// Going offline forces the main menu before the main panel is told. Going back online only
		/// updates the main panel and leaves the page unchanged.
		/// </summary>
		public void SetOffline(bool val)
		{
			if (val)
				SetMenuMain();

			main.SetOffline(val);
		}

		public void SetBlack()
		{
			mainState  = MainState.Black;
			menuState = MenuState.Unknown;
			gameState = GameState.Unknown;

			UpdateState();
		}
		public void SetMenuMain()
		{
			// This check must come before menuState is overwritten: leaving the Skins page
			// refreshes the lobby character with the skin saved in the profile.
			if (menuState == MenuState.Skins)
				Boot.MapMenu.UpdateSkin(Boot.Data.Profile.skin);

			mainState = MainState.Menu;
			menuState = MenuState.Main;
			gameState = GameState.Unknown;

			UpdateState();
		}
		public void SetMenuShop()
		{
			mainState = MainState.Menu;
			menuState = MenuState.Shop;
			gameState = GameState.Unknown;

			UpdateState();
		}
		public void SetMenuCashShop()
		{
			mainState = MainState.Menu;
			menuState = MenuState.CashShop;
			gameState = GameState.Unknown;

			UpdateState();
		}
		public void SetMenuSettings()
		{
			mainState = MainState.Menu;
			menuState = MenuState.Settings;
			gameState = GameState.Unknown;

			UpdateState();
		}
		public void SetMenuSkins()
		{
			mainState = MainState.Menu;
			menuState = MenuState.Skins;
			gameState = GameState.Unknown;

			UpdateState();
        }
		public void SetMenuSlots()
		{
			mainState = MainState.Menu;
			menuState = MenuState.Slots;
			gameState = GameState.Unknown;

			UpdateState();
        }
        public void SetMenuRadio()
		{
			mainState = MainState.Menu;
			menuState = MenuState.Radio;
			gameState = GameState.Unknown;

			UpdateState();
		}
		public void SetMenuScene()
		{
			mainState = MainState.Menu;
			menuState = MenuState.Scene;
			gameState = GameState.Unknown;

			UpdateState();
		}

		/// <summary>
		/// Each game phase setter clears menuState, so no menu page panel stays visible during
		/// play.
		/// </summary>
		public void SetWait()
		{
			mainState = MainState.Game;
			menuState = MenuState.Unknown;
			gameState = GameState.Wait;

			UpdateState();
		}
		public void SetChopper()
		{
			mainState = MainState.Game;
			menuState = MenuState.Unknown;
			gameState = GameState.Chopper;

			UpdateState();
		}
		public void SetDrop()
		{
			mainState = MainState.Game;
			menuState = MenuState.Unknown;
			gameState = GameState.Drop;

			UpdateState();
		}
		public void SetParachute()
		{
			mainState = MainState.Game;
			menuState = MenuState.Unknown;
			gameState = GameState.Parachute;

			UpdateState();
		}

		public void SetBattle()
		{
			mainState = MainState.Game;
			menuState = MenuState.Unknown;
			gameState = GameState.Battle;

			UpdateState();
		}

		public void SetCar()
		{
			mainState = MainState.Game;
			menuState = MenuState.Unknown;
			gameState = GameState.Car;

			UpdateState();
		}
		public void SetObserver()
		{
			mainState = MainState.Game;
			menuState = MenuState.Unknown;
			gameState = GameState.Observer;

			UpdateState();
		}

		private void SetPaused()
		{
			paused = true;

			UpdateState();
		}
		private void SetUnpaused()
		{
			paused = false;

			UpdateState();
		}

		void OnBtnPause(ButtonAdvanced btn)
		{
			paused = true;

			UpdateState();
		}
		void OnBtnUnpause(ButtonAdvanced btn)
		{
            paused = false;

			UpdateState();
		}

        /// <summary>
        /// On confirmation, the game unpauses first, because paused otherwise outlives the match,
        /// and then leaves.
        /// </summary>
        private void OnBtnQuit(ButtonAdvanced btn)
        {
            messageBox.ShowQuestion("DO YOU WANT TO QUIT?", string.Empty, () => { OnBtnUnpause(null); LeaveGame(); }, null);
        }

        /// <summary>
        /// Switches to black at once and delays the network leave by one frame through
        /// Boot.WaitFrames, so the black state is already applied when leaving begins.
        /// </summary>
        public void LeaveGame()
        {
            Boot.UIRoot.SetBlack();
            
            Boot.WaitFrames(1, () => { Boot.NetGame.Leave(); });
        }

		void OnBtnSkins(ButtonAdvanced btn)
		{
			SetMenuSkins();
		}

		void OnBtnSlots(ButtonAdvanced btn)
		{
			SetMenuSlots();
		}

		void OnBtnShop(ButtonAdvanced btn)
		{
			SetMenuShop();
		}

		void OnBtnCashShop(ButtonAdvanced btn)
		{
			SetMenuCashShop();
		}

		void OnBtnSettings(ButtonAdvanced btn)
		{
			SetMenuSettings();
		}

        void OnBtnRadioShop(ButtonAdvanced btn)
		{
			SetMenuSettings();
		}

        /// <summary>
        /// Skins, Slots, CashShop and Radio go back to Shop, while Shop and Settings go back to
        /// Main. Main and Scene have no case and throw, and on those pages UpdateState hides the
        /// back bar.
        /// </summary>
        void OnBtnBack(ButtonAdvanced btn)
		{
			switch (menuState)
			{
				case MenuState.Skins:
					skins.SelectedSkin();
                    SetMenuShop();
					break;
                case MenuState.Slots:
					SetMenuShop();
					break;
				case MenuState.Shop:
					SetMenuMain();
					break;
				case MenuState.CashShop:
					SetMenuShop();
					break;
				case MenuState.Settings:
					SetMenuMain();
					break;
                case MenuState.Radio:
					SetMenuShop();
					break;
                default:
					throw new UnityException("Unsupported Menu Back State " + menuState);
			}
		}

		/// <summary>
		/// Play enters the Scene page (main panel with the Skip button, no money or back bar) and
		/// starts a random lobby scene, passing StartGame as its callback. The as-cast yields null
		/// if the menu map is not a MapLobby, and the call below would then throw.
		/// </summary>
		void OnBtnPlay(ButtonAdvanced btn)
		{
			var menu = Boot.MapMenu as MapLobby;
			Boot.UIRoot.SetMenuScene();
			menu.StartRandomScene(()=> Boot.NetGame.StartGame());
		}

		/// <summary>
		/// Skip starts the game at once, without waiting for the scene callback.
		/// </summary>
		void OnBtnSkip(ButtonAdvanced btn)
		{
			Boot.NetGame.StartGame();
		}

		/// <summary>
		/// Example: Game, Battle and unpaused enable rotate, stick, indicators, the game log,
		/// match, player, equipment, battle in battle mode and the pause panel, and disable the
		/// menu panels and black. Pausing then disables only rotate and stick and shows the pause
		/// overlay.
		/// </summary>
		void UpdateState()
		{
			rotate.SetEnabled(mainState == MainState.Game && paused == false);
			stick.SetEnabled(mainState == MainState.Game && paused == false);

			// Because && binds tighter than ||, the Scene page enables the main panel whatever
			// mainState is. SetMenuScene always pairs Scene with Menu, so the outcome is the same.
			main.SetEnabled(mainState == MainState.Menu && menuState == MenuState.Main || menuState == MenuState.Scene);
			main.SetSkip(mainState == MainState.Menu && menuState == MenuState.Scene);

			shop.SetEnabled(mainState == MainState.Menu && menuState == MenuState.Shop);
			
			skins.SetEnabled(mainState == MainState.Menu && menuState == MenuState.Skins);

            slots.SetEnabled(mainState == MainState.Menu && menuState == MenuState.Slots);
			
			// The money bar shows on every menu page except Scene. The back bar also hides on
			// Main, where OnBtnBack has no case.
			menuMoney.SetEnabled(mainState == MainState.Menu && menuState != MenuState.Scene);
			menuBack.SetEnabled(mainState == MainState.Menu && menuState != MenuState.Main && menuState != MenuState.Scene);

			indicators.SetEnabled(mainState == MainState.Game);
            gameLog.SetEnabled(mainState == MainState.Game);
            match.SetEnabled(mainState == MainState.Game);
            // Observer mode hides the player panel but keeps the indicator, log, match and battle
            // panels, and equipment shows only in the Battle phase.
            player.SetEnabled(mainState == MainState.Game && gameState != GameState.Observer);
			equipment.SetEnabled(mainState == MainState.Game && gameState == GameState.Battle);
			battle.SetEnabled(mainState == MainState.Game);
            battle.SetBattle(gameState == GameState.Battle);
            battle.SetParachute(gameState == GameState.Parachute);
            battle.SetCar(gameState == GameState.Car);
            
            pause.SetEnabled(mainState == MainState.Game);
            pause.SetPaused(paused);

            shop.SetEnabled(mainState == MainState.Menu && menuState == MenuState.Shop);
            cashShop.SetEnabled(mainState == MainState.Menu && menuState == MenuState.CashShop);
            
            black.SetEnabled(mainState == MainState.Black);

            settings.SetEnabled(mainState == MainState.Menu && menuState == MenuState.Settings);
            radioShop.SetEnabled(mainState == MainState.Menu && menuState == MenuState.Radio);
		}
	}
}
