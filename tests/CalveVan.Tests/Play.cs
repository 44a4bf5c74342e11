using System.IO;
using VisionRiders.OFE;
using VisionRiders.OFE.Input;

namespace CalveVan.Tests {

	/// <summary>
	/// Starts the game as Program does, with its folders in a temporary one, and plays keys.
	/// </summary>
	static class Play {

		public static string Folder { get; private set; }

		public static void Start() {
			if (Folder != null)
				return;
			Folder = Path.Combine(Path.GetTempPath(), "CalveVanTests" + System.Environment.ProcessId);
			Directory.CreateDirectory(Folder);
			Core.Directory = Folder;
			Core.UserFolder = Folder;
			Program.Start();
			Screen.Started();
		}

		/// <summary>
		/// Clears what another test left behind: a scene still playing or achievement notices,
		/// which would hold the screen's keys, and the one-shot battle hooks.
		/// </summary>
		public static void ClearLeftovers() {
			CalveVan.Scripting.Script.Flush();
			CalveVan.Extras.Achievements.NotificationQueue.Clear();
			CalveVan.BattleSystem.Battle.OnStart = null;
			CalveVan.BattleSystem.GameOver.RetreatScript = null;
		}

		/// <summary>Runs updates.</summary>
		public static void Step(int updates = 1) {
			for (int i = 0; i < updates; i++)
				Core.Step(Program.Update);
		}

		/// <summary>Plays input lines to their end.</summary>
		public static void Keys(params string[] lines) {
			Keyboard.Feed(lines);
			while (Keyboard.Pending)
				Step();
		}

		/// <summary>Steps until a screen of the type is current.</summary>
		public static T Until<T>(int updates = 600) where T : AppState {
			for (int i = 0; i < updates && !(AppState.Current is T); i++)
				Step();
			return AppState.Current as T;
		}

	}

}
