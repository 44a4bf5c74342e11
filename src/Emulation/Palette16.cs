/*
 * Stores 16 colors at indices 0 to 15, and any other index throws. Copy fills a new palette slot
 * by slot, so calling SetColor on either palette leaves the other unchanged.
 */
namespace CalveVan.Emulation {

	public class Palette16 {


		private Color8[] colorArray = new Color8[16];


		public Palette16() {
		}


		public void SetColor(int index, Color8 color) {
			colorArray[index] = color;
		}

		public Color8 GetColor(int index) {
			return colorArray[index];
		}


		public Palette16 Copy() {

			Palette16 copy = new Palette16();

			for (int i = 0; i < 16; i++) {
				copy.SetColor(i, GetColor(i));
			}

			return copy;

		}

	}

}
