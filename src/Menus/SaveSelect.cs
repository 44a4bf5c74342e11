/*
 * Runs the save-slot menu. Setup loads the three save files into Slot and blanks the screen.
 * Update then waits out a countdown before the first draw, and after that each frame reads input
 * through controls and moves the cursor sprite to the row for select. Three modes live in shared
 * fields: the normal list, elimination mode where picking a slot marks it for deletion, and the
 * lastChance confirmation where row 1 is Yes and row 2 is No. Each mode change calls draw to
 * repaint the whole screen, and controls ends by wrapping select into the range of the current
 * mode.
 */
using System;
using VisionRiders.OFE;
using VisionRiders.OFE.Data;
using VisionRiders.OFE.Graphics;
using CalveVan.Emulation;
using CalveVan.Audio;
using CalveVan.Characters;
using CalveVan.Title;

namespace CalveVan.Menus
{
    public class SaveSelect : AppState
    {
        /// <summary>
        /// One SaveGame per slot, filled by LoadSlot. Setup, draw and controls index entries 0 to 2
        /// directly, so NumSlots must stay at least 3.
        /// </summary>
        public SaveGame[] Slot;
        public int NumSlots = 3;
        /// <summary>
        /// Frames left before the first draw; Update counts it down to zero and draws once when it
        /// gets there.
        /// </summary>
        int blankFor;

        /// <summary>
        /// Cursor row: 0 to 2 are the slots and 3 to 6 the lower menu entries. During confirmation,
        /// 1 means Yes and 2 means No.
        /// </summary>
        int select;
        /// <summary>
        /// True while the player is choosing a slot to delete; row 3 then reads Done instead of
        /// Delete.
        /// </summary>
        bool eliminationMode;
        /// <summary>
        /// Only ever set while eliminationMode is true, so it marks the confirmation step inside
        /// elimination mode.
        /// </summary>
        bool lastChance;
        /// <summary>
        /// Slot picked for deletion, kept so the cursor can return to it if the player backs out.
        /// </summary>
        int deleteSlot;

        protected override void Setup()
        {
            base.Setup();
            Extras.Achievements.Load();

            // Every slot gets a fresh SaveGame before loading, so a slot whose file cannot be read
            // still has an object to check for FileWasBad.
            Slot = new SaveGame[NumSlots];
            for (int i = 0; i < NumSlots; i++)
                Slot[i] = new SaveGame();

            LoadSlot(0);
            LoadSlot(1);
            LoadSlot(2);

            Emulator.ClearAllSprites();
            Emulator.Clear(0, 0);
            blankFor = 16; //Don't do anything until screens have had a chance to process.
        }

        protected override void Close()
        {
            base.Close();
            Emulator.ClearAllSprites();
        }

        public override void Update(float seconds)
        {
            base.Update(seconds);

            // The countdown drops unconditionally from 16 down to 1, but the last step to 0 waits
            // until Grunt reports no loading. The draw therefore happens only after loading ends.
            if (blankFor > 1
                        || (blankFor > 0
                            && !Grunt.IsLoading()))
            {
                blankFor--;
                if (blankFor == 0)
                {
                    Game.ResetAnimationTimer();
                    this.draw();
                }
            }

            // Input is read only while nothing is loading, even if the countdown above has not yet
            // reached zero.
            if (Grunt.IsLoading())
                return;

            controls();
            int y = 0;
            // Slot rows sit at tile rows 8, 11 and 14, plus 4 pixels to centre the pointer on a
            // two-line entry; select 1 gives 8*11+4 = 92. Menu rows 18 to 24 need no offset.
            switch (select)
            {
                case 0:
                    y = (8 * 8) + 4;
                    break;
                case 1:
                    y = (8 * 11) + 4;
                    break;
                case 2:
                    y = (8 * 14) + 4;
                    break;
                case 3:
                    y = 8 * 18;
                    break;
                case 4:
                    y = 8 * 20;
                    break;
                case 5:
                    y = 8 * 22;
                    break;
                case 6:
                    y = 8 * 24;
                    break;
            }

            // In confirmation, Yes and No are printed at tile rows 12 and 15. The extra 4 lines
            // the cursor up with them: select 1 gives 92+4 = 96 = 8*12.
            if (lastChance)
                y += 4;

            // The x position is pulled left by Menu.CursorBounce, so the pointer sways
            // horizontally.
            Emulator.MoveSprite(0, 16 - Menu.CursorBounce, y);
        }

