/*
 * Builds the game's fixed item table and the shared helpers that item effects call. Init fills the
 * static All array, indexed by item number, by constructing each Item, which registers itself
 * there. It then sets each item's stats and, for some items, lambdas for battle use, field use,
 * round start and end, and wearer death. Most of those lambdas queue script steps (sounds, text,
 * deferred MethodCall actions) and end with Script.Play; consume, HealFor and Revive do the same
 * for shared effects such as spending a use. Find and GetByIndex read the table, so Init must run
 * before them, and FormatItemStats turns an item's numbers into up to three lines of stat text.
 */
using System;
using System.Collections.Generic;
using VisionRiders.OFE;
using CalveVan.Audio;
using CalveVan.BattleSystem;
using CalveVan.Characters;
using CalveVan.Maps;
using CalveVan.Menus;
using CalveVan.Scripting;

namespace CalveVan.Items
{
	/// <summary>
	/// Each instance is one item definition shared by every slot that holds it. A field changed at
	/// run time, as the walking stick hooks do with Power, is seen by every holder.
	/// </summary>
	public class Item
	{
		/// <summary>
		/// Size of All, so valid indices are 0 to 255; the constructor's All[index] store throws
		/// IndexOutOfRangeException for anything larger. The highest index Init uses is 254.
		/// </summary>
		public const int MaxItems = 256;
		/// <summary>
		/// Sparse table indexed by item number; unused indices stay null until GetByIndex fills
		/// them with a placeholder. Init replaces the whole array, so items built by an earlier
		/// call are dropped from it.
		/// </summary>
		public static Item[] All;
		/// <summary>
		/// Values are explicit, so they don't follow declaration order: Consumable is 0 and None is
		/// 99. FormatItemStats gives Weapon, Armor and Accessory their own first line and returns a
		/// single NA text for every other kind.
		/// </summary>
		public enum Type { None = 99, Story = 98, Usable = 1, Consumable = 0, Throwable = 2, Weapon = 3, Armor = 4, Accessory = 5 }
		/// <summary>
		/// Read by FormatItemStats: Agility prints an AGL-based label and FixedDamage a Fixed
		/// label, while Standard and Piercing both fall back to checking AttackElement.
		/// </summary>
		public enum WeaponClass { Standard, Piercing, Agility, FixedDamage }
		public enum ArmorClass { Light, Medium, Heavy }
		/// <summary>
		/// Next value handed out by the constructor; it starts at 0, so the first item built,
		/// FlintKnife, gets SortWeight 0.
		/// </summary>
		private static int nextSortWeight;
		public string Name;
		/// <summary>
		/// Handle is the key Find matches on and the id used for string lookups; Name and
		/// Description are fetched from the Items string table with it when the item is built.
		/// </summary>
		public string Handle;
		public string Description;
		/// <summary>
		/// Same number as the item's slot in All.
		/// </summary>
		public int Index;
		
		public Type Kind;

		public WeaponClass WeaponType;
		public ArmorClass ArmorType;

		public int Price;

		/// <summary>
		/// IsMadeToSell is set only on the six priced ores. IsSpecial is set on OreX1, OreX2,
		/// FathersPendant, CursedArtifact and 14 of the 18 Story items.
		/// </summary>
		public bool IsMadeToSell;
		public bool IsSpecial;

		/// <summary>
		/// Power is a weapon's base attack and Block an armor's defence; both are printed by
		/// FormatItemStats. CritChance is printed there only when it is above zero.
		/// </summary>
		public int Power;
		public int Block;
		public int CritChance;

		/// <summary>
		/// Uses a fresh stack gets; 0 on equipment. HealFor spends a use only from a slot whose
		/// item has TotalUses above 0, and RestoreStaff adds this amount back to each such slot.
		/// </summary>
		public int TotalUses;

		/// <summary>
		/// Per-stat bonuses; members an item never sets keep their default. FormatItemStats prints
		/// MaxHP, STR, CON and SPD from it.
		/// </summary>
		public Stats StatBoost;

		/// <summary>
		/// Taken from nextSortWeight, so it follows the order items are built in Init, not their
		/// Index: Reborn1 (120) is built before FathersPendant (103) and gets the lower weight.
		/// </summary>
		public int SortWeight;

		/// <summary>
		/// Sound id for the item; 7 unless Init sets another.
		/// </summary>
		public int Sound = 7;

		/// <summary>
		/// Called with the slot the item was used from and the current battle; null for items that
		/// Init gives no battle action.
		/// </summary>
		public Action<ItemSlot, Battle> BattleUse;

		/// <summary>
		/// Same for use outside battle; the slot is passed so the action can spend uses from it.
		/// </summary>
		public Action<ItemSlot> FieldUse;

		/// <summary>
		/// Equipment hooks that receive the wearer, the wearer's slot and the battle. Only
		/// WalkingStick, FathersPendant, PetWeedgora, Reborn1 and Reborn2 set any of them.
		/// </summary>
		public Action<Combatant, ItemSlot, Battle> OnRoundBegin;
		public Action<Combatant, ItemSlot, Battle> OnRoundEnd;
		public Action<Combatant, ItemSlot, Battle> OnWearerDeath;
		
		/// <summary>
		/// The constructor sets this to Element.None; weapons, CursedArtifact among them, and the
		/// six rings override it.
		/// </summary>
		public Element AttackElement;

