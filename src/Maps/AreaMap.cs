/*
 * Runs the overhead exploration state. Each frame it reads movement and button input and walks the
 * party's pixel position toward its tile position. When the party stops on a tile, it warps, runs
 * a tile script, scrolls to a neighbouring sector of the world grid, or counts down toward a
 * random encounter. ChangeMap loads a sector's map, music and area script together, and starts a
 * short blank period during which Update only counts down before redrawing. An encounter shows an
 * arrow over the party and gives the player a random number of frames to accept it with Select; if
 * the time runs out, a normal encounter lapses and an urgent one becomes an ambush only when
 * battle is forced. While the readout is open or a script runs, input advances or finishes the
 * scrolling text instead of moving the party.
 */
using System;
using VisionRiders.OFE;
using VisionRiders.OFE.Audio;
using VisionRiders.OFE.Graphics;
using VisionRiders.OFE.Input;
using CalveVan.Audio;
using CalveVan.BattleSystem;
using CalveVan.Characters;
using CalveVan.Emulation;
using CalveVan.Extras;
using CalveVan.Items;
using CalveVan.Menus;
using CalveVan.Scripting;

namespace CalveVan.Maps
{
    public class AreaMap : AppState
    {
        // Derived from map data but can be overridden by script

        public bool ForceTop;      // Force the readout to the top of the screen
        public bool ForceBottom;   // Force the readout to the bottom of the screen
                
        /// <summary>
        /// Horizontal sector index used for wrapping: leaving sector column 0 westward lands here,
        /// and leaving this column eastward returns to column 0. This only happens on rows up to
        /// worldMapHeight; for example, sector (0,4) leads west to (11,4).
        /// </summary>
        private int wrapAt = 11; // World map column to wrap around to
        /// <summary>
        /// The test against this value is &lt;=, so row 11 itself still wraps.
        /// </summary>
        private int worldMapHeight = 11; // Below this row the map does not wrap

        /// <summary>
        /// ChangeMap reads this flag and skips SetMusic while it is set. Setup sets it when the
        /// previous state is StatusMenu and clears it at the end of Setup, so it covers only that
        /// one ChangeMap call.
        /// </summary>
        private bool comingBackFromStatusMenu; // set while returning from the status menu.
                                               // We'd prefer our music track not to change when only the map graphics do.
        private TimeSpan musicLeftOffAt;       // allow tracks to resume exactly              
        private Map map;                   // the current map for display
        /// <summary>
        /// Each Setup sets this, and controls clears it once Cancel is released. A Cancel still
        /// held from the previous screen therefore does not fast-forward text, though Select always
        /// advances.
        /// </summary>
        private bool ignoreSkip;           // when readout first appears, don't skip it no matter what
        private int playerFrame;           // for player animation cycle
        /// <summary>
        /// Tiles are 16 pixels, so one step takes 16 calls of UpdateGraphics.
        /// </summary>
        private const int playerSpeed = 1; // pixels/frame
        /// <summary>
        /// Holds Party.IsMoving from the previous Update; the change from true to false marks
        /// arrival on a tile and triggers EnterTile once.
        /// </summary>
        private bool wasMoving;            // to handle the tile entry reading
        /// <summary>
        /// While above zero, Update does nothing but count down. ChangeMap sets it to 8 only when
        /// it is zero, so a longer value from BlankFor is kept.
        /// </summary>
        private int blankTimer;            // flash the screen after entering a new map
        /// <summary>
        /// Counted down once per Update after any blank period; when it reaches zero, a pending
        /// encounter is resolved and cleared. generateEncounter fills it from a range chosen by
        /// difficulty.
        /// </summary>
        private int framesToReact;         // for encounters

        #region Properties

        /// <summary>
        /// When false, UpdateGraphics clears sprite 1 every frame.
        /// </summary>
        public bool DisplayParty;                                  // OAM[1] shows player or not
        public Encounter CurrentEncounter;  // The encounter currently indicated, if any
        public Readout Readout { get; set; }   // An area map has to have one for displaying any scrolling text

        #endregion

        #region Creation

        /// <summary>
        /// The readout is created once and kept across visits; InitialSet and Setup clear or reopen
        /// it rather than replacing it.
        /// </summary>
        public AreaMap()
        {
            Readout = new Readout(1);
            Readout.Indent = 1;
        }
       
