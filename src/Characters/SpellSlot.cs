/*
 * Pairs a learned spell, stored as its index into Spell.All, with the EXP earned on it, starting
 * at 0. Only the index and EXP are saved; the per-battle flag and the Spell and UpgradeCost views
 * are not saved, and both views are read through Spell.All.
 */
using System;

using VisionRiders.OFE.Data;

using CalveVan.BattleSystem;


namespace CalveVan.Characters
{
    [OFEdataSerialize]
    public class SpellSlot
    {

        public int SpellIndex;
        public int EXP;

        [OFEdataIgnore] // ~ this one is variable, of course
        public bool WasUsedThisBattle;


        public SpellSlot(Spell spell)
        {
            this.SpellIndex = spell.Index;
            this.EXP = 0;
        }


        [OFEdataIgnore]
        public Spell Spell
        {
            get { return Spell.All[this.SpellIndex]; }
            set { this.SpellIndex = value.Index; }
        }

        [OFEdataIgnore]
        public int UpgradeCost
        {
            get { return Spell.All[this.SpellIndex].UpgradeCost; }
        }

    }

}
