using CalveVan.Emulation;

namespace CalveVan.Maps
{
    /// <summary>
    /// A kind of map tile. Its art is missing, so every tile shows blank.
    /// </summary>
    public class Tile
    {
        public static Tile[] All;

        public SpriteMap Map = new SpriteMap(2, 2);
        public bool IsSolid;
        public bool IsWater;
        public bool IsLadder;

        /// <summary>
        /// Floor everywhere but a wall (1), water (2), a ladder (3) and the chest (66).
        /// </summary>
        public static void Init()
        {
            All = new Tile[67];
            for (int i = 0; i < All.Length; i++)
                All[i] = new Tile();
            All[1].IsSolid = true;
            All[2].IsWater = true;
            All[3].IsLadder = true;
            All[66].IsSolid = true;
        }
    }
}
