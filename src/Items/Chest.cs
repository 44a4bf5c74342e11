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
            return null;
        }

        public static Chest GetNew()
        {
            return null;
        }

        public static void CloseAll()
        {
        }

        public static bool HasBeenOpened(int index)
        {
            return false;
        }

        public void Open()
        {
        }

        public void OpenWithoutGivingAnything()
        {
        }
    }
}
