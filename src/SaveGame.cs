using System.Collections.Generic;
using VisionRiders.OFE.Data;
using VisionRiders.OFE.Graphics;
using CalveVan.Characters;
using CalveVan.Items;

namespace CalveVan {

	/// <summary>
	/// One of the three save slots.
	/// </summary>
	public class SaveGame : SaveData {


		public bool Initial;
		public bool Deleted;
		public bool Complete;
		public int Progress;
		public long TimePlayed;

		public Difficulty Difficulty;
		public GrowthSpeed GrowthSpeed;

		public Records Records = new Records();
		public List<string> Switches = new List<string>();
		public List<string> Notes = new List<string>();
		public List<int> ChestsOpened = new List<int>();
		public int Music;

		public string HeroName;
		public string GirlName;
		public string AllyName;
		public string BoyfriendName;

		public Character Hero;
		public Character Girl;
		public Character Boy;
		public Character Rival;

		public int Member1;
		public int Member2;
		public int Member3;

		public CoordInt Map;
		public CoordInt Position;
		public CoordInt DesertPosition;
		public CoordInt ReturnToSector;
		public CoordInt ReturnToTile;
		public CoordInt SafePointSector;
		public CoordInt SafePointTile;

		public int NextEncounter;
		public int Facing;
		public int Money;
		public int Loot;
		public int ChiefBoost;
		public int Rest;

		public List<ItemSlot> Inventory = new List<ItemSlot>();
		public List<ItemSlot> StolenInventory = new List<ItemSlot>();


		/// <summary>
		/// Copies what is saved of a character into the live one.
		/// </summary>
		public static void CopyCharacterData(Character from, Character to) {
		}

	}

}
