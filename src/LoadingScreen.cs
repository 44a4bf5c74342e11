/*
 * Shows a two-cell loading icon while content loads, then switches to the first title state.
 * InitResources must run before this state is set, because Setup builds the sprite from the static
 * source. The switch needs other code to set IsEverythingQueued and Grunt to report that nothing
 * is still loading. Close then clears the flag, sets the window title and shows the emulator.
 */
using VisionRiders.OFE;
using VisionRiders.OFE.Data;
using VisionRiders.OFE.Graphics;
using VisionRiders.OFE.Graphics.OFE2D;
using CalveVan.Title;

namespace CalveVan {

	/// <summary>
	/// This state blocks the game from starting until the game is finished loading necessary
	/// content. Once everything is loaded, it instantly switches to the opening screens.
	/// </summary>
	public class LoadingScreen : AppState {


		public static bool IsEverythingQueued { get; set; }


		int frame;

		const int framesPerCell = 10;


		static SpriteSource loadingIconSource;

		static Sprite loadingIcon;


		public static void InitResources() {

			loadingIconSource = new SpriteSource("Graphics//Loading") {
				Kind = Sprite.Type.Repeater,
				CellSize = new CoordInt(16, 17),
			};

			loadingIconSource.SpriteSheet.Smoothing = Texture.FilterMode.Nearest;

		}


		protected override void Setup() {

			base.Setup();


			frame = 0;

			loadingIcon = new Sprite(Stage.Default, loadingIconSource, 0);

		}


		protected override void Close() {

			base.Close();


			loadingIcon.Dispose();

			IsEverythingQueued = false;


			Core.Title = Program.Strings.Get("Title", "Program");

			Emulation.Emulator.Show();

		}


		public override void Update(float seconds) {

			base.Update(seconds);


			if (IsEverythingQueued && Grunt.IsLoading() == false) {

				// The new-graphics setting decides which title state comes next.
				if (Game.Settings.AreNewGraphicsEnabled) {
					new VreLogo().Set();
				}
				else {
					new Intro().Set();
				}

			}
			else {

				loadingIcon.Origin = loadingIconSource.CellSize;
				loadingIcon.Position = new Coord(Stage.Default.TitleSafe.Right, Stage.Default.TitleSafe.Bottom);

				frame++;
				// Moves on one cell every 10 updates and wraps after cell 1, so the icon switches
				// back and forth between cells 0 and 1.
				if (frame == framesPerCell) {
					frame = 0;

					loadingIcon.Cell.X++;
					if (loadingIcon.Cell.X > 1) {
						loadingIcon.Cell.X = 0;
					}

				}

			}

		}

	}

}
