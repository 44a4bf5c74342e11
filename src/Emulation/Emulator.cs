using System;
using System.Linq;
using VisionRiders.OFE;
using VisionRiders.OFE.Graphics;
using VisionRiders.OFE.Graphics.OFE2D;

namespace CalveVan.Emulation
{	
	/// <summary>
	/// A static class that emulates the display of a 16-bit game console.
	/// </summary>
	public static class Emulator
	{
		static Stage stage, overscan;
		static Texture overscanTexture;
		static Sprite overscanSprite;
		static Texture display;
		static Sprite screen;
		static Sprite bleed;
		static ShaderProgram ShaderHigh, ShaderLow;
		
		static readonly float[] curvatureTable = {8, 6, 4, 2.5f, 1.75f, 1.5f, 1.25f, 1.15f, 1.075f, 1, 0.9f, 0.8f, 0.7f, 0.65f, 0.6f, 0.5f};
		static int curvature;

		static Palette16 bgPalette, spritePalette;
		static Texture tileData;

		static TileMap bgTable;
		static Texture bgTableTexture;
		static Stage bgTableStage;

		// sprite table + sprites
		static TileMap spriteTable;
		static Texture spriteTableTexture;
		static Stage spriteTableStage;

		static TileMap tileMap;
		static int mapX, mapY;
		static CoordInt cell;

		static TileMap[] Sprites;

		static bool[] isDoubleSize;

		static Sprite bgTableDisplay, spriteTableDisplay;

		/// <summary>
		/// Initializes the graphics.
		/// </summary>
		public static void Init()
		{
			stage = new Stage(100);
			stage.SetOrigin(0, 0);

			overscan = new Stage(99);
			overscanTexture = new Texture(272, 240);
			overscan.SetTarget(overscanTexture);
			// The overscan texture is 272x240, the 256x224 display plus an 8-pixel border on each
			// side. It is stretched horizontally by 1.171 for TV proportions.
			overscanSprite = new Sprite(Stage.Default, new SpriteSource(overscanTexture), 0.5f);
			overscanSprite.ScaleWidth = 1.171f;

			display = new Texture(256, 224);
			stage.SetTarget(display);
			// Linear filtering is set on the display texture, while the shader modes switch the
			// overscan texture to Nearest.
			display.Smoothing = Texture.FilterMode.Linear;
			screen = new Sprite(overscan, new SpriteSource(display), 0.5f);

			ShaderHigh = new ShaderProgram();
			ShaderHigh.AttachShader(Shader.FromFile(Shader.Type.Vertex, "Graphics//CRTvert"));
			ShaderHigh.AttachShader(Shader.FromFile(Shader.Type.Pixel, "Graphics//CRTpixel"));

			ShaderLow = new ShaderProgram();
			ShaderLow.AttachShader(Shader.FromFile(Shader.Type.Vertex, "Graphics//SimpleCRTvert"));
			ShaderLow.AttachShader(Shader.FromFile(Shader.Type.Pixel, "Graphics//SimpleCRTpixel"));

			UpdateShaders();

			bleed = new Sprite(overscan, screen.Source);
			bleed.Hue = Color.Red;
			bleed.Opacity = 0.4f;
			bleed.IsVisible = false;

			tileData = new Texture();
			tileData.Smoothing = Texture.FilterMode.Linear;
			bgPalette = new Palette16();
			SpritePalette = new Palette16();
			// The backdrop starts out black through palette entry 0.
			BGPalette(0, 0, 0, 0);

			bgTableTexture = new Texture(256, 256);
			bgTableTexture.Smoothing = Texture.FilterMode.Linear;
			bgTableStage = new Stage(101);
			bgTableStage.SetTarget(bgTableTexture);
			bgTableStage.SetOrigin(Coord.Zero);
			bgTable = new TileMap(bgTableStage, tileData, new Coord(8), new Coord(8), 16, 16);
			bgTable.Origin = bgTable.Position = Coord.Zero;

			spriteTableTexture = new Texture(256, 256);
			spriteTableTexture.Smoothing = Texture.FilterMode.Linear;
			spriteTableStage = new Stage(101);
			spriteTableStage.SetOrigin(Coord.Zero);
			spriteTableStage.SetTarget(spriteTableTexture);
			spriteTable = new TileMap(spriteTableStage, tileData, new Coord(8), new Coord(8), 16, 16);
			spriteTable.Origin = spriteTable.Position = Coord.Zero;

			// hide debug layers
			bgTable.IsActive = false;
			bgTableStage.IsActive = false;
			spriteTable.IsActive = false;
			spriteTableStage.IsActive = false;

			bgTableDisplay = new Sprite(Stage.Default, new SpriteSource(bgTableTexture), 0.001f);
			bgTableDisplay.IsActive = false;

			spriteTableDisplay = new Sprite(Stage.Default, new SpriteSource(spriteTableTexture), 0f);
			spriteTableDisplay.IsActive = false;

			// actual map layers
			tileMap = new TileMap(stage, tileData, new CoordInt(8), new CoordInt(8), 64, 56, 0, 0.5f);
			tileMap.Origin = Coord.Zero;
			tileMap.Position = Coord.Zero;
			mapX = 0;
			mapY = 0;

			Sprites = new TileMap[64];
			isDoubleSize = new bool[64];
			for (int a = 0; a < Sprites.Length; a++)
			{
				// Each sprite gets a slightly higher depth than the one before it (0.25 + index /
				// 1000), so every sprite has a distinct draw depth.
				Sprites[a] = new TileMap(stage, tileData, new Coord(8), new Coord(8), 1, 1, 0, 0.25f + (float)(a) / 1000);
				Sprites[a].Origin = new Coord(0, 0);
				// Sprites start outside the visible map, half a map width and height up and to the
				// left, until they are moved.
				Sprites[a].Position = new Coord((-tileMap.Width) / 2, (-tileMap.Height) / 2);
				isDoubleSize[a] = false;
			}

			// The shader starts off, and the TV stays hidden until Show is called.
			SetShader(ShaderSetting.Off);
			overscanSprite.IsActive = false;
		}