        /// <summary>
        /// Entry point for a fresh arrival: it discards text and any pending script, rewinds music
        /// so the area track starts from zero, and sets a 24-frame blank. BlankFor calls ChangeMap
        /// only if this state is already current; Setup then sees the non-zero timer and preserves
        /// it across its own ChangeMap.
        /// </summary>
        public void InitialSet()
        {
            Readout.Clear();
            Readout.SnapClosed();
            Script.Flush();

            RewindMusic();
            BlankFor(24);
            Set();                       // calls Setup
            
            // This call comes after Set, so the saved slot's track is the last one requested.
            Music.Play(Game.SaveSlot.Music);
        }

        #endregion

        #region Setup and Close

        protected override void Setup()
        {
            base.Setup();

            if (Previous is StatusMenu)
            {
                comingBackFromStatusMenu = true;
            }

            ignoreSkip = true;
            Game.ResetAnimationTimer();

            // A running script that still has text keeps its readout open; otherwise leftover text
            // is discarded so it does not reappear.
            if (Script.IsRunning && !Readout.IsEmpty)
            {
                Readout.Open(); 
            }
            else 
            {
                Readout.Clear();
                Readout.SnapClosed();
            }

            ClearEncounters(); // Clear regardless of who we're coming back from

            // Nothing has been played yet
            if (Music.TrackMostRecentlyPlayed == -1)
            {
                // This resumes AreaTrack from the saved position. ChangeMap below has not yet run,
                // so AreaTrack still holds the last sector's track.
                ResumeMusic();
            }

            // A zero timer means no blank is pending, so the sector is loaded and drawn at once
            // with a standing player sprite. ChangeMap would start an 8-frame blank here, and the
            // next step cancels it.
            if (blankTimer == 0)
            {
                ChangeMap();
                blankTimer = 0; // We want the next step to display immediately
                map.Display();
                // Sprite 1 is the player; Sprite[0,0] is the first south-facing frame in
                // UpdateGraphics' table.
                Emulator.SetSprite(1, Party.Sprite[0, 0], Flip.None);
                UpdateGraphics();
            }
            else
            {
                // If we came from the map, immediately returning to the map will have our blankTimer set to a non-zero value.
                // If we change the map before exiting, it will prematurely zero-out that timer and we will see a glitchy 
                // display for a frame. Hence, keep track of and restore the current value.
                int keptBlankTimer = blankTimer;
                ChangeMap();
                blankTimer = keptBlankTimer;
            }

            comingBackFromStatusMenu = false; // can go back to loading the music if this flag was set.
        }

        /// <summary>
        /// The saved position is later used with AreaTrack, so it is not recorded while track 5 or
        /// 12 is playing. All sprites are then removed.
        /// </summary>
        protected override void Close()
        {
            base.Close();
            if (Music.TrackPlaying != 5 && Music.TrackPlaying != 12)
            {
                musicLeftOffAt = Music.Position;
            }
            Emulator.ClearAllSprites();  // Clear all arrows, player sprite, etc from the screen
        }

        #endregion

        #region Game Loop

        /// <summary>
        /// The actions that are cycled every frame.
        /// </summary>
        public override void Update(float seconds)
        {
            // The order of steps matters: the blank countdown comes first, then music, readout,
            // the encounter timer and tile arrival. Input and drawing come last, and only when no
            // other state is on top.
            base.Update(seconds);

            // During a blank nothing else runs, and the frame on which the timer reaches zero
            // draws the map and sprites. For example, BlankFor(24) gives 23 idle frames and a draw
            // on the 24th.
            if (blankTimer > 0)
            {
                blankTimer--;

                if (blankTimer == 0)
                {
                    map.Display();
                    UpdateGraphics();
                }

                return;
            }

            CheckMusic();

            // Text queued by a script opens the readout on its own.
            if (!Readout.IsEmpty)
            {
                Readout.Open();
            }

            if (!Readout.IsOpen)
            {
                // Map scripts may set these, but once the readout is closed we want this to be closed too.
                ForceTop = false;
                ForceBottom = false;
            }

            // The encounter stays live while the counter runs. At zero, a normal encounter simply
            // lapses, and an urgent one starts an ambush only if Battle.IsForced.
            if (framesToReact > 0)
            {
                framesToReact--;
            }
            else if (CurrentEncounter != Encounter.None)
            {
                if (CurrentEncounter == Encounter.Urgent && Battle.IsForced) 
                {
                    InitBattle(true);
                }
                ClearEncounters();
            }

            // && binds tighter than ||, so this runs on the frame the party stops after moving, or
            // whenever a battle began mid-step. EnterTile clears that flag, so the second case
            // fires only once.
            if (!Party.IsMoving && wasMoving || Party.BattleStartedWhileMoving) // whole party is done walking
            {
                EnterTile();
            }
            
            // EnterTile may have loaded a new sector through ChangeMap, which starts a blank; the
            // rest is skipped so nothing is drawn before it ends.
            if (blankTimer > 0)
            {
                return; 
            }

            // This is recorded after EnterTile so that a stop is seen only once.
            wasMoving = Party.IsMoving;

            if (Current == this)           // not covered up by something else
            {
                // Only one of these runs per frame: a script waiting to resume first, then queued
                // achievement notices when idle, otherwise input.
                if (Script.IsWaitingForResume)
                {
                    Script.CheckForResume();
                }
                else if (!Readout.IsOpen && !Party.IsMoving && Achievements.NotificationQueue.Count > 0) 
                {
                    Achievements.NotifyPlayer();
                }
                else
                {
                    controls();
                }

                // Checked again because controls may have set another state, such as a menu,
                // battle or editor, or started a blank.
                if (this == Current && blankTimer <= 0)
                {
                    UpdateGraphics();
                }
            }
        }

