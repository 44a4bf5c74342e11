using System.Collections.Generic;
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

        public int MaxHP { get { return Stats.MaxHP; } }

        public int STR { get { return Stats.STR; } }

        public int CON { get { return Stats.CON; } }

        public int SPD { get { return Stats.SPD; } }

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
