/*
 * Plays background music one track at a time through the library's Song type, by index into a
 * table of 33 file names that Init fills, so Init must run before any Play call. Play stops the
 * current song and records the requested track. If music is enabled, it then disposes the old
 * Song, opens the file under the Music folder, applies the volume and sets looping by track name.
 * Disable and Enable mute and restore without clearing TrackPlaying, and Pause and Resume hold the
 * song in place. The read-only properties report on the current Song and give false or zero before
 * one exists.
 */
using System;
using System.IO;
using VisionRiders.OFE.Audio;

namespace CalveVan.Audio
{
	public static class Music
	{
		/// <summary>
		/// Maps a track index to a file name. An empty or null entry makes Play record the track
		/// without playing anything.
		/// </summary>
		private static string[] trackFiles;
		private static Song song;
		/// <summary>
		/// Stored level on the game's own scale; the Volume property maps it to a Song volume.
		/// </summary>
		private static int volume;


		/// <summary>
		/// When false, Play still records the track but creates no Song, and Resume does not
		/// restart a paused song.
		/// </summary>
		public static bool IsEnabled = true;


		public static void Init()
		{
			// -1 marks that no track has been requested yet.
			TrackMostRecentlyPlayed = -1;

			trackFiles = new string[33];
			trackFiles[0] = "Opening";
			trackFiles[1] = "Title";
			trackFiles[2] = "Chief";
			trackFiles[3] = "Overworld";
			trackFiles[4] = "Battle";
			trackFiles[5] = "Victory";
			trackFiles[6] = "Town";
			trackFiles[7] = "Dungeon1";
			trackFiles[8] = "Miniboss";
			trackFiles[9] = "Defeat";
			trackFiles[10] = "Area";
			trackFiles[11] = "Village";
			trackFiles[12] = "Fanfare";
			trackFiles[13] = "Rest";
			trackFiles[14] = "Boss";
			trackFiles[15] = "Soel";
			trackFiles[16] = "Dungeon2";
			trackFiles[17] = "Jazz";
			trackFiles[18] = "Kyne";
			trackFiles[19] = "Danger";
			trackFiles[20] = "Sad";
			trackFiles[21] = "Wind";
			trackFiles[22] = "Dungeon3";
			trackFiles[23] = "Preparations";
			trackFiles[24] = "Siege";
			trackFiles[25] = "Evil";
			trackFiles[26] = "Last";
			trackFiles[27] = "Penultimate";
			trackFiles[28] = "FinalA";
			trackFiles[29] = "FinalB";
			trackFiles[30] = "Credits";
			trackFiles[31] = "Ending";
			trackFiles[32] = "Destruction";
		}


		public static void Disable()
		{
			// TrackPlaying is left as it is, so Enable can start the same track again from the
			// beginning.
			IsEnabled = false;

			if (song != null)
				song.Stop();
		}


		/// <summary>
		/// Unmutes the background music and plays the previously playing track.
		/// </summary>
		public static void Enable()
		{
			IsEnabled = true;
			// Restarts from zero. If TrackPlaying is -1, Play takes its out-of-range branch and
			// nothing plays.
			Play(TrackPlaying);
		}
		

		public static int Volume
		{
			get { return volume; }
			set
			{
				volume = value;

				// Example: a level of 15 gives (15 + 1) * 0.0625 = 1.0, and 0 gives 0.0625. When
				// nothing is playing, only the stored level changes, and Play applies it to the
				// next song.
				if (IsPlaying)
					song.Volume = (value + 1) * 0.0625f;
			}
		}

		public static bool IsPlaying
		{
			get
			{
				if (song == null)
					return false;

				return song.IsPlayingOrQueued;
			}
		}
	

		public static bool IsLoading
		{
			get
			{
				// True only while a Song exists and has not finished loading; with no Song it
				// reports false.
				if (song != null && song.IsLoaded == false)
					return true;

				return false;
			}
		}


		public static TimeSpan Position
		{
			get
			{
				if (song == null)
					return TimeSpan.Zero;

				return song.Location;
			}
		}
	
		
		public static bool HadError
		{
			get
			{
				if (song == null)
					return false;
				return song.HadError;
			}
		}


		/// <summary>
		/// TrackMostRecentlyPlayed is the last requested index, even when it was out of range or
		/// nothing played. TrackPlaying is -1 after Stop or after an out-of-range request.
		/// </summary>
		public static int TrackMostRecentlyPlayed { get; private set; }
		public static int TrackPlaying { get; private set; }
		public static bool IsPaused { get; private set; }


