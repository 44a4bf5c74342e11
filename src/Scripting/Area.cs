using System;
using CalveVan.Emulation;
using VisionRiders.OFE;
using CalveVan.Maps;
using CalveVan.BattleSystem;
using CalveVan.Characters;
using CalveVan.Audio;
using System.Collections.Generic;

namespace CalveVan.Scripting
{
	/// <summary>
	/// Script tools for map areas
	/// </summary>
	public static partial class AreaScript
	{
		#region Scripting Methods

		/// <summary>
		/// Says a line
		/// </summary>
		/// <param name="handle">Handle of the line to say</param>
		private static void line(string handle)
		{
			// Pass it through
			new Line(Program.Strings.Get(handle, parent, "Scenes"));
		}

		/// <summary>
		/// Plays a scripted sequence
		/// </summary>
		private static void play()
		{
			// Starts the directions queued so far; the boss scripts queue their lines and battles
			// first and call this last.
			Script.Play();
		}

		/// <summary>
		/// Face a different direction
		/// </summary>
		/// <param name="facing">Facing constant to face</param>
		private static void face(int facing)
		{
			// Execute this code as a method call
			new MethodCall(() => { Party.Facing = facing; });
		}

		/// <summary>
		/// Starts an event mini-boss
		/// </summary>
		/// <param name="x">X location</param>
		/// <param name="y">Y location</param>
		/// <param name="bossSwitch">Name of boss switch</param>
		/// <param name="enemies">Enemy types</param>
		private static void miniBoss(int x, int y, string bossSwitch,
			params EnemyType[] enemies) { miniBoss(0, x, y, bossSwitch, enemies); }

		/// <summary>
		/// Starts an event mini-boss
		/// </summary>
		/// <param name="index">NPC slot</param>
		/// <param name="x">X location</param>
		/// <param name="y">Y location</param>
		/// <param name="bossSwitch">Name of boss switch</param>
		/// <param name="enemies">Enemy types</param>
		private static void miniBoss(int index, int x, int y, string bossSwitch,
			params EnemyType[] enemies)
		{
			// If the boss switch is off
			if (!Switch.Check(bossSwitch))
			{
				// Show the boss
				new NPC(index, x, y, null, NPC.Spirit, true);

				// Script the boss
				NPC.SetScript(index,
					delegate
					{
						// Get slot
						int slot = index;

						// Set parent
						parent = "Misc";

						// Challenge
						line("MiniBoss10");
						// The win handler queues its own line, clear and switch throw, then calls
						// play again to run those newly queued directions.
						new ScriptedBattle(8, true,
							// Win
							delegate
							{
								// Seem impressed
								line("MiniBoss20");

								// Remove boss
								NPC.Clear(slot);

								// Throw switch
								Switch.Throw(bossSwitch);

								// Play
								play();
							}, null,
							// Enemies
							enemies);
						
						// Play
						play();
					});
			}
		}

		/// <summary>
		/// Starts an event mini-boss
		/// </summary>
		/// <param name="x">X location</param>
		/// <param name="y">Y location</param>
		/// <param name="bossSwitch">Name of boss switch</param>
		/// <param name="enemies">Enemy types</param>
		private static void mimic(int x, int y, string bossSwitch,
			params EnemyType[] enemies)
		{
			// If the boss switch is off
			if (!Switch.Check(bossSwitch))
			{
				// Show the boss
				new NPC(0, x, y, null, NPC.Chest, true);

				// Script the boss
				NPC.SetScript(0,
					delegate
					{
						// Get slot
						int slot = 0;

						// Set parent
						parent = "Misc";

						// Challenge
						line("Fake10");
						// Wrapped in a MethodCall so the battle record count and the battle start
						// only when the script reaches this step, after the challenge line is
						// shown.
						new MethodCall(() =>
						{
							// Count battle
							Game.Records.Battles++;

							// Make regular battle
							new Battle(true, enemies)
							{
								// Set the battle music
								MusicTrack = 4,

								// At win
								OnWin =
								delegate
								{
									// Remove boss
									NPC.Clear(slot);

									// Throw switch
									Switch.Throw(bossSwitch);

									// Play
									play();
								}
							}.Set();
						});
						
						// Play
						play();
					});
			}
		}

