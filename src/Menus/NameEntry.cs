/*
 * Runs a letter-grid menu where the player types a name of up to six characters for one of four
 * characters, then passes control to another state. Setup seeds the name with a default string and
 * builds the grid. After a short blank period, each Update reads input through controls and then
 * redraws through draw, and both share the cursor, typed name and grid. Confirming on the extra
 * row below the grid stores the name on the character and switches state.
 */
using VisionRiders.OFE;
using VisionRiders.OFE.Data;
using VisionRiders.OFE.Graphics;

using CalveVan.Audio;
using CalveVan.Characters;
using CalveVan.Emulation;
using CalveVan.Scripting;

namespace CalveVan.Menus
{
    public class NameEntry : AppState
    {
        /// <summary>
        /// Used only when the hero is confirmed, to rewind to and save this slot.
        /// </summary>
        private SaveGame saveData;
        public Character ToName;

        public NameEntry(SaveGame slot, Character toName)
        {
            saveData = slot;
            ToName = toName;
        }

        /// <summary>
        /// Number of Update calls to skip before input and drawing begin, so the screen stays blank
        /// briefly.
        /// </summary>
        private int blankFor;

        protected override void Setup()
        {
            base.Setup();

            Emulation.Emulator.Clear();
            blankFor = 8;

            // Seeds the editable name with a localized default for whichever of the four
            // characters is being named.
            if (ToName == Character.Hero)
                name = Program.Strings.Get("Hero", "Characters");
            else if (ToName == Character.Girl)
                name = Program.Strings.Get("Girl", "Characters");
            else if (ToName == Character.Ally)
                name = Program.Strings.Get("Ally", "Characters");
            else if (ToName == Character.Boyfriend)
                name = Program.Strings.Get("Boyfriend", "Characters");

            // Written as rows for readability; the loop below transposes it.
            char[,] values = new char[,]
            {
                { 'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'I' },
                { 'J', 'K', 'L', 'M', 'N', 'O', 'P', 'Q', 'R' },
                { 'S', 'T', 'U', 'V', 'W', 'X', 'Y', 'Z', ' ' },
                { '1', '2', '3', '4', '5', '6', '7', '8', '9' },
                { '0', '.', ',', '!', '?', '\'', '-', '/', '"' },
            };

            // Transposed so the grid is indexed map[x, y]: width 9, height 5.
            map = new char[values.GetLength(1), values.GetLength(0)];

            for (int y = 0; y < map.GetLength(1); y++)
                for (int x = 0; x < map.GetLength(0); x++)
                    map[x, y] = values[y, x];
        }

        protected override void Close()
        {
            base.Close();
            
            Emulation.Emulator.Clear();
            Emulation.Emulator.ClearAllSprites();
        }

        private int blinker;
        private CoordInt cursor;
        private string name;
        private const int maxChars = 6;

        private char[,] map;

        public override void Update(float seconds)
        {
            base.Update(seconds);

            // During the blank period the animation timer is held at its reset value, so sprite
            // animation starts from frame zero once drawing begins.
            if (blankFor > 0)
            {
                blankFor--;
                Game.ResetAnimationTimer();
                return;
            }

            controls();

            // controls may have switched to another state, in which case this screen must not be
            // redrawn over it.
            if (Current == this)
                draw();
        }

        private void draw()
        {
            Emulation.Emulator.Clear();

            SpriteMap moveMarker = SpriteMap.Make(2, 1, new int[] { 7, 3, 0, 8, 3, 0 });
            Emulation.Emulator.SetSprite(0, moveMarker, Flip.None);
            // One grid cell is 24 pixels, matching the three-column spacing of the printed
            // letters. For example, cell (2, 1) puts the marker at x 56 minus the bounce and y 96.
            Emulation.Emulator.MoveSprite(0, cursor.X * 24 + 8 - Menu.CursorBounce, cursor.Y * 24 + 72);

            Emulation.Emulator.Window(8, 1, 16, 5);
            Emulation.Emulator.Print(14, 3, name);

            // The character sprite swaps frames every 24 timer ticks and bobs down one pixel on
            // the second frame.
            Emulation.Emulator.SetSprite(1, ToName.Sprite[Game.Timer / 24 % 2], Flip.None);
            Emulation.Emulator.MoveSprite(1, 84, 20 + Game.Timer / 24 % 2);

            Emulation.Emulator.SetSprite(2, moveMarker, Flip.Horizontal);
            // A caret placed just after the last typed character, 8 pixels per character.
            Emulation.Emulator.MoveSprite(2, 112 + name.Length * 8, 24);

            if (Game.Settings.AreNewGraphicsEnabled)
            {
                Emulation.Emulator.Window(4, 1, 6, 6);
                Emulation.Emulator.SetMap(5, 2, ToName.Portrait.Section(0, 0, 4, 4), Flip.None);
            }

            // blinker cycles 0 to 64; the caret is hidden on alternate 8-tick spans and whenever
            // the name is full.
            blinker++;
            if (blinker > 64) blinker = 0;
            if (name.Length == maxChars || blinker / 8 % 2 == 0)
                Emulation.Emulator.ClearSprite(2);

            Emulation.Emulator.Window(1, 7, 30, 20);
            for (int y = 0; y < map.GetLength(1); y++)
                for (int x = 0; x < map.GetLength(0); x++)
                    Emulation.Emulator.Print(x * 3 + 3, y * 3 + 9, map[x, y].ToString());

            // Sits at column 24 and row 24, which are the print position of grid cell (7, 5), the
            // extra row that controls treats as the End button.
            Emulation.Emulator.Print(24, 24, Program.Strings.Get("End", "NameEntry"));
        }

        private void controls()
        {
            if (Controls.PressedUp)
            {
                Sound.Play(Sound.MenuMove);
                cursor.Y--;
            }
            else if (Controls.PressedDown)
            {
                Sound.Play(Sound.MenuMove);
                cursor.Y++;
            }
            if (Controls.PressedLeft)
            {
                Sound.Play(Sound.MenuMove);
                cursor.X--;
            }
            else if (Controls.PressedRight)
            {
                Sound.Play(Sound.MenuMove);
                cursor.X++;
            }

            // Valid rows run from 0 to the grid height inclusive. Row 5 is the End row, so moving
            // up from row 0 lands on End.
            if (cursor.Y < 0)
                cursor.Y = map.GetLength(1);
            else if (cursor.Y > map.GetLength(1))
                cursor.Y = 0;

            if (cursor.X < 0)
                cursor.X = map.GetLength(0) - 1;
            else if (cursor.X > map.GetLength(0) - 1)
                cursor.X = 0;

            // On the End row the column is pinned to 7, so left and right have no visible effect
            // there.
            if (cursor.Y == map.GetLength(1))
                cursor.X = map.GetLength(0) - 2;

            if (Controls.PressedSelect)
            {
                // Letters are appended only while on a grid row and below six characters. A full
                // name on a grid row falls through to the invalid sound.
                if (name.Length < maxChars && cursor.Y < map.GetLength(1))
                {
                    Sound.Play(Sound.MenuSelect);
                    name += map[cursor.X, cursor.Y].ToString();
                }
                else if (cursor.Y == map.GetLength(1))
                {
                    // Because space is a selectable letter, a name made only of spaces is rejected
                    // here, as is an empty one.
                    if (string.IsNullOrWhiteSpace(name))
                        Sound.Play(Sound.MenuInvalid);
                    else
                    {
                        Sound.Play(Sound.MenuSelect);
                        // The hero path rewinds to and saves the slot before returning to the save
                        // selection screen. The other three characters return to the area map and
                        // continue their scene.
                        if (ToName == Character.Hero)
                        {
                            Character.Hero.Name = name;
                            Game.Rewind(saveData);
                            saveData.Save();
                            new SaveSelect().Set();
                        }
                        else if (ToName == Character.Girl)
                        {
                            Character.Girl.Name = name;
                            Game.AreaMap.Set();
                            Scene.FinishFirstConvoWithGirl();
                        }
                        else if (ToName == Character.Ally)
                        {
                            Character.Ally.Name = name;
                            Game.AreaMap.Set();
                            Scene.AfterNamingAlly();
                        }
                        else if (ToName == Character.Boyfriend)
                        {
                            Character.Boyfriend.Name = name;
                            Game.AreaMap.Set();
                            Scene.FinishNamingBoyfriend();
                        }
                    }
                }
                else
                    Sound.Play(Sound.MenuInvalid);
            }
            else if (Controls.PressedCancel)
            {
                // Cancel deletes one trailing character at a time; on an empty name it only plays
                // the invalid sound.
                if (name.Length > 0)
                {
                    Sound.Play(Sound.Cancel);
                    name = name.Remove(name.Length - 1);
                }
                else
                    Sound.Play(Sound.MenuInvalid);
            }
        }
    }
}
