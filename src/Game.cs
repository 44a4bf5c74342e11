/*
 * Keeps the game's global state in static fields and runs its lifecycle. Init creates shared
 * objects, and Rewind puts a save and the party, characters, switches and chests into new-game
 * values. Begin copies a save slot into these globals, then either plays the opening or places the
 * party on the map. Update runs every logic tick to advance the animation timer, add up playtime,
 * and apply screen shake and flash.
 */
using System;
using CalveVan.Emulation;
using VisionRiders.OFE;
using VisionRiders.OFE.Graphics;
using CalveVan.Audio;
using CalveVan.BattleSystem;
using CalveVan.Characters;
using CalveVan.Extras;
using CalveVan.Items;
using CalveVan.Maps;
using CalveVan.Menus;
using CalveVan.Scripting;

namespace CalveVan {

	public static class Game {


		public static SaveGame SaveSlot;


		public static AreaMap AreaMap;

		public static StatusMenu StatusMenu;


		/// <summary>
		/// Rewind sets this and the save's Progress to zero; Begin loads it from the slot.
		/// </summary>
		public static int Progress;


		public static Random RNG;


		public static TimeSpan TotalPlaytime;

		public static TimeSpan SessionPlaytime;

		/// <summary>
		/// Holds the wall-clock time of the previous Update. It stays DateTime.MinValue until the
		/// first call, and that value keeps the first tick from adding playtime.
		/// </summary>
		static DateTime lastUpdate;

		public static Records Records;


		/// <summary>
		/// This class does not assign Settings, yet Shake, Flash and Controls read it, so it must
		/// be set before they run.
		/// </summary>
		public static Settings Settings;

		public static Difficulty Difficulty;

		public static GrowthSpeed GrowthSpeed;


		public static void Init() {

			Debug.Log("Beginning game initialization...");


			AreaMap = new AreaMap();

			StatusMenu = new StatusMenu();


			RNG = new Random();


			// Builds the menu pointer as a 2 by 1 sprite map with tiles (7,3) and (8,3), both
			// unflipped.
			Menu.Pointer = SpriteMap.Make(2, 1, new int[] { 7, 3, 0, 8, 3, 0 });

		}


		/// <summary>
		/// Setting data.Initial here makes a later Begin on the same slot play the opening instead
		/// of loading the map.
		/// </summary>
		public static void Rewind(SaveGame data) {

			TotalPlaytime = TimeSpan.FromSeconds(0);

			Records = new Records();


			Party.Map = new CoordInt(5, 12);
			Party.MapPosition = new CoordInt(7, 6);
			Party.DesertPosition = CoordInt.Zero;


			Switch.FlushAll();


			data.Initial = true;

			data.Deleted = false;

			data.Complete = false;

			data.Progress = 0;

			Progress = 0;

			Difficulty = Difficulty.Moderate;

			GrowthSpeed = GrowthSpeed.Normal;


			Party.Money = 0;

			Party.Loot = 0;

			Party.Facing = (int)Direction.North;

			// The party has three slots, and a new game fills only the first one.
			Party.Members[0] = Character.Hero;
			Party.Members[1] = null;
			Party.Members[2] = null;

			Party.Inventory = new Inventory();

			Party.StolenInventory = new Inventory();

			Party.ChiefBoost = 0;

			Party.Rest = 0;

			Party.ResetNotes();


			Party.ReturnToSector = new CoordInt(-1);


			Party.SafePointSector = new CoordInt(10, 8);
			Party.SafePointTile = new CoordInt(7, 8);


			Character.Hero.Reset();
			Character.Ally.Reset();

			Character.Girl.Reset();
			Character.Boyfriend.Reset();

			Character.Rival.Reset();


			// Give the starting party their respective weapons upon
			// creating a new save:

			Character.Hero.Weapon.Assign(1);

			Character.Girl.Weapon.Item = Item.Find("HuntingSpear");
			Character.Girl.Armor.Item = Item.Find("Tunic");

			Character.Ally.Weapon.Item = Item.Find("Pistol");


			// Set all of the chests to being closed, in case some of them
			// have been opened by the player.

			Chest.CloseAll();

		}


