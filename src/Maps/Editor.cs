/*
 * Runs an interactive tile-map editor as an app state. Each update, controls reads the keyboard to
 * move a cursor over the 16 by 14 tile grid of the current world sector and to change tiles, tile
 * flags, chests and sector settings; updateGraphics and updateMap then redraw. The sector being
 * edited is looked up from Map.World at Party.Map on every use, so moving between sectors or
 * pasting one takes effect at once. The cursor, selected tile, message timer and warp-setting mode
 * persist between frames and link input to drawing. Escape saves and switches to the area map.
 */
using System;
using System.Linq;
using VisionRiders.OFE.Graphics;
using VisionRiders.OFE.Input;
using VisionRiders.OFE;
using CalveVan.Characters;
using CalveVan.Items;

namespace CalveVan.Maps
{
	public class Editor : AppState
	{
		/// <summary>
		/// Cursor cell in tile units, with X from 0 to 15 and Y from 0 to 13 as kept by the arrow
		/// keys in controls; updateGraphics multiplies it by 16 to place sprite 0.
		/// </summary>
		CoordInt position;
		/// <summary>
		/// Index into Tile.All of the tile that Space paints; controls clamps it into range before
		/// any painting.
		/// </summary>
		int tile;
		Map clipboard;
		/// <summary>
		/// Status line printed at text row 22; updateMap clears it once messageTimer counts down to
		/// zero.
		/// </summary>
		string message;
		int messageTimer;
		/// <summary>
		/// While true, the editing keys are ignored and the next Insert completes a warp from
		/// warpFrom to the sector and cell the user is viewing.
		/// </summary>
		bool settingWarpPoint;
		CoordInt warpFrom;

		protected override void Setup()
		{
			// The sector is drawn before the sprites are set, and updateGraphics redraws it again
			// once the cursor is placed.
			base.Setup();
			updateMap();
			// Sprite slot 0 is the cursor and slot 1 the tile preview; Close clears both through
			// ClearAllSprites.
			Emulation.SpriteMap editorMap = Emulation.SpriteMap.Make(2, 2,
				13, 3, 0,
				13, 3, 1,
				13, 3, 2,
				13, 3, 3);
			Emulation.Emulator.SetSprite(0, editorMap);
			// Starts the cursor where Escape last left it, because Escape writes position back
			// into Party.MapPosition.
			position = new CoordInt(Party.MapPosition.X, Party.MapPosition.Y);
			updateGraphics();
		}

		public override void Update(float seconds)
		{
			base.Update(seconds);
			// Input runs before drawing, so the redraw already shows this frame's edits. Redrawing
			// is skipped if this state is no longer current, for example after Escape has called
			// Game.AreaMap.Set.
			controls();
			if (this == AppState.Current)
			{
				updateGraphics();
			}
		}

		protected override void Close()
		{
			base.Close();
			Emulation.Emulator.ClearAllSprites();
		}

		/// <summary>
		/// Re-read on every access rather than cached, so after A/D/W/S navigation or a paste that
		/// replaces the array entry, edits go to the sector now shown.
		/// </summary>
		Map map
		{
			get
			{
				return Map.World[Party.Map.X, Party.Map.Y];
			}
		}

		private void updateGraphics()
		{
			// Each tile is 16 pixels, so cursor (3,5) puts the sprite at (48,80).
			Emulation.Emulator.MoveSprite(0, 16 * position.X, 16 * position.Y);
			updateMap();
			mapPreviewTile();
			// The preview window goes on the side away from the cursor. With X below 8 it is drawn
			// on the right, at sprite x 224 and window column 27; otherwise it is drawn on the
			// left.
			if (position.X < 8)
			{
				Emulation.Emulator.MoveSprite(1, 224, 16);
				Emulation.Emulator.Window(27, 1, 4, 4);
			}
			else
			{
				Emulation.Emulator.MoveSprite(1, 16, 16);
				Emulation.Emulator.Window(1, 1, 4, 4);
			}
		}

