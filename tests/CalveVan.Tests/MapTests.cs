using CalveVan.Characters;
using CalveVan.Items;
using CalveVan.Maps;
using CalveVan.Scripting;
using VisionRiders.OFE;
using VisionRiders.OFE.Graphics;
using Xunit;

namespace CalveVan.Tests {

	public class MapTests {

		public MapTests() {
			Play.Start();
		}

		/// <summary>
		/// A blank sector with no encounters at (x, y), on which a slot begins with the party at a
		/// tile, facing up, with the chests opened that the slot names.
		/// </summary>
		static Map begin(int x, int y, int tileX, int tileY, params int[] chestsOpened) {
			Map.World[x, y] = new Map { EnemyGroupSet = 127 };
			SaveGame slot = new SaveGame();
			Game.Rewind(slot);
			slot.Initial = false;
			slot.Hero = Character.Hero;
			slot.Girl = Character.Girl;
			slot.Boy = Character.Ally;
			slot.Rival = Character.Rival;
			slot.Map = new CoordInt(x, y);
			slot.Position = new CoordInt(tileX, tileY);
			slot.Facing = 8;
			slot.ChestsOpened.AddRange(chestsOpened);
			Play.ClearLeftovers();
			Game.Begin(slot);
			Play.Step(30);
			return Map.World[x, y];
		}

		[Fact]
		public void AWallBlocksAStepAndAFloorDoesNot() {
			begin(1, 1, 7, 6).Layout[7, 5] = 1;
			Play.Keys("hold Up 10");
			Play.Step(20);
			Assert.Equal(new CoordInt(7, 6), Party.MapPosition);
			Play.Keys("hold Down 10");
			Play.Step(20);
			Assert.Equal(new CoordInt(7, 7), Party.MapPosition);
		}

		[Fact]
		public void AChestGivesItsLootOnceOpensTheWaterAndStaysOpenAfterALoad() {
			Chest chest = Chest.GetNew();
			chest.Loot = 50;
			chest.Prize = Item.Find("WaterShoes").Index;
			Map map = begin(1, 1, 7, 6);
			map.Layout[7, 5] = 66;
			map.Treasure[7, 5] = chest.Index;
			map.Layout[6, 6] = 2;
			Play.Keys("hold Left 10");
			Play.Step(20);
			Assert.Equal(new CoordInt(7, 6), Party.MapPosition);

			// Facing the chest again: the first Enter opens it, the next run its lines, the last opens it again.
			Play.Keys("hold Up 2", "Enter", "Enter", "Enter", "Enter", "Enter", "Enter", "Enter", "Enter");
			Assert.Equal(50, Party.Loot);
			Assert.Equal(1, Party.Inventory.NumberOf(Item.Find("WaterShoes")));
			Assert.True(Chest.HasBeenOpened(chest.Index));
			Play.Keys("Enter", "Enter", "Enter", "wait 20", "hold Left 10");
			Play.Step(20);
			Assert.Equal(new CoordInt(6, 6), Party.MapPosition);

			// Saved and loaded: it stays open and gives nothing more.
			Game.SaveSlot.SaveToUser("Chests");
			Game.SaveSlot.Save();
			Chest.CloseAll();
			SaveGame loaded = new SaveGame();
			loaded.LoadFromUser("Chests");
			Game.Begin(loaded);
			Play.Step(30);
			Play.Keys("hold Right 10");
			Play.Step(20);
			Play.Keys("hold Up 2", "Enter", "Enter", "Enter");
			Assert.Equal(new CoordInt(7, 6), Party.MapPosition);
			Assert.Equal(50, Party.Loot);
			Assert.True(chest.IsOpened);
		}

		[Fact]
		public void WhatTheEditorSavesIsReadBackAtTheStart() {
			begin(2, 2, 7, 6);
			Play.Keys("E");
			Assert.IsType<Editor>(AppState.Current);
			// One right: a wall, a warp, and a chest with 10 money and item 1 beside it.
			Play.Keys("Numpad6", "E", "Space", "LeftShift+W", "Numpad8", "LeftShift+T", "Plus", "RightBracket",
				"LeftControl+S", "Escape");
			Assert.Same(Game.AreaMap, AppState.Current);
			Assert.Equal(new CoordInt(8, 5), Party.MapPosition);

			Map.World[2, 2] = new Map();
			Map.Load("Maps");
			Map map = Map.World[2, 2];
			Assert.Equal(1, map.Layout[8, 6]);
			Assert.Equal(Map.Flag.Warp, map.TileFlag[8, 6]);
			Assert.Equal(66, map.Layout[8, 5]);
			Chest chest = Chest.Get(map.Treasure[8, 5]);
			Assert.Equal(10, chest.Loot);
			Assert.Equal(1, chest.Prize);
		}

