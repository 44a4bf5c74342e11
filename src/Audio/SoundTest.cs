/*
 * App state that lets the player step through the music tracks and sound effects by number and
 * play them. Setup clears the screen. Update then waits through a short blank delay, draws the
 * windows once, and handles input on every later update. Up and down choose between the music row
 * and the effects row, and left and right change that row's number. Select plays it, and cancel
 * stops the music or, when none is playing, returns to the title screen.
 */
using VisionRiders.OFE;
using VisionRiders.OFE.Input;
using VisionRiders.OFE.Graphics;
using VisionRiders.OFE.Data;

namespace CalveVan.Audio
{
	public class SoundTest : AppState
	{
		int songIndex;
		int soundIndex;
		int selecting;
		/// <summary>
		/// Updates left to wait before drawing; counts down to -1 and stays there.
		/// </summary>
		int blankFor;


		protected override void Setup()
		{
			base.Setup();

			Emulation.Emulator.Clear(0, 0);

			blankFor = 8;
			// soundIndex and selecting start at zero on a fresh instance.
			songIndex = 0;
		}


		public override void Update(float seconds)
		{
			base.Update(seconds);

			if (blankFor >= 0)
			{
				if (blankFor == 0)
				{
					Game.ResetAnimationTimer();
					draw();
				}

				// Once this reaches -1, controls runs from the next update on.
				blankFor--;
				return;
			}
			
			controls();
		}


		protected override void Close()
		{
			base.Close();
			Emulation.Emulator.ClearAllSprites();
		}

		
		private void controls()
		{
			if (blankFor <= 0)
			{
				if (Controls.PressedLeft)
				{
					if (selecting == 0)
						songIndex--;
					else
						soundIndex--;
				}
				else if (Controls.PressedRight)
				{
					if (selecting == 0)
						songIndex++;
					else
						soundIndex++;
				}

				if (Controls.PressedUp)
					selecting--;
				else if (Controls.PressedDown)
					selecting++;


				if (Controls.PressedSelect)
				{
					if (selecting == 0)
						Music.Play(songIndex);
					else
						Sound.Play(soundIndex);
				}
				else if (Controls.PressedCancel)
				{
					if (Music.IsPlaying)
						Music.Stop();
					else
					{
						// Return at once so nothing is printed after the state has changed.
						new Title.TitleScreen().Set();
						return;
					}
				}


				// Wrapping happens after all input is read, so the printed numbers and the cursor
				// use the adjusted values.
				selecting = Mather.Wrap(selecting, 0, 2);
				// The bounds are the 33 tracks and the 77 effects.
				songIndex = Mather.Wrap(songIndex, 0, 33);
				soundIndex = Mather.Wrap(soundIndex, 0, 77);


				Emulation.Emulator.Print(15, 13, songIndex.ToString().PadLeft(2));
				Emulation.Emulator.Print(15, 17, soundIndex.ToString().PadLeft(2));
				Emulation.Emulator.SetSprite(0, Menus.Menu.Pointer, Flip.None);
				// The cursor sits at y = 104 on the music row and 136 on the effects row, beside
				// the number windows.
				Emulation.Emulator.MoveSprite(0, 96 - Menus.Menu.CursorBounce, 104 + (selecting * 32));
			}
		}


		public void draw()
		{
			string title = Program.Strings.Get("Title", "SoundTest");
			// Centers the title on column 16: a 10-character title gets a window from column 10
			// that is 12 wide, with the text from column 11.
			Emulation.Emulator.Window(16 - title.Length / 2 - 1, 8, title.Length + 2, 3);
			Emulation.Emulator.Print(16 - title.Length / 2, 9, title);

			Emulation.Emulator.Window(13, 12, 6, 3);
			Emulation.Emulator.Window(13, 16, 6, 3);
		}
	}
}