		/// <summary>
		/// Begin needs Init to have run first, because it writes to AreaMap. It also needs
		/// Party.Inventory and StolenInventory to exist already, since only their Contents are
		/// replaced.
		/// </summary>
		public static void Begin(SaveGame slot) {

			SaveSlot = slot;


			Music.Stop();
			AreaMap.IsMusicLocked = false;


			GameOver.RetreatScript = null;


			// Load data from slot to singletons:

			Difficulty = SaveSlot.Difficulty;
			GrowthSpeed = SaveSlot.GrowthSpeed;

			SessionPlaytime = TimeSpan.Zero;

			TotalPlaytime = TimeSpan.FromTicks(SaveSlot.TimePlayed);

			Records = SaveSlot.Records;
			Progress = SaveSlot.Progress;


			Switch.Switches = SaveSlot.Switches;


			// Hand data off from savegame file to singletons:

			Character.Hero.Name = SaveSlot.HeroName;
			Character.Girl.Name = SaveSlot.GirlName;
			Character.Ally.Name = SaveSlot.AllyName;
			Character.Boyfriend.Name = SaveSlot.BoyfriendName;


			SaveGame.CopyCharacterData(SaveSlot.Hero, Character.Hero);
			SaveGame.CopyCharacterData(SaveSlot.Girl, Character.Girl);
			SaveGame.CopyCharacterData(SaveSlot.Boy, Character.Ally);
			SaveGame.CopyCharacterData(SaveSlot.Rival, Character.Rival);


			AreaMap.DisplayParty = true;

			Party.Map = SaveSlot.Map;
			Party.MapPosition = SaveSlot.Position;
			Party.DesertPosition = SaveSlot.DesertPosition;
			Party.NextEncounter = SaveSlot.NextEncounter;
			Party.Facing = SaveSlot.Facing;

			Party.BattleStartedWhileMoving = false;

			Party.Money = SaveSlot.Money;
			Party.Loot = SaveSlot.Loot;

			Party.Inventory.Contents = SaveSlot.Inventory;
			Party.StolenInventory.Contents = SaveSlot.StolenInventory;

			Party.ChiefBoost = SaveSlot.ChiefBoost;

			Party.Rest = SaveSlot.Rest;

			Party.Notes = SaveSlot.Notes;

			Party.Members[0] = Character.GetByID(SaveSlot.Member1);
			Party.Members[1] = Character.GetByID(SaveSlot.Member2);
			Party.Members[2] = Character.GetByID(SaveSlot.Member3);

			Party.ReturnToSector = SaveSlot.ReturnToSector;

			Party.ReturnToTile = SaveSlot.ReturnToTile;

			Party.SafePointSector = SaveSlot.SafePointSector;
			Party.SafePointTile = SaveSlot.SafePointTile;


			// The save does not store water walking; it is worked out again on every load from
			// whether the inventory holds WaterShoes.
			if (Party.Inventory.Contains(Item.Find("WaterShoes")))
				Party.CanWalkOnWater = true;
			else
				Party.CanWalkOnWater = false;


			// Every chest is closed first, then only the chests listed in the save are reopened.
			// Indices whose Chest.All entry is null are skipped.
			Chest.CloseAll();

			foreach (int i in SaveSlot.ChestsOpened) {
				if (Chest.All[i] != null)
					Chest.All[i].OpenWithoutGivingAnything();
			}


			// If the slot is a new save, then start playing the
			// opening narrative and begin the game from scratch:

			if (SaveSlot.Initial == true) {

				Title.Crawl.Opening();

				// Cleared so that the opening plays only once for this slot.
				SaveSlot.Initial = false;

			}


			// Otherwise, load the map:

			else {

				AreaMap.InitialSet();

			}

		}


