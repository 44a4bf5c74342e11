/*
 * Holds a grid of tile coordinates, built from a flat list of integer pairs. It writes that grid
 * into the emulator's 16 by 16 background or sprite character table at a chosen offset.
 */
using VisionRiders.OFE.Graphics;

namespace CalveVan.Emulation {

	public class SourceMap {


		public CoordInt[ , ] Tiles;


		public SourceMap(int width, int height) {
			Tiles = new CoordInt[width, height];
		}


		public int Width {
			get { return Tiles.GetLength(0); }
		}

		public int Height {
			get { return Tiles.GetLength(1); }
		}


		public static SourceMap Make(int width, int height, params int[] tiles) {

			SourceMap map = new SourceMap(width, height);

			map.Build(tiles);

			return map;

		}


		/// <summary>
		/// Reads pairs in row-major order: for a 2 by 1 map, {7, 3, 8, 3} gives Tiles[0,0] = (7,3)
		/// and Tiles[1,0] = (8,3). If the list runs short, the remaining cells keep their earlier
		/// values; an odd trailing value and any values beyond the grid are ignored.
		/// </summary>
		public void Build(params int[] tiles) {

			int iTiles = 0; // Tile array IndeX

			for (int y = 0; y < Height; y++) {
				for (int x = 0; x < Width; x++) {

					if (iTiles + 1 < tiles.Length) {

						Tiles[x, y].X = tiles[iTiles + 0];
						Tiles[x, y].Y = tiles[iTiles + 1];

						iTiles += 2;

					}

				}
			}

		}


		public void CopyToBGCharacterTable(int x, int y) {

			for (int sourceY = 0; sourceY < Tiles.GetLength(1); sourceY++) {
				for (int sourceX = 0; sourceX < Tiles.GetLength(0); sourceX++) {

					// Only the upper edge is clipped, so cells landing at column or row 16 or
					// beyond are dropped. For example, a 4-wide map copied at x = 14 writes only
					// its first two columns.
					if (x + sourceX < 16 && y + sourceY < 16) {
						Emulator.BGTable(x + sourceX, y + sourceY, Tiles[sourceX, sourceY].X, Tiles[sourceX, sourceY].Y);
					}

				}
			}

		}


		public void CopyToSpriteCharacterTable(int x, int y) {

			for (int sourceY = 0; sourceY < Tiles.GetLength(1); sourceY++) {
				for (int sourceX = 0; sourceX < Tiles.GetLength(0); sourceX++) {

					if (x + sourceX < 16 && y + sourceY < 16) {
						Emulator.SpriteTable(x + sourceX, y + sourceY, Tiles[sourceX, sourceY].X, Tiles[sourceX, sourceY].Y);
					}

				}
			}

		}

	}

}
