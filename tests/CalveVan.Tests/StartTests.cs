using CalveVan.Audio;
using CalveVan.Emulation;
using CalveVan.Menus;
using CalveVan.Title;
using VisionRiders.OFE;
using VisionRiders.OFE.Graphics;
using Xunit;

namespace CalveVan.Tests {

	public class StartTests {

		public StartTests() {
			Play.Start();
		}

		[Fact]
		public void TheStartReachesTheTitleScreen() {
			new LoadingScreen().Set();
			LoadingScreen.IsEverythingQueued = true;
			Assert.NotNull(Play.Until<TitleScreen>());
			Play.Keys("Down", "Enter");
			Assert.IsType<SoundTest>(AppState.Current);
		}

		[Fact]
		public void TheTitlesStartOpensTheSaveSlots() {
			new TitleScreen().Set();
			Play.Step(10);
			Play.Keys("Enter");
			Assert.IsType<SaveSelect>(AppState.Current);
		}

		[Fact]
		public void F2LeavesAGameForTheTitle() {
			Play.ClearLeftovers();
			Game.Rewind(new SaveGame());
			Game.AreaMap.Set();
			Play.Step(30);
			Play.Keys("Tab");
			Assert.IsType<StatusMenu>(AppState.Current);
			Play.Keys("F2");
			Assert.IsType<TitleScreen>(AppState.Current);
		}

		[Fact]
		public void AnOptionSurvivesAReloadAndResetRestoresIt() {
			new SaveSelect().Set();
			Options.CreateForMainMenu();
			Play.Step(10);
			// Graphics, the shader one step on, then down to Flash and off; back out twice to accept.
			Play.Keys("Down", "Enter", "Down", "Right", "Down", "Down", "Right", "Backspace", "Backspace");
			Assert.IsType<SaveSelect>(AppState.Current);
			// The next start applies them: the emulator's shader, and the settings that Game.Flash reads.
			Program.Start();
			Assert.Equal(Emulator.ShaderSetting.Low, Emulator.CurrentShader);
			Assert.False(Game.Settings.FlashEnabled);

			// Music, its volume and the filter as the sound and graphics pages set them; then Reset, Yes, and out.
			Music.Disable();
			Music.Volume = 10;
			Emulator.SetShader(Emulator.ShaderSetting.High);
			Options.CreateForMainMenu();
			Play.Step(10);
			Play.Keys("Down", "Down", "Down", "Down", "Enter", "Down", "Enter", "Backspace");
			Assert.True(Music.IsEnabled);
			Assert.Equal(15, Music.Volume);
			Assert.Equal(Emulator.ShaderSetting.Off, Emulator.CurrentShader);
			Settings kept = Settings.Load();
			Assert.True(kept.FlashEnabled);
			Assert.True(kept.MusicOn);
			Assert.Equal(15, kept.MusicVolume);
			Assert.Equal(Emulator.ShaderSetting.Off, kept.Shader);
		}

		[Fact]
		public void TheSoundTestWrapsAndCancels() {
			new SoundTest().Set();
			Play.Step(10);
			Play.Keys("Left");
			// Track 32, printed at column 15 of row 13.
			Assert.Equal(new CoordInt(4, 0), Screen.Tile(15, 13));
			Assert.Equal(new CoordInt(3, 0), Screen.Tile(16, 13));
			// Effect 76, the last that Sound.Init loads, then round to 0.
			Play.Keys("Down", "Left");
			Assert.Equal(new CoordInt(8, 0), Screen.Tile(15, 17));
			Assert.Equal(new CoordInt(7, 0), Screen.Tile(16, 17));
			Play.Keys("Right");
			Assert.Equal(new CoordInt(1, 0), Screen.Tile(16, 17));
			// A track played: the first Cancel stops it, the second leaves.
			Play.Keys("Up", "Enter", "Backspace");
			Assert.False(Music.IsPlaying);
			Assert.IsType<SoundTest>(AppState.Current);
			Play.Keys("Backspace");
			Assert.IsType<TitleScreen>(AppState.Current);
		}

		[Fact]
		public void ThePauseKeyPausesTheMusicAndResumesIt() {
			Music.Play(3);
			Play.Keys("Pause");
			Assert.True(Music.IsPaused);
			Assert.False(Music.IsPlaying);
			Play.Keys("Pause");
			Assert.False(Music.IsPaused);
			Assert.True(Music.IsPlaying);
		}

		[Fact]
		public void MusicToggleTurnsTheMusicOffAndOn() {
			Play.Keys("M");
			Assert.False(Music.IsEnabled);
			Play.Keys("M");
			Assert.True(Music.IsEnabled);
		}

	}

}