		/// <summary>
		/// Rebuilds All and Chest.All, then defines every item in turn. Each new Item call stores
		/// itself in All, so a later definition with the same index would replace an earlier one.
		/// Item.Find calls inside the lambdas run only when the item is used, after Init has
		/// finished, so they can name items defined further down, such as SpaceSuit, Longbow or
		/// Life3.
		/// </summary>
		public static void Init()
		{
			All = new Item[MaxItems];
			// The chest table is reset here too, sized 2048.
			Chest.All = new Chest[2048];

			//WEAPONS
			Item item = new Item(1, "FlintKnife");
			// One local is reused for every definition; each assignment until the next new Item
			// applies to the item just built.
			item.Kind = Type.Weapon;
			item.AttackElement = Element.Physical;
			item.CritChance = 25;
			item.Power = 1;
			item.Price = 12;
			item.Sound = 10;

			item = new Item(2, "CopperSword");
			item.Kind = Type.Weapon;
			item.AttackElement = Element.Physical;
			item.CritChance = 25;
			item.Power = 4;
			item.Price = 180;
			item.Sound = 9;

			item = new Item(3, "ShortSword");
			item.Kind = Type.Weapon;
			item.AttackElement = Element.Physical;
			item.CritChance = 25;
			item.Power = 8;
			item.Price = 430;
			item.Sound = 9;

			item = new Item(4, "BattleAx");
			item.Kind = Type.Weapon;
			item.AttackElement = Element.Physical;
			item.CritChance = 25;
			item.Power = 10;
			item.Price = 780;

			item = new Item(5, "WarHammer");
			item.Kind = Type.Weapon;
			item.AttackElement = Element.Physical;
			item.Power = 16;
			item.Price = 1145;
			// SPD penalties are stored as negative boosts; FormatItemStats pads them to four
			// characters, so -10 prints as " -10".
			item.StatBoost.SPD = -10;
			item.CritChance = 12;

			item = new Item(6, "ArmingSword");
			item.Kind = Type.Weapon;
			item.AttackElement = Element.Physical;
			item.CritChance = 25;
			item.Power = 16;
			item.Price = 1400;
			item.Sound = 9;

			item = new Item(7, "Khopesh");
			item.Kind = Type.Weapon;
			item.AttackElement = Element.Physical;
			item.CritChance = 25;
			item.Sound = 9;
			item.Power = 22;
			item.Price = 1750;

			item = new Item(8, "Flamberge");
			item.Kind = Type.Weapon;
			item.CritChance = 25;
			item.Power = 20;
			item.Price = 2600;
			item.Sound = 14;
			item.AttackElement = Element.Fire;

			item = new Item(9, "Claymore");
			item.Kind = Type.Weapon;
			item.AttackElement = Element.Physical;
			item.CritChance = 25;
			item.Power = 25;
			item.Price = 4100;
			item.Sound = 9;

			item = new Item(10, "Maul");
			item.Kind = Type.Weapon;
			item.AttackElement = Element.Physical;
			item.Power = 45;
			item.Price = 9600;
			item.StatBoost.SPD = -30;
			item.CritChance = 10;

			item = new Item(11, "LongSword");
			item.Kind = Type.Weapon;
			item.AttackElement = Element.Physical;
			item.CritChance = 25;
			item.Power = 38;
			item.Price = 6800;
			item.Sound = 9;

			item = new Item(12, "CombatKnife");
			item.Kind = Type.Weapon;
			item.WeaponType = WeaponClass.Agility;
			item.AttackElement = Element.Physical;
			item.CritChance = 25;
			item.Power = 4;
			item.Price = 115;
			item.Sound = 10;

			item = new Item(13, "Dagger");
			item.Kind = Type.Weapon;
			item.WeaponType = WeaponClass.Agility;
			item.AttackElement = Element.Physical;
			item.CritChance = 25;
			item.Power = 8;
			item.Price = 580;
			item.Sound = 10;

			item = new Item(14, "Tomahawk");
			item.Kind = Type.Weapon;
			item.WeaponType = WeaponClass.Agility;
			item.AttackElement = Element.Physical;
			item.CritChance = 25;
			item.Power = 16;
			item.Price = 3200;
			// Queues the throw text, then a deferred step that rolls 400 to 600 damage against
			// each entry in EnemyParty. Party.Inventory.Drop runs at once, outside the queued
			// script, and takes the slot without going through consume.
			item.BattleUse = (slot, battle) =>
			{
				new SFX (54);
				line("TomahawkUse", "$NAME$", Party.Leader.Name);

				new SFX (7);
				// The damage is wrapped in a MethodCall so it becomes a step of the queued script,
				// after the text queued before it, rather than running while the script is being
				// built.
				new MethodCall (() =>
				{
					battle.Readout.LogBreak ();
					foreach (Enemy e in battle.EnemyParty)
					{
						int dmg = battle.CalculateDamage (e, 400, 600, Element.Piercing);
						battle.DealDamage (Party.Leader, e, dmg, Element.None);
					}
				});

				Party.Inventory.Drop (slot);

				Script.Play ();
			};
			
			item = new Item(15, "Whip");
			item.Kind = Type.Weapon;
			item.WeaponType = WeaponClass.Agility;
			item.AttackElement = Element.Physical;
			item.CritChance = 25;
			item.Sound = 19;
			item.Power = 40;
			item.Price = 34000;

			item = new Item(16, "HuntingSpear");
			item.Kind = Type.Weapon;
			item.WeaponType = WeaponClass.Piercing;
			item.AttackElement = Element.Piercing;
			item.CritChance = 20;
			item.Power = 2;
			item.Price = 44;
			item.Sound = 7;

			item = new Item(17, "IronLance");
			item.Kind = Type.Weapon;
			item.WeaponType = WeaponClass.Piercing;
			item.AttackElement = Element.Piercing;
			item.CritChance = 20;
			item.Power = 7;
			item.Price = 620;
			item.Sound = 7;

			item = new Item(18, "Rapier");
			item.Kind = Type.Weapon;
			item.WeaponType = WeaponClass.Piercing;
			item.AttackElement = Element.Piercing;
			item.CritChance = 20;
			item.Sound = 10;
			item.Power = 10;
			item.Price = 1000;

			item = new Item(19, "Glaive");
			item.Kind = Type.Weapon;
			item.WeaponType = WeaponClass.Piercing;
			item.AttackElement = Element.Piercing;
			item.CritChance = 20;
			item.Power = 20;
			item.Price = 4150;
			item.Sound = 9;

			item = new Item(20, "Scythe");
			item.Kind = Type.Weapon;
			item.WeaponType = WeaponClass.Piercing;
			item.AttackElement = Element.Piercing;
			item.CritChance = 20;
			item.Sound = 9;
			item.Power = 70;
			item.Price = 45000;

			item = new Item(21, "Pistol");
			item.Kind = Type.Weapon;
			item.WeaponType = WeaponClass.FixedDamage;
			item.AttackElement = Element.Piercing;
			item.CritChance = 40;
			item.Power = 10;
			item.Price = 450;
			item.Sound = 12;

			item = new Item(22, "Revolver");
			item.Kind = Type.Weapon;
			item.WeaponType = WeaponClass.FixedDamage;
			item.AttackElement = Element.Piercing;
			item.CritChance = 40;
			item.Power = 46;
			item.Price = 2500;
			item.Sound = 12;

			item = new Item(23, "SMG");
			item.Kind = Type.Weapon;
			item.WeaponType = WeaponClass.FixedDamage;
			item.AttackElement = Element.Piercing;
			item.CritChance = 40;
			item.Power = 100;
			item.Price = 3080;
			item.Sound = 13;

			item = new Item(24, "Rifle");
			item.Kind = Type.Weapon;
			item.WeaponType = WeaponClass.FixedDamage;
			item.AttackElement = Element.Piercing;
			item.CritChance = 30;
			item.Power = 200;
			item.Price = 9900;
			item.Sound = 13;

			item = new Item(25, "Oar");
			item.Kind = Type.Weapon;
			item.WeaponType = WeaponClass.Standard;
			item.AttackElement = Element.Water;
			item.CritChance = 25;
			item.Power = 5;
			item.Price = 25;
			item.Sound = 7;

			item = new Item(26, "SapGloves");
			item.Kind = Type.Weapon;
			item.WeaponType = WeaponClass.Agility;
			item.AttackElement = Element.Physical;
			item.CritChance = 25;
			item.Power = 2;
			item.Price = 30;
			item.Sound = 7;

			item = new Item(27, "Club");
			item.Kind = Type.Weapon;
			item.WeaponType = WeaponClass.Standard;
			item.AttackElement = Element.Physical;
			item.Power = 5;
			item.Price = 190;
			item.Sound = 7;
			item.CritChance = 15;

			item = new Item(28, "RustySword");
			item.Kind = Type.Weapon;
			item.WeaponType = WeaponClass.Standard;
			item.AttackElement = Element.Physical;
			item.CritChance = 22;
			item.Power = 7;
			item.Price = 28;
			item.Sound = 9;
			// One roll decides the outcome: Next(10) above 5, which is 6 to 9 when Next(10) gives
			// 0 to 9, applies Tetanus, a poison effect of length Next(3, 6). The effect is applied
			// at once, not inside a MethodCall.
			item.BattleUse = (slot, battle) =>
			{
				new SFX (9);
				line("RustySwordUse");

				if (Game.RNG.Next (10) > 5)
				{
					new SFX (21);
					line ("RustySwordWork");
					battle.ApplyStatusEffectToEnemy (new StatusEffect ("Tetanus", false, StatusEffect.Type.Poison, Element.Ailment, Game.RNG.Next (3, 6)));
				}
				else
				{
					line ("RustySwordDidntWork");
				}

				play ();
			};

			item = new Item(29, "Stake");
			item.Kind = Type.Weapon;
			item.CritChance = 25;
			item.Power = 8;
			item.Price = 176;
			item.Sound = 10;
			item.WeaponType = WeaponClass.Standard;
			item.AttackElement = Element.Light;
			// Sound.Play runs immediately instead of being queued as an SFX. Each living enemy
			// takes Light damage rolled from the leader's Attack minus 5 to plus 5; with Attack 40
			// the range passed is 35 to 45. The damage is dealt at once, not deferred.
			item.BattleUse = (slot, battle) =>
			{
				CalveVan.Audio.Sound.Play (69);
				lineUse (slot.Item);
				foreach (Enemy enemy in battle.EnemyParty)
				{
					if (!enemy.IsDefeated)
					{
						int dmg = battle.CalculateDamage (enemy, Party.Leader.Attack - 5, Party.Leader.Attack + 5, Element.Light);
						battle.DealDamage (Party.Leader, enemy, dmg, Element.Light);
					}
				}
				play ();
			};

			item = new Item(30, "WoodenSword");
			item.Kind = Type.Weapon;
			item.WeaponType = WeaponClass.FixedDamage;
			item.AttackElement = Element.None;
			item.CritChance = 100;
			item.Power = 1;
			item.Sound = 7;
			item.Price = 5;

			item = new Item(31, "HumanCleaver");
			item.Kind = Type.Weapon;
			item.WeaponType = WeaponClass.Standard;
			item.AttackElement = Element.AntiHuman;
			item.CritChance = 20;
			item.Sound = 9;
			item.Power = 12;
			item.Price = 1200;

			item = new Item(32, "Icicle");
			item.Kind = Type.Weapon;
			item.WeaponType = WeaponClass.Standard;
			item.AttackElement = Element.Ice;
			item.CritChance = 25;
			item.Sound = 10;
			item.Power = 18;
			item.Price = 2020;

			item = new Item(33, "Kukri");
			item.Kind = Type.Weapon;
			item.WeaponType = WeaponClass.Standard;
			item.AttackElement = Element.Light;
			item.CritChance = 25;
			item.Sound = 10;
			item.Power = 32;
			item.Price = 7200;
			// Hands the whole use to Spell.UseLight1, with Character.None as caster.
			item.BattleUse = (slot, battle) =>
			{
				Spell.UseLight1 (battle, Character.None);
			};

			item = new Item(34, "Pike");
			item.Kind = Type.Weapon;
			item.WeaponType = WeaponClass.Piercing;
			item.AttackElement = Element.Piercing;
			item.CritChance = 20;
			item.Sound = 9;
			item.Power = 28;
			item.Price = 8000;


			item = new Item(35, "Sprout");
			item.Kind = Type.Weapon;
			item.WeaponType = WeaponClass.Standard;
			item.AttackElement = Element.Physical;
			item.CritChance = 25;
			item.Sound = 10;
			item.Power = 55;
			item.Price = 32000;

			item = new Item(36, "Swiftsword");
			item.Kind = Type.Weapon;
			item.WeaponType = WeaponClass.Standard;
			item.AttackElement = Element.Physical;
			item.CritChance = 25;
			item.Sound = 9;
			item.Power = 45;
			item.StatBoost.SPD = 50;
			item.Price = 22000;

			item = new Item(37, "MorningStar");
			item.Kind = Type.Weapon;
			item.WeaponType = WeaponClass.Standard;
			item.AttackElement = Element.Physical;
			item.Sound = 4;
			item.Power = 99;
			item.StatBoost.SPD = -80;
			item.CritChance = 8;
			item.Price = 60000;

			item = new Item(38, "GodSword");
			item.Kind = Type.Weapon;
			item.WeaponType = WeaponClass.Standard;
			item.AttackElement = Element.Physical;
			item.Sound = 9;
			item.StatBoost.STR = 25;
			item.Power = 125;
			item.CritChance = 10;
			item.Price = 65535;

			item = new Item(39, "WyrmSword");
			item.Kind = Type.Weapon;
			item.Sound = 9;
			item.Power = 75;
			item.WeaponType = WeaponClass.Standard;
			item.AttackElement = Element.AntiHuman;
			item.CritChance = 20;
			item.Price = 55000;

			item = new Item(40, "KingSlayer");
			item.Kind = Type.Weapon;
			item.WeaponType = WeaponClass.Standard;
			item.AttackElement = Element.Physical;
			item.CritChance = 25;
			item.Sound = 9;
			item.Power = 90;
			item.Price = 60000;

			item = new Item(41, "Tonfa");
			item.Kind = Type.Weapon;
			item.WeaponType = WeaponClass.Agility;
			item.AttackElement = Element.Physical;
			item.CritChance = 25;
			item.Sound = 7;
			item.Power = 25;
			item.Price = 12000;

			item = new Item(42, "WalkingStick");
			item.Kind = Type.Weapon;
			item.WeaponType = WeaponClass.Standard;
			item.AttackElement = Element.Physical;
			item.CritChance = 25;
			item.Sound = 7;
			item.Power = 0;
			item.Price = 500;
			// Captured so the hooks below change this definition's Power. The local item is
			// reassigned right after, so the hooks can't use it.
			Item walkingStick = item;
			// At round start, a Power of 0 is recomputed from total steps as StepsTaken / 1000 * 2
			// in integer arithmetic: 12,345 steps give 12 * 2 = 24, and from 75,000 steps on the
			// result is capped at 150. The announcement is queued only in round 1.
			item.OnRoundBegin = (wearer, slot, battle) =>
			{
				if (walkingStick.Power == 0)
				{
					walkingStick.Power = Game.Records.StepsTaken / 1000 * 2;
					if (walkingStick.Power > 150)
						walkingStick.Power = 150;
					if (battle.Round == 1)
					{
						line ("WalkingStickPower", "$NAME$", wearer.Name, "$POWER$", walkingStick.Power.ToString ());
						play ();
					}
				}
			};
			// Resetting Power to 0 after every round makes the next OnRoundBegin recompute it, so
			// Power reads 0 between a round's end and the next round's start.
			item.OnRoundEnd = (wearer, slot, battle) =>
			{
				walkingStick.Power = 0;
			};

			item = new Item(43, "MotherSword");
			item.Kind = Type.Weapon;
			item.WeaponType = WeaponClass.Agility;
			item.AttackElement = Element.Physical;
			item.CritChance = 15;
			item.Power = 60;
			item.StatBoost.STR = 20;
			item.Price = 50000;
			item.Sound = 9;

			item = new Item(44, "Trident");
			item.Kind = Type.Weapon;
			item.WeaponType = WeaponClass.Piercing;
			item.AttackElement = Element.Piercing;
			item.CritChance = 20;
			item.Sound = 9;
			item.Power = 40;
			item.Price = 25000;

			//ARMOR
			item = new Item(51, "Tunic");
			item.Kind = Type.Armor;
			item.Block = 1;
			item.Price = 15;

			item = new Item(52, "LeatherVest");
			item.Kind = Type.Armor;
			item.Block = 3;
			item.Price = 80;

			item = new Item(53, "LeatherArmor");
			item.Kind = Type.Armor;
			item.Block = 6;
			item.Price = 290;
			item.StatBoost.SPD = -1;

			item = new Item(54, "Chainmail");
			item.Kind = Type.Armor;
			item.Block = 9;
			item.Price = 790;
			item.StatBoost.SPD = -2;

			item = new Item(55, "FireproofVest");
			item.Kind = Type.Armor;
			item.Block = 5;
			item.Price = 350;
			// Strengths, Weaknesses and Immunities are element lists the constructor creates
			// empty; Init only adds to them.
			item.Strengths.Add (Element.Fire);

			item = new Item(56, "BushweedHat");
			item.Kind = Type.Armor;
			item.Block = 5;
			item.Price = 125;
			item.Weaknesses.Add (Element.Fire);
			item.Weaknesses.Add (Element.Ice);
			item.Strengths.Add (Element.Water);
			item.Strengths.Add (Element.Wind);
			// One roll of Next(3): 0 queues Photosynthesis on the leader, 1 or 2 queue DirtRoll,
			// each as a MethodCall after its own sound.
			item.BattleUse = (slot, battle) =>
			{
				new SFX (68);
				lineUseEquipment (slot.Item);
				if (Game.RNG.Next (3) == 0)
				{
					new SFX (CalveVan.Audio.Sound.Heal);
					new MethodCall (() =>
					{
						Spell.UsePhotosynthesis (battle, Party.Leader);
					});
				}
				else
				{
					new SFX (51);
					new MethodCall (() =>
					{
						Spell.UseDirtRoll (battle, Party.Leader);
					});
				}
				play ();
			};

			item = new Item(57, "Raincoat");
			item.Kind = Type.Armor;
			item.Block = 7;
			item.Price = 320;
			item.Strengths.Add (Element.Water);
			item.Strengths.Add (Element.Ice);

			item = new Item(58, "BoneArmor");
			item.Kind = Type.Armor;
			item.Block = 11;
			item.Price = 1160;
			item.StatBoost.SPD = -3;
			item.Strengths.Add (Element.Dark);
			item.Strengths.Add (Element.Earth);
			item.Weaknesses.Add (Element.Light);
			item.Weaknesses.Add (Element.Fire);
			// Only a 0 from Next(10) gives a chance. It then picks a random index into EnemyParty,
			// which can land on an enemy already defeated, and fails if that enemy is defeated or
			// immune to Death. On success a deferred step marks the enemy defeated and adds one to
			// Kills.
			item.BattleUse = (slot, battle) =>
			{
				lineUseEquipment (slot.Item);
				if (Game.RNG.Next (10) == 0)
				{
					int target = Game.RNG.Next (battle.EnemyParty.Length);
					if (!(battle.EnemyParty [target].IsDefeated || battle.EnemyParty [target].IsImmuneTo (Element.Death)))
					{
						line ("BoneArmorWorked");
						new MethodCall (() =>
						{
							battle.EnemyParty [target].IsDefeated = true;
							Game.Records.Kills++;
						});
					}
					else
						line ("BoneArmorDidntWork");
				}
				else
					line ("BoneArmorDidntWork");

				play ();
			};

			item = new Item(59, "PearlArmor");
			item.Kind = Type.Armor;
			item.Block = 10;
			item.Price = 800;
			item.StatBoost.SPD = -3;

			item = new Item(60, "Cuirass");
			item.Kind = Type.Armor;
			item.Block = 12;
			item.Price = 1800;
			item.StatBoost.SPD = -5;

			item = new Item(61, "Parka");
			item.Kind = Type.Armor;
			item.Block = 8;
			item.Price = 2300;
			item.Strengths.Add (Element.Wind);
			item.Strengths.Add (Element.Ice);

			item = new Item(62, "Lamellar");
			item.Kind = Type.Armor;
			item.Block = 15;
			item.Price = 4600;
			item.StatBoost.SPD = -6;

			item = new Item(63, "PlateMail");
			item.Kind = Type.Armor;
			item.Block = 19;
			item.Price = 6100;
			item.StatBoost.SPD = -9;

			item = new Item(64, "PlateArmor");
			item.Kind = Type.Armor;
			item.Block = 26;
			item.Price = 15000;
			item.StatBoost.SPD = -12;

			item = new Item(65, "PolishedArmor");
			item.Kind = Type.Armor;
			item.Block = 0;
			item.Strengths.Add (Element.Fire);
			item.Strengths.Add (Element.Water);
			item.Strengths.Add (Element.Lightning);
			item.Strengths.Add (Element.Ice);
			item.Strengths.Add (Element.Wind);
			item.Strengths.Add (Element.Earth);
			item.Strengths.Add (Element.Light);
			item.Strengths.Add (Element.Dark);
			item.Price = 17000;
			item.StatBoost.SPD = -2;

			item = new Item (66, "GoldArmor");
			item.Kind = Type.Armor;
			item.Block = 20;
			item.Price = 9000;
			item.Strengths.Add (Element.Light);
			item.Strengths.Add (Element.Dark);
			item.StatBoost.SPD = -8;

			item = new Item(67, "SetArmor");
			item.Kind = Type.Armor;
			item.Block = 24;
			item.StatBoost.STR = 3;
			item.StatBoost.SPD = -2;
			item.Price = 6000;

			item = new Item(68, "BallisticArmor");
			item.Kind = Type.Armor;
			item.Block = 20;
			item.Price = 12000;
			item.StatBoost.SPD = -3;
			item.Strengths.Add (Element.Piercing);

			item = new Item(69, "DragonArmor");
			item.Kind = Type.Armor;
			item.Block = 30;
			item.Price = 19000;
			item.StatBoost.SPD = -16;

			item = new Item(70, "GrandArmor");
			item.Kind = Type.Armor;
			item.Block = 50;
			item.Price = 35000;
			item.StatBoost.SPD = -20;

			item = new Item(71, "Exosuit");
			item.Kind = Type.Armor;
			item.Block = 99;
			item.Price = 65535;

			item = new Item(72, "WyrmArmor");
			item.Kind = Type.Armor;
			item.Block = 80;
			item.Price = 48000;
			item.StatBoost.SPD = -50;

			item = new Item(73, "TrenchCoat");
			item.Kind = Type.Armor;
			item.Block = 10;
			item.Price = 3900;
			item.StatBoost.SPD = -1;

			item = new Item(74, "Brigandine");
			item.Kind = Type.Armor;
			item.Block = 32;
			item.Price = 22000;
			item.StatBoost.SPD = -3;

			//ORES
			item = new Item(93, "OreX1");
				// Ores have Kind None, so FormatItemStats returns only its NA text for them.
				item.Kind = Type.None;
			item.IsSpecial = true;
			item = new Item(94, "OreX2");
				item.Kind = Type.None;
			item.IsSpecial = true;
			item = new Item(95, "Ore1");
				item.Kind = Type.None;
			item.IsMadeToSell = true;
			item.Price = 25;
			item = new Item(96, "Ore2");
				item.Kind = Type.None;
			item.IsMadeToSell = true;
			item.Price = 100;
			item = new Item(97, "Ore3");
				item.Kind = Type.None;
			item.IsMadeToSell = true;
			item.Price = 250;
			item = new Item(98, "Ore4");
				item.Kind = Type.None;
			item.IsMadeToSell = true;
			item.Price = 500;
			item = new Item(99, "Ore5");
				item.Kind = Type.None;
			item.IsMadeToSell = true;
			item.Price = 1000;
			item = new Item(100, "Ore6");
				item.Kind = Type.None;
			item.IsMadeToSell = true;
			item.Price = 2500;

			//ACCESSORIES
			item = new Item(120, "Reborn1");
			item.Kind = Type.Accessory;
			item.Price = 225;
			// On the wearer's death, a deferred step sets HP to MaxHP / 3 in integer division (100
			// gives 33), clears IsDefeated, takes one back off Deaths and adds one to
			// PartyMembersLeft. slot.Clear runs at once, so the accessory is removed before the
			// script plays.
			item.OnWearerDeath = (wearer, slot, battle) =>
			{
				new SFX (55);
				new MethodCall (() =>
				{
					wearer.HP = wearer.MaxHP / 3;
					wearer.IsDefeated = false;
					Game.Records.Deaths--;
					battle.PartyMembersLeft++;
				});
				new Line (Game.String ("RebornUse", "Items").Replace ("$NAME$", wearer.Name).Replace ("$ITEM$", slot.Item.Name));
				slot.Clear ();
				play ();
			};

			item = new Item(121, "Reborn2");
			item.Kind = Type.Accessory;
			item.Price = 1500;
			// Same as Reborn1, but HP is restored to the full MaxHP.
			item.OnWearerDeath = (wearer, slot, battle) =>
			{
				new SFX (55);
				new MethodCall (() =>
				{
					wearer.HP = wearer.MaxHP;
					wearer.IsDefeated = false;
					Game.Records.Deaths--;
					battle.PartyMembersLeft++;
				});
				new Line (Game.String ("RebornUse", "Items").Replace ("$NAME$", wearer.Name).Replace ("$ITEM$", slot.Item.Name));
				slot.Clear ();
				play ();
			};

			item = new Item(103, "FathersPendant");
			item.Kind = Type.Accessory;
			item.IsSpecial = true;
			item.StatBoost.MaxHP = 2;
			item.StatBoost.STR = 1;
			item.StatBoost.CON = 1;
			item.StatBoost.SPD = 1;
			// At each round start, only a 0 from Next(10) triggers anything, and Next(3) then
			// picks the branch. Each branch queues text only when it can act, but play() runs
			// whenever the first roll hits.
			item.OnRoundBegin = (wearer, slot, battle) =>
			{
				if (Game.RNG.Next (10) == 0)
				{
					switch (Game.RNG.Next (3))
					{
					case 0:
						if (!battle.PlayerHasEffectType (StatusEffect.Type.Fury))
						{
							line ("FathersPendantInvoke");
							new MethodCall (() =>
							{
								StatusEffect se = new StatusEffect ("STRup", true, StatusEffect.Type.Fury, Element.None, 1);
								// The buff is a quarter of the wearer's STR, at least 1: STR 10
								// gives 2, and STR 3 gives 0, which becomes 1. The branch is
								// skipped while a Fury effect is on the player.
								se.Buff.STR = Mather.LargestOf (1, wearer.STR / 4);
								battle.ApplyStatusEffectToPlayer (se);
							});
						}
						break;
					case 1:
						if (!battle.PlayerHasEffectType (StatusEffect.Type.Barrier))
						{
							line ("FathersPendantInvoke");
							new MethodCall (() =>
							{
								StatusEffect se = new StatusEffect ("CONup", true, StatusEffect.Type.Barrier, Element.None, 1);
								se.Buff.CON = Mather.LargestOf (1, wearer.CON / 4);
								battle.ApplyStatusEffectToPlayer (se);
							});
						}
						break;
					case 2:
						if (Party.NeedsHealing)
						{
							line ("FathersPendantInvoke");
							new SFX (CalveVan.Audio.Sound.Heal);
							new MethodCall (() =>
							{
								// Heals each living member by a fifth of the wearer's MaxHP,
								// spread by HealFor; the null slot means no Use header and no use
								// spent.
								HealFor (wearer.MaxHP / 5, null);
							});
						}
						break;
					}
					play ();
				}
			};

			item = new Item(122, "StringNecklace");
			item.Kind = Type.Accessory;
			item.StatBoost.MaxHP = 3;
			item.StatBoost.STR = 1;
			item.StatBoost.CON = 1;
			item.StatBoost.SPD = 2;
			item.Price = 220;

			item = new Item(123, "Talisman");
			item.Kind = Type.Accessory;
			item.StatBoost.MaxHP = 6;
			item.StatBoost.STR = 2;
			item.StatBoost.CON = 2;
			item.StatBoost.SPD = 4;
			item.Price = 825;

			item = new Item(136, "Locket");
			item.Kind = Type.Accessory;
			item.StatBoost.MaxHP = 12;
			item.StatBoost.STR = 3;
			item.StatBoost.CON = 3;
			item.StatBoost.SPD = 5;
			item.Price = 2700;
			// Queues the use text, then, when PartyMembersLeft is below MemberCount, a deferred
			// step that sets each defeated member to 200 HP, capped at MaxHP. It clears IsDefeated
			// and adds each one back to PartyMembersLeft, with a revive line per member.
			item.BattleUse = (slot, battle) =>
			{
				new SFX (15);
				line("Use","$ITEM$",slot.Item.Name);
				if (Game.RNG.Next (1) == 0 && battle.PartyMembersLeft < Party.MemberCount)
				{
					new SFX (60);
					line ("LocketUse");
					new MethodCall (() =>
					{
						foreach (Character c in Party.Members)
						{
							if ((c != null) && (c.IsDefeated))
							{
								c.HP = 200;
								c.IsDefeated = false;
								battle.PartyMembersLeft++;
								if (c.HP > c.MaxHP)
									c.HP = c.MaxHP;

								new SFX (55);
								line ("Revive", "$NAME$", c.Name);
							}
						}
					});
				}
				else
					line("NoUse");

				play ();
			};

			item = new Item(139, "ToothNecklace");
			item.Kind = Type.Accessory;
			item.StatBoost.MaxHP = 25;
			item.StatBoost.STR = 3;
			item.StatBoost.CON = 3;
			item.StatBoost.SPD = 5;
			item.Price = 4000;

			item = new Item(147, "Lavalier");
			item.Kind = Type.Accessory;
			item.StatBoost.MaxHP = 100;
			item.StatBoost.STR = 12;
			item.StatBoost.CON = 12;
			item.StatBoost.SPD = 12;
			item.Price = 18000;

			item = new Item(106, "Scarf");
			item.Kind = Type.Accessory;
			item.StatBoost.MaxHP = 4;
			item.Price = 180;

			item = new Item(107, "Shawl");
			item.Kind = Type.Accessory;
			item.StatBoost.MaxHP = 10;
			item.Price = 745;

			item = new Item(108, "Cloak");
			item.Kind = Type.Accessory;
			item.StatBoost.MaxHP = 25;
			item.Price = 4200;

			item = new Item(141, "Poncho");
			item.Kind = Type.Accessory;
			item.StatBoost.MaxHP = 50;
			item.Price = 2800;

			item = new Item(142, "LongCloak");
			item.Kind = Type.Accessory;
			item.StatBoost.MaxHP = 100;
			item.Price = 5500;

			item = new Item(143, "Cope");
			item.Kind = Type.Accessory;
			item.StatBoost.MaxHP = 250;
			item.Price = 12000;

			item = new Item(105, "LeatherGloves");
			item.Kind = Type.Accessory;
			item.StatBoost.STR = 1;
			item.Price = 28;

			item = new Item(111, "FingerlessGloves");
			item.Kind = Type.Accessory;
			item.StatBoost.STR = 3;
			item.Price = 300;

			item = new Item(126, "Vambrace");
			item.Kind = Type.Accessory;
			item.Price = 2100;
			item.StatBoost.STR = 6;

			item = new Item(127, "Gauntlet");
			item.Kind = Type.Accessory;
			item.Price = 4200;
			item.StatBoost.STR = 15;

			item = new Item(101, "LeatherShield");
			item.Kind = Type.Accessory;
			item.StatBoost.CON = 1;
			item.Price = 12;

			item = new Item(102, "WoodShield");
			item.Kind = Type.Accessory;
			item.StatBoost.CON = 3;
			item.Price = 225;

			item = new Item(112, "Aspis");
			item.Kind = Type.Accessory;
			item.StatBoost.CON = 10;
			item.StatBoost.SPD = -3;
			item.Price = 800;

			item = new Item(113, "KiteShield");
			item.Kind = Type.Accessory;
			item.StatBoost.CON = 18;
			item.StatBoost.SPD = -10;
			item.Price = 1600;

			item = new Item(138, "HeavyShield");
			item.Kind = Type.Accessory;
			item.StatBoost.CON = 25;
			item.StatBoost.SPD = -18;
			item.Price = 2100;

			item = new Item(104, "LeatherSandals");
			item.Kind = Type.Accessory;
			item.StatBoost.SPD = 3;
			item.Price = 42;

			item = new Item(109, "LeatherBoots");
			item.Kind = Type.Accessory;
			item.StatBoost.SPD = 6;
			item.Price = 250;

			item = new Item(140, "Sabaton");
			item.Kind = Type.Accessory;
			item.StatBoost.SPD = 5;
			item.StatBoost.CON = 5;
			item.Price = 3200;

			item = new Item(144, "WingedBoot");
			item.Kind = Type.Accessory;
			item.StatBoost.SPD = 15;
			item.Price = 9000;

			item = new Item(114, "FireRing");
			item.Kind = Type.Accessory;
			item.AttackElement = Element.Fire;
			item.Price = 15000;

			item = new Item(115, "IceRing");
			item.Kind = Type.Accessory;
			item.AttackElement = Element.Ice;
			item.Price = 15000;

			item = new Item(116, "WindRing");
			item.Kind = Type.Accessory;
			item.AttackElement = Element.Wind;
			item.Price = 15000;

			item = new Item(117, "EarthRing");
			item.Kind = Type.Accessory;
			item.AttackElement = Element.Earth;
			item.Price = 15000;

			item = new Item(118, "LightningRing");
			item.Kind = Type.Accessory;
			item.AttackElement = Element.Lightning;
			item.Price = 15000;

			item = new Item(119, "WaterRing");
			item.Kind = Type.Accessory;
			item.AttackElement = Element.Water;
			item.Price = 15000;

			item = new Item(132, "FireShield");
			item.Kind = Type.Accessory;
			item.Price = 6500;
			item.StatBoost.CON = 3;
			item.Immunities.Add (Element.Fire);

			item = new Item(110, "FurlinedBoots");
			item.Kind = Type.Accessory;
			item.StatBoost.SPD = 3;
			item.Immunities.Add (Element.Ice);
			item.Price = 2500;

			item = new Item(128, "Seashell");
			item.Kind = Type.Accessory;
			item.Price = 2250;
			item.StatBoost.MaxHP = 5;
			item.StatBoost.STR = 1;
			item.StatBoost.CON = 1;
			item.StatBoost.SPD = 1;
			item.Immunities.Add (Element.Water);

			item = new Item(129, "WindCloak");
			item.Kind = Type.Accessory;
			item.Price = 4500;
			item.StatBoost.MaxHP = 15;
			item.Immunities.Add (Element.Wind);

			item = new Item(133, "RubberGloves");
			item.Kind = Type.Accessory;
			item.Price = 3200;
			item.StatBoost.STR = 2;
			item.Immunities.Add (Element.Lightning);

			item = new Item(134, "Hardhat");
			item.Kind = Type.Accessory;
			item.Immunities.Add (Element.Earth);
			item.Price = 4500;
			item.StatBoost.CON = 5;

			item = new Item(130, "AntiDark");
			item.Kind = Type.Accessory;
			item.Price = 12000;
			item.Immunities.Add (Element.Dark);
			item.Immunities.Add (Element.Death);

			item = new Item(131, "AntiLight");
			item.Kind = Type.Accessory;
			item.Price = 7000;
			item.Immunities.Add (Element.Light);

			item = new Item(135, "Whistle");
			item.Kind = Type.Accessory;
			item.Price = 3200;
			item.Immunities.Add (Element.Mute);

			item = new Item(146, "Bandana");
			item.Kind = Type.Accessory;
			item.Immunities.Add (Element.Poison);
			item.Price = 2500;

			item = new Item(150, "Headband");
			item.Kind = Type.Accessory;
			item.Immunities.Add (Element.Ailment);
			item.Immunities.Add (Element.Poison);
			item.Price = 1600;

			item = new Item(145, "Charm");
			item.Kind = Type.Accessory;
			item.CritChance = 4;
			item.Price = 500;

			item = new Item(148, "SoulGem");
			item.Kind = Type.Accessory;
			item.Price = 12000;

			item = new Item(149, "CheapMagic");
			item.Kind = Type.Accessory;
			item.Price = 2300;

			item = new Item(124, "ThirdEye");
			item.Kind = Type.Accessory;
			item.Price = 9000;

			item = new Item(125, "Purse");
			item.Kind = Type.Accessory;
			item.Price = 14000;

			item = new Item(137, "PetWeedgora");
			item.Kind = Type.Accessory;
			item.Price = 1500;
			// Each living enemy takes Physical damage rolled from half the leader's STR up to that
			// plus 5; STR 30 gives 15 to 20.
			item.BattleUse = (slot, battle) =>
			{
				line ("PetWeedgoraUse", "$NAME$", Party.Leader.Name);
				new SFX (7);
				new MethodCall (() =>
				{
					foreach (Enemy e in battle.EnemyParty)
					{
						if (!e.IsDefeated)
						{
							int dmg = battle.CalculateDamage (e, Party.Leader.STR / 2, Party.Leader.STR / 2 + 5, Element.Physical);
							battle.DealDamage (Party.Leader, e, dmg, Element.Physical);
						}
					}

					play ();
				});

				play ();
			};
			// Next(10) splits ten ways: 0 queues only a dirt-roll line, 1 heals the party by 1
			// through HealFor, and 2 to 9 attack. The attack checks a hit on each living enemy,
			// rolls from the leader's STR minus 15 to minus 10 and deals it with Character.None as
			// source, and a Halter follows it.
			item.OnRoundBegin = (wearer, slot, battle) =>
			{
				int roll = Game.RNG.Next (10);

				if (roll == 0)
				{
					new SFX (51);
					line ("PetWeedgoraDirtRoll", "$NAME$", wearer.Name);
				}
				else if (roll == 1)
				{
					new MethodCall (() =>
					{
						battle.Readout.LogBreak ();
						battle.Readout.Queue (Game.String ("PetWeedgoraHeal", "Items").Replace ("$NAME$", wearer.Name));
						HealFor (1, null);
					});
				}
				else
				{
					new MethodCall (() =>
					{
						battle.Readout.LogBreak ();
						battle.Readout.Queue (Game.String ("PetWeedgoraAttack", "Items").Replace ("$NAME$", wearer.Name));
						CalveVan.Audio.Sound.Play (7);
						foreach (Enemy e in battle.EnemyParty)
						{
							if (!e.IsDefeated)
							{
								if (battle.CalculateHit (wearer, e))
								{
									int dmg = battle.CalculateDamage (e, Party.Leader.STR - 15, Party.Leader.STR - 10, Element.Physical);
									battle.DealDamage (Character.None, e, dmg, Element.Physical);
								}
							}
						}
					});
					new Halter ();
				}

				play ();
			};

			//USABLES
			Item.All [151] = new Item (151, "Heal1");
				Item.All [151].Kind = Type.Consumable;
				Item.All [151].TotalUses = 4;
				Item.All [151].Price = 35;
				// HealFor queues the Use header and the results, spends one use and plays the
				// script; the caller only plays the heal sound, at once, when HealFor reports that
				// someone gained HP. An amount of 50 becomes 37 to 62 per member.
				Item.All [151].FieldUse = (ItemSlot slot) =>
				{
					if (HealFor (50, true, slot))
						CalveVan.Audio.Sound.Play (CalveVan.Audio.Sound.Heal);
				};
				Item.All [151].BattleUse = (slot, battle) =>
				{
					if (HealFor (50, true, slot))
						CalveVan.Audio.Sound.Play (CalveVan.Audio.Sound.Heal);
				};
			Item.All [152] = new Item (152, "Heal2");
				Item.All [152].Kind = Type.Consumable;
				Item.All [152].TotalUses = 6;
				Item.All [152].Price = 100;
				// An amount of 150 becomes 112 to 187 per member before the MaxHP cap.
				Item.All [152].FieldUse = (ItemSlot slot) =>
				{
					if (HealFor (150, true, slot))
						CalveVan.Audio.Sound.Play (CalveVan.Audio.Sound.Heal);
				};
				Item.All [152].BattleUse = (slot, battle) =>
				{
					if (HealFor (150, true, slot))
						CalveVan.Audio.Sound.Play (CalveVan.Audio.Sound.Heal);
				};
			Item.All [153] = new Item (153, "Heal3");
				Item.All [153].Kind = Type.Consumable;
				Item.All [153].TotalUses = 7;
				Item.All [153].Price = 750;
				// An amount of 400 becomes 300 to 499 per member before the MaxHP cap.
				Item.All [153].FieldUse = (ItemSlot slot) =>
				{
					if (HealFor (400, true, slot))
						CalveVan.Audio.Sound.Play (CalveVan.Audio.Sound.Heal);
				};
				Item.All [153].BattleUse = (slot, battle) =>
				{
					if (HealFor (400, true, slot))
						CalveVan.Audio.Sound.Play (CalveVan.Audio.Sound.Heal);
				};
			Item.All [154] = new Item (154, "Heal4");
				Item.All [154].Kind = Type.Consumable;
				Item.All [154].TotalUses = 5;
				Item.All [154].Price = 1500;
				// An amount of 999 skips HealFor's random spread, so each living member is simply
				// raised to MaxHP.
				Item.All [154].FieldUse = (ItemSlot slot) =>
				{
					if (HealFor (999, slot))
						CalveVan.Audio.Sound.Play (CalveVan.Audio.Sound.Heal);
				};
				Item.All [154].BattleUse = (slot, battle) =>
				{
					if (HealFor (999, slot))
						CalveVan.Audio.Sound.Play (CalveVan.Audio.Sound.Heal);
				};
			Item.All [155] = new Item (155, "Life1");
				Item.All [155].Kind = Type.Consumable;
				Item.All [155].TotalUses = 4;
				Item.All [155].Price = 1100;
				Item.All [155].FieldUse = (ItemSlot slot) =>
				{
					// Brings back every defeated member at 999 HP, capped at MaxHP. No battle is
					// passed, so PartyMembersLeft is left alone.
					Revive (999, slot);
				};
			Item.All [156] = new Item (156, "Life2");
				Item.All [156].Kind = Type.Consumable;
				Item.All [156].TotalUses = 3;
				Item.All [156].Price = 4500;
				Item.All [156].FieldUse = (ItemSlot slot) =>
				{
					Revive (999, slot);
				};
				Item.All [156].BattleUse = (slot, battle) =>
				{
					// Passing the battle lets Revive add each revived member back to
					// PartyMembersLeft.
					Revive (999, slot, battle);
				};
			
			item = new Item (166, "Life3");
			item.Kind = Type.Consumable;
			item.TotalUses = 3;
			item.Price = 10000;
			// Checks only Party.Members 0 to 2 for missing HP. If any is below MaxHP, a deferred
			// step fills HP and clears IsDefeated for each member present, then one use is spent;
			// otherwise NotNow is queued and nothing is spent.
			item.FieldUse = (ItemSlot slot) =>
			{
				new SFX (CalveVan.Audio.Sound.Heal);
				line ("Use", "$ITEM$", slot.Item.Name);
				if ((Party.Members [0] != null && Party.Members [0].HP < Party.Members [0].MaxHP) ||
					(Party.Members [1] != null && Party.Members [1].HP < Party.Members [1].MaxHP) ||
					(Party.Members [2] != null && Party.Members [2].HP < Party.Members [2].MaxHP))
				{
					new MethodCall (() =>
					{
						foreach (Character c in Party.Members)
						{
							if (c != null)
							{
								if (c.HP < c.MaxHP)
									c.HP = c.MaxHP;
								if (c.IsDefeated)
									c.IsDefeated = false;
							}
						}
					});
					new SFX (55);
					line ("Life3Use");
					consume (slot, "UseUp");
				}
				else
					line ("NotNow");

				play ();
			};
			// Differs from the field version: a player ailment alone also allows use, debuffs are
			// cleared first, and each revived member is added back to PartyMembersLeft.
			item.BattleUse = (slot, battle) =>
			{
				new SFX(CalveVan.Audio.Sound.Heal);
				line("Use", "$ITEM$", slot.Item.Name);
				if (battle.PlayerHasAnyAilments () ||
					(Party.Members [0] != null && Party.Members [0].HP < Party.Members [0].MaxHP) ||
					(Party.Members [1] != null && Party.Members [1].HP < Party.Members [1].MaxHP) ||
					(Party.Members [2] != null && Party.Members [2].HP < Party.Members [2].MaxHP))
				{
					new MethodCall (() =>
					{
						battle.ClearDebuffsFromPlayer ();
						foreach (Character c in Party.Members)
						{
							if (c != null)
							{
								if (c.HP < c.MaxHP)
									c.HP = c.MaxHP;
								if (c.IsDefeated)
								{
									c.IsDefeated = false;
									battle.PartyMembersLeft++;
								}
							}
						}
					});
					new SFX(55);
					line("Life3Use");
					consume (slot, "UseUp");
				}
				else
					line ("NotNow");

				play ();
			};
			item = new Item (160, "Antidote");
			item.Kind = Type.Consumable;
			item.Price = 320;
			item.TotalUses = 6;
			// Spends a use only when a Poison effect is on the player. The clear is queued as a
			// step ahead of the AntidoteUse text.
			item.BattleUse = (slot, battle) =>
			{
				new SFX (44);
				line ("Use", "$ITEM$", slot.Item.Name);
				if (battle.PlayerHasEffectType (StatusEffect.Type.Poison))
				{
					new MethodCall (() =>
					{
						battle.ClearStatusEffectFromPlayer (StatusEffect.Type.Poison);
					});
					line ("AntidoteUse");
					consume (slot, "UseUp");
				}
				else
					line ("AntidoteNoUse");
					
				play ();
			};
			item = new Item (161, "Clear1");
			item.Kind = Type.Consumable;
			item.Price = 1250;
			item.TotalUses = 5;
			// Gathers the player's effects whose IsGood is false, picks one, and clears by passing
			// its Effect value; the chosen effect is captured by the MethodCall and read when that
			// step runs.
			item.BattleUse = (slot, battle) =>
			{
				new SFX (44);
				line ("Use", "$ITEM$", slot.Item.Name);
				List<StatusEffect> ses = new List<StatusEffect> (battle.PlayerEffects.Count);
				foreach (StatusEffect se in battle.PlayerEffects)
				{
					if (!se.IsGood)
						ses.Add (se);
				}
				if (ses.Count > 0)
				{
					// With three bad effects, Next(0, 3) picks index 0, 1 or 2.
					StatusEffect se = ses [Game.RNG.Next (0, ses.Count)];
					new MethodCall (() =>
					{
						battle.ClearStatusEffectFromPlayer (se.Effect);
					});
					line ("Clear1Use", "$EFFECT$", se.Name);
					consume (slot, "UseUp");
				}
				else
					line ("ClearNoUse", "$NAME$", Party.Leader.Name);

				play ();
			};
			item = new Item (162, "Clear2");
			item.Kind = Type.Consumable;
			item.Price = 5600;
			item.TotalUses = 3;
			// Counts the player's bad effects before ClearDebuffsFromPlayer, which runs at once
			// rather than deferred. The count only decides which text is queued and whether a use
			// is spent.
			item.BattleUse = (slot, battle) =>
			{
				new SFX (68);
				line ("Use", "$ITEM$", slot.Item.Name);
				int count = 0;
				foreach (StatusEffect se in battle.PlayerEffects)
				{
					if (!se.IsGood)
						count++;
				}

				battle.ClearDebuffsFromPlayer ();

				if (count > 0)
				{
					line ("Clear2Use");
					consume (slot, "UseUp");
				}
				else
					line ("ClearNoUse", "$NAME$", Party.Leader.Name);

				play ();
			};
			Item.All [157] = new Item (157, "Escape");
			Item.All [157].Kind = Type.Consumable;
			Item.All [157].TotalUses = 6;
			Item.All [157].Price = 320;
			Item.All [157].FieldUse = (ItemSlot slot) =>
			{
				// A ReturnToSector.X of 0 or more means a return point is set; a negative value
				// makes the item refuse without spending a use. The warp, south facing, blanking
				// and map set run as one deferred step, and the music changes only when the
				// playing track differs from the one Map.World lists for Party.Map, read after the
				// warp.
				if (Party.ReturnToSector.X >= 0)
				{
					line ("EscapeUse");
					new MethodCall (() =>
					{
						CalveVan.Audio.Sound.Play (16);
						Party.WarpTo (Party.ReturnToSector.X, Party.ReturnToSector.Y, Party.ReturnToTile.X, Party.ReturnToTile.Y);
						Party.Facing = (int)Direction.South;
						Game.AreaMap.BlankFor (16);
						Game.AreaMap.Set ();
						if (Music.TrackPlaying != Map.World [Party.Map.X, Party.Map.Y].Music)
							Game.AreaMap.SetMusic (Map.World [Party.Map.X, Party.Map.Y].Music);
					});
					// On the last use a Wait(16) is queued first; Script.Last is then a Wait, so
					// consume adds no Halter before its Shatter sound and text.
					if (slot.Uses == 1)
						new Wait (16);
					consume (slot, "Shatter");
				}
				else
					line ("EscapeNoUse");

				Script.Play ();
			};
			item = new Item (171, "Scan");
			item.Kind = Type.Consumable;
			item.Price = 250;
			item.TotalUses = 6;
			// Queues one line per living enemy, listing the weaknesses that have scan text. A use
			// is spent even if every enemy shows ScanNone.
			item.BattleUse = (slot, battle) =>
			{
				new SFX (68);
				line ("ScanUse10", "$NAME$", Party.Leader.Name);
				new SFX (64);
				line ("ScanUse20");
				string sep = Game.String ("ScanBreak", "Items");
				foreach (Enemy e in battle.EnemyParty)
				{
					if (!e.IsDefeated)
					{
						int weaknessCount = 0;
						string weaknessText = string.Empty;
						// weaknessCount counts the listed weaknesses, less those for elements
						// without scan text. A value of 0 means "ScanNone" even when Weaknesses is
						// not empty.
						foreach (Element weakness in e.Weaknesses)
						{
							weaknessCount++;
							switch (weakness)
							{
							case Element.Fire:
								{ weaknessText += sep + Game.String ("ScanFire", "Items"); break; }
							case Element.Water:
								{ weaknessText += sep + Game.String ("ScanWater", "Items"); break; }
							case Element.Ice:
								{ weaknessText += sep + Game.String ("ScanIce", "Items"); break; }
							case Element.Lightning:
								{ weaknessText += sep + Game.String ("ScanLightning", "Items"); break; }
							case Element.Earth:
								{ weaknessText += sep + Game.String ("ScanEarth", "Items"); break; }
							case Element.Wind:
								{ weaknessText += sep + Game.String ("ScanWind", "Items"); break; }
							case Element.Light:
								{ weaknessText += sep + Game.String ("ScanLight", "Items"); break; }
							case Element.Dark:
								{ weaknessText += sep + Game.String ("ScanDark", "Items"); break; }
							case Element.Physical:
								{ weaknessText += sep + Game.String ("ScanPhysical", "Items"); break; }
							case Element.Piercing:
								{ weaknessText += sep + Game.String ("ScanPiercing", "Items"); break; }
							default:
								{ weaknessCount--; break; }
							}
						}
						// Each piece of text was prefixed with sep, so Remove(0, sep.Length) drops
						// only the first one: Fire then Ice builds sep+Fire+sep+Ice, shown as
						// Fire+sep+Ice under the ScanWeak header.
						if (weaknessCount > 0)
							new Line (Game.String ("ScanWeak", "Items").Replace ("$ENEMY$", e.Name) + "\n" + weaknessText.Remove (0, sep.Length));
						else
							line ("ScanNone", "$ENEMY$", e.Name);
					}
				}
				consume (slot, "UseUp");
				play ();
			};
			Item.All [158] = new Item (158, "EXPx2");
			Item.All [158].Kind = Type.Consumable;
			Item.All [158].Price = 300;
			Item.All [158].TotalUses = 5;
			// Sets battle.Experience outright to three times BaseEnemyEXP instead of adding to it,
			// so when both EXP items are used, whichever runs last decides the value.
			Item.All [158].BattleUse = (slot, battle) =>
			{
				new SFX (66);
				new Line (Game.String ("EXPx2Use", "Items"));

				battle.Experience = battle.BaseEnemyEXP * 3;

				consume (slot, "UseUp");

				Script.Play ();
			};
			item = new Item (159, "EXPx4");
			item.Kind = Type.Consumable;
			item.Price = 8600;
			item.TotalUses = 1;
			// Same pattern with seven times BaseEnemyEXP; a base of 120 gives 840.
			item.BattleUse = (slot, battle) =>
			{
				new SFX (66);
				new Line (Game.String ("EXPx4Use", "Items"));

				battle.Experience = battle.BaseEnemyEXP * 7;

				consume (slot, "UseUp");

				Script.Play ();
			};
			item = new Item (163, "Wine");
			item.Kind = Type.Consumable;
			item.Price = 225;
			item.TotalUses = 4;
			// HealFor(25, null) heals each living member by 18 to 31, capped, with no Use header
			// and no use spent there. The Drunk effect (STR +25, CON +5, SPD -50, length Next(3,
			// 7)) is added only when none is active, and one Wine use is always spent.
			item.BattleUse = (slot, battle) =>
			{
				new SFX (47);
				line ("WineUseA", "$NAME$", Party.Leader.Name);
				new SFX (65);
				line ("WineUseB");
				HealFor (25, null);
				if (!battle.PlayerHasEffectType (StatusEffect.Type.Drunk))
				{
					new MethodCall (() =>
					{
						StatusEffect se = new StatusEffect ("Drunk", false, StatusEffect.Type.Drunk, Element.None, Game.RNG.Next (3, 7));
						se.Buff.STR = 25;
						se.Buff.CON = 5;
						se.Buff.SPD = -50;
						battle.ApplyStatusEffectToPlayer (se);
					});
				}
				if (Game.RNG.Next (2) == 0)
					line ("WineUseC");
				consume (slot, "UseUp");

				play ();
			};
			// The field version heals and spends a use the same way but applies no Drunk effect.
			item.FieldUse = (slot) =>
			{
				new SFX (47);
				line ("WineUseA", "$NAME$", Party.Leader.Name);
				new SFX (65);
				line ("WineUseB");
				HealFor (25, null);
				if (Game.RNG.Next (2) == 0)
					line ("WineUseC");
				consume (slot, "UseUp");

				play ();
			};
			item = new Item (164, "DowsingRod");
			item.Kind = Type.Consumable;
			item.Price = 140;
			item.TotalUses = 3;
			// Tries fixed spots first, each matched on sector (mx, my) and tile (x, y) and guarded
			// by switches, then falls back on positionRoll. A use is always spent, even when
			// nothing is found.
			item.FieldUse = (ItemSlot slot) =>
			{
				line ("DowsingRodUse", "$NAME$", Party.Leader.Name);
				// Throws the spot's switch at once, while the script is still being built, so the
				// spot is marked as dug before the deferred step adds the item and unlocks the
				// Dowser achievement.
				Action<Item, string> dig = (itemToUncover, switchToThrow) =>
				{
					Switch.Throw (switchToThrow);
					line ("DowsingRodWork");
					new SFX (24);
					new MethodCall (() =>
					{
						Party.Inventory.AddNew (itemToUncover);
						CalveVan.Extras.Achievements.Dowser.Unlock ();
					});
					line ("DowsingRodItem", "$ITEM$", itemToUncover.Name);
				};

				// positionRoll = MapX + MapY * 24 + X + Y * 16; sector (2, 3) at tile (5, 1) gives
				// 2 + 72 + 5 + 16 = 95.
				int positionRoll = Party.Map.X + Party.Map.Y * 24 + (Party.MapPosition.X + Party.MapPosition.Y * 16);
				int mx = Party.Map.X;
				int my = Party.Map.Y;
				int x = Party.MapPosition.X;
				int y = Party.MapPosition.Y;

				// The first four spots each need one switch set. The first three also need
				// CheckAndThrow on a second switch to return false, and they apply loot and item
				// at once rather than in a MethodCall. The fourth tests its second switch with
				// plain Check and starts a scripted battle whose callback throws it, so the spot
				// can be dowsed again until that callback runs. Later spots go through dig, each
				// behind its own switch.
				if (mx == 06 && my == 04 && x == 10 && y == 03 && Switch.Check ("0xB051") && !Switch.CheckAndThrow ("0xB05A"))
					{ line ("DowsingRodWork"); new SFX (24); line ("Dowse100"); Party.Loot += 200; Game.Records.TotalLoot += 200; Party.Inventory.AddNew (Item.Find ("Life2")); }
				
				else if (mx == 07 && my == 03 && x == 07 && y == 08 && Switch.Check ("0xB053") && !Switch.CheckAndThrow ("0xB05B"))
					{ line ("DowsingRodWork"); new SFX (24); line ("Dowse110"); Party.Loot += 1200; Game.Records.TotalLoot += 1200; Party.Inventory.AddNew (Item.Find ("SpaceSuit")); }

				else if (mx == 05 && my == 04 && x == 10 && y == 06 && Switch.Check ("0xB055") && !Switch.CheckAndThrow ("0xB05C"))
					{ line ("DowsingRodWork"); new SFX (24); line ("Dowse120"); Party.Loot += 3500; Game.Records.TotalLoot += 3500; Party.Inventory.AddNew (Item.Find ("PolishedArmor")); }

				else if (mx == 08 && my == 05 && x == 09 && y == 04 && Switch.Check ("0xB057") && !Switch.Check ("0xB05D"))
					{ line ("DowsingRodWork"); line ("Dowse130"); new ScriptedBattle (8, false, () => Switch.Throw ("0xB05D"), null, EnemyType.DeadEater.Invariable(), EnemyType.DryBones.Invariable(), EnemyType.DryBones.Invariable(), EnemyType.DryBones.Invariable(), EnemyType.DeadEater.Invariable()); }

				else if (mx == 05 && my == 04 && x == 11 && y == 04 && !Switch.Check ("0xB05E"))
					dig (Item.Find ("Life2"), "0xB05E");

				else if (mx == 06 && my == 04 && x == 06 && y == 08 && !Switch.Check ("0xB05F"))
					dig (Item.Find ("Ore5"), "0xB05F");

				else if (mx == 06 && my == 04 && x == 11 && y == 04 && !Switch.Check ("0xB060"))
					dig (Item.Find ("Longbow"), "0xB060");

				else if (mx == 06 && my == 05 && x == 02 && y == 07 && !Switch.Check ("0xB061"))
					dig (Item.Find ("DoubleScroll"), "0xB061");

				else if (mx == 06 && my == 03 && x == 06 && y == 07 && !Switch.Check ("0xB062"))
					dig (Item.Find ("SpeedScroll"), "0xB062");

				else if (mx == 07 && my == 03 && x == 12 && y == 05 && !Switch.Check ("0xB063"))
					dig (Item.Find ("TokenAGL"), "0xB063");

				else if (mx == 07 && my == 05 && x == 11 && y == 04 && !Switch.Check ("0xB064"))
					dig (Item.Find ("LongCloak"), "0xB064");

				else if (mx == 08 && my == 05 && x == 08 && y == 06 && !Switch.Check ("0xB065"))
				{ dig (Item.Find ("DowsingRod"), "0xB065"); line ("DowsingRodHuh"); }

				else if (mx == 07 && my == 03 && x == 04 && y == 07 && !Switch.Check ("0xB066"))
					dig (Item.Find ("TokenHP"), "0xB066");
				else if (mx == 08 && my == 03 && x == 07 && y == 04 && !Switch.Check ("0xB067"))
					dig (Item.Find ("TokenSTR"), "0xB067");
				else if (mx == 08 && my == 04 && x == 09 && y == 03 && !Switch.Check ("0xB068"))
					dig (Item.Find ("Life3"), "0xB068");
				else if (mx == 07 && my == 04 && x == 06 && y == 02 && !Switch.Check ("0xB069"))
					dig (Item.Find ("TokenCON"), "0xB069");
				else if (mx == 08 && my == 08 && x == 13 && y == 05 && !Switch.Check ("0xB06A"))
					dig (Item.Find ("Life2"), "0xB06A");
				else if (mx == 03 && my == 05 && x == 03 && y == 10 && !Switch.Check ("0xB06B"))
					dig (Item.Find ("TokenHP"), "0xB06B");
				else if (mx == 02 && my == 02 && x == 07 && y == 07 && !Switch.Check ("0xB06C"))
					dig (Item.Find ("GlassSword"), "0xB06C");
				else if (mx == 11 && my == 04 && x == 10 && y == 06 && !Switch.Check ("0xB06D"))
					dig (Item.Find ("EXPx4"), "0xB06D");
				else if (mx == 07 && my == 10 && x == 09 && y == 06 && !Switch.Check ("0xB06E"))
					dig (Item.Find ("Ore6"), "0xB06E");

				// General fallback
				else if (positionRoll % All.Length == 0 && !Party.Inventory.IsFull)
				{
					// Reached when positionRoll is a multiple of All.Length (256), such as 0 at
					// sector (0, 0) tile (0, 0), and the inventory has room. A Next(5) result
					// other than 0 gives Heal2 and 0 gives Heal3; the item is added at once.
					Item found;
					if (Game.RNG.Next (5) != 0)
						found = Find ("Heal2");
					else
						found = Find ("Heal3");
					line ("DowsingRodWork");
					new SFX (24);
					line ("DowsingRodItem", "$ITEM$", found.Name);
					Party.Inventory.AddNew (found);
				}
				else if (positionRoll % 5 == 0)
				{
					// Reached when positionRoll is a multiple of 5, as 95 is. Unless Next(20)
					// gives 0, the amount is Next(10, 40); otherwise it is Next(100, 250 + Level /
					// 4 * 100), so a level 13 hero gets 13 / 4 = 3 and an upper bound of 550.
					int amount;
					if (Game.RNG.Next (20) != 0)
						amount = Game.RNG.Next (10, 40);
					else
						amount = Game.RNG.Next (100, 250 + Character.Hero.Level / 4 * 100);
					line ("DowsingRodWork");
					new SFX (24);
					line ("DowsingRodMoney", "$AMOUNT$", amount.ToString ());
					Party.Loot += amount;
					Game.Records.TotalLoot += amount;
				}
				else
					line ("DowsingRodDidntWork");

				consume (slot, "UseUp");

				play ();
			};
			item = new Item (165, "RestoreStaff");
			item.Kind = Type.Consumable;
			item.Price = 11000;
			item.TotalUses = 1;
			// Adds each other slot's TotalUses to its current Uses, so a Heal1 slot at 1 use goes
			// to 5. Equipment, with TotalUses 0, is skipped, and slots holding the staff are
			// skipped by comparing the item; the staff's single use is then spent.
			item.FieldUse = (ItemSlot slot) =>
			{
				new SFX (24);
				line("RestoreStaffUse");
				
				Item restoreStaff = Find ("RestoreStaff");
				foreach (ItemSlot s in Party.Inventory.Contents)
				{
					if (s.Item != restoreStaff && s.Item.TotalUses > 0)
						s.Uses += s.Item.TotalUses;
				}

				consume (slot, "UseUp");

				play ();
			};
			item = new Item (167, "TokenHP");
			// Only Kind and Price are set for the four tokens.
			item.Kind = Type.Consumable;
			item.Price = 3000;
			item = new Item (168, "TokenSTR");
			item.Kind = Type.Consumable;
			item.Price = 2000;
			item = new Item (169, "TokenCON");
			item.Kind = Type.Consumable;
			item.Price = 2000;
			item = new Item (170, "TokenAGL");
			item.Kind = Type.Consumable;
			item.Price = 2000;
			

			//THROWABLES
			item = new Item (181, "ThrowingStars");
			item.Kind = Type.Throwable;
			item.TotalUses = 10;
			item.Price = 20;
			// Each living enemy takes 12 to 16 Piercing damage from the leader, while the name in
			// the text comes from battle.PlayerRep.
			item.BattleUse = (slot, battle) =>
			{
				new SFX (13);
				new Line (Game.String ("ThrowingStarsUse", "Items").Replace ("$NAME$", battle.PlayerRep.Name));

				new SFX (7);
				new MethodCall (() =>
				{
					battle.Readout.LogBreak ();
					foreach (Enemy e in battle.EnemyParty)
					{
						if (!e.IsDefeated)
						{
							int dmg = battle.CalculateDamage (e, 12, 16, Element.Piercing);
							battle.DealDamage (Party.Leader, e, dmg, Element.Piercing);
						}
					}
				});

				consume (slot, "UseUp");

				Script.Play ();
			};
			item = new Item (195, "ShortBow");
			item.Kind = Type.Throwable;
			item.TotalUses = 10;
			item.Price = 275;
			// Same shape as ThrowingStars, with 125 to 150 damage per living enemy.
			item.BattleUse = (slot, battle) =>
			{
				new SFX (13);
				new Line (Game.String ("ShortBowUse", "Items").Replace ("$NAME$", battle.PlayerRep.Name));

				new SFX (7);
				new MethodCall (() =>
				{
					battle.Readout.LogBreak ();
					foreach (Enemy e in battle.EnemyParty)
					{
						if (!e.IsDefeated)
						{
							int dmg = battle.CalculateDamage (e, 125, 150, Element.Piercing);
							battle.DealDamage (Party.Leader, e, dmg, Element.Piercing);
						}
					}
				});

				consume (slot, "UseUp");

				Script.Play ();
			};
			item = new Item (197, "Longbow");
			item.Kind = Type.Throwable;
			item.TotalUses = 10;
			item.Price = 2000;
			// Reuses the ShortBowUse text; damage per living enemy is 275 to 300.
			item.BattleUse = (slot, battle) =>
			{
				new SFX (13);
				new Line (Game.String ("ShortBowUse", "Items").Replace ("$NAME$", battle.PlayerRep.Name));

				new SFX (7);
				new MethodCall (() =>
				{
					battle.Readout.LogBreak ();
					foreach (Enemy e in battle.EnemyParty)
					{
						if (!e.IsDefeated)
						{
							int dmg = battle.CalculateDamage (e, 275, 300, Element.Piercing);
							battle.DealDamage (Party.Leader, e, dmg, Element.Piercing);
						}
					}
				});

				consume (slot, "UseUp");

				Script.Play ();
			};
			item = new Item (203, "Crossbow");
			item.Kind = Type.Throwable;
			item.TotalUses = 5;
			item.Price = 9200;
			// Five uses, each dealing 450 to 500 Piercing damage to every living enemy.
			item.BattleUse = (slot, battle) =>
			{
				new SFX (13);
				new Line (Game.String ("CrossbowUse", "Items").Replace ("$NAME$", battle.PlayerRep.Name));

				new SFX (7);
				new MethodCall (() =>
				{
					battle.Readout.LogBreak ();
					foreach (Enemy e in battle.EnemyParty)
					{
						if (!e.IsDefeated)
						{
							int dmg = battle.CalculateDamage (e, 450, 500, Element.Piercing);
							battle.DealDamage (Party.Leader, e, dmg, Element.Piercing);
						}
					}
				});

				consume (slot, "UseUp");

				Script.Play ();
			};
			item = new Item (194, "GlassSword");
			item.Kind = Type.Throwable;
			item.TotalUses = 1;
			item.Price = 425;
			// Deals 525 to 575 damage as Element.None to each entry in EnemyParty. Drop removes
			// the slot directly instead of calling consume, so no UseUp text is queued.
			item.BattleUse = (slot, battle) =>
			{
				new SFX (23);
				line ("GlassSwordUse", "$NAME$", Party.Leader.Name);

				new MethodCall (() =>
				{
					battle.Readout.LogBreak ();
					battle.Readout.Queue (Game.String ("GlassSwordBreak", "Items"));
					foreach (Enemy e in battle.EnemyParty)
					{
						int dmg = battle.CalculateDamage (e, 525, 575, Element.None);
						battle.DealDamage (Party.Leader, e, dmg, Element.None);
					}
				});
					
				Party.Inventory.Drop (slot);

				Script.Play ();
			};
			item = new Item (199, "Snowball");
			item.Kind = Type.Throwable;
			item.TotalUses = 6;
			item.Price = 1500;
			// Needs all three party slots filled and standing. The thrower is Next(3), and
			// removing it from {0, 1, 2} leaves two choices, so the target always differs: thrower
			// 1 leaves {0, 2}, and a roll of 1 picks member 2. No use is spent in the field.
			item.FieldUse = (ItemSlot slot) =>
			{
				if (Party.Members [0] != null && !Party.Members [0].IsDefeated && Party.Members [1] != null && !Party.Members [1].IsDefeated && Party.Members [2] != null && !Party.Members [2].IsDefeated)
				{
					List<int> order = new List<int> {0,1,2};
					int thrower = Game.RNG.Next (3);
					order.RemoveAt (thrower);
					int target = order [Game.RNG.Next (2)];
					new SFX (54);
					line ("SnowballUseB10", "$NAME1$", Party.Members [thrower].Name, "$NAME2$", Party.Members [target].Name);
					new SFX (67);
					new MethodCall (() => { Game.Shake (1, 0.1f); });
					line ("SnowballHit");
					line ("SnowballUseB20");
				}
				else
					line ("SnowballNoUse");

				play ();
			};
			// Battle version: 100 to 150 Ice damage to each living enemy, then one use spent.
			item.BattleUse = (slot, battle) =>
			{
				new SFX (54);
				new Line (Game.String ("SnowballUseA", "Items").Replace ("$NAME$", battle.PlayerRep.Name));

				new SFX (67);
				new MethodCall (() =>
				{
					battle.Readout.LogBreak ();
					battle.Readout.Queue (Game.String ("SnowballHit", "Items"));
					foreach (Enemy e in battle.EnemyParty)
					{
						if (!e.IsDefeated)
						{
							int dmg = battle.CalculateDamage (e, 100, 150, Element.Ice);
							battle.DealDamage (Party.Leader, e, dmg, Element.Ice);
						}
					}
				});

				consume (slot, "UseUp");

				Script.Play ();
			};
			item = new Item (182, "FireScroll");
			item.Kind = Type.Throwable;
			item.TotalUses = 5;
			item.Price = 129;
			// A leader level below 30 casts the first tier and 30 or above the second, with
			// Character.None as caster. The other seven element scrolls use the same split.
			item.BattleUse = (slot, battle) =>
			{
				if (Party.Leader.Level < 30)
					Spell.UseFire1 (battle, Character.None);
				else
					Spell.UseFire2 (battle, Character.None);
					
				consume (slot, "UseUp");

				Script.Play ();
			};
			item = new Item (183, "IceScroll");
			item.Kind = Type.Throwable;
			item.TotalUses = 5;
			item.Price = 129;
			item.BattleUse = (slot, battle) =>
			{
				if (Party.Leader.Level < 30)
					Spell.UseIce1 (battle, Character.None);
				else
					Spell.UseIce2 (battle, Character.None);
					
				consume (slot, "UseUp");

				Script.Play ();
			};
			item = new Item (184, "LightningScroll");
			item.Kind = Type.Throwable;
			item.TotalUses = 5;
			item.Price = 129;
			item.BattleUse = (slot, battle) =>
			{
				if (Party.Leader.Level < 30)
					Spell.UseLightning1 (battle, Character.None);
				else
					Spell.UseLightning2 (battle, Character.None);
					
				consume (slot, "UseUp");
				Script.Play ();
			};
			item = new Item (185, "WaterScroll");
			item.Kind = Type.Throwable;
			item.TotalUses = 5;
			item.Price = 129;
			item.BattleUse = (slot, battle) =>
			{
				if (Party.Leader.Level < 30)
					Spell.UseWater1 (battle, Character.None);
				else
					Spell.UseWater2 (battle, Character.None);
					
				consume (slot, "UseUp");

				Script.Play ();
			};
			item = new Item (186, "EarthScroll");
			item.Kind = Type.Throwable;
			item.TotalUses = 5;
			item.Price = 129;
			item.BattleUse = (slot, battle) =>
			{
				if (Party.Leader.Level < 30)
					Spell.UseEarth1 (battle, Character.None);
				else
					Spell.UseEarth2 (battle, Character.None);
					
				consume (slot, "UseUp");

				Script.Play ();
			};
			item = new Item (187, "WindScroll");
			item.Kind = Type.Throwable;
			item.TotalUses = 5;
			item.Price = 129;
			item.BattleUse = (slot, battle) =>
			{
				if (Party.Leader.Level < 30)
					Spell.UseWind1 (battle, Character.None);
				else
					Spell.UseWind2 (battle, Character.None);
					
				consume (slot, "UseUp");

				Script.Play ();
			};
			item = new Item (201, "LightScroll");
			item.Kind = Type.Throwable;
			item.TotalUses = 5;
			item.Price = 1000;
			item.BattleUse = (slot, battle) =>
			{
				if (Party.Leader.Level < 30)
					Spell.UseLight1 (battle, Character.None);
				else
					Spell.UseLight2 (battle, Character.None);
					
				consume (slot, "UseUp");

				Script.Play ();
			};
			item = new Item (202, "DarkScroll");
			item.Kind = Type.Throwable;
			item.TotalUses = 5;
			item.Price = 1000;
			item.BattleUse = (slot, battle) =>
			{
				if (Party.Leader.Level < 30)
					Spell.UseDark1 (battle, Character.None);
				else
					Spell.UseDark2 (battle, Character.None);
					
				consume (slot, "UseUp");

				Script.Play ();
			};
			item = new Item (200, "PhilosopherStone");
			item.Kind = Type.Throwable;
			item.TotalUses = 5;
			item.Price = 2500;
			// Refused while a MaxHPup effect is active. Otherwise a deferred step removes
			// MaxHPdown, adds a MaxHPup buff of 100 with length 99, and adds 100 HP to each living
			// member, with no cap applied here.
			item.BattleUse = (slot, battle) =>
			{
				new SFX (44);
				line ("Use", "$ITEM$", slot.Item.Name);
				if (!battle.PlayerHasEffectType (StatusEffect.Type.MaxHPup))
				{
					new MethodCall (() =>
					{
						battle.ClearStatusEffectFromPlayer (StatusEffect.Type.MaxHPdown);
						StatusEffect se = new StatusEffect ("HPup", true, StatusEffect.Type.MaxHPup, Element.None, 99);
						se.Buff.MaxHP = 100;
						battle.ApplyStatusEffectToPlayer (se);
						foreach (Character c in Party.Members)
						{
							if (c != null && !c.IsDefeated)
								c.HP += 100;
						}
					});
					line ("PhilosopherStoneUse");
					consume (slot, "UseUp");
				}
				else
					line ("NotNow");

				play ();
			};
			item = new Item (198, "DoubleScroll");
			item.Kind = Type.Throwable;
			item.TotalUses = 5;
			item.Price = 2000;
			item.BattleUse = (slot, battle) =>
			{
				Spell.UseDouble (battle, Character.None);

				consume (slot, "UseUp");

				play ();
			};
			item = new Item (188, "StrengthScroll");
			item.Kind = Type.Throwable;
			item.TotalUses = 3;
			item.Price = 212;
			item.BattleUse = (slot, battle) =>
			{
				Spell.UseFury1 (battle, Character.None);

				consume (slot, "UseUp");

				Script.Play ();
			};
			item = new Item (189, "DefenseScroll");
			item.Kind = Type.Throwable;
			item.TotalUses = 3;
			item.Price = 399;
			item.BattleUse = (slot, battle) =>
			{
				Spell.UseBarrier1 (battle, Character.None);

				consume (slot, "UseUp");

				Script.Play ();
			};
			item = new Item (190, "SpeedScroll");
			item.Kind = Type.Throwable;
			item.TotalUses = 3;
			item.Price = 212;
			item.BattleUse = (slot, battle) =>
			{
				Spell.UseSwift1 (battle, Character.None);
				
				consume (slot, "UseUp");

				Script.Play ();
			};
			item = new Item (205, "DispelScroll");
			item.Kind = Type.Throwable;
			item.TotalUses = 4;
			item.Price = 2200;
			item.BattleUse = (slot, battle) =>
			{
				Spell.UseDispel (battle, Character.None);
				
				consume (slot, "UseUp");

				Script.Play ();
			};
			item = new Item (196, "VisibleScroll");
			item.Kind = Type.Throwable;
			item.TotalUses = 8;
			item.Price = 125;
			item.BattleUse = (slot, battle) =>
			{
				Spell.UseVisible1 (battle, Character.None);
				
				consume (slot, "UseUp");

				play ();
			};
			item = new Item (191, "PoisonScroll");
			item.Kind = Type.Throwable;
			item.TotalUses = 5;
			item.Price = 320;
			item.BattleUse = (slot, battle) =>
			{
				Spell.UsePoison1 (battle, Character.None);
				
				consume (slot, "UseUp");

				Script.Play ();
			};
			item = new Item (193, "Bait");
			item.Kind = Type.Consumable;
			item.TotalUses = 12;
			item.Price = 44;
			// Tries HealFor(5, slot), 3 to 6 HP per member; the BaitEat line is queued only when
			// nobody was healed.
			item.FieldUse = (ItemSlot slot) =>
			{
				if (!HealFor (5, slot))
				{
					new Line (Game.String ("BaitEat", "Items"));
					Script.Play ();
				}
			};
			// Applies a Bait effect to the enemy side for Next(7, 11), with its own wear-off text,
			// before the use text is queued.
			item.BattleUse = (slot, battle) =>
			{
				StatusEffect se = new StatusEffect ("Bait", false, StatusEffect.Type.Bait, Element.Bait, Game.RNG.Next (7, 11));
				se.WearOff = Game.String ("BaitGone", "Items");
				battle.ApplyStatusEffectToEnemy (se);
				new SFX (54);
				line ("BaitUse", "$NAME$", Party.Leader.Name);

				play ();
			};
			item = new Item (192, "Net");
			item.Kind = Type.Throwable;
			item.TotalUses = 5;
			item.Price = 50;
			// A living enemy immune to Ailment stops the throw at once with NetCantWork, and no
			// use is spent. Otherwise the net works when Next(100) is at most 60 minus the average
			// SPD; an average of 20 needs a roll of 40 or less.
			item.BattleUse = (slot, battle) =>
			{
				new SFX (54);
				new Line (Game.String ("NetUse", "Items").Replace ("$NAME$", Party.Leader.Name));
				int avgSPD = 0;
				foreach (Enemy e in battle.EnemyParty)
				{
					if (!e.IsDefeated && e.IsImmuneTo (Element.Ailment))
					{
						new SFX (31);
						new Line (Game.String ("NetCantWork", "Items"));
						Script.Play ();
						return;
					}
					else if (!e.IsDefeated)
						avgSPD += e.SPD;
				}
				// The sum covers living enemies only; two at SPD 30 and 10 with EnemiesLeft 2 give
				// 20.
				avgSPD /= battle.EnemiesLeft;
				if (Game.RNG.Next (100) <= 60 - avgSPD)
				{
					new SFX (21);
					new Line (Game.String ("NetWorked", "Items"));
					battle.ApplyStatusEffectToEnemy (new StatusEffect ("Immobile", false, StatusEffect.Type.Immobilize, Element.Ailment, Game.RNG.Next (2, 5)));
				}
				else
				{
					new SFX (31);
					new Line (Game.String ("NetMissed", "Items"));
				}
				consume (slot, "UseUp");
				
				Script.Play ();
			};
			item = new Item (206, "SleepDust");
			item.Kind = Type.Throwable;
			item.TotalUses = 3;
			item.Price = 5000;
			// SPDdown is always applied with Buff.SPD = Level / 3 * 2, so a level 20 leader gives
			// 6 * 2 = 12. A Sleep of 3 follows only when the difficulty roll below passes.
			item.BattleUse = (slot, battle) =>
			{
				new SFX (21);
				line ("SleepDustUse", "$NAME$", Party.Leader.Name);
				line ("SleepDustDrowsy");
				StatusEffect slow = new StatusEffect ("SPDdown", false, StatusEffect.Type.Slow, Element.Ailment, Game.RNG.Next (5, 8));
				slow.Buff.SPD = Party.Leader.Level / 3 * 2;
				battle.ApplyStatusEffectToEnemy (slow);
				// Sleep always takes below Moderate, two times in three on Moderate, and 40% of
				// the time above it.
				if ((int)Game.Difficulty <= -1 || ((int)Game.Difficulty <= 0 && (Game.RNG.Next (100) < 66)) || ((int)Game.Difficulty >= 1 && (Game.RNG.Next (100) < 40)))
				{
					StatusEffect sleep = new StatusEffect ("Sleep", false, StatusEffect.Type.Sleep, Element.Ailment, 3);
					battle.ApplyStatusEffectToEnemy (sleep);
				}

				consume (slot, "UseUp");

				play ();
			};
			item = new Item (204, "SmokeBomb");
			item.Kind = Type.Throwable;
			item.TotalUses = 4;
			item.Price = 1500;
			item.BattleUse = (slot, battle) =>
			{
				// The escape is deferred into a MethodCall after both lines; when escape isn't
				// allowed, only the refusal line is queued.
				if (battle.CanEscape)
				{
					new SFX (23);
					line ("SmokeBombEscape10", "$NAME$", Party.Leader.Name);
					line ("SmokeBombEscape20");
					new MethodCall (() =>
					{
						battle.Escape ();
					});
				}
				else
				{
					line ("SmokeBombNoEscape", "$NAME$", Party.Leader.Name);
				}

				play ();
			};

			//STORY
			item = new Item(236, "Glasses");
			item.Kind = Type.Story;
			item.IsSpecial = true;

			item = new Item(237, "Translator");
			item.Kind = Type.Story;
			item.IsSpecial = true;

			item = new Item(238, "CursedArtifact");
			// Its Kind is Weapon, so FormatItemStats prints a POW line for it: Power 0, Standard
			// class and a Death element give the STR-based label.
			item.Kind = Type.Weapon;
			item.AttackElement = Element.Death;
			item.StatBoost.MaxHP = -5;
			item.IsSpecial = true;

			item = new Item(239, "FerryTicket");
			item.Kind = Type.Story;
			item.IsSpecial = true;

			item = new Item(240, "Loupe");
			item.Kind = Type.Story;
			item.Price = 22000;

			item = new Item(241, "LoveLetter");
			item.Kind = Type.Story;
			item.IsSpecial = true;

			item = new Item(242, "Medicine");
			item.Kind = Type.Story;
			item.Price = 3200;

			item = new Item(243, "NumberSequence");
			item.Kind = Type.Story;
			item.IsSpecial = true;

			item = new Item(244, "Voucher");
			item.Kind = Type.Story;
			item.IsSpecial = true;

			item = new Item(246, "SpaceSuit");
			item.Kind = Type.Story;
			item.IsSpecial = true;

			item = new Item(247, "HealAll");
			item.Kind = Type.Story;
			item.IsSpecial = true;

			item = new Item(248, "AmuletRebirth");
			item.Kind = Type.Story;
			item.IsSpecial = true;

			item = new Item(249, "WaterShoes");
			item.Kind = Type.Story;
			item.IsSpecial = true;

			item = new Item(250, "BasementKey");
			item.Kind = Type.Story;
			item.IsSpecial = true;

			item = new Item(251, "Missiles");
			item.Kind = Type.Story;
			item.IsSpecial = true;

			item = new Item(252, "AlwaysCast");
			item.Kind = Type.Story;
			item.IsSpecial = true;

			item = new Item(253, "FreeDie");
			item.Kind = Type.Story;
			item.IsSpecial = true;

			item = new Item(254, "CheapHeal");
			item.Kind = Type.Story;
			item.Price = 10000;

			item = new Item(245, "Sextant");
			item.Kind = Type.Story;
			item.Price = 4000;
			// Shows coordinates counted from 1: sector (6, 4) at tile (10, 3) reads as 7, 5, 11,
			// 4.
			item.FieldUse = (slot) =>
			{
				line("SextantUse10", "$NAME$", Party.Leader.Name);
				line("SextantUse20",
					"$MAPX$", (Party.Map.X + 1).ToString(),
					"$MAPY$", (Party.Map.Y + 1).ToString(),
					"$X$", (Party.MapPosition.X + 1).ToString(),
					"$Y$", (Party.MapPosition.Y + 1).ToString());

				play();
			};

		}

