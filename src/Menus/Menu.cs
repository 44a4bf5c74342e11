/*
 * Prints a vertical list of options two rows apart and drives sprite 0 as a bouncing pointer
 * beside the selected one. Five character keys print that character's current name, and other keys
 * print a string from the Menu table. Callback always receives the raw key. Position is in tiles,
 * while the pointer sprite is placed in pixels.
 */
using System;
using CalveVan.Emulation;
using CalveVan.Characters;
using VisionRiders.OFE.Graphics;

namespace CalveVan.Menus
{
	public class Menu
	{
		public Action<string> Callback;
		public string[] Options;
		int selected;

		public CoordInt Position;
		public bool IsDisposed { get; private set; }

		const int framesPerBounce = 4;

		public Menu(int x, int y, Action<string> callback, params string[] options)
		{
			Options = options;
			Callback = callback;
			for (int o = 0; o < options.Length; o++)
			{
				string printToScreen;
				switch (options[o])
				{
					case "Hero":
						printToScreen = Character.Hero.Name;
						break;
					case "Girl":
						printToScreen = Character.Girl.Name;
						break;
					case "Ally":
						printToScreen = Character.Ally.Name;
						break;
					case "Rival":
						printToScreen = Character.Rival.Name;
						break;
					case "Boyfriend":
						printToScreen = Character.Boyfriend.Name;
						break;
					default:
						printToScreen = Program.Strings.Get(options[o], "Menu");
						break;
				}
				Emulator.Print(x, y + o * 2, printToScreen);
			}
			Emulator.SetSprite(0, Pointer, Flip.None);
			Position = new CoordInt(x, y);
			Selected = 0;
			Game.ResetAnimationTimer();
			alignCursor();
		}
		public int Selected
		{
			get
			{
				return selected;
			}
			set
			{
				selected = VisionRiders.OFE.Mather.Wrap(value, 0, Options.Length);
				alignCursor();
			}
		}
		public void Update()
		{
			if (IsDisposed)
			{
				return;
			}

			if (Controls.PressedUp)
			{
				Selected--;
				Audio.Sound.Play(Audio.Sound.MenuMove);
			}
			else if (Controls.PressedDown)
			{
				Selected++;
				Audio.Sound.Play(Audio.Sound.MenuMove);
			}
			if (Selected < 0)
			{
				Selected = Options.Length - 1;
			}
			else if (Selected >= Options.Length)
			{
				Selected = 0;
			}
			if (Controls.PressedSelect)
			{
				if (Callback != null)
				{
					Callback(Options[Selected]);
				}
			}
			// The callback may call Dispose, so checking again keeps sprite 0, which Dispose
			// cleared, from being moved back.
			if (!IsDisposed)
			{
				alignCursor();
			}
		}
		public void Dispose()
		{
			IsDisposed = true;
			Emulator.ClearSprite(0);
		}
		public static SpriteMap Pointer { get; set; }

		void alignCursor()
		{
			// Position (4, 10) with Selected 2 and no bounce puts the pointer at pixel (16, 112).
			Emulator.MoveSprite(0, Position.X * 8 - 16 - CursorBounce, Position.Y * 8 + Selected * 16);
		}
		public static int CursorBounce
		{
			get
			{
				// Timer / 4 % 6 steps through phases 0 to 5, which give offsets 0, 1, 2, 1, 0, 0.
				// For example, Timer 9 is phase 2 and shifts the pointer 2 pixels left.
				switch (Game.Timer / framesPerBounce % cursorBouncesPerAnimation)
				{
					case 1:
						return 1;
					case 2:
						return 2;
					case 3:
						return 1;
					default:
						return 0;
				}
			}
		}
		const int cursorBouncesPerAnimation = 6;
	}
}
