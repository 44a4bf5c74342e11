/*
 * Builds and runs a paged options screen whose entries read and write game, display, sound and
 * input settings through getter and setter delegates. Each page is rebuilt by MakeMenu, which
 * clears the shared static list and lets the Option factory methods append to it, so creating an
 * Option has the side effect of adding it to whatever page is being built. Update drives the
 * screen each frame: after an optional blank delay it draws once, then routes presses to the entry
 * under the cursor. A category entry opens the page named by its handle, and cancel follows the
 * page's recorded parent. Close turns the chosen storage location into save destinations and
 * rescales party experience if the growth speed changed during the visit.
 */
using System;
using System.Collections.Generic;


using VisionRiders.OFE;
using VisionRiders.OFE.Data;
using VisionRiders.OFE.Graphics;

using CalveVan.Audio;
using CalveVan.Characters;
using CalveVan.Maps;
using CalveVan.Scripting;

using CalveVan.Emulation;

namespace CalveVan.Menus
{
	public class Options : AppState
	{
		private int[]              ignoreStops = new int[] { 15, 17 };
		/// <summary>
		/// Frames left before the first draw; nonzero only when opened from the main menu, where
		/// the screen is cleared and left blank for a short time.
		/// </summary>
		private int                blankFor;
		/// <summary>
		/// True when opened in game: the current map is drawn behind the window, the save slot
		/// destination is also updated on close, and the lock rules on the Game page are reversed.
		/// </summary>
		private bool               includeMap;
		/// <summary>
		/// Index into Listed of the highlighted entry; page changes and up/down movement keep it
		/// off Note and Spacer entries.
		/// </summary>
		private int                cursor;
		/// <summary>
		/// Set after a left or right step and cleared only once both directions are released, so
		/// holding a direction changes a value once rather than every frame.
		/// </summary>
		private bool               increaseDecreaseLock;
		/// <summary>
		/// Growth speed at the time the screen opened; Close compares against it so that several
		/// changes in one visit become a single experience rescale.
		/// </summary>
		private GrowthSpeed        oldGrowthSpeed;
		private CoordInt           proposedResolution;
		/// <summary>
		/// Handle of the page that cancel leads to: "Exit" leaves the screen, an empty value
		/// refuses with a sound, anything else is passed to MakeMenu.
		/// </summary>
		private string             backOutTo;

		/// <summary>
		/// Static because the Option constructor, which has no reference to the menu, appends
		/// itself here; only one page's entries exist at a time.
		/// </summary>
		private static List<Option> Listed;

		#region Constructors
		private Options(bool inGame)
		{
			// The list must be replaced before MakeMenu runs, because every Option it creates is
			// added to Listed.
			Listed = new List<Option>();
			this.includeMap = inGame;
			oldGrowthSpeed  = Game.GrowthSpeed;

			MakeMenu("Root");

			if (!this.includeMap)
			{
				this.blankFor = 8;
				Emulator.Clear(0, 0);
			}
		}
		#endregion
		#region Static Instancing
		/// <summary>
		/// Entry from the main menu: nothing is drawn behind the window and the first draw waits
		/// for the blank delay.
		/// </summary>
		public static Options CreateForMainMenu()
		{
			var menu = new Options(false);
			menu.Set();
			return menu;
		}
		public static Options CreateInGame()
		{
			var menu = new Options(true);
			menu.Set();
			return menu;
		}
		#endregion