		/// <summary>
		/// The index 0 placeholder, created on first read by GetByIndex. Find returns it when no
		/// handle matches, so callers get this instead of null.
		/// </summary>
		public static Item None 
		{
			get{ return GetByIndex (0); }
		}

		/// <summary>
		/// Fills an empty index with a placeholder that has no handle and returns it, so any index
		/// from 0 to 255 yields an Item. The placeholder's description key becomes "Desc", since C#
		/// concatenation treats a null string as empty.
		/// </summary>
		public static Item GetByIndex(int index)
		{
			if (All [index] == null)
				All [index] = new Item (index, null);
			return All [index];
		}

		/// <summary>
		/// Linear scan over All that skips null gaps and returns the first item whose Handle
		/// matches under string ==, which is exact and case-sensitive, or None when nothing
		/// matches.
		/// </summary>
		public static Item Find(string handle)
		{
			foreach (Item item in All)
			{
				if (item != null && item.Handle == handle)
					return item;
			}
			return None;
		}

		/// <summary>
		/// Stores the item in All right after setting Index, overwriting whatever was at that
		/// index. Name and Description come from the Items table keyed by the handle and by handle
		/// + "Desc". The three element lists start empty so that Init can add to them.
		/// </summary>
		private Item(int index, string handle)
		{
			Index = index;
			All [index] = this;
			Handle = handle;
			Name = Game.String (handle, "Items");
			Description = Game.String (handle + "Desc", "Items");
			// nextSortWeight is static and only ever increments, so a second Init keeps counting
			// up from where the first left off.
			SortWeight = nextSortWeight;
			nextSortWeight++;
			AttackElement = Element.None;
			Weaknesses = new List<Element> ();
			Strengths = new List<Element> ();
			Immunities = new List<Element> ();
		}

