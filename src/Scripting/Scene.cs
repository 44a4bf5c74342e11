/*
 * Stages the game's story scenes as scripted sequences. Each public scene method queues dialogue
 * lines, sound and music cues, deferred map or party changes and scripted battles, and most then
 * start playback with Script.Play. Code written directly in a scene body runs as soon as the
 * method is called, while anything wrapped in a MethodCall runs later, at its place between the
 * queued lines. The same statement can therefore take effect before the scene or partway through
 * it, depending on which form it uses. Dialogue text is looked up by handle in the section held in
 * the shared parent field, which a scene sets before its first line. Battles hand control to
 * follow-up methods passed as callbacks, so the boss fights, the reunion and the eight siege waves
 * continue scene by scene, with switches, party notes, Game.Progress and GameOver.RetreatScript
 * recording where the story stands.
 */
using CalveVan;
using CalveVan.Audio;
using CalveVan.BattleSystem;
using CalveVan.Characters;
using CalveVan.Extras;
using CalveVan.Items;
using CalveVan.Maps;
using CalveVan.Menus;
using CalveVan.Title;
using System;
using VisionRiders.OFE;
using VisionRiders.OFE.Data;

namespace CalveVan.Scripting
{
    /// <summary>
    /// Static, so the current text section and the inventory snapshot are shared by every scene and
    /// kept for the whole run rather than per call.
    /// </summary>
    public static class Scene
    {
        /// <summary>
        /// Section name that line() passes to Program.Strings.Get. Most scenes and battle callbacks
        /// assign it before their first line(), because a callback runs after other scenes may have
        /// changed it. FinishFirstConvoWithGirl never assigns it, and neither do the lines queued
        /// inside shieldWall's start-of-battle hook, so both use whatever value is current.
        /// </summary>
        private static string parent;

        /// <summary>
        /// Set by FinalBattle just before the last fight and read back by Ending, which gives the
        /// party a clone of it. Being a static reference field, it is null until FinalBattle has
        /// run.
        /// </summary>
        public static Inventory PreFinalBossInventory;

        /// <summary>
        /// The text is fetched here, at queue time, using the handle, the current parent and the
        /// fixed "Scenes" category. Parent must therefore be right when line() is called, not when
        /// the line is later shown. A Line object is built and not stored, so queuing happens
        /// through its constructor, as with the other step types here.
        /// </summary>
        private static void line(string handle)
        {
            new Line(Program.Strings.Get(handle, parent, "Scenes"));
        }

        /// <summary>
        /// Same call as Script.Play(); scenes use the wrapper and the direct call interchangeably.
        /// </summary>
        private static void play()
        {
            Script.Play();
        }

        /// <summary>
        /// The facing value is captured by the lambda. The turn happens when playback reaches this
        /// step, between the lines queued around it, not when face() is called.
        /// </summary>
        private static void face(int facing)
        {
            new MethodCall(() =>
            {
                Party.Facing = facing;
            });
        }

        public static void Opening()
        {
            parent = "Opening";
            // Money, the Star note and the progress counter all change immediately when the method
            // runs, before the first queued line is shown.
            Party.GetMoney(25);
            Party.AddNote("Star");
            Game.Progress++;
            // The cue is queued ahead of the first line, so it takes effect before line "10"
            // appears.
            new Cue(2);
            line("10");
            line("20");
            line("30");
            line("40");
            line("50");
            line("60");
            line("70");
            line("80");
            line("90");
            line("100");
            line("110");
            line("120");
            line("130");
            // Only the sound is queued here; nothing is added to the inventory at this point.
            new SFX(Sound.Receive);
            line("140");
            line("150");
            line("160");
            Script.Play();
        }

        /// <summary>
        /// Queues help lines and achievement unlocks but never calls play() itself, unlike most
        /// scenes here.
        /// </summary>
        public static void ExplainMagic()
        {
            // The help text and the OneMagic unlock are queued only while the party knows no
            // magic. Parent is assigned inside this branch, so when the branch is skipped, no line
            // is queued and parent keeps its previous value.
            if (!Party.KnowsAnyMagic)
            {
                new MethodCall(() => Achievements.OneMagic.Unlock());
                parent = "MagicCaves";
                line("Help10");
                line("Help20");
                line("Help30");
                line("Help40");
                line("Help50");
                line("Help60");
            }
            // AllMagic needs all twelve switches from 0xB030 through 0xB03B. The order of the
            // checks has no effect on the result, and the && chain stops at the first switch that
            // is not thrown.
            if (Switch.Check("0xB030") && Switch.Check("0xB035") && Switch.Check("0xB036") && Switch.Check("0xB039")
                    && Switch.Check("0xB033") && Switch.Check("0xB031") && Switch.Check("0xB037") && Switch.Check("0xB03A")
                    && Switch.Check("0xB034") && Switch.Check("0xB032") && Switch.Check("0xB038") && Switch.Check("0xB03B"))
            {
                // Wrapped in a MethodCall like the OneMagic unlock, so the unlock is queued rather
                // than applied during this check.
                new MethodCall(() => Achievements.AllMagic.Unlock());
            }
        }

        public static void EvasRevenge()
        {
            parent = "Misc";
            // The switch and ForceBottom are set immediately, before the first line is shown, not
            // at some point in the dialogue.
            Switch.Throw("0x008B");
            Game.AreaMap.ForceBottom = true;
            line("Revenge100");
            line("Revenge110");
            line("Revenge120");
            new Cue(20);
            line("Revenge130");
            line("Revenge140");
            line("Revenge150");
            line("Revenge160");
            line("Revenge170");
            line("Revenge180");
            // When the Ally is in the party, Revenge190 is an extra line; the later check instead
            // picks between two alternative versions of Revenge250. Both checks read the party
            // while the scene is being built.
            if (Party.Includes(Character.Ally))
            {
                line("Revenge190");
            }
            line("Revenge200");
            line("Revenge210");
            line("Revenge220");
            line("Revenge230");
            line("Revenge240");
            if (Party.Includes(Character.Ally))
            {
                line("Revenge250a");
            }
            else
            {
                line("Revenge250b");
            }
            line("Revenge270");
            line("Revenge280");
            line("Revenge290");
            line("Revenge300");
            // Queued just before the deferred step that places the NPC on the party's tile.
            new SFX(7);
            // The NPC is placed on the party's own tile, so the party steps one tile aside to keep
            // them from overlapping. The step and new facing depend on the current facing: facing
            // south or east steps X-1 and then faces east; facing west or north steps Y+1 and then
            // faces north. Any other facing leaves the party where it is.
            new MethodCall(() =>
            {
                new NPC(1, Party.MapPosition.X, Party.MapPosition.Y, null, NPC.Girl, true);
                switch (Party.Facing)
                {
                    case (int)Direction.South:
                    case (int)Direction.East:
                        Party.MapPosition.X--;
                        Party.Facing = (int)Direction.East;
                        break;
                    case (int)Direction.West:
                    case (int)Direction.North:
                        Party.MapPosition.Y++;
                        Party.Facing = (int)Direction.North;
                        break;
                }
            });
            line("Revenge310");
            if (Party.Includes(Character.Ally))
            {
                line("Revenge320");
            }
            line("Revenge330");
            line("Revenge340");
            line("Revenge350");
            new Cue(255);
            new SFX(7);
            // NPC slot 0 is not created earlier in this method, so this refers to whatever already
            // occupies slot 0 on the map. It blinks from here until the StopBlinking step two
            // lines later, and is then cleared after Revenge440.
            new MethodCall(() => NPC.Blink(0));
            line("Revenge360");
            line("Revenge370");
            new MethodCall(() => NPC.StopBlinking(0));
            new Cue(1);
            line("Revenge380");
            line("Revenge390");
            line("Revenge400");
            line("Revenge410");
            line("Revenge420");
            line("Revenge430");
            line("Revenge440");
            new MethodCall(() => NPC.Clear(0));
            line("Revenge450");
            line("Revenge460");
            line("Revenge470");
            line("Revenge480");
            new MethodCall(() =>
            {
                // Slot 0, cleared earlier in the scene, is reused for a new NPC at (9,4). It
                // starts blinking at once and is removed again after Revenge490, in the same step
                // that turns the party west.
                new NPC(0, 9, 4, null, NPC.Boyfriend, true);
                NPC.Blink(0);
            });
            line("Revenge490");
            new MethodCall(() =>
            {
                NPC.Clear(0);
                Party.Facing = (int)Direction.West;
            });
            line("Revenge500");
            new SFX(Sound.Receive);
            // The SoulGem is added at build time, before the scene plays. Only the receive sound
            // is queued at this point in the dialogue.
            Party.Inventory.AddNew(Item.Find("SoulGem"));
            line("Revenge510");
            line("Revenge520");
            new MethodCall(() =>
            {
                // Removes the NPC placed in slot 1 on the party's old tile, and turns the party
                // south as the last queued step.
                NPC.Clear(1);
                Party.Facing = (int)Direction.South;
            });
            play();
        }

        /// <summary>
        /// Toggles the third party slot between the Ally and the Rival. The departing character's
        /// equipment goes to the party inventory through GiveUpItems, and Members[2] is replaced at
        /// once. The NPC in slot 7 is rebuilt at (4,9) showing the departing character, with
        /// RivalSwap as its callback, so talking to it again swaps the pair back.
        /// </summary>
        public static void RivalSwap()
        {
            parent = "Misc";
            // The party check happens before the slot is overwritten, so it reads the member that
            // is about to leave. For example, with the Ally present, the Ally's gear is removed,
            // the Rival joins, and the NPC shows NPC.Ally.
            if (Party.Includes(Character.Ally))
            {
                GiveUpItems(Character.Ally);
                Party.Members[2] = Character.Rival;
                line("SwitchA100");
                line("SwitchA110");
                // Clearing and recreating slot 7 are queued on either side of Cue(12) and
                // SwitchA120. During playback, the old NPC disappears first and the new one
                // appears one line later.
                new MethodCall(() => NPC.Clear(7));
                new Cue(12);
                line("SwitchA120");
                new MethodCall(() => new NPC(7, 4, 9, RivalSwap, NPC.Ally, true));
                line("SwitchA130");
                new SFX(Sound.Receive);
                line("SwitchA140");
            }
            else
            {
                GiveUpItems(Character.Rival);
                Party.Members[2] = Character.Ally;
                line("SwitchB100");
                line("SwitchB110");
                new MethodCall(() => NPC.Clear(7));
                new Cue(12);
                line("SwitchB120");
                new MethodCall(() => new NPC(7, 4, 9, RivalSwap, NPC.Rival, true));
                line("SwitchB130");
                new SFX(Sound.Receive);
                line("SwitchB140");
            }
            play();
        }

        public static void LostJournal()
        {
            parent = "Misc";
            // Only a false result from CheckAndThrow on 0x010C leads into the journal scene. A
            // true result queues just the generic opened-chest message.
            if (Switch.CheckAndThrow("0x010C"))
            {
                // Uses Game.String with the "Items" section instead of line(), so parent has no
                // effect on this text.
                new Line(Game.String("ChestOpen", "Items"));
            }
            else
            {
                // The chest NPC in slot 2 switches to the NPC.ChestOpened look when playback
                // reaches this step.
                new MethodCall(() => NPC.ChangeMap(2, NPC.ChestOpened));
                new SFX(30);
                line("Journal100");
                line("Journal110");
                line("Journal120");
                line("Journal130");
                line("Journal140");
                line("Journal160");
                line("Journal170");
                line("Journal180");
                // Three places in this scene choose an "a" or "b" line by whether the Ally is in
                // the party. All three are evaluated while the scene is built, so the party at
                // that moment decides every variant.
                if (Party.Includes(Character.Ally))
                {
                    line("Journal220a");
                }
                else
                {
                    line("Journal220b");
                }
                line("Journal230");
                line("Journal240");
                line("Journal250");
                line("Journal270");
                line("Journal280");
                line("Journal290");
                line("Journal300");
                line("Journal310");
                if (Party.Includes(Character.Ally))
                {
                    line("Journal320a");
                }
                else
                {
                    line("Journal320b");
                }
                line("Journal330");
                line("Journal340");
                line("Journal350");
                line("Journal360");
                line("Journal390");
                line("Journal400");
                line("Journal410");
                line("Journal420");
                line("Journal430");
                line("Journal440");
                line("Journal450");
                // Journal460 is an extra line, shown only when switch 0xCF03 is thrown.
                if (Switch.Check("0xCF03"))
                {
                    line("Journal460");
                }
                line("Journal470");
                line("Journal480");
                line("Journal490");
                line("Journal500");
                line("Journal510");
                line("Journal520");
                line("Journal530");
                line("Journal540");
                line("Journal550");
                line("Journal560");
                line("Journal570");
                line("Journal580");
                line("Journal590");
                line("Journal600");
                line("Journal610");
                if (Party.Includes(Character.Ally))
                {
                    line("Journal620a");
                }
                else
                {
                    line("Journal620b");
                }
                new SFX(Sound.Receive);
                // SoulGem and MotherSword are both added at build time, before any journal line
                // plays. The two receive sounds only mark their places in the dialogue.
                Party.Inventory.AddNew(Item.Find("SoulGem"));
                line("Journal630");
                new SFX(Sound.Receive);
                Party.Inventory.AddNew(Item.Find("MotherSword"));
                line("Journal640");
            }
            play();
        }

