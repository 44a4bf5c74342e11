// Stands in for the OFE engine's colours and flips.

namespace VisionRiders.OFE.Graphics {

	public enum Flip { None, Horizontal, Vertical, Both }

	public struct Color {

		public float R;
		public float G;
		public float B;
		public float A;

		public Color(float r, float g, float b) : this(r, g, b, 1) { }

		public Color(float r, float g, float b, float a) {
			R = r;
			G = g;
			B = b;
			A = a;
		}

		/// <summary>No colour at all, not even black.</summary>
		public static Color None { get { return new Color(0, 0, 0, 0); } }
		public static Color Red { get { return new Color(1, 0, 0); } }
		public static Color Green { get { return new Color(0, 1, 0); } }
		public static Color Yellow { get { return new Color(1, 1, 0); } }

		public static bool operator ==(Color a, Color b) {
			return a.R == b.R && a.G == b.G && a.B == b.B && a.A == b.A;
		}

		public static bool operator !=(Color a, Color b) {
			return !(a == b);
		}

		public override bool Equals(object other) {
			return other is Color color && color == this;
		}

		public override int GetHashCode() {
			return (R, G, B, A).GetHashCode();
		}

	}

}
