/*
 * Models the story characters as combatants with levels, equipment and spells. Init builds one
 * static instance per character with localized names and titles, battle sprites, portraits and
 * growth rates. GetByID maps the same numeric IDs back to those instances. Leveling runs through
 * EXPForLevel, which builds a curve from Mather.Pow(level, 3) and scales it by Game.GrowthSpeed,
 * and through LevelUp, which banks growth points per stat and converts each 100 into one stat
 * point. Attack, Defense, elements and resistances are read from the equipped item slots, and the
 * battle hop and duck offsets advance one step per call to UpdateSpriteEffects.
 */
using VisionRiders.OFE;
using VisionRiders.OFE.Data;
using CalveVan.Maps;
using System;
using System.Collections.Generic;
using CalveVan.Scripting;
using CalveVan.Emulation;
using CalveVan.BattleSystem;
using CalveVan.Items;

namespace CalveVan.Characters
{
    [OFEdataSerialize]
    public class Character : Combatant
    {
        /// <summary>
        /// Shared instances created by Init. They stay null until Init runs, and GetByID returns
        /// them by the IDs Init assigns: None 0, then Hero 1 through ClanPlous 8.
        /// </summary>
        public static Character Hero;
        public static Character Girl;
        public static Character Ally;
        public static Character Rival;
        public static Character Boyfriend;
        public static Character None;
        public static Character ClanMaltup;
        public static Character ClanMinas;
        public static Character ClanPlous;

        /// <summary>
        /// Two sprite frames per character. The constructor allocates exactly two entries, and Init
        /// fills indices 0 and 1.
        /// </summary>
        [OFEdataIgnore]
        public SpriteMap[] Sprite;
        [OFEdataIgnore]
        public SpriteMap Face;
        [OFEdataIgnore]
        public SpriteMap Portrait;
        /// <summary>
        /// BattleJump and BattleDuck hold the per-step velocity of the current hop or duck.
        /// BattleHeight is the resulting vertical offset, positive while hopping and negative while
        /// ducking. BattleFlash is a countdown that UpdateSpriteEffects lowers by one per call.
        /// </summary>
        [OFEdataIgnore]
        public int BattleJump;
        [OFEdataIgnore]
        public int BattleDuck;
        [OFEdataIgnore]
        public int BattleHeight;
        [OFEdataIgnore]
        public int BattleFlash;
        /// <summary>
        /// Index into titleArray. Title falls back to entry 0 when this is outside the array.
        /// </summary>
        public int CurrentTitle;
        [OFEdataIgnore]
        private string[] titleArray;
        [OFEdataIgnore]
        public int ID;
        /// <summary>
        /// Set only for the three clan instances, which Init gives no titles, sprites or growth
        /// rates.
        /// </summary>
        public bool IsClan;
        public int Level;
        public const int MaxLevel = 10;
        public const int MaximumPossibleHP = 999;
        public const int MaximumPossibleStat = 255;
        public int EXP;
        [OFEdataIgnore]
        public Stats GrowthRates;
        /// <summary>
        /// Running remainders of STR, SPD and CON growth points that have not yet reached 100.
        /// Reset clears them and LevelUp adds to them.
        /// </summary>
        public Stats Growths;
        public ItemSlot Weapon;
        public ItemSlot Armor;
        public ItemSlot Accessory1;
        public ItemSlot Accessory2;
        public List<SpellSlot> Magic;