        public static void FirstConvoWithGirl()
        {
            // Thrown immediately when the scene is built, ahead of the dialogue.
            Switch.Throw("0x0010");
            parent = "Forest";
            line("Join100");
            line("Join110");
            line("Join120");
            line("Join130");
            line("Join140");
            line("Join150");
            line("Join160");
            line("Join170");
            line("Join180");
            line("Join190");
            line("Join200");
            line("Join300");
            line("Join310");
            line("Join320");
            line("Join330");
            // The name entry for the Girl, using the current save slot, is the last queued step,
            // placed after Join330.
            new MethodCall(delegate
            {
                new NameEntry(Game.SaveSlot, Character.Girl).Set();
            });
            Script.Play();
        }

        /// <summary>
        /// Does not assign parent, so its Join lines are looked up in whichever section is current.
        /// After FirstConvoWithGirl, that section is Forest.
        /// </summary>
        public static void FinishFirstConvoWithGirl()
        {
            // The Girl is set up at once: LevelUp(2) is applied, then EXP is overwritten with
            // EXPForLevel(3) plus a random Next(10) offset, and she takes party slot 1 before any
            // line plays.
            Character.Girl.LevelUp(2);
            Character.Girl.EXP = Character.EXPForLevel(3) + Game.RNG.Next(10);
            Switch.Throw("0x0011");
            Party.Members[1] = Character.Girl;
            line("Join340");
            line("Join350");
            // Removes NPC 0 between Join350 and the cue.
            new MethodCall(() => NPC.Clear(0));
            new Cue(12);
            line("Join360");
            line("Join370");
            line("Join380");
            // Join390 is queued only while switch 0xB030 is unthrown; that is the first switch
            // ExplainMagic checks for AllMagic.
            if (!Switch.Check("0xB030"))
            {
                line("Join390");
            }
            Script.Play();
        }

        public static void BeatGuard()
        {
            parent = "Dungeon";
            // Both guard outcomes clear NPC 10 at once, queue their own two lines, and then hand
            // over to afterGuardBattle. The rescue continues the same way whether the fight was
            // won or lost.
            NPC.Clear(10);
            line("Won100");
            line("Won110");
            afterGuardBattle();
        }

        public static void LostToGuard()
        {
            parent = "Dungeon";
            // Same sequence as BeatGuard, with the Lost lines in place of the Won lines.
            NPC.Clear(10);
            line("Lost100");
            line("Lost110");
            afterGuardBattle();
        }

        /// <summary>
        /// Adds to the sequence already started by BeatGuard or LostToGuard. The three switch
        /// changes apply at once, the rescue steps are queued after the two outcome lines, and a
        /// single Script.Play at the end covers the whole combined sequence.
        /// </summary>
        private static void afterGuardBattle()
        {
            Switch.Throw("0x0038");
            Switch.Unthrow("0x0037");
            Switch.Unthrow("0x0036");
            new Cue(18);
            // The Rival stands in slot 8 at (8,11) for four lines and is then removed. NPCs 3 and
            // 4 are removed together later, after Rescue170.
            new MethodCall(() => new NPC(8, 8, 11, null, NPC.Rival, true));
            line("Rescue100");
            line("Rescue110");
            line("Rescue120");
            line("Rescue130");
            new MethodCall(() => NPC.Clear(8));
            line("Rescue150");
            line("Rescue160");
            line("Rescue170");
            new MethodCall(delegate
            {
                NPC.Clear(3);
                NPC.Clear(4);
            });
            line("Rescue180");
            line("Rescue190");
            line("Rescue200");
            line("Rescue210");
            Script.Play();
        }

        public static void NameBoyfriend()
        {
            parent = "Dungeon";
            line("WhoBoyfriend10");
            line("WhoBoyfriend20");
            // The Boyfriend's name entry is queued after the two question lines and uses the
            // current save slot.
            new MethodCall(() => new NameEntry(Game.SaveSlot, Character.Boyfriend).Set());
            Script.Play();
        }

        public static void FinishNamingBoyfriend()
        {
            parent = "Dungeon";
            line("WhoBoyfriend30");
            line("WhoBoyfriend40");
            line("WhoBoyfriend50");
            Script.Play();
        }

        public static void RescueAlly()
        {
            parent = "Dungeon";
            // ForceBottom is set at build time and switched off by a queued step after Ally170, so
            // it holds for the first eight lines, Ally100 through Ally170.
            Game.AreaMap.ForceBottom = true;
            line("Ally100");
            line("Ally110");
            line("Ally120");
            line("Ally130");
            line("Ally140");
            line("Ally150");
            line("Ally160");
            line("Ally170");
            new MethodCall(() => Game.AreaMap.ForceBottom = false);
            line("Ally180");
            line("Ally190");
            new MethodCall(delegate
            {
                Party.MapPosition.X = 9;
                Party.MapPosition.Y = 5;
                Party.Facing = (int)Direction.North;
            });
            // Queued after the repositioning call, so the party is standing at (9,5) facing north
            // when the battle starts. The callback runs after the battle as a second scene of its
            // own.
            new ScriptedBattle(8, false, delegate
            {
                // Code in this callback runs only when the battle hands control back: NPCs 1 and 2
                // are cleared, the area music is rewound, and parent is assigned again before any
                // line is queued.
                NPC.Clear(1);
                NPC.Clear(2);
                Game.AreaMap.RewindMusic();
                parent = "Dungeon";
                new Cue(15);
                // The Ally's name is replaced with the Unknown string from the "Characters"
                // section. moreReunion later queues a name entry for the same character.
                Character.Ally.Name = Game.String("Unknown", "Characters");
                Switch.Throw("0x0033");
                Party.RemoveNote("Captured");
                Party.RemoveNote("Partner");
                Party.AddNote("SkyChild");
                // The Ally takes slot 2 as soon as the callback starts, before any of the lines
                // that follow are shown.
                Party.Members[2] = Character.Ally;
                line("Ally300");
                line("Ally310");
                line("Ally320");
                line("Ally330");
                line("Ally340");
                line("Ally350");
                line("Ally360");
                line("Ally370");
                line("Ally380");
                line("Ally390");
                line("Ally400");
                line("Ally410");
                new Cue(12);
                new MethodCall(() => NPC.Clear(0));
                line("Ally420");
                // Turns the party south after Ally420, once NPC 0 has been removed by the earlier
                // step.
                new MethodCall(delegate
                {
                    Party.Facing = (int)Direction.South;
                });
                line("Ally430");
                line("Ally440");
                line("Ally450");
                Script.Play();
            }, null, EnemyType.Scout.Invariable(), EnemyType.Scout.Invariable());
            // Starts the pre-battle sequence. The Script.Play inside the callback separately
            // starts the post-battle lines when that callback runs.
            Script.Play();
        }

        public static void DungeonBoss()
        {
            parent = "Dungeon";
            line("Finale100");
            line("Finale110");
            line("Finale120");
            new Cue(19);
            new MethodCall(() => new NPC(0, 7, 7, null, NPC.BoyfriendInjured, false));
            line("Finale130");
            line("Finale140");
            line("Finale150");
            line("Finale160");
            line("Finale170");
            new Cue(255);
            new SFX(7);
            new MethodCall(() => NPC.Blink(0));
            line("Finale180");
            line("Finale190");
            line("Finale200");
            line("Finale210");
            new Cue(20);
            new MethodCall(() => NPC.Clear(0));
            line("Finale220");
            line("Finale230");
            line("Finale240");
            line("Finale250");
            line("Finale260");
            line("Finale270");
            line("Finale280");
            // The battle step comes before the repositioning step, the reverse of RescueAlly's
            // order, so the move to (8,9) follows the battle in the sequence. dungeonBossPart2
            // continues after the battle.
            new ScriptedBattle(14, false, dungeonBossPart2, null, EnemyType.Scout.Invariable(), EnemyType.Scout.Invariable(), EnemyType.Boss2a, EnemyType.Scout.Invariable(), EnemyType.Scout.Invariable());
            new MethodCall(delegate
            {
                Party.MapPosition.X = 8;
                Party.MapPosition.Y = 9;
            });
            play();
        }

        /// <summary>
        /// Second stage of the dungeon boss. It queues a scene that ends in a single-enemy Boss2
        /// battle, and that battle's callback, dungeonBossPart3, carries on from there.
        /// </summary>
        private static void dungeonBossPart2()
        {
            parent = "Dungeon";
            new Cue(255);
            line("Finale400");
            line("Finale410");
            line("Finale420");
            line("Finale430");
            line("Finale440");
            // ForceBottom goes on together with a Warrior NPC at (11,2), and a later step turns it
            // off after Finale450, so it applies for that one line.
            new MethodCall(delegate
            {
                Game.AreaMap.ForceBottom = true;
                new NPC(0, 11, 2, null, NPC.Warrior, true);
            });
            new Cue(19);
            line("Finale450");
            new MethodCall(() => Game.AreaMap.ForceBottom = false);
            line("Finale460");
            new SFX(32);
            // Slots 0 through 5 are cleared in one step right after the sound.
            new MethodCall(delegate
            {
                NPC.Clear(0);
                NPC.Clear(1);
                NPC.Clear(2);
                NPC.Clear(3);
                NPC.Clear(4);
                NPC.Clear(5);
            });
            line("Finale470");
            line("Finale480");
            line("Finale490");
            line("Finale500");
            line("Finale510");
            line("Finale520");
            new ScriptedBattle(19, false, dungeonBossPart3, null, EnemyType.Boss2);
            play();
        }

        private static void dungeonBossPart3()
        {
            // The switch, note swap and progress increment apply as soon as the callback runs.
            Switch.Throw("0x0030");
            Party.RemoveNote("SkyChild");
            Party.AddNote("Murder");
            Game.Progress++;
            // A hero at 0 HP or below is set back to 1 HP and no longer defeated. For example, HP
            // 0 becomes 1, while HP 5 is left alone. Slots 1 and 2 are then emptied, so the hero
            // is the only member.
            if (Character.Hero.HP <= 0)
            {
                Character.Hero.HP = 1;
                Character.Hero.IsDefeated = false;
            }
            Party.Members[1] = null;
            Party.Members[2] = null;
            parent = "Dungeon";
            // Clears NPC slots 0–5 once more before placing the Girl at (8,7) and the Ally at
            // (7,7). Both are removed again after Finale810.
            new MethodCall(delegate
            {
                NPC.Clear(0);
                NPC.Clear(1);
                NPC.Clear(2);
                NPC.Clear(3);
                NPC.Clear(4);
                NPC.Clear(5);
            });
            new Cue(255);
            line("Finale700");
            new MethodCall(delegate
            {
                new NPC(0, 8, 7, null, NPC.Girl, true);
                new NPC(1, 7, 7, null, NPC.Ally, true);
            });
            line("Finale710");
            line("Finale720");
            line("Finale730");
            new Cue(19);
            line("Finale740");
            line("Finale750");
            line("Finale760");
            line("Finale770");
            line("Finale780");
            line("Finale790");
            line("Finale800");
            line("Finale810");
            new Cue(255);
            new MethodCall(() =>
            {
                NPC.Clear(0);
                NPC.Clear(1);
            });
            line("Finale820");
            new Cue(16);
            line("Finale830");
            play();
        }

        public static void DeathOfFather()
        {
            // Title, switch, note swap and the FathersPendant item are all applied at build time.
            // Only the facing changes and the NPC blink and clear are queued.
            Character.Hero.CurrentTitle = 1;
            new Cue(20);
            parent = "ClanHall";
            Switch.Throw("0x004E");
            Party.RemoveNote("Murder");
            Party.AddNote("FatherDied");
            Party.Inventory.AddNew(Item.Find("FathersPendant"));
            line("Death100");
            line("Death110");
            line("Death120");
            new MethodCall(delegate
            {
                Party.Facing = (int)Direction.West;
            });
            line("Death130");
            line("Death140");
            new MethodCall(delegate
            {
                Party.Facing = (int)Direction.North;
            });
            line("Death150");
            line("Death160");
            // NPC 0 is not created in this method; it blinks here and is cleared after Death200.
            new MethodCall(() => NPC.Blink(0));
            line("Death170");
            line("Death180");
            line("Death190");
            line("Death200");
            new MethodCall(() => NPC.Clear(0));
            line("Death210");
            line("Death220");
            line("Death230");
            new MethodCall(delegate
            {
                Party.Facing = (int)Direction.West;
            });
            line("Death240");
            line("Death250");
            line("Death260");
            new SFX(Sound.Receive);
            line("Death270");
            line("Death272");
            line("Death274");
            line("Death276");
            // The party moves one row down (Y+1) and faces south in the same step, after Death276.
            new MethodCall(delegate
            {
                Party.MapPosition.Y++;
                Party.Facing = (int)Direction.South;
            });
            line("Death280");
            line("Death290");
            line("Death300");
            line("Death310");
            line("Death320");
            play();
        }

