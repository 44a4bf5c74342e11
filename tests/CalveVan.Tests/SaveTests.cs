/*
 * Drives the save screens through keys as a player would: naming a new game, loading a saved slot,
 * deleting one with a confirmation and a backup, and finishing the game. emptySlot removes a
 * slot's file and its backup so each test starts with no save, and newGame fills and saves the
 * slot from freshly rewound game state. The tests share the game's static state and one started
 * game, which is why the assembly turns off parallel test runs.
 */
using System;
using System.IO;
using CalveVan.Characters;
using CalveVan.Items;
using CalveVan.Maps;
using CalveVan.Menus;
using CalveVan.Scripting;
using CalveVan.Title;
using VisionRiders.OFE;
using VisionRiders.OFE.Graphics;
using Xunit;

namespace CalveVan.Tests {

	public class SaveTests {

		public SaveTests() {
			// Play.Start returns at once after its first call, so every test reuses one started
			// game and one temporary user folder.
			Play.Start();
		}

		/// <summary>The slot's file, removed so that the slot starts empty.</summary>
		static SaveGame emptySlot(int number) {
			SaveGame slot = new SaveGame();
			slot.LoadFromUser("Save" + number);
			Directory.CreateDirectory(Path.GetDirectoryName(slot.PathAndFilename));
			// File.Delete ignores a missing file but throws on a missing folder, hence
			// CreateDirectory just before.
			File.Delete(slot.PathAndFilename);
			File.Delete(slot.PathAndFilename + ".backup");
			return slot;
		}

		/// <summary>A new game in the slot, saved.</summary>
		static SaveGame newGame(int number) {
			SaveGame slot = emptySlot(number);
			Game.Rewind(slot);
			slot.Initial = false;
			slot.Save();
			return slot;
		}

		[Fact]
		public void ANewGameIsNamedThenPlaysTheCrawlIntoTheOpening() {
			emptySlot(1);
			// Left by a game played earlier.
			Game.Progress = 7;
			Game.Difficulty = Difficulty.Hard;
			Game.GrowthSpeed = GrowthSpeed.Low;
			new SaveSelect().Set();
			Play.Step(20);
			Play.Keys("Enter");
			Assert.IsType<NameEntry>(AppState.Current);
			Play.Step(10);
			// The default name rubbed out: an empty name is refused.
			Play.Keys("Backspace", "Backspace", "Backspace", "Backspace", "Up", "Enter");
			Assert.IsType<NameEntry>(AppState.Current);
			// Seven letters typed, six kept.
			Play.Keys("Down", "Enter", "Enter", "Enter", "Enter", "Enter", "Enter", "Enter", "Up", "Enter");
			Assert.IsType<SaveSelect>(AppState.Current);
			Assert.Equal("HHHHHH", Character.Hero.Name);

			Play.Step(20);
			Play.Keys("Enter");
			Assert.IsType<Crawl>(AppState.Current);
			// Until returns null if AreaMap is not current within 1000 updates, so this checks
			// that the crawl leads into the opening.
			Assert.NotNull(Play.Until<AreaMap>(1000));
			Assert.True(Script.IsRunning);
			Assert.Equal(1, Game.Progress);
			Assert.Equal(Difficulty.Moderate, Game.Difficulty);
			Assert.Equal(GrowthSpeed.Normal, Game.GrowthSpeed);
			Assert.Equal(25, Party.Money);
		}

		[Fact]
		public void ASavedGameLoadsFromItsSlotAsItWas() {
			SaveGame slot = newGame(2);
			Party.Members[1] = Character.Girl;
			Character.Girl.Level = 4;
			Party.MapPosition = new CoordInt(3, 4);
			Party.Money = 123;
			Party.Inventory.AddNew(Item.Find("Tunic"));
			Switch.Throw("0x0042");
			Chest chest = Chest.GetNew();
			chest.IsOpened = true;
			Game.TotalPlaytime = TimeSpan.FromHours(25);
			slot.Save();
			// The live state is cleared, so the asserts below can pass only if loading restores
			// it.
			Game.Rewind(new SaveGame());

			new SaveSelect().Set();
			Play.Step(20);
			// The second slot's time, on row 12 from column 20: 25 hours.
			Assert.Equal(new CoordInt(3, 0), Screen.Tile(20, 12));
			Assert.Equal(new CoordInt(6, 0), Screen.Tile(21, 12));
			Play.Keys("Down", "Enter");

			Assert.IsType<AreaMap>(AppState.Current);
			Assert.Equal(new Character[] { Character.Hero, Character.Girl, null }, Party.Members);
			Assert.Equal(4, Character.Girl.Level);
			Assert.Equal(new CoordInt(3, 4), Party.MapPosition);
			Assert.Equal(123, Party.Money);
			Assert.True(Party.Inventory.Contains(Item.Find("Tunic")));
			Assert.True(Switch.Check("0x0042"));
			Assert.True(chest.IsOpened);
			// At least, because playtime keeps counting during the steps after loading.
			Assert.True(Game.TotalPlaytime >= TimeSpan.FromHours(25));
		}

		[Fact]
		public void DeleteAsksThenBacksUpAndMarksTheSlot() {
			SaveGame slot = newGame(3);
			new SaveSelect().Set();
			Play.Step(20);
			// Delete, the third slot, No.
			Play.Keys("Down", "Down", "Down", "Enter", "Up", "Enter", "Enter");
			// Reloaded from its file, so the flag shows what the menu wrote.
			slot.LoadFromUser("Save3");
			Assert.False(slot.Deleted);

			Play.Keys("Enter", "Up", "Enter");
			slot.LoadFromUser("Save3");
			Assert.True(slot.Deleted);
			Assert.True(File.Exists(slot.PathAndFilename + ".backup"));
		}

		[Fact]
		public void TheEndingSavesAndRollsTheCreditsToTheTitle() {
			// Slot 3 is shared with the delete test, but newGame empties it first, so the order of
			// tests does not matter.
			SaveGame slot = newGame(3);
			Game.Begin(slot);
			Party.Members[2] = Character.Rival;
			Scene.PreFinalBossInventory = new Inventory();
			Scene.Ending();
			Assert.IsType<Crawl>(AppState.Current);
			Assert.NotNull(Play.Until<TitleScreen>(1000));
			slot.LoadFromUser("Save3");
			Assert.True(slot.Complete);
		}

	}

}