        public static void Init()
        {
            // Each character follows the same steps: construct with a localized name and its ID,
            // fill titles, set both sprite frames, set growth rates, then pick the portrait
            // rectangle.
            Character.Hero = new Character(Program.Strings.Get("Hero", "Characters"), 1);
            Character.Hero.titleArray[0] = Program.Strings.Get("HeroTitle1", "Characters");
            Character.Hero.titleArray[1] = Program.Strings.Get("HeroTitle2", "Characters");
            Character.Hero.titleArray[2] = Program.Strings.Get("HeroTitle3", "Characters");
            Character.Hero.titleArray[3] = Program.Strings.Get("HeroTitle4", "Characters");
            Character.Hero.Sprite[0] = SpriteMap.Make(2, 2, new int[] { 0, 4, 0, 0, 4, 1, 0, 5, 0, 1, 5, 0 });
            Character.Hero.Sprite[1] = SpriteMap.Make(2, 2, new int[] { 0, 4, 0, 0, 4, 1, 1, 5, 1, 0, 5, 1 });
            Character.Hero.GrowthRates.MaxHP = 7;
            Character.Hero.GrowthRates.STR = 100;
            Character.Hero.GrowthRates.SPD = 40;
            Character.Hero.GrowthRates.CON = 60;
            Character.Hero.Portrait = SpriteMap.FromRectangle(32, 0, 4, 6);
            Character.Girl = new Character(Program.Strings.Get("Girl", "Characters"), 2);
            Character.Girl.titleArray[0] = Program.Strings.Get("GirlTitle1", "Characters");
            Character.Girl.titleArray[1] = Program.Strings.Get("GirlTitle2", "Characters");
            Character.Girl.titleArray[2] = Program.Strings.Get("GirlTitle3", "Characters");
            Character.Girl.Sprite[0] = SpriteMap.Make(2, 2, new int[] { 0, 6, 0, 1, 6, 0, 0, 7, 0, 1, 7, 0 });
            Character.Girl.Sprite[1] = SpriteMap.Make(2, 2, new int[] { 0, 6, 0, 1, 6, 0, 1, 7, 1, 0, 7, 1 });
            Character.Girl.GrowthRates.MaxHP = 8;
            Character.Girl.GrowthRates.STR = 70;
            Character.Girl.GrowthRates.SPD = 70;
            Character.Girl.GrowthRates.CON = 100;
            Character.Girl.Portrait = SpriteMap.FromRectangle(36, 0, 4, 6);
            Character.Ally = new Character(Program.Strings.Get("Ally", "Characters"), 3);
            Character.Ally.titleArray[0] = Program.Strings.Get("AllyTitle1", "Characters");
            Character.Ally.titleArray[1] = Program.Strings.Get("AllyTitle2", "Characters");
            Character.Ally.titleArray[2] = Program.Strings.Get("AllyTitle3", "Characters");
            Character.Ally.titleArray[3] = Program.Strings.Get("AllyTitle4", "Characters");
            Character.Ally.titleArray[4] = Program.Strings.Get("AllyTitle5", "Characters");
            Character.Ally.Sprite[0] = SpriteMap.Make(2, 2, new int[] { 0, 8, 0, 0, 8, 1, 0, 9, 0, 1, 9, 0 });
            Character.Ally.Sprite[1] = SpriteMap.Make(2, 2, new int[] { 0, 8, 0, 0, 8, 1, 1, 9, 1, 0, 9, 1 });
            Character.Ally.GrowthRates.MaxHP = 9;
            Character.Ally.GrowthRates.STR = 60;
            Character.Ally.GrowthRates.SPD = 110;
            Character.Ally.GrowthRates.CON = 70;
            Character.Ally.Portrait = SpriteMap.FromRectangle(40, 0, 4, 6);

            // From here on, names and titles come through Game.String instead of
            // Program.Strings.Get. Rival and Boyfriend get one title each.
            Character.Rival = new Character(Game.String("Rival", "Characters"), 4);
            Character.Rival.titleArray[0] = Game.String("RivalTitle1", "Characters");
            Character.Rival.Sprite[0] = SpriteMap.Make(2, 2, new int[] { 2, 6, 0, 2, 6, 1, 2, 7, 0, 3, 7, 0 });
            Character.Rival.Sprite[1] = SpriteMap.Make(2, 2, new int[] { 2, 6, 0, 2, 6, 1, 3, 7, 1, 2, 7, 1 });
            Character.Rival.GrowthRates.MaxHP = 10;
            Character.Rival.GrowthRates.STR = 140;
            Character.Rival.GrowthRates.SPD = 120;
            Character.Rival.GrowthRates.CON = 130;
            Character.Rival.Portrait = SpriteMap.FromRectangle(44, 0, 4, 6);

            Character.Boyfriend = new Character(Game.String("Boyfriend", "Characters"), 5);
            Character.Boyfriend.titleArray[0] = Game.String("BoyfriendTitle1", "Characters");
            Character.Boyfriend.Sprite[0] = SpriteMap.Make(2, 2, new int[] { 2, 8, 0, 2, 8, 1, 2, 9, 0, 3, 9, 0 });
            Character.Boyfriend.Sprite[1] = SpriteMap.Make(2, 2, new int[] { 2, 8, 0, 2, 8, 1, 3, 9, 1, 2, 9, 1 });
            Character.Boyfriend.GrowthRates.MaxHP = 7;
            Character.Boyfriend.GrowthRates.STR = 60;
            Character.Boyfriend.GrowthRates.SPD = 70;
            Character.Boyfriend.GrowthRates.CON = 30;
            Character.Boyfriend.Portrait = SpriteMap.FromRectangle(48, 0, 4, 6);

            // Clan entries get only a name, an ID and IsClan. Their sprites, titles and growth
            // rates keep their construction defaults.
            Character.ClanMaltup = new Character(Game.String("Maltup", "Characters"), 6);
            Character.ClanMaltup.IsClan = true;

            Character.ClanMinas = new Character(Game.String("Minas", "Characters"), 7);
            Character.ClanMinas.IsClan = true;

            Character.ClanPlous = new Character(Game.String("Plous", "Characters"), 8);
            Character.ClanPlous.IsClan = true;

            // ID 0 with an empty name, returned by GetByID(0).
            Character.None = new Character(String.Empty, 0);
        }

