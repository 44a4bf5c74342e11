/*
 * An inventory or equipment slot that stores an item by index, with its remaining uses and the
 * playtime tick at which it was filled. The Item property resolves the index through
 * Item.GetByIndex on every read. Assign and Clear also reset uses and the timestamp, and
 * SellingPrice values the held item for a shop.
 */
using System;
using VisionRiders.OFE;
using VisionRiders.OFE.Data;
using CalveVan.Menus;
using CalveVan.Maps;
using CalveVan.Characters;

namespace CalveVan.Items
{
    [OFEdataSerialize]
    public class ItemSlot
    {
        public int ItemIndex;
        public int Uses;

        public ItemSlot() : this(Item.None)
        {

        }

        public ItemSlot(Item item)
        {
            this.ItemIndex = item.Index;
            this.Uses = item.TotalUses;
            this.ResetCreation();
        }

        [OFEdataIgnore]
        public Item Item
        {
            get { return Item.GetByIndex(this.ItemIndex); }
            // The setter changes only the index, keeping the old Uses and CreationTime, unlike
            // Assign.
            set { this.ItemIndex = value.Index; }
        }

        public void Assign(int index)
        {
            this.Assign(Item.GetByIndex(index));
            this.ResetCreation();
        }

        public void Assign(Item item)
        {
            this.ItemIndex = item.Index;
            this.Uses = item.TotalUses;
            this.ResetCreation();
        }

        public void Clear()
        {
            this.ItemIndex = 0;
            this.Uses = 0;
            this.ResetCreation();
        }

        /// <summary>
        /// Exchanges item and uses with another slot, while each slot keeps its own CreationTime.
        /// </summary>
        public void Swap(ItemSlot slot)
        {
            Mather.Swap(ref slot.ItemIndex, ref this.ItemIndex);
            Mather.Swap(ref slot.Uses, ref this.Uses);
        }

        [OFEdataIgnore]
        public int SellingPrice
        {
            get
            {
                if (this.Item.IsMadeToSell)
                {
                    // Made-to-sell items fetch full price, or four times it where the current map
                    // location pays extra.
                    if (Location.Map[Party.Map.X, Party.Map.Y] != null && Location.Map[Party.Map.X, Party.Map.Y].PaysExtraForSellingGoods)
                    {
                        return this.Item.Price * 4;
                    }
                    return this.Item.Price;
                }
                else
                {
                    if (this.Item.TotalUses >= 1)
                    {
                        // Integer division runs left to right, so price 100 with 10 total uses and
                        // 5 left gives 100 / 10 * 5 / 4 = 12. The result is never below 1.
                        return Mather.LargestOf(1, this.Item.Price / this.Item.TotalUses * this.Uses / 4);
                    }
                    return Mather.LargestOf(1, this.Item.Price / 4);
                }
            }
        }

        public long CreationTime { get; set; }

        public void ResetCreation()
        {
            // Stamps the current playtime ticks; Assign, Clear and the constructor all refresh it.
            this.CreationTime = Game.TotalPlaytime.Ticks;
        }
    }
}
