/*
 * Runs the screen action for the screen coordinates x and y. These use the same grid as Party.Map
 * and the first two Party.WarpTo arguments. TileActionFor tests the pair against a long run of
 * fixed coordinates and ranges. For each match it warps the party, steps it one tile away, builds
 * and plays a dialogue scene, calls a Scene method, sets up a scripted battle, or moves it through
 * a wrapping desert grid. Scenes are built the same way each time: set the shared parent member,
 * add line keys and MethodCall, Cue or SFX objects in sequence, then call play(). Switch ids read
 * through Switch.Check and Switch.CheckAndThrow gate most of this, and several ids are read on
 * more than one screen, so which branch runs depends on switches set elsewhere.
 */
using System;
using System.Linq;
using VisionRiders.OFE;
using CalveVan.Characters;
using CalveVan.Items;
using CalveVan.BattleSystem;

namespace CalveVan.Scripting
{
    public static partial class AreaScript
    {
        /// <summary>
        /// parent, line and play are used without a qualifier inside a static class, so they are
        /// static members of AreaScript. WarpTo's arguments are map X, map Y, position X, position
        /// Y: the looping 5-6 by 21-22 block passes Party.Map and Party.MapPosition parts in that
        /// order. x and y are plain int parameters, so a warp inside one block never makes a later
        /// block in the same call match the destination screen.
        /// </summary>
        public static void TileActionFor(int x, int y)
        {
            // Screen (5,12) has two outcomes. With 0x0030 set and 0x004E not set, the party is
            // stepped one tile north and plays NoLeave10. In every other case it warps to (7,8) on
            // screen (10,8) facing south, the same spot the Final Back100 scene sends it to.
            if (x == 5 && y == 12)
            {
                if (Switch.Check("0x0030") && !Switch.Check("0x004E"))
                {
                    parent = "ClanHall";
                    // The step north and the turn are plain assignments, not wrapped in a
                    // MethodCall. So they take effect here, before play() is reached.
                    Party.MapPosition.Y--;
                    Party.Facing = (int)Direction.North;
                    line("NoLeave10");
                    play();
                }
                else
                {
                    // Facing is assigned after the warp, the order most warp blocks in this method
                    // use.
                    Party.WarpTo(10, 8, 7, 8);
                    Party.Facing = (int)Direction.South;
                }
            }

            if (x == 4 && y == 12)
            {
                // parent is set to MagicCaves on every call for this screen, whether or not the
                // intro plays.
                parent = "MagicCaves";

                // The intro is added only when CheckAndThrow returns false for 0x0004. The turn
                // west goes inside a MethodCall placed before the first line, unlike the direct
                // turn in the ClanHall block.
                if (!Switch.CheckAndThrow("0x0004"))
                {
                    new MethodCall(() => Party.Facing = (int)Direction.West);
                    line("Cave1Intro100");
                    line("Cave1Intro110");
                    play();
                }
            }

            // Screen (12,7) plays the Cave10Down lines when CheckAndThrow returns false for
            // 0x0081.
            if (x == 12 && y == 7)
            {
                if (!Switch.CheckAndThrow("0x0081"))
                {
                    parent = "MagicCaves";
                    // ForceBottom is set inside a MethodCall lambda, so nothing is changed at this
                    // point in the method. The assignment waits for whoever invokes the
                    // MethodCall.
                    new MethodCall(() => Game.AreaMap.ForceBottom = true);
                    line("Cave10Down100");
                    line("Cave10Down110");
                    play();
                }
            }

            // The plain warps start here. Each moves the party to a fixed screen and tile, and
            // some also set Facing after the warp.
            if (x == 10 && y == 8)
            {
                Party.WarpTo(15, 16, 7, 12);
                Party.Facing = (int)Direction.North;
            }

            if (x == 12 && y == 11)
            {
                Party.WarpTo(12, 10, 2, 7);
            }

            if (x == 6 && y == 8)
            {
                Party.WarpTo(15, 17, 7, 1);
            }

            if (x == 7 && y == 6)
            {
                Party.WarpTo(0, 14, 8, 12);
                Party.Facing = (int)Direction.North;
            }

            if (x == 9 && y == 7)
            {
                Party.WarpTo(1, 16, 7, 12);
                Party.Facing = (int)Direction.North;
            }

            // Screens (0,18) and (1,18) play the same WhereYouGoing100 line on every call, with no
            // switch. The party is then turned and stepped one tile: north on (0,18), west on
            // (1,18).
            if (x == 0 && y == 18)
            {
                parent = "Ship";
                line("WhereYouGoing100");
                // Turn and step share one MethodCall, so they happen together after the line in
                // the scene's sequence.
                new MethodCall(() => { Party.Facing = (int)Direction.North; Party.MapPosition.Y--; });
                play();
            }

            if (x == 1 && y == 18)
            {
                parent = "Ship";
                line("WhereYouGoing100");
                new MethodCall(() => { Party.Facing = (int)Direction.West; Party.MapPosition.X--; });
                play();
            }

            if (x == 4 && y == 7)
            {
                Party.WarpTo(17, 6, 9, 6);
            }

            // The destination screen X depends on which half of the screen the party is standing
            // in. MapPosition.X 8 or more gives WarpTo(23, 23, 5, 13), and 7 or less gives
            // WarpTo(0, 23, 5, 13).
            if (x == 5 && y == 3)
            {
                Party.WarpTo(Party.MapPosition.X > 7 ? 23 : 0, 23, 5, 13);
                Party.Facing = (int)Direction.North;
            }

            if (x == 20 && y == 5)
            {
                Party.WarpTo(20, 6, 12, 6);
            }

            // This warp only happens while Check returns false for 0x009B; once it returns true,
            // stepping here does nothing.
            if (x == 1 && y == 4)
            {
                if (!Switch.Check("0x009B"))
                {
                    Party.WarpTo(17, 4, 8, 1);
                }
            }

            if (x == 14 && y == 22)
            {
                Party.WarpTo(15, 22, 8, 1);
            }

            // Because && short-circuits, 0x00CD is passed to CheckAndThrow only when 0x00CB
            // already reads as set. Reordering the two tests would change when 0x00CD is touched.
            if (x == 14 && y == 13)
            {
                if (Switch.Check("0x00CB") && !Switch.CheckAndThrow("0x00CD"))
                {
                    // The title value, the note removal and the note addition all run at once,
                    // before play() is called. Only the Cue and the lines go into the scene.
                    Character.Ally.CurrentTitle = 4;
                    Party.RemoveNote("SetFalls");
                    Party.AddNote("King");
                    parent = "Set";
                    line("Next100");
                    line("Next110");
                    new Cue(1);
                    line("Next120");
                    line("Next130");
                    line("Next140");
                    line("Next150");
                    line("Next160");
                    line("Next180");
                    line("Next190");
                    line("Next200");
                    play();
                }
            }

            if (x == 19 && y == 6)
            {
                Party.WarpTo(19, 7, 4, 2);
            }

            // Screen (7,8) splits on MapPosition.X. Below 8 it warps to (1,12) on (3,17); 8 and
            // above go to (14,9) on (19,14).
            if (x == 7 && y == 8)
            {
                if (Party.MapPosition.X < 8)
                {
                    Party.WarpTo(3, 17, 1, 12);
                }
                else
                {
                    Party.WarpTo(19, 14, 14, 9);
                }
            }

            // Screens 5 to 6 by 21 to 22 form a 2 by 2 loop, handled only on their outer edges: X
            // edge 0 on column 5, X 15 on column 6, Y 0 on row 21, Y 13 on row 22. An inner edge
            // matches none of the four tests and nothing happens here. Example: on screen (5,22)
            // at (0,7) facing West, the party is sent to WarpTo(6, 22, 15, 7), keeping its row.
            if (x == 5 || x == 6)
            {
                if (y == 21 || y == 22)
                {
                    if (Party.Map.X == 5 && Party.MapPosition.X == 0 && Party.Facing == (int)Direction.West)
                        Party.WarpTo(6, Party.Map.Y, 15, Party.MapPosition.Y);
                    else if (Party.Map.X == 6 && Party.MapPosition.X == 15 && Party.Facing == (int)Direction.East)
                        Party.WarpTo(5, Party.Map.Y, 0, Party.MapPosition.Y);
                    else if (Party.Map.Y == 21 && Party.MapPosition.Y == 0 && Party.Facing == (int)Direction.North)
                        Party.WarpTo(Party.Map.X, 22, Party.MapPosition.X, 13);
                    else if (Party.Map.Y == 22 && Party.MapPosition.Y == 13 && Party.Facing == (int)Direction.South)
                        Party.WarpTo(Party.Map.X, 21, Party.MapPosition.X, 0);
                }
            }

            // Screen (21,2) loops onto itself vertically with no facing test. Standing at Y 0
            // warps to Y 13 on the same screen and X, and Y 13 warps to Y 0.
            if (x == 21 && y == 2)
            {
                if (Party.MapPosition.Y == 0)
                    Party.WarpTo(Party.Map.X, Party.Map.Y, Party.MapPosition.X, 13);
                else if (Party.MapPosition.Y == 13)
                    Party.WarpTo(Party.Map.X, Party.Map.Y, Party.MapPosition.X, 0);
            }

            // Screens (2,7) and (16,17) link both ways. From (2,7), facing East lands at (1,6) on
            // (16,17), and any other facing at (14,7). From (16,17), MapPosition.X 0 returns to
            // (12,4) facing West, and any other X to (14,4) facing East.
            if (x == 2 && y == 7)
            {
                if (Party.Facing == (int)Direction.East)
                {
                    Party.WarpTo(16, 17, 1, 6);
                }
                else
                {
                    Party.WarpTo(16, 17, 14, 7);
                }
            }

            if (x == 16 && y == 17)
            {
                if (Party.MapPosition.X == 0)
                {
                    Party.WarpTo(2, 7, 12, 4);
                    Party.Facing = (int)Direction.West;
                }
                else
                {
                    Party.WarpTo(2, 7, 14, 4);
                    Party.Facing = (int)Direction.East;
                }
            }

            // A one-way warp to (7,1) on (14,18), facing south.
            if (x == 3 && y == 7)
            {
                Party.WarpTo(14, 18, 7, 1);
                Party.Facing = (int)Direction.South;
            }

            // Screen (4,0) warps only once 0x010B reads as set. That id is passed to CheckAndThrow
            // on the Final screen (15,18) at position (10,4).
            if (x == 4 && y == 0)
            {
                if (Switch.Check("0x010B"))
                {
                    Party.WarpTo(15, 20, 5, 12);
                    Party.Facing = (int)Direction.North;
                }
            }

            // Facing north and chest 8 not yet opened must both hold before 0x0012 is passed to
            // CheckAndThrow. Any other approach leaves that switch untouched and plays nothing.
            if (x == 3 && y == 17)
            {
                if (Party.Facing == (int)Direction.North && !Chest.HasBeenOpened(8))
                {
                    parent = "Forest";

                    if (!Switch.CheckAndThrow("0x0012"))
                    {
                        line("Shallow10");
                        new MethodCall(() => Party.Facing = (int)Direction.West);
                        line("Shallow20");
                        line("Shallow30");
                        line("Shallow40");
                        play();
                    }
                }
            }

            // Screen (3,14) splits on MapPosition.Y. Rows up to 6 get the Noise scene gated by
            // 0x0016; rows 7 and beyond get the Probe battle gated by 0xC002.
            if (x == 3 && y == 14)
            {
                if (Party.MapPosition.Y <= 6)
                {
                    if (!Switch.CheckAndThrow("0x0016"))
                    {
                        parent = "Forest";
                        new SFX(36, 0.5f);
                        line("Noise10");
                        line("Noise20");
                        line("Noise30");
                        line("Noise40");
                        play();
                    }
                }
                else
                {
                    // 0xC002 is read with Check and thrown only inside the ScriptedBattle lambda.
                    // So this branch sets up the scene and the battle again on each call until
                    // that lambda has run.
                    if (!Switch.Check("0xC002"))
                    {
                        parent = "Forest";
                        new SFX(36);
                        line("Probe10");
                        new MethodCall(() => Party.Facing = (int)Direction.North);
                        line("Probe20");
                        // OnStart is assigned with =, so it replaces any handler set earlier. The
                        // lambda ignores its battle argument and only adds Probe200 to Probe230.
                        Battle.OnStart = battle =>
                            {
                                line("Probe200");
                                line("Probe210");
                                line("Probe220");
                                line("Probe230");
                            };
                        // ScriptedBattle receives 8, false, a lambda, null and a one-element enemy
                        // array. The lambda throws 0xC002, adds the Probe note, adds Probe100 to
                        // Probe130 with a west turn before Probe130, and calls Script.Play()
                        // itself.
                        new ScriptedBattle(8, false, () =>
                            {
                                Switch.Throw("0xC002");
                                Party.AddNote("Probe");
                                line("Probe100");
                                line("Probe110");
                                line("Probe120");
                                new MethodCall(() => Party.Facing = (int)Direction.West);
                                line("Probe130");
                                Script.Play();
                            },
                            null,
                            new EnemyType[] { EnemyType.Probe.Invariable() });
                        // This block uses Script.Play() where the rest of the method calls play().
                        // It comes after Probe10, the north turn and Probe20.
                        Script.Play();
                    }
                }
            }

            // The Forest arrival lines play when CheckAndThrow returns false for 0x0013.
            if (x == 1 && y == 12)
            {
                if (!Switch.CheckAndThrow("0x0013"))
                {
                    parent = "Forest";
                    line("Arrive10");
                    line("Arrive20");
                    line("Arrive30");
                    play();
                }
            }

            // Screen (1,13) has no switch. The Demo lines play on every call for this screen, then
            // a MethodCall turns the party south and steps it one tile down.
            if (x == 1 && y == 13)
            {
                parent = "Demo";
                line("10");
                line("20");
                line("30");
                line("40");
                line("50");
                new MethodCall(() => { Party.Facing = (int)Direction.South; Party.MapPosition.Y++; });
                play();
            }

            // The Dungeon screen (21,21) steps the party back north with NotYet10 while Check
            // returns false for 0x0031.
            if (x == 21 && y == 21)
            {
                if (!Switch.Check("0x0031"))
                {
                    parent = "Dungeon";
                    line("NotYet10");
                    new MethodCall(() => { Party.MapPosition.Y--; Party.Facing = (int)Direction.North; });
                    play();
                }
            }

            // The Partner note is added before Scene.NameBoyfriend runs, and both happen only when
            // CheckAndThrow returns false for 0x0032.
            if (x == 21 && y == 22)
            {
                if (!Switch.CheckAndThrow("0x0032"))
                {
                    Party.AddNote("Partner");
                    Scene.NameBoyfriend();
                }
            }

            // Screens (22,22) and (20,21) both read 0x0033. While it reads as unset, (22,22) sends
            // the party back south and (20,21) calls Scene.RescueAlly. Once it reads as set,
            // (22,22) moves on to the Together scene gated by 0x003A, and (20,21) does nothing.
            if (x == 22 && y == 22)
            {
                if (!Switch.Check("0x0033"))
                {
                    parent = "Dungeon";
                    line("NotYet100");
                    line("NotYet110");
                    new MethodCall(() => { Party.MapPosition.Y++; Party.Facing = (int)Direction.South; });
                    play();
                }
                else
                {
                    if (!Switch.CheckAndThrow("0x003A"))
                    {
                        parent = "Dungeon";
                        line("Together10");
                        line("Together20");
                        line("Together30");
                        line("Together40");
                        play();
                    }
                }
            }

            if (x == 20 && y == 21)
            {
                if (!Switch.Check("0x0033"))
                {
                    Scene.RescueAlly();
                }
            }

            // The Water lines play when CheckAndThrow returns false for 0x0039.
            if (x == 23 && y == 20)
            {
                if (!Switch.CheckAndThrow("0x0039"))
                {
                    parent = "Dungeon";
                    line("Water10");
                    line("Water20");
                    line("Water30");
                    line("Water40");
                    play();
                }
            }

            // Here Facing is set before the warp, the reverse of the order used by the warps to
            // (0,14) and (1,16).
            if (x == 7 && y == 7)
            {
                Party.Facing = (int)Direction.North;
                Party.WarpTo(10, 14, 3, 13);
            }

            // Screen (10,14) sets parent to Ship on every call. It steps the party one tile south
            // while 0x0061 reads as unset. The warp from (7,7) lands on this screen, but this
            // block does not run in that call because x and y are still (7,7).
            if (x == 10 && y == 14)
            {
                parent = "Ship";

                if (!Switch.Check("0x0061"))
                {
                    line("NotYet100");
                    line("NotYet110");
                    new MethodCall(() => { Party.MapPosition.Y++; Party.Facing = (int)Direction.South; });
                    play();
                }
            }

            // The Ship arrival scenes on (8,14) and (9,16) each play when CheckAndThrow returns
            // false for their own id.
            if (x == 8 && y == 14)
            {
                if (!Switch.CheckAndThrow("0x0062"))
                {
                    parent = "Ship";
                    line("Enter100");
                    line("Enter110");
                    line("Enter120");
                    line("Enter130");
                    line("Enter140");
                    play();
                }
            }

            if (x == 9 && y == 16)
            {
                if (!Switch.CheckAndThrow("0x0067"))
                {
                    parent = "Ship";
                    line("Approach100");
                    line("Approach110");
                    line("Approach120");
                    line("Approach130");
                    line("Approach140");
                    line("Approach150");
                    play();
                }
            }

            // Screens (17,7) and (4,3) link both ways. (17,7) warps only when facing north, to
            // (8,2) on (4,3). (4,3) always warps back to (7,1) on (17,7), facing south.
            if (x == 17 && y == 7)
            {
                if (Party.Facing == (int)Direction.North)
                {
                    Party.WarpTo(4, 3, 8, 2);
                }
            }

            if (x == 4 && y == 3)
            {
                Party.WarpTo(17, 7, 7, 1);
                Party.Facing = (int)Direction.South;
            }

            // Facing north is applied at once. NPC.Clear(0) waits in a MethodCall placed after
            // Warning140.
            if (x == 15 && y == 13)
            {
                if (!Switch.CheckAndThrow("0x0071"))
                {
                    parent = "Pass";
                    Party.Facing = (int)Direction.North;
                    line("Warning100");
                    line("Warning110");
                    line("Warning120");
                    line("Warning130");
                    line("Warning140");
                    new MethodCall(() => CalveVan.Maps.NPC.Clear(0));
                    play();
                }
            }

            // With 0xCF04 set, && stops before CheckAndThrow, so 0x0072 is not passed to it. The
            // same 0xCF04 decides whether (17,8) replays its short Lost reminder.
            if (x == 14 && y == 10)
            {
                if (!Switch.Check("0xCF04") && !Switch.CheckAndThrow("0x0072"))
                {
                    parent = "Pass";
                    // ForceTop is set at once, before play(). The south turn and MapPosition.Y = 6
                    // wait in a MethodCall after Rival100.
                    Game.AreaMap.ForceTop = true;
                    new Cue(18);
                    line("Rival100");
                    new MethodCall(() => { Party.Facing = (int)Direction.South; Party.MapPosition.Y = 6; });
                    line("Rival110");
                    line("Rival120");
                    line("Rival130");
                    line("Rival140");
                    line("Rival150");
                    line("Rival160");
                    line("Rival170");
                    new SFX(25);
                    new MethodCall(() => CalveVan.Maps.NPC.Clear(0));
                    line("Rival180");
                    line("Rival190");
                    // The a or b reply is chosen while the scene is built, by whether the
                    // inventory holds the Translator at that moment. The Lost scene on (17,8)
                    // drops every Translator.
                    if (Party.Inventory.Contains(Item.Find("Translator")))
                    {
                        line("Rival200a");
                        line("Rival210a");
                    }
                    else
                    {
                        line("Rival200b");
                        line("Rival210b");
                    }
                    new Cue(22);
                    play();
                }
            }

            // Screen (17,8) sets parent to Pass first. At MapPosition.Y 1 the party warps to
            // (7,12) on (17,7). Anywhere else, the full Lost scene plays when CheckAndThrow
            // returns false for 0x007A. Otherwise, while 0xCF04 reads as unset, only Lost170 to
            // Lost190 replay and the party is turned south and stepped down.
            if (x == 17 && y == 8)
            {
                parent = "Pass";

                if (Party.MapPosition.Y == 1)
                {
                    Party.WarpTo(17, 7, 7, 12);
                }
                else
                {
                    if (!Switch.CheckAndThrow("0x007A"))
                    {
                        // The inventory and the notes change immediately, not inside a MethodCall,
                        // so they already hold before play() is called.
                        Party.Inventory.DropAll(Item.Find("Translator"));
                        Party.RemoveNote("North");
                        Party.AddNote("Lost");
                        line("Lost100");
                        new MethodCall(() => Party.Facing = (int)Direction.South);
                        line("Lost110");
                        line("Lost120");
                        line("Lost130");
                        line("Lost140");
                        line("Lost150");
                        line("Lost160");
                        line("Lost170");
                        line("Lost180");
                        line("Lost190");
                        // Only the step down is deferred to the end; the south turn sits earlier
                        // in the scene, after Lost100.
                        new MethodCall(() => Party.MapPosition.Y++);
                        play();
                    }
                    else if (!Switch.Check("0xCF04"))
                    {
                        line("Lost170");
                        line("Lost180");
                        line("Lost190");
                        new MethodCall(() => { Party.Facing = (int)Direction.South; Party.MapPosition.Y++; });
                        play();
                    }
                }
            }

            // A one-way warp to (5,12) on (10,21).
            if (x == 7 && y == 0)
            {
                Party.WarpTo(10, 21, 5, 12);
            }

            // Game.Progress is incremented in the same branch as the note swap. It goes up by one
            // each time CheckAndThrow returns false for 0x0083 on this screen.
            if (x == 9 && y == 22)
            {
                parent = "North";

                if (!Switch.CheckAndThrow("0x0083"))
                {
                    Party.RemoveNote("RecoveredBracelet");
                    Party.AddNote("FrigidNorth");
                    Game.Progress++;
                    line("Enter100");
                    line("Enter110");
                    line("Enter120");
                    line("Enter130");
                    line("Enter140");
                    line("Enter150");
                    line("Enter160");
                    play();
                }
            }

            // && binds tighter than ||, so this matches (10,17) or (11,17) and nothing else.
            if (x == 10 && y == 17 || x == 11 && y == 17)
            {
                parent = "North";

                if (!Switch.CheckAndThrow("0x0084"))
                {
                    line("Blizzard100");
                    line("Blizzard110");
                    line("Blizzard120");
                    line("Blizzard130");
                    line("Blizzard140");
                    play();
                }
            }

            // While 0x0085 reads as unset, the party is pushed back south on every call. Canyon100
            // to Canyon130 are added only when CheckAndThrow returns false for 0x0086, and
            // Canyon140 is added either way. 0x0085 is the id that screen (12,14) passes to
            // CheckAndThrow before Scene.ConfrontAlly.
            if (x == 11 && y == 15)
            {
                parent = "North";

                if (!Switch.Check("0x0085"))
                {
                    if (!Switch.CheckAndThrow("0x0086"))
                    {
                        line("Canyon100");
                        line("Canyon110");
                        line("Canyon120");
                        line("Canyon130");
                    }

                    line("Canyon140");
                    new MethodCall(() => { Party.Facing = (int)Direction.South; Party.MapPosition.Y++; });
                    play();
                }
            }

            if (x == 12 && y == 14)
            {
                if (!Switch.CheckAndThrow("0x0085"))
                {
                    Scene.ConfrontAlly();
                }
            }

            // Screens (12,13) and (13,13) form an if/else if pair. The (13,13) branch calls
            // Scene.GetMissiles without setting parent.
            if (x == 12 && y == 13)
            {
                if (!Switch.CheckAndThrow("0x0087"))
                {
                    parent = "North";
                    line("Ship100");
                    line("Ship110");
                    line("Ship120");
                    line("Ship130");
                    line("Ship140");
                    line("Ship150");
                    play();
                }
            }
            else if (x == 13 && y == 13)
            {
                if (!Switch.CheckAndThrow("0x0088"))
                {
                    Scene.GetMissiles();
                }
            }

            // Screens 19 to 23 by 10 to 13, except (23,13), are one desert field; the current cell
            // is Party.DesertPosition. Only a step outward off an edge changes the cell: X 0
            // facing West, X 15 facing East, Y 0 facing North, Y 13 facing South. Any other call
            // returns from the whole method. That skips nothing, because no later block tests
            // coordinates in this range.
            if (x >= 19 && x <= 23 && y >= 10 && y <= 13)
            {
                if (x != 23 || y != 13)
                {
                    // Each edge branch moves DesertPosition one cell and puts the party on the
                    // opposite edge of the screen. For example, leaving X 15 facing East gives
                    // DesertPosition.X plus 1 and MapPosition.X 0, with MapPosition.Y unchanged.
                    if (Party.MapPosition.X == 0 && Party.Facing == (int)Direction.West)
                    {
                        Party.DesertPosition.X--;
                        Party.MapPosition.X = 15;
                    }
                    else if (Party.MapPosition.X == 15 && Party.Facing == (int)Direction.East)
                    {
                        Party.DesertPosition.X++;
                        Party.MapPosition.X = 0;
                    }
                    else if (Party.MapPosition.Y == 0 && Party.Facing == (int)Direction.North)
                    {
                        Party.DesertPosition.Y--;
                        Party.MapPosition.Y = 13;
                    }
                    else if (Party.MapPosition.Y == 13 && Party.Facing == (int)Direction.South)
                    {
                        Party.DesertPosition.Y++;
                        Party.MapPosition.Y = 0;
                    }
                    else
                    {
                        return;
                    }

                    // Only X is passed through Mather.Wrap with 0 and 8. Y keeps the value the
                    // edge step gave it.
                    Party.DesertPosition.X = Mather.Wrap(Party.DesertPosition.X, 0, 8);

                    // When a northward step leaves DesertPosition.Y below 1, Y is set to 7, unless
                    // X is 1 or 0xC01B reads as set.
                    if (Party.DesertPosition.Y < 1 && Party.Facing == (int)Direction.North && Party.DesertPosition.X != 1 && !Switch.Check("0xC01B"))
                    {
                        Party.DesertPosition.Y = 7;
                    }

                    // The cell is mapped to one of the field's screens in a fixed order. The named
                    // row-8 cells come first, then the rest of row 8, the named row-0 cells, the
                    // rest of row 0, and single cells; every other cell gets (22,13). Example:
                    // cell (6,3) matches no case and lands on (22,13), while cell (5,3) lands on
                    // (19,11).
                    int cellX = Party.DesertPosition.X;
                    int cellY = Party.DesertPosition.Y;

                    int screenX = 0;
                    int screenY = 0;

                    // The row-8 exceptions must stay ahead of the cellY == 8 test. (3,8) maps to
                    // (21,13) and (6,8) to (19,10); otherwise the row rule would catch both.
                    if (cellX == 3 && cellY == 8)
                    {
                        screenX = 21;
                        screenY = 13;
                    }
                    else if (cellX == 6 && cellY == 8)
                    {
                        screenX = 19;
                        screenY = 10;
                    }
                    else if (cellY == 8)
                    {
                        if (cellX % 2 == 0)
                        {
                            screenX = 20;
                        }
                        else
                        {
                            screenX = 19;
                        }

                        screenY = 13;
                    }
                    else if (cellX == 1 && cellY == 0)
                    {
                        screenX = 21;
                        screenY = 10;
                    }
                    else if (cellX == 3 && cellY == 0)
                    {
                        screenX = 23;
                        screenY = 10;
                    }
                    else if (cellY == 0)
                    {
                        if (cellX % 2 == 0)
                        {
                            screenX = 20;
                        }
                        else
                        {
                            screenX = 22;
                        }

                        screenY = 10;
                    }
                    else if (cellX == 3 && cellY == 5)
                    {
                        screenX = 21;
                        screenY = 12;
                    }
                    else if (cellX == 1 && cellY == 5)
                    {
                        screenX = 22;
                        screenY = 12;
                    }
                    else if (cellX == 2 && cellY == 2)
                    {
                        screenX = 19;
                        screenY = 12;
                    }
                    else if (cellX == 6 && cellY == 4)
                    {
                        screenX = 23;
                        screenY = 12;
                    }
                    else if (cellX == 3 && cellY == 3)
                    {
                        screenX = 20;
                        screenY = 12;
                    }
                    else if (cellX == 5 && cellY == 3)
                    {
                        screenX = 19;
                        screenY = 11;
                    }
                    else if (cellX == 0 && cellY == 2)
                    {
                        screenX = 20;
                        screenY = 11;
                    }
                    else if (cellX == 1 && cellY == 7)
                    {
                        screenX = 23;
                        screenY = 11;
                    }
                    else if (cellX == 5 && cellY == 1)
                    {
                        screenX = 22;
                        screenY = 11;
                    }
                    else if (cellX == 4 && cellY == 6)
                    {
                        screenX = 21;
                        screenY = 11;
                    }
                    else
                    {
                        screenX = 22;
                        screenY = 13;
                    }

                    // Only Party.Map is replaced here. MapPosition was already moved to the
                    // opposite edge by the branch above.
                    Party.Map.X = screenX;
                    Party.Map.Y = screenY;

                    // Blanks the screen for 8 frames, after Party.Map is switched by hand rather
                    // than through WarpTo.
                    Game.AreaMap.BlankFor(8);
                }
            }

            // The Desert Base scene plays when CheckAndThrow returns false for 0x00A4. Two
            // MethodCalls bracket Base110 to Base220: the first turns south and sets ForceTop, and
            // the one before Base230 turns east and clears it.
            if (x == 22 && y == 8)
            {
                if (!Switch.CheckAndThrow("0x00A4"))
                {
                    parent = "Desert";
                    line("Base100");
                    new MethodCall(() => { Party.Facing = (int)Direction.South; Game.AreaMap.ForceTop = true; });
                    line("Base110");
                    line("Base120");
                    line("Base130");
                    line("Base140");
                    line("Base150");
                    line("Base160");
                    line("Base170");
                    line("Base180");
                    line("Base190");
                    line("Base200");
                    line("Base210");
                    line("Base220");

                    new MethodCall(() =>
                    {
                        Party.Facing = (int)Direction.East;
                        Game.AreaMap.ForceTop = false;
                    });

                    line("Base230");
                    play();
                }
            }

            // Row 23 is the Bridge. parent is set for every x on this row, and each listed x has
            // its own switch. The line groups run 1 to 16 while x skips 4, 7, 10, 13, 16 and 19,
            // so from x == 5 on, the group number no longer equals x.
            if (y == 23)
            {
                parent = "Bridge";

                if (x == 1 && !Switch.CheckAndThrow("0x00B0"))
                {
                    line("1-100");
                    // The first bridge scene sets MapPosition.Y to 6, the south turn and ForceTop
                    // in one MethodCall. A later MethodCall turns east and clears ForceTop.
                    new MethodCall(() => { Party.Facing = (int)Direction.South; Party.MapPosition.Y = 6; Game.AreaMap.ForceTop = true; });
                    line("1-110");
                    line("1-120");
                    line("1-130");
                    line("1-140");
                    line("1-150");

                    new MethodCall(() =>
                    {
                        Party.Facing = (int)Direction.East;
                        Game.AreaMap.ForceTop = false;
                    });

                    // "1-160" is queued after play, and joins the scene that is already playing.
                    play(); line("1-160");
                }

                if (x == 2 && !Switch.CheckAndThrow("0x00B1"))
                {
                    line("2-100");
                    line("2-110");
                    line("2-120");
                    line("2-130");
                    line("2-140");
                    play();
                }

                if (x == 3 && !Switch.CheckAndThrow("0x00B2"))
                {
                    line("3-100");
                    line("3-110");
                    line("3-120");
                    line("3-130");
                    line("3-140");
                    play();
                }

                if (x == 5 && !Switch.CheckAndThrow("0x00B3"))
                {
                    line("4-100");
                    line("4-110");
                    line("4-120");
                    line("4-130");
                    line("4-140");
                    play();
                }

                if (x == 6 && !Switch.CheckAndThrow("0x00B4"))
                {
                    line("5-100");
                    line("5-110");
                    line("5-120");
                    line("5-130");
                    line("5-140");
                    line("5-150");
                    line("5-160");
                    play();
                }

                if (x == 8 && !Switch.CheckAndThrow("0x00B5"))
                {
                    line("6-100");
                    line("6-110");
                    line("6-120");
                    line("6-130");
                    line("6-140");
                    line("6-150");
                    line("6-160");
                    line("6-170");
                    play();
                }

                if (x == 9 && !Switch.CheckAndThrow("0x00B6"))
                {
                    line("7-100");
                    line("7-110");
                    line("7-120");
                    line("7-130");
                    line("7-140");
                    line("7-150");
                    line("7-160");
                    play();
                }

                // Bridge groups 8, 14 and 15 use a set of keys that is not contiguous, such as
                // 8-130 followed by 8-160. The keys are passed exactly as written.
                if (x == 11 && !Switch.CheckAndThrow("0x00B7"))
                {
                    line("8-100");
                    line("8-110");
                    line("8-120");
                    line("8-130");
                    line("8-160");
                    line("8-170");
                    play();
                }

                if (x == 12 && !Switch.CheckAndThrow("0x00B8"))
                {
                    line("9-100");
                    line("9-110");
                    line("9-120");
                    line("9-130");
                    line("9-140");
                    play();
                }

                if (x == 14 && !Switch.CheckAndThrow("0x00B9"))
                {
                    line("10-100");
                    line("10-110");
                    line("10-120");
                    line("10-130");
                    line("10-140");
                    line("10-150");
                    line("10-160");
                    play();
                }

                // Bridge 11 opens with Cue 18 and sets MapPosition.Y 6, the south turn and
                // ForceTop in a MethodCall. After 11-190 comes SFX 25, and a MethodCall clears NPC
                // 0 and ForceTop together. It ends with Cue 11 and SFX 19 after 11-200.
                if (x == 15 && !Switch.CheckAndThrow("0x00BA"))
                {
                    new Cue(18);
                    line("11-100");
                    new MethodCall(() => { Party.MapPosition.Y = 6; Party.Facing = (int)Direction.South; Game.AreaMap.ForceTop = true; });
                    line("11-110");
                    line("11-120");
                    line("11-130");
                    line("11-140");
                    line("11-150");
                    line("11-160");
                    line("11-170");
                    line("11-180");
                    line("11-190");
                    new SFX(25);
                    new MethodCall(() => { CalveVan.Maps.NPC.Clear(0); Game.AreaMap.ForceTop = false; });
                    line("11-200");
                    new Cue(11);
                    new SFX(19);
                    play();
                }

                if (x == 17 && !Switch.CheckAndThrow("0x00BB"))
                {
                    line("12-100");
                    line("12-110");
                    line("12-120");
                    line("12-130");
                    line("12-140");
                    play();
                }

                if (x == 18 && !Switch.CheckAndThrow("0x00BC"))
                {
                    line("13-100");
                    line("13-110");
                    line("13-120");
                    line("13-130");
                    line("13-140");
                    line("13-150");
                    play();
                }

                if (x == 20 && !Switch.CheckAndThrow("0x00BD"))
                {
                    line("14-130");
                    line("14-140");
                    line("14-150");
                    line("14-160");
                    play();
                }

                if (x == 21 && !Switch.CheckAndThrow("0x00BE"))
                {
                    line("15-100");
                    line("15-110");
                    line("15-120");
                    line("15-140");
                    line("15-150");
                    line("15-180");
                    line("15-190");
                    line("15-200");
                    play();
                }

                if (x == 22 && !Switch.CheckAndThrow("0x00BF"))
                {
                    line("16-100");
                    line("16-110");
                    line("16-120");
                    line("16-130");
                    line("16-140");
                    line("16-150");
                    line("16-160");
                    line("16-170");
                    play();
                }
            }

            // Screen (9,2) always warps to (9,13) on (15,7), facing north. The Fort exit on (15,1)
            // warps onto (9,2), but this block does not run in that call because x and y are still
            // (15,1).
            if (x == 9 && y == 2)
            {
                Party.WarpTo(15, 7, 9, 13);
                Party.Facing = (int)Direction.North;
            }

            // The Pool scene needs the Ally in the party, 0x00DF reading as unset, and
            // CheckAndThrow returning false for 0x00D5, tested in that order. 0x00DF is the id the
            // Fort exit on (15,1) passes to CheckAndThrow.
            if (x == 15 && y == 5)
            {
                if (Party.Includes(Character.Ally) && !Switch.Check("0x00DF") && !Switch.CheckAndThrow("0x00D5"))
                {
                    parent = "Fort";
                    line("Pool100");
                    new MethodCall(() => Party.Facing = (int)Direction.South);
                    line("Pool110");
                    line("Pool120");
                    line("Pool130");
                    line("Pool140");
                    line("Pool150");
                    line("Pool160");
                    // After the last Pool line the party is moved three tiles down in one step.
                    new MethodCall(() => Party.MapPosition.Y += 3);
                    play();
                }
            }

            // Screens (14,1), (14,2) and (15,1) form one if/else if chain. On (14,1), while 0x00D3
            // reads as unset, MapPosition.Y below 10 calls Scene.MeetTheKing, and 10 or more steps
            // the party north with NotYet100. Once 0x00D3 reads as set, nothing happens here.
            if (x == 14 && y == 1)
            {
                if (Party.MapPosition.Y < 10 && !Switch.Check("0x00D3"))
                {
                    Scene.MeetTheKing();
                }
                else if (!Switch.Check("0x00D3"))
                {
                    parent = "Fort";
                    line("NotYet100");
                    new MethodCall(() => { Party.Facing = (int)Direction.North; Party.MapPosition.Y--; });
                    play();
                }
            }
            else if (x == 14 && y == 2)
            {
                if (!Switch.CheckAndThrow("0x00D8"))
                {
                    parent = "Fort";
                    line("Water100");
                    line("Water110");
                    line("Water120");
                    line("Water140");
                    play();
                }
            }
            else if (x == 15 && y == 1)
            {
                // Only a northward step leaves the Fort. The warp to (9,2) at (9,2) runs first,
                // then the Next scene is built when CheckAndThrow returns false for 0x00DF.
                if (Party.Facing == (int)Direction.North)
                {
                    Party.WarpTo(9, 2, 9, 2);

                    if (!Switch.CheckAndThrow("0x00DF"))
                    {
                        parent = "Fort";
                        line("Next110");
                        line("Next120");
                        line("Next140");
                        line("Next180");
                        line("Next190");
                        line("Next200");
                        // Here the note swap waits in a MethodCall at the end of the scene, unlike
                        // the Set King scene, where the notes change immediately.
                        new MethodCall(() =>
                        {
                            Party.RemoveNote("KingBetrayal");
                            Party.AddNote("ToTheDragonkin");
                        });
                        play();
                    }
                }
            }

            // While 0x00F0 reads as unset, the Grotto entrance plays NotYet100 to NotYet120 and
            // steps the party one tile south.
            if (x == 19 && y == 5)
            {
                if (!Switch.Check("0x00F0"))
                {
                    parent = "Grotto";
                    line("NotYet100");
                    line("NotYet110");
                    line("NotYet120");
                    new MethodCall(() => { Party.MapPosition.Y++; Party.Facing = (int)Direction.South; });
                    play();
                }
            }

            // 0xCF09 picks the destination, both at (7,1): screen (19,2) while it reads as unset,
            // (18,2) once set. Screen (19,2) calls Scene.GrottoBoss under the same condition, so
            // this warp leads to the boss screen only while that switch is clear.
            if (x == 18 && y == 1)
            {
                if (!Switch.Check("0xCF09"))
                {
                    Party.WarpTo(19, 2, 7, 1);
                }
                else
                {
                    Party.WarpTo(18, 2, 7, 1);
                }
            }

            if (x == 19 && y == 2)
            {
                if (!Switch.Check("0xCF09"))
                {
                    Scene.GrottoBoss();
                }
            }

            // On (17,22) the warp to (7,8) on (10,8) sits inside a MethodCall after Back100. So it
            // does not happen here, unlike the direct WarpTo to the same place on (5,12).
            if (x == 17 && y == 22)
            {
                parent = "Final";
                line("Back100");
                new MethodCall(() => Party.WarpTo(10, 8, 7, 8));
                play();
            }

            // From here to the end, the Final screens form one if/else if chain, so at most one of
            // them runs per call. (17,21) plays the Alarm scene when CheckAndThrow returns false
            // for 0x0101. Inside it, two MethodCalls turn the party south, then north with
            // ForceBottom set.
            if (x == 17 && y == 21)
            {
                if (!Switch.CheckAndThrow("0x0101"))
                {
                    parent = "Final";
                    new SFX(29);
                    line("Alarm100");
                    new MethodCall(() => Party.Facing = (int)Direction.South);
                    line("Alarm110");
                    line("Alarm120");
                    line("Alarm130");
                    line("Alarm140");
                    new MethodCall(() => { Party.Facing = (int)Direction.North; Game.AreaMap.ForceBottom = true; });
                    line("Alarm150");
                    line("Alarm160");
                    line("Alarm170");
                    line("Alarm180");
                    line("Alarm190");
                    line("Alarm200");
                    line("Alarm210");
                    line("Alarm220");
                    line("Alarm230");
                    line("Alarm240");
                    line("Alarm250");
                    line("Alarm260");
                    line("Alarm270");
                    play();
                }
            }
            else if (x == 15 && y == 21)
            {
                // While 0x0104 reads as unset, the Airlock checks two things. Having both the Ally
                // and the SpaceSuit plays Airlock200 and 210 and calls Switch.Throw on 0x0104, the
                // id this branch reads with Check. Otherwise the reply depends on whether the Ally
                // is present, and the party is turned east and stepped one tile right. play() is
                // reached in both cases.
                if (!Switch.Check("0x0104"))
                {
                    parent = "Final";

                    if (Party.Includes(Character.Ally) && Party.Inventory.Contains(Item.Find("SpaceSuit")))
                    {
                        line("Airlock200");
                        line("Airlock210");
                        Switch.Throw("0x0104");
                    }
                    else
                    {
                        if (Party.Includes(Character.Ally))
                        {
                            line("Airlock100");
                            line("Airlock110");
                            line("Airlock120");
                        }
                        else
                        {
                            line("Airlock300");
                        }

                        new MethodCall(() => { Party.Facing = (int)Direction.East; Party.MapPosition.X++; });
                    }

                    play();
                }
            }
            else if (x == 18 && y == 19)
            {
                parent = "Final";

                // Minas100 and Minas110 are added only when neither 0x0108 nor 0x0109 reads as
                // set.
                if (!Switch.Check("0x0108") && !Switch.Check("0x0109"))
                {
                    line("Minas100");
                    line("Minas110");
                }

                // Without the Ally, && stops before CheckAndThrow, so 0x0108 is not passed to it.
                // The else branch, gated on 0x0108 and on CheckAndThrow for 0x0109, then decides
                // whether the MinasAlt lines play.
                if (Party.Includes(Character.Ally) && !Switch.CheckAndThrow("0x0108"))
                {
                    line("Minas120");
                    line("Minas130");
                    line("Minas140");
                    line("Minas150");
                    play();
                }
                else
                {
                    if (!Switch.Check("0x0108") && !Switch.CheckAndThrow("0x0109"))
                    {
                        line("MinasAlt100");
                        line("MinasAlt110");
                        line("MinasAlt120");
                        line("MinasAlt130");
                        play();
                    }
                }
            }
            else if (x == 16 && y == 19)
            {
                parent = "Final";
                int mapX = Party.MapPosition.X;
                int mapY = Party.MapPosition.Y;

                // Screen (16,19) splits on MapPosition.Y 11. From 11 down, Map100 and Map110 are
                // added while 0x0106 reads as unset. The Ally path adds Map120 when CheckAndThrow
                // returns false for 0x0105, and a Rival in the party instead throws 0x0106. Each
                // of the three steps may call play() on its own.
                if (mapY >= 11)
                {
                    if (!Switch.Check("0x0106"))
                    {
                        line("Map100");
                        line("Map110");
                    }

                    if (Party.Includes(Character.Ally) && !Switch.CheckAndThrow("0x0105"))
                    {
                        line("Map120");
                        play();
                    }
                    else
                    {
                        if (Party.Includes(Character.Rival))
                        {
                            // 0x0106 is thrown before the CheckAndThrow on the same id just below,
                            // so taking this Rival path changes what that check sees.
                            Switch.Throw("0x0106");
                            play();
                        }
                    }

                    if (!Switch.CheckAndThrow("0x0106"))
                    {
                        line("Map130");
                        play();
                    }
                }
                else
                {
                    // Above row 11, each listed MapPosition plays one fixed line, and (7,6) plays
                    // only with the Rival in the party. Any other position does nothing.
                    if (mapX == 7 && mapY == 2)
                    {
                        line("Map04-10");
                        play();
                    }
                    else if (mapX == 11 && mapY == 1)
                    {
                        line("Map05-10");
                        play();
                    }
                    else if (mapX == 9 && mapY == 5)
                    {
                        line("Map03-10");
                        play();
                    }
                    else if (mapX == 7 && mapY == 6)
                    {
                        if (Party.Includes(Character.Rival))
                        {
                            line("Map08-10");
                            line("Map08-20");
                            play();
                        }
                    }
                    else if (mapX == 1 && mapY == 8)
                    {
                        line("Map06-10");
                        play();
                    }
                    else if (mapX == 8 && mapY == 9)
                    {
                        line("Map07-10");
                        play();
                    }
                }
            }
            else if (x == 16 && y == 18)
            {
                parent = "Final";
                int mapX = Party.MapPosition.X;
                int mapY = Party.MapPosition.Y;

                if (mapX == 5 && mapY == 10)
                {
                    line("Map01-10");
                    play();
                }
                else if (mapX == 11 && mapY == 12)
                {
                    line("Map02-10");
                    line("Map02-20");
                    line("Map02-30");
                    play();
                }
            }
            else if (x == 15 && y == 18)
            {
                parent = "Final";
                int mapX = Party.MapPosition.X;
                int mapY = Party.MapPosition.Y;

                if (mapX == 4 && mapY == 10)
                {
                    line("Map10-10");
                    play();
                }
                else if (mapX == 13 && mapY == 11)
                {
                    line("Map09-10");
                    play();
                }
                else if (mapX == 10 && mapY == 4)
                {
                    // At (10,4) on (15,18), when CheckAndThrow returns false for 0x010B, the long
                    // version plays with an Ally-dependent third line. Otherwise Map14-10b and
                    // Map14-60 play while 0x010C reads as unset, and Map14-10c once it is set.
                    // 0x010B is also the switch that opens the warp on (4,0).
                    if (!Switch.CheckAndThrow("0x010B"))
                    {
                        line("Map14-10a");
                        line("Map14-20");

                        if (Party.Includes(Character.Ally))
                        {
                            line("Map14-30a");
                        }
                        else
                        {
                            line("Map14-30b");
                        }

                        line("Map14-40");
                        line("Map14-50");
                        line("Map14-60");
                    }
                    else
                    {
                        if (!Switch.Check("0x010C"))
                        {
                            line("Map14-10b");
                            line("Map14-60");
                        }
                        else
                        {
                            line("Map14-10c");
                        }
                    }

                    play();
                }
            }
            else if (x == 15 && y == 19)
            {
                parent = "Final";
                int mapX = Party.MapPosition.X;
                int mapY = Party.MapPosition.Y;

                if (mapX == 8 && mapY == 3)
                {
                    line("Map13-10");
                    play();
                }
                else if (mapX == 12 && mapY == 2)
                {
                    line("Map12-10");
                    play();
                }
                else if (mapX == 11 && mapY == 8)
                {
                    line("Map11-10");
                    play();
                }
            }
            else if (x == 16 && y == 21)
            {
                parent = "Final";

                // The Elevator screen (16,21) has no switch. The lines depend on whether the Ally
                // is in the party, and the party is always turned south and stepped one tile down.
                if (Party.Includes(Character.Ally))
                {
                    line("Elevator100");
                    line("Elevator110");
                }
                else
                {
                    line("Elevator200");
                    line("Elevator210");
                }

                new MethodCall(() => { Party.Facing = (int)Direction.South; Party.MapPosition.Y++; });
                play();
            }
        }
    }
}
