using VisionRiders.OFE;
using VisionRiders.OFE.Graphics;

namespace CalveVan.Emulation {
	public struct Color8 {

		public byte R;

		public byte G;

		public byte B;

		/// <summary>
		/// Note:
		/// Color values are turned into whole numbers inside the respective fields.
		/// Red and green are expected in a range of 0-7, blue in a range of 0-3.
		/// </summary>
		public Color8(int r, int g, int b) {

			// Casts truncate to the low byte without range checks, so 8 or -1 is stored as given
			// or wrapped.
			R = (byte)r;
			G = (byte)g;
			B = (byte)b;
		}

		/// <summary>
		/// Converts the color to a RGB-format Color structure.
		/// </summary>
		public Color RGBA {
			// Channels map linearly into 0.075–0.92967, so 0 is never pure black; e.g. R=7 gives
			// 0.92967, B=3 likewise, G=0 gives 0.075.
			get { return new Color(Mather.Lerp(0.075f, 0.92967f, R / 7f), Mather.Lerp(0.075f, 0.92967f, G / 7f), Mather.Lerp(0.075f, 0.92967f, B / 3f)); }
		}
	}
}