        /// <summary>
        /// Reset runs before Sprite and titleArray are allocated. It reads neither of them, so any
        /// later change to Reset that uses them would need this order swapped.
        /// </summary>
        public Character(string name, int id)
        {
            this.Name = name;
            this.ID = id;
            this.Reset();
            this.Sprite = new SpriteMap[2];
            this.titleArray = new string[6];
        }

        /// <summary>
        /// Returns the character to level 1 with fresh stats, zero EXP, slots holding Item.None and
        /// an empty spell list. Starting MaxHP is the MaxHP rate plus 3, and each other stat is 1
        /// plus its rate divided by 75 in integer division. With Hero's rates that is MaxHP 10, STR
        /// 1 + 100/75 = 2, SPD 1 + 40/75 = 1 and CON 1 + 60/75 = 1. These values reflect a
        /// character's rates only when Reset runs after the rates are set.
        /// </summary>
        public void Reset()
        {
            this.CurrentTitle = 0;
            this.Stats = new Stats();
            this.Growths = new Stats();
            this.Level = 1;
            this.Stats.MaxHP = this.GrowthRates.MaxHP + 3;
            this.HP = this.Stats.MaxHP;
            this.IsDefeated = false;
            this.Stats.STR = 1 + this.GrowthRates.STR / 75;
            this.Stats.CON = 1 + this.GrowthRates.CON / 75;
            this.Stats.SPD = 1 + this.GrowthRates.SPD / 75;
            this.EXP = 0;
            this.Weapon = new ItemSlot();
            this.Armor = new ItemSlot();
            this.Accessory1 = new ItemSlot();
            this.Accessory2 = new ItemSlot();
            // Eight is only the initial capacity; Learn can grow the list beyond it.
            this.Magic = new List<SpellSlot>(8);
        }

        /// <summary>
        /// Starts a hop by setting both height and upward velocity to velocity and cancelling any
        /// duck. Jump(0) leaves height at 0, so UpdateSpriteEffects never moves it.
        /// </summary>
        public void Jump(int velocity)
        {
            this.BattleHeight = velocity;
            this.BattleDuck = 0;
            this.BattleJump = velocity;
        }

        /// <summary>
        /// Mirror of Jump with a negative height. The velocity is stored positive in BattleDuck and
        /// subtracted on each step.
        /// </summary>
        public void Duck(int velocity)
        {
            this.BattleHeight = -velocity;
            this.BattleJump = 0;
            this.BattleDuck = velocity;
        }

