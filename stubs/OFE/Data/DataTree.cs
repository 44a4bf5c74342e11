// Stands in for the OFE engine's DataTree: one JSON file of nested objects.
using System.IO;
using System.Text.Json;

namespace VisionRiders.OFE.Data {

	public class DataTree {

		/// <summary>What Get gives for a key that isn't there.</summary>
		public static string DoesNotExist { get { return "DOES NOT EXIST"; } }

		readonly JsonElement root;

		public DataTree(string file) {
			using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(file)))
				root = document.RootElement.Clone();
		}

		/// <summary>
		/// Looks up a value: the parents are taken from the last (next to the root) to the first,
		/// then the name.
		/// </summary>
		public string Get(string name, params string[] parents) {
			JsonElement node = root;
			for (int i = parents.Length - 1; i >= -1; i--) {
				string key = i >= 0 ? parents[i] : name;
				if (node.ValueKind != JsonValueKind.Object || key == null || !node.TryGetProperty(key, out node))
					return DoesNotExist;
			}
			return node.ValueKind == JsonValueKind.String ? node.GetString() : node.GetRawText();
		}

	}

}
