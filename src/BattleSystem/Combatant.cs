using System.Collections.Generic;
using VisionRiders.OFE;
using CalveVan.Characters;

namespace CalveVan.BattleSystem
{
    /// <summary>
    /// What party members and enemies share in battle.
    /// </summary>
    public abstract class Combatant
    {
        public string Name { get; set; }

        /// <summary>
        /// The base stats, equipment boosts included.
        /// </summary>
        public Stats Stats;

        public int HP { get; set; }

        /// <summary>
        /// The stats plus the buffs of this one's side in the battle under way; a debuff never
        /// takes MaxHP below 1.
        /// </summary>
        public int MaxHP { get { return Mather.LargestOf(1, Stats.MaxHP + Boost.MaxHP); } }

        public int STR { get { return Stats.STR + Boost.STR; } }

        public int CON { get { return Stats.CON + Boost.CON; } }

        public int SPD { get { return Stats.SPD + Boost.SPD; } }

        /// <summary>
        /// The sum of the buffs that the status effects on this one's side give; nothing outside
        /// a battle.
        /// </summary>
        protected Stats Boost
        {
            get
            {
                Stats boost = new Stats();
                Battle battle = AppState.Current as Battle;
                if (battle != null)
                    foreach (StatusEffect effect in this is Character ? battle.PlayerEffects : battle.EnemyEffects)
                        boost += effect.Buff;
                return boost;
            }
        }

        public bool IsDefeated { get; set; }

        public bool IsInvisible { get; set; }

        public virtual int Attack { get { return STR; } }

        public virtual int Defense { get { return CON; } }

        public virtual Element AttackElement { get { return Element.Physical; } }

        public virtual List<Element> Weaknesses { get; } = new List<Element>();

        public virtual List<Element> Strengths { get; } = new List<Element>();

        public virtual List<Element> Immunities { get; } = new List<Element>();

        public virtual List<Element> Absorbs { get; } = new List<Element>();

        public bool IsImmuneTo(Element element)
        {
            return Immunities.Contains(element);
        }

        public bool IsWeakAgainst(Element element)
        {
            return Weaknesses.Contains(element);
        }

        public bool IsStrongAgainst(Element element)
        {
            return Strengths.Contains(element);
        }
    }
}
