/*
 * Runs a queue of directions one at a time, and constructing a direction adds it to the queue.
 * When idle with a non-empty queue, Play marks the script running, opens the current state's scene
 * or readout and performs the first direction. Each direction then calls Next itself or sets
 * ResumeIn. Next on an empty queue calls End, which clears IsRunning and runs the current state's
 * end hook. Init must run before any Add.
 */
using System.Collections.Generic;
using CalveVan.Emulation;
using CalveVan.Audio;
using CalveVan.BattleSystem;
using CalveVan.Menus;

namespace CalveVan.Scripting
{
	public static class Script
	{
		static List<IDirection> script;
		public static bool IsRunning;
		public static int ResumeIn;

		public static void Init()
		{
			script = new List<IDirection>(512);
		}
		public static void Play()
		{
			if (!IsRunning)
			{
				if (script.Count > 0)
				{
					IsRunning = true;
					if (VisionRiders.OFE.AppState.Current == Game.AreaMap)
					{
						Game.AreaMap.BeginScene();
					}
					else if (VisionRiders.OFE.AppState.Current == Game.StatusMenu)
					{
						Game.StatusMenu.Readout.Open();
					}
					else if (VisionRiders.OFE.AppState.Current is Battle)
					{
						(VisionRiders.OFE.AppState.Current as Battle).Readout.Open();
					}
					// In the PreRoundScripts battle state, Play only opens the readout and leaves
					// the first Next to another caller.
					if (!(VisionRiders.OFE.AppState.Current is Battle) || (VisionRiders.OFE.AppState.Current as Battle).State != Battle.Doing.PreRoundScripts)
					{
						Script.Next();
					}
				}
			}
		}
		public static void End()
		{
			IsRunning = false;
			if (VisionRiders.OFE.AppState.Current == Game.AreaMap)
			{
				Game.AreaMap.EndScene();
			}
			else if (VisionRiders.OFE.AppState.Current == Game.StatusMenu)
			{
				Game.StatusMenu.Readout.Clear();
				Game.StatusMenu.Readout.Close();
			}
			else if (VisionRiders.OFE.AppState.Current is Battle)
			{
				// The battle advances only after its readout has finished scrolling.
				if ((VisionRiders.OFE.AppState.Current as Battle).Readout.IsFinishedScrolling)
				{
					(VisionRiders.OFE.AppState.Current as Battle).Advance();
				}
			}
		}
		public static void Flush()
		{
			// End runs its state hooks even when no script was running.
			Script.End();
			script.Clear();
		}
		public static IDirection Last
		{
			 get
			{
				if (script.Count > 0)
				{
					return script[script.Count - 1];
				}
				return null;
			}
		}

		public static void Add(params IDirection[] directions)
		{
			foreach (IDirection direction in directions)
			{
				script.Add(direction);
			}
		}
		public static void Next()
		{
			if (script.Count > 0)
			{
				var nextDirection = script[0];
				// The entry is removed before Perform, so a direction that calls Next at once, as
				// SFX does, is followed by the next entry instead of repeating.
				script.RemoveAt(0);
				nextDirection.Perform();
			}
			else
			{
				Script.End();
			}
		}
		/// <summary>
		/// ResumeIn counts frames down; Next fires when it reads 1, so a value of 3 resumes on the
		/// first frame plus two more. Zero means idle. A delay that the next direction sets is
		/// left whole.
		/// </summary>
		public static void CheckForResume()
		{
			if (ResumeIn == 1)
			{
				ResumeIn = 0;
				Script.Next();
			}
			else if (ResumeIn > 0)
			{
				ResumeIn--;
			}
		}
		public static bool IsWaitingForResume
		{ get {
				if (ResumeIn > 0)
				{
					return true;
				}
				return false;
			}
		}
	}
}
