using CalveVan.Characters;
using CalveVan.Items;
using CalveVan.Maps;
using CalveVan.Scripting;
using VisionRiders.OFE.Graphics;
using Xunit;

namespace CalveVan.Tests {

	public class ItemTests {

		public ItemTests() {
			Play.Start();
			SaveGame slot = new SaveGame();
			Game.Rewind(slot);
			Game.AreaMap.Set();
			Play.ClearLeftovers();
		}

		/// <summary>Enters the town at the sector and opens its root menu.</summary>
		static void visit(int x, int y) {
			Party.Map = new CoordInt(x, y);
			new VisitLocation(Location.Map[x, y]).Enter();
			Play.Step(5);
			Play.Keys("Enter");
		}

		/// <summary>Reads printed letters, digits and spaces back from the screen's tiles.</summary>
		static string read(int x, int y, int length) {
			string text = "";
			for (int i = 0; i < length; i++) {
				CoordInt tile = Screen.Tile(x + i, y);
				if (tile.Y == 0)
					text += tile.X == 0 ? ' ' : (char)('0' + tile.X - 1);
				else
					text += (char)((tile.Y + 3) * 16 + tile.X);
			}
			return text;
		}

		/// <summary>The handles of the bag's items in order.</summary>
		static string handles() {
			return string.Join(" ", Party.Inventory.Contents.ConvertAll(slot => slot.Item.Handle));
		}

		[Fact]
		public void BuyingTakesTheMarkedUpPriceAndRefusesShortMoneyAndAFullBag() {
			// The trading post doubles its prices: a fire scroll of 129 costs 258.
			Party.Money = 600;
			visit(9, 8);
			// Shop, Buy, five first-time lines, then Buy twice and once more with 84 left.
			Play.Keys("Up", "Up", "Enter", "Enter", "Enter", "Enter", "Enter", "Enter", "Enter");
			Play.Keys("Enter", "Enter", "Enter", "Enter", "Enter", "Enter");
			Assert.Equal(84, Party.Money);
			Assert.Equal(2, Party.Inventory.NumberOf(Item.Find("FireScroll")));

			Party.Money = 1000;
			for (int i = 0; i < 48; i++)
				Party.Inventory.AddNew(Item.Find("Heal1"));
			Play.Keys("Backspace", "Enter", "Enter");
			Assert.Equal(1000, Party.Money);
			Assert.Equal(50, Party.Inventory.Count);
			Assert.True(Script.IsRunning);
		}

		[Fact]
		public void SellingPaysTheSellingPriceAndRefusesASpecialItem() {
			// The loot is traded in on entry.
			Party.Loot = 20;
			Party.Inventory.AddNew(Item.Find("Glasses"));
			Party.Inventory.AddNew(Item.Find("Heal1"));
			Party.Inventory.AddNew(Item.Find("CopperSword"));
			visit(9, 8);
			// Shop, Sell; the glasses are refused; the heal (35 / 4 uses * 4 / 4) and the sword (180 / 4).
			Play.Keys("Up", "Up", "Enter", "Down", "Enter", "Enter", "Enter");
			Assert.Equal(20, Party.Money);
			Play.Keys("Down", "Enter", "Enter", "Enter", "Enter");
			Assert.Equal(20 + 8 + 45, Party.Money);
			Assert.Single(Party.Inventory.Contents);
			Assert.True(Party.Inventory.Contains(Item.Find("Glasses")));
		}

		[Fact]
		public void RightFromTheSeventhLastItemGoesToTheLast() {
			for (int i = 0; i < 13; i++)
				Party.Inventory.AddNew(Item.Find("Heal1"));
			Party.Inventory.AddNew(Item.Find("CopperSword"));
			visit(9, 8);
			// Shop, Sell; down to the eighth of fourteen, a page right, and the sword (45) is sold.
			Play.Keys("Up", "Up", "Enter", "Down", "Enter", "Down", "Down", "Down", "Down", "Down", "Down", "Down", "Right", "Enter", "Enter");
			Assert.Equal(45, Party.Money);
		}

		[Fact]
		public void EquippingChangesTheStatsOnTheStatusPage() {
			Party.Inventory.AddNew(Item.Find("Talisman"));
			Party.Inventory.AddNew(Item.Find("StringNecklace"));
			Game.StatusMenu.Set();
			// Equip, the accessory, the talisman (STR +2); then the status page.
			Play.Keys("Down", "Enter", "Down", "Down", "Enter", "Enter", "Backspace", "Enter");
			Assert.Equal("STR", read(21, 15, 3));
			Assert.Equal("  4", read(27, 15, 3));
			Assert.Equal("StringNecklace", Party.Inventory[0].Item.Handle);
			// The necklace (STR +1) in its place, then nothing: both go back to the bag.
			Play.Keys("Backspace", "Down", "Enter", "Down", "Down", "Enter", "Enter");
			Assert.Equal(3, Character.Hero.STR);
			Play.Keys("Enter", "Down", "Enter", "Backspace", "Enter");
			Assert.Equal("  2", read(27, 15, 3));
			Assert.Equal(Item.None, Character.Hero.Accessory1.Item);
			Assert.Equal("Talisman StringNecklace", handles());
		}

		[Fact]
		public void AHealingItemUsedInTheFieldRestoresHPAndIsUsedUp() {
			Party.Inventory.AddNew(Item.Find("Heal1"));
			Party.Inventory.AddNew(Item.Find("Heal1"));
			Party.Inventory[0].Uses = 1;
			Game.StatusMenu.Set();
			// Nobody is hurt: the heal is refused and keeps its use.
			Play.Keys("Down", "Down", "Enter", "Enter", "Enter", "Enter", "Enter");
			Assert.Equal(1, Party.Inventory[0].Uses);
			Character.Hero.HP = 1;
			Play.Keys("Enter", "Enter", "Enter", "Enter", "Enter", "Enter");
			Assert.Equal(Character.Hero.MaxHP, Character.Hero.HP);
			Assert.Single(Party.Inventory.Contents);
			Assert.Equal(4, Party.Inventory[0].Uses);
		}