		/// <summary>
		/// Always records the track on the area map; playback restarts only when the track differs
		/// from the most recent one and that one is not 5, 12 or 13.
		/// </summary>
		private static void setMusic(int track)
		{
			// Compared against the last track that played.
			if (Music.TrackMostRecentlyPlayed != track &&
				Music.TrackMostRecentlyPlayed != 5 &&
				Music.TrackMostRecentlyPlayed != 12 &&
				Music.TrackMostRecentlyPlayed != 13)
			{
				// Playback comes before recording the track, and only in this branch; the else
				// branch records it without restarting.
				Music.Play(track);
				// Plays the track and then records it on the area map.
				Game.AreaMap.SetMusic(track);
			}
			else Game.AreaMap.SetMusic(track);
		}

		#endregion
	}

	/// <summary>
	/// Plays a short music sequence
	/// </summary>
	public struct Cue : IDirection
	{
		#region Fields

		/// <summary>
		/// Track to play
		/// </summary>
		public int Track;

		#endregion

		#region Constructor

		/// <summary>
		/// Constructs an instance of a cue
		/// </summary>
		/// <param name="track">Track to play</param>
		public Cue(int track)
		{
			// Set the variables
			Track = track;

			// Register it
			Script.Add(this);
		}

		#endregion

		#region Perform

		/// <summary>
		/// Starts playback and moves straight on, so the script does not wait for the track to
		/// finish.
		/// </summary>
		public void Perform()
		{
			// Play track
			Music.Play(Track);

			// Go to next IDirection
			Script.Next();
		}

		#endregion
	}

	/// <summary>
	/// Halts the event until an outside Play method is
	/// called
	/// </summary>
	internal class Halter : IDirection
	{
		#region Constructor

		/// <summary>
		/// Registering it without calling Script.Next in Perform stops the script at this point
		/// until Play is called from outside.
		/// </summary>
		public Halter()
		{
			Script.Add(this);
		}

		#endregion

		#region Perform

		/// <summary>
		/// Deliberately empty so the script stays halted here.
		/// </summary>
		public void Perform()
		{

		}

		#endregion
	}

	/// <summary>
	/// Says a line in a script
	/// </summary>
	public struct Line : IDirection
	{
		#region Fields

		/// <summary>
		/// Line to say
		/// </summary>
		public string Text;
		
		#endregion

		#region Constructor

		/// <summary>
		/// Constructs an instance of a line
		/// </summary>
		/// <param name="line">Line to say</param>
		public Line(string line)
		{
			// Set the variables
			Text = line;
			// Placeholders are replaced when the line is built, not when it is shown, so a name
			// changed in between is not reflected.
			Text = Text.Replace("$HERO$", Character.Hero.Name).Replace(
				"$GIRL$", Character.Girl.Name).Replace("$ALLY$",
				Character.Ally.Name).Replace("$BOYFRIEND$",
				Character.Boyfriend.Name).Replace("$LEADER$", Party.Leader.Name);

			// Register it
			Script.Add(this);
		}
		
		#endregion

		#region Perform

		/// <summary>
		/// Says the line
		/// </summary>
		public void Perform()
		{
			// Switch by current app state
			if (Game.AreaMap == AppState.Current)
			{
				// Say it in the readout
				Game.AreaMap.Readout.LogBreak();
				// The text only waits in the queue; it appears once the readout's Update shows it
				// at full height.
				Game.AreaMap.Readout.Queue(Text);
			}
			else if (AppState.Current is Maps.VisitLocation)
			{
				// Say it in the location readout
				Maps.VisitLocation locMap =
					(Maps.VisitLocation)AppState.Current;
				// A location map uses its own readout, so the break and the text go there rather
				// than to the area map.
				locMap.Readout.LogBreak();
				locMap.Readout.Queue(Text);
			}
			else if (AppState.Current is BattleSystem.Battle)
			{
				// Say it in the battle log
				BattleSystem.Battle battle =
					(BattleSystem.Battle)AppState.Current;
				// During a battle the line goes to the battle's readout.
				battle.Readout.LogBreak();
				battle.Readout.Queue(Text);
			}
			else if (AppState.Current == Game.StatusMenu)
			{
				// Say it in the status log
				Game.StatusMenu.Readout.LogBreak();
				// In any state other than these four the line is not shown, and Perform never
				// calls Script.Next, so the script waits here.
				Game.StatusMenu.Readout.Queue(Text);
			}
		}
		
