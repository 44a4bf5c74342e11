using System.Reflection;
using CalveVan.Emulation;
using VisionRiders.OFE.Graphics;
using VisionRiders.OFE.Graphics.OFE2D;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CalveVan.Tests {

	/// <summary>Reads the emulator's background grid, which the engine stand-in keeps.</summary>
	static class Screen {

		static bool started;

		public static void Start() {
			if (!started)
				Emulator.Init();
			started = true;
		}

		/// <summary>The game's start has set the emulator up.</summary>
		public static void Started() {
			started = true;
		}

		public static TileMap.Cell Cell(int x, int y) {
			TileMap map = (TileMap)typeof(Emulator).GetField("tileMap", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			return map.Layout[x, y];
		}

		public static CoordInt Tile(int x, int y) {
			return Cell(x, y).Tile;
		}

	}

}
