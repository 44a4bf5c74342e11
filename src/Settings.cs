using System.Collections.Generic;
using System.IO;
using VisionRiders.OFE.Data;
using VisionRiders.OFE.Input;
using CalveVan.Audio;
using CalveVan.Emulation;

namespace CalveVan {

	/// <summary>
	/// The player's options, kept in the file "Settings" where SelectedStorageLocation says.
	/// </summary>
	public class Settings : SaveData {


		public enum DataLocation { DocumentsFolder, InstallDirectory, Cloud }


		public DataLocation SelectedStorageLocation { get; set; }

		public bool AreNewGraphicsEnabled { get; set; } = true;

		public bool FlashEnabled { get; set; } = true;

		public bool ShakeEnabled { get; set; } = true;

		public bool IsVsyncEnabled { get; set; } = true;

		public int ScreenCurvature { get; set; } = 9;

		public Emulator.ShaderSetting Shader { get; set; }

		public bool IsGamepadEnabled { get; set; } = true;

		public bool IsHatSwitchEnabled { get; set; }

		public bool IsXAxisInverted { get; set; }

		public bool IsYAxisInverted { get; set; }

		public bool IsMusicEnabled { get { return Music.IsEnabled; } }

		public bool IsSoundEnabled { get { return Sound.IsEnabled; } }

		/// <summary>
		/// What music, sound and the shader were when the settings were last saved.
		/// </summary>
		public bool MusicOn { get; set; } = true;

		public bool SoundOn { get; set; } = true;

		public int MusicVolume { get; set; } = 15;

		public int SoundVolume { get; set; } = 15;


		// The keys of the game's actions, handed to HotKey at the start.
		public List<Key> Up { get; set; } = new List<Key>() { Key.Up };
		public List<Key> Down { get; set; } = new List<Key>() { Key.Down };
		public List<Key> Left { get; set; } = new List<Key>() { Key.Left };
		public List<Key> Right { get; set; } = new List<Key>() { Key.Right };
		public List<Key> Select { get; set; } = new List<Key>() { Key.Enter };
		public List<Key> Cancel { get; set; } = new List<Key>() { Key.Backspace };
		public List<Key> Mode { get; set; } = new List<Key>() { Key.Tab };
		public List<Key> Pause { get; set; } = new List<Key>() { Key.Pause };


		/// <summary>
		/// Reads the settings from the documents folder, or else from the game's folder; when
		/// neither has them, the defaults stand.
		/// </summary>
		public static Settings Load() {

			Settings settings = new Settings();

			settings.LoadFromUser("Settings");

			if (settings.FileWasBad)
				settings.LoadFromLocal("Settings");

			return settings;

		}


		/// <summary>
		/// Puts the screen, music and sound as the settings have them.
		/// </summary>
		public void Apply() {

			Emulator.SetShader(Shader);
			Emulator.Curvature = ScreenCurvature;
			Sound.IsEnabled = SoundOn;
			Sound.Volume = SoundVolume;
			Music.IsEnabled = MusicOn;
			Music.Volume = MusicVolume;

		}


		/// <summary>
		/// Saves the settings where Destination now points, with the music, sound and shader as
		/// they stand, and removes the copy from the other place.
		/// </summary>
		public static void SetSaveLocation() {

			Settings settings = Game.Settings;

			settings.MusicOn = Music.IsEnabled;
			settings.SoundOn = Sound.IsEnabled;
			settings.MusicVolume = Music.Volume;
			settings.SoundVolume = Sound.Volume;
			settings.Shader = Emulator.CurrentShader;

			settings.Save();

			Location chosen = settings.Destination;
			settings.Destination = chosen == Location.PersonalDocuments ? Location.AppInstallDirectory : Location.PersonalDocuments;
			if (File.Exists(settings.PathAndFilename))
				File.Delete(settings.PathAndFilename);
			settings.Destination = chosen;

		}

	}

}
