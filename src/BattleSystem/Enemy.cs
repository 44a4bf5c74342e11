/*
 * Builds a battle enemy from an EnemyType template: it takes the type's stats and sprite offset,
 * optionally varies max HP at random, scales the stats for the current difficulty and starts the
 * enemy at full HP. Attack, defense and elemental properties read through to the type instead of
 * being stored per enemy.
 */
using System.Collections.Generic;
using VisionRiders.OFE;
using VisionRiders.OFE.Graphics;

namespace CalveVan.BattleSystem
{
    public class Enemy : Combatant
    {
        public Enemy(EnemyType type, bool randomizeMaxHP = true)
        {
            Type = type;
            Stats = Type.Stats;
            SpriteOffset = Type.NewSpriteOffset;
            IsInvisible = type.IsInvisible;

            // Invisible enemies hide their real name behind a localized generic one.
            if (IsInvisible)
                Name = Game.String("Invisible", "Enemies");
            else
                Name = Type.Name;

            if (randomizeMaxHP && !Type.NoHPVariation)
            {
                // The spread is a quarter of the type's max HP, at least 1; for 20 this gives 5
                // and calls Next(15, 26).
                int maxHPVariation = Mather.LargestOf(1, Type.Stats.MaxHP / 4);
                Stats.MaxHP = Game.RNG.Next(Type.Stats.MaxHP - maxHPVariation, Type.Stats.MaxHP + maxHPVariation + 1);
            }
            else
                Stats.MaxHP = Type.Stats.MaxHP;
            switch (Game.Difficulty)
            {
                case Difficulty.Beginner:
                    // Integer division happens first, so 10 HP becomes 10 / 4 * 3 = 6, not 7.
                    Stats.MaxHP = Stats.MaxHP / 4 * 3;
                    Stats.STR = Stats.STR - Stats.STR / 3;
                    Stats.CON = Stats.CON - 2;
                    Stats.SPD = Stats.SPD / 3 * 2;
                    break;
                case Difficulty.Easy:
                    Stats.STR = Stats.STR - Stats.STR / 5;
                    Stats.CON = Stats.CON - 1;
                    Stats.SPD = Stats.SPD - 3;
                    break;
                case Difficulty.Hard:
                    Stats.MaxHP = Stats.MaxHP * 4 / 3;
                    Stats.STR = Stats.STR + Stats.STR / 10;
                    // Adds SPD again, capped at 10, so SPD 6 becomes 12 and SPD 30 becomes 40.
                    Stats.SPD = Stats.SPD + Mather.SmallestOf(10, Stats.SPD);
                    break;
                case Difficulty.VeryHard:
                    Stats.MaxHP = Stats.MaxHP * 3 / 2;
                    Stats.STR = Stats.STR + Mather.LargestOf(1, Stats.STR / 5);
                    Stats.SPD = Stats.SPD / 3 * 4;
                    break;
            }

            HP = MaxHP;
        }

        public CoordInt SpriteOffset;

        public EnemyType Type { get; set; }
        public int BlinkFor { get; set; }

        /// <summary>
        /// The type's weapon class is added to strength, and Defense below likewise adds its armor
        /// class to CON.
        /// </summary>
        public override int Attack
        {
            get
            {
                return STR + Type.WeaponClass;
            }
        }
        public override int Defense
        {
            get
            {
                return CON + Type.ArmorClass;
            }
        }
        public override List<Element> Immunities => Type.Immunities;
        public override List<Element> Strengths => Type.Strengths;
        public override List<Element> Weaknesses => Type.Weaknesses;
        public override List<Element> Absorbs => Type.Absorbs;
        public override Element AttackElement => Type.AttackElement;
    }
}
