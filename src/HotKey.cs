/*
 * Holds, for each action, the list of keyboard keys bound to it. Controls checks the first eight
 * lists, and the rest are for program functions, each starting with one default key. The class is
 * marked for the OFE data serializer.
 */
using System.Collections.Generic;
using VisionRiders.OFE.Data;

namespace CalveVan {

	[OFEdataSerialize]
	public static class HotKey {


		/// <summary>
		/// The eight action lists start empty, so until keys are added to them, keyboard input
		/// alone sets none of the Controls properties.
		/// </summary>
		public static List<VisionRiders.OFE.Input.Key> Up = new List<VisionRiders.OFE.Input.Key>();
		public static List<VisionRiders.OFE.Input.Key> Down = new List<VisionRiders.OFE.Input.Key>();
		public static List<VisionRiders.OFE.Input.Key> Left = new List<VisionRiders.OFE.Input.Key>();
		public static List<VisionRiders.OFE.Input.Key> Right = new List<VisionRiders.OFE.Input.Key>();
		public static List<VisionRiders.OFE.Input.Key> Select = new List<VisionRiders.OFE.Input.Key>();
		public static List<VisionRiders.OFE.Input.Key> Cancel = new List<VisionRiders.OFE.Input.Key>();
		public static List<VisionRiders.OFE.Input.Key> Mode = new List<VisionRiders.OFE.Input.Key>();
		public static List<VisionRiders.OFE.Input.Key> Pause = new List<VisionRiders.OFE.Input.Key>();

		/// <summary>
		/// All fields are static, so any change to a list's contents, or swapping in a new list, is
		/// seen by every reader at once.
		/// </summary>
		public static List<VisionRiders.OFE.Input.Key> Exit = new List<VisionRiders.OFE.Input.Key>() { VisionRiders.OFE.Input.Key.Escape };
		public static List<VisionRiders.OFE.Input.Key> Fullscreen = new List<VisionRiders.OFE.Input.Key>() { VisionRiders.OFE.Input.Key.F5 };
		public static List<VisionRiders.OFE.Input.Key> Reset = new List<VisionRiders.OFE.Input.Key>() { VisionRiders.OFE.Input.Key.F2 };
		public static List<VisionRiders.OFE.Input.Key> ToggleFilters = new List<VisionRiders.OFE.Input.Key>() { VisionRiders.OFE.Input.Key.F1 };
		public static List<VisionRiders.OFE.Input.Key> MusicToggle = new List<VisionRiders.OFE.Input.Key>() { VisionRiders.OFE.Input.Key.M };
		public static List<VisionRiders.OFE.Input.Key> SoundToggle = new List<VisionRiders.OFE.Input.Key>() { VisionRiders.OFE.Input.Key.S };
		public static List<VisionRiders.OFE.Input.Key> TakeScreenshot = new List<VisionRiders.OFE.Input.Key>() { VisionRiders.OFE.Input.Key.F6 };
		

	}

}