        /// <summary>
        /// Advances the hop or duck by one step, with velocity dropping by one each call. After
        /// Jump(3) the height goes 6, 8, 9, 9, 8, 6, 3 over seven calls. The eighth call would
        /// reach -1, so it snaps height and velocity to 0. Duck(3) traces the same values negated.
        /// </summary>
        public void UpdateSpriteEffects()
        {
            if (this.BattleFlash > 0)
            {
                this.BattleFlash--;
            }
            if (this.BattleHeight > 0)
            {
                this.BattleHeight += this.BattleJump;
                this.BattleJump--;
                // Landing check. An overshoot past zero is clamped instead of flipping a hop into
                // a duck.
                if (this.BattleHeight <= 0)
                {
                    this.BattleJump = 0;
                    this.BattleHeight = 0;
                }
            }
            else if (this.BattleHeight < 0)
            {
                this.BattleHeight -= this.BattleDuck;
                this.BattleDuck--;
                if (this.BattleHeight >= 0)
                {
                    this.BattleDuck = 0;
                    this.BattleHeight = 0;
                }
            }
        }

        /// <summary>
        /// Clears all hop, duck and flash state at once, stopping any motion mid-arc.
        /// </summary>
        public void ResetEffects()
        {
            this.BattleHeight = 0;
            this.BattleJump = 0;
            this.BattleDuck = 0;
            this.BattleFlash = 0;
        }

        [OFEdataIgnore]
        public string Title
        {
            get
            {
                // Out-of-range indices, including negatives, fall back to the first title. An
                // in-range index beyond the titles Init filled returns null.
                if (this.CurrentTitle < 0 || this.CurrentTitle >= this.titleArray.Length)
                {
                    return this.titleArray[0];
                }
                return this.titleArray[this.CurrentTitle];
            }
        }

        /// <summary>
        /// Maps the IDs given in Init back to the static instances. Any other ID returns null, and
        /// every result is null before Init runs.
        /// </summary>
        public static Character GetByID(int id)
        {
            switch (id)
            {
                case 0:
                    {
                        return Character.None;
                    }
                case 1:
                    {
                        return Character.Hero;
                    }
                case 2:
                    {
                        return Character.Girl;
                    }
                case 3:
                    {
                        return Character.Ally;
                    }
                case 4:
                    {
                        return Character.Rival;
                    }
                case 5:
                    {
                        return Character.Boyfriend;
                    }
                case 6:
                    {
                        return Character.ClanMaltup;
                    }
                case 7:
                    {
                        return Character.ClanMinas;
                    }
                case 8:
                    {
                        return Character.ClanPlous;
                    }
            }
            return null;
        }

        /// <summary>
        /// EXP value for a level: Mather.Pow(level, 3) + 5(level - 1) - level - 4, scaled by
        /// Game.GrowthSpeed. Taking Pow(2, 3) as 8, level 2 gives 8 + 5 - 2 - 4 = 7 at Normal. That
        /// becomes 7 / 2 = 3 at High (integer division), 14 at Low and 28 at OldSchool. Any other
        /// GrowthSpeed value returns the unscaled figure.
        /// </summary>
        public static int EXPForLevel(int level)
        {
            int exp = Mather.Floor(Mather.Pow(level, 3) + (level - 1) * 5 - level - 4);
            switch (Game.GrowthSpeed)
            {
                case GrowthSpeed.High:
                    {
                        return exp / 2;
                    }
                case GrowthSpeed.Normal:
                    {
                        return exp;
                    }
                case GrowthSpeed.Low:
                    {
                        return exp * 2;
                    }
                case GrowthSpeed.OldSchool:
                    {
                        return exp * 4;
                    }
            }
            return exp;
        }

        [OFEdataIgnore]
        public int Next
        {
            get
            {
                // Recomputed from the current Game.GrowthSpeed on every read, so changing the
                // setting moves the target immediately.
                return Character.EXPForLevel(this.Level + 1);
            }
        }

