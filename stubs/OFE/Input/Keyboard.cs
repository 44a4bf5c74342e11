// Stands in for the OFE engine's keyboard and gamepads. The keyboard reads standard input, one line
// at a time: a key's name presses it for one update ("LeftShift+X" presses both), "hold KEY N" holds
// it for N updates and "wait N" idles N updates. Gamepads report nothing pressed.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace VisionRiders.OFE.Input {

	public enum Key {
		A, C, D, E, F, L, M, P, Q, R, S, T, V, W, X,
		F1, F2, F5, F6, Escape, Insert, Space, Minus, Plus, LeftBracket, RightBracket,
		LeftAlt, RightAlt, LeftControl, RightControl, LeftShift, RightShift,
		Num1, Num2, Num3, Num4, Numpad2, Numpad4, Numpad6, Numpad8,
		Up, Down, Left, Right, Enter, Backspace, Tab, Pause,
	}

	public enum Button { Select, Start, XA, XB, Y, L }

	public static class Keyboard {

		/// <summary>Idle updates after each line, so two presses never merge.</summary>
		const int gap = 2;

		static readonly ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
		static readonly Queue<Key[]> updates = new Queue<Key[]>();
		static Key[] down = new Key[0], before = new Key[0];
		static volatile bool inputEnded;

		/// <summary>Adds input lines to the queue.</summary>
		public static void Feed(params string[] input) {
			foreach (string line in input)
				lines.Enqueue(line);
		}

		/// <summary>True while input lines or their updates wait.</summary>
		public static bool Pending { get { return updates.Count > 0 || !lines.IsEmpty; } }

		/// <summary>Feeds the lines of standard input in the background; at its end the program shuts down.</summary>
		public static void ReadStandardInput() {
			Thread reader = new Thread(() => {
				string line;
				while ((line = Console.ReadLine()) != null)
					lines.Enqueue(line);
				inputEnded = true;
			});
			reader.IsBackground = true;
			reader.Start();
		}

		/// <summary>Takes the keys that are down in this update.</summary>
		public static void Update() {
			while (updates.Count == 0 && lines.TryDequeue(out string line))
				parse(line);
			if (updates.Count == 0 && inputEnded && lines.IsEmpty)
				Core.Shutdown();
			before = down;
			down = updates.Count > 0 ? updates.Dequeue() : new Key[0];
		}

		static void parse(string line) {
			string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				return;
			int count = 1;
			Key[] keys = new Key[0];
			bool good;
			if (words[0] == "wait")
				good = words.Length == 2 && int.TryParse(words[1], out count);
			else if (words[0] == "hold")
				good = words.Length == 3 && int.TryParse(words[2], out count) && keysOf(words[1], out keys);
			else
				good = words.Length == 1 && keysOf(words[0], out keys);
			if (!good) {
				Console.Error.WriteLine("Unknown input skipped: " + line);
				return;
			}
			for (int i = 0; i < count; i++)
				updates.Enqueue(keys);
			for (int i = 0; i < gap; i++)
				updates.Enqueue(new Key[0]);
		}

		static bool keysOf(string word, out Key[] keys) {
			List<Key> found = new List<Key>();
			foreach (string name in word.Split('+')) {
				if (name.Length == 0 || char.IsDigit(name[0]) || !Enum.TryParse(name, true, out Key key))
					break;
				found.Add(key);
			}
			keys = found.ToArray();
			return found.Count == word.Split('+').Length;
		}

		/// <summary>True when any of the keys went down in this update.</summary>
		public static bool Pressed(params Key[] keys) {
			return Pressed((IEnumerable<Key>)keys);
		}

		public static bool Pressed(IEnumerable<Key> keys) {
			return keys.Any(key => down.Contains(key) && !before.Contains(key));
		}

		/// <summary>True when any of the keys is down.</summary>
		public static bool Held(params Key[] keys) {
			return Held((IEnumerable<Key>)keys);
		}

		public static bool Held(IEnumerable<Key> keys) {
			return keys.Any(key => down.Contains(key));
		}

	}

	public class Gamepad {

		public static Gamepad Any { get; } = new Gamepad();

		public static Gamepad One { get; } = new Gamepad();

		public bool PressedUp { get { return false; } }
		public bool PressedDown { get { return false; } }
		public bool PressedLeft { get { return false; } }
		public bool PressedRight { get { return false; } }
		public bool HeldUp { get { return false; } }
		public bool HeldDown { get { return false; } }
		public bool HeldLeft { get { return false; } }
		public bool HeldRight { get { return false; } }

		public bool Pressed(params Button[] buttons) {
			return false;
		}

		public bool Held(params Button[] buttons) {
			return false;
		}

	}

}