        /// <summary>
        /// Called when the party lands on a tile, and directly by controls when it pushes against a
        /// sector edge. Warp and script flags are checked first, then sector scrolling at edges,
        /// then return-point and location flags, and finally the encounter step counter.
        /// </summary>
        private void EnterTile()
        {
            Party.BattleStartedWhileMoving = false;

            if (map.TileFlag[Party.MapPosition.X, Party.MapPosition.Y] == Map.Flag.Warp
             || map.TileFlag[Party.MapPosition.X, Party.MapPosition.Y] == Map.Flag.WaterWarp)
            {
                // Warp[0] is the destination sector and Warp[1] the tile within it; ChangeMap then
                // loads that sector and snaps the sprite onto the tile.
                Party.MapPosition = map.Warp[1];
                Party.Map = map.Warp[0];
                // A value of zero leaves the current facing unchanged.
                if (map.OnWarpFace != 0)
                {
                    Party.Facing = map.OnWarpFace;
                }
                ChangeMap();
            }
            else if (map.TileFlag[Party.MapPosition.X, Party.MapPosition.Y] == Map.Flag.Script 
                  || map.TileFlag[Party.MapPosition.X, Party.MapPosition.Y] == Map.Flag.WaterScript)
            {
                // Passes the sector coordinates, not the tile coordinates.
                AreaScript.TileActionFor(Party.Map.X, Party.Map.Y);
            }
            else if (Party.MapPosition.X == 0 && Party.Facing == (int)Direction.West)
            {
                // Sectors are 16 tiles wide (0-15). Stepping west off column 0 moves one sector
                // left onto tile column 15, and from sector column 0 it wraps to wrapAt on rows up
                // to worldMapHeight. Otherwise nothing happens.
                if (Party.Map.X > 0)
                {
                    Party.Map.X--;
                    Party.MapPosition.X = 15;
                    ChangeMap();
                }
                else if (Party.Map.Y <= worldMapHeight)
                {
                    Party.Map.X = wrapAt;
                    Party.MapPosition.X = 15;
                    ChangeMap();
                }
            }
            else if (Party.MapPosition.X == 15 && Party.Facing == (int)Direction.East)
            {
                // This is the reverse wrap: east from sector (11,4) leads to (0,4). It is checked
                // first, so on those rows the sector east of wrapAt is not entered this way.
                if (Party.Map.X == wrapAt && Party.Map.Y <= worldMapHeight)
                {
                    Party.Map.X = 0;
                    Party.MapPosition.X = 0;
                    ChangeMap();
                }
                else if (Party.Map.X < Map.World.GetLength(0) - 1)
                {
                    Party.Map.X++;
                    Party.MapPosition.X = 0;
                    ChangeMap();
                }
            }
            else if (Party.MapPosition.Y == 0 && Party.Map.Y > 0 && Party.Facing == (int)Direction.North)
            {
                // Sectors are 14 tiles tall (0-13); going north from row 0 enters the sector above
                // at row 13.
                Party.Map.Y--;
                Party.MapPosition.Y = 13;
                ChangeMap();
            }
            else if (Party.MapPosition.Y == 13 && Party.Map.Y < Map.World.GetLength(1) - 1 
                  && (Party.Facing == (int)Direction.South || Tile.All[map.Layout[Party.MapPosition.X, Party.MapPosition.Y]].IsLadder))
            {
                // South off row 13 enters the sector below. A ladder tile on row 13 also
                // qualifies, because controls forces a north facing on ladders.
                Party.Map.Y++;
                Party.MapPosition.Y = 0;
                ChangeMap();
            }
            else
            {
                // Only ordinary arrivals inside a sector reach here.
                switch (map.TileFlag[Party.MapPosition.X, Party.MapPosition.Y])
                {
                    case Map.Flag.ReturnPoint:
                        // Stores both the sector and the tile. ReturnPointClear below replaces
                        // only the sector, with CoordInt(-1).
                        Party.ReturnToSector = Party.Map;
                        Party.ReturnToTile = Party.MapPosition;
                        break;

                    case Map.Flag.ReturnPointClear:
                        Party.ReturnToSector = new CoordInt(-1);
                        break;

                    case Map.Flag.Location:
                        VisitLocation();
                        // Location tiles return before the encounter countdown, so stepping on one
                        // never uses up an encounter step.
                        return;
                }

                // Each step lowers the counter. While an encounter is already showing, the counter
                // is held at 3 or more so a second one cannot stack on it; for example, a counter
                // of 1 drops to 0 and is then raised to 3.
                Party.NextEncounter--;
                if (Party.NextEncounter < 3 && CurrentEncounter != Encounter.None)
                {
                    Party.NextEncounter = 3; // delay subsequent encounters while you are in one
                }

                // generateEncounter resets the step counter through Party.ResetEncounterSteps.
                if (Party.NextEncounter <= 0)
                {
                    generateEncounter();
                }
            }
        }