        public static void Reunion()
        {
            parent = "Tunnel";
            line("Trap100");
            line("Trap110");
            line("Trap120");
            // face() queues the turn, so the party faces east between Trap120 and Trap130 and
            // north just before the battle.
            face((int)Direction.East);
            line("Trap130");
            line("Trap140");
            face((int)Direction.North);
            // The win continues in moreReunion. The two Recon enemies use Invariable().
            new ScriptedBattle(8, false, moreReunion, null, EnemyType.Recon.Invariable(), EnemyType.Recon.Invariable());
            play();
        }

        private static void moreReunion()
        {
            // Both titles change at build time, when the battle hands over, before the first
            // Reunion line.
            Character.Girl.CurrentTitle = 1;
            Character.Ally.CurrentTitle = 1;
            parent = "Tunnel";
            line("Reunion100");
            line("Reunion105");
            line("Reunion110");
            line("Reunion120");
            line("Reunion130");
            line("Reunion140");
            line("Reunion150");
            line("Reunion160");
            line("Reunion170");
            line("Reunion180");
            line("Reunion190");
            line("Reunion200");
            line("Reunion210");
            line("Reunion220");
            line("Reunion230");
            new Cue(1);
            line("Reunion240");
            line("Reunion250");
            line("Reunion260");
            line("Reunion270");
            line("Reunion280");
            new Cue(255);
            line("Reunion290");
            face((int)Direction.East);
            line("Reunion300");
            line("Reunion310");
            line("Reunion320");
            new Cue(15);
            line("Reunion330");
            line("Reunion340");
            // The Ally's name entry is the last queued step, after Reunion340.
            new MethodCall(() => new NameEntry(Game.SaveSlot, Character.Ally).Set());
            play();
        }

        public static void AfterNamingAlly()
        {
            parent = "Tunnel";
            // The note swap and the Translator item apply immediately, ahead of the dialogue.
            Party.RemoveNote("MaltupDestroyed");
            Party.AddNote("Tunnel");
            Party.Inventory.AddNew(Item.Find("Translator"));
            line("Reunion500");
            line("Reunion510");
            line("Reunion520");
            line("Reunion530");
            line("Reunion540");
            line("Reunion550");
            line("Reunion560");
            line("Reunion570");
            line("Reunion580");
            line("Reunion590");
            line("Reunion600");
            line("Reunion605");
            line("Reunion610");
            line("Reunion620");
            line("Reunion630");
            line("Reunion640");
            line("Reunion650");
            line("Reunion660");
            line("Reunion670");
            line("Reunion680");
            line("Reunion690");
            line("Reunion695");
            // Party restoration waits until after Reunion695. At that point the Girl and the Ally
            // fill slots 1 and 2, NPCs 0 and 1 are removed, and both companions are set to full HP
            // with their defeat flags cleared.
            new MethodCall(delegate
            {
                Party.Members[1] = Character.Girl;
                Party.Members[2] = Character.Ally;
                Switch.Throw("0x0050");
                NPC.Clear(0);
                NPC.Clear(1);
                Character.Ally.HP = Character.Ally.MaxHP;
                Character.Ally.IsDefeated = false;
                Character.Girl.HP = Character.Girl.MaxHP;
                Character.Girl.IsDefeated = false;
            });
            new Cue(12);
            // The music change is queued right after Cue(12), so it follows that cue in the
            // sequence.
            new MethodCall(() => Game.AreaMap.SetMusic(7));
            line("Reunion700");
            face((int)Direction.South);
            line("Reunion710");
            line("Reunion720");
            line("Reunion730");
            line("Reunion740");
            play();
        }

        public static void TunnelBoss()
        {
            parent = "Tunnel";
            line("Boss100");
            line("Boss110");
            line("Boss120");
            line("Boss130");
            line("Boss140");
            line("Boss150");
            // Three boss enemy types in one battle; the win continues in tunnelBossFinish.
            new ScriptedBattle(14, false, tunnelBossFinish, null, EnemyType.Boss3a, EnemyType.Boss3b, EnemyType.Boss3c);
            play();
        }

        private static void tunnelBossFinish()
        {
            parent = "Tunnel";
            // NPC 0's removal, switch 0xCF02 and the progress increment all happen the moment the
            // callback runs.
            NPC.Clear(0);
            Switch.Throw("0xCF02");
            Game.Progress++;
            line("Boss300");
            line("Boss310");
            line("Boss320");
            line("Boss330");
            line("Boss340");
            line("Boss350");
            line("Boss360");
            line("Boss370");
            line("Boss380");
            line("Boss390");
            line("Boss400");
            line("Boss410");
            play();
        }

        public static void TalkingOnTheBoat()
        {
            // All of this setup happens at build time, before the first line. The party faces
            // south, the area map is set, the party warps with WarpTo(0,18,7,9), NPC 0 appears at
            // (6,9) as the Girl, and slot 2 is emptied.
            Party.Facing = (int)Direction.South;
            Game.AreaMap.Set();
            Party.WarpTo(0, 18, 7, 9);
            new NPC(0, 6, 9, null, NPC.Girl, true);
            Party.Members[2] = null;
            Party.RemoveNote("Weapon");
            Party.RemoveNote("TakeFerry");
            Party.AddNote("OnFerry");
            parent = "Ship";
            new Cue(11);
            line("Convo100");
            line("Convo110");
            line("Convo120");
            line("Convo130");
            line("Convo140");
            line("Convo150");
            line("Convo160");
            line("Convo170");
            line("Convo180");
            line("Convo190");
            line("Convo200");
            line("Convo210");
            line("Convo220");
            line("Convo230");
            line("Convo240");
            line("Convo250");
            new Cue(255);
            new SFX(14);
            // Queued right after SFX 14, so the shake comes just before Convo260.
            new MethodCall(() => Game.Shake(4, 0.5f));
            line("Convo260");
            new Cue(19);
            new MethodCall(() => Party.Facing = (int)Direction.East);
            line("Convo270");
            line("Convo280");
            line("Convo290");
            // Removes the Girl NPC placed at the start of the scene, as the final step.
            new MethodCall(() => NPC.Clear(0));
            play();
        }

        public static void BattleOnTheBoat()
        {
            // TalkingOnTheBoat left slot 2 empty. This retreat script puts the Ally back in that
            // slot if GameOver runs it, and afterBattleOnTheBoat does the same on a win.
            GameOver.RetreatScript = () =>
            {
                Party.Members[2] = Character.Ally;
            };
            parent = "Ship";
            line("Soldier100");
            line("Soldier110");
            line("Soldier120");
            line("Soldier130");
            line("Soldier140");
            // Two Grunts with Invariable(); the win continues in afterBattleOnTheBoat.
            new ScriptedBattle(8, false, afterBattleOnTheBoat, null, EnemyType.Grunt.Invariable(), EnemyType.Grunt.Invariable());
            play();
        }

        private static void afterBattleOnTheBoat()
        {
            Party.RemoveNote("OnFerry");
            Party.AddNote("North");
            Switch.Throw("0x006C");
            // The win restores slot 2 directly and clears the retreat script, so whether the
            // battle is won or retreated from, the Ally ends up back in that slot.
            Party.Members[2] = Character.Ally;
            GameOver.RetreatScript = null;
            parent = "Ship";
            new Cue(255);
            // NPCs 0 and 2 blink together and are cleared together after Victory120.
            new MethodCall(delegate
            {
                NPC.Blink(0);
                NPC.Blink(2);
            });
            line("Victory100");
            line("Victory110");
            line("Victory120");
            new MethodCall(delegate
            {
                NPC.Clear(0);
                NPC.Clear(2);
            });
            line("Victory130");
            new MethodCall(delegate
            {
                Party.Facing = (int)Direction.West;
            });
            line("Victory140");
            line("Victory150");
            // Turns the party south, warps with WarpTo(4,7,8,3), and calls play() again from
            // inside the queued step. The Now lines are queued after this step.
            new MethodCall(delegate
            {
                Party.Facing = (int)Direction.South;
                Party.WarpTo(4, 7, 8, 3);
                play();
            });
            line("Now100");
            line("Now120");
            line("Now130");
            line("Now140");
            line("Now150");
            play();
        }

        public static void MountainPassBoss()
        {
            parent = "Pass";
            // CheckAndThrow on 0x007B chooses the branch. A false result gives the negotiation,
            // which swaps notes at once and ends with the party stepping one row down. A true
            // result gives the boss battle.
            if (!Switch.CheckAndThrow("0x007B"))
            {
                Party.RemoveNote("Lost");
                Party.RemoveNote("LostHint");
                Party.AddNote("LostDragonkin");
                line("Negotiate100");
                line("Negotiate110");
                line("Negotiate120");
                line("Negotiate130");
                line("Negotiate140");
                line("Negotiate150");
                line("Negotiate160");
                line("Negotiate170");
                new SFX(7);
                new MethodCall(() => Party.MapPosition.Y++);
                line("Negotiate180");
                line("Negotiate190");
            }
            else
            {
                line("Boss100");
                line("Boss110");
                line("Boss120");
                // The two DragonKin flankers get WithExtraHealth(2), while Boss5 in the middle is
                // passed unmodified. The win continues in mountainPassBossWin.
                new ScriptedBattle(14, false, mountainPassBossWin, null, EnemyType.DragonKin.WithExtraHealth(2), EnemyType.Boss5, EnemyType.DragonKin.WithExtraHealth(2));
            }
            play();
        }

        private static void mountainPassBossWin()
        {
            // Switch, Translator, note swap and progress apply as soon as the callback runs. Only
            // the clearing of NPCs 0–2 is queued.
            Switch.Throw("0xCF04");
            Party.Inventory.AddNew(Item.Find("Translator"));
            Party.RemoveNote("LostDragonkin");
            Party.AddNote("RecoveredBracelet");
            Game.Progress++;
            parent = "Pass";
            line("Win100");
            line("Win110");
            new SFX(Sound.Receive);
            line("Win120");
            line("Win130");
            line("Win140");
            line("Win150");
            line("Win160");
            new MethodCall(delegate
            {
                NPC.Clear(0);
                NPC.Clear(1);
                NPC.Clear(2);
            });
            line("Win170");
            line("Win180");
            play();
        }

        public static void ConfrontAlly()
        {
            parent = "North";
            // Title and healing apply at build time, before the first Cave line.
            Character.Ally.CurrentTitle = 2;
            // Every occupied party slot is healed to MaxHP and has its defeat flag cleared. Slots
            // holding null are skipped, since scenes here set slots 1 and 2 to null at times.
            foreach (Character character in Party.Members)
            {
                if (character != null)
                {
                    character.HP = character.MaxHP;
                    character.IsDefeated = false;
                }
            }
            Switch.Throw("0x0085");
            line("Cave100");
            line("Cave110");
            line("Cave120");
            new Cue(13);
            // After Cue(13), this step warps with WarpTo(12,14,3,8), faces east and blanks the map
            // for 300. It then places the Girl in slot 5 at (4,7) and the Ally in slot 6 at (5,7),
            // and calls play() again.
            new MethodCall(delegate
            {
                Party.WarpTo(12, 14, 3, 8);
                Party.Facing = (int)Direction.East;
                Game.AreaMap.BlankFor(300);
                new NPC(5, 4, 7, null, NPC.Girl, true);
                new NPC(6, 5, 7, null, NPC.Ally, true);
                play();
            });
            line("Reveal100");
            line("Reveal110");
            line("Reveal120");
            line("Reveal130");
            line("Reveal140");
            line("Reveal145");
            line("Reveal150");
            line("Reveal160");
            line("Reveal170");
            line("Reveal180");
            line("Reveal190");
            line("Reveal200");
            new Cue(0);
            line("Reveal210");
            line("Reveal220");
            line("Reveal230");
            line("Reveal240");
            line("Reveal250");
            line("Reveal260");
            line("Reveal270");
            line("Reveal280");
            line("Reveal290");
            line("Reveal300");
            line("Reveal310");
            // Removes the two companion NPCs placed by the warp step as the last step before
            // play().
            new MethodCall(delegate
            {
                NPC.Clear(5);
                NPC.Clear(6);
            });
            play();
        }

        public static void FrigidNorthBoss()
        {
            parent = "North";
            line("Confront100");
            line("Confront110");
            line("Confront120");
            line("Confront130");
            line("Confront140");
            line("Confront150");
            line("Confront160");
            line("Confront170");
            line("Confront180");
            line("Confront190");
            line("Confront200");
            line("Confront210");
            line("Confront220");
            line("Confront230");
            line("Confront240");
            line("Confront250");
            line("Confront260");
            line("Confront270");
            new Cue(14);
            line("Confront280");
            // Queued after Confront280. It empties slots 1 and 2, and a hero below 1 HP is set to
            // 1 and undefeated, so the hero fights Boss6 alone.
            new MethodCall(delegate
            {
                Party.Members[1] = null;
                Party.Members[2] = null;
                if (Character.Hero.HP < 1)
                {
                    Character.Hero.IsDefeated = false;
                    Character.Hero.HP = 1;
                }
            });
            // The retreat script brings both companions back. beatFrigidNorthBoss restores them
            // the same way on a win and then clears the script.
            GameOver.RetreatScript = delegate
            {
                Party.Members[1] = Character.Girl;
                Party.Members[2] = Character.Ally;
            };
            new ScriptedBattle(14, false, beatFrigidNorthBoss, null, EnemyType.Boss6);
            play();
        }