		public List<Element> Strengths { get; set; }
		public List<Element> Weaknesses { get; set; }
		public List<Element> Immunities { get; set; }

		/// <summary>
		/// Shorthand for the three-argument form with canHealAll false.
		/// </summary>
		public static bool HealFor(int amount, ItemSlot slot)
		{
			return HealFor (amount, false, slot);
		}

		/// <summary>
		/// Heals each living member and builds one text line for each member healed. A CheapHeal in
		/// the inventory turns any amount into 999. Below 999 each member's amount is scaled by a
		/// random factor from 0.75 to 1.25 and floored, then capped at MaxHP - HP. Returns false
		/// and queues NotNow when nobody gained HP; otherwise it queues the text, spends a use from
		/// slot when its item has TotalUses, and returns true. Either way it calls Script.Play
		/// itself.
		/// </summary>
		public static bool HealFor(int amount, bool canHealAll, ItemSlot slot)
		{
			string lines = string.Empty;
			int totalHealed = 0;

			if (Party.Inventory.Contains (Find ("CheapHeal")))
				amount = 999;
			
			foreach (Character c in Party.Members)
			{
				if (c != null && !c.IsDefeated)
				{
					int thisAmt = amount;
					// An amount of 999 skips the spread; for 100, a random value of 0.5 gives a
					// factor of 1.0 and heals 100, while 0 gives 75.
					if (thisAmt < 999)
						thisAmt = Mather.Floor (amount * Mather.Lerp (0.75f, 1.25f, (float)Game.RNG.NextDouble ()));
					
					// A member at 90 of 100 HP who rolls 30 gets 10, and since HP then equals
					// MaxHP, the HealFull text is used instead of the amount text.
					if (c.HP + thisAmt > c.MaxHP)
						thisAmt = c.MaxHP - c.HP;

					if (thisAmt > 0)
					{
						c.HP += thisAmt;
						totalHealed += thisAmt;
						if (c.HP == c.MaxHP)
							lines += "\n" + Game.String ("HealFull", "Items").Replace ("$NAME$", c.Name);
						else
							lines += "\n" + Game.String ("Heal", "Items").Replace ("$NAME$", c.Name).Replace ("$AMOUNT$", thisAmt.ToString ());
					}
				}
			}

			if (totalHealed <= 0)
			{ 
				// In battle the Use header is queued before NotNow; on the map only NotNow is
				// shown.
				if (slot != null && AppState.Current is Battle)
					new Line (Game.String ("Use", "Items").Replace ("$ITEM$", slot.Item.Name));
				new Line (Game.String ("NotNow", "Items"));
				Script.Play ();
				return false; 
			}
			else
			{
				// In battle the Use header and the member lines are separate Lines, so the joined
				// member text has its leading newline trimmed.
				if (AppState.Current is Battle)
				{
					if (slot != null)
						new Line (Game.String ("Use", "Items").Replace ("$ITEM$", slot.Item.Name));
					new Line (lines.TrimStart (new char[] { '\n' }));
				}
				else
				{
					// On the map, the "Use" text and the per-member lines are joined into one
					// Line. The leading "\n" of lines then acts as the separator, so it is only
					// trimmed when there is no slot text in front.
					if (slot != null)
						new Line (Game.String ("Use", "Items").Replace ("$ITEM$", slot.Item.Name) + lines); 
					else
						new Line (lines.TrimStart (new char[] { '\n' }));
				}
				if (slot != null)
				{
					if (slot.Item.TotalUses > 0)
						consume (slot, "UseUp");
				}
				Script.Play ();
				return true; 
			}
		}

