/*
 * Holds one slot's snapshot of the game in public fields. Save gathers the live state from Game,
 * Party, Switch, Chest, the characters and the music into those fields, then lets SaveData write
 * them. CopyCharacterData goes the other way, moving a saved character's progress onto a live one.
 * Save has to fill every field before base.Save runs, since that call writes whatever the fields
 * then hold.
 */
using System.Collections.Generic;
using VisionRiders.OFE.Data;
using VisionRiders.OFE.Graphics;
using CalveVan.Characters;
using CalveVan.Items;
using CalveVan.Scripting;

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
		/// Copies the live game back into the slot, then writes it where the slot's location says.
		/// </summary>
		public new void Save() {

			Difficulty = Game.Difficulty;
			GrowthSpeed = Game.GrowthSpeed;
			TimePlayed = Game.TotalPlaytime.Ticks;
			Records = Game.Records;
			Progress = Game.Progress;

			Switches = Switch.Switches;
			Notes = Party.Notes;

			// This list is rebuilt on each save by walking the whole chest table and keeping the
			// index of every opened chest in ascending order. With chests 3 and 7 opened it holds
			// [3, 7].
			ChestsOpened = new List<int>();
			for (int i = 0; i < Chest.All.Length; i++)
				if (Chest.HasBeenOpened(i))
					ChestsOpened.Add(i);

			// Inside this class Music names the int field, so the audio class has to be reached as
			// Audio.Music.
			Music = Audio.Music.TrackMostRecentlyPlayed;

			HeroName = Character.Hero.Name;
			GirlName = Character.Girl.Name;
			AllyName = Character.Ally.Name;
			BoyfriendName = Character.Boyfriend.Name;

			// The Ally character is kept under Boy, where Game.Begin reads it.
			Hero = Character.Hero;
			Girl = Character.Girl;
			Boy = Character.Ally;
			Rival = Character.Rival;

			// These are the member IDs in the party's first three slots, 0 to 2.
			Member1 = Party.GetMemberID(0);
			Member2 = Party.GetMemberID(1);
			Member3 = Party.GetMemberID(2);

			Map = Party.Map;
			Position = Party.MapPosition;
			DesertPosition = Party.DesertPosition;
			ReturnToSector = Party.ReturnToSector;
			ReturnToTile = Party.ReturnToTile;
			SafePointSector = Party.SafePointSector;
			SafePointTile = Party.SafePointTile;

			NextEncounter = Party.NextEncounter;
			Facing = Party.Facing;
			Money = Party.Money;
			Loot = Party.Loot;
			ChiefBoost = Party.ChiefBoost;
			Rest = Party.Rest;

			Inventory = Party.Inventory.Contents;
			// The stolen items are kept in a list of their own, apart from the regular inventory.
			StolenInventory = Party.StolenInventory.Contents;

			base.Save();

		}


		/// <summary>
		/// Copies what is saved of a character into the live one.
		/// </summary>
		public static void CopyCharacterData(Character from, Character to) {
			// Name is not among the fields copied here; the names are held apart in HeroName,
			// GirlName, AllyName and BoyfriendName.
			to.Stats = from.Stats;
			to.HP = from.HP;
			to.IsDefeated = from.IsDefeated;
			to.CurrentTitle = from.CurrentTitle;
			to.Level = from.Level;
			to.EXP = from.EXP;
			to.Growths = from.Growths;
			to.Weapon = from.Weapon;
			to.Armor = from.Armor;
			to.Accessory1 = from.Accessory1;
			to.Accessory2 = from.Accessory2;
			to.Magic = from.Magic;
		}

	}

}