        #endregion

        #region Map Scripting

        /// <summary>
        /// For map scripts: any encounter is dropped so it cannot fire during the scene, and the
        /// readout opens.
        /// </summary>
        public void BeginScene()
        {
            ClearEncounters();
            Readout.Open();
        }

        /// <summary>
        /// Text is cleared before closing; otherwise Update would reopen the readout on the next
        /// frame because it is not empty.
        /// </summary>
        public void EndScene()
        {
            Readout.Clear();
            Readout.Close();
        }

        #endregion

        #region Music

        /// <summary>
        /// When true, SetMusic still records and rewinds the area track but does not play it.
        /// </summary>
        public bool IsMusicLocked { get; set; }
        public int AreaTrack { get; private set; }

        /// <summary>
        /// Nothing happens when the track is already the area track, so re-entering a sector with
        /// the same music keeps it playing. Otherwise the resume point is rewound, and the track
        /// plays at once unless music is locked or the latest track is 5, 12 or 13.
        /// </summary>
        public void SetMusic(int track)
        {
            if (track != AreaTrack)
            {
                AreaTrack = track;
                RewindMusic();
                if (!IsMusicLocked && Music.TrackMostRecentlyPlayed != 5
                    && Music.TrackMostRecentlyPlayed != 12
                    && Music.TrackMostRecentlyPlayed != 13)
                {
                    Music.Play(track);
                }
            }
        }

        // For resuming the same track instead of starting new track
        public void ResumeMusic() 
        {
            // Nothing is played while 5, 12 or 13 was the last track; CheckMusic resumes the area
            // track when those conditions end.
            if (Music.TrackMostRecentlyPlayed != 5
                    && Music.TrackMostRecentlyPlayed != 12
                    && Music.TrackMostRecentlyPlayed != 13)
            {
                Music.Play(AreaTrack, musicLeftOffAt);
            }
        }

        /// <summary>
        /// Polled every frame by Update after any blank period.
        /// </summary>
        public void CheckMusic()
        {
            // Victory track has run its course, or track 12 or 13 has stopped playing
            if (Music.TrackPlaying == 5 && Battle.VictoryAt > TimeSpan.Zero && Game.TotalPlaytime - Battle.VictoryAt > TimeSpan.FromSeconds(2.9)
                || Music.IsEnabled && !Music.IsPlaying && !Music.HadError
                     && (Music.TrackMostRecentlyPlayed == 12 || Music.TrackMostRecentlyPlayed == 13))
            {
                // Zeroing VictoryAt stops the first condition from firing again on every frame.
                Music.Play(AreaTrack, musicLeftOffAt);
                Battle.VictoryAt = TimeSpan.Zero;
            }
        }

        //  Cause music to start from initial point when ResumeMusic is called
        public void RewindMusic()
        {
            musicLeftOffAt = TimeSpan.Zero;
        }

        #endregion

        #region Move Player

        private void Bump()
        {
        }