        public void LoadSlot(int slot)
        {
            // Slot 0 reads "Save1", slot 1 reads "Save2", and so on. Cloud and InstallDirectory
            // both read local files, and any other location leaves the fresh SaveGame from Setup
            // untouched.
            switch (Game.Settings.SelectedStorageLocation)
            {
                case Settings.DataLocation.DocumentsFolder:
                    Slot[slot].LoadFromUser("Save" + (slot + 1));
                    break;
                case Settings.DataLocation.Cloud:
                case Settings.DataLocation.InstallDirectory:
                    Slot[slot].LoadFromLocal("Save" + (slot + 1));
                    break;
            }
        }

        void draw()
        {
            Emulator.Clear(0, 0);

            Emulator.SetSprite(0, Menu.Pointer, Flip.None);

            // The header follows the mode: normal, choosing a slot to delete, or confirming.
            if (!eliminationMode)
                Emulator.PrintCenter(15, 3, Program.Strings.Get("Header", "SaveSelect"));
            else if (!lastChance)
                Emulator.PrintCenter(15, 3, Program.Strings.Get("DeleteHeader", "SaveSelect"));
            else
                Emulator.PrintCenter(15, 3, Game.String("AreYouSure", "SaveSelect"));

            Emulator.Window(2, 6, 28, 20);
            Emulator.Print(12, 6, Program.Strings.Get("Name", "SaveSelect"));
            Emulator.Print(21, 6, Program.Strings.Get("Stats", "SaveSelect"));

            // In confirmation, the three-slot list is hidden and only the chosen slot is shown,
            // above Yes and No.
            if (!lastChance)
            {
                drawSaveData(Slot[0], 4, 8);
                drawSaveData(Slot[1], 4, 11);
                drawSaveData(Slot[2], 4, 14);
            }

            if (!eliminationMode)
            {
                Emulator.Print(4, 18, Program.Strings.Get("Delete", "SaveSelect"));
                Emulator.Print(4, 20, Program.Strings.Get("Achievement", "SaveSelect"));
                Emulator.Print(4, 22, Program.Strings.Get("Options", "SaveSelect"));
                Emulator.Print(4, 24, Program.Strings.Get("Exit", "SaveSelect"));
            }
            else
            {
                if (!lastChance)
                    Emulator.Print(4, 18, Program.Strings.Get("Done", "SaveSelect"));
                else
                {
                    //Display the slot
                    drawSaveData(Slot[deleteSlot], 4, 9);

                    Emulator.Print(4, 12, Game.String("Yes", "SaveSelect"));
                    Emulator.Print(4, 15, Game.String("No", "SaveSelect"));
                }
            }
        }

        void drawSaveData(SaveGame slot, int x, int y)
        {
            // An unreadable or deleted slot shows just the hero sprite, which the controls treat
            // as an empty slot for a new game.
            if (slot.FileWasBad || slot.Deleted)
            {
                Emulator.SetMap(x, y, Character.Hero.Sprite[0], Flip.None);
                return;
            }

            // Party member IDs that do not resolve to a character leave their two-tile spot blank.
            if (Character.GetByID(slot.Member1) != null)
                Emulator.SetMap(x, y, Character.GetByID(slot.Member1).Sprite[0], Flip.None);
            if (Character.GetByID(slot.Member2) != null)
                Emulator.SetMap(x + 2, y, Character.GetByID(slot.Member2).Sprite[0], Flip.None);
            if (Character.GetByID(slot.Member3) != null)
                Emulator.SetMap(x + 4, y, Character.GetByID(slot.Member3).Sprite[0], Flip.None);
            Emulator.Print(x + 8, y, slot.HeroName);

            // The star goes in the column just left of the name, which starts at x+8.
            if (slot.Complete)
                Emulator.Print(x + 7, y, "*");

            if (slot.Hero != null)
                Emulator.Print(x + 9, y + 1, Program.Strings.Get("Level", "SaveSelect") + " " + slot.Hero.Level);
            Stats.DrawBar(x + 16, y, 8, slot.Progress, 16, Color.Green);
            // TimePlayed is in ticks; the hours count whole days too, so 25 hours shows as 25.
            TimeSpan t = TimeSpan.FromTicks(slot.TimePlayed);
            // Hours are space-padded to two and minutes and seconds zero-padded: 3 h 5 m 7 s
            // prints as " 3:05:07".
            Emulator.Print(x + 16, y + 1, ((int)t.TotalHours).ToString().PadLeft(2) + ":" + t.Minutes.ToString().PadLeft(2, '0') + ":" + t.Seconds.ToString().PadLeft(2, '0'));
        }

