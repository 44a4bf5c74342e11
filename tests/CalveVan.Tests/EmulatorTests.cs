/*
 * Checks how the emulated screen's tile grid is written: printed text, set cells, window borders,
 * sprite maps and the camera zoom after a shader change, all read back through Screen. xUnit makes
 * a new instance for each test, so the constructor's Screen.Start and Emulator.Clear run before
 * every one of them.
 */
using CalveVan.Emulation;
using VisionRiders.OFE.Graphics;
using VisionRiders.OFE.Graphics.OFE2D;
using Xunit;

namespace CalveVan.Tests {

	public class EmulatorTests {

		public EmulatorTests() {
			Screen.Start();
			Emulator.Clear(0, 0);
		}

		[Fact]
		public void PrintPutsTheMappedTiles() {
			Emulator.Set(5, 3, 9, 9);
			// The newline restarts at column 2 one row down, so 'z' lands at 2,4, and '#' leaves
			// the 9,9 set just above at 5,3 in place.
			Emulator.Print(2, 3, "A5.#\nz");
			Assert.Equal(new CoordInt(1, 1), Screen.Tile(2, 3));
			Assert.Equal(new CoordInt(6, 0), Screen.Tile(3, 3));
			Assert.Equal(new CoordInt(11, 0), Screen.Tile(4, 3));
			Assert.Equal(new CoordInt(9, 9), Screen.Tile(5, 3));
			Assert.Equal(new CoordInt(10, 4), Screen.Tile(2, 4));

			// '<' is '>' mirrored; a line cut off at the right edge still lets the next one print.
			Emulator.Print(Emulator.Width - 2, 5, "<>AB\nC");
			Assert.Equal(Flip.Horizontal, Screen.Cell(Emulator.Width - 2, 5).Flip);
			Assert.Equal(Flip.None, Screen.Cell(Emulator.Width - 1, 5).Flip);
			Assert.Equal(new CoordInt(3, 1), Screen.Tile(Emulator.Width - 2, 6));
		}

		[Fact]
		public void ASwitchedShaderTakesItsZoomAtOnce() {
			// Curvature is static, shared by every test, so it is put back at the end.
			int curvature = Emulator.Curvature;
			Emulator.Curvature = 10;
			Emulator.SetShader(Emulator.ShaderSetting.High);
			Emulator.ToggleFilters();
			Assert.Equal(Emulator.ShaderSetting.Low, Emulator.CurrentShader);
			// With curvature 10, Low is expected to zoom to 0.97 + 10 * 0.005 = 1.02; Off uses a
			// fixed 0.95.
			Assert.Equal(0.97f + 10 * 0.005f, Stage.Default.Camera.Zoom);
			Emulator.ToggleFilters();
			Assert.Equal(Emulator.ShaderSetting.Off, Emulator.CurrentShader);
			Assert.Equal(0.95f, Stage.Default.Camera.Zoom);
			Emulator.Curvature = curvature;
		}

		[Fact]
		public void SetWrapsOntoTheGrid() {
			// Column Width+2 is expected to wrap to 2 and row -1 to the last row.
			Emulator.Set(Emulator.Width + 2, -1, 5, 6, Flip.Vertical, true);
			TileMap.Cell cell = Screen.Cell(2, Emulator.Height - 1);
			Assert.Equal(new CoordInt(5, 6), cell.Tile);
			Assert.Equal(Flip.Vertical, cell.Flip);
			Assert.True(cell.Z < 0);
		}

		[Fact]
		public void WindowDrawsCornersAndEdges() {
			// Corners at 2,2 and 5,4 mean the window covers four columns and three rows, with the
			// inside at 3,3 left as tile 0,0.
			Emulator.Window(2, 2, 4, 3);
			Assert.Equal(new CoordInt(13, 3), Screen.Tile(2, 2));
			Assert.Equal(Flip.Both, Screen.Cell(5, 4).Flip);
			Assert.Equal(new CoordInt(15, 3), Screen.Tile(3, 2));
			Assert.Equal(Flip.Vertical, Screen.Cell(3, 4).Flip);
			Assert.Equal(new CoordInt(14, 3), Screen.Tile(5, 3));
			Assert.Equal(Flip.Horizontal, Screen.Cell(5, 3).Flip);
			Assert.Equal(new CoordInt(0, 0), Screen.Tile(3, 3));
		}

		[Fact]
		public void SpriteMapsGiveTheCellsAskedFor() {
			SpriteMap made = SpriteMap.Make(2, 1, 1, 2, 0, 3, 4, 1);
			Assert.Equal(new CoordInt(3, 4), made.Tiles[1, 0]);
			Assert.Equal(Flip.Horizontal, made.TileFlip[1, 0]);
			// The asserts expect Tiles[column, row] to be the corner tile 4,5 plus the column and
			// row.
			SpriteMap rectangle = SpriteMap.FromRectangle(4, 5, 2, 2);
			Assert.Equal(new CoordInt(5, 6), rectangle.Tiles[1, 1]);
			Assert.Equal(new CoordInt(4, 6), rectangle.Tiles[0, 1]);
		}

	}

}