		/// <summary>
		/// Each tile covers two text cells in each direction. Markers are printed at (col*2+1,
		/// row*2+1), so tile (3,5) gets its letter at (7,11). The two-letter codes CR, WS and WW
		/// start one cell to the left, at col*2, so they fit inside the tile.
		/// </summary>
		private void updateMap()
		{
			Map.World[Party.Map.X, Party.Map.Y].Display();
			for (int row = 0; row < 14; row++)
			{
				for (int col = 0; col < 16; col++)
				{
					if (Map.World[Party.Map.X, Party.Map.Y].IsSpecial(col, row))
					{
						switch (Map.World[Party.Map.X, Party.Map.Y].TileFlag[col, row])
						{
							case Map.Flag.Warp:
								{
									Emulation.Emulator.Print(col * 2 + 1, row * 2 + 1, "W");
									break;
								}
							case Map.Flag.Location:
								{
									Emulation.Emulator.Print(col * 2 + 1, row * 2 + 1, "L");
									break;
								}
							case Map.Flag.Script:
								{
									Emulation.Emulator.Print(col * 2 + 1, row * 2 + 1, "S");
									break;
								}
							case Map.Flag.ReturnPoint:
								{
									Emulation.Emulator.Print(col * 2 + 1, row * 2 + 1, "R");
									break;
								}
							case Map.Flag.ReturnPointClear:
								{
									Emulation.Emulator.Print(col * 2, row * 2 + 1, "CR");
									break;
								}
							case Map.Flag.Barrier:
								{
									Emulation.Emulator.Print(col * 2 + 1, row * 2 + 1, "X");
									break;
								}
							case Map.Flag.PassThrough:
								{
									Emulation.Emulator.Print(col * 2 + 1, row * 2 + 1, "O");
									break;
								}
							case Map.Flag.WaterScript:
								{
									Emulation.Emulator.Print(col * 2, row * 2 + 1, "WS");
									break;
								}
							case Map.Flag.WaterWarp:
								{
									Emulation.Emulator.Print(col * 2, row * 2 + 1, "WW");
									break;
								}
						}
					}
				}
			}
			int column = 1;
			// The info panel moves to column 18 when the cursor is in the lower left, where the
			// panel would otherwise be printed.
			if (position.X < 8 && position.Y > 9)
			{
				column = 18;
			}
			if (!string.IsNullOrEmpty(message))
			{
				Emulation.Emulator.Print(column, 22, message);
			}
			// The countdown runs once per updateMap call. Notify sets it to Core.SetLPS * 4 and
			// the F key sets it to 60; the message stays until it reaches zero.
			messageTimer--;
			if (messageTimer <= 0)
			{
				messageTimer = 0;
				message = string.Empty;
			}
			if (!settingWarpPoint)
			{
				// The layout value 66 marks a chest tile: placeTreasure writes 66 together with a
				// chest index, so Treasure at that cell names the chest to show.
				if (map.Layout[position.X, position.Y] == 66)
				{
					Chest c = Chest.Get(map.Treasure[position.X, position.Y]);
					Emulation.Emulator.Print(column, 19, "CHEST " + c.Index);
					Emulation.Emulator.Print(column, 20, "$: " + c.Loot);
					Emulation.Emulator.Print(column, 21, "ITEM: " + c.Prize + "-" + Item.GetByIndex(c.Prize).Name);
				}
				Emulation.Emulator.Print(column, 23, "MUSIC: " + map.Music);
				Emulation.Emulator.Print(column, 24, "WARP: " + map.Warp[0].X + ", " + map.Warp[0].Y);
				Emulation.Emulator.Print(column, 25, "ENEMY: " + map.EnemyGroupSet );
			}
			else
			{
				Emulation.Emulator.Print(column, 25, "SETTING WARP");
			}
			// Shows the coordinates of the sector in Map.World, not the cursor. PadLeft(3) keeps
			// the widths fixed, giving for example "X  4 Y 12".
			Emulation.Emulator.Print(column, 26, "X" + Party.Map.X.ToString().PadLeft(3) + " Y" + Party.Map.Y.ToString().PadLeft(3));
		}

