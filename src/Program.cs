using System;
using System.IO;
using VisionRiders.OFE;
using VisionRiders.OFE.Data;
using VisionRiders.OFE.Graphics;
using VisionRiders.OFE.Input;
using CalveVan.Audio;
using CalveVan.BattleSystem;
using CalveVan.Characters;
using CalveVan.Emulation;
using CalveVan.Extras;
using CalveVan.Items;
using CalveVan.Maps;
using CalveVan.Scripting;
using CalveVan.Title;

namespace CalveVan {

	public static class Program {


		/// <summary>
		/// The interface strings, by section.
		/// </summary>
		public static DataTree Strings { get; private set; }

		/// <summary>
		/// The game's tile sheet.
		/// </summary>
		public static Texture Tiles { get; private set; }


		public static void Main(string[] args) {

			Start();

			Core.Run(Update);

		}


		/// <summary>
		/// Everything before the loop, ending on the loading screen.
		/// </summary>
		public static void Start() {

			Strings = new DataTree(Path.Combine(AppContext.BaseDirectory, "Data", "Strings.json"));

			Game.Settings = Settings.Load();
			HotKey.Up = Game.Settings.Up;
			HotKey.Down = Game.Settings.Down;
			HotKey.Left = Game.Settings.Left;
			HotKey.Right = Game.Settings.Right;
			HotKey.Select = Game.Settings.Select;
			HotKey.Cancel = Game.Settings.Cancel;
			HotKey.Mode = Game.Settings.Mode;
			HotKey.Pause = Game.Settings.Pause;

			Emulator.Init();
			Tiles = new Texture();
			Tiles.LoadFromFile("Graphics//Tiles");
			Emulator.MountTileSet(Tiles);
			VreLogo.Tiles = new Texture();
			VreLogo.Tiles.LoadFromFile("Graphics//VreLogo");

			LoadingScreen.InitResources();

			Sound.Init();
			Music.Init();
			Game.Settings.Apply();

			Script.Init();
			Switch.Init();
			Party.Init();
			Item.Init();
			Spell.Init();
			StatusEffect.Init();
			EnemyType.Init();
			EnemyGroup.Init();
			Character.Init();
			NPC.Init();
			Location.Init();
			Achievements.Init();
			Tile.Init();
			Map.Load("Maps");

			Game.Init();

			LoadingScreen.IsEverythingQueued = true;
			new LoadingScreen().Set();

		}


		/// <summary>
		/// The screen current at the end of the last update: the one that reads the next update's keys.
		/// </summary>
		static AppState updated;


		/// <summary>
		/// The program's own work in each update, after the current screen's.
		/// </summary>
		public static void Update() {

			Game.Update();

			// The map editor's keys are its own, also in the update in which its Escape leaves it.
			bool wasEditing = AppState.Current is Editor || updated is Editor;
			updated = AppState.Current;
			if (wasEditing)
				return;

			if (Keyboard.Pressed(HotKey.Exit))
				Core.Shutdown();

			if (Keyboard.Pressed(HotKey.Fullscreen))
				Display.SetFullScreen(!Display.IsFullScreen);

			if (Keyboard.Pressed(HotKey.Reset))
				new TitleScreen().Set();

			if (Keyboard.Pressed(HotKey.ToggleFilters))
				Emulator.ToggleFilters();

			if (Keyboard.Pressed(HotKey.MusicToggle)) {
				if (Music.IsEnabled)
					Music.Disable();
				else
					Music.Enable();
			}

			if (Keyboard.Pressed(HotKey.SoundToggle))
				Sound.IsEnabled = !Sound.IsEnabled;

			if (Keyboard.Pressed(HotKey.TakeScreenshot))
				Emulator.SaveScreenshot();

			if (Controls.PressedPause) {
				if (Music.IsPaused)
					Music.Resume();
				else
					Music.Pause();
			}

		}

	}

}