		public static void Update() {

			Emulator.UpdateShaders();

			// Advances once per tick and is wrapped by Mather.Wrap, using loopTimerAt as the upper
			// bound.
			Timer = Mather.Wrap(Timer + 1, 0, loopTimerAt);


			// Playtime grows only while the window has focus, outside the Editor state, and after
			// the first update. lastUpdate is still refreshed on every tick, so time spent without
			// focus is never added later.
			if (
				Core.HasFocus &&

				!(AppState.Current is Editor) &&

				lastUpdate != DateTime.MinValue
			) {

				TimeSpan playtime = DateTime.Now - lastUpdate;

				TotalPlaytime += playtime;
				SessionPlaytime += playtime;

				// Once the total reaches 20 hours, this check passes on every later tick, so
				// Unlock is called again each time.
				if (TotalPlaytime >= TimeSpan.FromHours(20.0)) {
					Achievements.Time.Unlock();
				}
			}

			lastUpdate = DateTime.Now;


			if (shakeForFrames > 0) {

				shakeForFrames--;

				// Moves the centred shift of (512, 448) by a random amount from -violence to
				// +violence on each axis. For example, violence 3 gives Next(7), a value from 0 to
				// 6, and subtracting 3 gives -3 to 3.
				int shiftX = 512 + RNG.Next(shakeViolence * 2 + 1) - shakeViolence;
				int shiftY = 448 + RNG.Next(shakeViolence * 2 + 1) - shakeViolence;

				Emulator.Shift(shiftX, shiftY);

			}
			else if (!(AppState.Current is Title.Crawl)) {

				// The Title crawl has its own special effect:

				Emulator.Shift(512, 448);

			}


			if (flashForFrames > 0) {

				flashForFrames--;

				// Switches between the flash color and black every 4 ticks as the counter counts
				// down. A 12-tick flash shows the color at 11 to 8, black at 7 to 4, then the
				// color at 3 to 0.
				if ((flashForFrames / 4) % 2 == 0) {
					Emulator.SetBGColor(flashColor);
				}
				else {
					Emulator.SetBGColor(new Color8(0, 0, 0));
				}

			}
			else {

				// When the VreLogo screen is animating, it needs to control the
				// global backdrop color itself:

				if (!(AppState.Current is Title.VreLogo)) {
					Emulator.SetBGColor(new Color8(0, 0, 0));
				}

			}

		}


		/// <summary>
		/// Reads and writes SaveSlot directly, so Begin must have set a slot first.
		/// </summary>
		public static bool IsComplete {
			get { return SaveSlot.Complete; }
			set { SaveSlot.Complete = value; }
		}


		public static string String(string name, params string[] header) {
			return Program.Strings.Get(name, header);
		}


		/// <summary>
		/// Animation tick counter that Update advances; ResetAnimationTimer starts it again at 0.
		/// </summary>
		public static int Timer { get; private set; }

		public static void ResetAnimationTimer() {
			Timer = 0;
		}


		private const int loopTimerAt = 240;


		/// <summary>
		/// Does nothing when shake is turned off in settings; otherwise it replaces any shake
		/// already running. For example, 0.5 seconds at 60 updates per second lasts 30 ticks.
		/// </summary>
		public static void Shake(int violence, float seconds) {

			if (Settings.ShakeEnabled) {

				shakeViolence = violence;
				// Shake and flash are both counted in logic updates (SetLPS).
				shakeForFrames = Mather.Floor(seconds * Core.SetLPS);

			}

		}

		static int shakeViolence;

		static int shakeForFrames;


		/// <summary>
		/// Follows the same rules as Shake. The color is kept until the next enabled Flash call
		/// replaces it.
		/// </summary>
		public static void Flash(int red, int green, int blue, float seconds) {

			if (Settings.FlashEnabled) {

				flashColor = new Color8(red, green, blue);

				flashForFrames = Mather.Floor(seconds * Core.SetLPS);

			}

		}

		static int flashForFrames;

		static Color8 flashColor;


	}

}