		[Fact]
		public void TheTavernChargesTheLevelsAndHealsTheStanding() {
			Party.Members[1] = Character.Girl;
			Character.Hero.Level = 3;
			Character.Girl.Level = 2;
			Character.Hero.HP = 1;
			Character.Girl.HP = 0;
			// With no money only Leave is offered.
			visit(9, 11);
			Play.Keys("Down", "Down", "Enter", "Enter");
			Assert.Equal(1, Character.Hero.HP);
			Party.Money = 7;
			Play.Keys("Down", "Down", "Enter", "Enter");
			Assert.Equal(2, Party.Money);
			Assert.Equal(Character.Hero.MaxHP, Character.Hero.HP);
			Assert.Equal(0, Character.Girl.HP);
		}

		[Fact]
		public void TheClinicChargesForTheFallenAndRevivesThem() {
			Party.Members[1] = Character.Girl;
			Party.Members[2] = Character.Ally;
			Character.Girl.Level = 4;
			Character.Girl.HP = 0;
			Character.Girl.IsDefeated = true;
			Character.Ally.HP = 0;
			Party.Money = 9;
			visit(9, 11);
			// Level 4 costs 16 / 4, level 1 the least, 1.
			Play.Keys("Down", "Down", "Down", "Enter", "Enter");
			Assert.Equal(4, Party.Money);
			Assert.Equal(Character.Girl.MaxHP, Character.Girl.HP);
			Assert.False(Character.Girl.IsDefeated);
			Assert.Equal(Character.Ally.MaxHP, Character.Ally.HP);
			// Nobody is down: only Leave is offered.
			Play.Keys("Down", "Down", "Down", "Enter", "Enter");
			Assert.Equal(4, Party.Money);
		}

		[Fact]
		public void DroppingGivesLootAndRefusesASpecialItem() {
			Party.Inventory.AddNew(Item.Find("Glasses"));
			Party.Inventory.AddNew(Item.Find("CopperSword"));
			Game.StatusMenu.Set();
			// The glasses can't be dropped; the sword (selling for 45) salvages a fifth.
			Play.Keys("Down", "Down", "Enter", "Enter", "Down", "Enter", "Backspace");
			Assert.Equal(2, Party.Inventory.Count);
			Play.Keys("Down", "Enter", "Down", "Enter", "Enter", "Enter");
			Assert.Equal(9, Party.Loot);
			Assert.Equal("Glasses", Party.Inventory[0].Item.Handle);
		}

		[Fact]
		public void TheSortRowSortsByTypeNameAndNewest() {
			foreach (string handle in new[] { "Talisman", "Glasses", "CopperSword", "Heal1" })
				Party.Inventory.AddNew(Item.Find(handle));
			Party.Inventory[1].CreationTime = 3;
			Party.Inventory[3].CreationTime = 2;
			Party.Inventory[0].CreationTime = 1;
			Party.Inventory[2].CreationTime = 0;
			Game.StatusMenu.Set();
			Play.Keys("Down", "Down", "Enter", "Up");
			Assert.Equal("SORT BY TYPE", read(4, 13, 12));
			Play.Keys("Enter");
			Assert.Equal("Heal1 CopperSword Talisman Glasses", handles());
			Assert.Equal("HEAL 1", read(4, 5, 6));
			Assert.Equal("  4", read(20, 5, 3));
			Play.Keys("Enter");
			Assert.Equal("CopperSword Glasses Heal1 Talisman", handles());
			Play.Keys("Enter");
			Assert.Equal("Glasses Heal1 Talisman CopperSword", handles());
		}

		[Fact]
		public void TheUniversityTrainsATrioWithTheAllyForATokenEach() {
			Party.Members[1] = Character.Girl;
			Party.Inventory.AddNew(Item.Find("TokenSTR"));
			Party.Inventory.AddNew(Item.Find("TokenSTR"));
			// Without the ally only Leave is offered.
			visit(2, 7);
			Play.Keys("Down", "Down", "Down", "Enter", "Enter");
			Party.Members[2] = Character.Ally;
			Play.Keys("Down", "Down", "Down", "Enter", "Enter", "Enter", "Enter", "Down", "Enter");
			Assert.Equal(4, Character.Hero.STR);
			Assert.Equal(3, Character.Girl.STR);
			Assert.Equal(0, Party.Inventory.Count);
		}

		[Fact]
		public void TheChiefTakesTheGiftAndBoostsTheParty() {
			// Level 1 asks 1 * 1 + 4.
			Party.Money = 4;
			visit(9, 11);
			Play.Keys("Enter", "Enter");
			Assert.Equal(4, Party.Money);
			Party.Money = 10;
			Play.Keys("Enter", "Enter");
			while (Script.IsRunning)
				Play.Keys("Enter");
			Assert.Equal(5, Party.Money);
			Assert.Equal(3, Character.Hero.STR);
			Assert.InRange(Party.ChiefBoost, 7, 12);
		}

		[Fact]
		public void TheRecordsShowPlayTimePastADay() {
			Game.TotalPlaytime = System.TimeSpan.FromHours(25);
			Game.StatusMenu.Set();
			Play.Keys("Down", "Down", "Down", "Enter", "Right");
			Assert.Equal("25", read(19, 5, 2));
		}

	}

}