		#endregion
	}

	/// <summary>
	/// Breaks up the log so you don't scroll back into the last
	/// thing that was said
	/// </summary>
	public class LineBreak : IDirection
	{
		#region Constructor

		/// <summary>
		/// Constructs an instance
		/// </summary>
		public LineBreak()
		{
			// Register it
			Script.Add(this);
		}
		
		#endregion

		#region Perform

		/// <summary>
		/// Breaks the log only on the area map or a location map; in other states it just moves to
		/// the next direction.
		/// </summary>
		public void Perform()
		{
			// Switch by app state
			if (AppState.Current == Game.AreaMap)
			{
				// Break the readout
				Game.AreaMap.Readout.LogBreak();
			}
			else if (AppState.Current is Maps.VisitLocation)
			{
				// Break their readout
				((Maps.VisitLocation)AppState.Current).Readout.LogBreak();
			}

			// Go to the next one
			Script.Next();
		}
		
		#endregion
	}

	/// <summary>
	/// Executes an arbitrary method
	/// </summary>
	public struct MethodCall : IDirection
	{
		#region Fields

		/// <summary>
		/// Method to call
		/// </summary>
		public Action Method;

		#endregion

		#region Constructor

		/// <summary>
		/// Constructs an instance of a method call script object
		/// </summary>
		/// <param name="method">Method to call</param>
		public MethodCall(Action method)
		{
			// Set its value
			Method = method;

			// Register it
			Script.Add(this);
		}
		
		#endregion

		#region Perform

		/// <summary>
		/// A null Method is skipped, yet the script still moves on to the next direction.
		/// </summary>
		public void Perform()
		{
			// Execute the method
			if (Method != null) Method();

			// Next
			Script.Next();
		}
		
		#endregion
	}
	
	/// <summary>
	/// Readout that appears at the bottom of a map screen
	/// </summary>
	public class Readout
	{
		#region Readout Lines

		/// <summary>
		/// Lines said
		/// </summary>
		private List<string> log;
		/// <summary>
		/// Lines to be said
		/// </summary>
		private Queue<string> queue;

		#endregion

		#region Properties

		/// <summary>
		/// Row the readout is on
		/// </summary>
		public int Y { get; set; }

		#endregion

		#region Opening and Closing

		/// <summary>
		/// The target state; the drawn height catches up with it over later updates.
		/// </summary>
		private bool isSupposedToBeOpen;
		/// <summary>
		/// Height runs from 1 (closed) to 9 (fully open) in odd steps of 2: 1, 3, 5, 7, 9.
		/// </summary>
		private int readoutHeight = 1;

		#endregion

		#region Settings

		/// <summary>
		/// How far in the second rows
		/// are indented
		/// </summary>
		public int Indent;

		/// <summary>
		/// How fast the readout types out
		/// </summary>
		public int Speed;

		#endregion

		#region Constructor

		/// <summary>
		/// Constructs the type
		/// </summary>
		/// <param name="y">Row the readout is on</param>
		public Readout(int y)
		{
			// Set the variables
			Y = y;
			// Two characters are revealed per update, so a 26-character line takes 13 updates to
			// finish.
			Speed = 2;
			// The log keeps at most 7 lines; logLine drops the oldest before adding an eighth.
			log = new List<string>(7);
			queue = new Queue<string>(12);
		}
		
		#endregion

		#region Functionality

		#region Log and Queue