		#region AppState Overrides
		/// <summary>
		/// In game there is no blank delay, so the first page is drawn at once; otherwise Update
		/// draws it when the countdown reaches zero.
		/// </summary>
		protected override void Setup()
		{
			base.Setup();

			if (blankFor == 0)
			{
				draw();
			}
		}
		/// <summary>
		/// Leaving the screen applies the storage choice to the settings destination, and to the
		/// save slot only in game, before SetSaveLocation is called; the Cloud choice is given the
		/// same destination as the install directory. The screen and sprites are then cleared.
		/// </summary>
		protected override void Close()
		{
			base.Close();
			
			switch (Game.Settings.SelectedStorageLocation)
			{
				case Settings.DataLocation.DocumentsFolder:
					Game.Settings.Destination = SaveData.Location.PersonalDocuments;
					if (this.includeMap)
					{
						Game.SaveSlot.Destination = SaveData.Location.PersonalDocuments;
					}
					break;
				case Settings.DataLocation.InstallDirectory:
					Game.Settings.Destination = SaveData.Location.AppInstallDirectory;
					if (this.includeMap)
					{
						Game.SaveSlot.Destination = SaveData.Location.AppInstallDirectory;
					}
					break;
				case Settings.DataLocation.Cloud:
					Game.Settings.Destination = SaveData.Location.AppInstallDirectory;
					if (this.includeMap)
					{
						Game.SaveSlot.Destination = SaveData.Location.AppInstallDirectory;
					}
					break;
			}

			Settings.SetSaveLocation();

			this.checkGrowthSettings();

			Emulator.Clear(0, 0);
			Emulator.ClearAllSprites();
		}
		public override void Update(float seconds)
		{
			base.Update(seconds);

			// Input is ignored while the screen is blank; the frame on which the countdown reaches
			// zero draws instead of reading controls.
			if (this.blankFor > 0)
			{
				this.blankFor--;
				if (this.blankFor == 0)
				{
					draw();
				}
			}
			else
			{
				controls();
			}
		}
		#endregion