		private void mapPreviewTile()
		{
			Emulation.Emulator.SetSprite(1, Tile.All[tile].Map);
		}

		public void Notify(string text)
		{
			message = text;
			// Core.SetLPS times 4 updates of the countdown in updateMap.
			messageTimer = Core.SetLPS * 4;
		}

		private void controls()
		{
			// Only single presses move the cursor. The bounds keep it within the 16 by 14 grid
			// that Layout and TileFlag are indexed with.
			if ((Keyboard.Pressed(Key.Numpad2)) && (position.Y < 13))
				position.Y++;

			if ((Keyboard.Pressed(Key.Numpad8)) && (position.Y > 0))
				position.Y--;

			if ((Keyboard.Pressed(Key.Numpad6)) && (position.X < 15))
				position.X++;

			if ((Keyboard.Pressed(Key.Numpad4)) && (position.X > 0))
				position.X--;

			//BOTTOM SCREEN X-Y MAP MOVE
			if (!Keyboard.Held(Key.LeftControl, Key.RightControl, Key.LeftShift, Key.RightShift))
			{
				if ((Keyboard.Pressed(Key.A)) && (Party.Map.X > 0))
				{
					Party.Map.X--;
				}
				else if ((Keyboard.Pressed(Key.D)) && (Party.Map.X < Map.World.GetLength(0) - 1))
				{
					Party.Map.X++;
				}
				else if ((Keyboard.Pressed(Key.W)) && (Party.Map.Y > 0))
				{
					Party.Map.Y--;
				}
				else if ((Keyboard.Pressed(Key.S)) && (Party.Map.Y < Map.World.GetLength(1) - 1))
				{
					Party.Map.Y++;
				}
			}

			if (!settingWarpPoint)
			{

				if (!Keyboard.Held(Key.LeftShift, Key.RightShift))
				{
					//TOP SCREEN TILE SELECT
					if (Keyboard.Pressed(Key.E))
					{
						tile++;
					}
					else if (Keyboard.Pressed(Key.Q))
					{
						tile--;
					}
				}
				else
				{
					//BIG TILE SKIP
					if (Keyboard.Pressed(Key.E))
					{
						tile += 5;
					}
					else if (Keyboard.Pressed(Key.Q))
					{
						tile -= 5;
					}
				}

				//PREVENT ERROR SELECTING TILES
				if (tile < 0)
				{
					tile = 0;
				}
				else if (tile >= Tile.All.Length)
				{
					tile = Tile.All.Length - 1;
				}

				//SPACEBAR TO USE TILE
				if (Keyboard.Held(Key.Space))
				{
					if (tile == 66)
					{
						placeTreasure();
					}
					else
					{
						//Clear treasure if placing ANOTHER tile pattern
						if (map.Layout[position.X, position.Y] == 66)
						{
							Chest.All[map.Treasure[position.X, position.Y]] = null;
							map.Treasure[position.X, position.Y] = 0;
						}
						map.Layout[position.X, position.Y] = tile;
					}
				}

				//ALT TO SAMPLE TILE OFF CURSOR
				if (Keyboard.Pressed(Key.LeftAlt, Key.RightAlt))
				{
					// Picks up whatever value Layout holds at the cursor; the range clamp above
					// applies to it on the next frame.
					tile = Map.World[Party.Map.X, Party.Map.Y].Layout[position.X, position.Y];
				}

				//ENTIRE SCREEN REFILL
				if ((Keyboard.Pressed(Key.F)) && (Keyboard.Held(Key.LeftShift, Key.RightShift)) && (Keyboard.Held(Key.LeftControl, Key.RightControl)))
				{
					// Covers all 224 cells of the sector. Ctrl and Shift are both required, so a
					// bare F falls through to the warp-face step instead.
					for (int row = 0; row < 14; row++)
					{
						for (int col = 0; col < 16; col++)
						{
							// As with Space: a chest painted over gives up its chest, and each new
							// chest tile gets one, or stays as it was when none is free.
							if (map.Layout[col, row] == 66 && tile != 66)
							{
								Chest.All[map.Treasure[col, row]] = null;
								map.Treasure[col, row] = 0;
							}
							else if (tile == 66 && map.Layout[col, row] != 66)
							{
								Chest tc = Chest.GetNew();
								if (tc == null)
								{
									continue;
								}
								map.Treasure[col, row] = tc.Index;
							}
							Map.World[Party.Map.X, Party.Map.Y].Layout[col, row] = tile;
						}
					}
				}

				//PLACE TREASURE
				if ((Keyboard.Held(Key.LeftShift, Key.RightShift)) && (Keyboard.Pressed(Key.T)))
				{
					placeTreasure();
				}

				//TREASURE EDIT
				if (map.Layout[position.X, position.Y] == 66)
				{
					if (Keyboard.Pressed(Key.Plus))
					{
						Chest tc = Chest.Get(map.Treasure[position.X, position.Y]);
						// Ctrl is tested before Shift, so Ctrl+Shift+Plus adds 1000. The steps are
						// 10 with no modifier, 100 with Shift and 1000 with Ctrl.
						if (Keyboard.Held(Key.LeftControl, Key.RightControl))
						{
							tc.Loot = tc.Loot + 1000;
						}
						else if (Keyboard.Held(Key.LeftShift, Key.RightShift))
						{
							tc.Loot = tc.Loot + 100;
						}
						else
						{
							tc.Loot = tc.Loot + 10;
						}
					}
					else if (Keyboard.Pressed(Key.Minus))
					{
						Chest tc = Chest.Get(map.Treasure[position.X, position.Y]);
						if (Keyboard.Held(Key.LeftControl, Key.RightControl))
						{
							tc.Loot = tc.Loot - 1000;
						}
						else if (Keyboard.Held(Key.LeftShift, Key.RightShift))
						{
							tc.Loot = tc.Loot - 100;
						}
						else
						{
							tc.Loot = tc.Loot - 10;
						}
					}
					if (Keyboard.Pressed(Key.RightBracket))
					{
						Chest tc = Chest.Get(map.Treasure[position.X, position.Y]);
						if (!Keyboard.Held(Key.LeftShift, Key.RightShift))
						{
							tc.Prize++;
						}
						else
						{
							tc.Prize = tc.Prize + 10;
						}
						// The prize steps by 1, or by 10 with Shift, and is then passed through
						// Mather.Wrap with bounds 0 and Item.MaxItems, because updateMap looks up
						// Item.GetByIndex with it.
						tc.Prize = Mather.Wrap(tc.Prize, 0, Item.MaxItems);
					}
					else if (Keyboard.Pressed(Key.LeftBracket))
					{
						Chest tc = Chest.Get(map.Treasure[position.X, position.Y]);
						if (!Keyboard.Held(Key.LeftShift, Key.RightShift))
						{
							tc.Prize--;
						}
						else
						{
							tc.Prize = tc.Prize - 10;
						}
						tc.Prize = Mather.Wrap(tc.Prize, 0, Item.MaxItems);
					}
				}

				//SHIFT WITH W TO SET WARP
				if (Keyboard.Held(Key.LeftShift, Key.RightShift)
						&& Keyboard.Pressed(Key.W))
				{
					if (!Keyboard.Held(Key.LeftControl, Key.RightControl))
					{
						if (map.TileFlag[position.X, position.Y] == Map.Flag.Warp)
						{
							map.TileFlag[position.X, position.Y] = Map.Flag.None;
						}
						else
						{
							map.TileFlag[position.X, position.Y] = Map.Flag.Warp;
						}
					}
					else
					{
						if (map.TileFlag[position.X, position.Y] == Map.Flag.WaterWarp)
						{
							map.TileFlag[position.X, position.Y] = Map.Flag.None;
						}
						else
						{
							map.TileFlag[position.X, position.Y] = Map.Flag.WaterWarp;
						}
					}
				}

				//F WARPFACE
				if (Keyboard.Pressed(Key.F) && !Keyboard.Held(Key.LeftShift, Key.RightShift) && !Keyboard.Held(Key.LeftControl, Key.RightControl))
				{
					// Steps by 2 each press, passed through Mather.Wrap with bounds 0 and 10.
					map.OnWarpFace = Mather.Wrap(map.OnWarpFace + 2, 0, 10);
					message = "ON WARP FACE " + map.OnWarpFace;
					messageTimer = 60;
				}

				//SHIFT WITH L SET LOCATION TILE
				if (Keyboard.Held(Key.LeftShift, Key.RightShift) && Keyboard.Pressed(Key.L))
				{
					if (map.TileFlag[position.X, position.Y] == Map.Flag.Location)
					{
						map.TileFlag[position.X, position.Y] = Map.Flag.None;
					}
					else
					{
						map.TileFlag[position.X, position.Y] = Map.Flag.Location;
					}
				}

				//SHIFT WITH S SET SCRIPT TILE
				if (Keyboard.Held(Key.LeftShift, Key.RightShift) && Keyboard.Pressed(Key.S))
				{
					if (!Keyboard.Held(Key.LeftControl, Key.RightControl))
					{
						if (map.TileFlag[position.X, position.Y] == Map.Flag.Script)
						{
							map.TileFlag[position.X, position.Y] = Map.Flag.None;
						}
						else
						{
							map.TileFlag[position.X, position.Y] = Map.Flag.Script;
						}
					}
					else
					{
						if (map.TileFlag[position.X, position.Y] == Map.Flag.WaterScript)
						{
							map.TileFlag[position.X, position.Y] = Map.Flag.None;
						}
						else
						{
							map.TileFlag[position.X, position.Y] = Map.Flag.WaterScript;
						}
					}
				}

				//SHIFT WITH R RETURN POINT TOGGLE
				if (Keyboard.Held(Key.LeftShift, Key.RightShift) && Keyboard.Pressed(Key.R))
				{
					if (map.TileFlag[position.X, position.Y] == Map.Flag.ReturnPoint)
					{
						map.TileFlag[position.X, position.Y] = Map.Flag.None;
					}
					else
					{
						map.TileFlag[position.X, position.Y] = Map.Flag.ReturnPoint;
					}
				}

				//SHIFT WITH C RETURN POINT CLEAR TOGGLE
				if (Keyboard.Held(Key.LeftShift, Key.RightShift) && Keyboard.Pressed(Key.C))
				{
					if (map.TileFlag[position.X, position.Y] == Map.Flag.ReturnPointClear)
					{
						map.TileFlag[position.X, position.Y] = Map.Flag.None;
					}
					else
					{
						map.TileFlag[position.X, position.Y] = Map.Flag.ReturnPointClear;
					}
				}

				//SHIFT WITH P PASS THROUGH TOGGLE
				if (Keyboard.Held(Key.LeftShift, Key.RightShift) && Keyboard.Pressed(Key.P))
				{
					if (map.TileFlag[position.X, position.Y] == Map.Flag.PassThrough)
					{
						map.TileFlag[position.X, position.Y] = Map.Flag.None;
					}
					else
					{
						map.TileFlag[position.X, position.Y] = Map.Flag.PassThrough;
					}
				}

				//SHIFT WITH X BARRIER TOGGLE
				if (Keyboard.Held(Key.LeftShift, Key.RightShift) && Keyboard.Pressed(Key.X))
				{
					if (map.TileFlag[position.X, position.Y] == Map.Flag.Barrier)
					{
						map.TileFlag[position.X, position.Y] = Map.Flag.None;
					}
					else
					{
						map.TileFlag[position.X, position.Y] = Map.Flag.Barrier;
					}
				}

				//MUSIC
				if (Keyboard.Pressed(Key.Num1))
				{
					if (Keyboard.Held(Key.LeftShift, Key.RightShift))
					{
						map.Music = Mather.Wrap(map.Music + 5, 0, 64);
					}
					else
					{
						map.Music = Mather.Wrap(map.Music + 1, 0, 64);
					}
				}
				else if (Keyboard.Pressed(Key.Num2))
				{
					if (Keyboard.Held(Key.LeftShift, Key.RightShift))
					{
						map.Music = Mather.Wrap(map.Music - 5, 0, 64);
					}
					else
					{
						map.Music = Mather.Wrap(map.Music - 1, 0, 64);
					}
				}

				//ENEMY GROUP SETS
				if (Keyboard.Pressed(Key.Num4))
				{
					if (Keyboard.Held(Key.LeftShift, Key.RightShift))
					{
						map.EnemyGroupSet = Mather.Wrap(map.EnemyGroupSet + 10, 0, 256);
					}
					else
					{
						map.EnemyGroupSet = Mather.Wrap(map.EnemyGroupSet + 1, 0, 256);
					}
				}
				else if (Keyboard.Pressed(Key.Num3))
				{
					if (Keyboard.Held(Key.LeftShift, Key.RightShift))
					{
						map.EnemyGroupSet = Mather.Wrap(map.EnemyGroupSet - 10, 0, 256);
					}
					else
					{
						map.EnemyGroupSet = Mather.Wrap(map.EnemyGroupSet - 1, 0, 256);
					}
				}

				// HIDDEN COPY PASTE
				if (Keyboard.Held(Key.LeftControl, Key.RightControl))
				{
					if (Keyboard.Held(Key.C))
					{
						// Copying and pasting go through Clone, so the clipboard and the pasted
						// sector are separate objects from the sector they came from. Later edits
						// to one do not touch the other.
						clipboard = (Map)Map.World[Party.Map.X, Party.Map.Y].Clone();
						Notify("COPIED THIS MAP SECTOR.");
					}
					else if (Keyboard.Held(Key.V))
					{
						if (clipboard != null)
						{
							Map.World[Party.Map.X, Party.Map.Y] = (Map)clipboard.Clone();
							Notify("PASTED TO THIS MAP SECTOR.");
						}
					}
				}

				//SETTING WARP
				if (Keyboard.Pressed(Key.Insert))
				{
					settingWarpPoint = true;
					warpFrom = Party.Map;
				}

			}
			else
			{
				if (Keyboard.Pressed(Key.Insert))
				{
					// Warp[0] receives the destination sector and Warp[1] the cursor cell within
					// it. Both are written into the source sector recorded in warpFrom, not into
					// the sector being viewed.
					Map.World[warpFrom.X, warpFrom.Y].Warp[0] = Party.Map;
					Map.World[warpFrom.X, warpFrom.Y].Warp[1] = position;
					settingWarpPoint = false;
				}
			}

			//CONTROL WITH S SAVE FILE
			if (Keyboard.Pressed(Key.S) && Keyboard.Held(Key.LeftControl, Key.RightControl)
				&& !Keyboard.Held(Key.LeftShift, Key.RightShift))
			{
				Map.Save("Maps");
				Notify("MAP SAVED!");
			}

			//DUNGEON CRAWL MODE
			if (Keyboard.Pressed(Key.Escape))
			{
				Map.Save("Maps");
				// Stores the cursor so that the next Setup puts it back at the same cell.
				Party.MapPosition = position;
				Game.AreaMap.Set();
			}
		}

		/// <summary>
		/// Does nothing on a cell that already holds a chest, so that chest's record is kept. When
		/// Chest.GetNew returns null, the layout is left as it was, so a chest tile never exists
		/// without a Treasure index.
		/// </summary>
		private void placeTreasure()
		{
			if (map.Layout[position.X, position.Y] == 66)
			{
				return;
			}
			Chest tc = Chest.GetNew();
			if (tc != null)
			{
				map.Layout[position.X, position.Y] = 66;
				map.Treasure[position.X, position.Y] = tc.Index;
			}
		}
	}
}
