// Stands in for the OFE engine's textures, shaders and display: it keeps sizes and settings and draws nothing.

namespace VisionRiders.OFE.Graphics {

	public class Texture {

		public enum FilterMode { Linear, Nearest }

		public Texture() { }

		public Texture(int width, int height) {
			Width = width;
			Height = height;
		}

		public FilterMode Smoothing { get; set; }

		public int Width { get; private set; }

		public int Height { get; private set; }

		/// <summary>No art ships: the texture stays blank.</summary>
		public void LoadFromFile(string file) { }

		/// <summary>Nothing is drawn, so there is no picture to save.</summary>
		public void SaveToPngFile(string file) { }

	}

	public class Shader {

		public enum Type { Vertex, Pixel }

		public static Shader FromFile(Type type, string file) {
			return new Shader();
		}

	}

	public class ShaderProgram {

		public void AttachShader(Shader shader) { }

		public void PassCoord(string name, float x, float y) { }

		public void PassFloat(string name, float value) { }

	}

	public static class Display {

		public static CoordInt Resolution { get; private set; } = new CoordInt(1280, 960);

		public static int ActualWidth { get; private set; } = 1280;

		public static int ActualHeight { get; private set; } = 960;

		public static bool IsFullScreen { get; private set; }

		public static void SetFullScreen(bool fullScreen) {
			IsFullScreen = fullScreen;
		}

		public static void SetResolution(int width, int height) {
			ActualWidth = width;
			ActualHeight = height;
		}

		public static void SetSize(int width, int height) {
			ActualWidth = width;
			ActualHeight = height;
		}

		public static void LockAspectRatio(float ratio) { }

		public static void UnlockAspectRatio() { }

	}

}
