// Stands in for the OFE engine's core: runs the update loop, paced by the clock.
using System;
using System.Diagnostics;
using System.Threading;

namespace VisionRiders.OFE {

	public static class Core {

		public static bool HasFocus { get { return true; } }

		/// <summary>Logic updates a second.</summary>
		public static int SetLPS { get { return 60; } }

		public static string Title { get; set; } = "";

		public static string Directory { get; set; } = AppContext.BaseDirectory;

		public static string UserFolder { get; set; } = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.DoNotVerify);

		public static bool IsRunning { get; private set; }

		public static void Shutdown() {
			IsRunning = false;
		}

		/// <summary>
		/// Reads input lines from standard input and runs SetLPS updates a second until Shutdown.
		/// </summary>
		public static void Run(Action update) {
			Input.Keyboard.ReadStandardInput();
			IsRunning = true;
			Stopwatch clock = Stopwatch.StartNew();
			long step = 0;
			while (IsRunning) {
				Step(update);
				step++;
				int wait = (int)(step * 1000 / SetLPS - clock.ElapsedMilliseconds);
				if (wait > 0)
					Thread.Sleep(wait);
			}
		}

		/// <summary>
		/// One update: input, the current state, then the program's own work.
		/// </summary>
		public static void Step(Action update) {
			Input.Keyboard.Update();
			AppState.Current?.Update(1f / SetLPS);
			update?.Invoke();
		}

	}

	public static class Debug {

		public static void Log(string text) {
			Console.Error.WriteLine(text);
		}

		public static void LogFailure(string text) {
			Console.Error.WriteLine("FAILURE: " + text);
		}

	}

	public static class Grunt {

		/// <summary>Nothing loads in the background here.</summary>
		public static bool IsLoading() {
			return false;
		}

	}

}