		public static void Pause()
		{
			// Only a song that is playing or queued gets paused, so IsPaused otherwise stays false
			// and Resume just clears it.
			if (song != null && song.IsPlayingOrQueued)
			{
				IsPaused = true;
				song.Pause();
			}
		}


		public static void Resume()
		{
			// While music is disabled the song stays paused, but IsPaused is still cleared below.
			if (IsPaused == true && IsEnabled == true)
				song.Play();

			IsPaused = false;
		}



		public static void Stop()
		{
			// Both indexes go to -1, so calling Enable after Stop plays nothing.
			TrackPlaying = -1;
			TrackMostRecentlyPlayed = -1;
			if (song != null)
				song.Stop();
		}


		/// <summary>
		/// Set the track without changing the TrackPlaying variable.
		/// </summary>
		/// <param name="track">Track to set.</param>
		public static void SetButDontPlay(int track)
		{
			// TrackPlaying and the current Song are untouched.
			TrackMostRecentlyPlayed = track;
		}


		public static void Play(int track)
		{
			Play(track, TimeSpan.Zero);
		}


		public static void Play(int track, TimeSpan startFrom)
		{
			// Stop clears both indexes first, and the next line restores the requested one even if
			// it turns out to be invalid.
			Stop();
			TrackMostRecentlyPlayed = track;

			if (track >= 0 && track < trackFiles.Length)
			{
				TrackPlaying = track;

				// Disabled music keeps TrackPlaying set without loading a file, so Enable can play
				// it later.
				if (!string.IsNullOrEmpty(trackFiles[track]) && IsEnabled == true)
				{
					// Stop only stopped the old Song; here it is released before being replaced.
					if (song != null)
						song.Dispose();

					song = new Song(Path.Combine("Music", trackFiles[track]));
					song.PlayFrom(startFrom);
					// The same (value + 1)/16 mapping as the Volume setter.
					song.Volume = (Volume + 1) * 0.0625f;

					// The loop start is chosen by file name, in seconds. Names that reach the
					// default loop back to the very start.
					switch (trackFiles[track])
					{
						case "Battle": song.LoopPoint = TimeSpan.FromSeconds(0.33); break;
						case "Boss": song.LoopPoint = TimeSpan.FromSeconds(5.18); break;
						case "Danger": song.LoopPoint = TimeSpan.FromSeconds(5.14); break;
						case "Defeat": song.LoopPoint = TimeSpan.FromSeconds(7.71); break;
						case "Desert": song.LoopPoint = TimeSpan.FromSeconds(6.95); break;
						case "Dungeon2": song.LoopPoint = TimeSpan.FromSeconds(3.00); break;
						case "Dungeon3": song.LoopPoint = TimeSpan.FromSeconds(6.40); break;
						case "Ending": song.LoopPoint = TimeSpan.FromSeconds(34.28); break;
						case "Evil": song.LoopPoint = TimeSpan.FromSeconds(6.74); break;
						case "FinalA": song.LoopPoint = TimeSpan.FromSeconds(70.00); break;
						case "FinalB": song.LoopPoint = TimeSpan.FromSeconds(27.24); break;
						case "Goodbye": song.LoopPoint = TimeSpan.FromSeconds(19.59); break;
						case "Ice": song.LoopPoint = TimeSpan.FromSeconds(7.74); break;
						case "Kyne": song.LoopPoint = TimeSpan.FromSeconds(8.00); break;
						case "Major": song.LoopPoint = TimeSpan.FromSeconds(10.37); break;
						case "Opening": song.LoopPoint = TimeSpan.FromSeconds(9.23); break;
						case "Penultimate": song.LoopPoint = TimeSpan.FromSeconds(18.66); break;
						case "Preparations": song.LoopPoint = TimeSpan.FromSeconds(3.20); break;
						case "Sad": song.LoopPoint = TimeSpan.FromSeconds(17.77); break;
						case "Siege": song.LoopPoint = TimeSpan.FromSeconds(14.81); break;
						case "Soel": song.LoopPoint = TimeSpan.FromSeconds(4.36); break;
						case "Title": song.LoopPoint = TimeSpan.FromSeconds(17.61); break;
						case "Victory": song.LoopPoint = TimeSpan.FromSeconds(15.00); break;
						case "Village": song.LoopPoint = TimeSpan.FromSeconds(4.57); break;
						case "Credits":
						case "Fanfare":
						case "Rest":
							// These tracks play once and end instead of looping.
							song.IsLooped = false;
							break;

						default:
							song.LoopPoint = TimeSpan.Zero;
							break;
					}
				}
			}
			else
			{
				TrackPlaying = -1;
			}
		}

	}
}
