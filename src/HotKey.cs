using System.Collections.Generic;
using TorvoTro.OFE.Data;

namespace CalveVan {

	[OFEdataSerialize]
	public static class HotKey {


		public static List<TorvoTro.OFE.Input.Key> Up = new List<TorvoTro.OFE.Input.Key>();
		public static List<TorvoTro.OFE.Input.Key> Down = new List<TorvoTro.OFE.Input.Key>();
		public static List<TorvoTro.OFE.Input.Key> Left = new List<TorvoTro.OFE.Input.Key>();
		public static List<TorvoTro.OFE.Input.Key> Right = new List<TorvoTro.OFE.Input.Key>();
		public static List<TorvoTro.OFE.Input.Key> Select = new List<TorvoTro.OFE.Input.Key>();
		public static List<TorvoTro.OFE.Input.Key> Cancel = new List<TorvoTro.OFE.Input.Key>();
		public static List<TorvoTro.OFE.Input.Key> Mode = new List<TorvoTro.OFE.Input.Key>();
		public static List<TorvoTro.OFE.Input.Key> Pause = new List<TorvoTro.OFE.Input.Key>();

		/// <summary>
		/// These keys have defaults; the game-action lists above start empty and must be filled
		/// from saved settings.
		/// </summary>
		public static List<TorvoTro.OFE.Input.Key> Exit = new List<TorvoTro.OFE.Input.Key>() { TorvoTro.OFE.Input.Key.Escape };
		public static List<TorvoTro.OFE.Input.Key> Fullscreen = new List<TorvoTro.OFE.Input.Key>() { TorvoTro.OFE.Input.Key.F5 };
		public static List<TorvoTro.OFE.Input.Key> Reset = new List<TorvoTro.OFE.Input.Key>() { TorvoTro.OFE.Input.Key.F2 };
		public static List<TorvoTro.OFE.Input.Key> ToggleFilters = new List<TorvoTro.OFE.Input.Key>() { TorvoTro.OFE.Input.Key.F1 };
		public static List<TorvoTro.OFE.Input.Key> MusicToggle = new List<TorvoTro.OFE.Input.Key>() { TorvoTro.OFE.Input.Key.M };
		public static List<TorvoTro.OFE.Input.Key> SoundToggle = new List<TorvoTro.OFE.Input.Key>() { TorvoTro.OFE.Input.Key.S };
		public static List<TorvoTro.OFE.Input.Key> TakeScreenshot = new List<TorvoTro.OFE.Input.Key>() { TorvoTro.OFE.Input.Key.F6 };
		

	}

}
