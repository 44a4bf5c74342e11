// Stands in for the OFE engine's audio: sound effects and songs play nothing.
using System;

namespace VisionRiders.OFE.Audio {

	public class Soundscape {

		public static Soundscape Default { get; } = new Soundscape();

	}

	public class SFX {

		public SFX(Soundscape soundscape, string file) { }

		public float Volume { get; set; }

		public bool IsPlayingOrQueued { get { return false; } }

		public void Play() { }

		public void Stop() { }

	}

	public class Song : IDisposable {

		public Song(string file) { }

		public float Volume { get; set; }

		/// <summary>A song never counts as playing.</summary>
		public bool IsPlayingOrQueued { get { return false; } }

		public bool IsLoaded { get { return true; } }

		/// <summary>There is no music to load, and no song counts as playing.</summary>
		public bool HadError { get { return true; } }

		public TimeSpan Location { get { return TimeSpan.Zero; } }

		public TimeSpan LoopPoint { get; set; }

		public bool IsLooped { get; set; } = true;

		public void Play() { }

		public void PlayFrom(TimeSpan start) { }

		public void Pause() { }

		public void Stop() { }

		public void Dispose() { }

	}

}
