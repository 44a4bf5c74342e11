// Stands in for the OFE engine's coordinate types.

namespace VisionRiders.OFE.Graphics {

	public struct Coord {

		public float X;
		public float Y;

		public Coord(float xy) : this(xy, xy) { }

		public Coord(float x, float y) {
			X = x;
			Y = y;
		}

		public static Coord Zero { get { return new Coord(0); } }

	}

	public struct CoordInt {

		public int X;
		public int Y;

		public CoordInt(int xy) : this(xy, xy) { }

		public CoordInt(int x, int y) {
			X = x;
			Y = y;
		}

		public static CoordInt Zero { get { return new CoordInt(0); } }

		public static bool operator ==(CoordInt a, CoordInt b) {
			return a.X == b.X && a.Y == b.Y;
		}

		public static bool operator !=(CoordInt a, CoordInt b) {
			return !(a == b);
		}

		public override bool Equals(object other) {
			return other is CoordInt coord && coord == this;
		}

		public override int GetHashCode() {
			return X * 397 ^ Y;
		}

		public override string ToString() {
			return X + "," + Y;
		}

		public static implicit operator Coord(CoordInt coord) {
			return new Coord(coord.X, coord.Y);
		}

	}

}
