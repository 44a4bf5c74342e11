using CalveVan.Audio;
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
		public void AnOptionSurvivesAReloadAndResetRestoresIt() {
			new SaveSelect().Set();
			Options.CreateForMainMenu();
			Play.Step(10);
			// Graphics, then down to Flash and off; back out twice to accept.
			Play.Keys("Down", "Enter", "Down", "Down", "Down", "Right", "Backspace", "Backspace");
			Assert.IsType<SaveSelect>(AppState.Current);
			Assert.False(Settings.Load().FlashEnabled);

			Options.CreateForMainMenu();
			Play.Step(10);
			Play.Keys("Down", "Down", "Down", "Down", "Enter", "Down", "Enter");
			Assert.True(Game.Settings.FlashEnabled);
			Assert.True(Settings.Load().FlashEnabled);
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
			Play.Keys("Backspace");
			Assert.IsType<TitleScreen>(AppState.Current);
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