        /// <summary>
        /// Applies LevelUp repeatedly and sums the per-level gains. Each pass has its own random
        /// rolls. A times value of zero or less changes nothing and returns empty Stats.
        /// </summary>
        public Stats LevelUp(int times)
        {
            Stats boost = new Stats();
            for (int i = 0; i < times; i++)
            {
                Stats growth = this.LevelUp();
                boost.MaxHP += growth.MaxHP;
                boost.STR += growth.STR;
                boost.SPD += growth.SPD;
                boost.CON += growth.CON;
            }
            return boost;
        }

        /// <summary>
        /// Raises Level by one, applies the gains to Stats and HP, and returns them. Growth points
        /// bank in Growths and pay out one stat point per 100.
        /// </summary>
        public Stats LevelUp()
        {
            this.Level++;
            Stats boost = new Stats();
            this.Growths.STR += this.GrowthRates.STR;
            this.Growths.SPD += this.GrowthRates.SPD;
            this.Growths.CON += this.GrowthRates.CON;
            // One random bonus per level: either 25 extra growth points to STR, SPD or CON, or 2
            // extra MaxHP.
            switch (Game.RNG.Next(4))
            {
                case 0:
                    {
                        this.Growths.STR += 25;
                        break;
                    }
                case 1:
                    {
                        this.Growths.SPD += 25;
                        break;
                    }
                case 2:
                    {
                        this.Growths.CON += 25;
                        break;
                    }
                case 3:
                    {
                        boost.MaxHP += 2;
                        break;
                    }
            }
            // Converts banked points to whole stat points and keeps the remainder. With Hero's SPD
            // rate of 40, Growths.SPD goes 40, 80, then 120, which pays 1 SPD and leaves 20.
            // Rival's STR rate of 140 pays 1 point and banks 40 on its first level.
            while (this.Growths.STR >= 100)
            {
                this.Growths.STR -= 100;
                boost.STR++;
            }
            while (this.Growths.SPD >= 100)
            {
                this.Growths.SPD -= 100;
                boost.SPD++;
            }
            while (this.Growths.CON >= 100)
            {
                this.Growths.CON -= 100;
                boost.CON++;
            }
            // HP gain is the MaxHP rate plus a random offset from Game.RNG.Next(-1, 2), never
            // below 0. This adds to any +2 from the bonus roll.
            boost.MaxHP += Mather.LargestOf(0, this.GrowthRates.MaxHP + Game.RNG.Next(-1, 2));
            // Equipment MaxHP boosts are taken out so the 999 cap applies to the character's own
            // MaxHP, and the null checks skip empty slots. For example, own MaxHP 995 with a gain
            // of 8 trims the gain to 4.
            int baseMaxHP = this.Stats.MaxHP;
            if (this.Weapon.Item != null)
            {
                baseMaxHP -= this.Weapon.Item.StatBoost.MaxHP;
            }
            if (this.Armor.Item != null)
            {
                baseMaxHP -= this.Armor.Item.StatBoost.MaxHP;
            }
            if (this.Accessory1.Item != null)
            {
                baseMaxHP -= this.Accessory1.Item.StatBoost.MaxHP;
            }
            if (this.Accessory2.Item != null)
            {
                baseMaxHP -= this.Accessory2.Item.StatBoost.MaxHP;
            }
            if ((baseMaxHP + boost.MaxHP) > Character.MaximumPossibleHP)
            {
                boost.MaxHP = Character.MaximumPossibleHP - baseMaxHP;
            }
            this.Stats.MaxHP += boost.MaxHP;
            this.Stats.STR += boost.STR;
            this.Stats.SPD += boost.SPD;
            this.Stats.CON += boost.CON;
            // Current HP rises by the same gain, so a level-up heals by the amount MaxHP grew. It
            // is then capped at 999.
            this.HP += boost.MaxHP;
            if (this.HP > Character.MaximumPossibleHP)
            {
                this.HP = Character.MaximumPossibleHP;
            }
            return boost;
        }

