using System.Collections.Generic;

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

        public void Add(ItemSlot slot)
        {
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

        public void ReduceUses(ItemSlot slot)
        {
        }

        public void MoveContentsTo(Inventory other)
        {
        }

        public Inventory Clone()
        {
            return new Inventory();
        }

        public void SortByName()
        {
        }

        public void SortByNewest()
        {
        }

        public void SortByType()
        {
        }

        public static void DisplayItems(int y, int startAt, int rows, List<ItemSlot> items, string sortLabel)
        {
        }
    }
}