		/// <summary>
		/// Shows the TV!
		/// </summary>
		public static void Show()
		{
			overscanSprite.IsActive = true;
		}

		/// <summary>
		/// Hides the TV.
		/// </summary>
		public static void Hide()
		{
			overscanSprite.IsActive = false;
		}

		/// <summary>
		/// The current shader setting for the game.
		/// </summary>
		public static ShaderSetting CurrentShader { get; private set; }

		/// <summary>
		/// The curvature of the screen when a CRT shader is selected.
		/// </summary>
		public static int Curvature { get { return curvature; } set { curvature = value; UpdateShaders(); } }

		/// <summary>
		/// Sets the shader to the desired setting.
		/// </summary>
		/// <param name="shader">High: use "high" shader.  Low: use "low" shader.  Off: clear shader.</param>
		public static void SetShader(ShaderSetting shader)
		{
			switch (shader)
			{
				case ShaderSetting.Off:
					overscanTexture.Smoothing = Texture.FilterMode.Linear;
					bleed.IsVisible = false;
					overscanSprite.Shader = null;
					break;

				case ShaderSetting.Low:
					overscanTexture.Smoothing = Texture.FilterMode.Nearest;
					bleed.IsVisible = false;
					overscanSprite.Shader = ShaderLow;
					break;

				case ShaderSetting.High:
					overscanTexture.Smoothing = Texture.FilterMode.Nearest;
					bleed.IsVisible = false;
					overscanSprite.Shader = ShaderHigh;
					break;
			}
			CurrentShader = shader;
			UpdateShaders();
		}

		/// <summary>
		/// Cycles through available shader settings.
		/// </summary>
		public static void ToggleFilters()
		{
			// The cycle order is Off, then High, then Low, then back to Off.
			switch (CurrentShader)
			{
				case ShaderSetting.Off:
					SetShader(ShaderSetting.High);
					break;

				case ShaderSetting.High:
					SetShader(ShaderSetting.Low);
					break;

				case ShaderSetting.Low:
					SetShader(ShaderSetting.Off);
					break;
			}
		}

		/// <summary>
		/// Updates the static variables of the shaders according to the current settings.
		/// </summary>
		public static void UpdateShaders()
		{
			if (CurrentShader == ShaderSetting.High)
			{
				Stage.Default.Camera.Zoom = 0.95f;
				ShaderHigh.PassCoord("InputSize", overscanTexture.Width, overscanTexture.Height);
				// The width is derived from the current window height and the overscan aspect.
				ShaderHigh.PassCoord("OutputSize", Display.ActualHeight * ((float)overscanTexture.Width / overscanTexture.Height), Display.ActualHeight);
				ShaderHigh.PassCoord("TextureSize", overscanTexture.Width, overscanTexture.Height);
				// Curvature indexes the table directly, so it must stay within 0 to 15. Lower
				// table values give the stronger curve, while higher Curvature values pick smaller
				// entries.
				ShaderHigh.PassFloat("Curvature", curvatureTable[Curvature]);
			}
			else if (CurrentShader == ShaderSetting.Low)
			{
				// Each curvature step zooms the camera in by 0.005, so curvature 10 gives a zoom
				// of 1.02.
				Stage.Default.Camera.Zoom = 0.97f + Curvature * 0.005f;
				ShaderLow.PassCoord("InputSize", overscanTexture.Width, overscanTexture.Height);
				ShaderLow.PassCoord("OutputSize", Display.ActualHeight * ((float)overscanTexture.Width / overscanTexture.Height), Display.ActualHeight);
				ShaderLow.PassCoord("TextureSize", overscanTexture.Width, overscanTexture.Height);
				ShaderLow.PassFloat("Curvature", 0.05f * Curvature);
			}
			else
			{
				Stage.Default.Camera.Zoom = 0.95f;
			}
		}