        /// <summary>
        /// Loads the map the party is currently on
        /// </summary>
        private void ChangeMap()
        {
            // Also reached from EnterTile, Setup and BlankFor. NPCs and encounters are cleared
            // before the new sector's data and script setup are loaded.
            NPC.ClearAll();
            ClearEncounters();

            map = Map.World[Party.Map.X, Party.Map.Y];
            // The pixel position is set straight onto the tile, so no walk animation carries
            // across sectors.
            SnapPlayerIntoPosition();

            if (!comingBackFromStatusMenu)
            {
                if (Previous == null || !(Previous is NameEntry)) // don't fix the music if we just came from there
                {
                    SetMusic(map.Music);
                }
            }

            AreaScript.SetupFor(Party.Map.X, Party.Map.Y);

            // Sprite 0 is the encounter arrow and sprite 1 the player; both stay off until the
            // next draw.
            Emulator.ClearSprite(1);
            Emulator.ClearSprite(0);
            Emulator.Clear(0, 0);

            // An 8-frame blank is started only when none is running, so a longer one from BlankFor
            // or Setup is not shortened.
            if (blankTimer == 0)
            {
                blankTimer = 8;
            }
        }
        #endregion

        /// <summary>
        /// Works in two modes: free movement when no readout or script is active, otherwise text
        /// advance. Movement is read only once the walk to the previous tile is finished, one
        /// direction per frame, with Down taking priority over Right, Up and Left.
        /// </summary>
        private void controls()
        {
            if (!Readout.IsOpen && !Script.IsRunning)
            {
                if (!Party.IsMoving)       // entire party done walking
                {
                    #region Movement

                    if (Controls.DownIsDown)
                    {
                        Party.Facing = (int)Direction.South;
                        if (CanEnter(Party.MapPosition.X, Party.MapPosition.Y + 1))
                        {
                            // Only the tile position changes here. UpdateGraphics walks the pixel
                            // position toward it one pixel a frame, and Update calls EnterTile on
                            // arrival.
                            Party.MapPosition.Y += 1;

                            Game.Records.StepsTaken++;
                            Achievements.Step1000.Advance();
                            Achievements.Marathon.Advance();
                        }
                        else if (Party.MapPosition.Y == 13 && Party.Map.Y < Map.World.GetLength(1) - 1)
                        {
                            // When blocked at a sector edge, EnterTile scrolls at once, relying on
                            // the facing just set.
                            EnterTile();  // The map wraps
                        }
                        else Bump();
                    }
                    else if (Controls.RightIsDown)
                    {
                        Party.Facing = (int)Direction.East;
                        if (CanEnter(Party.MapPosition.X + 1, Party.MapPosition.Y))
                        {
                            Party.MapPosition.X += 1;

                            Game.Records.StepsTaken++;
                            Achievements.Step1000.Advance();
                            Achievements.Marathon.Advance();
                        }
                        else if (Party.MapPosition.X == 15)
                        {
                            EnterTile(); // The map wraps
                        }
                        else Bump();
                    }
                    else if (Controls.UpIsDown)
                    {
                        Party.Facing = (int)Direction.North;
                        if (CanEnter(Party.MapPosition.X, Party.MapPosition.Y - 1))
                        {
                            Party.MapPosition.Y -= 1;

                            Game.Records.StepsTaken++;
                            Achievements.Step1000.Advance();
                            Achievements.Marathon.Advance();
                        }
                        else if (Party.MapPosition.Y == 0 && Party.Map.Y > 0)
                        {
                            EnterTile(); // The map wraps
                        }
                        else Bump();
                    }
                    else if (Controls.LeftIsDown)
                    {
                        Party.Facing = (int)Direction.West;                                                                      
                        if (CanEnter(Party.MapPosition.X - 1, Party.MapPosition.Y))
                        {
                            Party.MapPosition.X -= 1;

                            Game.Records.StepsTaken++;
                            Achievements.Step1000.Advance();
                            Achievements.Marathon.Advance();
                        }
                        else if (Party.MapPosition.X == 0)
                        {
                            EnterTile();  // The map wraps
                        }
                        else Bump();
                    }
                    
                    // Standing on a ladder always faces north, whatever key was pressed.
                    if (Tile.All[map.Layout[Party.MapPosition.X, Party.MapPosition.Y]].IsLadder)
                    {
                        Party.Facing = (int)Direction.North;
                    }

                    #endregion

                    #region Status Menu

                    // The status menu cannot be opened while an urgent encounter is showing.
                    if (Controls.PressedCancel || Controls.PressedMode)
                    {
                        if (CurrentEncounter != Encounter.Urgent)
                        {
                            ClearEncounters();
                            Sound.Play(Sound.MenuSelect);
                            Game.StatusMenu.Set();
                        }
                    }
                    #endregion

                    #region Map Editor

                    // The E key opens the map editor whenever the party stands idle.
                    if (Keyboard.Pressed(Key.E))
                    {
                        ClearEncounters();
                        new Editor().Set();
                    }
                    #endregion
                }

                #region Select

                // Select is read even while walking, but talking to NPCs and visiting locations
                // require standing still.
                if (Controls.PressedSelect)
                {
                    if (CurrentEncounter != Encounter.Urgent && !Party.IsMoving)
                    {
                        #region Interact With NPCs
                        // Targets the tile ahead; InteractWith ignores tiles outside the 16x14
                        // sector.
                        switch (Party.Facing)
                        {
                            case (int)Direction.South:
                                InteractWith(Party.MapPosition.X, Party.MapPosition.Y + 1);
                                break;

                            case (int)Direction.North:
                                InteractWith(Party.MapPosition.X, Party.MapPosition.Y - 1);
                                break;

                            case (int)Direction.West:
                                InteractWith(Party.MapPosition.X - 1, Party.MapPosition.Y);
                                break;

                            case (int)Direction.East:
                                InteractWith(Party.MapPosition.X + 1, Party.MapPosition.Y);
                                break;
                        }
                        #endregion
                    }

                    // Select also enters a location while standing on its tile.
                    if (CurrentEncounter != Encounter.Urgent && !Party.IsMoving && map.TileFlag[Party.MapPosition.X, Party.MapPosition.Y] == Map.Flag.Location)
                    {
                        VisitLocation();
                    }

                    // Accepting any visible encounter with Select, urgent ones included, starts a
                    // battle that is not an ambush. The return ends input handling for this frame.
                    if (CurrentEncounter != Encounter.None)
                    {
                        InitBattle(false);
                        ClearEncounters();
                        return;
                    }
                }
                #endregion
            }
            else
            {
                // && binds tighter than ||, so Select always advances, while held Cancel acts as
                // fast-forward only after ignoreSkip is cleared. Each trigger finishes the scroll
                // or, if it is already finished, moves the script on.
                if (Controls.PressedSelect || Controls.CancelIsDown && !ignoreSkip)
                {
                    if (Readout.IsFinishedScrolling)
                    {
                        Script.Next(); // Start next after last line has scrolled fully
                    }
                    else
                    {
                        Readout.FinishScrolling(); // Force scroll to complete
                    }
                }

                if (!Controls.CancelIsDown)
                {
                    ignoreSkip = false;
                }
            }
        }

