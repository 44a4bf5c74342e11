/*
 * Merges keyboard and gamepad input into yes/no queries for eight game actions, each offered as a
 * press form and a held form. Keyboard checks use the key lists in HotKey, so changing those lists
 * changes what every property here reports. Gamepad state is read only when
 * Game.Settings.IsGamepadEnabled is true, and because of the short-circuiting && the gamepad is
 * not queried at all otherwise. Direction properties read Gamepad.Any, while the action buttons
 * read Gamepad.One.
 */
using VisionRiders.OFE.Input;

namespace CalveVan {

	public static class Controls {


		public static bool PressedUp {
			get {
				// Game.Settings must be assigned before any property here is read, since it is
				// dereferenced whenever the keyboard check is false.
				if (Keyboard.Pressed(HotKey.Up) || (Game.Settings.IsGamepadEnabled && Gamepad.Any.PressedUp))
					return true;
				return false;
			}
		}

		/// <summary>
		/// Held forms call Keyboard.Held and the gamepad's Held members instead of the Pressed
		/// ones. Otherwise each pair is built the same way, so a change to one mapping should be
		/// made in its twin too.
		/// </summary>
		public static bool UpIsDown {
			get {
				if (Keyboard.Held(HotKey.Up) || (Game.Settings.IsGamepadEnabled && Gamepad.Any.HeldUp))
					return true;
				return false;
			}
		}

		public static bool PressedDown {
			get {
				if (Keyboard.Pressed(HotKey.Down) || (Game.Settings.IsGamepadEnabled && Gamepad.Any.PressedDown))
					return true;
				return false;
			}
		}

		public static bool DownIsDown {
			get {
				if (Keyboard.Held(HotKey.Down) || (Game.Settings.IsGamepadEnabled && Gamepad.Any.HeldDown))
					return true;
				return false;
			}
		}

		public static bool PressedLeft {
			get {
				if (Keyboard.Pressed(HotKey.Left) || (Game.Settings.IsGamepadEnabled && Gamepad.Any.PressedLeft))
					return true;
				return false;
			}
		}

		public static bool LeftIsDown {
			get {
				if (Keyboard.Held(HotKey.Left) || (Game.Settings.IsGamepadEnabled && Gamepad.Any.HeldLeft))
					return true;
				return false;
			}
		}

		public static bool PressedRight {
			get {
				if (Keyboard.Pressed(HotKey.Right) || (Game.Settings.IsGamepadEnabled && Gamepad.Any.PressedRight))
					return true;
				return false;
			}
		}

		public static bool RightIsDown {
			get {
				if (Keyboard.Held(HotKey.Right) || (Game.Settings.IsGamepadEnabled && Gamepad.Any.HeldRight))
					return true;
				return false;
			}
		}

		public static bool PressedSelect {
			get {
				if (Keyboard.Pressed(HotKey.Select) || (Game.Settings.IsGamepadEnabled && Gamepad.One.Pressed(Button.Select)))
					return true;
				return false;
			}
		}

		public static bool SelectIsDown {
			get {
				if (Keyboard.Held(HotKey.Select) || (Game.Settings.IsGamepadEnabled && Gamepad.One.Held(Button.Select)))
					return true;
				return false;
			}
		}

		public static bool PressedCancel {
			get {
				// Cancel hands two gamepad buttons, XA and XB, to a single check; Mode does the
				// same with L and Y, while Select and Pause each use one button.
				if (Keyboard.Pressed(HotKey.Cancel) || (Game.Settings.IsGamepadEnabled && Gamepad.One.Pressed(Button.XA, Button.XB)))
					return true;
				return false;
			}
		}

		public static bool CancelIsDown {
			get {
				if (Keyboard.Held(HotKey.Cancel) || (Game.Settings.IsGamepadEnabled && Gamepad.One.Held(Button.XA, Button.XB)))
					return true;
				return false;
			}
		}

		public static bool PressedMode {
			get {
				if (Keyboard.Pressed(HotKey.Mode) || (Game.Settings.IsGamepadEnabled && Gamepad.One.Pressed(Button.L, Button.Y)))
					return true;
				return false;
			}
		}

		public static bool ModeIsDown {
			get {
				if (Keyboard.Held(HotKey.Mode) || (Game.Settings.IsGamepadEnabled && Gamepad.One.Held(Button.L, Button.Y)))
					return true;
				return false;
			}
		}

		public static bool PressedPause {
			get {
				if (Keyboard.Pressed(HotKey.Pause) || (Game.Settings.IsGamepadEnabled && Gamepad.One.Pressed(Button.Start)))
					return true;
				return false;
			}
		}

		public static bool PauseIsDown {
			get {
				if (Keyboard.Held(HotKey.Pause) || (Game.Settings.IsGamepadEnabled && Gamepad.One.Held(Button.Start)))
					return true;
				return false;
			}
		}


	}

}