        public static void beatFrigidNorthBoss()
        {
            parent = "North";
            // Restores the companions before anything else, mirroring the retreat script, so the
            // party is whole again whichever way the battle ended.
            Party.Members[1] = Character.Girl;
            Party.Members[2] = Character.Ally;
            GameOver.RetreatScript = null;
            Party.RemoveNote("FrigidNorth");
            Party.AddNote("Avenged");
            Game.Progress++;
            line("Win100");
            line("Win110");
            line("Win120");
            new SFX(7);
            // Queued right after SFX 7, so the shake lands between Win120 and Win130.
            new MethodCall(() => Game.Shake(3, 0.25f));
            line("Win130");
            line("Win140");
            line("Win150");
            line("Win160");
            new MethodCall(() => NPC.Blink(0));
            line("Win170");
            line("Win190");
            line("Win200");
            line("Win210");
            // 0xCF05 is thrown only when playback reaches this step, together with NPC 0's
            // removal, not when the callback starts.
            new MethodCall(() =>
            {
                NPC.Clear(0);
                Switch.Throw("0xCF05");
            });
            line("Win220");
            line("Win230");
            line("Win240");
            line("Win250");
            play();
        }

        public static void GetMissiles()
        {
            parent = "North";
            Party.RemoveNote("Avenged");
            Party.AddNote("HurryBack");
            // ForceBottom, the 0x003C unthrow and the note swap all apply at build time. The
            // Missiles item added further down is also given at build time, before News166 plays.
            Game.AreaMap.ForceBottom = true;
            Switch.Unthrow("0x003C");
            line("News100");
            new MethodCall(() => new NPC(1, 9, 4, null, NPC.Ally, true));
            line("News110");
            line("News120");
            line("News130");
            line("News140");
            line("News150");
            line("News160");
            line("News163");
            new SFX(Sound.Receive);
            Party.Inventory.AddNew(Item.Find("Missiles"));
            line("News166");
            new Cue(18);
            // The party's row is read when this step runs, so the Rival appears at column 5 on
            // whatever row the party stands on.
            new MethodCall(() => new NPC(0, 5, Party.MapPosition.Y, null, NPC.Rival, true));
            line("News170");
            new MethodCall(delegate
            {
                Party.Facing = (int)Direction.West;
                // The Girl is placed at column 7 on a row next to the party. If the party is on
                // row 6 she goes to row 7; on any other row, for example 7, she goes to row 6.
                if (Party.MapPosition.Y == 6)
                {
                    new NPC(2, 7, 7, null, NPC.Girl, true);
                }
                else
                {
                    new NPC(2, 7, 6, null, NPC.Girl, true);
                }
            });
            // News180A is an addition, not an alternative. When 0x0072 is thrown, both News180A
            // and News180B are shown.
            if (Switch.Check("0x0072"))
            {
                line("News180A");
            }
            line("News180B");
            line("News190");
            line("News200");
            line("News210");
            line("News220");
            line("News230");
            new Cue(999);
            line("News240");
            new Cue(19);
            line("News250");
            line("News260");
            line("News270");
            line("News280");
            line("News290");
            line("News300");
            line("News310");
            line("News320");
            line("News330");
            new MethodCall(() => NPC.Clear(0));
            line("News340");
            // Turns the party east and removes the Girl in one step. The Ally NPC in slot 1 is
            // removed last, after News350.
            new MethodCall(delegate
            {
                Party.Facing = (int)Direction.East;
                NPC.Clear(2);
            });
            line("News350");
            new MethodCall(() => NPC.Clear(1));
            play();
        }

        public static void BeginSiege()
        {
            parent = "Siege";
            new Cue(255);
            // The help intro, and its immediate WarpTo(0,12,0,0), run only while 0x0091 is
            // unthrown. SiegeSecondWave throws that switch, so attempts that have reached the
            // second wave skip straight to the queued setup.
            if (!Switch.Check("0x0091"))
            {
                Party.WarpTo(0, 12, 0, 0);
                // Snaps the readout closed and hides the party for the help lines; the setup step
                // that follows shows the party again.
                new MethodCall(delegate
                {
                    Game.AreaMap.Readout.SnapClosed();
                    Game.AreaMap.DisplayParty = false;
                });
                line("Help100");
                line("Help110");
                line("Help120");
                line("Help130");
                line("Help140");
                line("Help150");
            }
            // Setup shared by every attempt and queued after any help lines. It throws 0x009A,
            // which failSiege unthrows, warps with WarpTo(5,12,7,4), faces south, blanks the map
            // for 30 and swaps the SiegeBegin note for Siege.
            new MethodCall(delegate
            {
                Switch.Throw("0x009A");
                Party.WarpTo(5, 12, 7, 4);
                Game.AreaMap.DisplayParty = true;
                Party.Facing = (int)Direction.South;
                Game.AreaMap.BlankFor(30);
                Party.RemoveNote("SiegeBegin");
                Party.AddNote("Siege");
            });
            // The clan stats are reset every time the siege begins, so repeated attempts don't
            // build on earlier changes. Above Moderate, each clan's STR is 5 lower. Example:
            // Maltup has STR 25 instead of 30.
            Character.ClanMaltup.Stats.STR = 30;
            Character.ClanMaltup.Stats.SPD = 60;
            Character.ClanMinas.Stats.STR = 35;
            Character.ClanMinas.Stats.SPD = 30;
            Character.ClanPlous.Stats.STR = 40;
            Character.ClanPlous.Stats.SPD = 10;
            if (Game.Difficulty > Difficulty.Moderate)
            {
                Character.ClanMaltup.Stats.STR -= 5;
                Character.ClanMinas.Stats.STR -= 5;
                Character.ClanPlous.Stats.STR -= 5;
            }
            // Resumes at the furthest wave reached. Waves two through eight each throw one switch,
            // 0x0091 to 0x0097, as they start, so the highest switch is checked first. For
            // example, after losing the fourth wave 0x0091–0x0093 are thrown, 0x0097–0x0094 fail,
            // and SiegeFourthWave runs. Resumed waves get Cue(24) here, while SiegeFirstWave
            // queues its own cues.
            if (Switch.Check("0x0097"))
            {
                new Cue(24);
                SiegeEighthWave();
            }
            else if (Switch.Check("0x0096"))
            {
                new Cue(24);
                SiegeSeventhWave();
            }
            else if (Switch.Check("0x0095"))
            {
                new Cue(24);
                SiegeSixthWave();
            }
            else if (Switch.Check("0x0094"))
            {
                new Cue(24);
                SiegeFifthWave();
            }
            else if (Switch.Check("0x0093"))
            {
                new Cue(24);
                SiegeFourthWave();
            }
            else if (Switch.Check("0x0092"))
            {
                new Cue(24);
                SiegeThirdWave();
            }
            else if (Switch.Check("0x0091"))
            {
                new Cue(24);
                SiegeSecondWave();
            }
            else
            {
                SiegeFirstWave();
            }
        }

        /// <summary>
        /// Assigns Battle.OnStart, replacing any earlier hook. Each wave from the first through the
        /// seventh calls it before queuing its battle, so the roll happens again at the start of
        /// each of those fights.
        /// </summary>
        private static void shieldWall()
        {
            Battle.OnStart = delegate (Battle battle)
            {
                // The roll is compared with a chance set by difficulty: Beginner 90, Easy 75, Hard
                // 33, VeryHard 20, and 50 for Moderate or any other value. The chance rises by 10
                // when 0x009C is thrown. For example, Hard with 0x009C gives 43, so a roll of 42
                // holds and a roll of 43 falters.
                int roll = Game.RNG.Next(100);
                int chance = 0;
                switch (Game.Difficulty)
                {
                    case Difficulty.Beginner:
                        chance = 90;
                        break;
                    case Difficulty.Easy:
                        chance = 75;
                        break;
                    case Difficulty.Hard:
                        chance = 33;
                        break;
                    case Difficulty.VeryHard:
                        chance = 20;
                        break;
                    default:
                        chance = 50;
                        break;
                }
                if (Switch.Check("0x009C"))
                {
                    chance += 10;
                }
                if (roll < chance)
                {
                    // These lines are queued when the battle starts, so they use parent as it
                    // stands then, which each calling wave has set to "Siege".
                    line("Hold10");
                    new SFX(7);
                    // Each enemy blinks for 30 and loses an eighth of its MaxHP, rounded down by
                    // integer division. A MaxHP of 100 loses 12, and a MaxHP of 7 loses 0.
                    new MethodCall(delegate
                    {
                        Game.Shake(3, 0.5f);
                        foreach (Enemy enemy in battle.EnemyParty)
                        {
                            enemy.BlinkFor = 30;
                            enemy.HP -= enemy.MaxHP / 8;
                        }
                    });
                    line("Hold11");
                }
                else
                {
                    // On a failed roll only SFX 56 and the two Falter lines are queued, and the
                    // enemies are left untouched.
                    new SFX(56);
                    line("Falter10");
                    line("Falter11");
                }
            };
        }

        public static void SiegeFirstWave()
        {
            parent = "Siege";
            new Cue(23);
            line("Before120");
            line("Before130");
            line("Before140");
            line("Before150");
            line("Before160");
            line("Before170");
            line("Before180");
            line("Before190");
            line("Before200");
            // When 0x009C is thrown, 0x009D is thrown at once and the seven Maltup lines are
            // inserted between the two groups of Before lines.
            if (Switch.Check("0x009C"))
            {
                Switch.Throw("0x009D");
                line("Maltup100");
                line("Maltup110");
                line("Maltup120");
                line("Maltup130");
                line("Maltup140");
                line("Maltup150");
                line("Maltup160");
            }
            line("Before300");
            line("Before310");
            line("Before320");
            line("Before330");
            line("Before340");
            line("Before350");
            line("Before360");
            line("Before370");
            line("Before380");
            line("Before390");
            line("Before400");
            line("Before410");
            line("Before420");
            new Cue(255);
            line("Wave100");
            new Cue(24);
            line("Wave110");
            line("Wave120");
            line("Wave130");
            line("Wave140");
            line("Wave150");
            line("Wave160");
            // The retreat handler and the shieldWall hook are both installed before the battle is
            // queued. The battle's win callback, SiegeSecondWave, starts the next wave.
            GameOver.RetreatScript = failSiege;
            shieldWall();
            // Five Scouts, each with WithExtraHealth(15).
            new ScriptedBattle(24, false, SiegeSecondWave, null, EnemyType.Scout.WithExtraHealth(15), EnemyType.Scout.WithExtraHealth(15), EnemyType.Scout.WithExtraHealth(15), EnemyType.Scout.WithExtraHealth(15), EnemyType.Scout.WithExtraHealth(15));
            play();
        }

        public static void SiegeSecondWave()
        {
            // Throwing 0x0091 first records that this wave was reached. BeginSiege uses it both to
            // resume here and to skip its help intro.
            Switch.Throw("0x0091");
            parent = "Siege";
            line("Wave200");
            line("Wave210");
            line("Wave220");
            line("Wave230");
            line("Wave240");
            line("Wave250");
            GameOver.RetreatScript = failSiege;
            shieldWall();
            // The next battle is not queued directly. This step sets StatusMenu.OnExit and opens
            // the status menu, and only leaving the menu queues the battle and calls play(). The
            // later waves follow the same pattern, each battle's callback being the next wave
            // method.
            new MethodCall(delegate
            {
                Game.StatusMenu.OnExit = delegate
                {
                    // Five Warriors with WithExtraHealth(4); a win continues in SiegeThirdWave.
                    new ScriptedBattle(24, false, SiegeThirdWave, null, EnemyType.Warrior.WithExtraHealth(4), EnemyType.Warrior.WithExtraHealth(4), EnemyType.Warrior.WithExtraHealth(4), EnemyType.Warrior.WithExtraHealth(4), EnemyType.Warrior.WithExtraHealth(4));
                    play();
                };
                Game.StatusMenu.Set();
            });
            play();
        }

        public static void SiegeThirdWave()
        {
            // Records the third wave for BeginSiege's resume check.
            Switch.Throw("0x0092");
            parent = "Siege";
            line("Wave300");
            line("Wave310");
            line("Wave320");
            line("Wave330");
            line("Wave340");
            line("Wave340b");
            // Wave340c is an extra line, shown only when 0x009C is thrown, the same switch that
            // raises shieldWall's chance.
            if (Switch.Check("0x009C"))
            {
                line("Wave340c");
            }
            line("Wave350");
            GameOver.RetreatScript = failSiege;
            shieldWall();
            new MethodCall(delegate
            {
                Game.StatusMenu.OnExit = delegate
                {
                    // Four Warriors with WithExtraHealth(4) flank an Elite with
                    // WithExtraHealth(2); a win continues in SiegeFourthWave.
                    new ScriptedBattle(24, false, SiegeFourthWave, null, EnemyType.Warrior.WithExtraHealth(4), EnemyType.Warrior.WithExtraHealth(4), EnemyType.Elite.WithExtraHealth(2), EnemyType.Warrior.WithExtraHealth(4), EnemyType.Warrior.WithExtraHealth(4));
                    play();
                };
                Game.StatusMenu.Set();
            });
            play();
        }