		#region Drawing
		private void draw()
		{
			// In game the current map screen is redrawn first so the option windows appear over
			// it.
			if (includeMap)
			{
				Map.World[Party.Map.X, Party.Map.Y].Display();
			}
			
			Emulator.Window(2, 2, 28, 19);

			drawHelp();

			// The header window is sized to the text, two wider than the header so it fits inside
			// the border.
			var header = Game.String("Header", "Options");
			Emulator.Window(1, 1, header.Length + 2, 3);
			Emulator.Print(2, 2, header);

			for (int i = 0; i < Listed.Count; i++)
			{
				// Entries sit two text rows apart starting at row 5, so the list has room for the
				// page sizes built here within the window.
				Listed[i].Draw(5 + (i * 2));
			}
		}
		/// <summary>
		/// Redraws only the bottom help box, so cursor movement refreshes the description without
		/// repainting the whole list. Descriptions are wrapped to 28 characters and printed from
		/// row 23 downward.
		/// </summary>
		private void drawHelp()
		{
			Emulator.Window(1, 22, 30, 5);
			if (this.cursor >= 0 && this.cursor < Listed.Count)
			{
				var readOut = Readout.BreakUpLine(Listed[this.cursor].Description, 28, 0);
				for (int i = 0; i < readOut.Length; i++)
				{
					Emulator.Print(2, 23 + i, readOut[i]);
				}
			}
		}
		#endregion
		#region Controls
		private void controls()
		{
			if (Controls.PressedUp)
			{
				Sound.Play(Sound.MenuMove);
				// Steps in the chosen direction and keeps stepping past Note and Spacer entries,
				// wrapping at either end; each page built here therefore needs at least one other
				// kind of entry, or this loop would not end.
				do
				{
					this.cursor = Mather.Wrap(this.cursor - 1, 0, Listed.Count);
				}
				while (Listed[this.cursor].Kind == Option.Type.Note || Listed[this.cursor].Kind == Option.Type.Spacer);

				this.drawHelp();
			}
			else
			if (Controls.PressedDown)
			{
				Sound.Play(Sound.MenuMove);
				do
				{
					this.cursor = Mather.Wrap(this.cursor + 1, 0, Listed.Count);
				}
				while (Listed[this.cursor].Kind == Option.Type.Note || Listed[this.cursor].Kind == Option.Type.Spacer);

				this.drawHelp();
			}
			// One step per press: the lock blocks further left or right steps until neither
			// direction is held.
			if (!this.increaseDecreaseLock && Controls.PressedLeft)
			{
				Listed[this.cursor].Decrease(this);
				this.increaseDecreaseLock = true;
			}
			else
			if (!this.increaseDecreaseLock && Controls.PressedRight)
			{
				Listed[this.cursor].Increase(this);
				this.increaseDecreaseLock = true;
			}
			else
			if (!Controls.LeftIsDown && !Controls.RightIsDown)
			{
				this.increaseDecreaseLock = false;
			}

			Emulator.SetSprite(0, Menu.Pointer, Flip.None);
			// The offsets 40 and 16 are eight times the 5 and 2 used by draw for row placement, so
			// the pointer follows the listed rows; Menu.CursorBounce shifts it horizontally.
			Emulator.MoveSprite(0, 16 - Menu.CursorBounce, 40 + this.cursor * 16);
			if (Controls.PressedSelect)
			{
				Listed[this.cursor].Select(this);
			}

			if (Controls.PressedCancel)
			{
				switch (this.backOutTo)
				{
					case "Exit":
						Sound.Play(Sound.Cancel);
						this.accept();
						break;
					case null:
					case "":
						Sound.Play(Sound.MenuInvalid);
						break;
					default:
						Sound.Play(Sound.Cancel);
						this.MakeMenu(backOutTo);
						break;
				}
			}
		}
		#endregion
		#region Effects
		/// <summary>
		/// Rescales each party member's experience by the ratio of the old and new growth factors.
		/// For example, going from High (0.5) to Low (2) turns 100 EXP into 100 / 0.5 * 2 = 400.
		/// Unlisted speeds keep the factor 1.
		/// </summary>
		private void checkGrowthSettings()
		{
			if (Game.GrowthSpeed != this.oldGrowthSpeed)
			{
				float originalValue = 1;
				float nextValue     = 1;

				switch (oldGrowthSpeed)
				{
					case GrowthSpeed.Normal: originalValue = 1f; break;
					case GrowthSpeed.High:   originalValue = 0.5f; break;
					case GrowthSpeed.Low:    originalValue = 2f; break;
					case GrowthSpeed.OldSchool: originalValue = 4f; break;
				}

				switch (Game.GrowthSpeed)
				{
					case GrowthSpeed.Normal: nextValue = 1f; break;
					case GrowthSpeed.High:   nextValue = 0.5f; break;
					case GrowthSpeed.Low:    nextValue = 2f; break;
					case GrowthSpeed.OldSchool: nextValue = 4f; break;
				}

				Character.Hero.EXP     = Mather.Round((Character.Hero.EXP / originalValue)     * nextValue);
				Character.Girl.EXP     = Mather.Round((Character.Girl.EXP / originalValue)     * nextValue);
				Character.Ally.EXP     = Mather.Round((Character.Ally.EXP / originalValue)     * nextValue);
				Character.Rival.EXP    = Mather.Round((Character.Rival.EXP / originalValue)    * nextValue);
				Character.Boyfriend.EXP = Mather.Round((Character.Boyfriend.EXP / originalValue) * nextValue);
			}
		}
		/// <summary>
		/// In game control returns to the status menu; from the main menu it moves on to save
		/// selection.
		/// </summary>
		private void accept()
		{
			if (this.includeMap)
			{
				Game.StatusMenu.Set();
			}
			else
			{
				new SaveSelect().Set();
			}
		}
		/// <summary>
		/// Reinitializes the stored settings and applies them at once, so display and audio reflect
		/// the defaults without leaving the screen.
		/// </summary>
		private void reset()
		{
			Game.Settings.Reinitialize("Settings");
			Game.Settings.Apply();
		}
		#endregion

