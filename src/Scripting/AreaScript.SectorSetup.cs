/*
 * Builds the contents of one map sector from its grid coordinates. SetupFor compares (x, y)
 * against a long series of fixed pairs and, for the pair that matches, creates NPCs, attaches talk
 * scripts to them by id, sets music, or registers mini-boss and mimic encounters. Almost every
 * decision reads story switches through Switch.Check twice: once at setup, to choose which NPCs
 * exist and where, and again inside each lambda when the player talks, so a script sees the
 * switches as they are at that moment. Talk scripts set the shared parent field to pick the
 * dialogue group, queue lines, sounds, cues, MethodCall actions and battles, then call play() to
 * run the queue. Direct calls inside a script, such as Switch.Throw, Learn or Inventory.AddNew,
 * take effect as soon as the script body runs, while anything wrapped in MethodCall runs at its
 * own place in the queued sequence.
 */
using System;
using CalveVan.Audio;
using CalveVan.BattleSystem;
using CalveVan.Characters;
using CalveVan.Items;
using CalveVan.Maps;
using VisionRiders.OFE.Graphics;

namespace CalveVan.Scripting
{
	public static partial class AreaScript
	{
		/// <summary>
		/// Takes a sector's grid coordinates. Each block below is keyed on one (x, y) pair, and a
		/// pair with no block gets nothing. NPC ids are local to a sector, so the same small ids,
		/// most often 0, are reused from block to block.
		/// </summary>
		public static void SetupFor(int x, int y)
		{
			// Clan hall sector. It may first silence the music, then it may return early, then it
			// places the hall's NPCs in one of three arrangements and attaches four warrior
			// scripts whose dialogue follows a fixed priority of story switches.
			if (x == 5 && y == 12)
			{
			// Music is silenced only while 0x0030 is set and both 0x004F and 0x011F are clear, and
			// only if track 20 was not the last one played, so that track keeps running when it is
			// already on.
			if (Switch.Check("0x0030") && !Switch.Check("0x004F") && !Switch.Check("0x011F")
				&& Music.TrackMostRecentlyPlayed != 20)
			{
				setMusic(255); // none
			}

			// Once 0x011F is set the hall stays empty: this return skips every NPC below and every
			// other sector check in the method.
			if (Switch.Check("0x011F")) { return; }

			if (!Switch.Check("0x004E")) // fight hasn't happened yet
			{
				if (!Switch.Check("0x0030")) // no confrontation
				{
					// Before the confrontation the Father stands at (7,4) with his default
					// animation; the else branch puts him on the same tile unanimated.
					new NPC(npcID: 0, x: 7, y: 4,
						script: null, spriteSet: NPC.Father);
				}
				else
				{
					// After the confrontation the Father is still placed, but unanimated. His script
					// starts the death scene.
					new NPC(npcID: 0, x: 7, y: 4, script: null, spriteSet: NPC.Father, isAnimated: false);
				}

				// The script is attached after whichever Father NPC was created, so both variants
				// share it. It reads 0x0030 again at talk time rather than using the value seen at
				// setup.
				NPC.SetScript(id: 0, script: () =>
				{
					parent = "ClanHall";

					if (Switch.Check("0x0030")) // after the confrontation
					{
						// DeathOfFather runs the scene itself, so the early return skips both the
						// dialogue below and the trailing play().
						Scene.DeathOfFather();
						return;
					}

					if (Switch.Check("0x0014")) // took the stranger's side
					{
						line("Father200");
						line("Father210");
						line("Father220");
					}
					else // didn't take stranger's side
					{
						// Switch 0x0000 is thrown by the first-steps sector (10,8), so these two
						// lines appear only after that opening has played.
						if (Switch.Check("0x0000"))
						{
							line("Father10");
							line("Father20");
						}

						// These three lines close every talk in this branch, after the optional
						// pair above.
						line("Father100"); line("Father110"); line("Father120");
					}

					play();
				});
			}

			// This block runs after the Father block. When 0x004E is clear and 0x0088 is set, both
			// blocks run, and the Warrior and script created here are the last ones assigned to id
			// 0.
			if (Switch.Check("0x0088")) // stormed the castle
			{
				new NPC(npcID: 0, x: 7, y: 4, script: null, spriteSet: NPC.Warrior);
				// The branches run from the most advanced story state to the least, so each talk
				// picks exactly one branch, the first whose switch is set.
				NPC.SetScript(id: 0, script: () =>
				{
					parent = "ClanHall";

					if (Switch.Check("0x00F0")) // reached TDS's chamber
					{
						line("WarriorE700");
						line("WarriorE710");
						line("WarriorE720");
					}
					else if (Switch.Check("0xCF07")) // ally's flower
					{
						line("WarriorE600");
						line("WarriorE610");
						line("WarriorE620");
					}
					else if (Switch.Check("0x009B")) // visible scroll
					{
						// These branches change parent to "Siege" because their line keys belong
						// to that group rather than to the "ClanHall" group set at the top.
						parent = "Siege";
						line("WarriorE100");
						line("WarriorE110");
					}
					else if (Switch.Check("0x0090"))
					{
						// Reached on the second and later talks of the chief sequence, after the
						// branch below has thrown 0x0090. The queued MethodCall starts the siege
						// once the two lines have shown.
						parent = "Siege";
						line("Before100");
						line("Before110");
						new MethodCall(() => Scene.BeginSiege());
					}
					else if (!Switch.CheckAndThrow("0x0090"))
					{
						// This branch is reached only when 0x0090 is clear, so CheckAndThrow in
						// its condition finds it clear and sets it. The full chief sequence
						// therefore plays once, and the next talk lands in the branch above. The
						// title change and the note swaps below apply as soon as the script runs,
						// before the first line is shown.
						Character.Hero.CurrentTitle = 2;

						Party.RemoveNote("HurryBack");
						Party.AddNote("NewChief");
						Party.AddNote("SiegeBegin");

						parent = "Siege";
						line("Chief100"); line("Chief110"); line("Chief120");
						line("Chief130");
						// ForceTop is raised and the party turned south at this point of the
						// dialogue, then lowered again after Chief140 by the next MethodCall; the
						// two calls must stay paired.
						new MethodCall(() =>
						{
							Game.AreaMap.ForceTop = true;
							Party.Facing = (int)Direction.South;
						});
						line("Chief140");
						new MethodCall(() => { Game.AreaMap.ForceTop = false; });
						line("Chief150"); line("Chief160");
						line("Chief170");
						new MethodCall(() =>
						{
							// Turns the party to face the speaker based on which column it stands
							// in. Column 6 faces east, column 8 west and any other column north.
							switch(Party.MapPosition.X)
							{
								case 6: Party.Facing = (int)Direction.East; break;
								case 8: Party.Facing = (int)Direction.West; break;
								default: Party.Facing = (int)Direction.North; break;
							}
						});
						line("Chief180"); line("Chief190");
						line("Chief200"); line("Chief210");
					}

					play();
				});
			}

			// Three arrangements of the hall, chosen by story state. The first wins over the
			// second when 0x009A and 0x0030 are both set. Ids 1 to 4 exist in all three, which is
			// why their scripts below are attached without any condition.
			if (Switch.Check("0x009A"))
			{
				new NPC(npcID: 1, x: 6, y: 6, script: null, spriteSet: NPC.Warrior);
				new NPC(npcID: 2, x: 5, y: 6, script: null, spriteSet: NPC.Warrior);
				new NPC(npcID: 3, x: 9, y: 6, script: null, spriteSet: NPC.Warrior);
				new NPC(npcID: 4, x: 10, y: 6, script: null, spriteSet: NPC.Warrior);
				new NPC(npcID: 5, x: 6, y: 8, script: null, spriteSet: NPC.Warrior);
				new NPC(npcID: 6, x: 5, y: 8, script: null, spriteSet: NPC.Warrior);
				new NPC(npcID: 7, x: 9, y: 8, script: null, spriteSet: NPC.Warrior);
				new NPC(npcID: 8, x: 10, y: 8, script: null, spriteSet: NPC.Warrior);
				// This arrangement also creates id 0 at (9,4) and ids 9 and 10; ids 9 and 10 get
				// no script anywhere in this block.
				new NPC(npcID: 0, x: 9, y: 4, script: null, spriteSet: NPC.Warrior);
				new NPC(npcID: 9, x: 6, y: 4, script: null, spriteSet: NPC.Girl);
				new NPC(npcID: 10, x: 8, y: 4, script: null, spriteSet: NPC.Ally);
			}
			else
			if (Switch.Check("0x0030") && !Switch.Check("0x004F"))
			{
				// After the confrontation and before 0x004F, four warriors stand in two pairs at
				// columns 6 and 8 on rows 4 and 5.
				new NPC(npcID: 1, x: 6, y: 4, script: null, spriteSet: NPC.Warrior);
				new NPC(npcID: 2, x: 8, y: 4, script: null, spriteSet: NPC.Warrior);
				new NPC(npcID: 3, x: 6, y: 5, script: null, spriteSet: NPC.Warrior);
				new NPC(npcID: 4, x: 8, y: 5, script: null, spriteSet: NPC.Warrior);
			}
			else
			{
				// Default layout: four warriors spread across rows 6 and 8.
				new NPC(npcID: 1, x: 5, y: 6, script: null, spriteSet: NPC.Warrior);
				new NPC(npcID: 2, x: 10, y: 6, script: null, spriteSet: NPC.Warrior);
				new NPC(npcID: 3, x: 4, y: 8, script: null, spriteSet: NPC.Warrior);
				new NPC(npcID: 4, x: 11, y: 8, script: null, spriteSet: NPC.Warrior);
			}

			// Warrior A's script. All four warrior scripts test the same switches in the same
			// order: 0x00F0, 0xCF07, 0x009B, 0x0088, 0x006B, 0xCF02, 0x0030, 0x0014, then a
			// default. The first set switch decides the dialogue, so a new state has to be added
			// at the same place in all four chains.
			NPC.SetScript(id: 1, script: () =>
			{
				parent = "ClanHall";

				if (Switch.Check("0x00F0")) // reached TDS's chamber
				{
					line("WarriorA700");
					line("WarriorA710");
				}
				else if (Switch.Check("0xCF07")) // ally fled
				{
					line("WarriorA600");
					line("WarriorA610");
				}
				else if (Switch.Check("0x009B")) // visible scroll
				{
					parent = "Siege";
					line("WarriorA100");
					line("WarriorA110");
					line("WarriorA120");
				}
				else if (Switch.Check("0x0088")) // stormed the castle
				{
					parent = "Siege";
					line("BeforeA100");
					line("BeforeA110");
					line("BeforeA120");
					line("BeforeA130");
				}
				else if (Switch.Check("0x006B")) // went to horned beast
				{
					line("WarriorA500");
					line("WarriorA510");
					line("WarriorA520");
				}
				else if (Switch.Check("0xCF02")) // examined geast
				{
					line("WarriorA400");
					line("WarriorA410");
				}
				else if (Switch.Check("0x0030")) // dealt with the strange boy
				{
					line("WarriorA300");
					// Inside the 0x0030 branch, the extra line is added only if 0x004E is also
					// set. With 0x0030 set and 0x004E clear, WarriorA300 plays alone.
					if (Switch.Check("0x004E")) // beat the strange boy up
					{
						line("WarriorA310");
					}
				}
				else if (Switch.Check("0x0014")) // picked the stranger's side
				{
					line("WarriorA200");
					line("WarriorA210");
				}
				else
				{
					line("WarriorA100");
					line("WarriorA110");
					line("WarriorA120");
					line("WarriorA130");
				}

				play();
			});

			// Warrior B: same order of checks as warrior A; only the line keys queued for each
			// state differ.
			NPC.SetScript(id: 2, script: () =>
			{
				parent = "ClanHall";

				if (Switch.Check("0x00F0")) // reached TDS's chamber
				{
					line("WarriorB700");
					line("WarriorB710");
					line("WarriorB720");
				}
				else if (Switch.Check("0xCF07")) // ally fled
				{
					line("WarriorB600");
					line("WarriorB610");
				}
				else if (Switch.Check("0x009B")) // visible scroll
				{
					parent = "Siege";
					line("WarriorB100");
					line("WarriorB110");
				}
				else if (Switch.Check("0x0088")) // stormed the castle
				{
					parent = "Siege";
					line("BeforeB100");
					line("BeforeB110");
					line("BeforeB120");
					line("BeforeB130");
				}
				else if (Switch.Check("0x006B")) // went to horned beast
				{
					line("WarriorB500");
					line("WarriorB510");
				}
				else if (Switch.Check("0xCF02")) // examined geast
				{
					line("WarriorB400");
					line("WarriorB410");
					line("WarriorB420");
				}
				else if (Switch.Check("0x0030")) // dealt with the strange boy
				{
					line("WarriorB300");
					if (Switch.Check("0x004E")) // beat the strange boy up
					{
						line("WarriorB310");
						line("WarriorB320");
					}
				}
				else if (Switch.Check("0x0014")) // picked the stranger's side
				{
					line("WarriorB200");
					line("WarriorB210");
					line("WarriorB220");
				}
				else
				{
					line("WarriorB100");
					line("WarriorB110");
					line("WarriorB120");
					line("WarriorB130");
					line("WarriorB140");
				}

				play();
			});

			// Warrior C: same order of checks. Its default branch also looks at the hero's
			// equipped weapon.
			NPC.SetScript(id: 3, script: () =>
			{
				parent = "ClanHall";

				if (Switch.Check("0x00F0")) // reached TDS's chamber
				{
					line("WarriorC700");
					line("WarriorC710");
					line("WarriorC720");
				}
				else if (Switch.Check("0xCF07")) // ally fled
				{
					line("WarriorC600");
					line("WarriorC610");
					line("WarriorC620");
				}
				else if (Switch.Check("0x009B")) // visible scroll
				{
					parent = "Siege";
					line("WarriorC100");
					line("WarriorC110");
					line("WarriorC120");
				}
				else if (Switch.Check("0x0088")) // stormed the castle
				{
					parent = "Siege";
					line("BeforeC100");
					line("BeforeC110");
					line("BeforeC120");
				}
				else if (Switch.Check("0x006B")) // went to horned beast
				{
					line("WarriorC500");
					line("WarriorC510");
				}
				else if (Switch.Check("0xCF02")) // examined geast
				{
					line("WarriorC400");
					line("WarriorC410");
					line("WarriorC420");
					line("WarriorC430");
				}
				else if (Switch.Check("0x0030")) // dealt with the strange boy
				{
					line("WarriorC300");
					line("WarriorC310");
					if (Switch.Check("0x004E")) // beat the strange boy up
					{
						line("WarriorC320");
						line("WarriorC330");
					}
				}
				else if (Switch.Check("0x0014")) // picked the stranger's side
				{
					line("WarriorC200");
					line("WarriorC210");
				}
				else
				{
					// The extra opening line appears only when the hero's weapon slot holds the
					// item returned by Item.Find("FlintKnife"). The check is made on every talk,
					// so changing weapons changes the line.
					if (Character.Hero.Weapon.Item == Item.Find("FlintKnife"))
					{
						line("WarriorC100");
					}

					line("WarriorC110");
					line("WarriorC120");
					line("WarriorC130");
					line("WarriorC140");
					line("WarriorC150");
					line("WarriorC160");
				}

				play();
			});

			// Warrior D: same order of checks as the other three.
			NPC.SetScript(id: 4, script: () =>
			{
				parent = "ClanHall";

				if (Switch.Check("0x00F0")) // reached TDS's chamber
				{
					line("WarriorD700");
					line("WarriorD710");
				}
				else if (Switch.Check("0xCF07")) // ally fled
				{
					line("WarriorD600");
					line("WarriorD610");
				}
				else if (Switch.Check("0x009B")) // visible scroll
				{
					parent = "Siege";
					line("WarriorD100");
					line("WarriorD110");
					line("WarriorD120");
				}
				else if (Switch.Check("0x0088")) // stormed the castle
				{
					parent = "Siege";
					line("BeforeD100");
					line("BeforeD110");
					line("BeforeD120");
					line("BeforeD130");
				}
				else if (Switch.Check("0x006B")) // went to horned beast
				{
					line("WarriorD500");
					line("WarriorD510");
					line("WarriorD520");
				}
				else if (Switch.Check("0xCF02")) // examined geast
				{
					line("WarriorD400");
					line("WarriorD410");
					line("WarriorD420");
				}
				else if (Switch.Check("0x0030")) // dealt with the strange boy
				{
					line("WarriorD300");
					if (Switch.Check("0x004E")) // beat the strange boy up
					{
						line("WarriorD310");
						line("WarriorD320");
					}
				}
				else if (Switch.Check("0x0014")) // picked the stranger's side
				{
					line("WarriorD200");
					line("WarriorD210");
					line("WarriorD220");
				}
				else
				{
					line("WarriorD100");
					line("WarriorD110");
					line("WarriorD120");
					line("WarriorD130");
					line("WarriorD140");
				}

				play();
			});
			}

			// First-steps sector. 0x0000 is thrown before anything is queued, so the introduction
			// plays only on the first entry, and later entries do nothing here.
			if (x == 10 && y == 8)
			{
				if (!Switch.Check("0x0000"))
				{
					Switch.Throw("0x0000");

					parent = "FirstSteps";

					line("10");
					line("20");
					line("30");
					line("40");
					line("50");
					line("60");
					line("70");
					line("80");

					// The introduction is started before the encounter counter is set below. The
					// counter is then drawn from Game.RNG.Next with bounds 3 and 6.
					play();

					// bit hacky
					Party.NextEncounter = Game.RNG.Next(3, 6);
				}
			}

			// Area 2: MagicCaves

			if (x == 4 && y == 12)
			{
				// Magic-cave hermit pattern, repeated through the following sectors. Each hermit's
				// script calls CheckAndThrow on its own cave switch: the call reports whether the
				// switch was already set and sets it. The lesson and spell therefore come on the
				// first talk only, and later talks show a short repeat line.
				new NPC(npcID: 0, x: 5, y: 3, script: null, spriteSet: NPC.Hermit);
				NPC.SetScript(id: 0, script: () =>
				{
					parent = "MagicCaves";

					// On the first talk the middle line depends on progress. 0x004E clear gives
					// variant a; 0x004E set with 0x009B clear gives b; both set give c.
					if (!Switch.CheckAndThrow("0xB030")) // freshly met you
					{
						line("Cave1Line100");
						if (!Switch.Check("0x004E")) // didn't beat up the strange boy yet
						{
							line("Cave1Line110a");
						}
						else if (!Switch.Check("0x009B")) // didn't find the visible scroll yet
						{
							line("Cave1Line110b");
						}
						else // got the visible scroll, so you know the story
						{
							line("Cave1Line110c");
						}
						line("Cave1Line120");
						line("Cave1Line130");
						line("Cave1Line140"); line("Cave1Line150");
						line("Cave1Line160"); line("Cave1Line170");
						line("Cave1Line180"); line("Cave1Line190");

						line("Practice");
						new Cue(12);

						line("Cave1Line200"); line("Cave1Line205");

						// Learn is a direct call, so the hero knows Fire1 as soon as this script
						// body runs, even though the call sits between queued lines.
						Scene.ExplainMagic();

						Character.Hero.Learn(Spell.Get("Fire1"));

						line("Cave1Line210");
					}
					else // you know the drill already
					{
						line("Cave1Line210");
					}

					play();
				});

				// A chest that only shows two lines. It gives no item and keeps no switch, so it
				// reads the same every time.
				new NPC(npcID: 1, x: 4, y: 6, script: null,
					spriteSet: NPC.Chest);
				NPC.SetScript(id: 1, script: () =>
				{
					parent = "MagicCaves";

					line("Cave1Treasure100");
					line("Cave1Treasure110");

					play();
				});
			}

			// Second cave: the same first-talk pattern with switch 0xB036, teaching the hero
			// Fury1.
			if (x == 2 && y == 16)
			{
				new NPC(npcID: 0, x: 5, y: 3,
					script: null, spriteSet: NPC.Hermit);
				NPC.SetScript(id: 0, script: () =>
				{
					parent = "MagicCaves";

					if (!Switch.CheckAndThrow("0xB036")) // freshly met you
					{
						line("Cave2Line100");
						line("Cave2Line110");
						line("Cave2Line120"); line("Cave2Line130");
						line("Cave2Line140");
						line("Practice");
						new Cue(12);
						line("Cave2Line160"); line("Cave2Line170");

						Scene.ExplainMagic();

						Character.Hero.Learn(Spell.Get("Fury1"));

						line("Cave2Line180");
					}
					else // you know the drill already
					{
						line("Cave2Line180");
					}

					play();
				});
			}

			// The hermit is placed only if Character.Girl is in the party at setup; otherwise a
			// sign stands on the same tile. The choice is made at setup, so it holds for as long
			// as the sector stays as set up.
			if (x == 8 && y == 19)
			{
				if (Party.Includes(Character.Girl))
				{
					new NPC(npcID: 0, x: 11, y: 3,
					script: null, spriteSet: NPC.Hermit);
					NPC.SetScript(id: 0, script: () =>
					{
						parent = "MagicCaves";

						if (!Switch.CheckAndThrow("0xB033")) // freshly met you
						{
							Character.Girl.Learn(Spell.Get("Lightning1"));

							line("Cave3Line100");
							line("Cave3Line110");
							line("Cave3Line120"); line("Cave3Line130");
							line("Practice");
							new Cue(12);
							line("Cave3Line150"); line("Cave3Line160");

							Scene.ExplainMagic();
						}

						line("Cave3Line170"); line("Cave3Line180");
						line("Cave3Line190"); line("Cave3Line200");

						play();
					});
				}
				else
				{
					new NPC(npcID: 0, x: 11, y: 3,
					script: null, spriteSet: NPC.Sign, isAnimated: false);
					NPC.SetScript(id: 0, script: () =>
					{
						parent = "MagicCaves";

						line("Cave3Sign100"); line("Cave3Sign110");

						play();
					});
				}
			}

			// Fourth cave. Without Character.Ally in the party only the refusal line plays.
			// Because CheckAndThrow sits in the else branch, 0xB032 stays clear in that case, and
			// the lesson is still available later.
			if (x == 0 && y == 20)
			{
				new NPC(npcID: 0, x: 8, y: 4,
					script: null, spriteSet: NPC.Hermit);
				NPC.SetScript(id: 0, script: () =>
				{
					parent = "MagicCaves";

					if (!Party.Includes(Character.Ally))
					{
						line("Cave4LineNo");
					}
					else
					if (!Switch.CheckAndThrow("0xB032")) // freshly met you
					{
						Character.Ally.Learn(Spell.Get("Ice1"));

						line("Cave4Line100");
						line("Cave4Line110");
						line("Cave4Line120"); line("Cave4Line130");
						line("Cave4Line140"); line("Cave4Line145");
						line("Practice");
						new Cue(12);
						line("Cave4Line150"); line("Cave4Line160");

						Scene.ExplainMagic();

						line("Cave4Line170");
					}
					else // you know the drill already
					{
						line("Cave4Line170");
					}

					play();
				});
			}

			// Fifth cave: Wind1 for the hero on the first talk. Cave5Line200a closes every talk.
			if (x == 9 && y == 13)
			{
				new NPC(npcID: 0, x: 10, y: 3,
					script: null, spriteSet: NPC.Hermit);
				NPC.SetScript(id: 0, script: () =>
				{
					parent = "MagicCaves";

					if (!Switch.CheckAndThrow("0xB035")) // freshly met you
					{
						Character.Hero.Learn(Spell.Get("Wind1"));

						line("Cave5Line100");
						line("Cave5Line110");
						line("Cave5Line120"); line("Cave5Line130");
						line("Cave5Line140");
						line("Practice");
						new Cue(12);
						line("Cave5Line150"); line("Cave5Line160");

						Scene.ExplainMagic();
					}

					line("Cave5Line200a");

					play();
				});
			}

			// Sixth cave: Water1 is taught to Character.Girl. No party membership is checked here,
			// either at setup or in the script.
			if (x == 0 && y == 19)
			{
				new NPC(npcID: 0, x: 11, y: 3,
					script: null, spriteSet: NPC.Hermit);
				NPC.SetScript(id: 0, script: () =>
				{
					parent = "MagicCaves";

					if (!Switch.CheckAndThrow("0xB031")) // freshly met you
					{
						Character.Girl.Learn(Spell.Get("Water1"));

						line("Cave6Line100"); line("Cave6Line120");
						line("Cave6Line130");
						line("Cave6Line150"); line("Cave6Line160");
						line("Practice");
						new Cue(12);
						line("Cave6Line170"); line("Cave6Line180");

						Scene.ExplainMagic();
					}

					line("Cave6Line190"); line("Cave6Line200");

					play();
				});
			}

			if (x == 0 && y == 17)
			{
				new NPC(npcID: 0, x: 4, y: 7,
					script: null, spriteSet: NPC.Hermit);
				NPC.SetScript(id: 0, script: () =>
				{
					parent = "MagicCaves";

					if (!Party.Includes(Character.Ally) &&
						!Switch.Check("0xB034"))
					{
						line("Cave7LineNo");
					}
					else
					if (!Switch.CheckAndThrow("0xB034")) // freshly met you
					{
						Character.Ally.Learn(Spell.Get("Earth1"));

						line("Cave7Line100");
						line("Cave7Line110");
						line("Cave7Line120"); line("Cave7Line130");
						line("Cave7Line140"); line("Cave7Line150");
						line("Practice");
						new Cue(12);
						line("Cave7Line160"); line("Cave7Line170");

						Scene.ExplainMagic();

						line("Cave7Line180");
					} else
					if (Party.Includes(Character.Ally))
					{
						line("Cave7Line180");
					}
					else
					{
						line("Cave7Line500"); line("Cave7Line510");
					}

					play();
				});
			}

			if (x == 8 && y == 22)
			{
				new NPC(npcID: 0, x: 7, y: 11,
					script: null, spriteSet: NPC.Hermit);
				NPC.SetScript(id: 0, script: () =>
				{
					parent = "MagicCaves";

					if (!Switch.CheckAndThrow("0xB037")) // freshly met you
					{
						Character.Girl.Learn(Spell.Get("Barrier1"));

						line("Cave8Line100");
						line("Cave8Line110");
						line("Cave8Line120"); line("Cave8Line130");
						line("Cave8Line140"); line("Cave8Line150");
						line("Cave8Line160");
						line("Practice");
						new Cue(12);
						line("Cave8Line170"); line("Cave8Line180");

						Scene.ExplainMagic();

						line("Cave8Line190"); line("Cave8Line200");
					}
					else // you know the drill already
					{
						line("Cave8Line190");
					}

					play();
				});
			}

			// Ninth cave: a sign, plus a hermit who is hidden at first. NPC 1 is created without a
			// spriteSet argument and acts as the talk spot at (5,11).
			if (x == 12 && y == 3)
			{
				new NPC(npcID: 0, x: 4, y: 3, script: null,
					spriteSet: NPC.Sign, isAnimated: false);
				NPC.SetScript(id: 0, script: () =>
				{
					parent = "MagicCaves";

					line("Cave9Sign100");
					line("Cave9Sign110"); line("Cave9Sign120");

					play();
				});


				new NPC(npcID: 1, x: 5, y: 11, script: null);
				NPC.SetScript(id: 1, script: () =>
				{
					parent = "MagicCaves";

					if (!Switch.CheckAndThrow("0xB039")) // freshly met you
					{
						Character.Hero.Learn(Spell.Get("Visible1"));

						line("Cave9Line100");
						line("Cave9Line110");
						// The sound plays, then a Hermit is created as NPC 2 on the trigger's
						// tile, so the hermit appears partway through the dialogue. The second SFX
						// and NPC.Clear(2) near the end remove him again.
						new SFX(16);
						new MethodCall(() =>
						{
							new NPC(npcID: 2, x: 5, y: 11,
								script: null,
								spriteSet: NPC.Hermit);
						});
						line("Cave9Line120"); line("Cave9Line130");
						line("Cave9Line140"); line("Cave9Line150");
						line("Practice");
						new Cue(12);
						line("Cave9Line160"); line("Cave9Line170");

						Scene.ExplainMagic();

						line("Cave9Line180");

						new SFX(16);
						new MethodCall(() =>
						{
							NPC.Clear(2);
						});
					}
					else
					{
						line("Cave9Line300");
					}

					play();
				});
			}

			if (x == 12 && y == 7)
			{
				new NPC(npcID: 0, x: 5, y: 4, script: null,
					spriteSet: NPC.Hermit);
				NPC.SetScript(id: 0, script: () =>
				{
					parent = "MagicCaves";

					if (!Switch.Check("0xB038")) // you missed Poison1
					{
						line("Cave10Line100"); line("Cave10Line110");
						line("Cave10Line120"); line("Cave10Line130");
						if (!Party.Includes(Character.Ally))
						{
							line("Cave10LineNo");
						}
						else
						{
							Switch.Throw("0xB038");
							Character.Ally.Learn(Spell.Get("Poison1"));

							line("Cave10Line140"); line("Cave10Line150");
							line("Cave10Line160");
							new Cue(12);
							line("Cave10Line170"); line("Cave10Line180");
							line("Cave10Line190"); line("Cave10Line200");
						}
					}
					else
					{
						line("Cave10Line300"); line("Cave10Line310");
					}

					play();
				});
			}

			// Eleventh cave. The first-talk variant line depends on whether Character.Ally is
			// present. Sacrifice1 is taught to Character.Girl without any party check.
			if (x == 22 && y == 6)
			{
				new NPC(npcID: 0, x: 5, y: 4,
					script: null, spriteSet: NPC.Hermit);
				NPC.SetScript(id: 0, script: () =>
				{
					parent = "MagicCaves";

					if (!Switch.CheckAndThrow("0xB03A")) // freshly met you
					{
						line("Cave11Line100");
						if (Party.Includes(Character.Ally))
						{
							line("Cave11Line120a");
						}
						else
						{
							line("Cave11Line120b");
						}

						line("Cave11Line130"); line("Cave11Line140");
						line("Cave11Line150"); line("Cave11Line160");
						line("Cave11Line170"); line("Cave11Line180");
						line("Cave11Line190");
						new Cue(12);
						Character.Girl.Learn(Spell.Get("Sacrifice1"));
						line("Cave11Line200"); line("Cave11Line210");
						line("Cave11Line220"); line("Cave11Line230");
						line("Cave11Line240");
						line("Cave11Line250");
					}
					else
					{
						line("Cave11Line500"); line("Cave11Line510");
					}

					play();
				});
			}

			// Twelfth cave: the same check-then-throw shape as the tenth. 0xB03B is set only when
			// Character.Ally is present, and only then is Cleanse1 learned.
			if (x == 18 && y == 10)
			{
				new NPC(npcID: 0, x: 3, y: 5, script: null,
					spriteSet: NPC.Hermit);
				NPC.SetScript(id: 0, script: () =>
				{
					parent = "MagicCaves";

					if (!Switch.Check("0xB03B")) // didn't beat the scene yet
					{
						line("Cave12Line100");

						if (Party.Includes(Character.Ally))
						{
							Switch.Throw("0xB03B");
							Character.Ally.Learn(Spell.Get("Cleanse1"));

							line("Cave12Line110");
							line("Cave12Line120");
							line("Cave12Line130");
							line("Cave12Line140");

							line("Practice");
							new Cue(12);

							line("Cave12Line150"); line("Cave12Line160");

							Scene.ExplainMagic();

							line("Cave12Line170");
						}
						else
						{
							line("Cave12LineNo");
						}
					}
					else // beat the scene
					{
						line("Cave12Line500"); line("Cave12Line510");
					}

					play();
				});
			}

			// Thirteenth cave grants four spells. Each of the four checks is independent, so one
			// talk can grant several in turn, hero first. Each grant needs the character in the
			// party and the spell not yet known. For the first three, all four listed level-3
			// spells must also be known.
			if (x == 18 && y == 13)
			{
				new NPC(npcID: 0, x: 4, y: 3, script: null,
					spriteSet: NPC.Hermit);
				NPC.SetScript(id: 0, script: () =>
				{
					parent = "MagicCaves";

					line("Cave13Line100");
					line("Cave13Line110");

					if (Party.Includes(Character.Hero) &&
						!Character.Hero.Knows(Spell.Get("Ragnarok")) &&
						Character.Hero.Knows(Spell.Get("Fire3")) &&
						Character.Hero.Knows(Spell.Get("Wind3")) &&
						Character.Hero.Knows(Spell.Get("Fury3")) &&
						Character.Hero.Knows(Spell.Get("Visible3")))
					{
						Character.Hero.Learn(Spell.Get("Ragnarok"));
						line("Cave13Line200");
						line("Practice");
						new Cue(12);
						line("Cave13Line210"); line("Cave13Line220");
					}

					if (Party.Includes(Character.Girl) &&
						!Character.Girl.Knows(Spell.Get("Regain")) &&
						Character.Girl.Knows(Spell.Get("Water3")) &&
						Character.Girl.Knows(Spell.Get("Lightning3")) &&
						Character.Girl.Knows(Spell.Get("Barrier3")) &&
						Character.Girl.Knows(Spell.Get("Sacrifice3")))
					{
						Character.Girl.Learn(Spell.Get("Regain"));
						line("Cave13Line300");
						line("Practice");
						new Cue(12);
						line("Cave13Line310"); line("Cave13Line320");
					}

					if (Party.Includes(Character.Ally) &&
						!Character.Ally.Knows(Spell.Get("Divide")) &&
						Character.Ally.Knows(Spell.Get("Earth3")) &&
						Character.Ally.Knows(Spell.Get("Ice3")) &&
						Character.Ally.Knows(Spell.Get("Cleanse3")) &&
						Character.Ally.Knows(Spell.Get("Poison3")))
					{
						Character.Ally.Learn(Spell.Get("Divide"));
						line("Cave13Line400");
						line("Practice");
						new Cue(12);
						line("Cave13Line410"); line("Cave13Line420");
					}

					// Character.Rival only has to be in the party and not know RivalTriple; no
					// prerequisite spells are checked.
					if (Party.Includes(Character.Rival) &&
						!Character.Rival.Knows(Spell.Get("RivalTriple")))
					{
						Character.Rival.Learn(Spell.Get("RivalTriple"));
						line("Cave13Line600");
						line("Practice");
						new Cue(12);
						line("Cave13Line610"); line("Cave13Line620");
					}

					// The closing line depends on whether Ragnarok, Regain and Divide are all
					// known, checked on the three characters whether or not they are in the party.
					// RivalTriple plays no part in this choice.
					if (Character.Hero.Knows(Spell.Get("Ragnarok")) &&
						Character.Girl.Knows(Spell.Get("Regain")) &&
						Character.Ally.Knows(Spell.Get("Divide")))
					{
						line("Cave13Line500B");
					}
					else
					{
						line("Cave13Line500A");
					}

					play();
				});
			}

			// CEShadow1: Forest

			if (x == 4 && y == 18)
			{
				new NPC(npcID: 0, x: 9, y: 4, script: null,
					spriteSet: NPC.Hermit);
				NPC.SetScript(id: 0, script: () =>
				{
					parent = "Forest";

					// Three states: 0x0014 clear; 0x0014 set with 0x0030 clear; both set.
					if (!Switch.Check("0x0014"))
					{
						line("Warden100"); line("Warden110"); line("Warden120");
					}
					else if (!Switch.Check("0x0030"))
					{
						line("Warden200");
						line("Warden210"); line("Warden220");
					}
					else
					{
						line("Warden100"); line("Warden300");
					}

					play();
				});
			}

			// The girl stands here until 0x0011 is set. Her script is the Scene.FirstConvoWithGirl
			// method group rather than a lambda.
			if (x == 4 && y == 16)
			{
				if (!Switch.Check("0x0011"))
				{
					new NPC(npcID: 0, x: 6, y: 8,
						script: null, spriteSet: NPC.Girl);
					NPC.SetScript(0, Scene.FirstConvoWithGirl);
				}
			}

			if (x == 5 && y == 17)
			{
				// One-time encounter. The script sets 0x0015 and adds TokenSTR as soon as it runs,
				// then clears NPC 0 at the end of the dialogue, and setup does not create it
				// again.
				if (!Switch.Check("0x0015"))
				{
					new NPC(npcID: 0, x: 10, y: 5, script: null,
					spriteSet: NPC.Warrior);
					NPC.SetScript(id: 0, script: () =>
					{
						Switch.Throw("0x0015");

						Party.Inventory.AddNew(Item.Find("TokenSTR"));

						parent = "Forest";

						line("Lost110"); line("Lost120"); line("Lost130");
						line("Lost140"); line("Lost150"); line("Lost160");
						line("Lost170"); line("Lost180");

						new SFX(Sound.Receive);
						line("Lost190"); line("Lost200");
						line("Lost210");

						new MethodCall(() => NPC.Clear(0));

						play();
					});
				}
			}

			if (x == 4 && y == 17)
			{
				// miniBoss registers the encounter at tile (3,4), guarded by switch 0xC003.
				// Returning right after it skips every later coordinate check; the other miniBoss
				// and mimic sectors follow the same shape.
				miniBoss(x: 3, y: 4, "0xC003", new EnemyType[]
				{
					EnemyType.SlimeX.WithExtraHealth(2)
				});

				return;
			}

			if (x == 4 && y == 13)
			{
				miniBoss(x: 7, y: 9, "0xC004", new EnemyType[]
				{
					EnemyType.SlimeX.WithExtraHealth(2), EnemyType.SlimeX.WithExtraHealth(2),
					EnemyType.SlimeX.WithExtraHealth(2),
				});

				return;
			}

			if (x == 2 && y == 12)
			{
				miniBoss(x: 9, y: 7, "0xC005", new EnemyType[]
				{
					EnemyType.Probe.Invariable(),
					EnemyType.Probe.Invariable(),
				});

				return;
			}

			if (x == 1 && y == 13)
			{
				// Forest boss. A MethodCall turns the party south and removes NPC 0 partway
				// through the lines, and the battle is queued last. NPC 0 is cleared again in
				// victoryDo.
				if (!Switch.Check("0xCF00"))
				{
					new NPC(npcID: 0, x: 7, y: 6, script: null,
						spriteSet: NPC.Warrior);
					NPC.SetScript(id: 0, script: () =>
					{
						parent = "Forest";

						line("Boss10");
						line("Boss20");
						line("Boss40"); line("Boss50");
						line("Boss60"); line("Boss70"); line("Boss80");
						line("Boss90"); line("Boss100");
						new SFX(32);
						new MethodCall(() =>
						{
							Party.Facing = (int)Direction.South;
							NPC.Clear(0);
						});
						line("Boss110");
						new MethodCall(() => Party.Facing = (int)Direction.North);
						line("Boss120");

						// There is no defeat handler, and the fight can't be escaped. victoryDo
						// increments Game.Progress and throws 0xCF00, which stops setup from
						// recreating the warrior; it then builds its own queue and calls play().
						new ScriptedBattle(music: 14, isEscapable: false,
							victoryDo: () =>
							{
								Game.Progress++;
								parent = "Forest";

								Switch.Throw("0xCF00");
								NPC.Clear(0);

								line("Boss500");
								line("Boss510"); line("Boss520");

								play();
							}, defeatDo: null, new EnemyType[]
							{
								EnemyType.Boss1
							});

						play();
					});
				}
			}

			// Dungeon entrance. parent is set once here at setup rather than inside each script.
			// The scripts in this block do not set it themselves and rely on this assignment.
			if (x == 23 && y == 14)
			{
				// PLCAPassage: Dungeon

				parent = "Dungeon";

				// The two guards are present only while 0x0014 is clear.
				if (!Switch.Check("0x0014"))
				{
					new NPC(npcID: 1, x: 7, y: 7,
						script: null, spriteSet: NPC.Warrior);
					new NPC(npcID: 2, x: 6, y: 4, script: null,
						spriteSet: NPC.Warrior);

					NPC.SetScript(id: 1, script: () =>
					{
						line("GuardA10");
						line("GuardA20");

						play();
					});
					NPC.SetScript(id: 2, script: () =>
					{
						line("GuardB10");

						play();
					});
				}

				new NPC(npcID: 3, x: 9, y: 11, script: null,
					spriteSet: NPC.Sign, isAnimated: false);
				NPC.SetScript(id: 3, script: () =>
				{
					line("Sign10");
					line("Sign20");

					play();
				});

				new NPC(npcID: 0, x: 10, y: 5,
					script: null, spriteSet: NPC.Chest, isAnimated: false);
				// Three outcomes for the chest. Before 0x0014: a plain line. After 0x0014 but
				// before 0x0030: the capture sequence. After 0x0030: one line and a warp to sector
				// (22,14).
				NPC.SetScript(id: 0, script: () =>
				{
					if (!Switch.Check("0x0014")) // haven't met Id yet
					{
						line("ChestA10");
					}
					else if (!Switch.Check("0x0030")) // haven't met Edward yet
					{
						// The capture changes happen as soon as the script runs: notes swapped,
						// the whole inventory moved to StolenInventory, loot reset to zero, and
						// 0x0037 and 0x0036 thrown. The sector (22,20) later moves StolenInventory
						// back.
						Party.RemoveNote("NoStar");
						Party.RemoveNote("ActingStrange");
						Party.AddNote("Captured");

						Party.Inventory.MoveContentsTo(Party.StolenInventory);
						Party.Loot = 0;
						Switch.Throw("0x0037"); // snug Nimue
						Switch.Throw("0x0036"); // close Ally

						line("Begin10"); line("Begin20"); line("Begin30");

						new MethodCall(() =>
						{
							// A guard appears at (7,5) at this point of the dialogue; it is
							// created inside a MethodCall so that it shows up between lines.
							new NPC(npcID: 1, x: 7, y: 5,
								script: null, spriteSet: NPC.Warrior);
						});

						line("Begin40");
						new MethodCall(() => Party.Facing = (int)Direction.West);
						line("Begin50"); line("Begin60");

						line("Begin70");
						new SFX(16);
						new MethodCall(() => Game.Flash(7, 7, 3, 0.5f));
						line("Begin80"); line("Begin90");

						// The second party slot is emptied and the party warped to sector (21,21),
						// tile (4,4). ReturnToSector and ReturnToTile are set to that same place,
						// and the map is blanked for 60 and its readout cleared before the next
						// lines.
						new MethodCall(() =>
						{
							Party.Members[1] = null;
							Party.WarpTo(x: 21, y: 21, tX: 4, tY: 4);
							Party.ReturnToSector = new CoordInt(21, 21);
							Party.ReturnToTile = new CoordInt(4, 4);
							Game.AreaMap.BlankFor(60);
							Game.AreaMap.Readout.Clear();
							Party.Facing = (int)Direction.South;
						});

						new Cue(-1);

						line("Begin200"); line("Begin210");
						line("Begin220"); line("Begin230");
					}
					else // got here from behind them
					{
						line("ChestB10");

						new MethodCall(() =>
						{
							Party.Facing = (int)Direction.South;
							Party.WarpTo(x: 22, y: 14, tX: 11, tY: 2);
						});
					}

					play();
				});
			}

			// Prison sector. The gate with id 11 opens once: its script sets 0x003C and clears the
			// gate right away.
			if (x == 21 && y == 21)
			{
				if (!Switch.Check("0x003C"))
				{
					new NPC(npcID: 11, x: 10, y: 9,
						script: null, spriteSet: NPC.Gate);
					NPC.SetScript(11, script: () =>
					{
						Switch.Throw("0x003C");

						new SFX(30);
						NPC.Clear(11);

						play();
					});
				}

				// This warrior's script is passed straight to the constructor rather than through
				// SetScript.
				if (Switch.Check("0x0088") && !Switch.Check("0x008B"))
				{
					new NPC(npcID: 0, x: 12, y: 5, script: Scene.EvasRevenge,
						spriteSet: NPC.Warrior);
				}

				// Everything from here up to the NPC 7 trigger exists only while 0x0030 is clear.
				if (!Switch.Check("0x0030"))
				{
					// The girl NPC is placed only while she is not in the second party slot; once
					// she has joined, the next setup leaves her out.
					if (Party.Members[1] != Character.Girl)
					{
						new NPC(npcID: 0, x: 6, y: 4, script: null,
							spriteSet: NPC.Girl);
						NPC.SetScript(0, script: () =>
						{
							parent = "Dungeon";

							if (!Switch.Check("0x0034") || !Switch.Check("0x0035")) // either dead or new
							{
								Switch.Throw("0x0034");
								line("Girl10"); line("Girl20");
								line("Girl30"); line("Girl40");
								if (!Switch.Check("0x0035")) // alive
								{
									line("Girl50");
								}
							}

							if (Switch.Check("0x0035"))
							{
								line("Girl100"); line("Girl110");
								line("Girl120"); line("Girl130");
								line("Girl140");
								// Removing the NPC and filling party slot 1 are deferred together,
								// so she leaves the map and joins the party at the same point in
								// the dialogue.
								new MethodCall(() =>
								{
									NPC.Clear(0);
									Party.Members[1] = Character.Girl;
								});
								new Cue(12);
								line("Girl150");
							}

							play();
						});
					}

					new NPC(npcID: 1, x: 12, y: 5,
						script: null, spriteSet: NPC.BoyfriendInjured);
					NPC.SetScript(id: 1, script: () =>
					{
						parent = "Dungeon";

						// The first talk adds the Partner note and plays the long opening between
						// two cues. Later talks choose between A120 and A120b by 0x0032 until
						// 0x0033 is set.
						if (!Switch.CheckAndThrow("0x0031")) // first time seeing him
						{
							Party.AddNote("Partner");
							new Cue(255);
							line("BoyfriendA10");
							new Cue(20);
							line("BoyfriendA20"); line("BoyfriendA30");
							line("BoyfriendA40"); line("BoyfriendA50");
							line("BoyfriendA60"); line("BoyfriendA70");
							line("BoyfriendA80"); line("BoyfriendA90");
							line("BoyfriendA100"); line("BoyfriendA110");
							line("BoyfriendA120");
						}
						else if (!Switch.Check("0x0033")) // case closed
						{
							if (Switch.Check("0x0032")) // heard Pye's story
							{
								line("BoyfriendA120b");
							}
							else
							{
								line("BoyfriendA120");
							}
						}
						else // case closed and you beat the guards
						{
							line("BoyfriendB10");
							line("BoyfriendB20"); line("BoyfriendB30");
						}

						play();
					});

					new NPC(npcID: 2, x: 3, y: 7,
						script: null, spriteSet: NPC.Warrior);
					NPC.SetScript(id: 2, script: () =>
					{
						parent = "Dungeon";

						// Talking to this warrior before 0x0031 is set throws 0x0035, and that
						// switch is what lets the girl join.
						if (!Switch.Check("0x0031")) // haven't heard the story yet
						{
							Switch.Throw("0x0035");

							line("Pye100");
							line("Pye110"); line("Pye120");
						}
						else // got the story
						{
							if (!Switch.Check("0x0032"))
							{
								line("Pye200a");
							}
							else
							{
								line("Pye200b");
							}
							line("Pye210"); line("Pye220");
						}

						play();
					});

					// While 0x0038 is clear, a gate stands at (5,9) with guards at (5,10) and
					// (10,10); only the gate gets a script.
					if (!Switch.Check("0x0038")) // can still open the prison cell
					{
						new NPC(npcID: 10, x: 5, y: 9,
							script: null, spriteSet: NPC.Gate);
						new NPC(npcID: 3, x: 5, y: 10,
							script: null, spriteSet: NPC.Warrior);
						new NPC(npcID: 4, x: 10, y: 10,
							script: null, spriteSet: NPC.Warrior);
						NPC.SetScript(id: 10, script: () =>
						{
							parent = "Dungeon";

							if (Party.Members[1] != Character.Girl) // didn't deal with Edward yet
							{
								line("NoLeave10");
							}
							else // dealt with Edward, but is ready to leave
							{
								// Leaving needs the girl in slot 1 and all eight equipment slots
								// of the hero and the girl empty, each compared with Item.None.
								// Any single equipped item gives NoLeave100 instead of the fight.
								if (Character.Hero.Weapon.Item != Item.None
									|| Character.Hero.Armor.Item != Item.None
									|| Character.Hero.Accessory1.Item != Item.None
									|| Character.Hero.Accessory2.Item != Item.None
									|| Character.Girl.Weapon.Item != Item.None
									|| Character.Girl.Armor.Item != Item.None
									|| Character.Girl.Accessory1.Item != Item.None
									|| Character.Girl.Accessory2.Item != Item.None
									)
								{
									line("NoLeave100");
								}
								else // no equips
								{
									line("NoLeave200"); line("NoLeave210");

									// The gate is cleared partway through the dialogue, then the
									// guard battle is queued; its victory and defeat handlers are
									// Scene.BeatGuard and Scene.LostToGuard.
									new SFX(30);
									new MethodCall(() => NPC.Clear(10));

									line("NoLeave220");

									new ScriptedBattle(music: 8, isEscapable: false,
										victoryDo: Scene.BeatGuard,
										defeatDo: Scene.LostToGuard, new EnemyType[]
										{
											EnemyType.Scout.Invariable()
										});
								}
							}

							play();
						});
					}

					new NPC(npcID: 5, x: 9, y: 4,
						script: null, spriteSet: NPC.Warrior);
					NPC.SetScript(id: 5, script: () =>
					{
						parent = "Dungeon";

						if (!Switch.Check("0x0031")) // haven't heard the story yet
						{
							line("Other100"); line("Other110"); line("Other120");
						}
						else // got the story
						{
							line("Other200");
						}

						play();
					});

					// NPC 6's position depends on 0x0032 at setup; its script is the same in
					// either position.
					if (!Switch.Check("0x0032")) // Pye hasn't told his story yet
					{
						new NPC(npcID: 6, x: 2, y: 4,
							script: null, spriteSet: NPC.Hermit);
					}
					else // Pye already told his story
					{
						new NPC(npcID: 6, x: 11, y: 5,
							script: null, spriteSet: NPC.Hermit);
					}

					NPC.SetScript(id: 6, script: () =>
					{
						parent = "Dungeon";

						// Pye comforting you

						int healthRestored = 0;
						// Every non-null party member is restored to MaxHP and marked not
						// defeated, and the missing HP is summed first: members at 30/50 and 10/40
						// give 20 + 30 = 50. Only a positive total queues the heal sound and line
						// below, so a party already at full health hears the dialogue alone.
						foreach (Character c in Party.Members)
						{
							if (c != null)
							{
								healthRestored += (c.MaxHP - c.HP);
								c.HP = c.MaxHP;
								c.IsDefeated = false;
							}
						}

						if (!Switch.Check("0x0031")) // hasn't heard the story yet
						{
							line("OldMan100");
							line("OldMan110"); line("OldMan120");
							line("OldMan130");

							// The magic hint is added only when 0x0034 is set and 0x0038 is clear;
							// its wording depends on Party.KnowsAnyMagic.
							if (Switch.Check("0x0034") && !Switch.Check("0x0038"))
							{
								if (Party.KnowsAnyMagic)
								{
									line("OldMan140a");
								}
								else
								{
									line("OldMan140b");
								}
							}
						}
						else
						if (!Switch.Check("0x0032")) // hasn't told his story yet
						{
							line("OldMan200");
							line("OldMan210"); line("OldMan220");
						}
						else // can't be comforted
						{
							line("OldMan300");
							line("OldMan310");
						}

						if (healthRestored > 0)
						{
							// SFX and explanation
							new SFX(Sound.Heal);
							new MethodCall(() => Game.Flash(7, 7, 3, 0.5f));
							line("OldManHeal");
						}

						// A Heal1 is given only when the party holds none and 0x0038 is set, so
						// another can be had after it has been used up.
						if (Party.Inventory.NumberOf(Item.Find("Heal1")) == 0 &&
							Switch.Check("0x0038"))
						{
							new SFX(Sound.Receive);
							line("OldManHerb");
							Party.Inventory.AddNew(Item.Find("Heal1"));
						}

						play();
					});
				}

				// NPC 7 has a null spriteSet, making it an unseen talk spot at (8,4). Once 0x0038
				// is set its script queues nothing and does not call play().
				new NPC(npcID: 7, x: 8, y: 4,
					script: null, spriteSet: null);
				NPC.SetScript(id: 7, script: () =>
				{
					if (!Switch.Check("0x0038"))
					{
						parent = "Dungeon";
						line("ThroughBars100");
						line("ThroughBars110");

						play();
					}
				});
			}

			if (x == 20 && y == 21)
			{
				// Until 0x0033 is set, three figures stand in a row at columns 8 to 10 of row 4;
				// none gets a script here.
				if (!Switch.Check("0x0033"))
				{
					new NPC(npcID: 0, x: 9, y: 4,
						script: null, spriteSet: NPC.Ally);
					new NPC(npcID: 1, x: 8, y: 4,
						script: null, spriteSet: NPC.Warrior);
					new NPC(npcID: 2, x: 10, y: 4,
						script: null, spriteSet: NPC.Warrior);
				}
			}

			// && binds tighter than ||, so this matches either (21,22) or (20,22).
			if (x == 21 && y == 22 || // top left of the stairs
				x == 20 && y == 22) // top right of the stairs
			{
				setMusic(16); // Stipulation of Honor
			}

			if (x == 22 && y == 20)
			{
				// Stolen-goods chest. 0x003B is thrown only when everything fits, so a chest that
				// could not be emptied is built closed again on the next setup.
				if (!Switch.Check("0x003B"))
				{
					new NPC(npcID: 0, x: 4, y: 7, script: null,
						spriteSet: NPC.Chest);
					NPC.SetScript(id: 0, script: () =>
					{
						parent = "Dungeon";

						// The chest is shown open first; on overflow, the MethodCall further down
						// turns it back to the closed sprite.
						new MethodCall(() => NPC.ChangeMap(0, NPC.ChestOpened));
						new SFX(8);

						if (!Switch.Check("0x0030"))
						{
							line("Stuff10");
						}

						// The limit is 50 items, not counting specials, across both inventories.
						// Example: 30 carried plus 27 stolen is 57, which is 57 - 50 = 7 over, so
						// StuffB10 is shown with $AMOUNT$ replaced by 7 and nothing moves. With 30
						// plus 20 = 50, everything moves back.
						if (Party.Inventory.CountWithoutSpecials +
							Party.StolenInventory.CountWithoutSpecials <= 50)
						{
							new Cue(12);
							line("Stuff20"); line("Stuff30");
							Party.StolenInventory.MoveContentsTo(Party.Inventory);
							Switch.Throw("0x003B");
						}
						else
						{
							int discard = Party.Inventory.CountWithoutSpecials +
								Party.StolenInventory.CountWithoutSpecials -
								50;

							// This line is built with Game.String and explicit group names instead
							// of line(), so the placeholder can be filled in before the line is
							// queued.
							new Line(Game.String("StuffB10",
								"Dungeon", "Scenes")
								.Replace("$AMOUNT$", discard.ToString()));

							new MethodCall(() =>
							{
								NPC.ChangeMap(0, NPC.Chest);
							});
						}
						play();
					});
				}
				else
				{
					new NPC(npcID: 0, x: 4, y: 7, script: null,
						spriteSet: NPC.ChestOpened);
				}
			}

			if (x == 19 && y == 16)
			{
				if (!Switch.Check("0x0030")) // guy didn't writhe in pain yet
				{
					new NPC(npcID: 0, x: 8, y: 6, script: null,
						spriteSet: NPC.Warrior);
					NPC.SetScript(id: 0, script: () =>
					{
						parent = "Dungeon";

						line("Dark10"); line("Dark20"); line("Dark30");

						play();
					});
				}
			}

			// Scripted mini-fight. The warrior appears only while both 0xC006 and 0x0030 are
			// clear. Winning throws 0xC006 and clears the NPC; losing only shows Run100 and leaves
			// the switch clear, so the fight can be tried again.
			if (x == 23 && y == 17)
			{
				if (!Switch.Check("0xC006")) // this fight hasn't happened
				{
					if (!Switch.Check("0x0030")) // main fight hasn't happened
					{
						new NPC(npcID: 0, x: 4, y: 7,
							script: null, spriteSet: NPC.Warrior);
						NPC.SetScript(id: 0, script: () =>
						{
							parent = "Dungeon";

							line("Miniboss100");

							new ScriptedBattle(music: 8, isEscapable: false,
								victoryDo: () =>
								{
									Switch.Throw("0xC006");

									parent = "Dungeon";
									line("Miniboss110");
									new MethodCall(() => NPC.Clear(0));
									play();
								},
								defeatDo: () =>
								{
									parent = "Dungeon";
									line("Run100");
									play();
								}, new EnemyType[]
								{
									EnemyType.Scout.Invariable(),
									EnemyType.Scout.Invariable(),
									EnemyType.Scout.Invariable(),
									EnemyType.Scout.Invariable()
								});

							play();
						});
					}
				}
			}

			if (x == 22 && y == 17)
			{
				miniBoss(x: 6, y: 10, "0xC007", new EnemyType[]
				{
					EnemyType.Roach.Invariable(), // 1
					EnemyType.Ooze.WithExtraHealth(2), // 2
					EnemyType.Roach.Invariable(), // 3
				});

				return;
			}

			// Same shape as the (23,17) fight, with switch 0xC008 and five scouts.
			if (x == 21 && y == 15)
			{
				if (!Switch.Check("0xC008")) // this fight hasn't happened
				{
					if (!Switch.Check("0x0030")) // main fight hasn't happened
					{
						new NPC(npcID: 0, x: 9, y: 8,
							script: null, spriteSet: NPC.Warrior);
						NPC.SetScript(id: 0, script: () =>
						{
							parent = "Dungeon";

							line("Miniboss200");

							new ScriptedBattle(music: 8, isEscapable: false,
								victoryDo: () =>
								{
									Switch.Throw("0xC008");

									parent = "Dungeon";
									line("Miniboss210"); line("Miniboss220");
									new MethodCall(() => NPC.Clear(0));
									play();
								},
								defeatDo: () =>
								{
									parent = "Dungeon";
									line("Run200");
									play();
								}, new EnemyType[]
								{
									EnemyType.Scout.Invariable(),
									EnemyType.Scout.Invariable(),
									EnemyType.Scout.Invariable(),
									EnemyType.Scout.Invariable(),
									EnemyType.Scout.Invariable()
								});

							play();
						});
					}
				}
			}

			if (x == 20 && y == 16)
			{
				miniBoss(x: 5, y: 8, "0xC009", new EnemyType[]
				{
					EnemyType.Tomte.Invariable(), // 1
					EnemyType.DreadWing.WithExtraHealth(3), // 2
					EnemyType.Tomte.Invariable(), // 3
				});

				return;
			}

			if (x == 23 && y == 16)
			{
				if (!Switch.Check("0x0030")) // guy didn't show up yet
				{
					new NPC(npcID: 0, x: 11, y: 9, script: null,
						spriteSet: NPC.Warrior);
					NPC.SetScript(id: 0, script: () =>
					{
						parent = "Dungeon";

						line("New100");

						line("New110");

						line("New120"); line("New130"); line("New140");

						line("New150");

						play();
					});
				}
			}

			// All five warriors share Scene.DungeonBoss as their script, so talking to any of them
			// starts the same scene.
			if (x == 22 && y == 14)
			{
				if (!Switch.Check("0x0030"))
				{
					new NPC(npcID: 1, x: 6, y: 8, script: Scene.DungeonBoss,
						spriteSet: NPC.Warrior);
					new NPC(npcID: 2, x: 7, y: 8, script: Scene.DungeonBoss,
						spriteSet: NPC.Warrior);
					new NPC(npcID: 3, x: 8, y: 8, script: Scene.DungeonBoss,
						spriteSet: NPC.Warrior);
					new NPC(npcID: 4, x: 9, y: 8, script: Scene.DungeonBoss,
						spriteSet: NPC.Warrior);
					new NPC(npcID: 5, x: 8, y: 7, script: Scene.DungeonBoss,
						spriteSet: NPC.Warrior);
				}
			}

			// CFShadow2: Tunnel

			if (x == 2 && y == 22)
			{
				// Tunnel entrance, checked in order with early returns. While 0x004F is clear, a
				// blocking warrior stands here and nothing else is set up. Then, while 0x0050 is
				// clear, the rival stands here instead. Only when both are set can the later
				// blocker below appear.
				if (!Switch.Check("0x004F")) // didn't wind up at the right place
				{
					setMusic(10); // Wild Bandit

					new NPC(npcID: 0, x: 3, y: 5, script: null,
						spriteSet: NPC.Warrior);
					NPC.SetScript(id: 0, script: () =>
					{
						parent = "Tunnel";

						line("Block10"); line("Block20"); line("Block30");

						play();
					});
					return;
				}
				
				if (!Switch.Check("0x0050"))
				// didn't reunite; must be around to do so
				{
					setMusic(255); // none

					new NPC(npcID: 0, x: 4, y: 8,
						script: null, spriteSet: NPC.Rival);
					NPC.SetScript(id: 0, script: () =>
					{
						parent = "Tunnel";

						if (!Switch.CheckAndThrow("0x0051"))
						{
							line("Rival100"); line("Rival110"); line("Rival120");
							line("Rival130"); line("Rival140"); line("Rival150");
						}

						line("Rival160");

						play();
					});
					return;
				}

				if (Switch.Check("0x0088") && !Switch.Check("0x009B"))
				{
					new NPC(npcID: 0, x: 3, y: 5,
						script: null, spriteSet: NPC.Warrior);
					NPC.SetScript(id: 0, script: () =>
					{
						parent = "Tunnel";

						line("Block100");

						play();
					});
				}
			}

			if (x == 2 && y == 21)
			{
				if (!Switch.Check("0x0050"))
				{
					// Music is silenced unless track 15 was the last one played.
					if (Music.TrackMostRecentlyPlayed != 15)
					{
						setMusic(255); // none
					}

					new NPC(npcID: 0, x: 5, y: 7,
						script: Scene.Reunion, spriteSet: NPC.Girl);
					// NPC 1's script is a lambda passed directly to the constructor; it queues a
					// single line.
					new NPC(npcID: 1, x: 6, y: 7, script: () =>
					{
						parent = "Tunnel";

						line("DotDotDot");

						play();
					}, spriteSet: NPC.Ally);
				}
			}

			if (x == 3 && y == 20)
			{
				// Escapable tunnel fight. The switch and the removal of NPC 0 happen in a
				// MethodCall after the victory lines, so the warrior stays visible while they
				// play. Defeat shows Mini200 and Cue(16) and leaves 0xC00B clear.
				if (!Switch.Check("0xC00B"))
				{
					// tunnel boss will replace this NPC
					new NPC(npcID: 0, x: 5, y: 6, script: null,
						spriteSet: NPC.Warrior);
					NPC.SetScript(id: 0, script: () =>
					{
						parent = "Tunnel";

						line("Mini100");

						new ScriptedBattle(music: 8, isEscapable: true,
							victoryDo: () =>
							{
								parent = "Tunnel";

								line("Mini150"); line("Mini160");

								new MethodCall(() =>
								{
									Switch.Throw("0xC00B");
									NPC.Clear(0);
								});

								play();
							},
							defeatDo: () =>
							{
								parent = "Tunnel";

								line("Mini200"); new Cue(16);

								play();
							}, new EnemyType[]
							{
								EnemyType.Warrior.Invariable(),
								EnemyType.Warrior.Invariable(),
								EnemyType.Warrior.Invariable()
							});

						play();
					});
				}
			}

			if (x == 6 && y == 18)
			{
				miniBoss(x: 8, y: 7, "0xC00C", new EnemyType[]
				{
					EnemyType.Fireweed.Invariable(),
					EnemyType.Fireweed.Invariable(),
					EnemyType.Fireweed.Invariable(),
				});

				return;
			}

			if (x == 7 && y == 20)
			{
				miniBoss(x: 9, y: 5, "0xC00D", new EnemyType[]
				{
					EnemyType.Roach.Invariable(), // 1
					EnemyType.WyrmLarva.WithExtraHealth(2), // 2
					EnemyType.WyrmLarva.WithExtraHealth(2), // 3
					EnemyType.WyrmLarva.WithExtraHealth(2), // 4
					EnemyType.Tomte.Invariable() // 5
				});

				return;
			}

			// Like the previous fight, but it can't be escaped and has no defeat handler. Victory
			// throws 0xC00E inside the MethodCall that clears the NPC.
			if (x == 8 && y == 18)
			{
				if (!Switch.Check("0xC00E"))
				{
					new NPC(npcID: 0, x: 11, y: 9,
						script: null, spriteSet: NPC.Warrior);
					NPC.SetScript(id: 0, script: () =>
					{
						parent = "Tunnel";

						line("Mini600"); line("Mini610");
						line("Mini620"); line("Mini630"); line("Mini640");
						line("Mini645"); line("Mini650"); line("Mini660");

						new ScriptedBattle(music: 8, isEscapable: false,
							victoryDo: () =>
							{
								parent = "Tunnel";
								line("Mini700"); line("Mini710");
								new MethodCall(() => { NPC.Clear(0);
									Switch.Throw("0xC00E"); });
								line("Mini720"); line("Mini730");
								line("Mini740"); line("Mini750");
								line("Mini760"); line("Mini770");

								play();
							}, defeatDo: null, new EnemyType[]
							{
								EnemyType.Scout.Invariable(), // 1
								EnemyType.Warrior.Invariable(), // 2
								EnemyType.Scout.Invariable(), // 3
							});

						play();
					});
				}
			}

			if (x == 1 && y == 22)
			{
				// Glasses trade. The hermit's first line plays on every talk. If the inventory
				// holds Glasses, all of them are dropped, 0x0052 is thrown, 5 money is given and
				// the hermit is cleared at the end, so setup won't create him again.
				if (!Switch.Check("0x0052"))
				{
					new NPC(npcID: 0, x: 6, y: 8, script: null,
						spriteSet: NPC.Hermit);
					NPC.SetScript(id: 0, script: () =>
					{
						parent = "Tunnel";

						line("Glasses100");

						if (Party.Inventory.Contains(Item.Find("Glasses")))
						{
							Party.Inventory.DropAll(Item.Find("Glasses"));
							Switch.Throw("0x0052");

							line("Glasses200"); line("Glasses210");
							line("Glasses220");
							new SFX(Sound.Receive);
							Party.GetMoney(5);
							line("Glasses230"); line("Glasses240");
							new MethodCall(() => NPC.Clear(0));
						}
						play();
					});
				}
			}

			if (x == 9 && y == 18)
			{
				// Until 0xCF02 is set, the TunnelBoss scene holds this spot. After it, a blocker
				// appears only while 0x0088 is set and 0x009B is clear.
				if (!Switch.Check("0xCF02"))
				{
					new NPC(npcID: 0, x: 10, y: 7, script: Scene.TunnelBoss,
						spriteSet: NPC.TrooperDisguise);
				}
				else
				{
					if (Switch.Check("0x0088") && !Switch.Check("0x009B"))
					{
						new NPC(npcID: 0, x: 10, y: 7,
							script: null, spriteSet: NPC.Warrior);
						NPC.SetScript(id: 0, script: () =>
						{
							parent = "Tunnel";

							line("Block100");

							play();
						});
					}
				}
			}

			if (x == 10 && y == 7)
			{
				// This fires at setup, not on a talk: it needs the party to enter this sector
				// standing on tile (10,4). The && short-circuits, so entering on any other tile
				// leaves 0x0053 clear; a matching entry sets it through CheckAndThrow, so the
				// scene plays once.
				if (Party.MapPosition.X == 10 && Party.MapPosition.Y == 4
					&& !Switch.CheckAndThrow("0x0053"))
				{
					parent = "Tunnel";

					Party.RemoveNote("Tunnel");
					Party.AddNote("TunnelExit");

					line("Out100"); line("Out110"); line("Out120");
					line("Out130"); line("Out140"); line("Out150");

					play();
				}
			}

			if (x == 11 && y == 6)
			{
				// Also fired at setup. It needs 0x005E set, and 0x005F is used up by CheckAndThrow
				// only when 0x005E already holds.
				if (Switch.Check("0x005E") && !Switch.CheckAndThrow("0x005F"))
				{
					parent = "Tunnel";

					Party.RemoveNote("TunnelExit");
					Party.AddNote("NeedShip");

					Party.Facing = (int)Direction.South;

					line("Next100"); line("Next110");
					line("Next120");

					play();
				}
			}

			// CGShadow3: Ship

			if (x == 10 && y == 14)
			{
				// Two warriors with staged greetings: before 0x0061, after 0x0061 but before
				// 0xCF03, and after 0xCF03. Both add WelcomeA110 and A120 when 0x0060 is set.
				new NPC(npcID: 0, x: 1, y: 7,
					script: null, spriteSet: NPC.Warrior);
				new NPC(npcID: 1, x: 5, y: 7,
					script: null, spriteSet: NPC.Warrior);
				NPC.SetScript(id: 0, script: () =>
				{
					parent = "Ship";

					if (!Switch.Check("0x0061"))
					{
						line("WelcomeA100");

						if (Switch.Check("0x0060"))
						{
							line("WelcomeA110"); line("WelcomeA120");
						}
					}
					else if (!Switch.Check("0xCF03"))
					{
						line("WelcomeA200"); line("WelcomeA210");
					}
					else
					{
						line("WelcomeA300");
						line("WelcomeA310");
					}

					play();
				});
				NPC.SetScript(id: 1, script: () =>
				{
					parent = "Ship";

					if (!Switch.Check("0x0061"))
					{
						line("WelcomeB100"); line("WelcomeB110");
						line("WelcomeB120");
						if (Switch.Check("0x0060"))
						{
							line("WelcomeA110"); line("WelcomeA120");
						}
					}
					else if (!Switch.Check("0xCF03"))
					{
						line("WelcomeB200");
					}
					else
					{
						line("WelcomeB300"); line("WelcomeB310");
					}

					play();
				});
			}

			if (x == 10 && y == 13)
			{
				new NPC(npcID: 0, x: 2, y: 3, script: null,
					spriteSet: NPC.Warrior);
				NPC.SetScript(id: 0, script: () =>
				{
					parent = "Ship";

					if (!Switch.Check("0xCF03"))
					{
						line("WelcomeC100"); line("WelcomeC110");
						line("WelcomeC120"); line("WelcomeC130");
						line("WelcomeC140"); line("WelcomeC150");
					}
					else
					{
						line("WelcomeC200");
					}

					play();
				});
			}

			if (x == 11 && y == 13)
			{
				new NPC(npcID: 0, x: 6, y: 2,
					script: null, spriteSet: NPC.Warrior);
				NPC.SetScript(id: 0, script: () =>
				{
					parent = "Ship";

					if (!Switch.Check("0xCF03"))
					{
						line("Fisherman100");
						line("Fisherman110"); line("Fisherman120");
						line("Fisherman130");
					}
					else
					{
						line("Fisherman200");

						// Reward trace after 0xCF03. If 0x0064 is clear and 50 or more non-special
						// items are carried, the full-bag lines play and 0x0064 stays clear.
						// Otherwise CheckAndThrow finds 0x0064 clear, sets it and gives Aspis.
						// Once it is set, the first test fails and CheckAndThrow reports it set,
						// so only Fisherman200 plays.
						if (!Switch.Check("0x0064") &&
						Party.Inventory.CountWithoutSpecials >= 50)
						{
							line("Fisherman210");
							line("Fisherman210b");
						}
						else
						if (!Switch.CheckAndThrow("0x0064"))
						{
							new SFX(Sound.Receive); line("Fisherman210");
							Party.Inventory.AddNew(Item.Find("Aspis"));
						}
					}

					play();
				});

				// Chest 1 only shows a fixed line. Chest 2's sprite follows 0x0065 at setup, and
				// its script opens it once.
				new NPC(npcID: 1, x: 10, y: 2,
					script: null, spriteSet: NPC.Chest);

				if (!Switch.Check("0x0065"))
				{
					new NPC(npcID: 2, x: 11, y: 2,
						script: null, spriteSet: NPC.Chest);
				}
				else
				{
					new NPC(npcID: 2, x: 11, y: 2,
						script: null, spriteSet: NPC.ChestOpened);
				}

				NPC.SetScript(id: 1, script: () =>
				{
					parent = "Ship";

					line("Treasure100");

					play();
				});
				NPC.SetScript(id: 2, script: () =>
				{
					parent = "Ship";

					// Opening it plays a sound, switches to the open sprite partway through the
					// dialogue and shows a ChestItem line with the Stake item's name; the item
					// itself is added immediately.
					if (!Switch.CheckAndThrow("0x0065"))
					{
						line("Treasure200");

						new SFX(30);
						new MethodCall(() => NPC.ChangeMap(2, NPC.ChestOpened));

						new Line(Game.String("ChestItem").Replace("$ITEM$",
								Item.Find("Stake").Name));

						Party.Inventory.AddNew(Item.Find("Stake"));
					}
					else
					{
						new Line(Game.String("ChestOpen",
							"Items"));
					}

					play();
				});
			}

			// Silences music on (8,12) and (8,13) until 0x0062 is set.
			if (x == 8 && (y == 12 || y == 13) &&
				!Switch.Check("0x0062"))
			{
				setMusic(255); // none
			}

			if (x == 9 && y == 12)
			{
				if (!Switch.Check("0xCF03"))
				{
					// A hermit with fixed lines, present until 0xCF03 is set.
					new NPC(npcID: 0, x: 9, y: 3, script: null,
						spriteSet: NPC.Hermit);
					NPC.SetScript(id: 0, script: () =>
					{
						parent = "Ship";

						line("OldMan100");
						line("OldMan110"); line("OldMan120");
						line("OldMan130"); line("OldMan140");

						play();
					});
				}
			}

			if (x == 7 && y == 17)
			{
				// The Father's spirit appears once. The script throws 0xB000, calls GetChiefBoost
				// and adds 4 to the hero's CON immediately. The blink, the sprite change and the
				// removal are staged through MethodCalls between lines.
				if (!Switch.Check("0xB000")) // freshly met Father here
				{
					new NPC(npcID: 0, x: 5, y: 2, script: null,
						spriteSet: NPC.Father);
					NPC.SetScript(id: 0, script: () =>
					{
						Switch.Throw("0xB000");

						// player gains a point to their chosen statistic
						Location.GetChiefBoost();

						parent = "Ship";

						new Cue(255);
						line("Father100");
						new Cue(2);
						line("Father110"); line("Father120");
						line("Father130"); line("Father140");
						line("Father150"); line("Father160");

						new MethodCall(() => NPC.Blink(0));

						line("Father170");
						new MethodCall(() => NPC.ChangeMap(0, NPC.Spirit));
						line("Father180");
						new Cue(255);
						new MethodCall(() => NPC.Clear(0));
						line("Father190");
						new Cue(20);

						line("Father200"); line("Father210");
						line("Father220"); line("Father230");
						line("Father240");
						new MethodCall(() => Party.Facing = (int)Direction.South);
						line("Father250");
						new Cue(12);

						line("FatherBless");
						Character.Hero.Stats.CON += 4;

						play();
					});
				}
			}

			if (x == 13 && y == 11)
			{
				// The chest's sprite follows 0x0066 at setup, with the same open-once pattern as
				// chest 2 in sector (11,13); its reward is only the queued lines.
				if (!Switch.Check("0x0066"))
				{
					new NPC(npcID: 0, x: 10, y: 6,
						script: null, spriteSet: NPC.Chest);
				}
				else
				{
					new NPC(npcID: 0, x: 10, y: 6,
						script: null, spriteSet: NPC.ChestOpened);
				}

				NPC.SetScript(id: 0, script: () =>
				{
					parent = "Ship";

					if (!Switch.CheckAndThrow("0x0066"))
					{
						line("Chest100");

						new SFX(30);
						new MethodCall(() => NPC.ChangeMap(0, NPC.ChestOpened));

						line("Chest110"); line("Chest120");
					}
					else
					{
						new Line(Game.String("ChestOpen",
							"Items"));
					}

					play();
				});
			}

			if (x == 11 && y == 12)
			{
				miniBoss(x: 7, y: 7, "0xC00F", new EnemyType[]
				{
					EnemyType.DireRat.WithExtraHealth(2),
					EnemyType.DireRat.WithExtraHealth(2),
				});

				return;
			}

			if (x == 7 && y == 15)
			{
				miniBoss(x: 7, y: 4, "0xC010", new EnemyType[]
				{
					EnemyType.Bubble.WithExtraHealth(3),
					EnemyType.Headless.WithExtraHealth(2),
					EnemyType.Bubble.WithExtraHealth(3),
				});

				return;
			}

			if (x == 8 && y == 17)
			{
				miniBoss(x: 11, y: 4, "0xC011", new EnemyType[]
				{
					// 1
					EnemyType.Ooze.WithExtraHealth(2),
					// 2
					EnemyType.Goop.WithExtraHealth(2),
					// 3
					EnemyType.Ooze.WithExtraHealth(2),
				});

				return;
			}

			if (x == 9 && y == 16)
			{
				if (!Switch.Check("0xCF03"))
				{
					new NPC(npcID: 0, x: 7, y: 3, script: null,
						spriteSet: NPC.Chest);
					NPC.SetScript(id: 0, script: () =>
					{
						parent = "Ship";

						// Two refusals come before the boss: no VisibleScroll at all, or exactly
						// one scroll whose Uses are below half its TotalUses. With TotalUses 10, a
						// lone scroll at 4 uses is refused and one at 5 passes; carrying two or
						// more skips the second test. Both refusals call play() and return.
						if (!Party.Inventory.Contains(Item.Find("VisibleScroll")))
						{
							line("NoScroll100a");
							line("NoScroll110");

							play();

							return;
						}

						if (Party.Inventory.NumberOf(Item.Find("VisibleScroll")) == 1 &&
							Party.Inventory.Find(Item.Find("VisibleScroll")).Uses <
								Item.Find("VisibleScroll").TotalUses / 2)
						{
							line("NoScroll100b");
							line("NoScroll110");

							play();

							return;
						}

						new Cue(255);
						line("Boss100");

						new SFX(30);
						new MethodCall(() => NPC.ChangeMap(0, NPC.ChestOpened));

						new Line(Game.String("ChestItem",
							"Items")
							.Replace("$ITEM$", Item.Find("CursedArtifact").Name));

						line("Boss110"); line("Boss120"); line("Boss130");

						new Cue(18);
						new MethodCall(() => new NPC(npcID: 1, x: 7, y: 8,
							script: null, spriteSet: NPC.Rival));

						line("Boss140");

						new MethodCall(() => Party.Facing = (int)Direction.South);

						line("Boss150"); line("Boss160"); line("Boss170");
						line("Boss180"); line("Boss190"); line("Boss200");
						line("Boss210"); line("Boss220");

						new Cue(255);

						new MethodCall(() => new NPC(npcID: 2, x: 7, y: 1,
							script: null, spriteSet: NPC.Spirit));

						line("Boss230");

						new MethodCall(() => Party.Facing = (int)Direction.North);

						line("Boss240"); line("Boss250");

						// Victory replaces NPC 0's script with the already-open text, recreates
						// the spirit as NPC 2 and stops its blinking, throws 0xCF03 and adds
						// CursedArtifact, all immediately, before it queues the ending lines.
						new ScriptedBattle(music: 14, isEscapable: false,
							victoryDo: () =>
							{
								parent = "Ship";
								
								Party.RemoveNote("FerryMission");
								Party.AddNote("FerryMissionDone");

								Game.Progress++;
								new Cue(255);
								NPC.ChangeMap(0, NPC.ChestOpened);
								NPC.SetScript(id: 0, script: () =>
								{
									new Line(Game.String("ChestOpen",
										"Items"));

									play();
								});

								new NPC(npcID: 2, x: 7, y: 1,
									script: null, spriteSet: NPC.Spirit);

								NPC.StopBlinking(2);

								Switch.Throw("0xCF03");
								Party.Inventory.AddNew(Item.Find("CursedArtifact"));

								line("End100");
								new MethodCall(() => NPC.Blink(2));
								line("End110"); line("End120");
								new MethodCall(() => NPC.Clear(2));
								line("End130");
								new MethodCall(() => Party.Facing = (int)Direction.South);
								line("End140"); line("End150");
								new Cue(16);

								play();
							}, defeatDo: null, new EnemyType[]
							{
								EnemyType.Fireweed.Invariable(),
								EnemyType.Boss4,
								EnemyType.Fireweed.Invariable()
							});

						play();
					});
				}
				else
				{
					new NPC(npcID: 0, x: 7, y: 3, script: null,
						spriteSet: NPC.ChestOpened);
					NPC.SetScript(id: 0, script: () =>
					{
						new Line(Game.String("ChestOpen",
							"Items"));

						play();
					});
				}
			}

			// Area 4: Fort

			if (x == 15 && y == 13)
			{
				// A warrior stands at (6,2) until 0x0071 is set; it has no script.
				if (!Switch.Check("0x0071"))
				{
					new NPC(npcID: 0, script: null, spriteSet: NPC.Warrior,
						x: 6, y: 2);
				}
			}

			if (x == 14 && y == 10) // guarded amour outside Amour
			{
				// and TDS riddler (where the guarded amour used to be)
				if (!Switch.Check("0xCF04") && !Switch.Check("0x0072"))
				{
					// The rival stands at (13,10) until either 0xCF04 or 0x0072 is set; no script
					// is attached.
					new NPC(npcID: 0, x: 13, y: 10,
						script: null, spriteSet: NPC.Rival);
				}
			}

			// Two dragonkin, present until 0x0074 is set. Both speak only if the party holds
			// Translator; otherwise both give the same DragonX lines.
			if (x == 13 && y == 10) // DragBldg: Ashendralen guards
			{
				if (!Switch.Check("0x0074")) // didn't get the Medicine yet
				{
					new NPC(npcID: 0, x: 7, y: 7,
						script: null, spriteSet: NPC.Dragonkin);
					NPC.SetScript(id: 0, script: () =>
					{
						parent = "Pass";
						if (Party.Inventory.Contains(Item.Find("Translator")))
						{
							// CheckAndThrow is the first operand, so 0x0073 is set on every pass.
							// The opening lines show on the first talk, then again only while
							// Medicine is missing.
							if (!Switch.CheckAndThrow("0x0073") ||
								!Party.Inventory.Contains(Item.Find("Medicine")))
							{
								line("DragonA100");
								line("DragonA110");
							}

							if (Party.Inventory.Contains(Item.Find("Medicine")))
							{
								// Handing over the Medicine drops one and throws 0x0074. Partway
								// through the dialogue the party is warped to sector (14,10), tile
								// (0,6), facing east.
								Party.Inventory.Drop(Item.Find("Medicine"));
								Switch.Throw("0x0074"); // got the Medicine

								line("DragonA200");
								line("DragonA210");
								line("DragonA220");
								line("DragonA230");
								line("DragonA240");
								line("DragonA250");
								line("DragonA260");

								new MethodCall(() =>
								{
									Party.WarpTo(x: 14, y: 10, tX: 0, tY: 6);
									Party.Facing = (int)Direction.East;
								});

								line("DragonA270");
								line("DragonA280");
								line("DragonA290");
							}
						}
						else
						{
							line("DragonX100");
							line("DragonX110");
							line("DragonX120");
						}
						play();
					});

					new NPC(npcID: 1, x: 4, y: 6,
						script: null, spriteSet: NPC.Dragonkin,
						isAnimated: false);
					NPC.SetScript(id: 1, script: () =>
					{
						parent = "Pass";
						if (Party.Inventory.Contains(Item.Find("Translator")))
						{
							line("DragonB100");
							line("DragonB110");
						}
						else
						{
							line("DragonX100");
							line("DragonX110");
							line("DragonX120");
						}
						play();
					});
				}
			}

			if (x == 17 && y == 12)
			{
				miniBoss(x: 8, y: 10, "0xC012", new EnemyType[]
				{
					EnemyType.Enforcer.WithExtraHealth(2), // 1
					EnemyType.Enforcer.WithExtraHealth(2), // 2
					EnemyType.Enforcer.WithExtraHealth(2), // 3
					EnemyType.Enforcer.WithExtraHealth(2), // 4
					EnemyType.Enforcer.WithExtraHealth(2), // 5
				});

				return;
			}

			if (x == 14 && y == 9)
			{
				miniBoss(x: 3, y: 5, "0xC013", new EnemyType[]
				{
					EnemyType.Iceweed.WithExtraHealth(2), // 1
					EnemyType.Goop.WithExtraHealth(3), // 2
					EnemyType.Iceweed.WithExtraHealth(2), // 3
				});

				return;
			}

			if (x == 16 && y == 8)
			{
				miniBoss(x: 6, y: 4, "0xC014", new EnemyType[]
				{
					EnemyType.DeadWing.WithExtraHealth(2), // 1
					EnemyType.Headless.WithExtraHealth(2), // 2
					EnemyType.Skeleton.WithExtraHealth(2), // 3
					EnemyType.DeadWing.WithExtraHealth(2), // 4
				});

				return;
			}

			if (x == 17 && y == 9)
			{
				if (!Switch.Check("0xC015"))
				{
					new NPC(npcID: 0, x: 12, y: 9,
						script: null, spriteSet: NPC.Trooper);
					NPC.SetScript(id: 0, script: () =>
					{
						parent = "Pass";

						if (Party.Inventory.Contains(Item.Find("Translator")))
						{
							line("Mini100"); line("Mini110");
						}
						else
						{
							line("Mini200"); line("Mini210");
						}
						// There is no defeat handler. Victory clears the trooper and throws 0xC015
						// without queuing any lines of its own.
						new ScriptedBattle(music: 8, isEscapable: false,
							victoryDo: () =>
							{
								NPC.Clear(0);
								Switch.Throw("0xC015");
								play();
							}, defeatDo: null, new EnemyType[]
							{
								EnemyType.Enforcer.WithExtraHealth(2), // 1
								EnemyType.Grunt.WithExtraHealth(3), // 2
								EnemyType.Enforcer.WithExtraHealth(2), // 3
							});

						play();
					});
				}
			}

			if (x == 12 && y == 0) // TDS wakes up
			{
				// Gedrunial, Eamon, Eisrunial
				if (Switch.Check("0x007A") && !Switch.Check("0xCF04"))
				{
					// Only NPC 0 carries the boss scene; the two dragonkin beside it have no
					// script.
					new NPC(npcID: 0, x: 10, y: 6, script: Scene.MountainPassBoss,
						spriteSet: NPC.Dragonkin);
					new NPC(npcID: 1, x: 9, y: 5,
						script: null, spriteSet: NPC.Dragonkin);
					new NPC(npcID: 2, x: 11, y: 5,
						script: null, spriteSet: NPC.Dragonkin);
				}
			}

			if (x == 13 && y == 19)
			{
				if (!Switch.Check("0xC016"))
				{
					new NPC(npcID: 0, x: 7, y: 5, script: null,
						spriteSet: NPC.Dragonkin);
					NPC.SetScript(id: 0, script: () =>
					{
						parent = "North";

						line("Mini100"); line("Mini110");

						// Victory queues its lines first and defers the switch and the removal to
						// a MethodCall at the end. Defeat shows Mini200 and leaves 0xC016 clear
						// for another try.
						new ScriptedBattle(music: 8, isEscapable: false,
							victoryDo: () =>
							{
								// for some reason if I fire this beat beforehand, it crashes
								line("Mini300");
								line("Mini310");

								new MethodCall(() =>
								{
									Switch.Throw("0xC016");
									NPC.Clear(0);
								});

								play();
							},
							defeatDo: () =>
							{
								line("Mini200");

								play();
							}, new EnemyType[]
							{
								EnemyType.Barbegazi.WithExtraHealth(3), // 1
								EnemyType.Barbegazi.WithExtraHealth(3), // 2
								EnemyType.Barbegazi.WithExtraHealth(3), // 3
								EnemyType.Barbegazi.WithExtraHealth(3), // 4
								EnemyType.Barbegazi.WithExtraHealth(3), // 5
							});

						play();
					});
				}
			}

			if (x == 8 && y == 21)
			{
				miniBoss(x: 7, y: 7, "0xC017", new EnemyType[]
				{
					EnemyType.Goop.WithExtraHealth(2), // 1
					EnemyType.GoopX.WithExtraHealth(4), // 2
					EnemyType.Goop.WithExtraHealth(2), // 3
				});

				return;
			}

			if (x == 10 && y == 18)
			{
				miniBoss(x: 6, y: 6, "0xC019", new EnemyType[]
				{
					EnemyType.Goop.WithExtraHealth(2), // 1
					EnemyType.DeadRat.WithExtraHealth(2), // 2
					EnemyType.Goop.WithExtraHealth(2), // 3
				});

				return;
			}

			if (x == 11 && y == 18)
			{
				miniBoss(x: 6, y: 8, "0xC018", new EnemyType[]
				{
					EnemyType.Enforcer.WithExtraHealth(2), // 1
					EnemyType.Jellyfish.WithExtraHealth(3), // 2
					EnemyType.Enforcer.WithExtraHealth(2), // 3
				});

				return;
			}

			if (x == 12 && y == 17)
			{
				new NPC(npcID: 0, x: 8, y: 6, script: null,
					spriteSet: NPC.Dragonkin);
				NPC.SetScript(id: 0, script: () =>
				{
					parent = "North";

					// A Voucher is given whenever the party holds none, so another can be had if
					// it is dropped; a holder hears only Voucher140. The final shop's storekeeper
					// halves prices while a Voucher is held.
					if (!Party.Inventory.Contains(Item.Find("Voucher")))
					{
						Party.Inventory.AddNew(Item.Find("Voucher"));
						line("Voucher100"); line("Voucher110"); line("Voucher120");
						line("Voucher130"); line("Voucher140"); line("Voucher150");
						new SFX(Sound.Receive);
						line("Voucher160");
					}
					else
					{
						line("Voucher140");
					}

					play();
				});
			}

			// Until 0xCF05 is set, the FrigidNorthBoss scene is placed at (7,7).
			if (x == 11 && y == 14) // TDS-less FrigidNorth Boss
			{
				if (!Switch.Check("0xCF05"))
				{
					new NPC(npcID: 0, x: 7, y: 7,
						script: Scene.FrigidNorthBoss, spriteSet: NPC.Mercenary);
				}
			}

			// Five panels. Each gives its explanation only while Character.Ally is in the party;
			// otherwise all five give PanelNo.
			if (x == 12 && y == 13)
			{
				new NPC(npcID: 0, x: 5, y: 4, script: null,
					spriteSet: NPC.Panel);
				new NPC(npcID: 1, x: 12, y: 5, script: null,
					spriteSet: NPC.Panel);
				new NPC(npcID: 2, x: 3, y: 1, script: null,
					spriteSet: NPC.Panel);
				new NPC(npcID: 3, x: 4, y: 9, script: null,
					spriteSet: NPC.Panel);
				new NPC(npcID: 4, x: 5, y: 1, script: null,
					spriteSet: NPC.Panel);

				NPC.SetScript(id: 0, script: () =>
				{
					parent = "North";
					if (Party.Includes(Character.Ally))
					{
						line("Panel100"); line("Panel110");
						line("Panel120"); line("Panel130");
					}
					else
					{
						line("PanelNo");
					}
					play();
				});

				NPC.SetScript(id: 1, script: () =>
				{
					parent = "North";

					if (Party.Includes(Character.Ally))
					{
						line("Panel500"); line("Panel510");
						line("Panel520"); line("Panel530");
						line("Panel540"); line("Panel550");
					}
					else
					{
						line("PanelNo");
					}

					play();
				});

				NPC.SetScript(id: 2, script: () =>
				{
					parent = "North";

					if (Party.Includes(Character.Ally))
					{
						line("Panel300"); line("Panel310");
					}
					else
					{
						line("PanelNo");
					}

					play();
				});

				NPC.SetScript(id: 3, script: () =>
				{
					parent = "North";

					if (Party.Includes(Character.Ally))
					{
						line("Panel400"); line("Panel410");
					}
					else
					{
						line("PanelNo");
					}

					play();
				});

				NPC.SetScript(id: 4, script: () =>
				{
					parent = "North";

					if (Party.Includes(Character.Ally))
					{
						line("Panel200"); line("Panel210");
						line("Panel220");
					}
					else
					{
						line("PanelNo");
					}

					play();
				});
			}

			// Four more panels, with the same Ally rule as the sector to the west.
			if (x == 13 && y == 13)
			{
				new NPC(npcID: 3, x: 1, y: 5, script: null,
					spriteSet: NPC.Panel);
				new NPC(npcID: 4, x: 7, y: 3, script: null,
					spriteSet: NPC.Panel);
				new NPC(npcID: 5, x: 8, y: 3, script: null,
					spriteSet: NPC.Panel);
				new NPC(npcID: 6, x: 9, y: 3, script: null,
					spriteSet: NPC.Panel);

				NPC.SetScript(id: 3, script: () =>
				{
					parent = "North";

					if (Party.Includes(Character.Ally))
					{
						line("Panel600"); line("Panel610");
						line("Panel620");
					}
					else
					{
						line("PanelNo");
					}

					play();
				});

				NPC.SetScript(id: 4, script: () =>
				{
					parent = "North";
					if (Party.Includes(Character.Ally))
					{
						line("Panel800"); line("Panel810");
						line("Panel820");
					}
					else
					{
						line("PanelNo");
					}

					play();
				});

				NPC.SetScript(id: 5, script: () =>
				{
					parent = "North";

					if (Party.Includes(Character.Ally))
					{
						line("Panel700"); line("Panel710");
						line("Panel720"); line("Panel730");
						line("Panel740");
						line("Panel750");
					}
					else
					{
						line("PanelNo");
					}

					play();
				});

				NPC.SetScript(id: 6, script: () =>
				{
					parent = "North";

					if (Party.Includes(Character.Ally))
					{
						line("Panel900"); line("Panel910");
					}
					else
					{
						line("PanelNo");
					}

					play();
				});
			}

			if (x == 21 && y == 13) // entrance to Desert from Oasis
			{
				// This runs on every entry from here, so any desert position stored before is
				// overwritten with (3,8).
				Party.DesertPosition.X = 3; // no wrong way
				Party.DesertPosition.Y = 8; // no wrong way

				new NPC(npcID: 0, x: 7, y: 3, script: null,
					spriteSet: NPC.Sign);
				NPC.SetScript(id: 0, script: () =>
				{
					parent = "Desert";

					line("Sign100"); line("Sign110"); line("Sign120");
					// The note swap and the two extra lines happen only while 0x00A0 and 0xCF07
					// are both clear.
					if (!Switch.Check("0x00A0") && !Switch.Check("0xCF07"))
					{
						Party.RemoveNote("Landing");
						Party.AddNote("NoWayThrough");
						line("Sign130"); line("Sign140");
					}
					play();
				});
			}

			if (x == 20 && y == 12)
			{
				if (!Switch.Check("0xCF07")) // Ishmael hasn't been dealt with yet
				{
					setMusic(18); // Pursuit of Honor

					new NPC(npcID: 0, x: 7, y: 8, script: null,
						spriteSet: NPC.Rival);
					NPC.SetScript(id: 0, script: () =>
					{
						parent = "Desert";

						if (!Switch.CheckAndThrow("0x00A3"))
						{
							line("Rival100"); line("Rival110");
							line("Rival120"); line("Rival130");
							line("Rival140"); line("Rival150");
							line("Rival160"); line("Rival170");
							line("Rival180"); line("Rival190");
						}
						else
						{
							line("Rival300"); line("Rival310");
						}

						play();
					});
				}
			}

			if (x == 22 && y == 8)
			{
				if (!Switch.Check("0xCF07")) // Ishmael hasn't been dealt with yet
				{
					new NPC(npcID: 0, x: 3, y: 12, script: null,
						spriteSet: NPC.Trooper);
					new NPC(npcID: 1, x: 7, y: 10, script: null,
						spriteSet: NPC.Trooper);
					new NPC(npcID: 2, x: 12, y: 9, script: null,
						spriteSet: NPC.Trooper);
					new NPC(npcID: 3, x: 14, y: 10, script: null,
						spriteSet: NPC.Trooper);
					new NPC(npcID: 4, x: 13, y: 12, script: null,
						spriteSet: NPC.Trooper);
				}
			}

			if (x == 22 && y == 7)
			{
				if (!Switch.Check("0xCF07")) // Ishmael hasn't been dealt with yet
				{
					new NPC(npcID: 0, x: 7, y: 4, script: Scene.DesertConfrontation,
						spriteSet: NPC.General);
				}
			}

			if (x == 22 && y == 13)
			{
				// Branches on the stored desert position. At (5,6), a trooper gives an SMG once
				// through 0x00A2. At (0,3), with 0x00A8 set and 0xC01B clear, an escapable spirit
				// fight takes its place.
				if (Party.DesertPosition.X == 5 && Party.DesertPosition.Y == 6) // Ishmael still there
				{
					if (!Switch.Check("0x00A2"))
					{
						new NPC(npcID: 0, x: 7, y: 6, script: null,
							spriteSet: NPC.Trooper);
						NPC.SetScript(id: 0, script: () =>
						{
							// The switch and the SMG are applied when the script runs; the NPC
							// leaves through a MethodCall partway through.
							Switch.Throw("0x00A2");
							Party.Inventory.AddNew(Item.Find("SMG"));
							parent = "Desert";
							line("Grunt100"); line("Grunt110");
							line("Grunt120"); line("Grunt130");
							line("Grunt140"); line("Grunt150");
							new SFX(Sound.Receive); line("Grunt160"); line("Grunt170");
							line("Grunt180"); line("Grunt190");
							line("Grunt200");
							new MethodCall(() => NPC.Clear(0));
							line("Grunt210"); line("Grunt220");
							line("Grunt230"); line("Grunt240");
							line("Grunt250");

							play();
						});
					}
				}
				else
				if (Party.DesertPosition.X == 0 && Party.DesertPosition.Y == 3
					&& Switch.Check("0x00A8") && !Switch.Check("0xC01B"))
				{
					new NPC(npcID: 0, x: 7, y: 6, script: null,
						spriteSet: NPC.Spirit);
					NPC.SetScript(id: 0, script: () =>
					{
						parent = "Desert";

						line("Miniboss100");

						line("Miniboss110");

						new ScriptedBattle(music: 8, isEscapable: true,
							victoryDo: () =>
							{
								parent = "Desert";
								NPC.Clear(0);
								Switch.Throw("0xC01B");

								line("Miniboss500");

								play();
							}, defeatDo: null, new EnemyType[]
							{
								EnemyType.Jellyfire.WithExtraHealth(3), // 1
								EnemyType.DeadEater.WithExtraHealth(5), // 2
								EnemyType.Jellyfire.WithExtraHealth(3), // 3
							});

						play();
					});
				}
			}

			// The bridge NPCs stand in different spots depending on 0xCF07 but use the same
			// scripts either way. Their dialogue tests 0xCF06, then 0xCF07, then 0x009B, then
			// falls to a default, and NPC 1 reuses the Early line keys of NPC 0.
			if (x == 0 && y == 23)
			{
				// Central Bridge

				if (!Switch.Check("0xCF07")) // Ishmael is still around
				{
					new NPC(npcID: 0, x: 5, y: 5, script: null, spriteSet: NPC.Warrior);
				}
				else
				{
					new NPC(npcID: 0, x: 9, y: 6, script: null, spriteSet: NPC.Warrior);
				}

				NPC.SetScript(id: 0, script: () =>
				{
					parent = "Bridge";

					if (Switch.Check("0xCF06")) // defeated central bridge boss
					{
						line("Later100"); line("Later110");
					}
					else if (Switch.Check("0xCF07")) // big meeting already happened
					{
						line("Enter100"); line("Enter110"); line("Enter120");
					}
					else if (Switch.Check("0x009B")) // asked for the Visible Scroll
					{
						line("Early200"); line("Early210"); line("Early220");
					}
					else
					{
						line("Early100"); line("Early110"); line("Early120");
					}

					play();
				});

				if (!Switch.Check("0xCF07")) // Ishmael is still around
				{
					new NPC(npcID: 1, x: 4, y: 5, script: null, spriteSet: NPC.Warrior);
				}
				else
				{
					new NPC(npcID: 1, x: 4, y: 4, script: null, spriteSet: NPC.Warrior);
				}

				NPC.SetScript(id: 1, script: () =>
				{
					parent = "Bridge";

					if (Switch.Check("0xCF06")) // defeated central bridge boss
					{
						line("Later200"); line("Later210"); line("Later220");
					}
					else if (Switch.Check("0xCF07")) // big meeting already happened
					{
						line("Enter200"); line("Enter210"); line("Enter220");
					}
					else if (Switch.Check("0x009B")) // asked for the Visible Scroll
					{
						line("Early200"); line("Early210"); line("Early220");
					}
					else
					{
						line("Early100"); line("Early110"); line("Early120");
					}

					play();
				});

				new NPC(npcID: 2, x: 11, y: 10, script: null,
						spriteSet: NPC.Hermit);
				NPC.SetScript(id: 2, script: () =>
				{
					parent = "Bridge";

					if (Switch.Check("0xCF06")) // defeated central bridge boss
					{
						line("Later300"); line("Later310"); line("Later320");
					}
					else if (Switch.Check("0xCF07")) // big meeting already happened
					{
						line("Enter300"); line("Enter310");
					}
					else
					{
						line("Early300"); line("Early310");
					}
					play();
				});

				// The warp spirit appears only after 0xCF06.
				if (Switch.Check("0xCF06")) //Defeated CB Boss
				{
					new NPC(npcID: 3, x: 3, y: 9, script: Scene.NearBridgeWarp,
						spriteSet: NPC.Spirit);
				}
			}

			// The rival stands at (3,8) until 0x00BA is set; no script is attached.
			if (x == 15 && y == 23)
			{
				if (!Switch.Check("0x00BA"))
				{
					new NPC(npcID: 0, x: 3, y: 8, script: null,
						spriteSet: NPC.Rival);
				}
			}

			if (x == 0 && y == 22)
			{
				miniBoss(x: 9, y: 7, "0xC01C", new EnemyType[]
				{
					EnemyType.Jellyfire.WithExtraHealth(2),
					EnemyType.Phantom.Invariable(),
					EnemyType.Jellyfire.WithExtraHealth(2)
				});

				return;
			}

			if (x == 9 && y == 23)
			{
				miniBoss(x: 6, y: 6, "0xC01D", new EnemyType[]
				{
					EnemyType.Waterbug.WithExtraHealth(2),
					EnemyType.GoopX.WithExtraHealth(2), // 2
					EnemyType.GoopX.WithExtraHealth(2), // 3
					EnemyType.Waterbug.WithExtraHealth(2)
				});

				return;
			}

			if (x == 17 && y == 23)
			{
				miniBoss(x: 6, y: 6, "0xC01E", new EnemyType[]
				{
					EnemyType.GoldSlime.WithExtraHealth(4), // 1
				});
				return;
			}

			if (x == 19 && y == 22)
			{
				// This overload takes a leading number. Two encounters share the sector, so they
				// get 0 and 1 along with their own switches 0xC01F and 0xC020, and both are
				// registered before the single return.
				miniBoss(0, 5, 7, "0xC01F", new EnemyType[]
				{
					EnemyType.Jellyfish.WithExtraHealth(4), // 1
					EnemyType.Jellyfire.WithExtraHealth(4), // 2
					EnemyType.Jellyfire.WithExtraHealth(4), // 3
					EnemyType.Jellyfire.WithExtraHealth(4), // 4
					EnemyType.Jellyfish.WithExtraHealth(4), // 5
				});

				miniBoss(1, 10, 7, "0xC020", new EnemyType[]
				{
					EnemyType.Cherub.WithExtraHealth(2), // 1
					EnemyType.Cherub.WithExtraHealth(2), // 2
					EnemyType.Cherub.WithExtraHealth(2), // 3
					EnemyType.Cherub.WithExtraHealth(2), // 4
					EnemyType.Cherub.WithExtraHealth(2), // 5
				});

				return;
			}

			if (x == 23 && y == 23)
			{
				// Central Bridge Boss
				if (!Switch.Check("0xCF06"))
				{
					// The boss spirit is NPC 0, centred. NPC 1 has no spriteSet argument but the
					// same BridgeBoss script on the next tile, so talking at (5,7) or (6,7) starts
					// the scene. TalkToEmperor, TheFallOfSet, ZombieNecru and FinalBattle use the
					// same pairing.
					new NPC(npcID: 0, x: 5, y: 7, script: Scene.BridgeBoss,
						spriteSet: NPC.Spirit);
					NPC.Center(0);

					new NPC(npcID: 1, x: 6, y: 7, script: Scene.BridgeBoss);
				}
				else
				{
					new NPC(npcID: 0, x: 8, y: 10, script: Scene.FarBridgeWarp,
							spriteSet: NPC.Spirit);
				}
			}

			if (x == 15 && y == 7) // Fort: Ishmael's fight
			{
				// rivalScript is declared before the branches because both places use it: the
				// rival spawned after the guard victory, and the rival placed directly when 0x00D0
				// is set and 0x00DF is clear.
				System.Action rivalScript = () =>
				{
					parent = "Fort";
					line("Rival100"); line("Rival110");
					line("Rival120"); line("Rival130");
					play();
				};

				if (!Switch.Check("0x00D0"))
				{
					new NPC(npcID: 1, x: 9, y: 10, script: null,
						spriteSet: NPC.Trooper);
					new NPC(npcID: 2, x: 10, y: 10, script: null,
						spriteSet: NPC.Trooper);
					// One guardScript is attached to both guards, so either one starts the same
					// fight. On victory, the switch, the note changes and the clearing of both
					// guards wait in a MethodCall after Enter210, and the rival is spawned with
					// rivalScript after Enter230.
					System.Action guardScript = () =>
					{
						parent = "Fort";
						line("Enter100"); line("Enter110");
						line("Enter120");
						new ScriptedBattle(music: 8, isEscapable: false,
							victoryDo: () =>
							{
								parent = "Fort";
								line("Enter200"); line("Enter210");
								new MethodCall(() =>
								{
									Switch.Throw("0x00D0");

									Party.RemoveNote("SetFalls");
									Party.RemoveNote("King");
									Party.AddNote("FindKing");

									NPC.Clear(1);
									NPC.Clear(2);
								});

								line("Enter220"); line("Enter230");
								new Cue(18);
								new MethodCall(() =>
								{
									new NPC(npcID: 1, x: 9, y: 8,
										script: rivalScript, spriteSet: NPC.Rival);
								});
								line("Enter240"); line("Enter250");
								line("Enter260"); line("Enter270"); line("Enter280");
								line("Enter290"); line("Enter300");
								new Cue(16);
								play();
							}, defeatDo: null, new EnemyType[]
							{
								EnemyType.SpecialOp.WithExtraHealth(3),
								EnemyType.SpecialOp.WithExtraHealth(3)
							});

						play();
					};
					NPC.SetScript(id: 1, script: guardScript);
					NPC.SetScript(id: 2, script: guardScript);
				}
				else
				if (!Switch.Check("0x00DF")) // passed Ashendralen's couch, but unresolved Ish
				{
					new NPC(npcID: 1, x: 9, y: 8, script: rivalScript,
						spriteSet: NPC.Rival);
				}

				// The mimic is registered whichever branch above ran, and then the method returns.
				mimic(2, 6, "0x00E0", new EnemyType[]
				{
					EnemyType.Mimic // 1
				});

				return;
			}

			if (x == 14 && y == 5) // unlock the gate to the standoff with TDS
			{
				if (!Switch.Check("0x00D2"))
				{
					new NPC(npcID: 0, x: 11, y: 6, script: null,
						spriteSet: NPC.Gate);
					NPC.SetScript(id: 0, script: () =>
					{
						parent = "Fort";

						// With BasementKey, the notes change, the gate is removed and 0x00D2 is
						// set immediately, and then the key is dropped. Without it, the notes
						// change to KnowWhereKingIs and FindKing is removed.
						if (Party.Inventory.Contains(Item.Find("BasementKey")))
						{
							Party.RemoveNote("FindKing");
							Party.RemoveNote("KnowWhereKingIs");
							Party.AddNote("HaveTheKey");

							NPC.Clear(0);
							Switch.Throw("0x00D2");
							new SFX(30);
							line("Gate200");
							Party.Inventory.DropAll(Item.Find("BasementKey"));
						}
						else
						{
							line("Gate100");
							Party.RemoveNote("FindKing");
							Party.AddNote("KnowWhereKingIs");
						}

						play();
					});
				}
			}

			if (x == 15 && y == 5) //full heal before final boss
			{
				// An unseen pickup (null spriteSet) that gives a Charm once; it clears itself and
				// sets 0x00D6 as soon as it is talked to.
				if (!Switch.Check("0x00D6"))
				{
					new NPC(npcID: 0, x: 5, y: 8, script: null,
						spriteSet: null);
					NPC.SetScript(id: 0, script: () =>
					{
						parent = "Fort";
						line("Pool200");
						line("Pool210");
						new SFX(Sound.Receive);
						line("Pool220");
						Party.Inventory.AddNew(Item.Find("Charm"));
						NPC.Clear(0);
						Switch.Throw("0x00D6");
						play();
					});
				}
			}

			if (x == 13 && y == 6)
			{
				if (!Switch.Check("0xC022"))
				{
					new NPC(npcID: 0, x: 10, y: 9,
						script: null, spriteSet: NPC.Trooper);
					NPC.SetScript(id: 0, script: () =>
					{
						parent = "Fort";
						line("Mini1-100");

						new ScriptedBattle(music: 8, isEscapable: false,
							victoryDo: () =>
							{
								Switch.Throw("0xC022");
								parent = "Fort";
								line("Mini1-200");
								new MethodCall(() => NPC.Clear(0));
								play();
							}, defeatDo: null, new EnemyType[]
							{
								EnemyType.Waterbug.WithExtraHealth(3), // 1
								EnemyType.SpecialOp.WithExtraHealth(3), // 2
								EnemyType.Waterbug.WithExtraHealth(3), // 3
							});
						play();
					});
				}
			}

			if (x == 14 && y == 4)
			{
				if (!Switch.Check("0xC023"))
				{
					new NPC(npcID: 0, x: 10, y: 9,
						script: null, spriteSet: NPC.Trooper);
					NPC.SetScript(id: 0, script: () =>
					{
						parent = "Fort";

						line("Mini2-100"); line("Mini2-110");
						new ScriptedBattle(music: 8, isEscapable: false,
							victoryDo: () =>
							{
								Switch.Throw("0xC023");
								parent = "Fort";
								line("Mini2-200");
								new MethodCall(() => NPC.Clear(0));
								play();
							}, defeatDo: null, new EnemyType[]
							{
								EnemyType.Automaton.WithExtraHealth(4), // 1
								EnemyType.Android.WithExtraHealth(2), // 2
								EnemyType.SpecialOp.WithExtraHealth(3), // 3
								EnemyType.Android.WithExtraHealth(2), // 4
								EnemyType.Automaton.WithExtraHealth(4), // 5
							});
						play();
					});
				}
			}

			if (x == 14 && y == 3)
			{
				if (!Switch.Check("0xC024"))
				{
					new NPC(npcID: 1, x: 11, y: 9,
						script: null, spriteSet: NPC.Trooper);
					NPC.SetScript(id: 1, script: () =>
					{
						parent = "Fort";

						line("Mini3-100"); line("Mini3-110");
						line("Mini3-120"); line("Mini3-130");
						line("Mini3-140"); line("Mini3-150");
						line("Mini3-160"); line("Mini3-170");
						// Both outcomes throw 0xC024 and clear the trooper, so this fight happens
						// once whether it is won or lost; only the lines differ.
						new ScriptedBattle(music: 8, isEscapable: false,
							victoryDo: () =>
							{
								Switch.Throw("0xC024");
								parent = "Fort";
								line("Mini3-200");
								new MethodCall(() => NPC.Clear(1));
								line("Mini3-210"); line("Mini3-220");
								play();
							}, defeatDo: () =>
							{
								Switch.Throw("0xC024");

								parent = "Fort";
								line("Mini3-300"); line("Mini3-310");
								line("Mini3-320"); line("Mini3-330");
								line("Mini3-340");

								new MethodCall(() => NPC.Clear(1));

								play();
							}, new EnemyType[]
							{
								EnemyType.SpecialOp.WithExtraHealth(4), // 1
							});

						play();
					});
				}

				mimic(7, 5, "0x00E1", new EnemyType[]
				{
					EnemyType.Mimic, // 1
					EnemyType.Mimic // 2
				});

				return;
			}

			if (x == 14 && y == 6)
			{
				// Until 0xC025 is set, a trooper, five warriors and three gates fill the room;
				// only the trooper has a script.
				if (!Switch.Check("0xC025")) // haven't beat the guards yet
				{
					new NPC(npcID: 0, x: 10, y: 7, script: null,
						spriteSet: NPC.Trooper);
					new NPC(npcID: 1, x: 6, y: 3, script: null,
						spriteSet: NPC.Warrior);
					new NPC(npcID: 2, x: 13, y: 1, script: null,
						spriteSet: NPC.Warrior);
					new NPC(npcID: 3, x: 14, y: 3, script: null,
						spriteSet: NPC.Warrior);
					new NPC(npcID: 4, x: 9, y: 2, script: null,
						spriteSet: NPC.Warrior);
					new NPC(npcID: 5, x: 11, y: 4, script: null,
						spriteSet: NPC.Warrior);
					new NPC(npcID: 6, x: 7, y: 5, script: null,
						spriteSet: NPC.Gate);
					new NPC(npcID: 7, x: 10, y: 5, script: null,
						spriteSet: NPC.Gate);
					new NPC(npcID: 8, x: 13, y: 5, script: null,
						spriteSet: NPC.Gate);
					NPC.SetScript(id: 0, script: () =>
					{
						parent = "Fort";

						line("Jail100"); line("Jail110");
						new ScriptedBattle(music: 8, isEscapable: false,
							victoryDo: () =>
							{
								Switch.Throw("0xC025");
								parent = "Fort";

								// Victory clears all nine NPCs, then recreates ids 1 to 5 as
								// warriors along rows 6 and 7. These are cleared again after
								// Jail240, so they exist only during the victory dialogue.
								// SetArmor is added immediately.
								new MethodCall(() =>
								{
									NPC.Clear(0);
									NPC.Clear(1); NPC.Clear(2);
									NPC.Clear(3); NPC.Clear(4); NPC.Clear(5);
									NPC.Clear(6); NPC.Clear(7); NPC.Clear(8);

									new NPC(npcID: 1, x: 8, y: 6,
										script: null, spriteSet: NPC.Warrior);
									new NPC(npcID: 2, x: 9, y: 6,
										script: null, spriteSet: NPC.Warrior);
									new NPC(npcID: 3, x: 10, y: 7,
										script: null, spriteSet: NPC.Warrior);
									new NPC(npcID: 4, x: 11, y: 6,
										script: null, spriteSet: NPC.Warrior);
									new NPC(npcID: 5, x: 12, y: 6,
										script: null, spriteSet: NPC.Warrior);
								});

								line("Jail200"); line("Jail210"); line("Jail220");
								new SFX(Sound.Receive);
								Party.Inventory.AddNew(Item.Find("SetArmor"));
								line("Jail230"); line("Jail240");
								new MethodCall(() =>
								{
									NPC.Clear(1); NPC.Clear(2);
									NPC.Clear(3); NPC.Clear(4); NPC.Clear(5);
								});

								play();
							}, defeatDo: null, new EnemyType[]
							{
								EnemyType.SpecialOp.WithExtraHealth(3), // 1
								EnemyType.SpecialOp.WithExtraHealth(3), // 2
								EnemyType.SpecialOp.WithExtraHealth(3), // 3
								EnemyType.SpecialOp.WithExtraHealth(3), // 4
							});

						play();
					});
				}
			}

			if (x == 15 && y == 6)
			{
				mimic(7, 1, "0x00E2", new EnemyType[]
				{
					EnemyType.Mimic // 1
				});

				return;
			}

			if (x == 16 && y == 6)
			{
				mimic(4, 7, "0x00E3", new EnemyType[]
				{
					EnemyType.Mimic // 1
				});

				return;
			}

			if (x == 14 && y == 0)
			{
				mimic(11, 8, "0x00E4", new EnemyType[]
				{
					EnemyType.Mimic // 1
				});

				return;
			}

			if (x == 16 && y == 2)
			{
				mimic(6, 6, "0x00E5", new EnemyType[]
				{
					EnemyType.Mimic, // 1
					EnemyType.Mimic // 2
				});

				return;
			}

			if (x == 15 && y == 3)
			{
				if (!Switch.Check("0xC027"))
				{
					new NPC(npcID: 0, x: 3, y: 6,
						script: null, spriteSet: NPC.Trooper);
					NPC.SetScript(id: 0, script: () =>
					{
						parent = "Fort";
						line("Mini6-100");
						new ScriptedBattle(music: 8, isEscapable: false,
							victoryDo: () =>
							{
								Switch.Throw("0xC027");
								parent = "Fort";
								line("Mini6-200");
								new MethodCall(() => NPC.Clear(0));
								play();
							}, defeatDo: null, new EnemyType[]
							{
								EnemyType.Jellyfish.WithExtraHealth(5), // 1
								EnemyType.Automaton.WithExtraHealth(3), // 2
								EnemyType.SpecialOp.WithExtraHealth(3), // 3
								EnemyType.WarTomte.WithExtraHealth(5), // 4
								EnemyType.Jellyfire.WithExtraHealth(5), // 5
							});
						play();
					});
				}
			}

			if (x == 14 && y == 7)
			{
				if (!Switch.Check("0xC026"))
				{
					new NPC(npcID: 0, x: 7, y: 6,
						script: null, spriteSet: NPC.Trooper);
					NPC.SetScript(id: 0, script: () =>
					{
						parent = "Fort";
						line("Mini5-100"); line("Mini5-110"); line("Mini5-120");
						new ScriptedBattle(music: 8, isEscapable: false,
							victoryDo: () =>
							{
								Switch.Throw("0xC026");
								parent = "Fort";
								new MethodCall(() => NPC.Blink(0));
								line("Mini5-200");
								new MethodCall(() => NPC.Clear(0));
								line("Mini5-210"); line("Mini5-220");
								line("Mini5-230"); line("Mini5-240");
								line("Mini5-250");
								if (Party.Includes(Character.Ally))
								{
									line("Mini5-260"); line("Mini5-270");
								}
								play();
							}, defeatDo: null, new EnemyType[]
							{
								EnemyType.WarTomte.WithExtraHealth(5), // 1
								EnemyType.SpecialOp.WithExtraHealth(3), // 2
								EnemyType.Jellyfire.WithExtraHealth(5), //3
							});
						play();
					});
				}
			}

			if (x == 13 && y == 2)
			{
				new NPC(npcID: 0, x: 9, y: 3,
					script: null, spriteSet: NPC.Warrior);
				NPC.SetScript(id: 0, script: () =>
				{
					parent = "Fort";
					// The first talk gives an SMG and, while 0x00D3 is clear, two extra lines;
					// later talks play Hide500.
					if (!Switch.CheckAndThrow("0x00D1"))
					{
						line("Hide100"); line("Hide110"); line("Hide120");
						line("Hide130"); line("Hide140"); line("Hide150");
						new SFX(Sound.Receive);
						Party.Inventory.AddNew(Item.Find("SMG"));
						line("Hide160");

						if (!Switch.Check("0x00D3"))
						{
							line("Hide170"); line("Hide180");
						}
					}
					else
					{
						line("Hide500");
					}

					play();
				});
			}

			if (x == 15 && y == 4)
			{
				new NPC(npcID: 0, x: 9, y: 11, script: null,
					spriteSet: NPC.Sign);
				NPC.SetScript(id: 0, script: () =>
				{
					parent = "Fort";
					line("Sign100"); line("Sign110"); line("Sign120");
					play();
				});

				if (!Switch.Check("0x00D7"))
				{
					// Another unseen pickup, giving WoodenSword once.
					new NPC(npcID: 1, x: 6, y: 9, script: null,
						spriteSet: null);
					NPC.SetScript(id: 1, script: () =>
					{
						parent = "Fort";

						line("Dirt100");
						new SFX(Sound.Receive);
						line("Dirt110"); line("Dirt120"); line("Dirt130");
						NPC.Clear(1);
						Party.Inventory.AddNew(Item.Find("WoodenSword"));
						Switch.Throw("0x00D7");

						play();
					});
				}
			}

			if (x == 15 && y == 2)
			{
				if (!Switch.Check("0xCF08"))
				{
					new NPC(npcID: 0, x: 10, y: 7,
						script: null, spriteSet: NPC.Trooper);
					NPC.SetScript(id: 0, script: () =>
					{
						parent = "Fort";

						line("Boss100");
						line("Boss110");
						line("Boss120"); line("Boss130"); line("Boss140");
						line("Boss150"); line("Boss160"); line("Boss170");

						// Victory throws 0xCF08 and increments Game.Progress before it queues
						// lines; the trooper is cleared partway through the dialogue.
						new ScriptedBattle(music: 14, isEscapable: false,
							victoryDo: () =>
							{
								Switch.Throw("0xCF08");
								Game.Progress++;

								parent = "Fort";

								line("Boss500"); line("Boss510"); line("Boss520");

								new MethodCall(() => NPC.Clear(0));

								line("Boss530");
	
								play();
							}, defeatDo: null, new EnemyType[]
							{
								EnemyType.Automaton.WithExtraHealth(5), // 1
								EnemyType.Android.WithExtraHealth(3), // 2
								EnemyType.Boss10, // 3
								EnemyType.Android.WithExtraHealth(3), // 4
								EnemyType.Automaton.WithExtraHealth(5), // 5
							});

						play();
					});
				}
			}

			if (x == 14 && y == 1)
			{
				// Before 0x00D3, the uncle and two troopers stand here without scripts. After it,
				// a locked gate runs Scene.LockedGate until 0x00DF is set.
				if (!Switch.Check("0x00D3"))
				{
					new NPC(npcID: 0, x: 12, y: 6,
						script: null, spriteSet: NPC.Uncle);
					new NPC(npcID: 1, x: 11, y: 6,
						script: null, spriteSet: NPC.Trooper);
					new NPC(npcID: 2, x: 13, y: 6,
						script: null, spriteSet: NPC.Trooper);
				}
				else
				if (!Switch.Check("0x00DF")) // passed Ashendralen's couch, but unresolved Ish
				{
					new NPC(npcID: 0, x: 7, y: 5, script: Scene.LockedGate, spriteSet: NPC.Gate);
				}
			}

			if (x == 15 && y == 1)
			{
				mimic(2, 3, "0x00E6", new EnemyType[]
				{
					EnemyType.Mimic, // 1
					EnemyType.Mimic, // 2
					EnemyType.Mimic // 3
				});

				return;
			}

			// Area 5: Elsewhere

			if (x == 19 && y == 5) // Ashendralenland
			{
				new NPC(npcID: 0, x: 6, y: 3,
					script: null, spriteSet: NPC.Dragonkin);
				new NPC(npcID: 1, x: 9, y: 3,
					script: null, spriteSet: NPC.Dragonkin);
				new NPC(npcID: 2, x: 5, y: 8,
					script: null, spriteSet: NPC.Dragonkin);
				new NPC(npcID: 3, x: 10, y: 8,
					script: null, spriteSet: NPC.Dragonkin);
				// Four dragonkin, each with three states keyed on 0x00F0 and then 0xCF09. Scripts
				// 1 to 3 call play() and return in the first state, which has the same effect as
				// falling through to the final play().
				NPC.SetScript(id: 0, script: () =>
				{
					parent = "Grotto";

					if (!Switch.Check("0x00F0")) // TDS's chamber hasn't been found
					{
						line("C100"); line("C110");
					}
					else if (!Switch.Check("0xCF09"))
					{
						line("C200"); line("C210"); line("C220");
					}
					else
					{
						line("C300"); line("C310"); line("C320");
					}

					play();
				});

				NPC.SetScript(id: 1, script: () =>
				{
					parent = "Grotto";

					if (!Switch.Check("0x00F0"))
					{
						line("D100");
						
						play();

						return;
					}
					else if (!Switch.Check("0xCF09"))
					{
						line("D200"); line("D210"); line("D220");
					}
					else
					{
						line("D300"); line("D310"); line("D320");
						line("D330");
					}

					play();
				});

				NPC.SetScript(id: 2, script: () =>
				{
					parent = "Grotto";

					if (!Switch.Check("0x00F0"))
					{
						line("B100");

						play();

						return;
					}
					else if (!Switch.Check("0xCF09"))
					{
						line("B200");
					}
					else
					{
						line("B300"); line("B310"); line("B320");
					}

					play();
				});

				NPC.SetScript(id: 3, script: () =>
				{
					parent = "Grotto";

					if (!Switch.Check("0x00F0"))
					{
						line("A100");

						play();

						return;
					}
					else if (!Switch.Check("0xCF09"))
					{
						line("A200"); line("A210"); line("A220");
					}
					else
					{
						line("A300"); line("A310");
					}

					play();
				});

				// The rival stands here only once 0x00F0 is set and while 0xCF09 is still clear.
				if (Switch.Check("0x00F0") && !Switch.Check("0xCF09"))
				{
					new NPC(npcID: 4, x: 3, y: 4,
						script: null, spriteSet: NPC.Rival);
					NPC.SetScript(id: 4, script: () =>
					{
						parent = "Grotto";

						// The first talk is framed by Cue(18) and Cue(0); later talks repeat only
						// Rival140.
						if (!Switch.CheckAndThrow("0x00F1")) // hasn't asked/demanded yet
						{
							new Cue(18);
							line("Rival100"); line("Rival110"); line("Rival120");
							line("Rival130"); line("Rival140");
							new Cue(0);
						}
						else
						{
							line("Rival140");
						}

						play();
					});
				}

				// The reward giver is present once 0x00F0 and 0x0074 are both set. AmuletRebirth
				// is given whenever the party lacks one.
				if (Switch.Check("0x00F0") && Switch.Check("0x0074")) // TDS visited
				{
					new NPC(npcID: 5, x: 12, y: 10,
						script: null, spriteSet: NPC.Dragonkin);
					NPC.SetScript(id: 5, script: () =>
					{
						parent = "Grotto";

						if (!Party.Inventory.Contains(Item.Find("AmuletRebirth")))
						{
							Party.Inventory.AddNew(Item.Find("AmuletRebirth"));
							line("Reward100"); line("Reward110"); line("Reward120");
							line("Reward130");
							new SFX(Sound.Receive);
							line("Reward140"); line("Reward150"); line("Reward160");
						}
						else
						{
							line("Reward500"); line("Reward510"); line("Reward520");
						}

						play();
					});
				}

				if (Switch.Check("0xCF09")) // Ashendralenland has no Royal King
				{
					new NPC(npcID: 6, x: 11, y: 4,
						script: null, spriteSet: NPC.Dragonkin);
					new NPC(npcID: 7, x: 12, y: 4,
						script: null, spriteSet: NPC.Uncle);
					NPC.SetScript(id: 6, script: () =>
					{
						parent = "Grotto";

						line("Guard100");
						line("Guard110");

						play();
					});
					NPC.SetScript(id: 7, script: () =>
					{
						parent = "Grotto";

						line("King100"); line("King110");
						line("King120");

						play();
					});
				}
			}

			if (x == 18 && y == 5) // Ashendralen's chamber
			{
				// NPC 0 and NPC 8 share TalkToEmperor on neighbouring tiles, with NPC 0 centred.
				new NPC(npcID: 0, x: 7, y: 4,
					script: Scene.TalkToEmperor, spriteSet: NPC.Dragonkin);
				NPC.Center(0);
				new NPC(npcID: 8, x: 8, y: 4,
					script: Scene.TalkToEmperor);
				new NPC(npcID: 1, x: 5, y: 6,
					script: null, spriteSet: NPC.Dragonkin);
				new NPC(npcID: 2, x: 10, y: 6,
					script: null, spriteSet: NPC.Dragonkin);
				new NPC(npcID: 3, x: 5, y: 8,
					script: null, spriteSet: NPC.Dragonkin);
				new NPC(npcID: 4, x: 10, y: 8,
					script: null, spriteSet: NPC.Dragonkin);
				NPC.SetScript(id: 1, script: () =>
				{
					parent = "Grotto";

					if (!Switch.Check("0x00F0")) // TDS's chamber hasn't been found
					{
						line("G100"); line("G110");
					}
					else if (!Switch.Check("0xCF09"))
					{
						line("G200");
					}
					else
					{
						line("G300");
					}

					play();
				});

				NPC.SetScript(id: 2, script: () =>
				{
					parent = "Grotto";
					
					if (!Switch.Check("0x00F0"))
					{
						line("H100");
					}
					else if (!Switch.Check("0xCF09"))
					{
						line("H200");
					}
					else
					{
						line("H300");
					}

					play();
				});

				NPC.SetScript(id: 3, script: () =>
				{
					parent = "Grotto";

					if (!Switch.Check("0x00F0"))
					{
						line("F100"); line("F110");
					}
					else if (!Switch.Check("0xCF09"))
					{
						line("F200"); line("F210");
					}
					else
					{
						line("F300"); line("F310");
					}

					play();
				});

				NPC.SetScript(id: 4, script: () =>
				{
					parent = "Grotto";

					if (!Switch.Check("0x00F0"))
					{
						line("E100"); line("E110");
					}
					else if (!Switch.Check("0xCF09"))
					{
						line("E200"); line("E210");
					}
					else
					{
						line("E300"); line("E310");
						line("E320"); line("E330");
					}

					play();
				});

				if (Switch.Check("0xCF09")) // Ashendralenland has no Royal King
				{
					new NPC(npcID: 5, x: 7, y: 10, script: null,
						spriteSet: NPC.Hero);
					NPC.SetScript(id: 5, script: () =>
					{
						parent = "Grotto";

						line("Fan100"); line("Fan110"); line("Fan120");
						// A one-time bonus through 0xB01A: the hero's MaxHP stat goes up by 1 and
						// GetChiefBoost(1) is called, both immediately.
						if (!Switch.CheckAndThrow("0xB01A")) // first time here
						{
							Character.Hero.Stats.MaxHP += 1;
							Location.GetChiefBoost(1);
							line("Fan130");
							new Cue(12);
							line("Fan140"); line("Fan150");
						}

						play();
					});
				}
			}

			if (x == 19 && y == 4)
			{
				new NPC(npcID: 0, x: 7, y: 4, script: null,
					spriteSet: NPC.Dragonkin);
				NPC.SetScript(id: 0, script: () =>
				{
					parent = "Grotto";

					line("Guide100"); line("Guide110");

					play();
				});
			}

			if (x == 21 && y == 5)
			{
				new NPC(npcID: 0, x: 11, y: 7, script: null,
					spriteSet: NPC.Dragonkin);
				NPC.SetScript(id: 0, script: () =>
				{
					parent = "Grotto";

					line("Armor100"); line("Armor110");
					line("Armor120");
					line("Armor130");
					line("Armor140");
					line("Armor150");
					line("Armor160");
					line("Armor170");

					play();
				});
			}

			if (x == 19 && y == 3)
			{
				mimic(6, 5, "0x00FA", new EnemyType[]
				{
					EnemyType.Mimic // 1
				});

				return;
			}

			if (x == 23 && y == 1)
			{
				mimic(6, 7, "0x00FB", new EnemyType[]
				{
					EnemyType.Mimic // 1
				});

				return;
			}

			if (x == 23 && y == 2)
			{
				// A single encounter using the numbered overload, with leading number 1.
				miniBoss(1, 12, 8, "0xC028", new EnemyType[]
				{
					EnemyType.GoldSlimeX, // 1
				});

				return;
			}

			if (x == 20 && y == 0)
			{
				mimic(12, 10, "0x00FC", new EnemyType[]
				{
					EnemyType.Mimic, // 1
					EnemyType.Mimic // 2
				});

				return;
			}

			if (x == 20 && y == 1)
			{
				mimic(3, 3, "0x00FD", new EnemyType[]
				{
					EnemyType.Mimic, // 1
					EnemyType.Mimic // 2
				});

				return;
			}

			if (x == 19 && y == 0)
			{
				miniBoss(x: 12, y: 6, "0xC029", new EnemyType[]
				{
					EnemyType.Seraph.WithExtraHealth(3), // 1
					EnemyType.Seraph.WithExtraHealth(3), // 2
					EnemyType.Seraph.WithExtraHealth(3), // 3
					EnemyType.Seraph.WithExtraHealth(3), // 4
					EnemyType.Seraph.WithExtraHealth(3), // 5
				});

				return;
			}

			if (x == 20 && y == 2)
			{
				new NPC(npcID: 0, x: 7, y: 7, script: null,
					spriteSet: NPC.Dragonkin);
				NPC.SetScript(id: 0, script: () =>
				{
					parent = "Grotto";

					line("Temple100"); line("Temple110"); line("Temple120");
					line("Temple130"); line("Temple140");

					play();
				});
			}

			if (x == 18 && y == 2)
			{
				if (Switch.Check("0xCF09")) // Ashendralenland has no Royal King
				{
					new NPC(npcID: 0, x: 10, y: 5, script: null,
						spriteSet: NPC.Dragonkin);
					NPC.SetScript(id: 0, script: () =>
					{
						parent = "Grotto";

						line("Gone100");
						if (!Switch.CheckAndThrow("0x00F2"))
						{
							line("Gone110");
							new SFX(Sound.Receive);
							Party.Inventory.AddNew(
								Item.Find("RestoreStaff"));
							line("Gone120");
						}
						line("Gone130");

						play();
					});
				}
			}

			// Area 6: Final

			if (x == 17 && y == 22)
			{
				// Final hub. It has four NPCs, three of them staged by 0x0101, 0xCF0A and
				// Game.SaveSlot.Complete.
				new NPC(npcID: 0, x: 13, y: 6, script: null,
					spriteSet: NPC.Warrior);
				new NPC(npcID: 1, x: 5, y: 5, script: null,
					spriteSet: NPC.Dragonkin);
				new NPC(npcID: 2, x: 9, y: 7, script: null,
					spriteSet: NPC.Warrior);
				new NPC(npcID: 3, x: 2, y: 6, script: null,
					spriteSet: NPC.Dragonkin);
				NPC.SetScript(id: 0, script: () => // healer
				{
					parent = "Final";

					// Only members below MaxHP are healed and revived, unlike the NPC 6 heal in
					// sector (21,21), which resets every non-null member. The heal lines play only
					// if at least one member changed.
					bool healed = false;

					foreach (Character c in Party.Members)
					{
						if (c != null && c.HP < c.MaxHP)
						{
							c.HP = c.MaxHP;
							c.IsDefeated = false;
							healed = true;
						}
					}

					if (healed)
					{
						line("Heal100"); new SFX(Sound.Receive);
						line("Heal110");
					}
					line("Heal120");
					if (Switch.Check("0xCF0A"))
					{
						line("Heal130");
					}

					play();
				});
				NPC.SetScript(id: 2, script: () => // hotline
				{
					parent = "Final";

					if (!Switch.Check("0xCF0A")) // battle before boss hasn't occurred
					{
						line("Hold100"); line("Hold110");
						line("Hold120");
					}
					else if (!Game.SaveSlot.Complete) // T/D/S unreached
					{
						line("Hold200");
						line("Hold210");
					}
					else
					{
						line("Hold300"); line("Hold310");
					}

					play();
				});
				NPC.SetScript(id: 1, script: () => // Vice Captain
				{
					parent = "Final";

					if (!Switch.Check("0x0101")) // passphrase not yet collected
					{
						line("Vanguard100"); line("Vanguard110");
						line("Vanguard120");
					}
					else if (!Switch.Check("0xCF0A")) // battle before boss hasn't occurred
					{
						line("Vanguard200"); line("Vanguard210");
					}
					else if (!Game.SaveSlot.Complete) // T/D/S unreached
					{
						line("Vanguard300"); line("Vanguard310");
					}
					else
					{
						line("Vanguard400"); line("Vanguard410");
					}

					play();
				});
				NPC.SetScript(id: 3, script: () => // storekeeper
				{
					parent = "Final";

					if (!Game.SaveSlot.Complete) // T/D/S unreached
					{
						line("Store100");
					}
					else
					{
						line("Store200");
					}

					// The markup is written on every talk, 0.5 with a Voucher and 1.0 without, so
					// dropping the Voucher restores full price at the next visit. The shop is
					// entered through a MethodCall after the greeting line.
					if (Party.Inventory.Contains(Item.Find("Voucher")))
					{
						Location.FinalShop.ShopMarkup = 0.5f;
					}
					else
					{
						Location.FinalShop.ShopMarkup = 1.0f;
					}

					new MethodCall(() =>
					{
						new VisitLocation(Location.FinalShop).Enter();
					});

					play();
				});
			}

			if (x == 17 && y == 20)
			{
				new NPC(npcID: 0, x: 10, y: 5, script: null,
					spriteSet: NPC.Warrior);
				new NPC(npcID: 1, x: 4, y: 8, script: null,
					spriteSet: NPC.Warrior);
				new NPC(npcID: 2, x: 6, y: 4, script: null,
					spriteSet: NPC.Dragonkin);
				new NPC(npcID: 3, x: 9, y: 9, script: null,
					spriteSet: NPC.Dragonkin);
				NPC.SetScript(id: 0, script: () =>
				{
					parent = "Final";

					if (!Switch.Check("0xCF0A")) // battle before boss hasn't occurred
					{
						line("HallC100"); line("HallC110");
					}
					else if (!Game.SaveSlot.Complete) // T/D/S unreached
					{
						line("HallC200"); line("HallC210");
					}
					else
					{
						line("HallC300"); line("HallC310");
					}

					play();
				});
				NPC.SetScript(id: 1, script: () =>
				{
					parent = "Final";

					if (!Switch.Check("0xCF0A")) // battle before boss hasn't occurred
					{
						line("HallB100"); line("HallB110");
						line("HallB120");
					}
					else if (!Game.SaveSlot.Complete) // T/D/S unreached
					{
						line("HallB200"); line("HallB210");
					}
					else
					{
						line("HallB300"); line("HallB310");
						line("HallB320");
					}

					play();
				});
				NPC.SetScript(id: 3, script: () =>
				{
					parent = "Final";

					if (!Switch.Check("0xCF0A")) // battle before boss hasn't occurred
					{
						line("HallA100"); line("HallA110");
					}
					else if (!Game.SaveSlot.Complete) // T/D/S unreached
					{
						line("HallA200"); line("HallA210");
					}
					else
					{
						line("HallA300"); line("HallA310");
					}

					play();
				});
				NPC.SetScript(id: 2, script: () =>
				{
					parent = "Final";

					if (!Switch.Check("0xCF0A")) // battle before boss hasn't occurred
					{
						line("HallD100"); line("HallD110");
						// Two extra lines show while neither panel switch, 0x0103 or 0x0107, is
						// set.
						if (!Switch.Check("0x0103") && !Switch.Check("0x0107"))
						{
							line("HallD120"); line("HallD130");
						}
					}
					else if (!Game.SaveSlot.Complete) // T/D/S unreached
					{
						line("HallD200"); line("HallD210");
						line("HallD220");
					}
					else
					{
						line("HallD300"); line("HallD310");
					}

					play();
				});
			}

			if (x == 18 && y == 21) // prevent backtracking
			{
				// Both gates share guardScript and are created on every entry.
				System.Action guardScript = () =>
				{
					parent = "Final";

					if (Party.Includes(Character.Ally))
					{
						line("Pool100"); line("Pool110"); line("Pool120");
						line("Pool130"); line("Pool140"); line("Pool150");
					}
					else
					{
						line("Pool200");
					}

					play();
				};

				new NPC(npcID: 0, x: 7, y: 5, script: guardScript, spriteSet: NPC.Gate);
				new NPC(npcID: 1, x: 8, y: 5, script: guardScript, spriteSet: NPC.Gate);
			}

			if (x == 17 && y == 18)
			{
				// flipSwitch only queues lines and a sound; each panel's script throws its own
				// switch after calling it.
				System.Action flipSwitch = () =>
				{
					parent = "Final";

					line("First100");

					new SFX(27);

					line("First110"); line("First120"); line("First130");
					line("First140");

					play();
				};
				new NPC(npcID: 0, x: 4, y: 5, script: null,
					spriteSet: NPC.Panel);
				new NPC(npcID: 1, x: 11, y: 5, script: null,
					spriteSet: NPC.Panel);
				NPC.SetScript(id: 0, script: () =>
				{
					parent = "Final";

					// Panel trace. A first press on panel 0 with both switches clear queues
					// flipSwitch and sets 0x0103. Pressing panel 1 next finds 0x0107 clear and
					// 0x0103 set, and starts PenultimateBoss. Pressing a panel whose switch is
					// already set gives Other100 before 0xCF0A and NoMore100 after it.
					if (!Switch.Check("0x0103")) // hasn't been activated
					{
						if (Switch.Check("0x0107")) // both sides are up
						{
							Scene.PenultimateBoss();
						}
						else
						{
							flipSwitch();
							Switch.Throw("0x0103");
						}
					}
					else if (!Switch.Check("0xCF0A")) // two down but no boss
					{
						line("Other100");
					}
					else // finished
					{
						line("NoMore100");
					}

					play();
				});
				NPC.SetScript(id: 1, script: () =>
				{
					parent = "Final";

					if (!Switch.Check("0x0107")) // hasn't been activated
					{
						if (Switch.Check("0x0103")) // both sides are up
						{
							Scene.PenultimateBoss();
						}
						else
						{
							flipSwitch();
							Switch.Throw("0x0107");
						}
					}
					else if (!Switch.Check("0xCF0A")) // two down but no boss
					{
						line("Other100");
					}
					else // finished
					{
						line("NoMore100");
					}

					play();
				});

				// Before 0xCF0A, two gates at (7,1) and (8,1) block the way with aboutToBoss.
				// After it, if Character.Rival is in the party, Character.Ally waits on the side
				// chosen by 0x010A.
				if (!Switch.Check("0xCF0A"))
				{
					System.Action aboutToBoss = () =>
					{
						parent = "Final";

						line("NotYet100");
						line("NotYet110");

						play();
					};
					new NPC(npcID: 2, x: 7, y: 1, script: aboutToBoss,
						spriteSet: NPC.Gate);
					new NPC(npcID: 3, x: 8, y: 1, script: aboutToBoss,
						spriteSet: NPC.Gate);
				}
				else // ally press both panels
				if (Party.Includes(Character.Rival))
				{
					if (Switch.Check("0x010A")) // Ally visited S&A
					{
						new NPC(npcID: 2, x: 3, y: 6, script: Scene.AllyWaits,
							spriteSet: NPC.Ally);
					}
					else
					{
						new NPC(npcID: 2, x: 12, y: 6, script: Scene.AllyWaits,
							spriteSet: NPC.Ally);
					}
				}
			}

			if (x == 19 && y == 20)
			{
				if (!Switch.Check("0x002D"))
				{
					new NPC(npcID: 0, x: 7, y: 6,
						script: null, spriteSet: NPC.Trooper);
					NPC.SetScript(id: 0, script: () =>
					{
						parent = "Final";

						line("Cache100");

						// victoryDo here clears the trooper and sets 0x002D without queuing lines
						// or calling play().
						new ScriptedBattle(music: 14, isEscapable: false,
							victoryDo: () =>
							{
								NPC.Clear(0);
								Switch.Throw("0x002D");
							}, defeatDo: null, new EnemyType[]
							{
								EnemyType.Renegade.WithExtraHealth(2), // 1
								EnemyType.Ranger.WithExtraHealth(2), // 2
								EnemyType.Tank.WithExtraHealth(5), // 3
								EnemyType.Ranger.WithExtraHealth(2), // 4
								EnemyType.Renegade.WithExtraHealth(2), // 5
							});

						play();
					});
				}
			}

			if (x == 17 && y == 14)
			{
				// in a script, the player can retry this fight as
				// much as they want. This is more of a visual aid.
				if (Party.Includes(Character.Rival) && !Game.SaveSlot.Complete)
				{
					// Present only with Character.Rival in the party and the save not yet
					// complete; NPC 0 and NPC 1 share ZombieNecru.
					new NPC(npcID: 0, x: 7, y: 4,
						script: Scene.ZombieNecru, spriteSet: NPC.General);
					NPC.Center(0);

					new NPC(npcID: 1, x: 8, y: 4,
						script: Scene.ZombieNecru);
				}
			}

			if (x == 17 && y == 13)
			{
				// Omnis is centred on NPC 0, which has no script; the two talk spots at (7,5) and
				// (8,5) start FinalBattle.
				new NPC(npcID: 0, x: 7, y: 3, script: null,
					spriteSet: NPC.Omnis);
				NPC.Center(0);

				new NPC(npcID: 1, x: 7, y: 5, script: Scene.FinalBattle);
				new NPC(npcID: 2, x: 8, y: 5, script: Scene.FinalBattle);
			}

			if (x == 15 && y == 16)
			{
				// Graveyard. Tombs 0, 4 and 5 are always present, while tombs 1, 2, 3 and 6 depend
				// on their switches; every tomb opens with Tomb100 and Tomb110.
				new NPC(npcID: 0, x: 4, y: 5, script: null,
					spriteSet: NPC.Grave);
				NPC.SetScript(id: 0, script: () =>
				{
					parent = "Misc";

					line("Tomb100"); line("Tomb110");
					line("TombA100"); line("TombA110");

					play();
				});

				if (Switch.Check("0x004E")) // fought a stranger here
				{
					new NPC(npcID: 1, x: 6, y: 5, script: null,
						spriteSet: NPC.Grave);
					NPC.SetScript(id: 1, script: () =>
					{
						parent = "Misc";

						line("Tomb100"); line("Tomb110");

						line("TombB100"); line("TombB110");

						// SoulGem is given once, through 0x0054.
						if (!Switch.CheckAndThrow("0x0054"))
						{
							line("TombB120"); new SFX(Sound.Receive);
							Party.Inventory.AddNew(Item.Find("SoulGem"));
							line("TombB130");
						}

						play();
					});
				}

				if (Switch.Check("0x0050")) // met, Ally
				{
					new NPC(npcID: 2, x: 9, y: 4, script: null,
						spriteSet: NPC.Grave);
					NPC.SetScript(id: 2, script: () =>
					{
						parent = "Misc";

						line("Tomb100"); line("Tomb110");
						line("TombC100");
						if (Party.Includes(Character.Girl))
						{
							line("TombC110");
						}

						play();
					});
				}

				if (Switch.Check("0xCF0A")) // final battle has occurred
				{
					new NPC(npcID: 3, x: 12, y: 8, script: null,
						spriteSet: NPC.Grave);
					NPC.SetScript(id: 3, script: () =>
					{
						parent = "Misc";
						line("Tomb100"); line("Tomb110");
						line("TombD100");
						if (Party.Includes(Character.Ally))
						{
							line("TombD110");
						}

						line("TombD120");

						play();
					});
				}

				new NPC(npcID: 4, x: 10, y: 10, script: null,
					spriteSet: NPC.Grave);
				NPC.SetScript(id: 4, script: () =>
				{
					parent = "Misc";

					line("Tomb100"); line("Tomb110");
					line("TombE100"); line("TombE110");

					play();
				});

				new NPC(npcID: 5, x: 13, y: 3, script: null,
					spriteSet: NPC.Grave);
				NPC.SetScript(id: 5, script: () =>
				{
					parent = "Misc";

					line("Tomb100"); line("Tomb110");
					line("TombG100");
					if (!Switch.Check("0x010C")) // haven't seen T/D/S on the Ferry
					{
						line("TombG110a");
						if (Party.Includes(Character.Girl))
						{
							line("TombG120");
							if (!Switch.Check("0x004E")) // never beat stranger
							{
								line("TombG130a");
							}
							else
							{
								line("TombG130b");
							}

							line("TombG140");
						}
					}
					else // T/D/S was on the Ferry
					{
						line("TombG110b");
					}

					play();
				});

				if (Switch.Check("0x010D")) // dozens of hearts (TDSistory2)
				{
					new NPC(npcID: 6, x: 3, y: 9, script: null,
						spriteSet: NPC.Grave);
					NPC.SetScript(id: 6, script: () =>
					{
						parent = "Misc";

						line("Tomb100"); line("Tomb110");
						line("TombF100"); line("TombF110");
						line("TombF120");

						play();
					});
				}

				// party leader power selector after ending
				if (Game.SaveSlot.Complete && !Switch.Check("0x011F"))
				{
					// The swap NPC shows whichever of Ally and Rival is not in the party and runs
					// Scene.RivalSwap; with neither in the party, nothing is placed.
					if (Party.Includes(Character.Ally))
					{
						new NPC(npcID: 7, x: 4, y: 9,
							script: Scene.RivalSwap,
							spriteSet: NPC.Rival);
					}
					else if (Party.Includes(Character.Rival))
					{
						new NPC(npcID: 7, x: 4, y: 9,
							script: Scene.RivalSwap,
							spriteSet: NPC.Ally);
					}
				}
			}

			if (x == 6 && y == 17)
			{
				if (!Switch.Check("0xC001"))
				{
					new NPC(npcID: 0, x: 4, y: 4, script: null,
						spriteSet: NPC.Warrior);
					NPC.SetScript(id: 0, script: () =>
					{
						parent = "Misc";

						line("CaveBanditA10"); line("CaveBanditA20");
						line("CaveBanditA30");

						// This script calls Script.Play() where the others call play().
						new ScriptedBattle(music: 8, isEscapable: false,
							victoryDo: () =>
							{
								Switch.Throw("0xC001");
								line("CaveBanditB10"); line("CaveBanditB20");
								new MethodCall(() => NPC.Clear(0));
								Script.Play();
							}, defeatDo: null, new EnemyType[]
							{
								EnemyType.Brigand.WithExtraHealth(3) // 1
							});

						Script.Play();
					});
				}
			}

			if (x == 12 && y == 10)
			{
				new NPC(npcID: 0, x: 12, y: 2, script: null,
					spriteSet: NPC.Warrior);
				NPC.SetScript(id: 0, script: () =>
				{
					parent = "Misc";

					if (!Switch.Check("0x0088")) // haven't stormed the castle
					{
						line("FortB100"); line("FortB110"); line("FortB130");
						line("FortB140"); line("FortB160"); line("FortB170");
						line("FortB180");
					}
					else if (!Switch.Check("0x009B")) // haven't got the Visible Scroll
					{
						line("FortB200"); line("FortB210");
					}
					else
					{
						line("FortB300"); line("FortB310");
					}

					play();
				});

				new NPC(npcID: 1, x: 6, y: 6, script: null,
					spriteSet: NPC.Warrior);
				NPC.SetScript(id: 1, script: () =>
				{
					parent = "Misc";

					line("FortD100");
					if (!Switch.Check("0x0088")) // haven't stormed the castle
					{
						line("FortD110"); line("FortD120"); line("FortD130");
						line("FortD140");
					}
					else if (!Switch.Check("0x009B")) // haven't got the Visible Scroll
					{
						line("FortD200");
					}
					else
					{
						line("FortD300"); line("FortD310");
					}

					play();
				});
			}

			if (x == 12 && y == 11)
			{
				new NPC(npcID: 0, x: 12, y: 9, script: null,
					spriteSet: NPC.Warrior);
				NPC.SetScript(id: 0, script: () =>
				{
					parent = "Misc";

					if (!Switch.Check("0x0088")) // haven't stormed the castle
					{
						line("FortA100"); line("FortA120");
					}
					else if (!Switch.Check("0x009B")) // haven't got the Visible Scroll
					{
						line("FortA200"); line("FortA210");
					}
					else
					{
						line("FortA100"); line("FortA300");
					}

					play();
				});

				new NPC(npcID: 1, x: 3, y: 2, script: null,
					spriteSet: NPC.Warrior);
				NPC.SetScript(id: 1, script: () =>
				{
					parent = "Misc";

					if (!Switch.Check("0x0088")) // haven't stormed the castle
					{
						line("FortC100"); line("FortC110"); line("FortC120");
						line("FortC130"); line("FortC140");
					}
					else if (!Switch.Check("0x009B")) // haven't got the Visible Scroll
					{
						line("FortC200"); line("FortC210"); line("FortC220");
						line("FortC230");
					}
					else
					{
						line("FortC300");
					}

					play();
				});
			}

			if (x == 0 && y == 18)
			{
				new NPC(npcID: 1, x: 8, y: 4, script: null,
					spriteSet: NPC.Warrior);
				NPC.SetScript(id: 1, script: () =>
				{
					parent = "Ship";

					line("NPCa100");

					play();
				});
			}

			if (x == 1 && y == 18)
			{
				// All three NPCs share Scene.BattleOnTheBoat, the middle one with the Ally sprite,
				// so any of them starts it.
				new NPC(npcID: 0, x: 10, y: 4, script: Scene.BattleOnTheBoat,
					spriteSet: NPC.Trooper);
				new NPC(npcID: 1, x: 11, y: 4, script: Scene.BattleOnTheBoat,
					spriteSet: NPC.Ally);
				new NPC(npcID: 2, x: 12, y: 4, script: Scene.BattleOnTheBoat,
					spriteSet: NPC.Trooper);
				new NPC(npcID: 3, x: 6, y: 3, script: null,
					spriteSet: NPC.Warrior);
				NPC.SetScript(id: 3, script: () =>
				{
					parent = "Ship";

					line("NPCb100"); line("NPCb110"); line("NPCb120");

					play();
				});
			}

			if (x == 7 && y == 14) // Washed Up
			{
				// Beach warrior. Without Translator he repeats two lines. With it, he gives
				// LoveLetter, sets 0x0070 and leaves at the end.
				if (!Switch.Check("0x0070"))
				{
					new NPC(npcID: 0, x: 10, y: 6,
						script: null, spriteSet: NPC.Warrior);
					NPC.SetScript(id: 0, script: () =>
					{
						parent = "Misc";

						if (!Party.Inventory.Contains(Item.Find("Translator")))
						{
							line("Beach500"); line("Beach510");
						}
						else
						{
							Party.Inventory.AddNew(
								Item.Find("LoveLetter"));
							Switch.Throw("0x0070");

							line("Beach110"); line("Beach120");
							line("Beach140"); line("Beach150");
							line("Beach160");
							new SFX(Sound.Receive);
							line("Beach165"); line("Beach170");
							new MethodCall(() => NPC.Clear(0));
						}
						play();
					});
				}
			}

			if (x == 20 && y == 5) // Hopelessness
			{
				new NPC(npcID: 0, x: 10, y: 10, script: null,
					spriteSet: NPC.Sign);
				NPC.SetScript(id: 0, script: () =>
				{
					parent = "Misc";

					line("ShipSign100"); line("ShipSign110");

					play();
				});
			}

			// Ship spirit. Before 0x0089 it has only early lines. After it, the dialogue ends in a
			// battle whose victory drops every NumberSequence immediately and defers clearing the
			// spirit and setting 0xC01A to a MethodCall.
			if (x == 20 && y == 7)
			{
				if (!Switch.Check("0xC01A"))
				{
					new NPC(npcID: 0, x: 9, y: 6,
						script: null, spriteSet: NPC.Spirit);
					NPC.SetScript(id: 0, script: () =>
					{
						parent = "Misc";

						if (!Switch.Check("0x0089")) // haven't met T/C/S here
						{
							line("ShipEarly100"); line("ShipEarly110");
						}
						else
						{
							line("Ship100"); line("Ship110"); line("Ship120");
							line("Ship150");
							line("Ship160");
							line("Ship170");
							if (Party.Includes(Character.Ally))
							{
								line("Ship180");
							}

							line("Ship190"); line("Ship200");
							line("Ship210");

							new ScriptedBattle(music: 14, isEscapable: false,
								victoryDo: () =>
								{
									line("Ship500"); line("Ship510"); line("Ship520");
									line("Ship530"); line("Ship540");
									new MethodCall(() => NPC.Blink(0));
									line("Ship550"); line("Ship560"); line("Ship570");
									new MethodCall(() =>
									{
										NPC.Clear(0);
										Switch.Throw("0xC01A");
									});

									Party.Inventory.DropAll(Item.Find("NumberSequence"));

									line("Ship580");

									play();
								}, defeatDo: null, new EnemyType[]
								{
									EnemyType.Iceweed.Invariable(), // 1
									EnemyType.IceBoss, // 2
									EnemyType.Iceweed.Invariable()  // 3
								});
						}
						play();
					});
				}
			}

			// Area 7: Supplemental

			// Hopeless Bridge
			if (x == 17 && y == 4)
			{
				new NPC(npcID: 0, x: 6, y: 5, script: null,
					spriteSet: NPC.Warrior);
				NPC.SetScript(id: 0, script: () =>
				{
					parent = "Misc";

					line("Bridge100");
					line("Bridge120");

					play();
				});
			}

			// From here on, the sectors form one if/else-if chain, so at most one of these blocks
			// runs per call.
			if (x == 23 && y == 7) // Cave of the Cursed Shadow
			{
				if (!Switch.Check("0x00A7"))
				{
					new NPC(npcID: 0, x: 5, y: 6, script: null, spriteSet: null);
					NPC.SetScript(id: 0, script: () =>
					{
						parent = "Misc";

						// Unseen pickup: it clears itself, sets 0x00A7 and adds Kukri immediately,
						// then queues the lines.
						NPC.Clear(0);
						Switch.Throw("0x00A7");
						Party.Inventory.AddNew(Item.Find("Kukri"));
						
						line("SnowBury100");
						if (Party.Includes(Character.Ally))
						{
							line("SnowBury110");
						}

						line("SnowBury120");
						line("SnowBury130");
						line("SnowBury140");
						line("SnowBury150");
						new SFX(Sound.Receive); line("SnowBury160");

						play();
					});
				}
			}
			else
			if (x == 18 && y == 11) // Rehabilitating CAOCS
			{
				new NPC(npcID: 0, x: 6, y: 10, script: null,
					spriteSet: NPC.Warrior);
				NPC.SetScript(id: 0, script: () =>
				{
					parent = "Misc";

					line("Oasis100"); line("Oasis110"); line("Oasis120");

					// TokenCON is given once, through 0x00AA; the three opening lines play every
					// time.
					if (!Switch.CheckAndThrow("0x00AA"))
					{
						line("Oasis130");

						Party.Inventory.AddNew(Item.Find("TokenCON"));

						new SFX(Sound.Receive);
						line("Oasis140");
					}

					play();
				});
			}
			else
			if (x == 12 && y == 21) // Romance at Soldierlab
			{
				new NPC(npcID: 0, x: 10, y: 9, script: null,
					spriteSet: NPC.Boyfriend);
				NPC.SetScript(id: 0, script: () =>
				{
					parent = "Misc";

					if (!Switch.Check("0x00AC")) // haven't fallen for him yet
					{
						if (!Party.Inventory.Contains(Item.Find("OreX1")) &&
							!Party.Inventory.Contains(Item.Find("OreX2")))
						{
							line("LookAlike100");
							line("LookAlike110"); line("LookAlike120");
							line("LookAlike130"); line("LookAlike140");
							line("LookAlike150"); line("LookAlike160");
							new SFX(Sound.Receive);
							Party.Inventory.AddNew(Item.Find("OreX1"));
							line("LookAlike170");
							if (Party.Includes(Character.Ally))
							{
								line("LookAlike180a");
							}
							else
							{
								line("LookAlike180b");
							}
							line("LookAlike190"); line("LookAlike200");
							line("LookAlike210"); line("LookAlike220");
						}
						else
						if (Party.Inventory.Contains(Item.Find("OreX2")))
						{
							Switch.Throw("0x00AC"); // fell for him
							Party.Inventory.DropAll(Item.Find("OreX2"));
							line("LookAlike400"); line("LookAlike410");
							line("LookAlike420"); line("LookAlike430");
							line("LookAlike440"); line("LookAlike450");
							new SFX(Sound.Receive);
							Party.Inventory.AddNew(Item.Find("Ore5"));
							Party.Inventory.AddNew(Item.Find("TokenHP"));
							Party.Inventory.AddNew(Item.Find("TokenHP"));
							Party.Inventory.AddNew(Item.Find("TokenHP"));
							line("LookAlike460");
						}
						else
						{
							line("LookAlike300");
							line("LookAlike310");
						}
					}
					else // already fell for him
					{
						line("LookAlike500"); line("LookAlike510"); line("LookAlike520");
					}

					play();
				});

				// Been There Before
				new NPC(npcID: 1, x: 6, y: 6, script: null, spriteSet: null);
				// Gives Ore3 whenever none is held; once one is held, the script queues nothing
				// and skips play().
				NPC.SetScript(id: 1, script: () =>
				{
					parent = "Misc";

					if (!Party.Inventory.Contains(Item.Find("Ore3")))
					{
						Party.Inventory.AddNew(Item.Find("Ore3"));
						new SFX(Sound.Receive);
						line("Ore100"); line("Ore110");

						play();
					}
				});
			}
			else
			if (x == 16 && y == 14) // Golden Road
			{
				new NPC(npcID: 0, x: 8, y: 4, script: null,
					spriteSet: NPC.Hermit);
				NPC.SetScript(id: 0, script: () =>
				{
					parent = "Misc";

					// A staged quest kept in switches 0xB050 to 0xB058; 0xB05A to 0xB05D mark
					// confirmations and are only read in this method. Each paid stage compares
					// Party.Money with its fee (1000, 5000, 12000, 32000) and takes it only on
					// success: with 3000 money at the 5000 stage, GuideX100 and GuideX120 play and
					// nothing changes. Each intro stage uses CheckAndThrow, so it plays once
					// before its payment stage.
					if (!Switch.Check("0xB050")) // haven't completed Task 1 stage 1
					{
						Switch.Throw("0xB050");
						line("GuideA100");
						line("GuideA110"); line("GuideA120");
						if (Party.Includes(Character.Ally))
						{
							line("GuideA140");
						}

						line("GuideA170"); line("GuideA180"); line("GuideA190");
						line("GuideA200"); line("GuideA210"); line("GuideA220");
					}
					else // completed Task 1 stage 1, but not stage 2
					if (!Switch.Check("0xB051"))
					{
						if (Party.Money >= 1000)
						{
							Party.Money -= 1000;
							Switch.Throw("0xB051");

							line("GuideB100");
							line("GuideB110"); line("GuideB120"); line("GuideB130");
							line("GuideB140"); line("GuideB150");
							line("GuideB170"); line("GuideB180");
							line("GuideB190");
							if (Party.Includes(Character.Ally))
							{
								line("GuideB200");
							}
						}
						else
						{
							line("GuideX100");
							line("GuideX110");
						}
					}
					else // completed Task 1 stages 1-2, confirm enemies dead
					if (!Switch.Check("0xB05A"))
					{
						line("GuideY100");
					}
					else // enemies died, but haven't initiated stage 3 yet
					if (!Switch.CheckAndThrow("0xB052"))
					{
						line("GuideC100"); line("GuideC110");
						line("GuideC120"); line("GuideC130"); line("GuideC140");
					}
					else // didn't complete stage 3
					if (!Switch.Check("0xB053"))
					{
						if (Party.Money >= 5000)
						{
							Party.Money -= 5000;
							Switch.Throw("0xB053");

							line("GuideD100"); line("GuideD110"); line("GuideD120");
							line("GuideD130");
							if (Party.Includes(Character.Ally))
							{
								line("GuideD140");
							}

							line("GuideD150"); line("GuideD160"); line("GuideD170");
							if (Party.Includes(Character.Ally))
							{
								line("GuideD180");
							}
						}
						else
						{
							line("GuideX100");
							line("GuideX120");
						}
					}
					else // completed stage 3. confirm they died
					if (!Switch.Check("0xB05B"))
					{
						line("GuideY110");
					}
					else // enemies died. haven't initiated stage 4 yet
					if (!Switch.CheckAndThrow("0xB054"))
					{
						if (Party.Includes(Character.Ally))
						{
							line("GuideE100");
						}
						line("GuideE110");
						line("GuideE120");
						if (Party.Includes(Character.Ally))
						{
							line("GuideE130");
						}
						line("GuideE160"); line("GuideE170");

						line("GuideE180"); line("GuideE190");
					}
					else // didn't complete stage 4
					if (!Switch.Check("0xB055"))
					{
						if (Party.Money >= 12000)
						{
							Party.Money -= 12000;
							Switch.Throw("0xB055");

							line("GuideF100");
							line("GuideF110"); line("GuideF120");
							line("GuideF140"); line("GuideF150"); line("GuideF160");
						}
						else
						{
							line("GuideX100");
							line("GuideX130");
						}
					}
					else // made it to the end of stage 4. confirm they died
					if (!Switch.Check("0xB05C"))
					{
						line("GuideY120");
					}
					else // enemies died. haven't initiated stage 5 yet
					if (!Switch.CheckAndThrow("0xB056"))
					{
						line("GuideG100"); line("GuideG110");
						line("GuideG120"); line("GuideG130"); line("GuideG140");
						line("GuideG150"); line("GuideG160"); line("GuideG170");
						line("GuideG180"); line("GuideG190");
					}
					else // didn't complete stage 5
					if (!Switch.Check("0xB057"))
					{
						if (Party.Money >= 32000)
						{
							Party.Money -= 32000;
							Switch.Throw("0xB057");

							line("GuideH100"); line("GuideH110"); line("GuideH120");
						line("GuideH130");
						// Two line choices in the last paid stage depend on 0x00DF.
						if (!Switch.Check("0x00DF"))
						{
							line("GuideH140"); line("GuideH150");
						}
						else
						{
							line("GuideH140b");
						}
						line("GuideH160"); line("GuideH170");
						line("GuideH190"); line("GuideH200");
						if (!Switch.Check("0x00DF"))
						{
							line("GuideH210");

						}
						else
						{
							line("GuideH210b");
						}
						line("GuideH220");
						line("GuideH230"); line("GuideH240"); line("GuideH250");
						line("GuideH260"); line("GuideH270"); line("GuideH280");
						line("GuideH290");
						}
						else
						{
							line("GuideX100");
							line("GuideX140");
						}
					}
					else // made it to the end of stage 5. confirm they died
					if (!Switch.Check("0xB05D"))
					{
						line("GuideY130");
					}
					else // enemies died. haven't initiated item retrieval yet
					if (!Switch.CheckAndThrow("0xB058"))
					{
						line("GuideI100"); line("GuideI110");
						line("GuideI120"); line("GuideI130"); line("GuideI140");
						line("GuideI150");
						new SFX(Sound.Receive);
						line("GuideI160"); line("GuideI170"); line("GuideI180");

						// HealAll is added when the script runs, with the receive sound queued
						// among the lines.
						Party.Inventory.AddNew(Item.Find("HealAll"));
					}
					else // item retrieved
					{
						line("GuideJ100");
					}

					play();
				});
			}
			else
			if (x == 16 && y == 13) // Last Stand Logistics
			{
				// The rally NPCs exist only after 0x00CB. NPC 3 pays 5000 once, through 0x00CC.
				if (Switch.Check("0x00CB")) // freed Set from the rats
				{
					new NPC(npcID: 0, x: 4, y: 5, script: null,
						spriteSet: NPC.Warrior);
					NPC.SetScript(id: 0, script: () =>
					{
						parent = "Misc";

						line("Rally100"); line("Rally110"); line("Rally120");
						if (!Switch.Check("0xCF09")) // still key to AG kingdom
						{
							line("Rally130");
						}
						else
						{
							line("Rally130b");
						}

						play();
					});

					new NPC(npcID: 1, x: 7, y: 7, script: null,
						spriteSet: NPC.Warrior);
					NPC.SetScript(id: 1, script: () =>
					{
						parent = "Misc";

						if (!Switch.Check("0xCF09")) // still key to AG kingdom
						{
							line("Rally300"); line("Rally310");
							line("Rally320"); line("Rally330");
						}
						else
						{
							line("Rally300b"); line("Rally310b");
							line("Rally320b");
						}

						play();
					});

					new NPC(npcID: 2, x: 11, y: 4, script: null,
						spriteSet: NPC.Warrior);
					NPC.SetScript(id: 2, script: () =>
					{
						parent = "Misc";

						line("Rally400"); line("Rally410"); line("Rally420");
						line("Rally430"); line("Rally440");

						play();
					});

					new NPC(npcID: 3, x: 8, y: 11, script: null,
						spriteSet: NPC.Warrior);
					NPC.SetScript(id: 3, script: () =>
					{
						parent = "Misc";

						line("Rally200"); line("Rally210"); line("Rally220");
						if (!Switch.CheckAndThrow("0x00CC"))
						{
							line("Rally230"); line("Rally240");
							new SFX(Sound.Receive);
							Party.Money += 5000;
							line("Rally250");
						}

						play();
					});
				}
			}
			else
			if (x == 23 && y == 8) // Enjoy the View
			{
				// Placement and dialogue depend on 0x00CB. After it, Cache220 is added only while
				// 0xC021, the mini-boss switch of sector (23,9), is clear.
				if (!Switch.Check("0x00CB")) // freed Set from the rats
				{
					new NPC(npcID: 0, x: 5, y: 10, script: null,
						spriteSet: NPC.Warrior);
					NPC.SetScript(id: 0, script: () =>
					{
						parent = "Misc";

						line("Cache100"); line("Cache110"); line("Cache120");

						play();
					});
				}
				else // freed Set
				{
					new NPC(npcID: 0, x: 6, y: 11, script: null,
						spriteSet: NPC.Warrior);
					NPC.SetScript(id: 0, script: () =>
					{
						parent = "Misc";

						line("Cache200"); line("Cache210");
						if (!Switch.Check("0xC021"))
						{
							line("Cache220");
						}

						play();
					});
				}
			}
			else
			if (x == 23 && y == 9) // Brink of Battle
			{
				miniBoss(x: 8, y: 6, "0xC021", new EnemyType[]
				{
					EnemyType.Cherub.WithExtraHealth(3), // 1
					EnemyType.ArmorWing.WithExtraHealth(5), // 2
					EnemyType.Cherub.WithExtraHealth(3), // 3
				});

				return;
			}
			else
			if (x == 14 && y == 13) // world's smallest song fest
			{
				new NPC(npcID: 0, x: 6, y: 3, script: null,
					spriteSet: NPC.Warrior);
				new NPC(npcID: 1, x: 9, y: 3, script: null,
					spriteSet: NPC.Warrior);
				new NPC(npcID: 2, x: 6, y: 6, script: null,
					spriteSet: NPC.Warrior);
				new NPC(npcID: 3, x: 9, y: 6, script: null,
					spriteSet: NPC.Warrior);
				new NPC(npcID: 4, x: 6, y: 9, script: null,
					spriteSet: NPC.Warrior);
				new NPC(npcID: 5, x: 9, y: 9, script: null,
					spriteSet: NPC.Warrior);

				// Six singers, each with an Enter line before 0x00CB and a Leave line after it.
				NPC.SetScript(id: 0, script: () =>
				{
					parent = "Set";

					if (!Switch.Check("0x00CB")) // Set hasn't been freed from the rats
					{
						line("EnterB100");
					}
					else
					{
						line("LeaveB100");
					}

					play();
				});
				NPC.SetScript(id: 1, script: () =>
				{
					parent = "Set";

					if (!Switch.Check("0x00CB")) // Set hasn't been freed from the rats
					{
						line("EnterD100"); line("EnterD110");
						line("EnterD120");
					}
					else
					{
						line("LeaveD100");
					}

					play();
				});
				NPC.SetScript(id: 2, script: () =>
				{
					parent = "Set";

					if (!Switch.Check("0x00CB")) // Set hasn't been freed from the rats
					{
						line("EnterE100"); line("EnterE110");
					}
					else
					{
						line("LeaveE100"); line("LeaveE110");
					}

					play();
				});
				NPC.SetScript(id: 3, script: () =>
				{
					parent = "Set";

					if (!Switch.Check("0x00CB")) // Set hasn't been freed from the rats
					{
						line("EnterF100");
					}
					else
					{
						line("LeaveF100");
					}

					play();
				});
				NPC.SetScript(id: 4, script: () =>
				{
					parent = "Set";

					if (!Switch.Check("0x00CB")) // Set hasn't been freed from the rats
					{
						line("EnterA100"); line("EnterA110");
					}
					else
					{
						line("LeaveA100");
					}

					play();
				});
				NPC.SetScript(id: 5, script: () =>
				{
					parent = "Set";

					if (!Switch.Check("0x00CB")) // Set hasn't been freed from the rats
					{
						line("EnterC100");
					}
					else
					{
						line("LeaveC100");
					}

					play();
				});
			}
			else
			if (x == 14 && y == 12) // the first to fall... ?
			{
				// Before 0x00CB, the retainer is centred on NPC 2, with NPC 3 as the second
				// TheFallOfSet talk spot. After it, two troopers that share one line remain.
				if (!Switch.Check("0x00CB")) // Set hasn't been freed from the rats
				{
					new NPC(npcID: 0, x: 6, y: 8, script: null,
						spriteSet: NPC.Warrior);
					new NPC(npcID: 1, x: 9, y: 8, script: null,
						spriteSet: NPC.Warrior);
					new NPC(npcID: 2, x: 7, y: 5, script: Scene.TheFallOfSet,
						spriteSet: NPC.Retainer);
					NPC.Center(2);
					new NPC(npcID: 3, x: 8, y: 5, script: Scene.TheFallOfSet);

					NPC.SetScript(id: 0, script: () =>
					{
						parent = "Set";

						line("EnterG100");

						play();
					});
					NPC.SetScript(id: 1, script: () =>
					{
						parent = "Set";

						line("EnterH100");

						play();
					});
				}
				else
				{
					new NPC(npcID: 0, x: 6, y: 8, script: null,
						spriteSet: NPC.Trooper);
					new NPC(npcID: 1, x: 9, y: 8, script: null,
						spriteSet: NPC.Trooper);
					NPC.SetScript(id: 0, script: () =>
					{
						parent = "Set";

						line("LeaveX100");

						play();
					});
					NPC.SetScript(id: 1, script: () =>
					{
						parent = "Set";

						line("LeaveX100");

						play();
					});
				}
			}
			else
			if (x == 18 && y == 7) // The Angered Emperor
			{
				// Built once and given to both NPC 0 and NPC 1. Victory defers the switch, the
				// Lavalier item and the clearing of both NPCs to one MethodCall; the receive sound
				// is queued after Emperor540.
				System.Action mercenaryHeroRescue = () =>
				{
					parent = "Misc";
					line("Emperor100"); line("Emperor110");
					line("Emperor120"); line("Emperor130");
					line("Emperor140"); line("Emperor150");
					line("Emperor160"); line("Emperor170");
					line("Emperor180"); line("Emperor190");

					new ScriptedBattle(music: 14, isEscapable: false,
						victoryDo: () =>
						{
							parent = "Misc";
							line("Emperor500"); line("Emperor510");

							new MethodCall(() =>
							{
								Switch.Throw("0xC500");
								Party.Inventory.AddNew(Item.Find("Lavalier"));
								NPC.Clear(0);
								NPC.Clear(1);
							});

							line("Emperor520"); line("Emperor530");
							line("Emperor540"); new SFX(Sound.Receive);
							line("Emperor550");

							play();
						}, defeatDo: null, new EnemyType[]
						{
							EnemyType.Emperor
						});

					play();
				};

				if (!Switch.Check("0xC500")) // the fight hasn't happened
				{
					new NPC(npcID: 0, x: 7, y: 2, script: mercenaryHeroRescue,
						spriteSet: NPC.Dragonkin);
					// The dragonkin is set blinking and centred right after it is created, at
					// setup.
					NPC.Blink(0);
					NPC.Center(0);

					new NPC(npcID: 1, x: 8, y: 2, script: mercenaryHeroRescue);
				}
			}
			else
			if (x == 13 && y == 17) // Load the Last-Chance Kamikaze
			{
				miniBoss(x: 10, y: 9, "0xC02A", new EnemyType[]
				{
					EnemyType.Rainbow
				});

				return;
			}
			else
			if (x == 18 && y == 9) // The Angered Weed
			{
				miniBoss(x: 6, y: 7, "0xC02B", new EnemyType[]
				{
					EnemyType.Bigweed
				});

				return;
			}
			else
			if (x == 19 && y == 15) // Scuffle with the Tomten
			{
				miniBoss(x: 9, y: 6, "0xC02C", new EnemyType[]
				{
					EnemyType.Seraph.WithExtraHealth(2), // 1
					EnemyType.TomteMan, // 2
					EnemyType.Seraph.WithExtraHealth(2), // 3
				});

				return;
			}
			else
			if (x == 17 && y == 6) // Await the Inspection
			{
				new NPC(npcID: 0, x: 8, y: 9, script: null,
					spriteSet: NPC.Dragonkin);
				NPC.SetScript(id: 0, script: () =>
				{
					parent = "Misc";

					// Three states: before 0x00CA; a first talk after 0x00CA, used up through
					// CheckAndThrow of 0x00CE; and later talks.
					if (!Switch.Check("0x00CA")) // haven't beat Emperor yet
					{
						line("Island100");
						line("Island110");
					}
					else
					if (!Switch.CheckAndThrow("0x00CE")) // haven't gotten the MagBlaster yet
					{
						line("Island100");
						if (Party.Includes(Character.Ally))
						{
							line("Island200");
						}
						else
						{
							line("Island210");
						}

						line("Island230"); line("Island240"); line("Island250");
						line("Island260"); line("Island270"); line("Island280");
						line("Island290");
					}
					else // got MagBlaster already
					{
						line("Island280b");
						line("Island290");
					}

					play();
				});
			}
			else
			if (x == 22 && y == 5) // :'b
			{
				new NPC(npcID: 0, x: 12, y: 6, script: null, spriteSet: NPC.Sign);
				NPC.SetScript(id: 0, script: () =>
				{
					parent = "Misc";

					line("Nope100"); line("Nope110"); line("Nope120");
					line("Nope130");

					play();
				});
			}
			else
			if (x == 18 && y == 16) // City Secrets
			{
				new NPC(npcID: 0, x: 12, y: 2,
					script: null, spriteSet: NPC.Spirit);
				NPC.SetScript(id: 0, script: () =>
				{
					parent = "Misc";

					line("Me100");
					// Me110 is inserted only once the save is complete.
					if (Game.SaveSlot.Complete)
					{
						line("Me110");
					}
					line("Me120"); line("Me130"); line("Me140");
					line("Me150"); line("Me160"); line("Me170");

					play();
				});

				// secret hangout as a visual aid; it's our friend Nimue
				if (Party.Includes(Character.Ally))
				{
					// This NPC shows the Rival sprite when Character.Ally is in the party and the
					// Ally sprite otherwise, each version with its own lines.
					new NPC(npcID: 1, x: 3, y: 7,
						script: null, spriteSet: NPC.Rival);
					NPC.SetScript(id: 1, script: () =>
					{
						parent = "Misc";

						line("Coffee100");
						line("Coffee110"); line("Coffee120");
						line("Coffee130");

						play();
					});
				}
				else
				{
					new NPC(npcID: 1, x: 3, y: 7,
						script: null, spriteSet: NPC.Ally);
					NPC.SetScript(id: 1, script: () =>
					{
						parent = "Misc";

						line("Coffee200");
						line("Coffee210");

						play();
					});
				}

				new NPC(npcID: 2, x: 2, y: 9,
					script: null, spriteSet: NPC.Warrior);
				NPC.SetScript(id: 2, script: () =>
				{
					parent = "Misc";

					line("SpecFX100"); line("SpecFX110"); line("SpecFX120");

					play();
				});

				new NPC(npcID: 3, x: 3, y: 11,
					script: null, spriteSet: NPC.Hero);
				NPC.SetScript(id: 3, script: () =>
				{
					parent = "Misc";

					line("Stunt100"); line("Stunt110");

					play();
				});

				new NPC(npcID: 4, x: 13, y: 9,
					script: null, spriteSet: NPC.Hermit);
				NPC.SetScript(id: 4, script: () =>
				{
					parent = "Misc";

					line("Secret100");

					if (!Game.SaveSlot.Complete) // addressing the reader directly
					{
						line("Secret200");
					}
					else
					{
						line("Secret110"); line("Secret120"); line("Secret130");
						line("Secret140");
					}
					play();
				});

			}
			else
			if (x == 15 && y == 20) // lost in translation
			{
				new NPC(npcID: 0, x: 8, y: 10, script: null, spriteSet: NPC.Dragonkin);
				NPC.SetScript(id: 0, script: () =>
				{
					parent = "Misc";

					line("LostNovar100"); line("LostNovar110");
					line("LostNovar120");
					if (Switch.Check("0x010C"))
					{
						line("LostNovar130");
					}

					play();
				});

				new NPC(npcID: 1, x: 3, y: 2,
					script: null, spriteSet: NPC.Grave);
				NPC.SetScript(id: 1, script: () =>
				{
					parent = "Misc";

					line("Tomb100"); line("Tomb110");
					line("TombX100"); line("TombX110");
					if (!Switch.Check("0x010C")) // haven't seen T/D/S on the Ferry
					{
						line("TombX120");
					}

					play();
				});


				// The journal chest is closed or open according to 0x010C, but both versions run
				// Scene.LostJournal.
				if (!Switch.Check("0x010C")) // haven't seen T/D/S on the Ferry
				{
					new NPC(npcID: 2, x: 11, y: 3,
						script: Scene.LostJournal, spriteSet: NPC.Chest);
				}
				else
				{
					new NPC(npcID: 2, x: 11, y: 3,
						script: Scene.LostJournal, spriteSet: NPC.ChestOpened);
				}
			}
		} // SetupFor
	} // static AreaScript
} // namespace