        public static void SiegeFourthWave()
        {
            // Records the fourth wave for BeginSiege's resume check.
            Switch.Throw("0x0093");
            parent = "Siege";
            line("Wave400");
            line("Wave410");
            line("Wave420");
            line("Wave430");
            line("Wave440");
            line("Wave450");
            line("Wave460");
            line("Wave470");
            line("Wave480");
            line("Wave490");
            GameOver.RetreatScript = failSiege;
            shieldWall();
            new MethodCall(delegate
            {
                Game.StatusMenu.OnExit = delegate
                {
                    // WarTomtes on the outer positions, Warriors next to them and an Elite in the
                    // middle; a win continues in SiegeFifthWave.
                    new ScriptedBattle(24, false, SiegeFifthWave, null, EnemyType.WarTomte.WithExtraHealth(2), EnemyType.Warrior.WithExtraHealth(4), EnemyType.Elite.WithExtraHealth(2), EnemyType.Warrior.WithExtraHealth(4), EnemyType.WarTomte.WithExtraHealth(2));
                    play();
                };
                Game.StatusMenu.Set();
            });
            play();
        }

        public static void SiegeFifthWave()
        {
            // Records the fifth wave for BeginSiege's resume check.
            Switch.Throw("0x0094");
            parent = "Siege";
            line("Wave500");
            line("Wave510");
            line("Wave520");
            line("Wave530");
            line("Wave540");
            GameOver.RetreatScript = failSiege;
            shieldWall();
            new MethodCall(delegate
            {
                Game.StatusMenu.OnExit = delegate
                {
                    // WarTomtes outside, Goops inside and an Elite in the middle, each with
                    // WithExtraHealth(2); a win continues in SiegeSixthWave.
                    new ScriptedBattle(24, false, SiegeSixthWave, null, EnemyType.WarTomte.WithExtraHealth(2), EnemyType.Goop.WithExtraHealth(2), EnemyType.Elite.WithExtraHealth(2), EnemyType.Goop.WithExtraHealth(2), EnemyType.WarTomte.WithExtraHealth(2));
                    play();
                };
                Game.StatusMenu.Set();
            });
            play();
        }

        public static void SiegeSixthWave()
        {
            // Records the sixth wave for BeginSiege's resume check.
            Switch.Throw("0x0095");
            parent = "Siege";
            line("Wave600");
            line("Wave610");
            line("Wave620");
            line("Wave630");
            line("Wave640");
            line("Wave650A");
            line("Wave670");
            line("Wave680");
            line("Wave690");
            GameOver.RetreatScript = failSiege;
            shieldWall();
            new MethodCall(delegate
            {
                Game.StatusMenu.OnExit = delegate
                {
                    // Elites at the ends and in the middle, with WarTomtes between them; a win
                    // continues in SiegeSeventhWave.
                    new ScriptedBattle(24, false, SiegeSeventhWave, null, EnemyType.Elite.WithExtraHealth(2), EnemyType.WarTomte.WithExtraHealth(2), EnemyType.Elite.WithExtraHealth(2), EnemyType.WarTomte.WithExtraHealth(2), EnemyType.Elite.WithExtraHealth(2));
                    play();
                };
                Game.StatusMenu.Set();
            });
            play();
        }

        public static void SiegeSeventhWave()
        {
            // Records the seventh wave for BeginSiege's resume check.
            Switch.Throw("0x0096");
            parent = "Siege";
            line("Wave700");
            line("Wave710");
            line("Wave720");
            line("Wave730");
            line("Wave740");
            line("Wave750");
            line("Wave760");
            line("Wave770");
            line("Wave790");
            GameOver.RetreatScript = failSiege;
            shieldWall();
            new MethodCall(delegate
            {
                Game.StatusMenu.OnExit = delegate
                {
                    // Five Elites with WithExtraHealth(2); a win continues in SiegeEighthWave.
                    new ScriptedBattle(24, false, SiegeEighthWave, null, EnemyType.Elite.WithExtraHealth(2), EnemyType.Elite.WithExtraHealth(2), EnemyType.Elite.WithExtraHealth(2), EnemyType.Elite.WithExtraHealth(2), EnemyType.Elite.WithExtraHealth(2));
                    play();
                };
                Game.StatusMenu.Set();
            });
            play();
        }

        public static void SiegeEighthWave()
        {
            // Records the eighth wave, so a later BeginSiege goes straight here.
            Switch.Throw("0x0097");
            parent = "Siege";
            line("Final100");
            line("Final110");
            line("Final120");
            line("Final130");
            line("Final140");
            line("Final150");
            line("Final160");
            line("Final170");
            new Cue(255);
            line("Final180");
            new Cue(19);
            line("Final190");
            line("Final200");
            line("Final210");
            line("Final220");
            new Cue(255);
            line("Final230");
            new Cue(1);
            line("Final240");
            line("Final250");
            line("Final260");
            line("Final270");
            line("Final280");
            // Clears NPC slots 0–8 after Final280, before the last group of Final lines.
            new MethodCall(delegate
            {
                NPC.Clear(0);
                NPC.Clear(1);
                NPC.Clear(2);
                NPC.Clear(3);
                NPC.Clear(4);
                NPC.Clear(5);
                NPC.Clear(6);
                NPC.Clear(7);
                NPC.Clear(8);
            });
            line("Final290");
            line("Final300");
            line("Final310");
            line("Final320");
            line("Final330");
            line("Final340");
            line("Final350");
            new MethodCall(delegate
            {
                // Leaving the status menu clears slots 0–8 again, directly this time, then queues
                // the Charge lines. It also sets the retreat handler and queues the last siege
                // battle, with Boss7 in the middle, whose callback is SiegeEnd.
                Game.StatusMenu.OnExit = delegate
                {
                    NPC.Clear(0);
                    NPC.Clear(1);
                    NPC.Clear(2);
                    NPC.Clear(3);
                    NPC.Clear(4);
                    NPC.Clear(5);
                    NPC.Clear(6);
                    NPC.Clear(7);
                    NPC.Clear(8);
                    line("Charge100");
                    line("Charge110");
                    line("Charge120");
                    line("Charge130");
                    line("Charge140");
                    GameOver.RetreatScript = failSiege;
                    new ScriptedBattle(14, false, SiegeEnd, null, EnemyType.Warrior.WithExtraHealth(4), EnemyType.Elite.WithExtraHealth(2), EnemyType.Boss7, EnemyType.Elite.WithExtraHealth(2), EnemyType.Warrior.WithExtraHealth(4));
                    play();
                };
                Game.StatusMenu.Set();
            });
            play();
        }

        public static void SiegeEnd()
        {
            parent = "Siege";
            // Everything up to the first cue applies at once, before After100 plays. 0x009B is
            // thrown and 0x009A unthrown, the party moves to column 8 facing south, the retreat
            // script is cleared, the map is set, and the notes and progress advance.
            Switch.Throw("0x009B");
            Switch.Unthrow("0x009A");
            Party.MapPosition.X = 8;
            Party.Facing = (int)Direction.South;
            GameOver.RetreatScript = null;
            Game.AreaMap.Set();
            Party.RemoveNote("NewChief");
            Party.RemoveNote("Siege");
            Party.AddNote("Landing");
            Game.Progress++;
            new Cue(2);
            line("After100");
            line("After130");
            line("After140");
            line("After150");
            line("After160");
            new Cue(18);
            // The Rival stands in slot 9 at (8,6) from After170 until the step after After400.
            new MethodCall(() => new NPC(9, 8, 6, null, NPC.Rival, true));
            line("After170");
            line("After180");
            line("After190");
            line("After210");
            line("After220");
            new Cue(19);
            line("After230");
            line("After240");
            line("After250");
            line("After260");
            line("After270");
            line("After300");
            line("After310");
            line("After320");
            line("After330");
            line("After340");
            line("After350");
            line("After360");
            line("After370");
            line("After380");
            line("After390");
            line("After400");
            new MethodCall(() => NPC.Clear(9));
            line("After410");
            line("After420");
            line("After430");
            line("After440");
            line("After450");
            play();
        }

        /// <summary>
        /// Retreat handler for every siege battle. It turns the Siege note back into SiegeBegin and
        /// unthrows 0x009A, undoing what BeginSiege's setup step did. The wave switches
        /// 0x0091–0x0097 stay thrown, so the next BeginSiege resumes at the wave that was reached.
        /// </summary>
        private static void failSiege()
        {
            Party.RemoveNote("Siege");
            Party.AddNote("SiegeBegin");
            Switch.Unthrow("0x009A");
        }

        public static void DesertConfrontation()
        {
            parent = "Desert";
            new Cue(255);
            line("Necru100");
            line("Necru110");
            line("Necru120");
            line("Necru130");
            line("Necru140");
            new Cue(25);
            line("Necru150");
            line("Necru160");
            line("Necru170");
            line("Necru180");
            line("Necru190");
            line("Necru200");
            line("Necru220");
            line("Necru250");
            line("Necru260");
            line("Necru280");
            line("Necru290");
            line("Necru300");
            line("Necru310");
            line("Necru320");
            line("Necru330");
            line("Necru340");
            line("Necru350");
            line("Necru370");
            line("Necru380");
            line("Necru390");
            // Turns the party south and places five Troopers in slots 1–5: two on row 5 at columns
            // 6 and 8, and three on row 8 at columns 6–8.
            new MethodCall(delegate
            {
                Party.Facing = (int)Direction.South;
                new NPC(1, 6, 5, null, NPC.Trooper, true);
                new NPC(2, 8, 5, null, NPC.Trooper, true);
                new NPC(3, 6, 8, null, NPC.Trooper, true);
                new NPC(4, 7, 8, null, NPC.Trooper, true);
                new NPC(5, 8, 8, null, NPC.Trooper, true);
            });
            line("Necru400");
            line("Necru410");
            new MethodCall(delegate
            {
                // The party turns toward the center based on its column: x=6 faces east, x=8 faces
                // west, and any other column faces north.
                switch (Party.MapPosition.X)
                {
                    case 6:
                        Party.Facing = (int)Direction.East;
                        return;
                    case 8:
                        Party.Facing = (int)Direction.West;
                        return;
                    default:
                        Party.Facing = (int)Direction.North;
                        return;
                }
            });
            line("Necru420");
            line("Necru430");
            line("Necru440");
            line("Necru450");
            // Turns the party south again and removes NPC 0 before the last two lines.
            new MethodCall(delegate
            {
                Party.Facing = (int)Direction.South;
                NPC.Clear(0);
            });
            line("Necru460");
            line("Necru470");
            // Troopers with WithExtraHealth(2) flank Boss8; the win continues in
            // desertPostConfrontation.
            new ScriptedBattle(14, false, desertPostConfrontation, null, EnemyType.Trooper.WithExtraHealth(2), EnemyType.Trooper.WithExtraHealth(2), EnemyType.Boss8, EnemyType.Trooper.WithExtraHealth(2), EnemyType.Trooper.WithExtraHealth(2));
            play();
        }

        private static void desertPostConfrontation()
        {
            parent = "Desert";
            // Note changes, progress and 0xCF07 apply as soon as the callback runs. Only the
            // removal of NPC 0 is queued.
            Party.RemoveNote("Landing");
            Party.RemoveNote("NoWayThrough");
            Party.RemoveNote("WayThrough");
            Party.AddNote("Bridge");
            Game.Progress++;
            Switch.Throw("0xCF07");
            new MethodCall(() => NPC.Clear(0));
            new Cue(255);
            line("Next100");
            line("Next110");
            line("Next120");
            line("Next130");
            line("Next140");
            line("Next150");
            line("Next160");
            line("Next170");
            new Cue(22);
            line("Next180");
            line("Next190");
            line("Next200");
            line("Next220");
            line("Next230");
            play();
        }

        public static void BridgeBoss()
        {
            parent = "Bridge";
            line("Boss110");
            line("Boss120");
            line("Boss130");
            line("Boss140");
            line("Boss150");
            line("Boss160");
            line("Boss170");
            line("Boss180");
            // Single-enemy battle against Boss9; the win continues in bridgeBossDefeated.
            new ScriptedBattle(14, false, bridgeBossDefeated, null, EnemyType.Boss9);
            play();
        }

        private static void bridgeBossDefeated()
        {
            Game.Progress++;
            parent = "Bridge";
            line("After100");
            line("After120");
            line("After130");
            line("After140");
            line("After150");
            line("After160");
            line("After170");
            line("After180");
            line("After190");
            // NPCs 0 and 1 are removed and slot 0 is refilled with a Spirit at (8,10) whose
            // callback is FarBridgeWarp. 0xCF06 is thrown when this step runs, not when the
            // callback starts.
            new MethodCall(delegate
            {
                NPC.Clear(0);
                NPC.Clear(1);
                new NPC(0, 8, 10, FarBridgeWarp, NPC.Spirit, true);
                Switch.Throw("0xCF06");
            });
            play();
        }