        public override int Attack
        {
            get
            {
                // Uses the equipped weapon with Stats plus the inherited Boost, capped at
                // MaximumPossibleStat (255).
                return Mather.SmallestOf(Character.MaximumPossibleStat, this.CalculateAttackPowerWith(this.Weapon.Item, this.Stats + this.Boost));
            }
        }

        /// <summary>
        /// Previews attack with another weapon. It removes the current weapon's StatBoost, adds the
        /// candidate's, then computes as Attack does but without Boost or the 255 cap.
        /// </summary>
        public int PredictAttackWith(Items.Item item)
        {
            Stats predictStats = this.Stats;
            predictStats -= this.Weapon.Item.StatBoost;
            predictStats += item.StatBoost;
            return this.CalculateAttackPowerWith(item, predictStats);
        }

        /// <summary>
        /// Picks the stat by weapon class. Standard, Piercing and any unlisted class use STR +
        /// Power, Agility uses SPD + Power, and FixedDamage uses Power alone. With STR 5, SPD 8 and
        /// Power 10, these give 15, 18 and 10.
        /// </summary>
        public int CalculateAttackPowerWith(Items.Item weapon, Stats stats)
        {
            switch (weapon.WeaponType)
            {
                case Items.Item.WeaponClass.Standard:
                    {
                        return (stats.STR + weapon.Power);
                    }
                case Items.Item.WeaponClass.FixedDamage:
                    {
                        return (weapon.Power);
                    }
                case Items.Item.WeaponClass.Agility:
                    {
                        return (stats.SPD + weapon.Power);
                    }
                case Items.Item.WeaponClass.Piercing:
                    {
                        return (stats.STR + weapon.Power);
                    }
            }
            return (stats.STR + weapon.Power);
        }

        public override int Defense
        {
            get
            {
                // Inherited Defense plus the armor's Block, capped at 255.
                return Mather.SmallestOf(Character.MaximumPossibleStat, base.Defense + Armor.Item.Block);
            }
        }

        /// <summary>
        /// Elemental attributes come from equipment. The weapon sets the attack element, the armor
        /// sets weaknesses and strengths, and only Accessory1 supplies immunities; Accessory2 has
        /// no part in them.
        /// </summary>
        [OFEdataIgnore]
        public override Element AttackElement
        {
            get
            {
                return this.Weapon.Item.AttackElement;
            }
        }

        public override List<Element> Weaknesses
        {
            get
            {
                return this.Armor.Item.Weaknesses;
            }
        }

        public override List<Element> Strengths
        {
            get
            {
                return this.Armor.Item.Strengths;
            }
        }

        public override List<Element> Immunities
        {
            get
            {
                return this.Accessory1.Item.Immunities;
            }
        }

        /// <summary>
        /// Linear scan of Magic, matching by spell index.
        /// </summary>
        public bool Knows(Spell spell)
        {
            foreach (SpellSlot slot in this.Magic)
            {
                if (slot.SpellIndex == spell.Index)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds a slot only for an unknown spell, so no duplicates are created. It then re-sorts
        /// Magic by each spell's Index through Spell.All, keeping a fixed order whatever the
        /// learning order was.
        /// </summary>
        public void Learn(Spell spell)
        {
            if (this.Knows(spell) == false)
            {
                this.Magic.Add(new SpellSlot(spell));
                this.Magic.Sort(delegate(SpellSlot a, SpellSlot b)
                {
                    return Spell.All[a.SpellIndex].Index.CompareTo(Spell.All[b.SpellIndex].Index);
                });
            }
        }

        /// <summary>
        /// Walks backwards so RemoveAt does not shift entries not yet visited, which removes every
        /// slot for the spell. Forgetting an unknown spell does nothing.
        /// </summary>
        public void Forget(Spell spell)
        {
            for (int i = this.Magic.Count - 1; i >= 0; i--)
            {
                if (this.Magic[i].SpellIndex == spell.Index)
                {
                    this.Magic.RemoveAt(i);
                }
            }
        }
    }
}