		/// <summary>
		/// Sets the background color of the game.
		/// </summary>
		/// <param name="color">The color to use.</param>
		public static void SetBGColor(Color8 color)
		{
			overscan.BackgroundColor = color.RGBA;
		}

		/// <summary>
		/// Sets the BG palette.
		/// </summary>
		public static void BGPalette(Palette16 palette)
		{
			// The palette is copied, so later changes to the caller's palette do not affect the
			// emulator. Colour 0 also becomes the backdrop colour.
			bgPalette = palette.Copy();
			SetBGColor(bgPalette.GetColor(0));
		}
		public static void BGPalette(int index, Color8 color)
		{
			bgPalette.SetColor(index, color);
			// Only palette entry 0 drives the backdrop colour.
			if (index == 0)
				SetBGColor(bgPalette.GetColor(0));
		}
		public static void BGPalette(int index, int red, int green, int blue)
		{
			BGPalette(index, new Color8(red, green, blue));
		}
		/// <summary>
		/// Sets the sprite palette.
		/// </summary>
		public static Palette16 SpritePalette { get { return spritePalette; } set { spritePalette = value; } }

		/// <summary>
		/// Sets the image to use as tile data.
		/// </summary>
		public static void MountTileSet(string image)
		{
			tileData.LoadFromFile(image);
		}
		public static void MountTileSet(Texture texture)
		{
			// The new texture replaces tileData everywhere, the BG and sprite debug tables too.
			tileData = texture;
			tileData.Smoothing = Texture.FilterMode.Linear;
			tileMap.Texture = bgTable.Texture = spriteTable.Texture = tileData;
			for (int a = 0; a < Sprites.Length; a++)
			{
				Sprites[a].Texture = texture;
			}
		}

		public static void BGTable(int tileX, int tileY, int setX, int setY)
		{
			bgTable[tileX, tileY] = new CoordInt(setX, setY);
		}
		public static void BGTable(int tileX, int tileY, int setX, int setY, int width, int height)
		{
			for (int a = 0; a < height; a++)
				for (int b = 0; b < width; b++)
					BGTable(tileX + b, tileY + a, setX + b, setY + a);
		}
		public static void SpriteTable(int tileX, int tileY, int setX, int setY)
		{
			spriteTable[tileX, tileY] = new CoordInt(setX, setY);
		}
		public static void SpriteTable(int tileX, int tileY, int setX, int setY, int width, int height)
		{
			for (int a = 0; a < height; a++)
				for (int b = 0; b < width; b++)
					SpriteTable(tileX + b, tileY + a, setX + b, setY + a);
		}

		/// <summary>
		/// The width of the map in tiles.
		/// </summary>
		public static int Width { get { return tileMap.Columns; } }
		/// <summary>
		/// The height of the map in tiles.
		/// </summary>
		public static int Height { get { return tileMap.Rows; } }
		