		[Fact]
		public void ASectorPastedInTheEditorHasChestsOfItsOwn() {
			Chest chest = Chest.GetNew();
			chest.Loot = 10;
			chest.Prize = 1;
			Map copied = begin(2, 2, 7, 6);
			copied.Layout[7, 5] = 66;
			copied.Treasure[7, 5] = chest.Index;
			// Copy, one sector right, paste.
			Play.Keys("E", "LeftControl+C", "D", "LeftControl+V", "Escape");
			Chest pasted = Chest.Get(Map.World[3, 2].Treasure[7, 5]);
			Assert.NotSame(chest, pasted);
			Assert.Equal(10, pasted.Loot);
			Assert.Equal(1, pasted.Prize);
		}

		[Fact]
		public void RefillingASectorFreesItsChestsOrGivesEachChestTileOne() {
			Chest chest = Chest.GetNew();
			chest.Loot = 10;
			Map map = begin(2, 2, 7, 6);
			map.Layout[7, 5] = 66;
			map.Treasure[7, 5] = chest.Index;
			// The chest's tile, taken from under the cursor, over the whole sector.
			Play.Keys("E", "Numpad8", "LeftAlt", "LeftControl+LeftShift+F");
			Assert.Same(chest, Chest.Get(map.Treasure[7, 5]));
			Chest other = Chest.Get(map.Treasure[0, 0]);
			Assert.NotNull(other);
			Assert.NotSame(chest, other);
			Assert.NotSame(other, Chest.Get(map.Treasure[1, 0]));
			// A floor over it all.
			Play.Keys("Q", "LeftControl+LeftShift+F", "Escape");
			Assert.Equal(65, map.Layout[7, 5]);
			Assert.Null(Chest.Get(chest.Index));
			Assert.Null(Chest.Get(other.Index));
		}

		[Fact]
		public void AScriptTileRunsItsSectorsScriptWhenSteppedOn() {
			// Sector 4,12's script: the first visit to the magic caves throws 0x0004, talks and turns west.
			begin(4, 12, 7, 6).TileFlag[7, 5] = Map.Flag.Script;
			Play.Keys("hold Up 10");
			Play.Step(20);
			Assert.True(Switch.Check("0x0004"));
			Play.Keys("Enter", "Enter", "Enter", "Enter");
			Assert.Equal(new CoordInt(7, 5), Party.MapPosition);
			Assert.Equal((int)Direction.West, Party.Facing);
		}

		[Fact]
		public void AScenesLinesPlayWithTheRivalAndLeaveNothingQueued() {
			// The lower rows of the final map room, first seen with the rival and without the ally.
			begin(16, 19, 7, 12).TileFlag[7, 11] = Map.Flag.Script;
			Party.Members[1] = Character.Rival;
			Play.Keys("hold Up 10");
			Play.Step(20);
			Assert.True(Script.IsRunning);
			Play.Keys("Enter", "Enter", "Enter");
			Assert.False(Script.IsRunning);
			Assert.Null(Script.Last);
		}

		[Fact]
		public void AWaitRightAfterAnotherStillResumes() {
			begin(1, 1, 7, 6);
			bool done = false;
			new Wait(2);
			new Wait(0);
			new MethodCall(() => done = true);
			Script.Play();
			Play.Step(10);
			Assert.True(done);
		}

		[Fact]
		public void ALocationTileEntersItsTown() {
			begin(9, 8, 7, 6).TileFlag[7, 5] = Map.Flag.Location;
			Play.Keys("hold Up 10");
			Play.Step(20);
			VisitLocation visit = Assert.IsType<VisitLocation>(AppState.Current);
			Assert.Same(Location.Map[9, 8], visit.Location);
		}

		[Fact]
		public void TheShamansHutSendsThePartyBackOnceItsBossIsBeaten() {
			begin(3, 3, 7, 6).TileFlag[7, 5] = Map.Flag.Location;
			Switch.Throw("0xC501");
			Play.Keys("hold Up 10");
			Play.Step(20);
			Assert.IsType<VisitLocation>(AppState.Current);
			Play.Keys("Enter", "Enter", "Enter");
			Assert.Same(Game.AreaMap, AppState.Current);
		}

	}

}
