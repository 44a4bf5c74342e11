/*
 * Plays short sound effects from a fixed array of 77 SFX objects. Init loads them from files named
 * 00 to 76 in the Sound folder on the default Soundscape, and must run before Play, Stop or
 * IsPlaying. Play is gated by IsEnabled and the party's deafness flag, and scales each effect by
 * the global Volume before starting it.
 */
using VisionRiders.OFE.Audio;
using VisionRiders.OFE.Graphics;

namespace CalveVan.Audio
{
	public static class Sound
	{
		// Named effects, by the numbers that the menus, towns and battles play.
		public const int MenuMove = 0;
		public const int MenuSelect = 1;
		public const int MenuInvalid = 2;
		public const int Cancel = 3;
		public const int Encounter = 5;
		public const int UrgentEncounter = 6;
		public const int Receive = 24;
		public const int Heal = 39;

		public static bool IsEnabled;
		/// <summary>
		/// Global level. Play maps it with the same (level + 1) / 16 scale that music uses.
		/// </summary>
		public static int Volume;

		private static SFX[] effects;


		public static void Init()
		{
			IsEnabled = true;


			effects = new SFX[77];
			load(00, "00");
			load(01, "01");
			load(02, "02");
			load(03, "03");
			load(04, "04");
			load(05, "05");
			load(06, "06");
			load(07, "07");
			load(08, "08");
			load(09, "09");
			load(10, "10");
			load(11, "11");
			load(12, "12");
			load(13, "13");
			load(14, "14");
			load(15, "15");
			load(16, "16");
			load(17, "17");
			load(18, "18");
			load(19, "19");
			load(20, "20");
			load(21, "21");
			load(22, "22");
			load(23, "23");
			load(24, "24");
			load(25, "25");
			load(26, "26");
			load(27, "27");
			load(28, "28");
			load(29, "29");
			load(30, "30");
			load(31, "31");
			load(32, "32");
			load(33, "33");
			load(34, "34");
			load(35, "35");
			load(36, "36");
			load(37, "37");
			load(38, "38");
			load(39, "39");
			load(40, "40");
			load(41, "41");
			load(42, "42");
			load(43, "43");
			load(44, "44");
			load(45, "45");
			load(46, "46");
			load(47, "47");
			load(48, "48");
			load(49, "49");
			load(50, "50");
			load(51, "51");
			load(52, "52");
			load(53, "53");
			load(54, "54");
			load(55, "55");
			load(56, "56");
			load(57, "57");
			load(58, "58");
			load(59, "59");
			load(60, "60");
			load(61, "61");
			load(62, "62");
			load(63, "63");
			load(64, "64");
			load(65, "65");
			load(66, "66");
			load(67, "67");
			load(68, "68");
			load(69, "69");
			load(70, "70");
			load(71, "71");
			load(72, "72");
			load(73, "73");
			load(74, "74");
			load(75, "75");
			load(76, "76");
		}


		/// <summary>
		/// Index and file name match, so effect N plays the two-digit file N from the Sound folder.
		/// </summary>
		private static void load(int index, string file)
		{
			effects[index] = new SFX(Soundscape.Default, "Sound//" + file);
		}


		/// <summary>
		/// Plays the select sound.
		/// </summary>
		public static void Play()
		{
			Play(MenuSelect);
		}


		public static void Play(int effect)
		{
			Play(effect, 1f);
		}


		public static void Play(int effect, float volume)
		{
			// Out-of-range or unloaded effects are ignored silently, and while the party is deaf
			// no effect plays.
			if (IsEnabled == true && Characters.Party.IsDeaf == false && effect >= 0 && effect < effects.Length)
			{
				if (effects[effect] != null)
				{
					// Example: Volume 7 with a volume factor of 0.5 gives 8 * 0.5 / 16 = 0.25.
					effects[effect].Volume = (Volume + 1) * volume * (1f / 16f);
					effects[effect].Play();
				}
			}
		}


		public static void Stop(int effect)
		{
			// Unlike Play, Stop and IsPlaying index the array directly, so the effect must be 0 to
			// 76, and Stop also needs it loaded.
			effects[effect].Stop();
		}


		public static bool IsPlaying(int effect)
		{
			if (effects[effect] != null && effects[effect].IsPlayingOrQueued)
				return true;

			return false;
		}

	}
}