        public static void FarBridgeWarp()
        {
            parent = "Bridge";
            line("Cross100");
            new SFX(16);
            // FarBridgeWarp and NearBridgeWarp share their lines and sound and differ only in the
            // WarpTo arguments: (0,23,3,10) here and (23,23,8,11) there. Both face north after the
            // warp.
            new MethodCall(delegate
            {
                Party.WarpTo(0, 23, 3, 10);
                Party.Facing = (int)Direction.North;
            });
            line("Cross110");
            play();
        }

        public static void NearBridgeWarp()
        {
            parent = "Bridge";
            line("Cross100");
            new SFX(16);
            // Mirror of FarBridgeWarp with the other WarpTo arguments.
            new MethodCall(delegate
            {
                Party.WarpTo(23, 23, 8, 11);
                Party.Facing = (int)Direction.North;
            });
            line("Cross110");
            play();
        }

        public static void TheFallOfSet()
        {
            // The note swap and progress increment apply at build time.
            Party.RemoveNote("Bridge");
            Party.AddNote("SetFalls");
            Game.Progress++;
            parent = "Set";
            line("Meet100");
            new MethodCall(() => NPC.Clear(2));
            line("Meet110");
            line("Meet120");
            line("Meet130");
            line("Meet140");
            line("Meet150");
            // Warps with WarpTo(14,12,7,6), blanks for 30, faces south and clears slot 2 again.
            // Slot 2 was already cleared after Meet100.
            new MethodCall(delegate
            {
                Party.WarpTo(14, 12, 7, 6);
                Game.AreaMap.BlankFor(30);
                Party.Facing = (int)Direction.South;
                NPC.Clear(2);
            });
            new Cue(255);
            line("Fall100");
            new MethodCall(delegate
            {
                // Slot 2 is refilled with the Retainer at (7,4), and 0x00CB is thrown when this
                // step runs.
                new NPC(2, 7, 4, null, NPC.Retainer, true);
                Party.Facing = (int)Direction.North;
                Switch.Throw("0x00CB");
            });
            line("Fall110");
            line("Fall120");
            line("Fall130");
            line("Fall140");
            new Cue(25);
            new MethodCall(() => new NPC(3, 8, 4, null, NPC.General, true));
            line("Fall150");
            line("Fall160");
            line("Fall170");
            // ForceTop goes on while Warriors fill slots 4–7 on row 12. It is switched off after
            // Fall190 and turned on again in the next step.
            new MethodCall(delegate
            {
                Game.AreaMap.ForceTop = true;
                Party.Facing = (int)Direction.South;
                NPC.Clear(0);
                NPC.Clear(1);
                new NPC(4, 6, 12, null, NPC.Warrior, true);
                new NPC(5, 7, 12, null, NPC.Warrior, true);
                new NPC(6, 8, 12, null, NPC.Warrior, true);
                new NPC(7, 9, 12, null, NPC.Warrior, true);
            });
            line("Fall180");
            line("Fall190");
            new MethodCall(() => Game.AreaMap.ForceTop = false);
            line("Fall200");
            new MethodCall(delegate
            {
                Game.AreaMap.ForceTop = true;
                new NPC(8, 6, 10, null, NPC.Trooper, true);
                new NPC(9, 7, 10, null, NPC.Trooper, true);
                new NPC(10, 8, 10, null, NPC.Trooper, true);
                new NPC(11, 9, 10, null, NPC.Trooper, true);
                // Called after the four Troopers are created, with the party's sector read at that
                // moment.
                AreaScript.SetupFor(Party.Map.X, Party.Map.Y);
            });
            line("Fall210");
            new SFX(13);
            new MethodCall(delegate
            {
                NPC.Blink(4);
                NPC.Blink(5);
                NPC.Blink(6);
                NPC.Blink(7);
            });
            line("Fall220");
            new MethodCall(delegate
            {
                NPC.Clear(4);
                NPC.Clear(5);
                NPC.Clear(6);
                NPC.Clear(7);
            });
            line("Fall230");
            line("Fall240");
            // ForceTop is switched off for the rest of the scene as the Troopers in slots 8–11 are
            // removed.
            new MethodCall(delegate
            {
                Game.AreaMap.ForceTop = false;
                NPC.Clear(8);
                NPC.Clear(9);
                NPC.Clear(10);
                NPC.Clear(11);
            });
            line("Fall245");
            new MethodCall(() => Party.Facing = (int)Direction.North);
            line("Fall270");
            line("Fall280");
            line("Fall290");
            new SFX(12);
            new MethodCall(() => NPC.Blink(2));
            line("Fall295");
            line("Fall300");
            new MethodCall(() => NPC.Clear(2));
            line("Fall310");
            line("Fall320");
            line("Fall330");
            line("Fall380");
            line("Fall390");
            // Assigned at build time, so the Ally's title changes before the first line of this
            // scene, not at this point in the dialogue.
            Character.Ally.CurrentTitle = 3;
            new Cue(255);
            line("Fall400");
            line("Fall410");
            line("Fall420");
            line("Fall450");
            new Cue(0);
            line("Fall480");
            line("Fall490");
            line("Fall500");
            line("Fall510");
            line("Fall520");
            line("Fall530");
            line("Fall540");
            line("Fall550");
            line("Fall560");
            line("Fall570");
            line("Fall580");
            line("Fall590");
            line("Fall600");
            line("Fall610");
            line("Fall620");
            line("Fall630");
            new MethodCall(delegate
            {
                NPC.Clear(3);
                Party.Facing = (int)Direction.South;
            });
            line("Fall640");
            line("Fall650");
            play();
        }

        public static void MeetTheKing()
        {
            // Records the party's current tile and sector as the safe point before any step runs.
            Party.SafePointTile = Party.MapPosition;
            Party.SafePointSector = Party.Map;
            Party.RemoveNote("HaveTheKey");
            Party.AddNote("KingBetrayal");
            parent = "Fort";
            new Cue(255);
            line("King100");
            line("King110");
            line("King130");
            line("King140");
            line("King150");
            new Cue(2);
            line("King160");
            line("King170");
            line("King180");
            line("King190");
            line("King200");
            line("King220");
            line("King230");
            line("King250");
            line("King300");
            line("King310");
            new Cue(255);
            line("King340");
            line("King350");
            new Cue(19);
            line("King370");
            line("King380");
            line("King390");
            line("King400");
            line("King410");
            line("King440");
            line("King450");
            line("King460");
            new MethodCall(delegate
            {
                NPC.Clear(0);
                NPC.Clear(1);
                NPC.Clear(2);
                // Slot 0 is refilled with a Gate at (7,5) whose callback is LockedGate, after NPCs
                // 0–2 are removed.
                new NPC(0, 7, 5, LockedGate, NPC.Gate, true);
            });
            // Thrown at build time, not after the gate appears; only the NPC changes and the later
            // facing are queued.
            Switch.Throw("0x00D3");
            new SFX(27);
            new Cue(255);
            new MethodCall(() => Party.Facing = (int)Direction.West);
            line("King510");
            play();
        }

        public static void LockedGate()
        {
            parent = "Fort";
            line("Locked100");
            line("Locked110");
            play();
        }

        public static void TalkToEmperor()
        {
            parent = "Grotto";
            // Three branches. A false result from CheckAndThrow on 0x00F0 gives the full talk.
            // After that, Emp200 is shown until 0xCF09 is thrown, and grottoBossDefeated throws
            // it, after which Emp300–Emp320 are shown.
            if (!Switch.CheckAndThrow("0x00F0"))
            {
                Party.RemoveNote("ToTheDragonkin");
                Party.AddNote("Alliance");
                Game.Progress++;
                line("Talk100");
                line("Talk120");
                line("Talk130");
                line("Talk140");
                line("Talk180");
                line("Talk190");
                line("Talk200");
                line("Talk210");
                line("Talk220");
                line("Talk230");
                line("Talk240");
                line("Talk250");
                line("Talk260");
                new Cue(255);
                line("Talk270");
                new Cue(1);
                line("Talk290");
                line("Talk310");
                new Cue(255);
                line("Talk320");
                line("Talk350");
                new Cue(23);
                new MethodCall(() => Party.Facing = (int)Direction.South);
                line("Talk360");
                line("Talk370");
                line("Talk380");
                new Cue(255);
                line("Talk390");
                new MethodCall(delegate
                {
                    // Faces by column: 6 faces east, 9 faces west, and any other column faces
                    // north.
                    switch (Party.MapPosition.X)
                    {
                        case 6:
                            Party.Facing = (int)Direction.East;
                            return;
                        case 9:
                            Party.Facing = (int)Direction.West;
                            return;
                        default:
                            Party.Facing = (int)Direction.North;
                            return;
                    }
                });
                line("Talk400");
                line("Talk410");
                new Cue(0);
                line("Talk420");
                line("Talk430");
                line("Talk440");
                line("Talk450");
                line("Talk460");
                line("Talk470");
            }
            else if (!Switch.Check("0xCF09"))
            {
                line("Emp200");
            }
            else
            {
                line("Emp300");
                line("Emp310");
                line("Emp320");
            }
            play();
        }

        public static void GrottoBoss()
        {
            parent = "Grotto";
            // Set immediately, so the party already faces south when End100 is shown.
            Party.Facing = (int)Direction.South;
            line("End100");
            line("End110");
            line("End120");
            new Cue(255);
            // ForceBottom goes on as the Uncle takes slot 0 at (7,5), with Troopers beside him at
            // columns 6 and 8.
            new MethodCall(delegate
            {
                Game.AreaMap.ForceBottom = true;
                new NPC(0, 7, 5, null, NPC.Uncle, true);
                new NPC(1, 6, 5, null, NPC.Trooper, true);
                new NPC(2, 8, 5, null, NPC.Trooper, true);
            });
            line("End130");
            new Cue(19);
            new MethodCall(() => Party.Facing = (int)Direction.North);
            line("End140");
            line("End150");
            line("End170");
            line("End180");
            line("End190");
            line("End200");
            line("End210");
            line("End220");
            line("End240");
            line("End250");
            line("End260");
            line("End270");
            // HonorGuards with Invariable() flank Boss11; the win continues in grottoBossDefeated.
            new ScriptedBattle(14, false, grottoBossDefeated, null, EnemyType.HonorGuard.Invariable(), EnemyType.Boss11, EnemyType.HonorGuard.Invariable());
            play();
        }

        public static void grottoBossDefeated()
        {
            Character.Hero.CurrentTitle = 3;
            parent = "Grotto";
            Switch.Throw("0xCF09");
            Party.RemoveNote("Alliance");
            Party.AddNote("ReadyToLiftOff");
            Game.Progress++;
            // As soon as the callback runs, ForceBottom is set and the Uncle and two Troopers are
            // created again in the same slots and tiles GrottoBoss used.
            Game.AreaMap.ForceBottom = true;
            new NPC(0, 7, 5, null, NPC.Uncle, true);
            new NPC(1, 6, 5, null, NPC.Trooper, true);
            new NPC(2, 8, 5, null, NPC.Trooper, true);
            new Cue(1);
            line("Win100");
            line("Win110");
            line("Win120");
            new SFX(32);
            new MethodCall(delegate
            {
                NPC.Clear(1);
                NPC.Clear(2);
            });
            line("Win130");
            line("Win140");
            line("Win150");
            new Cue(255);
            // Slot 1, freed a step earlier, is reused for the Hero NPC at (8,4).
            new MethodCall(() => new NPC(1, 8, 4, null, NPC.Hero, true));
            line("Win160");
            line("Win170");
            line("Win180");
            line("Win190");
            line("Win200");
            new Cue(23);
            line("Win210");
            line("Win220");
            line("Win230");
            line("Win240");
            line("Win250");
            line("Win260");
            line("Win280");
            line("Win290");
            line("Win330");
            new MethodCall(() => Party.Facing = (int)Direction.South);
            line("Win340");
            line("Win350");
            line("Win360");
            line("Win370");
            // The warp with WarpTo(10,8,7,8) is the last queued step, after Win370.
            new MethodCall(() => Party.WarpTo(10, 8, 7, 8));
            play();
        }