		#region Make Menus
		/// <summary>
		/// Rebuilds the current page from a handle. Each case sets the cancel target and then
		/// appends entries in display order. Category entries reuse this method with their own
		/// handle, so an entry's handle doubles as the page it opens. An unmatched handle leaves an
		/// empty page with no cancel target.
		/// </summary>
		public void MakeMenu(string handle)
		{
			ClearListed();
			this.backOutTo = string.Empty;

			switch (handle)
			{
				case "Root":
					this.backOutTo = "Exit";
					Option.MakeCategory("CatGame");
					Option.MakeCategory("CatGraphics");
					Option.MakeCategory("CatSound");
					Option.MakeCategory("CatInput");
					Option.MakeSpacer();
					Option.MakeCategory("Reset");
					Option.MakeScript("Accept", Sound.MenuSelect, (menu) =>
					{
						accept();
					});
					break;
				case "CatGraphics":
				// "CancelResolution1" builds the same graphics page, so the Resolution page's last
				// entry leads back here under a different caption.
				case "CancelResolution1":
					this.backOutTo = "Root";
					// ScreenMode maps fullscreen to 1 and windowed to 0; with a range of 0 to 1
					// and looping, each step flips the mode.
					Option.MakeEnumerator("ScreenMode", 0, 1,
						() =>
						{
							return Display.IsFullScreen ? 1 : 0;
						},
						(value) =>
						{
							Display.SetFullScreen(Convert.ToBoolean(value));
						});
					Option.MakeEnumerator("Shader", 0, 2,
						() =>
						{
							return (int)Emulator.CurrentShader;
						},
						(value) =>
						{
							Emulator.SetShader(((Emulator.ShaderSetting)value));
						});
					Option.MakeVolume("Curve",
						() =>
						{
							return Game.Settings.ScreenCurvature;
						},
						(value) =>
						{
							Game.Settings.ScreenCurvature = value;
							Emulator.Curvature = value;
						});
					Option.MakeEnumerator("Flash", 0, 1,
						() =>
						{
							return Convert.ToInt32(Game.Settings.FlashEnabled);
						},
						(value) =>
						{
							Game.Settings.FlashEnabled = Convert.ToBoolean(value);
						});
					Option.MakeEnumerator("Shake", 0, 1,
						() =>
						{
							return Convert.ToInt32(Game.Settings.ShakeEnabled);
						},
						(value) =>
						{
							Game.Settings.ShakeEnabled = Convert.ToBoolean(value);
						});
					Option.MakeEnumerator("VSync", 0, 1,
						() =>
						{
							return Convert.ToInt32(Game.Settings.IsVsyncEnabled);
						},
						(value) =>
						{
							Game.Settings.IsVsyncEnabled = Convert.ToBoolean(value);
						});
					Option.MakeCategory("Resolution");
					Option.MakeCategory("Root");
					break;
				// Opened from the graphics page.
				case "Resolution":
					this.backOutTo = "CatGraphics";
					Option.MakeCategory("16-9");
					Option.MakeCategory("16-10");
					Option.MakeCategory("4-3");
					// Fullscreen uses the display's actual size. Windowed uses 65% of
					// Display.Resolution, for example 1920x1080 becomes 1248x702.
					Option.MakeScript("AutoDetect", Sound.MenuSelect, (menu) =>
					{
						if (Display.IsFullScreen)
						{
							menu.setResolution(Display.ActualWidth, Display.ActualHeight);
						}
						else
						{
							menu.setResolution(Mather.Round(Display.Resolution.X * 0.65f), Mather.Round(Display.Resolution.Y * 0.65f));
						}
					});
					Option.MakeSpacer();
					Option.MakeCategory("CancelResolution1");
					break;
				case "16-9":
					this.backOutTo = "Resolution";
					Option.MakeScript("640x360", Sound.MenuSelect, (menu) =>
					{
						menu.setResolution(640, 360);
					});
					Option.MakeScript("1024x576", Sound.MenuSelect, (menu) =>
					{
						menu.setResolution(1024, 576);
					});
					Option.MakeScript("1280x720", Sound.MenuSelect, (menu) =>
					{
						menu.setResolution(1280, 720);
					});
					Option.MakeScript("1600x900", Sound.MenuSelect, (menu) =>
					{
						menu.setResolution(1600, 900);
					});
					Option.MakeScript("1920x1080", Sound.MenuSelect, (menu) =>
					{
						menu.setResolution(1920, 1080);
					});
					Option.MakeScript("2560x1440", Sound.MenuSelect, (menu) =>
					{
						menu.setResolution(2560, 1440);
					});
					break;
				case "16-10":
					this.backOutTo = "Resolution";
					Option.MakeScript("320x200", Sound.MenuSelect, (menu) =>
					{
						menu.setResolution(320, 200);
					});
					Option.MakeScript("640x400", Sound.MenuSelect, (menu) =>
					{
						menu.setResolution(640, 400);
					});
					Option.MakeScript("768x480", Sound.MenuSelect, (menu) =>
					{
						menu.setResolution(768, 480);
					});
					Option.MakeScript("1024x640", Sound.MenuSelect, (menu) =>
					{
						menu.setResolution(1024, 640);
					});
					Option.MakeScript("1280x800", Sound.MenuSelect, (menu) =>
					{
						menu.setResolution(1280, 800);
					});
					Option.MakeScript("1440x900", Sound.MenuSelect, (menu) =>
					{
						menu.setResolution(1440, 900);
					});
					Option.MakeScript("1680x1050", Sound.MenuSelect, (menu) =>
					{
						menu.setResolution(1680, 1050);
					});
					break;
				case "4-3":
					this.backOutTo = "Resolution";
					Option.MakeScript("320x240", Sound.MenuSelect, (menu) =>
					{
						menu.setResolution(320, 240);
					});
					Option.MakeScript("640x480", Sound.MenuSelect, (menu) =>
					{
						menu.setResolution(640, 480);
					});
					Option.MakeScript("800x600", Sound.MenuSelect, (menu) =>
					{
						menu.setResolution(800, 600);
					});
					Option.MakeScript("1024x768", Sound.MenuSelect, (menu) =>
					{
						menu.setResolution(1024, 768);
					});
					Option.MakeScript("1280x960", Sound.MenuSelect, (menu) =>
					{
						menu.setResolution(1280, 960);
					});
					Option.MakeScript("1600x1200", Sound.MenuSelect, (menu) =>
					{
						menu.setResolution(1600, 1200);
					});
					break;
				case "CatSound":
					this.backOutTo = "Root";
					// The setter ignores the value it is given and toggles music from its current
					// state; with a 0 to 1 range every step is one toggle.
					Option.MakeEnumerator("Music", 0, 1,
						() =>
						{
							return Convert.ToInt32(Game.Settings.IsMusicEnabled);
						},
						(value) =>
						{
							if (Music.IsEnabled)
							{
								Music.Disable();
							}
							else
							{
								Music.Enable();
							}
						});
					Option.MakeEnumerator("Sound", 0, 255,
						() =>
						{
							return Convert.ToInt32(Game.Settings.IsSoundEnabled);
						},
						(value) =>
						{
							if (Sound.IsEnabled)
							{
								Sound.IsEnabled = false;
							}
							else
							{
								Sound.IsEnabled = true;
							}
							Sound.Play(Sound.MenuMove);
						}).SoundEffect = 255;
					Option.MakeVolume("MusicVol",
						() =>
						{
							return Music.Volume;
						},
						(value) =>
						{
							Music.Volume = value;
						});
					Option.MakeVolume("SoundVol",
						() =>
						{
							return Sound.Volume;
						},
						(value) =>
						{
							Sound.Volume = value;
						});
					Option.MakeSpacer();
					Option.MakeCategory("Root");
					break;
				case "CatInput":
				// "Root2" builds the input page again, so the two control listing pages can offer
				// a back entry whose caption differs from the Root category.
				case "Root2":
					this.backOutTo = "Root";
					Option.MakeEnumerator("Gamepad", 0, 1,
						() =>
						{
							return Convert.ToInt32(Game.Settings.IsGamepadEnabled);
						},
						(value) =>
						{
							Game.Settings.IsGamepadEnabled = Convert.ToBoolean(value);
						});
					Option.MakeEnumerator("HatSwitch", 0, 1,
						() =>
						{
							return Convert.ToInt32(Game.Settings.IsHatSwitchEnabled);
						},
						(value) =>
						{
							Game.Settings.IsHatSwitchEnabled = Convert.ToBoolean(value);
						});
					Option.MakeEnumerator("InvertX", 0, 1,
						() =>
						{
							return Convert.ToInt32(Game.Settings.IsXAxisInverted);
						},
						(value) =>
						{
							Game.Settings.IsXAxisInverted = Convert.ToBoolean(value);
						});
					Option.MakeEnumerator("InvertY", 0, 1,
						() =>
						{
							return Convert.ToInt32(Game.Settings.IsYAxisInverted);
						},
						(value) =>
						{
							Game.Settings.IsYAxisInverted = Convert.ToBoolean(value);
						});
					Option.MakeCategory("CatControl");
					Option.MakeCategory("CatGamepadControl");
					Option.MakeSpacer();
					Option.MakeCategory("Root");
					break;
				case "CatControl":
					this.backOutTo = "CatInput";
					// These pages hold only notes plus one category, so the cursor always starts
					// on that last entry.
					Option.MakeNote("ConA");
					Option.MakeNote("ConB");
					Option.MakeNote("ConC");
					Option.MakeNote("ConD");
					Option.MakeNote("ConE");
					Option.MakeSpacer();
					Option.MakeCategory("Root2");
					break;
				case "CatGamepadControl":
					this.backOutTo = "CatInput";
					Option.MakeNote("ConGA");
					Option.MakeNote("ConGB");
					Option.MakeNote("ConGC");
					Option.MakeNote("ConGD");
					Option.MakeNote("ConGE");
					Option.MakeSpacer();
					Option.MakeCategory("Root2");
					break;
				case "CatGame":
					this.backOutTo = "Root";
					var saveLocation = Option.MakeEnumerator("SaveLoc", 0, 1,
						() =>
						{
							return (int)Game.Settings.SelectedStorageLocation;
						},
						(value) =>
						{
							Game.Settings.SelectedStorageLocation = (Settings.DataLocation)value;
						});
					// In game the storage location cannot be changed, while difficulty and growth
					// below can be changed only in game; each locked entry shows an explanation in
					// place of its description.
					if (this.includeMap)
					{
						saveLocation.IsLocked = true;
						saveLocation.Description = Game.String("NotHere", header: "Options");
					}
					// Values -2 to 2 are cast directly to Difficulty, so the range must match that
					// enum's numeric values; they also form the text keys, such as "Difficulty-2".
					var difficulty = Option.MakeEnumerator("Difficulty", -2, 2,
						() =>
						{
							return (int)Game.Difficulty;
						},
						(value) =>
						{
							Game.Difficulty = (Difficulty)value;
						});
					if (!this.includeMap)
					{
						difficulty.IsLocked = true;
						difficulty.Description = Game.String("NotNow", header: "Options");
					}
					// Growth spans -1 to 2 and is cast directly to GrowthSpeed; Close later
					// rescales experience if it differs from the value at opening.
					var growth = Option.MakeEnumerator("Growth", -1, 2,
						() =>
						{
							return (int)Game.GrowthSpeed;
						},
						(value) =>
						{
							Game.GrowthSpeed = (GrowthSpeed)value;
						});
					if (!this.includeMap)
					{
						growth.IsLocked = true;
						growth.Description = Game.String("NotNow", header: "Options");
					}
					Option.MakeEnumerator("NewGraphics", 0, 1,
						() =>
						{
							return Game.Settings.AreNewGraphicsEnabled ? 1 : 0;
						},
						(value) =>
						{
							Game.Settings.AreNewGraphicsEnabled = Convert.ToBoolean(value);
						});
					Option.MakeSpacer();
					Option.MakeCategory("Root");
					break;
				case "Reset":
					this.backOutTo = "Root";
					Option.MakeNote("ResetSure");
					Option.MakeSpacer();
					Option.MakeScript("No", Sound.Cancel, (menu) =>
					{
						MakeMenu("Root");
					});
					// The page is rebuilt as Root before the settings are reset.
					Option.MakeScript("Yes", Sound.MenuSelect, (menu) =>
					{
						MakeMenu("Root");
						reset();
					});
					break;

			}

			// Places the cursor on the first selectable entry. On the Reset page the note and
			// spacer at 0 and 1 are skipped, so "No" at 2 is highlighted. If nothing is selectable
			// the cursor falls back to 0.
			this.cursor = 0;
			while (this.cursor < Listed.Count && (Listed[this.cursor].Kind == Option.Type.Note || Listed[this.cursor].Kind == Option.Type.Spacer))
			{
				this.cursor++;
			}
			if (this.cursor >= Listed.Count)
			{
				this.cursor = 0;
			}

			this.draw();
		}
		/// <summary>
		/// The aspect lock is released before resizing so the new size is not held to the old
		/// ratio, then locked at the new ratio. The float cast keeps the fraction: 1280 / 720 gives
		/// about 1.778 rather than 1.
		/// </summary>
		private void setResolution(int width, int height)
		{
			// The aspect lock is lifted so the new size is not forced back to the old ratio, then
			// locked again at the new size's ratio afterwards.
			Display.UnlockAspectRatio();
			// Fullscreen changes the rendering resolution; windowed changes the window size.
			if (Display.IsFullScreen)
			{
				Display.SetResolution(width, height);
			}
			else
			{
				Display.SetSize(width, height);
			}
			Display.LockAspectRatio((float)width / height);
		}
		public void ClearListed()
		{
			Listed.Clear();
		}
		#endregion