		/// <summary>
		/// Whether the readout is empty
		/// </summary>
		public bool IsEmpty
		{
			// True only when nothing has been logged and nothing is waiting; a readout holding
			// only blank break lines still counts as not empty.
			get
			{
				// Return trus if empty
				if (log.Count == 0 && queue.Count == 0) return true;
				else return false;
			}
		}

		/// <summary>
		/// Logs a line at the bottom of the readout
		/// </summary>
		/// <param name="text">Text to log</param>
		private void logLine(string text)
		{
			// If there are more than the maximum number of lines
			if (log.Count >= 7)
			{
				// Knock one off the top
				log.RemoveAt(0);
			}

			// Add the line
			log.Add(text);

			// Reset scroll
			lineScroll = 0;
		}

		/// <summary>
		/// Add a break between dialogues so the text doesn't
		/// scroll into the previous dialogue
		/// </summary>
		public void LogBreak()
		{
			// If the log has lines in it
			if (log.Count > 0 || queue.Count > 0)
			{
				// Add a blank line
				Queue(string.Empty.PadLeft(6));
			}
		}

		/// <summary>
		/// Blank lines skip the indent so break lines keep their own width; other lines have
		/// leading spaces replaced by exactly Indent spaces.
		/// </summary>
		private void enqueue(string text, bool indent)
		{
			// If it's not a line break
			if (!string.IsNullOrWhiteSpace(text))
			{
				// Indent it
				queue.Enqueue(indent ? "".PadLeft(Indent) +
					text.TrimStart() : text);
			}
			else queue.Enqueue(text);
		}

		/// <summary>
		/// Writes a line to the readout; it must be logged to
		/// actually show
		/// </summary>
		/// <param name="text">Text to log. Can contain newlines, which will
		/// be ignored. A string containing only newlines will work.</param>
		public void Queue(string text)
		{
			// A blank or whitespace-only string of at most 28 characters is queued as is, so the
			// six-space break from LogBreak survives as an empty row instead of being split.
			string[] lines;
			// If there are no newlines or it's only a line break
			if (string.IsNullOrWhiteSpace(text) && text.Length <= 28)
			{
				// Null text would throw on text.Length here; callers must pass a string.
				lines = new[] { text };
			}
			else lines = BreakUpLine(text, 26, Indent);

			// Convert back and add indent
			for (int i = 0; i < lines.Length; i++)
			{
				// First one doesn't get an indent
				if (i == 0) enqueue(lines[i], false);
				// the others do
				else enqueue(lines[i], true);
			}
		}