		/// <summary>
		/// Sets every defeated member to toHP, capped at MaxHP, and counts them into
		/// PartyMembersLeft when a battle is passed. slot is read for its item name on every path,
		/// so it must not be null. With nobody down it queues NotNow and returns without spending
		/// anything; otherwise it spends a use with the Shatter message.
		/// </summary>
		public static void Revive(int toHP, ItemSlot slot, Battle battle = null)
		{
			string lines = string.Empty;
			bool revived = false;

			foreach (Character c in Party.Members)
			{
				if (c != null && c.IsDefeated)
				{
					c.HP = toHP;
					c.IsDefeated = false;
					if (battle != null)
						battle.PartyMembersLeft++;
					// toHP 999 with a MaxHP of 250 leaves 250.
					if (c.HP > c.MaxHP)
						c.HP = c.MaxHP;
					revived = true;
					lines += "\n" + Game.String ("Revive", "Items").Replace ("$NAME$", c.Name);
				}
			}

			if (revived)
			{
				// Called directly rather than queued as an SFX step.
				CalveVan.Audio.Sound.Play (15);
				if (AppState.Current is Battle)
				{
					new Line (Game.String ("LifeUse", "Items").Replace ("$ITEM$", slot.Item.Name));
					new Line (lines.TrimStart (new char[] { '\n' }));
				}
				else
					new Line (Game.String ("LifeUse", "Items").Replace ("$ITEM$", slot.Item.Name) + lines);
			}
			else
			{ 
				if (AppState.Current is Battle)
					new Line (Game.String ("LifeUse", "Items").Replace ("$ITEM$", slot.Item.Name));
				new Line (Game.String ("NotNow", "Items"));
				Script.Play ();
				return;
			}
			consume (slot, "Shatter");
			Script.Play ();
		}