        public static void LiftOff()
        {
            parent = "Final";
            // The switch and note swap apply at build time.
            Switch.Throw("0x0100");
            Party.RemoveNote("ReadyToLiftOff");
            Party.AddNote("InSpace");
            // First layout: warp with WarpTo(13,18,7,9), the Ally and Girl in slots 0 and 1, four
            // Dragonkin on row 5, and four Warriors on row 6 in slots 2–9.
            new MethodCall(delegate
            {
                Party.WarpTo(13, 18, 7, 9);
                Game.AreaMap.BlankFor(30);
                Party.Facing = (int)Direction.South;
                new NPC(0, 8, 11, null, NPC.Ally, true);
                new NPC(1, 6, 9, null, NPC.Girl, true);
                new NPC(2, 5, 5, null, NPC.Dragonkin, true);
                new NPC(3, 6, 5, null, NPC.Dragonkin, true);
                new NPC(4, 9, 5, null, NPC.Dragonkin, true);
                new NPC(5, 10, 5, null, NPC.Dragonkin, true);
                new NPC(6, 5, 6, null, NPC.Warrior, true);
                new NPC(7, 6, 6, null, NPC.Warrior, true);
                new NPC(8, 9, 6, null, NPC.Warrior, true);
                new NPC(9, 10, 6, null, NPC.Warrior, true);
                Game.AreaMap.Readout.SnapClosed();
            });
            line("Travel100");
            line("Travel110");
            new MethodCall(() => Game.AreaMap.ForceBottom = true);
            line("Travel120");
            line("Travel130");
            new MethodCall(delegate
            {
                Game.AreaMap.ForceBottom = false;
                Party.Facing = (int)Direction.North;
            });
            line("Travel140");
            line("Travel150");
            new MethodCall(() => Party.Facing = (int)Direction.South);
            line("Travel160");
            line("Travel170");
            new SFX(7);
            // Second layout after SFX 7: warp with WarpTo(18,22,7,11), with the same slot numbers
            // reused at new tiles.
            new MethodCall(delegate
            {
                Party.WarpTo(18, 22, 7, 11);
                Party.Facing = (int)Direction.North;
                Game.AreaMap.Readout.SnapClosed();
                Game.AreaMap.BlankFor(30);
                new NPC(0, 9, 11, null, NPC.Ally, true);
                new NPC(1, 8, 11, null, NPC.Girl, true);
                new NPC(2, 6, 13, null, NPC.Dragonkin, true);
                new NPC(3, 7, 13, null, NPC.Dragonkin, true);
                new NPC(4, 8, 13, null, NPC.Dragonkin, true);
                new NPC(5, 9, 13, null, NPC.Dragonkin, true);
                new NPC(6, 6, 12, null, NPC.Warrior, true);
                new NPC(7, 7, 12, null, NPC.Warrior, true);
                new NPC(8, 8, 12, null, NPC.Warrior, true);
                new NPC(9, 9, 12, null, NPC.Warrior, true);
            });
            line("Hull100");
            line("Hull110");
            // Three SFX 4 and shake pairs follow, each Shake called with larger arguments: (5,
            // 0.5), (8, 0.5), then (15, 1).
            new SFX(4);
            new MethodCall(() => Game.Shake(5, 0.5f));
            line("Hull120");
            new SFX(4);
            new MethodCall(() => Game.Shake(8, 0.5f));
            line("Hull130");
            new SFX(4);
            new MethodCall(() => Game.Shake(15, 1f));
            line("Hull140");
            // Warps with WarpTo(17,22,7,11) and drops every Missiles item from the inventory when
            // this step runs.
            new MethodCall(delegate
            {
                Party.WarpTo(17, 22, 7, 11);
                Game.AreaMap.Readout.SnapClosed();
                Game.AreaMap.BlankFor(30);
                Party.Inventory.DropAll(Item.Find("Missiles"));
            });
            new Cue(255);
            line("Hull150");
            line("Hull160");
            line("Hull170");
            line("Hull180");
            new Cue(26);
            line("Hull190");
            line("Hull200");
            line("Hull210");
            line("Hull220");
            // The last step moves the party one row up (Y-1).
            new MethodCall(() => Party.MapPosition.Y--);
            play();
        }

        public static void PenultimateBoss()
        {
            parent = "Final";
            line("Confront100");
            new Cue(25);
            new MethodCall(delegate
            {
                new NPC(4, 7, 6, null, NPC.General, true);
                new NPC(5, 6, 8, null, NPC.Trooper, true);
                new NPC(6, 7, 8, null, NPC.Trooper, true);
                new NPC(7, 8, 8, null, NPC.Trooper, true);
                new NPC(8, 9, 8, null, NPC.Trooper, true);
            });
            line("Confront110");
            // Faces by column: a column below 7 faces east, and 7 or above faces west. For
            // example, x=5 faces east and x=7 faces west.
            new MethodCall(delegate
            {
                if (Party.MapPosition.X < 7)
                {
                    Party.Facing = (int)Direction.East;
                }
                else
                {
                    Party.Facing = (int)Direction.West;
                }
            });
            line("Confront120");
            // Uses the same column test. Below 7, the party steps one column right and the Girl
            // and Ally appear at column 4; otherwise the party steps one column left and they
            // appear at column 11.
            new MethodCall(delegate
            {
                if (Party.MapPosition.X < 7)
                {
                    Party.MapPosition.X++;
                    new NPC(9, 4, 7, null, NPC.Girl, true);
                    new NPC(10, 4, 6, null, NPC.Ally, true);
                }
                else
                {
                    Party.MapPosition.X--;
                    new NPC(9, 11, 7, null, NPC.Girl, true);
                    new NPC(10, 11, 6, null, NPC.Ally, true);
                }
            });
            line("Confront130");
            new MethodCall(() => new NPC(11, 8, 6, null, NPC.Rival, true));
            line("Confront150");
            line("Confront160");
            line("Confront170");
            line("Confront180");
            line("Confront190");
            line("Confront200");
            line("Confront210");
            line("Confront240");
            line("Confront250");
            line("Confront260");
            new Cue(255);
            new SFX(12);
            new MethodCall(() => NPC.Blink(10));
            line("Confront270");
            line("Confront280");
            line("Confront290");
            line("Confront300");
            line("Confront310");
            line("Confront320");
            line("Confront330");
            line("Confront340");
            line("Confront360");
            line("Confront370");
            line("Confront380");
            line("Confront390");
            line("Confront400");
            line("Confront410");
            line("Confront420");
            line("Confront430");
            line("Confront450");
            line("Confront470");
            line("Confront480");
            new Cue(27);
            line("Confront490");
            line("Confront510");
            line("Confront520");
            new SFX(23);
            line("Confront530");
            line("Confront540");
            line("Confront550");
            // The Rival is rebuilt at build time, before any line. It is reset, taught four
            // spells, given the Sprout weapon and PlateArmor, and placed in slot 2.
            Character.Rival.Reset();
            Character.Rival.Learn(Spell.Get("Light3"));
            Character.Rival.Learn(Spell.Get("Dark3"));
            Character.Rival.Learn(Spell.Get("Swift3"));
            Character.Rival.Learn(Spell.Get("HalfCast"));
            Character.Rival.Weapon = new ItemSlot(Item.Find("Sprout"));
            Character.Rival.Armor = new ItemSlot(Item.Find("PlateArmor"));
            Party.Members[2] = Character.Rival;
            // The level comes from Mather.LargestOf of the hero's level plus 5 and the constant
            // 81. Any result above 98 is lowered to 98. The same level then feeds LevelUp and
            // EXPForLevel, plus a random Next(2000) offset.
            int level = Mather.LargestOf(Character.Hero.Level + 5, 81);
            if (level > 98)
            {
                level = 98;
            }
            Character.Rival.LevelUp(level);
            Character.Rival.EXP = Character.EXPForLevel(level) + Game.RNG.Next(2000);
            // The retreat script puts the Ally back in slot 2; penultimateBossVictory clears the
            // script on a win.
            GameOver.RetreatScript = () => Party.Members[2] = Character.Ally;
            new ScriptedBattle(27, false, penultimateBossVictory, null, EnemyType.Boss12a, EnemyType.Boss12a, EnemyType.Boss12, EnemyType.Boss12a, EnemyType.Boss12a);
            play();
        }

        private static void penultimateBossVictory()
        {
            // Applied as soon as the callback runs: the retreat script is cleared, the Ally's gear
            // moves to the inventory, notes and progress advance, two switches are thrown and the
            // music is rewound.
            GameOver.RetreatScript = null;
            GiveUpItems(Character.Ally);
            Party.RemoveNote("InSpace");
            Party.AddNote("Final");
            Game.Progress++;
            Switch.Throw("0x0103");
            Switch.Throw("0x0107");
            Game.AreaMap.RewindMusic();
            new MethodCall(delegate
            {
                // Left side (column below 7): 0x010A is thrown, the party warps with
                // WarpTo(17,18,4,6), the column is set to 4 again, and the Girl, Rival and Ally
                // are placed at columns 4 and 3. The right side uses columns 11 and 12 and throws
                // no switch.
                if (Party.MapPosition.X < 7)
                {
                    Switch.Throw("0x010A");
                    Party.WarpTo(17, 18, 4, 6);
                    Party.MapPosition.X = 4;
                    new NPC(5, 4, 7, null, NPC.Girl, true);
                    new NPC(6, 4, 8, null, NPC.Rival, true);
                    new NPC(7, 3, 6, AllyWaits, NPC.Ally, true);
                }
                else
                {
                    Party.WarpTo(17, 18, 11, 6);
                    new NPC(5, 11, 7, null, NPC.Girl, true);
                    new NPC(6, 11, 8, null, NPC.Rival, true);
                    new NPC(7, 12, 6, AllyWaits, NPC.Ally, true);
                }
                new NPC(4, 7, 6, null, NPC.General, true);
                // The Ally NPC in slot 7, whose callback is AllyWaits, blinks until the
                // StopBlinking step after After280.
                NPC.Blink(7);
            });
            new Cue(255);
            line("After100");
            new MethodCall(() => Party.Facing = (int)Direction.North);
            line("After110");
            new SFX(12);
            // Each facing step tests the same column. On the left side the party turns east here,
            // and the later steps turn it west and then east again; the right side mirrors every
            // turn.
            new MethodCall(delegate
            {
                NPC.Blink(4);
                if (Party.MapPosition.X < 7)
                {
                    Party.Facing = (int)Direction.East;
                    return;
                }
                Party.Facing = (int)Direction.West;
            });
            line("After120");
            line("After130");
            line("After140");
            line("After150");
            line("After160");
            line("After170");
            // 0xCF0A is thrown and the General in slot 4 removed when playback reaches this step.
            new MethodCall(delegate
            {
                Switch.Throw("0xCF0A");
                NPC.Clear(4);
            });
            line("After180");
            line("After190");
            new Cue(19);
            line("After200");
            new SFX(12);
            new MethodCall(delegate
            {
                // Slot 4 is reused for the Father, two columns nearer the middle than the party's
                // side column: column 5 on the left, column 10 on the right.
                if (Party.MapPosition.X < 7)
                {
                    new NPC(4, 5, 6, null, NPC.Father, true);
                }
                else
                {
                    new NPC(4, 10, 6, null, NPC.Father, true);
                }
                NPC.Blink(4);
            });
            line("After210");
            new MethodCall(() => NPC.Clear(4));
            line("After220");
            line("After230");
            line("After240");
            line("After250");
            new MethodCall(() => Party.Facing = (int)Direction.North);
            new SFX(27);
            new Cue(255);
            line("After260");
            new Cue(1);
            new MethodCall(delegate
            {
                if (Party.MapPosition.X < 7)
                {
                    Party.Facing = (int)Direction.West;
                    return;
                }
                Party.Facing = (int)Direction.East;
            });
            line("After270");
            line("After280");
            new MethodCall(() => NPC.StopBlinking(7));
            line("After300");
            line("After320");
            new MethodCall(() => Party.Facing = (int)Direction.North);
            line("After330");
            line("After340");
            new MethodCall(() => Party.Facing = (int)Direction.South);
            line("After350");
            line("After360");
            line("After370");
            line("After380");
            line("After390");
            new Cue(255);
            line("After400");
            new Cue(25);
            line("After410");
            line("After430");
            line("After440");
            line("After450");
            line("After460");
            new SFX(8);
            new MethodCall(delegate
            {
                NPC.Clear(2);
                NPC.Clear(3);
            });
            line("After470");
            line("After480");
            new Cue(12);
            new MethodCall(delegate
            {
                NPC.Clear(5);
                NPC.Clear(6);
            });
            line("After485");
            new MethodCall(delegate
            {
                if (Party.MapPosition.X < 7)
                {
                    Party.Facing = (int)Direction.West;
                    return;
                }
                Party.Facing = (int)Direction.East;
            });
            line("After490");
            line("After500");
            new SFX(Sound.Receive);
            line("After510");
            line("After520");
            new MethodCall(delegate
            {
                if (Party.MapPosition.X < 7)
                {
                    Party.Facing = (int)Direction.East;
                    return;
                }
                Party.Facing = (int)Direction.West;
            });
            line("After530");
            play();
        }

        public static void AllyWaits()
        {
            parent = "Final";
            line("Ally100");
            line("Ally110");
            play();
        }

        public static void ZombieNecru()
        {
            parent = "Final";
            new Cue(19);
            line("Zombie100");
            line("Zombie110");
            line("Zombie120");
            line("Zombie130");
            // zombieNecruAftermath is passed in both callback positions, so the same aftermath
            // follows whichever of the two the battle calls.
            new ScriptedBattle(19, false, zombieNecruAftermath, zombieNecruAftermath, EnemyType.Boss12x);
            play();
        }