		/// <summary>
		/// Breaks up lines of dialogue so they fit within a width.
		/// Will remove new lines before and after the first \n,
		/// keeping them only between 2 or more. Also contains a
		/// bug where trailing whitespace on the first line is
		/// preserved, but on subsequent ones it's lost, because
		/// the on-screen width limit is exceeded, so it breaks
		/// it into the next array slot there.
		/// </summary>
		/// <param name="text">Text to break up into lines</param>
		/// <param name="width">Max length of a line</param>
		/// <param name="indentBy">Minimum space a based on
		/// indent. Only used when escaped.</param>
		/// <returns>The broken lines</returns>
		public static string[] BreakUpLine(string text, int width, int indentBy = 0)
		{
			// Whether the lines should be indented
			bool indent = false;
			// Hold the output here for convenience
			var output = new List<string>();
			// Castoffs called by spaces
			string castoff = string.Empty;
			// Words; if one gets too long it gets passed to the
			// next line by itself
			string word = string.Empty;

			// Go throug hthe text
			for (int i = 0; i <= text.Length; )
			{
				// If we've hit a space or the end
				if (i == text.Length || text[i] == ' ')
				{
					// Check if castoff + word is more than the 
					// maximum. It accounts for indent if it's
					// escaped
					if ((!indent && (castoff + word).Length > width) ||
						(indent && (castoff + word).TrimStart().Length >
						width - indentBy))
					{
						// Add castoff as its own line
						output.Add(castoff);
						// Once a line has been emitted, every later fit test subtracts indentBy
						// from the width, matching the indent later lines get when queued.
						indent = true;
						// If word is more than 28, give it its own line
						if (word.Length > 28)
						{
							// A word longer than 28 goes out whole on its own line, so it can be
							// wider than the box; the extra i++ skips the space that ended it.
							output.Add(word);
							// Both buffers are cleared after an overlong word so the next word
							// starts a fresh line.
							castoff = string.Empty;
							word = string.Empty;
							// Add a space to the next one
							i++;
						}
						else
						{
							// If it's the end, the last word is a line
							if (i == text.Length)
							{
								// Add the word
								output.Add(word);
								// Stop looping
								break;
							}
							// Otherwise, the castoff is this word
							castoff = word;
							// Word is a space
							word = text[i].ToString();
							// Advance to the next letter
							i++;
						}
					}
					else
					{
						// If it's the end, the last word is still part
						// of the line
						if (i == text.Length)
						{
							// Add the word
							output.Add(castoff + word);
							// At the end of text a remaining castoff plus word that fits is
							// emitted as one final line and the loop stops, since index
							// text.Length has no character to read.
							indent = true;
							// Stop looping
							break;
						}
						// Otherwise, just add word to castoff and keep going
						castoff += word;
						// Set new word to space
						word = text[i].ToString();
						// Advance to the next letter
						i++;
					}
				}
				// If it's a carriage return, skip
				else if (text[i] == '\r') i++;
				// If it's a newline
				else if (text[i] == '\n')
				{
					// Check castoff + word against maximum
					// Account for indents if escaped
					if ((!indent && (castoff + word).Length > width) ||
						(indent && (castoff + word).TrimStart().Length
						> width - indentBy))
					{
						// Add both as their own line
						output.Add(castoff); output.Add(word);
					}
					else
					{
						// Add them as one long line
						output.Add(castoff + word);
					}

					// Reset castoff and word
					castoff = string.Empty; word = string.Empty;
					// Set to indent next line
					indent = true;
					// Move to the next letter
					i++;
				}
				// Otherwise, add the letter
				else
				{
					// Add to word
					word += text[i];
					// Go to the next letter
					i++;
				}
			}

			// Trim all lines after the first
			for (int i = 1; i < output.Count; i++)
			{
				// Lines after the first are left-trimmed here, so the leading space carried over
				// from the split is dropped and the indent is added later by enqueue instead.
				output[i] = output[i].TrimStart();
			}

			// Convert output to an array and return
			return output.ToArray();
		}

		/// <summary>
		/// Clears the readout entirely
		/// </summary>
		public void Clear()
		{
			// Clear both lists
			log.Clear(); queue.Clear();
		}

		#endregion

		#region Movement and Showing

		/// <summary>
		/// Whether scrolling has finished; this is registered
		/// as being true if the queue is empty no matter where the
		/// scroll is
		/// </summary>
		public bool IsFinishedScrolling
		{
			// A finished last line with an empty queue reads as finished even while the box is
			// still opening or closing.
			get
			{
				// Return false if the queue has items in it
				if (queue.Count > 0) return false;
				// Or if the log is not at its end
				if (log.Count > 0 && lineScroll < log[log.Count - 1].Length)
					return false;
				// True when the queue is empty and the last line has been fully revealed.
				return true;
			}
		}

		/// <summary>
		/// Skips the rest of the scrolling, finishing it faster
		/// </summary>
		public void FinishScrolling()
		{
			// Jump queued lines to the log
			while (queue.Count > 0)
			{
				// Moves every queued line into the log; with more than 7, only the last 7 are
				// kept.
				logLine(queue.Dequeue());
			}

			// If there are lines in the log
			if (log.Count > 0)
			{
				// Be sure the line scroll is all the way at the end
				lineScroll = log[log.Count - 1].Length;
			}
		}

		/// <summary>
		/// Opens the readout
		/// </summary>
		public void Open()
		{
			// Open it
			isSupposedToBeOpen = true;
		}

		/// <summary>
		/// Closes the readout
		/// </summary>
		public void Close()
		{
			// Close it
			isSupposedToBeOpen = false;
		}

