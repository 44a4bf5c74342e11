/*
 * Keeps the party's shared state in static fields: its map and tile location, walking sprite
 * frames, three member slots, money, two inventories, note handles and step counters. Init must
 * run first, because it creates Members, both inventories and Notes, and the queries below walk
 * them without checking for null. Most member queries scan the slots in order and skip empty
 * (null) slots; some also skip Character.None. WarpTo moves the party and then hands off to
 * Game.AreaMap. GetMoney sends income through the clamped Money setter, the lifetime records and
 * the achievements.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using VisionRiders.OFE;
using VisionRiders.OFE.Data;
using VisionRiders.OFE.Graphics;

using CalveVan.Items;
using CalveVan.Emulation;


namespace CalveVan.Characters
{

    public static class Party
    {

        // the party's progress...
        public static CoordInt Map;
        public static CoordInt MapPosition;
        public static CoordInt Position;
        public static CoordInt DesertPosition;
        public static bool BattleStartedWhileMoving;

        
        // the party's pixel map...
        public static SpriteMap[,] Sprite;
        public static int Facing;


        // the party members...
        public static Character[] Members;

        // the party's inventory...
        private static int money;
        public static int Loot;
        public static int ChiefBoost;
        public static int Rest;
        public static bool CanWalkOnWater;
        public static bool IsDeaf;
        public static int NextEncounter;
        public static CoordInt ReturnToSector;
        public static CoordInt ReturnToTile;
        public static CoordInt SafePointSector;
        public static CoordInt SafePointTile;


        public static void Init()
        {
            Party.Money = 0;
            Game.TotalPlaytime = TimeSpan.Zero;
            Game.SessionPlaytime = TimeSpan.Zero;
            Party.Inventory = new Inventory();
            Party.StolenInventory = new Inventory();
            Party.Notes = new List<string>(8);
            // Three slots, all null at first; most queries below treat null as an empty slot.
            Party.Members = new Character[3];
            Party.Sprite = new SpriteMap[4, 2];
            Party.Sprite[0, 0] = SpriteMap.Make(2, 2,
                0, 4, 0, 0, 4, 1, 0, 5, 0, 1, 5, 0);
            Party.Sprite[0, 1] = SpriteMap.Make(2, 2,
                0, 4, 0, 0, 4, 1, 1, 5, 1, 0, 5, 1);
            Party.Sprite[1, 0] = SpriteMap.Make(2, 2,
                2, 4, 0, 3, 4, 0, 2, 5, 0, 3, 5, 0);
            Party.Sprite[1, 1] = SpriteMap.Make(2, 2,
                2, 4, 0, 3, 4, 0, 6, 4, 0, 7, 4, 0);
            Party.Sprite[2, 0] = SpriteMap.Make(2, 2,
                4, 4, 0, 4, 4, 1, 4, 5, 0, 5, 5, 0);
            Party.Sprite[2, 1] = SpriteMap.Make(2, 2,
                4, 4, 0, 4, 4, 1, 5, 5, 1, 4, 5, 1);
        }


        public static bool IsMoving
        {
            get
            {
                // MapPosition is scaled by 16 to compare with Position. For example, tile (3,5)
                // against Position (48,80) means standing still, while Position (56,80) counts as
                // moving.
                if (Party.MapPosition.X * 16 == Party.Position.X &&
                    Party.MapPosition.Y * 16 == Party.Position.Y)
                    return false;
                
                return true;
            }
        }


        /// <summary>
        /// Only Map and MapPosition are written here, and Position is left as it is. The area map
        /// then snaps the player, clears and closes its readout, and blanks, in that order.
        /// </summary>
        public static void WarpTo(int x, int y, int tX, int tY)
        {
            Party.Map = new CoordInt(x, y);
            Party.MapPosition = new CoordInt(tX, tY);

            // centralize position data...

            Game.AreaMap.SnapPlayerIntoPosition();
            Game.AreaMap.Readout.Clear();
            Game.AreaMap.Readout.SnapClosed();
            Game.AreaMap.BlankFor(8);
        }


        /// <summary>
        /// Only null slots are left out, so a slot holding Character.None still counts as a member.
        /// </summary>
        public static int MemberCount
        {
            get
            {
                int count = 0;
                foreach (Character c in Party.Members)
                    if (c != null)
                        count++;

                return count;
            }
        }


        public static int GetMemberID(int slot)
        {
            // An empty slot reports -1, which Character.GetByID turns back into null.
            if (Party.Members[slot] == null)
                return -1;
            else
                return Party.Members[slot].ID;
        }


        /// <summary>
        /// Returns the first slot, in order, whose member isn't defeated. For example, slot 0
        /// defeated and slot 1 standing gives slot 1. Returns null when every filled slot is
        /// defeated or all slots are empty.
        /// </summary>
        public static Character Leader
        {
            get
            {
                for (int s = 0; s < Party.Members.Length; s++)
                    if (Party.Members[s] != null && !Party.Members[s].IsDefeated)
                        return Party.Members[s];

                return null;
            }
        }


        /// <summary>
        /// Compares references slot by slot with no null check, so Includes(null) is true whenever
        /// any slot is empty.
        /// </summary>
        public static bool Includes(Character character)
        {
            foreach (Character c in Party.Members)
                if (c == character)
                    return true;

            return false;
        }


        public static bool AnyoneIsWearing(Item item)
        {
            foreach (Character c in Party.Members)
                if (c != null && c != Character.None)
                {
                    if (c.Weapon.Item == item ||
                        c.Armor.Item == item ||
                        c.Accessory1.Item == item ||
                        c.Accessory2.Item == item)
                            return true;
                }

            return false;
        }


        /// <summary>
        /// Negative values are clamped to 0, so with 30 held, Money -= 50 leaves 0 rather than -20.
        /// </summary>
        public static int Money
        {
            get { return Party.money; }
            set
            {
                if (value >= 0)
                    Party.money = value;
                else
                    Party.money = 0; // sanity check
            }
        }


        /// <summary>
        /// TotalMoney and all four achievements get the full amount even when the setter clamps.
        /// For example, with 30 held, an amount of -50 records -50 but leaves Money at 0.
        /// </summary>
        public static void GetMoney(int amount)
        {
            Party.Money += amount;
            Game.Records.TotalMoney += amount;

            // advance relevant achievements...
            Extras.Achievements.Gold1000.Advance(amount);
            Extras.Achievements.Gold50000.Advance(amount);
            Extras.Achievements.Gold250000.Advance(amount);
            Extras.Achievements.Millionaire.Advance(amount);
        }


        public static Inventory Inventory
        {
            get;
            set;
        }


        public static Inventory StolenInventory
        {
            get;
            set;
        }


        /// <summary>
        /// Defeated members are skipped, so if the only hurt members are defeated, the result is
        /// false.
        /// </summary>
        public static bool NeedsHealing
        {
            get
            {
                foreach (Character c in Party.Members)
                    if (c != null && c != Character.None &&
                        !c.IsDefeated && c.HP < c.MaxHP)
                            return true;

                return false;
            }
        }


        /// <summary>
        /// Adds up spell counts across filled slots, but only a total above 0 matters, so one
        /// member with one spell is enough.
        /// </summary>
        public static bool KnowsAnyMagic
        {
            get
            {
                int spells = 0;
                for (int s = 0; s < Party.Members.Length; s++)
                {
                    if (Party.Members[s] != null &&
                        Party.Members[s].Magic.Count > 0)
                    {
                        spells += Party.Members[s].Magic.Count;
                    }
                }

                if (spells > 0) { return true; }
                return false;
            }
        }


        /// <summary>
        /// True only when every filled, non-None member lists the element. With no such member, the
        /// loop never returns false, so the result is true.
        /// </summary>
        public static bool IsImmuneTo(CalveVan.BattleSystem.Element element)
        {
            foreach (Character c in Party.Members)
                if (c != null && c != Character.None &&
                    !c.Immunities.Contains(element))
                        return false;

            return true;
        }


        public static List<string> Notes
        {
            get;
            set;
        }


        /// <summary>
        /// Null, empty and already-present handles are ignored, which keeps Notes free of
        /// duplicates and in insertion order.
        /// </summary>
        public static void AddNote(string handle)
        {
            if (!String.IsNullOrEmpty(handle) && !Party.Notes.Contains(handle))
                Party.Notes.Add(handle);
        }


        /// <summary>
        /// Because AddNote rejects duplicates, removing the first match clears the handle; a handle
        /// that isn't there changes nothing.
        /// </summary>
        public static void RemoveNote(string handle)
        {
            Party.Notes.Remove(handle);
        }


        public static void ResetNotes()
        {
            Party.Notes.Clear();
        }


        /// <summary>
        /// Draws the step count until the next encounter from Game.RNG with bounds 7 and 25.
        /// </summary>
        public static void ResetEncounterSteps()
        {
            Party.NextEncounter = Game.RNG.Next(7, 25);
        }

    }

}