		#region Classes
		/// <summary>
		/// One row of an options page. What it does on select, left and right depends on Kind;
		/// value-bearing kinds read and write through the GetValue and SetValue delegates, so each
		/// entry holds no value of its own.
		/// </summary>
		public class Option
		{
			public enum Type
			{
				Category,
				Enumeration,
				Note,
				Script,
				Spacer,
				Volume
			}

			/// <summary>
			/// Name and description are looked up from the handle and the handle plus "Desc" under
			/// the Options header; the new entry is appended to the current page.
			/// </summary>
			private Option(string handle, Type kind)
			{
				this.Handle      = handle;
				this.Name        = Game.String(handle, header: "Options");
				this.Description = Game.String(handle + "Desc", header: "Options");
				this.IsLocked    = false;
				this.Kind        = kind;
				this.SoundEffect = Sound.MenuSelect;

				Listed.Add(this);
			}
			public string Handle { get; set; }
			public string Name { get; set; }
			public string Description { get; set; }
			public bool   IsLocked { get; set; }
			public bool   ButtonOnly { get; set; }
			public Action<Options> Script { get; set; }
			public int Minimum { get; set; }
			public int Maximum { get; set; }
			public bool   CanLoop { get; set; }
			public Func<int>  GetValue { get; set; }
			public Action<int> SetValue { get; set; }
			public int SoundEffect { get; set; }