        void controls()
        {
            if (Controls.PressedUp)
            {
                // Up and Down only move select here; the range check at the end of controls wraps
                // it.
                select--;
                Sound.Play(Sound.MenuMove);
            }
            else if (Controls.PressedDown)
            {
                select++;
                Sound.Play(Sound.MenuMove);
            }

            else if (Controls.PressedSelect)
            {
                switch (select)
                {
                    case 0:
                    case 1:
                    case 2:
                        if (!eliminationMode)
                        {
                            Sound.Play(Sound.MenuSelect);
                            // A usable slot resumes the game; an empty one opens name entry with
                            // this slot, so the new game is written there.
                            if (!(Slot[select].FileWasBad || Slot[select].Deleted))
                                Game.Begin(Slot[select]);
                            else
                                new NameEntry(Slot[select], Character.Hero).Set();
                        }
                        else
                        {
                            if (lastChance)
                            {
                                Sound.Play(Sound.MenuSelect);
                                // Only 1 and 2 are valid here, because the wrap check keeps select
                                // within 1 to 2 while lastChance is set.
                                if (select == 2)
                                {
                                    lastChance = false;
                                    select = deleteSlot;
                                    this.draw();
                                }
                                else if (select == 1)
                                {
                                    // A backup is taken before the slot is marked Deleted and
                                    // rewritten. The rewrite uses the file's own name without its
                                    // extension, sent to the same location kind that LoadSlot
                                    // reads from.
                                    SaveData.Backup(Slot[deleteSlot]);
                                    Slot[deleteSlot].Deleted = true;
                                    switch (Game.Settings.SelectedStorageLocation)
                                    {
                                        case Settings.DataLocation.DocumentsFolder:
                                            Slot[deleteSlot].SaveToUser(System.IO.Path.GetFileNameWithoutExtension(Slot[deleteSlot].PathAndFilename));
                                            break;
                                        case Settings.DataLocation.Cloud:
                                        case Settings.DataLocation.InstallDirectory:
                                            Slot[deleteSlot].SaveToLocal(System.IO.Path.GetFileNameWithoutExtension(Slot[deleteSlot].PathAndFilename));
                                            break;
                                    }

                                    // Leaving both modes with select 3 puts the cursor back on the
                                    // Delete row of the normal menu.
                                    this.eliminationMode = false;
                                    this.lastChance = false;
                                    this.select = 3;
                                    this.draw();
                                }
                            }
                            else if (!Slot[select].FileWasBad
                                     && !Slot[select].Deleted)
                            {
                                // Only a slot holding a readable, undeleted save can be chosen;
                                // the cursor then defaults to No (row 2).
                                Sound.Play(Sound.MenuSelect);
                                lastChance = true;
                                deleteSlot = select;
                                select = 2;

                                this.draw();
                            }
                            else
                                Sound.Play(Sound.MenuInvalid);
                        }

                        break;
                    case 3:
                        Sound.Play(Sound.MenuSelect);
                        // Row 3 is Delete in the normal menu and Done in elimination mode, so
                        // selecting it toggles the mode and the cursor stays on the same row.
                        if (eliminationMode)
                        {
                            eliminationMode = false;
                            this.draw();
                        }
                        else
                        {
                            eliminationMode = true;
                            this.draw();
                        }
                        break;
                    case 4:
                        Sound.Play(Sound.MenuSelect);
                        new AchievementList().Set();
                        return;
                    case 5:
                        Sound.Play(Sound.MenuSelect);
                        Options.CreateForMainMenu();
                        return;
                    case 6:
                        // Close runs first so the sprites are cleared before shutdown.
                        this.Close();
                        Core.Shutdown();
                        return;
                }
            }
            else if (Controls.PressedCancel)
            {
                // Cancel backs out one level: from confirmation to the slot list on the chosen
                // slot, from elimination to the normal menu on row 3, and from the normal menu to
                // the title screen.
                if (eliminationMode)
                {
                    Sound.Play(Sound.Cancel);
                    if (lastChance)
                    {
                        select = deleteSlot;
                        lastChance = false;
                        draw();
                    }
                    else
                    {
                        select = 3;
                        eliminationMode = false;
                        draw();
                    }
                }
                else
                    new TitleScreen().Set();
            }

            // Moving past either end wraps around: the top goes to 6, 3 or 2 depending on the
            // mode. Past the bottom, select returns to 0, or to 1 (Yes) during confirmation, whose
            // lower bound is 1.
            if (select < 0
                || (lastChance && select < 1))
            {
                if (!eliminationMode)
                    select = 6;
                else if (!lastChance)
                    select = 3;
                else
                    select = 2;
            }
            else if (select > 6
                     || (eliminationMode && select > 3)
                     || (lastChance && select > 2))
            {
                if (!lastChance)
                    select = 0;
                else
                    select = 1;
            }
        }
    }
}
