/*
 * Shows the achievements as a scrolling window of seven rows, with a pointer sprite and a
 * description box for the highlighted entry. Update skips six calls on a cleared screen and draws
 * the title once. After that, each call reads input and redraws. cursorPosition is the row within
 * the window (0 to 6) and scrollBegin is the index of the top row; their sum picks the entry.
 * checkControls puts both back in range before drawing reads them.
 */
using System;
using System.Linq;
using CalveVan.Audio;
using CalveVan.Characters;
using CalveVan.Extras;


namespace CalveVan.Menus
{
	class AchievementList : VisionRiders.OFE.AppState
	{
		int cursorPosition;
		int scrollBegin;
		int blankFor;

		public AchievementList()
		{
			this.blankFor = 6;
		}
		protected override void Setup()
		{
			base.Setup();
			Emulation.Emulator.ClearAllSprites();
			Emulation.Emulator.Clear();
		}
		public override void Update(float seconds)
		{
			base.Update(seconds);
			// Starting from 6, the sixth call draws and still returns, so input is first read on
			// the seventh call.
			if (blankFor > 0)
			{
				blankFor--;
				if (blankFor == 0)
				{
					drawInitial();
				}
				return;
			}
			checkControls();
			// Redraws only while this list is still the current state, so a state set during
			// checkControls, such as SaveSelect on cancel, is not drawn over.
			if (VisionRiders.OFE.AppState.Current == this)
			{
				drawUpdate();
			}
		}
		/// <summary>
		/// Treats Count - 7 as the highest scrollBegin, so it expects at least seven achievements.
		/// With 20 entries and the cursor on row 6, right pages scrollBegin from 0 to 6 to 12,
		/// clamps 18 to 13, then wraps to the top.
		/// </summary>
		void checkControls()
		{
			if (Controls.PressedUp)
			{
				Sound.Play(Sound.MenuMove);
				cursorPosition--;
				if (cursorPosition < 0)
				{
					cursorPosition = 0;
					scrollBegin--;
				}
			}
			if (Controls.PressedDown)
			{
				Sound.Play(Sound.MenuMove);
				cursorPosition++;
				if (cursorPosition > 6)
				{
					cursorPosition = 6;
					scrollBegin++;
				}
			}
			if (Controls.PressedRight)
			{
				Sound.Play(Sound.MenuMove);
				if (cursorPosition != 6)
				{
					cursorPosition = 6;
				}
				else
				{
					if (scrollBegin == Achievements.Collection.Count - 7)
					{
						scrollBegin = 0;
						cursorPosition = 0;
					}
					else
					{
						scrollBegin += 6;
						if (scrollBegin > Achievements.Collection.Count - 7)
						{
							scrollBegin = Achievements.Collection.Count - 7;
						}
					}
				}
			}
			else if (Controls.PressedLeft)
			{
				Sound.Play(Sound.MenuMove);
				if (cursorPosition != 0)
				{
					cursorPosition = 0;
				}
				else
				{
					if (scrollBegin == 0)
					{
						scrollBegin = Achievements.Collection.Count - 7;
						cursorPosition = 6;
					}
					else
					{
						scrollBegin -= 6;
						if (scrollBegin < 0)
						{
							scrollBegin = 0;
						}
					}
				}
			}
			// Stepping above the first entry lands on the bottom row of the last page, and
			// stepping past the last page returns to the top.
			if (scrollBegin < 0)
			{
				scrollBegin = Achievements.Collection.Count - 7;
				cursorPosition = 6;
			}
			if (scrollBegin > Achievements.Collection.Count - 7)
			{
				scrollBegin = 0;
				cursorPosition = 0;
			}
			if (Controls.PressedCancel)
			{
				Sound.Play(Sound.Cancel);
				new SaveSelect().Set();
			}
		}
		void drawInitial()
		{
			string title = Game.String("Title", "Achievements");
			// Centres the title on column 16: a 12-character title prints at column 10, inside a
			// 16-wide window that starts at column 8.
			Emulation.Emulator.Window(16 - title.Length/2 - 2, 2, title.Length + 4, 3);
			Emulation.Emulator.Print(16 - title.Length/2, 3, title);
			drawUpdate();
		}
		void drawUpdate()
		{
			//Draw main window.
			Emulation.Emulator.Window(2, 6, 28, 15);
			for (int i = 0; i < 7; i++)
			{
				int j = scrollBegin + i;
				if (j >= Achievements.Collection.Count)
				{
					break;
				}
				Emulation.Emulator.Print(5, 7 + i * 2, Achievements.Collection[j].Name);
				if (Achievements.Collection[j].isUnlocked)
				{
					Emulation.Emulator.Print(4, 7 + i * 2, "*");
				}
				if (Achievements.Collection[j].Goal > 0)
				{
					if (!Achievements.Collection[j].isUnlocked)
					{
						Stats.DrawBar(22, 7 + i * 2, 7, Achievements.Collection[j].Progress, Achievements.Collection[j].Goal, VisionRiders.OFE.Graphics.Color.Green);
					}
				}
			}
			Emulation.Emulator.SetSprite(0, Menu.Pointer, VisionRiders.OFE.Graphics.Flip.None);
			// The pointer is placed in pixels at 8 per tile: cursor 3 gives y 104, which is tile
			// row 13, the row printed at 7 + 3 × 2.
			Emulation.Emulator.MoveSprite(0, 16 - Menu.CursorBounce, cursorPosition * 16 + 56);
			if (scrollBegin + 7 < Achievements.Collection.Count)
			{
				Emulation.Emulator.Print(15, 20, "<");
			}
			else
			{
				Emulation.Emulator.Set(15, 20, 15, 3, VisionRiders.OFE.Graphics.Flip.Vertical);
			}
			if (scrollBegin > 0)
			{
				Emulation.Emulator.Print(15, 6, ">");
			}
			else
			{
				Emulation.Emulator.Set(15, 6, 15, 3);
			}

			//Draw description.
			Emulation.Emulator.Window(1, 22, 30, 5);
			string[] desc = new string[0];
			// New graphics wrap the text at 24 columns from column 6, leaving room at column 2 for
			// the unlocked or locked icon. The return skips the 28-column layout below.
			if (Game.Settings.AreNewGraphicsEnabled)
			{
				desc = Scripting.Readout.BreakUpLine(Achievements.Collection[scrollBegin + cursorPosition].Description, 24);
				for (int i = 0; i < desc.Length; i++)
				{
				    Emulation.Emulator.Print(6, 23 + i, desc[i]);
				}
				if (Achievements.Collection[scrollBegin + cursorPosition].isUnlocked)
				{
					if (Achievements.Collection[scrollBegin + cursorPosition].ClearIcon != null)
					{
						Emulation.Emulator.SetMap(2, 23, Achievements.Collection[scrollBegin + cursorPosition].ClearIcon);
					}
				}
				else
				{
					if (Achievements.Collection[scrollBegin + cursorPosition].LockedIcon != null)
					{
						Emulation.Emulator.SetMap(2, 23, Achievements.Collection[scrollBegin + cursorPosition].LockedIcon);
					}
				}
				return;
			}
			desc = Scripting.Readout.BreakUpLine(Achievements.Collection[scrollBegin + cursorPosition].Description, 28);
			for (int i = 0; i < desc.Length; i++)
			{
				Emulation.Emulator.Print(2, 23 + i, desc[i]);
			}
		}
	}
}
