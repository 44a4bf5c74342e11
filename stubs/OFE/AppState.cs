// Stands in for the OFE engine's AppState: one state is current, and Set switches at once.
using System;

namespace VisionRiders.OFE {

	public abstract class AppState {

		public static AppState Current { get; private set; }

		public static AppState Previous { get; private set; }

		/// <summary>
		/// Closes the current state, makes this one current and sets it up. The screen shows
		/// nothing, so the new state's class name is written on standard output.
		/// </summary>
		public void Set() {
			AppState old = Current;
			old?.Close();
			Previous = old;
			Current = this;
			Console.WriteLine(GetType().Name);
			Setup();
		}

		protected virtual void Setup() { }

		protected virtual void Close() { }

		public virtual void Update(float seconds) { }

	}

}