        /// <summary>
        /// Bounds are checked first, and then flags. Barrier always blocks, while PassThrough,
        /// Warp, Location and Script allow entry whatever the tile is. Other tiles block if solid,
        /// and water tiles or water-flagged tiles block unless the party can walk on water. An NPC
        /// on the tile blocks in every case.
        /// </summary>
        private bool CanEnter(int x, int y)
        {
            // For example, x = 16 or y = -1 falls outside the sector.
            if (x < 0 || x >= 16 || y < 0 || y >= 14)
            {
                return false; 
            }
            if (map.TileFlag[x, y] == Map.Flag.Barrier)
            {
                return false;
            }
            if (map.TileFlag[x, y] != Map.Flag.PassThrough
             && map.TileFlag[x, y] != Map.Flag.Warp
             && map.TileFlag[x, y] != Map.Flag.Location
             && map.TileFlag[x, y] != Map.Flag.Script)
            {
                if (Tile.All[map.Layout[x, y]].IsSolid)
                {
                    return false;
                }
                else if (map.TileFlag[x, y] == Map.Flag.WaterScript 
                      || map.TileFlag[x, y] == Map.Flag.WaterWarp
                      || Tile.All[map.Layout[x, y]].IsWater)
                {
                    if (!Party.CanWalkOnWater)
                    {
                        return false;
                    }
                }
            }
            if (NPC.IsAt(x, y))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The NPC check and the chest check are both tried on the same tile.
        /// </summary>
        private void InteractWith(int x, int y)
        {
            if (x < 0 || y < 0 || x >= 16 || y >= 14) return; // if the player tries to exit the map.

            NPC.InteractWith(x,y);

            if (map.Layout[x, y] == 66)
            {
                Chest chest = Chest.Get(map.Treasure[x, y]);
                // A null result opens nothing.
                if (chest != null)
                {
                     ClearEncounters();
                    chest.Open();
                }
            }
        }

        /// <summary>
        /// The location is looked up by sector, not by tile; a sector without one does nothing.
        /// </summary>
        private void VisitLocation()
        {
            if (Location.Map[Party.Map.X, Party.Map.Y] != null)
            {
                ClearEncounters();
                new VisitLocation(Location.Map[Party.Map.X, Party.Map.Y]).Enter();
            }
        }

        /// <summary>
        /// While this state is active, the map reloads and ChangeMap keeps the non-zero timer. When
        /// it is not current, only the timer is stored, and Setup carries it across.
        /// </summary>
        public void BlankFor(int frames)
        {
            blankTimer = frames;
            if (this == Current)
            {
                ChangeMap();
            }
        }

        /// <summary>
        /// Draws the player, moves its pixel position one step, places the arrow, positions the
        /// readout and updates NPCs.
        /// </summary>
        private void UpdateGraphics()
        {
            // Character animation cycle
            if (Party.IsMoving)
            {
                // The frame toggles every 6 timer counts while walking: counts 0-5 give 0 and 6-11
                // give 1. Standing still uses a 24-count period.
                playerFrame = Game.Timer / 6 % 2;
            }
            else
            {
                playerFrame = Game.Timer / 24 % 2;
            }

            // Character shows up
            if (DisplayParty && 
                (!Readout.IsOpen || 
                    (!ForceBottom && !ForceTop
                        || ForceBottom && Party.Position.Y < 144
                        || ForceTop && Party.Position.Y > 79)))
            {
                // The sprite is shown when the readout is closed, or when the readout is open with
                // no forced side. It is also shown when forced bottom and Y is below 144, or
                // forced top and Y is above 79.
                switch (Party.Facing)
                {
                    case (int)Direction.South: // Facing down
                        Emulator.SetSprite(1, Party.Sprite[0, playerFrame], Flip.None);
                        break;

                    case (int)Direction.East: // Facing right
                        Emulator.SetSprite(1, Party.Sprite[1, playerFrame], Flip.None);
                        break;

                    case (int)Direction.North: // Facing up
                        Emulator.SetSprite(1, Party.Sprite[2, playerFrame], Flip.None);
                        break;

                    case (int)Direction.West: // Facing left
                        // West reuses the east frames, mirrored.
                        Emulator.SetSprite(1, Party.Sprite[1, playerFrame], Flip.Horizontal);
                        break;
                } // Up/Down/Right/Left   
            }
            else
            {
                Emulator.ClearSprite(1);
            }

            // Only one axis moves per frame, vertical first; at one pixel a frame, the position
            // reaches MapPosition * 16 after 16 frames.
            if (Party.Position.Y < Party.MapPosition.Y * 16)
            {
                if (Tile.All[map.Layout[Party.MapPosition.X, Party.MapPosition.Y]].IsLadder)
                {
                    Party.Position.Y += playerSpeed;
                }
                else
                {
                    
                        Party.Position.Y += playerSpeed;
                    
                }
            }
            else if (Party.Position.Y > Party.MapPosition.Y * 16)
            {
                if (Tile.All[map.Layout[Party.MapPosition.X, Party.MapPosition.Y]].IsLadder)
                {
                    Party.Position.Y -= playerSpeed;
                }
                else
                {
                    
                        Party.Position.Y -= playerSpeed;
                    
                }
            }
            else if (Party.Position.X < Party.MapPosition.X * 16)
            {
                Party.Position.X += playerSpeed;
            }
            else if (Party.Position.X > Party.MapPosition.X * 16)
            {
                Party.Position.X -= playerSpeed;
            }

            // The offsets are for lining up the sprites.
            {
                // The player is drawn 4 pixels above its tile and rises one more pixel on
                // animation frame 1.
                Emulator.MoveSprite(1, Party.Position.X, Party.Position.Y - 4 - playerFrame);
                
                // The arrow sits 14 pixels above the party, clamped at zero; for example, Y = 8
                // gives 0.
                int y = (Party.Position.Y - 14);
                if (y < 0) y = 0;
                Emulator.MoveSprite(0, Party.Position.X + 4, y);
            }

            if (Readout.IsOpen)
            {
                // && binds before ||, so row 18 is used when ForceBottom is set, or when the party
                // is above pixel 112 and the top is not forced; otherwise row 1. For example, Y =
                // 96 gives 18 and Y = 160 gives 1.
                if (Party.Position.Y < 112 && !ForceTop || ForceBottom)
                {
                    Readout.Y = 18;
                }
                else
                {
                    Readout.Y = 1;
                }
                // The sector is redrawn every frame while the readout is open, then the readout is
                // updated.
                Map.World[Party.Map.X, Party.Map.Y].Display();
                Readout.Update();
            }

            NPC.UpdateAll();
        }

        /// <summary>
        /// Cancels any walk by putting the pixel position exactly on the tile. Clearing wasMoving
        /// keeps the next Update from treating this as arriving on a tile.
        /// </summary>
        public void SnapPlayerIntoPosition()
        {
            Party.Position.X = Party.MapPosition.X * 16;
            Party.Position.Y = Party.MapPosition.Y * 16;

            wasMoving = false;
        }

        #region Encounters

        public void ClearEncounters()
        {
            // Sprite 0 is the arrow set by generateEncounter.
            Emulator.ClearSprite(0);
            CurrentEncounter = Encounter.None; // reset to none so when the player turns and looks away we don't trigger fight
        }

        public enum Encounter { None, Normal, Urgent }

        /// <summary>
        /// Safe sectors get no encounter but still reset the step counter. Otherwise one draw in
        /// eight is urgent, unless someone wears ThirdEye or difficulty is Beginner, in which case
        /// every encounter is normal.
        /// </summary>
        public void generateEncounter()
        {
            if (!Map.IsSafe(Party.Map.X, Party.Map.Y))
            {
                SpriteMap arrow = SpriteMap.Make(1, 1, new int[] { 9, 3, 0 });

                if (Game.RNG.Next(8) == 0 && !Party.AnyoneIsWearing(Item.Find("ThirdEye")) && Game.Difficulty != Difficulty.Beginner)  // If you have third eye, you only view encounters
                {
                    Sound.Play(Sound.UrgentEncounter);
                    CurrentEncounter = Encounter.Urgent;
                    arrow = SpriteMap.Make(1, 1, new int[] {10, 3, 0}); // highlight
                }
                else
                {
                    Sound.Play(Sound.Encounter);
                    CurrentEncounter = Encounter.Normal;
                }

                Emulator.SetSprite(0, arrow, Flip.None);
                // framesToReact is a random count from a range set by difficulty, and harder
                // settings give fewer frames. A difficulty not listed leaves the value unchanged.
                switch (Game.Difficulty)
                {
                    case Difficulty.Beginner:
                        framesToReact = Game.RNG.Next(90, 180); break;

                    case Difficulty.Easy:
                        framesToReact = Game.RNG.Next(60, 120); break;

                    case Difficulty.Moderate:
                        framesToReact = Game.RNG.Next(40, 90); break;

                    case Difficulty.Hard:
                        framesToReact = Game.RNG.Next(30, 60); break;

                    case Difficulty.VeryHard:
                        framesToReact = Game.RNG.Next(20, 40); break;
                }
            }

            CalveVan.Characters.Party.ResetEncounterSteps();
        }

        /// <summary>
        /// A battle started mid-walk sets a flag so that Update runs EnterTile for the interrupted
        /// step afterwards.
        /// </summary>
        private void InitBattle(bool isAmbush)
        {
            if (Party.IsMoving)
            {
                Party.BattleStartedWhileMoving = true;
            }

            int encounterSet = map.EnemyGroupSet;
            // An out-of-range or null set starts no battle and leaves the battle count alone.
            if (encounterSet >= 0 && encounterSet < EnemyGroup.GroupSet.Length && EnemyGroup.GroupSet[encounterSet] != null)
            {
                // One group from the sector's set is picked at random.
                int groupNum = Game.RNG.Next(EnemyGroup.GroupSet[encounterSet].Count);
                EnemyGroup group = EnemyGroup.GroupSet[encounterSet][groupNum];
                Battle battle = new Battle(isAmbush, group.Enemies);
                if (map.Music == 26) // areas with track 26 pick their own battle music
                {
                    if (Party.Map.X == 17 && Party.Map.Y >= 13 && Party.Map.Y <= 17
                        || (Party.Map.X == 18 && Party.Map.Y == 15))
                    {
                        battle.MusicTrack = 14;
                    }
                    else battle.MusicTrack = 8;
                }

                // The count goes up only when a battle is actually set.
                Game.Records.Battles++;
                battle.Set();
            }
        }

        #endregion
    }
}
