/*
 * Holds a grid of tile coordinates with a flip setting per cell. The grid is built from flat
 * triples of tile X, tile Y and flip code, or from a rectangle of consecutive tiles with optional
 * blank rows below. Section cuts a smaller map out of an existing one.
 */
using VisionRiders.OFE.Graphics;

namespace CalveVan.Emulation {

	public class SpriteMap {


		public CoordInt[ , ] Tiles;
		public Flip[ , ] TileFlip;


		public SpriteMap(int width, int height) {
			Tiles = new CoordInt[width, height];
			TileFlip = new Flip[width, height];
		}


		public int Width {
			get { return Tiles.GetLength(0); }
		}

		public int Height {
			get { return Tiles.GetLength(1); }
		}


		public static SpriteMap Make(int width, int height, params int[] tiles) {

			SpriteMap map = new SpriteMap(width, height);

			map.Build(tiles);

			return map;

		}


		public void Build(params int[] tiles) {

			int iTiles = 0; // Tile array IndeX

			for (int y = 0; y < Height; y++) {
				// iTiles advances by three in the loop header, so each cell uses up its triple
				// even when it is left unfilled. A short list therefore leaves the trailing cells
				// untouched.
				for (int x = 0; x < Width; x++, iTiles += 3) {

					if (iTiles + 2 < tiles.Length) {

						Tiles[x, y].X = tiles[iTiles + 0];
						Tiles[x, y].Y = tiles[iTiles + 1];

						// Flip codes 0 to 3 map to None, Horizontal, Vertical and Both; any other
						// code falls back to None.
						switch (tiles[iTiles + 2]) {
							case 0:
								TileFlip[x, y] = Flip.None;
								break;
							case 1:
								TileFlip[x, y] = Flip.Horizontal;
								break;
							case 2:
								TileFlip[x, y] = Flip.Vertical;
								break;
							case 3:
								TileFlip[x, y] = Flip.Both;
								break;
							default:
								TileFlip[x, y] = Flip.None;
								break;
						}

					}

				}
			}

		}


		public static SpriteMap FromRectangle(int x, int y, int width, int height) {
			return FromRectangleWithPadding(x, y, width, height, 0);
		}


		/// <summary>
		/// Padding adds rows below the rectangle that point at tile (0,0) with no flip. For
		/// example, x=4, y=2, width=2, height=1, padding=1 gives row 0 = (4,2),(5,2) and row 1 =
		/// (0,0),(0,0).
		/// </summary>
		public static SpriteMap FromRectangleWithPadding(int x, int y, int width, int height, int padding) {

			SpriteMap map = new SpriteMap(width, height + padding);

			int xStart = x;
			int yStart = y;

			// The parameters x and y are reused as loop counters, which is why their values were
			// saved first in xStart and yStart.
			for (y = 0; y < height + padding; y++) {
				for (x = 0; x < width; x++) {

					if (y < height) {
						map.Tiles[x, y] = new CoordInt(xStart + x, yStart + y);
					}
					else {
						map.Tiles[x, y] = new CoordInt(0, 0);
					}

					map.TileFlip[x, y] = Flip.None;

				}
			}

			return map;

		}


		public SpriteMap Section(int x, int y, int width, int height) {

			SpriteMap section = new SpriteMap(width, height);

			for (int i = 0; i < height; i++) {
				for (int j = 0; j < width; j++) {

					// Section cells that fall outside this map keep their default coordinate and
					// flip. This lets a section start at a negative offset or run past this map's
					// edge without throwing.
					if (x + j >= 0 && x + j < Width && y + i >= 0 && y + i < Height) {
						section.Tiles[j, i] = Tiles[x + j, y + i];
						section.TileFlip[j, i] = TileFlip[x + j, y + i];
					}

				}
			}

			return section;

		}

	}

}