		/// <summary>
		/// Offsets the whole screen by the specified amount.  Used for our cool platform stuff!
		/// </summary>
		/// <param name="offsetX">A horizontal pixel offset.</param>
		/// <param name="offsetY">A vertical pixel offset.</param>
		public static void Shift(int offsetX, int offsetY)
		{
			offsetX *= -1;
			offsetY *= -1;
			int width = ((tileMap.Columns / 2) * 8);
			int height = ((tileMap.Rows / 2) * 8);
			// The scroll delta is computed with integer division, so it is nonzero only when the
			// offset crosses a half-map boundary; with a 64x56 map the X step is 256 pixels and
			// the Y step 224 pixels.
			int x = Mather.Floor((offsetX / (Width / 2 * 8) - (mapX / (Width / 2 * 8))) * Width / 2);
			int y = Mather.Floor((offsetY / (Height / 2 * 8) - (mapY / (Height / 2 * 8))) * Height / 2);
			if (x != 0 || y != 0)
				tileMap.Shift(x, y);
			mapX = offsetX;
			mapY = offsetY;
			// Cell records which half of the wrapped map is currently at the top-left, as 0 or 1
			// on each axis, so that Set can write map coordinates relative to the visible screen
			// rather than the raw layout.
			cell = new CoordInt((((Mather.Modulo(mapX - 1, width * 2) / width) - 1) * -1), ((Mather.Modulo(mapY - 1, height * 2) / height) - 1) * -1);
			// The tilemap is wrapped to the range between -width + 1 and 1, so scrolling only
			// moves it within one half-map; with width 256 an offset of 300 wraps back into that
			// range.
			tileMap.X = Mather.Wrap(mapX, -width + 1, 1);
			tileMap.Y = Mather.Wrap(mapY, -height + 1, 1);
		}
		/// <summary>
		/// Clears the tilemap.
		/// </summary>
		/// <param name="tileX">The background table X index of tile to set the map to.</param>
		/// <param name="tileY">The background table Y index of tile to set the map to.</param>
		public static void Clear(int tileX = 0, int tileY = 0)
		{
			for (int y = 0; y < tileMap.Rows; y++)
			{
				for (int x = 0; x < tileMap.Columns; x++)
				{
					Set(x, y, tileX, tileY);
				}
			}
		}
		/// <summary>
		/// Fills a rectangle in the background tilemap.
		/// </summary>
		/// <param name="left">The map X index of the left side and upper side.</param>
		/// <param name="top">The map Y index of the left side and upper side.</param>
		/// <param name="width">The width of the rectangle.</param>
		/// <param name="height">The height of the rectangle.</param>
		/// <param name="tileX">The background table X index of tile to set the map to.</param>
		/// <param name="tileY">The background table Y index of tile to set the map to.</param>
		public static void Fill(int left, int top, int width, int height, int tileX = 0, int tileY = 0)
		{
			Fill(left, top, width, height, tileX, tileY, Flip.None);
		}
		/// <summary>
		/// Fills a rectangle in the background tilemap.
		/// </summary>
		/// <param name="left">The map X index of the left side and upper side.</param>
		/// <param name="top">The map Y index of the left side and upper side.</param>
		/// <param name="width">The width of the rectangle.</param>
		/// <param name="height">The height of the rectangle.</param>
		/// <param name="tileX">The background table X index of tile to set the map to.</param>
		/// <param name="tileY">The background table Y index of tile to set the map to.</param>
		/// <param name="flip">Where to apply flipping to the block.</param>
		public static void Fill(int left, int top, int width, int height, int tileX, int tileY, Flip flip)
		{
			for (int y = top; y < top + height; y++)
			{
				for (int x = left; x < left + width; x++)
				{
					Set(x, y, tileX, tileY, flip);
				}
			}
		}
		/// <summary>
		/// Fills a rectangle in the background tilemap.
		/// </summary>
		/// <param name="left">The map X index of the left side and upper side.</param>
		/// <param name="top">The map Y index of the left side and upper side.</param>
		/// <param name="width">The width of the rectangle.</param>
		/// <param name="height">The height of the rectangle.</param>
		/// <param name="tileX">The background table X index of tile to set the map to.</param>
		/// <param name="tileY">The background table Y index of tile to set the map to.</param>
		public static void Fill16(int left, int top, int width, int height, int tileX, int tileY)
		{
			// Fill16 steps by two and stops at the map edge, so an odd width or height still
			// writes a full 2x2 block past the requested rectangle.
			for (int y = top; y < top + height && y < tileMap.Rows; y += 2)
			{
				for (int x = left; x < left + width && x < tileMap.Columns; x += 2)
				{
					Set16(x, y, tileX, tileY);
				}
			}
		}
		/// <summary>
		/// Sets a tile in the background tilemap.
		/// </summary>
		/// <param name="x">The map X index to set.</param>
		/// <param name="y">The map Y index to set.</param>
		/// <param name="tileX">The background table X index of tile to set the map to.</param>
		/// <param name="tileY">The background table Y index of tile to set the map to.</param>
		public static void Set(int x, int y, int tileX, int tileY)
		{
			Set(x, y, tileX, tileY, Flip.None, false);
		}
		/// <summary>
		/// Sets a tile in the background tilemap.
		/// </summary>
		/// <param name="x">The map X index to set.</param>
		/// <param name="y">The map Y index to set.</param>
		/// <param name="tileX">The background table X index of tile to set the map to.</param>
		/// <param name="tileY">The background table Y index of tile to set the map to.</param>
		/// <param name="flip">Where to apply flipping to the block.</param>
		public static void Set(int x, int y, int tileX, int tileY, Flip flip)
		{
			Set(x, y, tileX, tileY, flip, false);
		}
		/// <summary>
		/// Sets a tile in the background tilemap.
		/// </summary>
		/// <param name="x">The map X index to set.</param>
		/// <param name="y">The map Y index to set.</param>
		/// <param name="tileX">The background table X index of tile to set the map to.</param>
		/// <param name="tileY">The background table Y index of tile to set the map to.</param>
		/// <param name="flip">Where to apply flipping to the block.</param>
		/// <param name="setPriorityBit">Whether or not the tile should show over sprites.</param>
		public static void Set(int x, int y, int tileX, int tileY, Flip flip, bool setPriorityBit)
		{
			// Map coordinates are shifted by the current cell and wrapped modulo the map size, so
			// any x or y, including negative or out-of-range values, lands on a valid layout
			// entry.
			x = Mather.Modulo(x + (cell.X * (tileMap.Columns / 2)), Width);
			y = Mather.Modulo(y + (cell.Y * (tileMap.Rows / 2)), Height);
			tileMap[x, y] = new CoordInt(tileX, tileY);
			tileMap.Layout[x, y].Flip = flip;
			if (setPriorityBit)
			{
				// A negative Z moves the tile in front of sprites, whose depths start at 0.25; a Z
				// of 0 leaves it behind them.
				tileMap.Layout[x, y].Z = -0.4f;
			}
			else
			{
				tileMap.Layout[x, y].Z = 0;
			}
		}
		/// <summary>
		/// Sets 2 by 2 tiles in the background tilemap.
		/// </summary>
		/// <param name="x">The map X index to set the upper left tile.</param>
		/// <param name="y">The map Y index to set the upper left tile.</param>
		/// <param name="tileX">The background table X index of tile to set the upper left tile to.</param>
		/// <param name="tileY">The background table Y index of tile to set the upper left tile to.</param>
		public static void Set16(int x, int y, int tileX, int tileY)
		{
			Set16(x, y, tileX, tileY, Flip.None, false);
		}
		/// <summary>
		/// Sets 2 by 2 tiles in the background tilemap.
		/// </summary>
		/// <param name="x">The map X index to set the upper left tile.</param>
		/// <param name="y">The map Y index to set the upper left tile.</param>
		/// <param name="tileX">The background table X index of tile to set the upper left tile to.</param>
		/// <param name="tileY">The background table Y index of tile to set the upper left tile to.</param>
		/// <param name="flip">Where to apply flipping to the block.</param>
		public static void Set16(int x, int y, int tileX, int tileY, Flip flip)
		{
			Set16(x, y, tileX, tileY, flip, false);
		}
		/// <summary>
		/// Sets 2 by 2 tiles in the background tilemap.
		/// </summary>
		/// <param name="x">The map X index to set the upper left tile.</param>
		/// <param name="y">The map Y index to set the upper left tile.</param>
		/// <param name="tileX">The background table X index of tile to set the upper left tile to.</param>
		/// <param name="tileY">The background table Y index of tile to set the upper left tile to.</param>
		/// <param name="flip">Where to apply flipping to the block.</param>
		/// <param name="setPriorityBit">Whether or not the tile should show over sprites.</param>
		public static void Set16(int x, int y, int tileX, int tileY, Flip flip, bool setPriorityBit)
		{
			// When the 2x2 block is flipped, the four source tiles are placed at mirrored
			// positions, because each tile flips only its own pixels.
			switch (flip)
			{
				case Flip.None:
					Set(x, y, tileX, tileY, flip, setPriorityBit);
					Set(x + 1, y, tileX + 1, tileY, flip, setPriorityBit);
					Set(x, y + 1, tileX, tileY + 1, flip, setPriorityBit);
					Set(x + 1, y + 1, tileX + 1, tileY + 1, flip, setPriorityBit);
					break;
				case Flip.Horizontal:
					Set(x + 1, y, tileX, tileY, flip, setPriorityBit);
					Set(x, y, tileX + 1, tileY, flip, setPriorityBit);
					Set(x + 1, y + 1, tileX, tileY + 1, flip, setPriorityBit);
					Set(x, y + 1, tileX + 1, tileY + 1, flip, setPriorityBit);
					break;
				case Flip.Vertical:
					Set(x, y + 1, tileX, tileY, flip, setPriorityBit);
					Set(x + 1, y + 1, tileX + 1, tileY, flip, setPriorityBit);
					Set(x, y, tileX, tileY + 1, flip, setPriorityBit);
					Set(x + 1, y, tileX + 1, tileY + 1, flip, setPriorityBit);
					break;
				case Flip.Both:
					Set(x + 1, y + 1, tileX, tileY, flip, setPriorityBit);
					Set(x, y + 1, tileX + 1, tileY, flip, setPriorityBit);
					Set(x + 1, y, tileX, tileY + 1, flip, setPriorityBit);
					Set(x, y, tileX + 1, tileY + 1, flip, setPriorityBit);
					break;
			}
		}
		/// <summary>
		/// Sets a SpriteMap into the tilemap via the tile index table.
		/// </summary>
		/// <param name="x">The map X index of the left side and upper side.</param>
		/// <param name="y">The map Y index of the left side and upper side.</param>
		/// <param name="map">The SpriteMap to display.</param>
		/// <param name="flip">Where to apply flipping to the block.</param>
		public static void SetMap(int x, int y, SpriteMap map, Flip flip = Flip.None)
		{
			SetMap(x, y, map, flip, false);
		}
		/// <summary>
		/// Sets a SpriteMap into the tilemap via the tile index table.
		/// </summary>
		/// <param name="x">The map X index of the left side and upper side.</param>
		/// <param name="y">The map Y index of the left side and upper side.</param>
		/// <param name="map">The SpriteMap to display.</param>
		/// <param name="flip">Where to apply flipping to the block.</param>
		/// <param name="setPriorityBit">Whether or not the tile should show over sprites.</param>
		public static void SetMap(int x, int y, SpriteMap map, Flip flip, bool setPriorityBit)
		{
			if (map == null)
				return;

			// The block is mirrored tile by tile, and each tile's own flip is toggled on that axis
			// so its pixels mirror too. With both axes set, the horizontal pass runs first and the
			// vertical pass works on its result.
			if (flip == Flip.Horizontal || flip == Flip.Both)
			{
				SpriteMap flippedMap = new SpriteMap(map.Width, map.Height);
				for (int m = 0; m < map.Height; m++)
				{
					for (int n = 0; n < map.Width; n++)
					{
						flippedMap.Tiles[map.Width - 1 - n, m] = map.Tiles[n, m];
						if (map.TileFlip[n, m] == Flip.None)
							flippedMap.TileFlip[map.Width - 1 - n, m] = Flip.Horizontal;
						else if (map.TileFlip[n, m] == Flip.Horizontal)
							flippedMap.TileFlip[map.Width - 1 - n, m] = Flip.None;
						else if (map.TileFlip[n, m] == Flip.Vertical)
							flippedMap.TileFlip[map.Width - 1 - n, m] = Flip.Both;
						else if (map.TileFlip[n, m] == Flip.Both)
							flippedMap.TileFlip[map.Width - 1 - n, m] = Flip.Vertical;
					}
				}
				map = flippedMap;
			}
			if (flip == Flip.Vertical || flip == Flip.Both)
			{
				SpriteMap flippedMap = new SpriteMap(map.Width, map.Height);
				for (int m = 0; m < map.Height; m++)
				{
					for (int n = 0; n < map.Width; n++)
					{
						flippedMap.Tiles[n, map.Height - 1 - m] = map.Tiles[n, m];
						if (map.TileFlip[n, m] == Flip.None)
							flippedMap.TileFlip[n, map.Height - 1 - m] = Flip.Vertical;
						else if (map.TileFlip[n, m] == Flip.Horizontal)
							flippedMap.TileFlip[n, map.Height - 1 - m] = Flip.Both;
						else if (map.TileFlip[n, m] == Flip.Vertical)
							flippedMap.TileFlip[n, map.Height - 1 - m] = Flip.None;
						else if (map.TileFlip[n, m] == Flip.Both)
							flippedMap.TileFlip[n, map.Height - 1 - m] = Flip.Horizontal;
					}
				}
				map = flippedMap;
			}
			for (int n = 0; n < map.Height; n++)
			{
				for (int m = 0; m < map.Width; m++)
				{
					Set(x + m, y + n, map.Tiles[m, n].X, map.Tiles[m, n].Y, map.TileFlip[m, n] , setPriorityBit);
				}
			}
		}
		/// <summary>
		/// Moves a sprite on the stage.
		/// </summary>
		/// <param name="index">The sprite index (0 - 63).</param>
		/// <param name="x">The X position in pixels.</param>
		/// <param name="y">The Y position in pixels.</param>
		public static void MoveSprite(int index, int x, int y)
		{
			Sprites[index].Position = new Coord(x, y);
		}
		/// <summary>
		/// Sets the sprite map of a sprite on the stage.
		/// </summary>
		/// <param name="index">The sprite index (0 - 63).</param>
		/// <param name="map">The SpriteMap to use.</param>
		/// <param name="flip">Rotation flip of the sprite.</param>
		public static void SetSprite(int index, SpriteMap map, Flip flip = Flip.None)
		{
			if (map == null)
			{
				// A null map blanks every tile of the sprite to tile (0,0) but keeps its size and
				// position.
				for (int b = 0; b < Sprites[index].Layout.GetLength(1); b++)
				{
					for (int a = 0; a < Sprites[index].Layout.GetLength(0); a++)
					{
						Sprites[index].Layout[a, b].Tile = new CoordInt(0);
						Sprites[index].Layout[a, b].Flip = Flip.None;
					}
				}
				return;
			}

			// The sprite's tile map is rebuilt only when the size differs. The rebuild resets
			// Position to zero, so the sprite has to be moved again afterwards.
			if (Sprites[index].Columns != map.Width || Sprites[index].Rows != map.Height)
			{
				Sprites[index].Dispose();
				// The replacement keeps the same depth formula as in Init, so resizing a sprite
				// does not change where it sits in the draw order.
				Sprites[index] = new TileMap(stage, tileData, new Coord(8), new Coord(8), map.Width, map.Height, 0, 0.25f + (float)(index) / 1000);
				Sprites[index].Origin = Coord.Zero;
				Sprites[index].Position = Coord.Zero;
			}

			// set the tiles on the sprite
			for (int b = 0; (b < map.Tiles.GetLength(1)) && (b < Sprites[index].Layout.GetLength(1)); b++)
			{
				for (int a = 0; (a < map.Tiles.GetLength(0)) && (a < Sprites[index].Layout.GetLength(0)); a++)
				{
					Sprites[index].Layout[a, b].Tile = map.Tiles[a, b];
					Sprites[index].Layout[a, b].Flip = map.TileFlip[a, b];
				}
			}
			FlipSprite(index, flip);
		}
		/// <summary>
		/// Flips a sprite as a whole, regardless of individual tile flips.
		/// </summary>
		/// <param name="index">The sprite index (0 - 63).</param>
		/// <param name="flip">The type of flip to apply.</param>
		public static void FlipSprite(int index, Flip flip)
		{
			Sprites[index].Flip = flip;
			switch (flip)
			{
				case Flip.None:
					Sprites[index].Origin = new Coord(0);
					break;
				case Flip.Horizontal:
					// A flip mirrors around the origin, so the origin is moved to the far edge to
					// keep the sprite over the same pixels.
					Sprites[index].Origin = new Coord(Sprites[index].Width, 0);
					break;
				case Flip.Vertical:
					Sprites[index].Origin = new Coord(0, Sprites[index].Height);
					break;
				case Flip.Both:
					Sprites[index].Origin = new Coord(Sprites[index].Width, Sprites[index].Height);
					break;
			}
		}
		/// <summary>
		/// Scales a sprite up.
		/// </summary>
		/// <param name="index">The sprite index (0 - 63).</param>
		public static void ScaleUp(int index)
		{
			Sprites[index].Scale = 2f;
		}
		/// <summary>
		/// Scales a sprite down.
		/// </summary>
		/// <param name="index">The sprite index (0 - 63).</param>
		public static void ScaleDown(int index)
		{
			Sprites[index].Scale = 1f;
		}
		/// <summary>
		/// Clears a sprite.
		/// </summary>
		/// <param name="index">The sprite index (0 - 63).</param>
		public static void ClearSprite(int index)
		{
			SetSprite(index, null);
			ScaleDown(index);
		}
		/// <summary>
		/// Removes all displayed sprites.
		/// </summary>
		public static void ClearAllSprites()
		{
			for (int a = 0; a < Sprites.Length; a++)
			{
				ClearSprite(a);
			}
		}
		/// <summary>
		/// Prints text to the background tilemap.
		/// </summary>
		/// <param name="x">X tile coordinate to start printing text.</param>
		/// <param name="y">Y tile coordinate to start printing text.</param>
		/// <param name="text">The text to print.</param>
		public static void Print(int x, int y, string text)
		{
			if (text == null)
				return;

			int length = text.Length;
			int startX = x;
			int i = 0;
			// Printing stops at the right edge of the map, but a newline resets x, so later lines
			// still print. Characters with no mapping leave their cell untouched but still advance
			// the cursor.
			while (i < length)
			{
				if (text[i] == '\n')
				{
					x = startX;
					y++;
					i++;
					continue;
				}
				if (x >= tileMap.Columns)
				{
					i++;
					continue;
				}
				if (Char.IsLetter(text[i]))
				{
					// Letters map by character code: the column is code % 16 and the row is code /
					// 16 - 3. For example, 'A' (65) is column 1, row 1, and 'a' (97) is column 1,
					// row 3.
					Set(x, y, (text[i] % 16), (text[i] / 16) - 3);
				}
				else if (Char.IsNumber(text[i]))
				{
					// Digits go on row 0, with column code % 16 + 1. For example, '0' (48) is
					// column 1 and '9' is column 10.
					Set(x, y, (text[i] % 16) + 1, 0);
				}
				else if (text[i] == ' ')
				{
					Set(x, y, 0, 0);
				}
				else if (text[i] == '.')
				{
					Set(x, y, 11, 0);
				}
				else if (text[i] == '!')
				{
					Set(x, y, 12, 0);
				}
				else if (text[i] == '?')
				{
					Set(x, y, 13, 0);
				}
				else if (text[i] == '"')
				{
					Set(x, y, 14, 0);
				}
				else if (text[i] == ',')
				{
					Set(x, y, 15, 0);
				}
				else if (text[i] == '@')
				{
					Set(x, y, 0, 1);
				}
				else if (text[i] == '-')
				{
					Set(x, y, 11, 2);
				}
				else if (text[i] == '\'')
				{
					Set(x, y, 12, 2);
				}
				else if (text[i] == '~')
				{
					Set(x, y, 13, 2);
				}
				else if (text[i] == '/')
				{
					Set(x, y, 14, 2);
				}
				else if (text[i] == ':')
				{
					Set(x, y, 15, 2);
				}
				else if (text[i] == '<')
				{
					// '<' reuses the '>' tile mirrored left to right.
					Set(x, y, 11, 3, Flip.Horizontal);
				}
				else if (text[i] == '>')
				{
					Set(x, y, 11, 3);
				}
				else if (text[i] == '$') // coin
				{
					Set(x, y, 7, 1);
				}
				else if (text[i] == '*') // star
				{
					Set(x, y, 12, 3);
				}
				else if (text[i] == '[') // heart (full)
				{
					Set(x, y, 9, 3);
				}
				else if (text[i] == ']') // heart (empty)
				{
					Set(x, y, 10, 3);
				}
				x++;
				i++;
			}
		}
		static int shotNumber = 1;
		/// <summary>
		/// Takes a screenshot of the screen and saves it to the Screenshots folder.
		/// </summary>
		public static void SaveScreenshot()
		{
			// The counter skips numbers already used in the Screenshots folder, so an existing
			// numbered file is never overwritten. Numbers are padded to three digits, as in 001.
			while (System.IO.File.Exists(System.IO.Path.Combine(Core.Directory, "Screenshots", Core.Title + " " + shotNumber.ToString().PadLeft(3, '0') + ".png")))
				shotNumber++;
			// The name is passed without an extension. The existence check above looks for a .png
			// file, so this relies on SaveToPngFile adding the extension.
			SaveScreenshot(System.IO.Path.Combine("Screenshots", Core.Title + " " + shotNumber.ToString().PadLeft(3, '0')));
			shotNumber++;
		}
		/// <summary>
		/// Takes a screenshot of the screen and saves it to the specified filename.
		/// </summary>
		public static void SaveScreenshot(string filename)
		{
			// The screenshot is taken from the overscan texture, so it includes the border and the
			// background colour but not the shader effect.
			overscanTexture.SaveToPngFile(filename);
		}
		/// <summary>
		/// Toggles a visible background tile table.
		/// </summary>
		public static void ViewBGTable(bool enable)
		{
			bgTableDisplay.IsActive = enable;
			bgTableDisplay.SetOrigin(0, 127);
			bgTableDisplay.Position = new Coord(Stage.Default.ActionSafe.Left, Stage.Default.ActionSafe.Bottom);
		}
		/// <summary>
		/// Toggles a visible sprite tile table.
		/// </summary>
		public static void ViewSpriteTable(bool enable)
		{
			spriteTableDisplay.IsActive = enable;
			spriteTableDisplay.SetOrigin(0, 127);
			spriteTableDisplay.Position = new Coord(Stage.Default.ActionSafe.Left, Stage.Default.ActionSafe.Bottom);
		}
		/// <summary>
		/// Creates a window on the screen from the parchment tiles.  If the tiles get changed in the tile sheet, this method will have to be changed.
		/// </summary>
		/// <param name="x">The x-coordinate of the top-left corner.</param>
		/// <param name="y">The y-coordinate of the top-left corner.</param>
		/// <param name="width">The width of the window in tiles.</param>
		/// <param name="height">The height of the window in tiles.</param>
		public static void Window(int x, int y, int width, int height)
		{
			// The order matters: the interior is filled first, then the edges, then the corners,
			// so each step overwrites the one before. A window needs at least a 2x2 size for the
			// corners to be separate.
			Fill(x, y, width, height, 0, 0);
			Fill(x, y, width, 1, 15, 3, Flip.None);
			Fill(x, y + height - 1, width, 1, 15, 3, Flip.Vertical);
			Fill(x, y, 1, height, 14, 3, Flip.None);
			Fill(x + width - 1, y, 1, height, 14, 3, Flip.Horizontal);
			Set(x, y, 13, 3, Flip.None);
			Set(x + width - 1, y, 13, 3, Flip.Horizontal);
			Set(x, y + height - 1, 13, 3, Flip.Vertical);
			Set(x + width - 1, y + height - 1, 13, 3, Flip.Both);
		}
		public static void PrintCenter(int x, int y, string text)
		{
			// The text length is already whole, so the ceiling changes nothing. The integer
			// halving puts odd-length text one tile right of true centre.
			int length = Mather.Ceiling(text.Length);
			Print(x - (length / 2), y, text);
		}
		public enum ShaderSetting { Off, Low, High }
	}
}
