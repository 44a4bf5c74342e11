using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using VisionRiders.OFE;
using VisionRiders.OFE.Graphics;
using CalveVan.BattleSystem;
using CalveVan.Emulation;
using CalveVan.Items;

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
        /// A sector as its file holds it: the grids row by row, the warp as four numbers and each
        /// of its chests as index, loot and prize.
        /// </summary>
        class Record
        {
            public int[][] Layout { get; set; }
            public Flag[][] TileFlag { get; set; }
            public int[][] Treasure { get; set; }
            public int[] Warp { get; set; }
            public int OnWarpFace { get; set; }
            public int Music { get; set; }
            public int EnemyGroupSet { get; set; }
            public int[][] Chests { get; set; }
        }

        /// <summary>
        /// The file of sector (x, y) in a folder of the program's own folder.
        /// </summary>
        static string fileOf(string folder, int x, int y)
        {
            return Path.Combine(Core.Directory, folder, x + "-" + y + ".json");
        }

        /// <summary>
        /// Reads the world from the folder that Save writes; a sector without a file starts blank.
        /// Its chests go into Chest.All, so Item.Init must have run.
        /// </summary>
        public static void Load(string folder)
        {
            World = new Map[24, 24];
            for (int x = 0; x < World.GetLength(0); x++)
            {
                for (int y = 0; y < World.GetLength(1); y++)
                {
                    World[x, y] = new Map();
                    if (File.Exists(fileOf(folder, x, y)))
                    {
                        Record record = JsonSerializer.Deserialize<Record>(File.ReadAllText(fileOf(folder, x, y)));
                        World[x, y].read(record);
                    }
                }
            }
        }

        /// <summary>
        /// Writes every sector of the world, with the chests on it, into the folder.
        /// </summary>
        public static void Save(string folder)
        {
            Directory.CreateDirectory(Path.Combine(Core.Directory, folder));
            for (int x = 0; x < World.GetLength(0); x++)
            {
                for (int y = 0; y < World.GetLength(1); y++)
                {
                    File.WriteAllText(fileOf(folder, x, y), JsonSerializer.Serialize(World[x, y].write()));
                }
            }
        }

        private Record write()
        {
            List<int[]> chests = new List<int[]>();
            for (int x = 0; x < 16; x++)
            {
                for (int y = 0; y < 14; y++)
                {
                    Chest chest = Chest.Get(Treasure[x, y]);
                    if (Layout[x, y] == 66 && chest != null)
                    {
                        chests.Add(new int[] { chest.Index, chest.Loot, chest.Prize });
                    }
                }
            }
            return new Record
            {
                Layout = rows(Layout),
                TileFlag = rows(TileFlag),
                Treasure = rows(Treasure),
                Warp = new int[] { Warp[0].X, Warp[0].Y, Warp[1].X, Warp[1].Y },
                OnWarpFace = OnWarpFace,
                Music = Music,
                EnemyGroupSet = EnemyGroupSet,
                Chests = chests.ToArray()
            };
        }

        private void read(Record record)
        {
            fill(Layout, record.Layout);
            fill(TileFlag, record.TileFlag);
            fill(Treasure, record.Treasure);
            Warp[0] = new CoordInt(record.Warp[0], record.Warp[1]);
            Warp[1] = new CoordInt(record.Warp[2], record.Warp[3]);
            OnWarpFace = record.OnWarpFace;
            Music = record.Music;
            EnemyGroupSet = record.EnemyGroupSet;
            foreach (int[] chest in record.Chests)
            {
                Chest.All[chest[0]] = new Chest { Index = chest[0], Loot = chest[1], Prize = chest[2] };
            }
        }

        static T[][] rows<T>(T[,] grid)
        {
            T[][] rows = new T[grid.GetLength(1)][];
            for (int y = 0; y < rows.Length; y++)
            {
                rows[y] = new T[grid.GetLength(0)];
                for (int x = 0; x < rows[y].Length; x++)
                {
                    rows[y][x] = grid[x, y];
                }
            }
            return rows;
        }

        static void fill<T>(T[,] grid, T[][] rows)
        {
            for (int y = 0; y < rows.Length; y++)
            {
                for (int x = 0; x < rows[y].Length; x++)
                {
                    grid[x, y] = rows[y][x];
                }
            }
        }

        /// <summary>
        /// A sector with a town, or whose enemy set holds no formations, has no random encounters.
        /// </summary>
        public static bool IsSafe(int x, int y)
        {
            int set = World[x, y].EnemyGroupSet;
            return Location.Map[x, y] != null || set >= EnemyGroup.GroupSet.Length || EnemyGroup.GroupSet[set] == null;
        }

        public bool IsSpecial(int x, int y)
        {
            return TileFlag[x, y] != Flag.None;
        }

        /// <summary>
        /// Draws the sector's tiles into the emulator's background, two by two cells each.
        /// </summary>
        public void Display()
        {
            for (int x = 0; x < 16; x++)
            {
                for (int y = 0; y < 14; y++)
                {
                    Emulator.SetMap(x * 2, y * 2, Tile.All[Layout[x, y]].Map);
                }
            }
        }

        /// <summary>
        /// A copy whose grids are its own, for the editor's copy and paste; each chest cell gets a
        /// chest of its own with the same money and item.
        /// </summary>
        public object Clone()
        {
            Map copy = (Map)MemberwiseClone();
            copy.Layout = (int[,])Layout.Clone();
            copy.TileFlag = (Flag[,])TileFlag.Clone();
            copy.Treasure = (int[,])Treasure.Clone();
            copy.Warp = (CoordInt[])Warp.Clone();
            for (int x = 0; x < 16; x++)
            {
                for (int y = 0; y < 14; y++)
                {
                    Chest chest = Chest.Get(Treasure[x, y]);
                    Chest own = Layout[x, y] == 66 && chest != null ? Chest.GetNew() : null;
                    if (own != null)
                    {
                        own.Loot = chest.Loot;
                        own.Prize = chest.Prize;
                        copy.Treasure[x, y] = own.Index;
                    }
                }
            }
            return copy;
        }
    }
}