		/// <summary>
		/// Takes one use through ReduceUses, and only when that leaves the slot empty does it queue
		/// a closing sound and the message text. A Halter goes first when nothing is queued yet or
		/// when the last step is neither a Line nor a Wait. "Shatter" selects one sound, "UseUp"
		/// and any other message share the other, and the message handle is also the text id shown.
		/// </summary>
		private static void consume(ItemSlot slot, string message = "UseUp")
		{
			Party.Inventory.ReduceUses (slot);
			if (slot.Uses <= 0)
			{
				if (Script.Last == null || (!(Script.Last is Line) && !(Script.Last is Wait)))
					new Halter ();
				switch (message)
				{
				case "Shatter":
					new SFX(23);
					break;
				case "UseUp":
				default:
					new SFX(61);
					break;
				}
				line (message, "$ITEM$", slot.Item.Name);
			}
		}

		/// <summary>
		/// Single-argument calls bind here rather than to the params overload, since C# prefers the
		/// non-expanded form.
		/// </summary>
		private static void line(string handle)
		{
			new Line (Game.String (handle, "Items"));
		}

		/// <summary>
		/// Applies replace as search and replacement pairs in order; an odd count throws
		/// ArgumentException before any text is looked up. line("Use", "$ITEM$", "Net") puts Net in
		/// place of $ITEM$ in the Items text.
		/// </summary>
		private static void line(string handle, params string[] replace)
		{
			if (replace.Length % 2 == 1)
				throw new ArgumentException ("You must provide the replacement strings in pairs.");
			string text = Game.String (handle, "Items");
			for (int i = 0; i + 1 < replace.Length; i += 2)
				text = text.Replace (replace [i], replace [i + 1]);
			new Line (text);
		}

