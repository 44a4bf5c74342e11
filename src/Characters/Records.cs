/*
 * A serializable tally of lifetime counters. The money and loot totals are long so they can hold
 * larger sums than the int counts, and Party.GetMoney adds to TotalMoney.
 */
using VisionRiders.OFE;
using VisionRiders.OFE.Data;
using VisionRiders.OFE.Graphics;


namespace CalveVan.Characters
{
    [OFEdataSerialize]
    public class Records
    {

        public int Battles;
        public int Kills;
        public int Victories;
        public int Deaths;
        public int Defeats;
        public int Retreats;
        public long TotalMoney;
        public long TotalLoot;
        public int StepsTaken;

    }

}