			/// <summary>
			/// Categories open their page and scripts run their action, each after playing its
			/// sound. Enumerations step forward as if right were pressed. Notes, spacers and
			/// volumes do nothing when selected.
			/// </summary>
			public void Select(Options menu)
			{
				if (this.IsLocked)
				{
					Sound.Play(Sound.MenuInvalid);
					return;
				}

				switch (Kind)
				{
					case Type.Category:
						Sound.Play(this.SoundEffect);
						menu.MakeMenu(Handle);
						break;
					case Type.Enumeration:
						this.Increase(menu);
						break;
					case Type.Script:
						Sound.Play(this.SoundEffect);
						if (Script != null)
						{
							Script(menu);
						}
						break;
				}
			}
			/// <summary>
			/// Applies only to enumerations not marked ButtonOnly and to volumes. Stepping below
			/// Minimum either wraps to Maximum or is refused with a sound and no change. The whole
			/// page is redrawn because the value text or bar has changed.
			/// </summary>
			public void Decrease(Options menu)
			{
				if (this.IsLocked)
				{
					Sound.Play(Sound.MenuInvalid);
					return;
				}
				if ((Kind == Type.Enumeration && !this.ButtonOnly) || Kind == Type.Volume)
				{
					int value = this.GetValue();
					value--;
					if (value < Minimum)
					{
						if (this.CanLoop)
						{
							value = Maximum;
						}
						else
						{
							Sound.Play(Sound.MenuInvalid);
							return;
						}
					}

					Sound.Play(this.SoundEffect);
					this.SetValue(value);
					menu.draw();
				}
			}
			/// <summary>
			/// Mirror of Decrease. For example, ScreenMode at 1 steps to 2, which is above its
			/// maximum, so it wraps to 0; a volume at 15 cannot loop, so the step is refused.
			/// </summary>
			public void Increase(Options menu)
			{
				if (this.IsLocked)
				{
					Sound.Play(Sound.MenuInvalid);
					return;
				}
				if ((Kind == Type.Enumeration && !this.ButtonOnly) || Kind == Type.Volume)
				{
					int value = this.GetValue();
					value++;
					if (value > Maximum)
					{
						if (this.CanLoop)
						{
							value = Minimum;
						}
						else
						{
							Sound.Play(Sound.MenuInvalid);
							return;
						}
					}

					Sound.Play(this.SoundEffect);
					this.SetValue(value);
					menu.draw();
				}
			}
			public void Draw(int y)
			{
				Emulator.Print(4, y, Name);
				if (Kind == Type.Enumeration)
				{
					// The displayed text comes from the handle joined to the current number, for
					// example "Flash1", and is right-aligned to end at column 28.
					string value = Game.String(Handle + this.GetValue(), header: "Options");
					Emulator.Print(28 - value.Length, y, value);
				}
				if (Kind == Type.Volume)
				{
					// Volume values 0 to 15 are drawn as 1 to 16 units of a 16-unit bar, so even
					// zero shows one unit.
					Stats.DrawBar(20, y, 8, this.GetValue() + 1, 16, Color.Green);
				}
			}
			public Type Kind { get; set; }
			public static Option MakeCategory(string handle)
			{
				return new Option(handle, Type.Category);
			}
			/// <summary>
			/// Enumerations loop by default and step with the move sound rather than the select
			/// sound.
			/// </summary>
			public static Option MakeEnumerator(string handle, int min, int max, Func<int> getValue, Action<int> setValue)
			{
				return new Option(handle, Type.Enumeration)
				{
					SoundEffect = Sound.MenuMove,
					GetValue    = getValue,
					SetValue    = setValue,
					Minimum     = min,
					Maximum     = max,
					CanLoop     = true
				};
			}
			public static Option MakeNote(string handle)
			{
				return new Option(handle, Type.Note);
			}
			public static Option MakeScript(string handle, int sound, Action<Options> script)
			{
				return new Option(handle, Type.Script)
				{
					Script      = script,
					SoundEffect = sound
				};
			}
			public static Option MakeSpacer()
			{
				// Spacers have an empty handle, so their name and description are looked up from
				// "" and "Desc".
				return new Option(string.Empty, Type.Spacer);
			}
			/// <summary>
			/// Volumes run from 0 to 15 and stop at either end instead of wrapping.
			/// </summary>
			public static object MakeVolume(string handle, Func<int> getValue, Action<int> setValue)
			{
				return new Option(handle, Type.Volume)
				{
					Minimum     = 0,
					Maximum     = 15,
					GetValue    = getValue,
					SetValue    = setValue,
					CanLoop     = false,
					SoundEffect = Sound.MenuMove
				};
			}
		}
		#endregion
	}
}