        private static void zombieNecruAftermath()
        {
            // Applied at once: 0x010D is thrown and the Rival is healed to MaxHP. GiveUpItems for
            // the Rival further down also runs at build time, not at its place in the dialogue.
            Switch.Throw("0x010D");
            Character.Rival.HP = Character.Rival.MaxHP;
            parent = "Final";
            new Cue(255);
            line("Return100");
            line("Return110");
            line("Return120");
            new MethodCall(delegate
            {
                // With the party at column 7, the Rival appears at (8,5); at any other column, at
                // (7,5). The facing step below uses the same test, turning east at column 7 and
                // west elsewhere.
                if (Party.MapPosition.X == 7)
                {
                    new NPC(2, 8, 5, null, NPC.Rival, true);
                    return;
                }
                new NPC(2, 7, 5, null, NPC.Rival, true);
            });
            line("Return130");
            new SFX(Sound.Receive);
            new MethodCall(delegate
            {
                if (Party.MapPosition.X == 7)
                {
                    Party.Facing = (int)Direction.East;
                    return;
                }
                Party.Facing = (int)Direction.West;
            });
            GiveUpItems(Character.Rival);
            line("Return140");
            line("Return150");
            line("Return160");
            line("Return170");
            new MethodCall(delegate
            {
                NPC.Clear(0);
                NPC.Clear(1);
                NPC.Clear(2);
            });
            new SFX(25);
            line("Return180");
            line("Return190");
            line("Return200");
            new MethodCall(delegate
            {
                // The Ally appears in slot 0 at (7,7) and NPC.Center is called for it.
                new NPC(0, 7, 7, null, NPC.Ally, true);
                NPC.Center(0);
            });
            line("Return210");
            new MethodCall(delegate
            {
                Game.AreaMap.RewindMusic();
                Party.Facing = (int)Direction.South;
            });
            line("Return220");
            line("Return230");
            new Cue(12);
            new MethodCall(delegate
            {
                // The Ally rejoins slot 2 with 1 HP and no defeat flag, after Cue(12).
                NPC.Clear(0);
                Party.Members[2] = Character.Ally;
                Character.Ally.HP = 1;
                Character.Ally.IsDefeated = false;
            });
            line("Return240");
            line("Return250");
            play();
        }

        public static void FinalBattle()
        {
            parent = "Final";
            // Snapshot of the inventory before the last fight; Ending restores from it.
            PreFinalBossInventory = Party.Inventory.Clone();
            new Cue(28);
            line("Final100");
            line("Final110");
            line("Final120");
            line("Final130");
            line("Final140");
            line("Final150");
            // The Ally check is made at build time and picks between Final160 and Final160b.
            if (Party.Includes(Character.Ally))
            {
                line("Final160");
            }
            else
            {
                line("Final160b");
            }
            line("Final170");
            // The win continues in Ending.
            new ScriptedBattle(28, false, Ending, null, EnemyType.FinalC, EnemyType.FinalD, EnemyType.FinalA, EnemyType.FinalE, EnemyType.FinalF);
            play();
        }

        public static void Ending()
        {
            parent = "End";
            Game.IsComplete = true;
            Achievements.Complete.Unlock();
            // NoMagic requires the Hero, the Girl and the Ally all to have a Magic count of zero.
            if (Character.Hero.Magic.Count == 0 && Character.Girl.Magic.Count == 0 && Character.Ally.Magic.Count == 0)
            {
                Achievements.NoMagic.Unlock();
            }
            // NoUni is unlocked only while switch 0xA010 is unthrown.
            if (!Switch.Check("0xA010"))
            {
                Achievements.NoUni.Unlock();
            }
            // The live inventory becomes a further clone of the snapshot, not the snapshot itself,
            // so the two do not share one object.
            Party.Inventory = PreFinalBossInventory.Clone();
            GameOver.RetreatScript = null;
            // Occupied slots get full HP; IsDefeated is not touched here, unlike ConfrontAlly.
            foreach (Character character in Party.Members)
            {
                if (character != null)
                {
                    character.HP = character.MaxHP;
                }
            }
            // Save() is called while the party is at sector (10,8), tile (7,8), facing south, with
            // music 3 set but not played. Right after saving, the position is changed to sector
            // (17,13), tile (7,6), facing north for the ending scene.
            Party.Map.X = 10;
            Party.Map.Y = 8;
            Party.MapPosition.X = 7;
            Party.MapPosition.Y = 8;
            Party.Facing = (int)Direction.South;
            Music.SetButDontPlay(3);
            Game.SaveSlot.Save();
            Game.AreaMap.SetMusic(255);
            Achievements.Save();
            Party.Map.X = 17;
            Party.Map.Y = 13;
            Party.MapPosition.X = 7;
            Party.MapPosition.Y = 6;
            Party.Facing = (int)Direction.North;
            // Without the Rival in the party, the long epilogue is queued. With the Rival, the
            // credits start at once.
            if (!Party.Includes(Character.Rival))
            {
                // 0x011F is thrown immediately and unthrown in the last queued step, just before
                // the credits.
                Switch.Throw("0x011F");
                Game.AreaMap.BlankFor(60);
                new Cue(255);
                new MethodCall(() => NPC.Clear(0));
                line("Victory100");
                line("Victory110");
                line("Victory120");
                line("Victory130");
                line("Victory150");
                line("Victory160");
                line("Victory170");
                line("Victory180");
                line("Victory190");
                line("Victory200");
                new Cue(19);
                new MethodCall(delegate
                {
                    Game.AreaMap.ForceTop = true;
                    new NPC(0, 7, 8, null, NPC.Trooper, true);
                    new NPC(1, 8, 8, null, NPC.Trooper, true);
                    new NPC(2, 7, 9, null, NPC.Trooper, true);
                    new NPC(3, 8, 9, null, NPC.Trooper, true);
                });
                line("Trap100");
                new MethodCall(() => Party.Facing = (int)Direction.South);
                line("Trap120");
                line("Trap130");
                line("Trap140");
                line("Trap150");
                new MethodCall(delegate
                {
                    new NPC(4, 7, 11, null, NPC.Rival, true);
                    NPC.Center(4);
                    new NPC(5, 7, 12, null, NPC.Dragonkin, true);
                    new NPC(6, 8, 12, null, NPC.Dragonkin, true);
                    new NPC(7, 7, 13, null, NPC.Warrior, true);
                    new NPC(8, 8, 13, null, NPC.Warrior, true);
                });
                line("Trap160");
                line("Trap170");
                line("Trap180");
                line("Trap190");
                new Cue(255);
                line("Trap200");
                line("Trap210");
                line("Trap220");
                line("Trap230");
                line("Trap240");
                line("Trap250");
                line("Trap260");
                line("Trap270");
                new Cue(31);
                // Time-skip step after Cue(31): music is locked, ForceTop is off and ForceBottom
                // on, the party is hidden, the readout is closed, and the party warps with
                // WarpTo(0,12,0,0), the same warp BeginSiege's help intro uses.
                new MethodCall(delegate
                {
                    Game.AreaMap.IsMusicLocked = true;
                    Game.AreaMap.ForceTop = false;
                    Game.AreaMap.ForceBottom = true;
                    Game.AreaMap.DisplayParty = false;
                    Game.AreaMap.Readout.SnapClosed();
                    Party.WarpTo(0, 12, 0, 0);
                    Game.AreaMap.BlankFor(30);
                });
                line("Time100");
                // Shows the party again and warps with WarpTo(5,12,7,4), the siege setup location,
                // blanking for 120 while Girl, Ally, Trooper, Warrior and Dragonkin NPCs are
                // placed.
                new MethodCall(delegate
                {
                    Game.AreaMap.DisplayParty = true;
                    Game.AreaMap.Readout.SnapClosed();
                    Party.WarpTo(5, 12, 7, 4);
                    Game.AreaMap.BlankFor(120);
                    new NPC(0, 8, 4, null, NPC.Girl, true);
                    new NPC(1, 6, 4, null, NPC.Ally, true);
                    new NPC(5, 5, 7, null, NPC.Trooper, true);
                    new NPC(7, 5, 8, null, NPC.Trooper, true);
                    new NPC(8, 7, 7, null, NPC.Warrior, true);
                    new NPC(9, 8, 7, null, NPC.Warrior, true);
                    new NPC(10, 7, 8, null, NPC.Warrior, true);
                    new NPC(11, 8, 8, null, NPC.Warrior, true);
                    new NPC(12, 10, 7, null, NPC.Dragonkin, true);
                    new NPC(14, 10, 8, null, NPC.Dragonkin, true);
                });
                line("Meeting100");
                line("Meeting110");
                line("Meeting120");
                line("Meeting130");
                line("Meeting140");
                line("Meeting150");
                line("Meeting170");
                line("Meeting180");
                line("Meeting185");
                line("Meeting190");
                line("Meeting200");
                line("Meeting210");
                line("Meeting220");
                line("Meeting230");
                line("Meeting240");
                line("Meeting250");
                line("Meeting280");
                line("Meeting290");
                line("Meeting300");
                line("Meeting310");
                line("Meeting340");
                line("Meeting350");
                new MethodCall(delegate
                {
                    NPC.Clear(1);
                    NPC.Clear(5);
                    NPC.Clear(7);
                });
                line("Meeting360");
                line("Dragonkin100");
                line("Dragonkin110");
                line("Dragonkin120");
                line("Dragonkin130");
                line("Dragonkin140");
                new MethodCall(delegate
                {
                    NPC.Clear(12);
                    NPC.Clear(14);
                });
                line("Dragonkin150");
                line("Dragonkin160");
                new MethodCall(() => new NPC(1, 6, 6, null, NPC.Rival, true));
                line("Kyne100");
                line("Kyne110");
                line("Kyne120");
                line("Kyne130");
                line("Kyne140");
                line("Kyne150");
                line("Kyne160");
                line("Kyne170");
                new MethodCall(() => NPC.Clear(1));
                line("Clan100");
                line("Clan110");
                line("Clan120");
                line("Clan130");
                line("Clan140");
                line("Clan150");
                line("Clan160");
                new MethodCall(delegate
                {
                    NPC.Clear(8);
                    NPC.Clear(9);
                    NPC.Clear(10);
                    NPC.Clear(11);
                });
                line("Last100");
                line("Last110");
                new MethodCall(() => NPC.Clear(0));
                line("Last120");
                line("Last130");
                line("Last140");
                line("Last150");
                line("Last160");
                // Unlocks the music, then warps with WarpTo(15,16,5,7), faces north, blanks for 30
                // and sets music 255.
                new MethodCall(delegate
                {
                    Game.AreaMap.IsMusicLocked = false;
                    Party.WarpTo(15, 16, 5, 7);
                    Party.Facing = (int)Direction.North;
                    Game.AreaMap.BlankFor(30);
                    Game.AreaMap.SetMusic(255);
                });
                line("Grave100");
                line("Grave110");
                line("Grave120");
                line("Grave130");
                line("Grave140");
                new MethodCall(() => new NPC(12, 3, 6, null, NPC.Girl, true));
                line("Grave150");
                new MethodCall(() => Party.Facing = (int)Direction.West);
                line("Grave160");
                line("Grave170");
                line("Grave180");
                line("Grave190");
                new Cue(12);
                new MethodCall(() => NPC.Clear(12));
                line("Grave200");
                new MethodCall(() => Party.Facing = (int)Direction.South);
                line("Grave210");
                // The credits start from this final queued step, after 0x011F is unthrown.
                new MethodCall(delegate
                {
                    Switch.Unthrow("0x011F");
                    Crawl.Credits();
                });
                play();
            }
            else
            {
                Crawl.Credits();
            }
        }

        /// <summary>
        /// Moves a character's equipment into the party inventory. It runs immediately, not as a
        /// queued step. Each of the four slots holding an item other than Item.None is added to the
        /// inventory, has its item's StatBoost subtracted from the character's Stats, and is
        /// replaced by an empty ItemSlot.
        /// </summary>
        public static void GiveUpItems(Character character)
        {
            if (character.Weapon.Item != Item.None)
            {
                Party.Inventory.Add(character.Weapon);
                // The boost is read from the slot before the slot is replaced; after replacement,
                // Weapon no longer refers to the item. For example, a weapon boosting STR by 5
                // lowers the character's STR by 5 here.
                character.Stats -= character.Weapon.Item.StatBoost;
                character.Weapon = new ItemSlot();
            }
            if (character.Armor.Item != Item.None)
            {
                Party.Inventory.Add(character.Armor);
                character.Stats -= character.Armor.Item.StatBoost;
                character.Armor = new ItemSlot();
            }
            // The two accessory slots follow the same three steps as the weapon and armor slots.
            if (character.Accessory1.Item != Item.None)
            {
                Party.Inventory.Add(character.Accessory1);
                character.Stats -= character.Accessory1.Item.StatBoost;
                character.Accessory1 = new ItemSlot();
            }
            if (character.Accessory2.Item != Item.None)
            {
                Party.Inventory.Add(character.Accessory2);
                character.Stats -= character.Accessory2.Item.StatBoost;
                character.Accessory2 = new ItemSlot();
            }
        }
    }
}
