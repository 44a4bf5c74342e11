// Stands in for the OFE engine's audio: sound effects play nothing, and a song is a silent track of
// no length that loaded fine.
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

		bool isPlaying;

		/// <summary>From Play or PlayFrom until Pause or Stop; a song that is not looped has ended at once.</summary>
		public bool IsPlayingOrQueued { get { return isPlaying && IsLooped; } }

		public bool IsLoaded { get { return true; } }

		public bool HadError { get { return false; } }

		public TimeSpan Location { get { return TimeSpan.Zero; } }

		public TimeSpan LoopPoint { get; set; }

		public bool IsLooped { get; set; } = true;

		public void Play() { isPlaying = true; }

		public void PlayFrom(TimeSpan start) { isPlaying = true; }

		public void Pause() { isPlaying = false; }

		public void Stop() { isPlaying = false; }

		public void Dispose() { }

	}

}
