// Stands in for the OFE engine's 2D layer: stages, sprites and tile maps keep their settings and
// a tile map keeps its grid, but nothing is drawn.
using System;

namespace VisionRiders.OFE.Graphics.OFE2D {

	public class Camera {

		public float Zoom { get; set; } = 1;

	}

	public class Rectangle {

		public float Left { get; set; }
		public float Top { get; set; }
		public float Right { get; set; }
		public float Bottom { get; set; }

	}

	public class Stage {

		public static Stage Default { get; } = new Stage(0);

		public Stage(int layer) { }

		public Camera Camera { get; } = new Camera();

		public Rectangle ActionSafe { get; } = new Rectangle { Left = 32, Top = 24, Right = 1248, Bottom = 936 };

		public Rectangle TitleSafe { get; } = new Rectangle { Left = 64, Top = 48, Right = 1216, Bottom = 912 };

		public Color BackgroundColor { get; set; }

		public bool IsActive { get; set; } = true;

		public void SetOrigin(float x, float y) { }

		public void SetOrigin(Coord origin) { }

		public void SetTarget(Texture target) { }

	}

	public class SpriteSource {

		public SpriteSource(string file) : this(new Texture()) { }

		public SpriteSource(Texture texture) {
			SpriteSheet = texture;
		}

		public Sprite.Type Kind { get; set; }

		public CoordInt CellSize { get; set; }

		public Texture SpriteSheet { get; private set; }

	}

	public class Sprite : IDisposable {

		public enum Type { Single, Repeater }

		public Sprite(Stage stage, SpriteSource source) : this(stage, source, 0) { }

		public Sprite(Stage stage, SpriteSource source, float depth) {
			Source = source;
		}

		public SpriteSource Source { get; private set; }

		/// <summary>The cell of the source shown.</summary>
		public CoordInt Cell;

		public Coord Origin { get; set; }
		public Coord Position { get; set; }
		public float ScaleWidth { get; set; } = 1;
		public Color Hue { get; set; }
		public float Opacity { get; set; } = 1;
		public bool IsActive { get; set; } = true;
		public bool IsVisible { get; set; } = true;
		public ShaderProgram Shader { get; set; }

		public void SetOrigin(float x, float y) {
			Origin = new Coord(x, y);
		}

		public void Dispose() { }

	}

	public class TileMap : IDisposable {

		/// <summary>One cell of the grid: the sheet tile it shows, its flip and its depth.</summary>
		public struct Cell {
			public CoordInt Tile;
			public Flip Flip;
			public float Z;
		}

		readonly Coord tileSize;

		public TileMap(Stage stage, Texture texture, Coord tileSize, Coord spacing, int columns, int rows)
			: this(stage, texture, tileSize, spacing, columns, rows, 0, 0) { }

		public TileMap(Stage stage, Texture texture, Coord tileSize, Coord spacing, int columns, int rows, float z, float depth) {
			this.tileSize = tileSize;
			Texture = texture;
			Layout = new Cell[columns, rows];
		}

		/// <summary>Sets the sheet tile shown at a column and row.</summary>
		public CoordInt this[int column, int row] {
			set { Layout[column, row].Tile = value; }
		}

		public Cell[,] Layout { get; private set; }

		public int Columns { get { return Layout.GetLength(0); } }
		public int Rows { get { return Layout.GetLength(1); } }

		/// <summary>The size in pixels.</summary>
		public float Width { get { return Columns * tileSize.X; } }
		public float Height { get { return Rows * tileSize.Y; } }

		public float X { get; set; }
		public float Y { get; set; }
		public Coord Origin { get; set; }
		public Coord Position { get; set; }
		public float Scale { get; set; } = 1;
		public Flip Flip { get; set; }
		public Texture Texture { get; set; }
		public bool IsActive { get; set; } = true;

		/// <summary>Scrolls the picture; nothing is drawn here, so the grid stays as it is.</summary>
		public void Shift(int columns, int rows) { }

		public void Dispose() { }

	}

}
