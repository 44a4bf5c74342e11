using CalveVan.Characters;
using CalveVan.Extras;
using CalveVan.Scripting;

namespace CalveVan.Items
{
    /// <summary>
    /// A treasure chest on the world map, found through Map.Treasure.
    /// </summary>
    public class Chest
    {
        public static Chest[] All;

        public int Index;
        public int Loot;
        public int Prize;
        public bool IsOpened;

        /// <summary>
        /// Null means no chest is defined there.
        /// </summary>
        public static Chest Get(int index)
        {
            return All[index];
        }

        /// <summary>
        /// A new chest in the first free place of All, or null when All is full.
        /// </summary>
        public static Chest GetNew()
        {
            for (int i = 0; i < All.Length; i++)
            {
                if (All[i] == null)
                {
                    All[i] = new Chest { Index = i };
                    return All[i];
                }
            }
            return null;
        }

        public static void CloseAll()
        {
            foreach (Chest chest in All)
            {
                if (chest != null)
                {
                    chest.IsOpened = false;
                }
            }
        }

        public static bool HasBeenOpened(int index)
        {
            return All[index] != null && All[index].IsOpened;
        }

        /// <summary>
        /// The first time, gives the loot and the prize with a line each and counts toward the
        /// chest achievements; after that, only says that the chest is open.
        /// </summary>
        public void Open()
        {
            if (IsOpened)
            {
                new Line(Game.String("ChestOpen", "Items"));
            }
            else
            {
                IsOpened = true;
                new SFX(30);
                if (Loot > 0)
                {
                    new Line(Game.String("ChestLoot", "Items").Replace("$AMOUNT$", Loot.ToString()));
                    Party.Loot += Loot;
                    Game.Records.TotalLoot += Loot;
                }
                Item item = Item.GetByIndex(Prize);
                if (item != Item.None)
                {
                    new Line(Game.String("ChestItem", "Items").Replace("$ITEM$", item.Name));
                    Party.Inventory.AddNew(item);
                    // Walking on water comes from owning the WaterShoes, as Game.Begin derives it.
                    if (item == Item.Find("WaterShoes"))
                    {
                        Party.CanWalkOnWater = true;
                    }
                }
                Achievements.Chest25.Advance();
                Achievements.Chest200.Advance();
                Achievements.Chest500.Advance();
            }
            Script.Play();
        }

        /// <summary>
        /// Marks the chest opened, as a saved game restores it.
        /// </summary>
        public void OpenWithoutGivingAnything()
        {
            IsOpened = true;
        }
    }
}
