using System;
using System.Collections.Generic;
using System.Linq;
using CalveVan.Emulation;

namespace CalveVan.Items
{
    /// <summary>
    /// A bag of item slots.
    /// </summary>
    public class Inventory
    {
        public List<ItemSlot> Contents { get; set; } = new List<ItemSlot>();

        public ItemSlot this[int index] { get { return Contents[index]; } }

        public int Count { get { return Contents.Count; } }

        public int CountWithoutSpecials { get { return Contents.FindAll(slot => !slot.Item.IsSpecial).Count; } }

        public bool IsFull { get { return CountWithoutSpecials >= 50; } }

        public bool Contains(Item item)
        {
            return Contents.Exists(slot => slot.ItemIndex == item.Index);
        }

        public int NumberOf(Item item)
        {
            return Contents.FindAll(slot => slot.ItemIndex == item.Index).Count;
        }

        public ItemSlot Find(Item item)
        {
            return Contents.Find(slot => slot.ItemIndex == item.Index);
        }

        /// <summary>
        /// Puts a copy of the slot in the bag, so the caller may clear its own slot afterwards.
        /// </summary>
        public void Add(ItemSlot slot)
        {
            Contents.Add(copy(slot));
        }

        public void AddNew(Item item)
        {
            Contents.Add(new ItemSlot(item));
        }

        public void Drop(ItemSlot slot)
        {
            Contents.Remove(slot);
        }

        public void Drop(Item item)
        {
            Contents.Remove(Find(item));
        }

        public void DropAll(Item item)
        {
            Contents.RemoveAll(slot => slot.ItemIndex == item.Index);
        }

        /// <summary>
        /// Takes one use; a slot with no uses left leaves the bag but keeps its item, so its name
        /// can still be shown.
        /// </summary>
        public void ReduceUses(ItemSlot slot)
        {
            slot.Uses--;
            if (slot.Uses <= 0)
                Drop(slot);
        }

        /// <summary>
        /// Moves every slot, special items too, into the other bag and leaves this one empty.
        /// </summary>
        public void MoveContentsTo(Inventory other)
        {
            other.Contents.AddRange(Contents);
            Contents.Clear();
        }

        public Inventory Clone()
        {
            Inventory clone = new Inventory();
            foreach (ItemSlot slot in Contents)
                clone.Add(slot);
            return clone;
        }

        public void SortByName()
        {
            sort(Contents.OrderBy(slot => slot.Item.Name, StringComparer.Ordinal));
        }

        public void SortByNewest()
        {
            sort(Contents.OrderByDescending(slot => slot.CreationTime));
        }

        /// <summary>
        /// Groups the items by kind, and each kind in the order of the catalogue (SortWeight).
        /// </summary>
        public void SortByType()
        {
            sort(Contents.OrderBy(slot => slot.Item.Kind).ThenBy(slot => slot.Item.SortWeight));
        }

        /// <summary>
        /// Draws rows items from startAt, two text rows each from row y, with the uses left
        /// beside those that have uses; the row after the last item shows sortLabel.
        /// </summary>
        public static void DisplayItems(int y, int startAt, int rows, List<ItemSlot> items, string sortLabel)
        {
            Emulator.Fill(3, y, 26, rows * 2 - 1);

            for (int i = startAt; i < startAt + rows && i <= items.Count; i++)
            {
                if (i < items.Count)
                {
                    Emulator.Print(4, y + (i - startAt) * 2, items[i].Item.Name);
                    if (items[i].Item.TotalUses > 0)
                        Emulator.Print(20, y + (i - startAt) * 2, items[i].Uses.ToString().PadLeft(3) + " /" + items[i].Item.TotalUses.ToString().PadLeft(3));
                }
                else
                    Emulator.Print(4, y + (i - startAt) * 2, sortLabel);
            }
        }

        /// <summary>
        /// Sorts in place, since Contents may be the save slot's own list.
        /// </summary>
        private void sort(IEnumerable<ItemSlot> order)
        {
            List<ItemSlot> sorted = order.ToList();
            Contents.Clear();
            Contents.AddRange(sorted);
        }

        private static ItemSlot copy(ItemSlot slot)
        {
            ItemSlot copy = new ItemSlot(slot.Item);
            copy.Uses = slot.Uses;
            copy.CreationTime = slot.CreationTime;
            return copy;
        }
    }
}
