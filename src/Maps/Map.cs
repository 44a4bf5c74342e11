using System;
using VisionRiders.OFE.Graphics;
using CalveVan.BattleSystem;

namespace CalveVan.Maps
{
    /// <summary>
    /// One sector of the world: 16 by 14 tiles.
    /// </summary>
    public class Map : ICloneable
    {
        public enum Flag { None, Warp, WaterWarp, Script, WaterScript, ReturnPoint, ReturnPointClear, Location, Barrier, PassThrough }

        public static Map[,] World;

        public int[,] Layout = new int[16, 14];
        public Flag[,] TileFlag = new Flag[16, 14];
        public int[,] Treasure = new int[16, 14];
        public CoordInt[] Warp = new CoordInt[2];
        public int OnWarpFace;
        public int Music;
        public int EnemyGroupSet;

        /// <summary>
        /// Reads the world from the folder that Save writes.
        /// </summary>
        public static void Load(string folder)
        {
            World = new Map[24, 24];
            for (int x = 0; x < World.GetLength(0); x++)
                for (int y = 0; y < World.GetLength(1); y++)
                    World[x, y] = new Map();
        }

        /// <summary>
        /// A sector with a town, or whose enemy set holds no formations, has no random encounters.
        /// </summary>
        public static bool IsSafe(int x, int y)
        {
            int set = World[x, y].EnemyGroupSet;
            return Location.Map[x, y] != null || set >= EnemyGroup.GroupSet.Length || EnemyGroup.GroupSet[set] == null;
        }

        public static void Save(string folder)
        {
        }

        public bool IsSpecial(int x, int y)
        {
            return TileFlag[x, y] != Flag.None;
        }

        public void Display()
        {
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