		/// <summary>
		/// Instantly opens the readout
		/// </summary>
		public void SnapOpen()
		{
			// Normal open
			Open();

			// Make readout height like it's already open
			readoutHeight = 9;
		}

		/// <summary>
		/// Instantly closes the readout
		/// </summary>
		public void SnapClosed()
		{
			// Normal close
			Close();

			// Make readout height like it's closed
			readoutHeight = 1;
		}

		/// <summary>
		/// Whether it's open
		/// </summary>
		public bool IsOpen
		{
			// Counts as open while still shrinking toward height 1, so a box being closed stays
			// open until the animation ends.
			get
			{
				// Return true if supposed to be open or has a 
				// height greather than 1
				if (isSupposedToBeOpen || readoutHeight > 1) return true;
				// False only once the target is closed and the height has reached 1.
				return false;
			}
		}

		/// <summary>
		/// Whether it's closing
		/// </summary>
		public bool IsClosing
		{
			// Closing means the target is closed but the height has not yet reached 1.
			get
			{
				// Return if open but shouldn't be
				if (!isSupposedToBeOpen && IsOpen) return true;
				// False while opening, fully open or fully closed.
				return false;
			}
		}

		/// <summary>
		/// Whether it's opening
		/// </summary>
		public bool IsOpening
		{
			// Opening means the target is open but the height is still below 9.
			get
			{
				// Return if supposed to be pen but not fully open
				if (isSupposedToBeOpen && readoutHeight < 9)
					return true;
				// False once the height reaches 9 or the target is closed.
				return false;
			}
		}

		#endregion

		#region Update

		#region Scroll

		/// <summary>
		/// Characters of the newest log line revealed so far; logLine resets it to 0 and it never
		/// passes that line's length.
		/// </summary>
		private int lineScroll;

		#endregion

		/// <summary>
		/// Updates the readout
		/// </summary>
		public void Update()
		{
			// Open up two rows every 2 frames if supposed to be
			// open
			if (isSupposedToBeOpen)
			{
				// If it's not open all the way
				if (readoutHeight < 9)
				{
					// If it's been 2 frames
					if (Game.Timer % 2 == 0)
					{
						// Increase by 2
						readoutHeight += 2;
					}
				}
			}
			else
			{
				// If it's been 2 frames
				if (Game.Timer % 2 == 0)
				{
					// If it's not closed completely
					if (readoutHeight > 1)
					{
						// Decrease by 2
						readoutHeight -= 2;
					}
					// Otherwise keep it at 1
					else readoutHeight = 1;
				}
			}

			// At 3 rows, draw a window
			if (readoutHeight >= 3)
			{
				// Draw the readout window
				Emulator.Window(2, Y + 4 - readoutHeight / 2, 28,
					readoutHeight);
			}

			// At 9 rows, allow text to appear
			if (readoutHeight >= 9)
			{
				// Make sure readoutHeight is all the way down
				readoutHeight = 9;

				// If the queue has lines
				if (queue.Count > 0)
				{
					// If the log is empty
					if (log.Count == 0 || lineScroll >= log[log.Count - 1].Length)
					{
						// Log the first item in the queue
						logLine(queue.Dequeue());
					}
				}

				// If the log has lines in it
				if (log.Count > 0)
				{
					// Increase its line scroll
					if (lineScroll < log[log.Count - 1].Length)
						lineScroll += Speed;

					// Cap linescroll
					if (lineScroll >= log[log.Count - 1].Length)
						lineScroll = log[log.Count - 1].Length;

					// Go through the lines that are finished
					// already
					int i = 0;
					// Every logged line but the last prints in full, one row per entry below Y;
					// after the loop i is log.Count - 1, so the last line prints only its first
					// lineScroll characters.
					for (; i < log.Count - 1; i++)
					{
						// Show the log's line
						Emulator.Print(3, Y + 1 + i, log[i]);
					}

					// Show the last one, but only the part that has
					// scrolled by
					Emulator.Print(3, Y + 1 + i, log[i]
						.Substring(0, lineScroll));
				}
			}
		}

		#endregion
		#endregion
	}
}