		/// <summary>
		/// Unlike line, these two read from the Battle string table.
		/// </summary>
		private static void lineUse(Item item)
		{
			new Line (Game.String ("UseItem", "Battle").Replace ("$ITEM$", item.Name));
		}

		private static void lineUseEquipment(Item item)
		{
			new Line (Game.String ("UseEquipment", "Battle").Replace ("$ITEM$", item.Name).Replace ("$NAME$", Party.Leader.Name));
		}

		private static void play()
		{
			Script.Play ();
		}

		/// <summary>
		/// Returns up to three lines: a first line that depends on the kind, then MaxHP with an
		/// optional crit note, then STR, CON and SPD, each value padded to four characters. None
		/// gives an empty string, and kinds other than weapon, armor and accessory give only the NA
		/// text. An accessory's first line is empty, so its result starts with a newline.
		/// </summary>
		public static string FormatItemStats(Item item)
		{
			if (item == None)
				return string.Empty;
			
			string[] lines = new string[3];

			// POW
			if (item.Kind == Type.Weapon)
			{
				// The weapon line is the POW label, the power and a dash, followed by the class
				// label chosen below.
				lines [0] = Game.String ("POW", "Stats") + " " + item.Power.ToString () + " - ";
				switch (item.WeaponType)
				{
				case WeaponClass.Standard:
				case WeaponClass.Piercing:
				default:
					// Standard, Piercing and any other class share this branch, so the label comes
					// from AttackElement: HuntingSpear prints Piercing, while Oar, Standard with
					// Water, prints STR-based.
					if (item.AttackElement == Element.Piercing)
						lines [0] += Game.String ("Piercing", "Stats");
					else
						lines [0] += Game.String ("STR-based", "Stats");
					break;
				case WeaponClass.Agility:
					lines [0] += Game.String ("AGL-based", "Stats");
					break;
				case WeaponClass.FixedDamage:
					lines [0] += Game.String ("Fixed", "Stats");
					break;
				}
			}
			else if (item.Kind == Type.Armor)
				lines [0] = Game.String ("BLK", "Stats") + " " + item.Block;
			else if (item.Kind == Type.Accessory)
				lines [0] = string.Empty;
			else
			{
				lines [0] = Game.String ("NA", "Stats");
				return lines [0];
			}

			// MAX HP
			lines [1] = Game.String ("MaxHP", "Stats") + item.StatBoost.MaxHP.ToString ().PadLeft (4);
			// PadLeft(4) right-aligns the value, so a MaxHP boost of 25 shows as "  25". The crit
			// note is added only above zero, so WarHammer shows 12 and Tunic shows none.
			if (item.CritChance > 0)
				lines [1] += "   " + Game.String ("Crit", "Stats").Replace ("$CHANCE$", item.CritChance.ToString ());

			// STR, CON, SPD
			lines [2] = Game.String ("STR", "Stats") + item.StatBoost.STR.ToString ().PadLeft (4) +
				"   " + Game.String ("CON", "Stats") + item.StatBoost.CON.ToString ().PadLeft (4) +
				"   " + Game.String ("SPD", "Stats") + item.StatBoost.SPD.ToString ().PadLeft (4);

			// The three parts are joined with newlines; a stat the item doesn't boost prints as "
			// 0".
			return lines [0] + "\n" + lines [1] + "\n" + lines [2];
		}
	}
}
