/*
 * Keeps up to sixteen map characters and objects in a static slot table and draws each one as a
 * sprite through the Emulator calls. Init must run first, because it creates the table and builds
 * the shared two-frame sprite sets that constructors and ChangeMap hand to NPCs by reference. A
 * constructed NPC registers itself in its slot. UpdateAll then calls Update on each filled slot,
 * which picks a frame from Game.Timer, offsets the tile position into pixels, and either draws or
 * hides the sprite. The static helpers address NPCs by slot number, and InteractWith and IsAt
 * search the whole table by tile position.
 */
using System;
using CalveVan.Emulation;
using VisionRiders.OFE.Graphics;

namespace CalveVan.Maps
{
    public class NPC
    {
        /// <summary>
        /// Fixed table of sixteen slots, indexed by the NPC's id; empty slots are null and every
        /// table walk skips them.
        /// </summary>
        private static NPC[] all;
        /// <summary>
        /// Each set holds two frames for Update to alternate between. Update recognises Spirit,
        /// Chest, ChestOpened, Grave and Gate by array reference, so an NPC must hold the very
        /// array Init stored here for those special cases to apply.
        /// </summary>
        public static SpriteMap[] Ally;
        public static SpriteMap[] Boyfriend;
        public static SpriteMap[] BoyfriendInjured;
        public static SpriteMap[] Chest;
        public static SpriteMap[] ChestOpened;
        public static SpriteMap[] Dragonkin;
        public static SpriteMap[] Father;
        public static SpriteMap[] Gate;
        public static SpriteMap[] General;
        public static SpriteMap[] Girl;
        public static SpriteMap[] Grave;
        public static SpriteMap[] Hermit;
        public static SpriteMap[] Hero;
        public static SpriteMap[] Mercenary;
        public static SpriteMap[] Omnis;
        public static SpriteMap[] Panel;
        public static SpriteMap[] Retainer;
        public static SpriteMap[] Rival;
        public static SpriteMap[] Sign;
        public static SpriteMap[] Spirit;
        public static SpriteMap[] Trooper;
        public static SpriteMap[] TrooperDisguise;
        public static SpriteMap[] Uncle;
        public static SpriteMap[] Warrior;

        /// <summary>
        /// Slot number in the table; it also fixes the sprite number through the Sprite property.
        /// </summary>
        public int Index;
        /// <summary>
        /// Update reads Map[0] or Map[1], so a set with fewer than two entries fails once the
        /// animated frame reaches 1. A null set makes Update skip drawing.
        /// </summary>
        public SpriteMap[] Map;
        /// <summary>
        /// Tile coordinates, not pixels; Update multiplies both by 16.
        /// </summary>
        public CoordInt Position;
        public bool IsAnimated;
        public bool IsCentered;
        /// <summary>
        /// Run by InteractWith when the player acts on this NPC's tile; a null script makes
        /// InteractWith pass over the NPC.
        /// </summary>
        public Action Script;

        /// <summary>
        /// Must run before any NPC is constructed, because the constructor writes into the table
        /// created here.
        /// </summary>
        public static void Init()
        {
            // Replacing the array drops every registered NPC without calling Dispose, so their
            // sprites stay on screen until something clears those sprite numbers.
            all = new NPC[16];

            // Each frame is a 2×2 SpriteMap built from twelve values in groups of three. The
            // second frame is the one Update shows on odd animation phases.
            Ally = new SpriteMap[] {
                SpriteMap.Make(2, 2, new int[] {
                    0, 8, 0,
                    0, 8, 1,
                    0, 9, 0,
                    1, 9, 0,
                }),
                SpriteMap.Make(2, 2, new int[] {
                    0, 8, 0,
                    0, 8, 1,
                    1, 9, 1,
                    0, 9, 1,
                }),
            };
            Boyfriend = new SpriteMap[] {
                SpriteMap.Make(2, 2, new int[] {
                    2, 8, 0,
                    2, 8, 1,
                    2, 9, 0,
                    3, 9, 0,
                }),
                SpriteMap.Make(2, 2, new int[] {
                    2, 8, 0,
                    2, 8, 1,
                    3, 9, 1,
                    2, 9, 1,
                }),
            };
            // Same values as Boyfriend, but a separate array, so reference comparisons treat the
            // two sets as different.
            BoyfriendInjured = new SpriteMap[] {
                SpriteMap.Make(2, 2, new int[] {
                    2, 8, 0,
                    2, 8, 1,
                    2, 9, 0,
                    3, 9, 0,
                }),
                SpriteMap.Make(2, 2, new int[] {
                    2, 8, 0,
                    2, 8, 1,
                    3, 9, 1,
                    2, 9, 1,
                }),
            };
            // Both frames are identical, so the animation phase changes nothing visible; the same
            // holds for ChestOpened, Gate, Grave, Hermit, Omnis, Panel and Sign.
            Chest = new SpriteMap[] {
                SpriteMap.Make(2, 2, new int[] {
                    2, 14, 0,
                    2, 14, 1,
                    2, 15, 0,
                    2, 15, 1,
                }),
                SpriteMap.Make(2, 2, new int[] {
                    2, 14, 0,
                    2, 14, 1,
                    2, 15, 0,
                    2, 15, 1,
                })
            };
            ChestOpened = new SpriteMap[] {
                SpriteMap.Make(2, 2, new int[] {
                    3, 14, 0,
                    3, 14, 1,
                    2, 15, 0,
                    2, 15, 1,
                }),
                SpriteMap.Make(2, 2, new int[] {
                    3, 14, 0,
                    3, 14, 1,
                    2, 15, 0,
                    2, 15, 1,
                })
            };
            Dragonkin = new SpriteMap[] {
                SpriteMap.Make(2, 2, new int[] {
                    3, 6, 0,
                    3, 6, 1,
                    1, 8, 0,
                    3, 8, 0,
                }),
                SpriteMap.Make(2, 2, new int[] {
                    3, 6, 0,
                    3, 6, 1,
                    3, 8, 1,
                    1, 8, 1,
                }),
            };
            Father = new SpriteMap[] {
                SpriteMap.Make(2, 2, new int[] {
                    4, 6, 0,
                    5, 6, 0,
                    4, 7, 0,
                    5, 7, 0,
                }),
                SpriteMap.Make(2, 2, new int[] {
                    4, 6, 0,
                    5, 6, 0,
                    5, 7, 1,
                    4, 7, 1,
                }),
            };
            Gate = new SpriteMap[] {
                SpriteMap.Make(2, 2, new int[] {
                    3, 15, 0,
                    3, 15, 1,
                    3, 15, 2,
                    3, 15, 3,
                }),
                SpriteMap.Make(2, 2, new int[] {
                    3, 15, 0,
                    3, 15, 1,
                    3, 15, 2,
                    3, 15, 3,
                })
            };
            General = new SpriteMap[] {
                SpriteMap.Make(2, 2, new int[] {
                    5, 8, 0,
                    5, 8, 1,
                    4, 9, 0,
                    5, 9, 0,
                }),
                SpriteMap.Make(2, 2, new int[] {
                    5, 8, 0,
                    5, 8, 1,
                    5, 9, 1,
                    4, 9, 1,
                }),
            };
            Girl = new SpriteMap[] {
                SpriteMap.Make(2, 2, new int[] {
                    0, 6, 0,
                    1, 6, 0,
                    0, 7, 0,
                    1, 7, 0,
                }),
                SpriteMap.Make(2, 2, new int[] {
                    0, 6, 0,
                    1, 6, 0,
                    1, 7, 1,
                    0, 7, 1,
                }),
            };
            Grave = new SpriteMap[] {
                SpriteMap.Make(2, 2, new int[] {
                    6, 10, 0,
                    6, 10, 1,
                    6, 11, 0,
                    6, 11, 1,
                }),
                SpriteMap.Make(2, 2, new int[] {
                    6, 10, 0,
                    6, 10, 1,
                    6, 11, 0,
                    6, 11, 1,
                })
            };
            Hermit = new SpriteMap[] {
                SpriteMap.Make(2, 2, new int[] {
                    7, 8, 0,
                    7, 8, 1,
                    7, 9, 0,
                    7, 9, 1,
                }),
                SpriteMap.Make(2, 2, new int[] {
                    7, 8, 0,
                    7, 8, 1,
                    7, 9, 0,
                    7, 9, 1,
                })
            };
            Hero = new SpriteMap[] {
                SpriteMap.Make(2, 2, new int[] {
                    0, 4, 0,
                    0, 4, 1,
                    0, 5, 0,
                    1, 5, 0,
                }),
                SpriteMap.Make(2, 2, new int[] {
                    0, 4, 0,
                    0, 4, 1,
                    1, 5, 1,
                    0, 5, 1,
                }),
            };
            Mercenary = new SpriteMap[] {
                SpriteMap.Make(2, 2, new int[] {
                    5, 4, 0,
                    5, 4, 1,
                    6, 7, 0,
                    7, 7, 0,
                }),
                SpriteMap.Make(2, 2, new int[] {
                    5, 4, 0,
                    5, 4, 1,
                    7, 6, 0,
                    7, 7, 0,
                }),
            };
            Omnis = new SpriteMap[] {
                SpriteMap.Make(2, 2, new int[] {
                    14, 6, 0,
                    14, 6, 1,
                    14, 6, 2,
                    14, 6, 3,
                }),
                SpriteMap.Make(2, 2, new int[] {
                    14, 6, 0,
                    14, 6, 1,
                    14, 6, 2,
                    14, 6, 3,
                })
            };
            Panel = new SpriteMap[] {
                SpriteMap.Make(2, 2, new int[] {
                    0, 0, 0,
                    0, 0, 0,
                    7, 13, 0,
                    7, 13, 1,
                }),
                SpriteMap.Make(2, 2, new int[] {
                    0, 0, 0,
                    0, 0, 0,
                    7, 13, 0,
                    7, 13, 1,
                })
            };
            Retainer = new SpriteMap[] {
                SpriteMap.Make(2, 2, new int[] {
                    7, 8, 0,
                    7, 8, 1,
                    6, 7, 0,
                    7, 7, 0,
                }),
                SpriteMap.Make(2, 2, new int[] {
                    7, 8, 0,
                    7, 8, 1,
                    7, 6, 0,
                    7, 7, 0,
                }),
            };
            Rival = new SpriteMap[] {
                SpriteMap.Make(2, 2, new int[] {
                    2, 6, 0,
                    2, 6, 1,
                    2, 7, 0,
                    3, 7, 0,
                }),
                SpriteMap.Make(2, 2, new int[] {
                    2, 6, 0,
                    2, 6, 1,
                    3, 7, 1,
                    2, 7, 1,
                }),
            };
            Sign = new SpriteMap[] {
                SpriteMap.Make(2, 2, new int[] {
                    6, 8, 0,
                    6, 8, 1,
                    6, 9, 0,
                    6, 9, 1,
                }),
                SpriteMap.Make(2, 2, new int[] {
                    6, 8, 0,
                    6, 8, 1,
                    6, 9, 0,
                    6, 9, 1,
                }),
            };
            // Unlike most sets, the two frames differ in every group, and Update switches this set
            // four times as often as the others.
            Spirit = new SpriteMap[] {
                SpriteMap.Make(2, 2, new int[] {
                    7, 5, 0,
                    7, 5, 1,
                    7, 5, 2,
                    7, 5, 3,
                }),
                SpriteMap.Make(2, 2, new int[] {
                    6, 5, 0,
                    6, 5, 1,
                    6, 5, 2,
                    6, 5, 3,
                }),
            };
            Trooper = new SpriteMap[] {
                SpriteMap.Make(2, 2, new int[] {
                    4, 8, 0,
                    4, 8, 1,
                    4, 9, 0,
                    5, 9, 0,
                }),
                SpriteMap.Make(2, 2, new int[] {
                    4, 8, 0,
                    4, 8, 1,
                    5, 9, 1,
                    4, 9, 1,
                }),
            };
            TrooperDisguise = new SpriteMap[] {
                SpriteMap.Make(2, 2, new int[] {
                    4, 8, 0,
                    4, 8, 1,
                    6, 7, 0,
                    7, 7, 0,
                }),
                SpriteMap.Make(2, 2, new int[] {
                    4, 8, 0,
                    4, 8, 1,
                    7, 6, 0,
                    7, 7, 0,
                }),
            };
            Uncle = new SpriteMap[] {
                SpriteMap.Make(2, 2, new int[] {
                    5, 6, 1,
                    4, 6, 1,
                    4, 7, 0,
                    5, 7, 0,
                }),
                SpriteMap.Make(2, 2, new int[] {
                    5, 6, 1,
                    4, 6, 1,
                    5, 7, 1,
                    4, 7, 1,
                }),
            };
            Warrior = new SpriteMap[] {
                SpriteMap.Make(2, 2, new int[] {
                    6, 6, 0,
                    6, 6, 1,
                    6, 7, 0,
                    7, 7, 0,
                }),
                SpriteMap.Make(2, 2, new int[] {
                    6, 6, 0,
                    6, 6, 1,
                    7, 6, 0,
                    7, 7, 0,
                }),
            };
        }

        /// <summary>
        /// The index must be 0–15 so it fits the table. A new NPC replaces any NPC already in that
        /// slot without disposing it, so that NPC's sprite stays until this one redraws or is
        /// cleared. If spriteSet is null, Update never draws this NPC.
        /// </summary>
        public NPC(int npcID, int x, int y, Action script, SpriteMap[] spriteSet = null, bool isAnimated = true)
        {
            this.Index = npcID;
            this.Position.X = x;
            this.Position.Y = y;
            this.Map = spriteSet;
            this.Script = script;
            this.IsAnimated = isAnimated;
            this.IsCentered = false;
            // Registration comes last, so every field is already set when UpdateAll or
            // InteractWith first finds this NPC.
            all[npcID] = this;
        }

        /// <summary>
        /// Only clears the sprite; the table entry stays, so the next UpdateAll draws the NPC
        /// again. Clear both disposes and removes it.
        /// </summary>
        public void Dispose()
        {
            Emulator.ClearSprite(Sprite);
        }

        /// <summary>
        /// Walks the slots from 0 to 15, drawing or hiding each registered NPC once per call.
        /// </summary>
        public static void UpdateAll()
        {
            foreach (NPC npc in all)
            {
                if (npc != null)
                {
                    npc.Update();
                }
            }
        }

        public void Update()
        {
            // Returns without clearing, so whatever this sprite number last showed stays on
            // screen.
            if (Map == null)
            {
                return;
            }
            // Integer division makes the frame flip every 24 timer ticks. For example, Timer 50
            // gives 50/24 = 2 and 2 % 2 = 0, so frame 0; Timer 30 gives 1, so frame 1.
            int frame = Game.Timer / 24 % 2;
            // Spirit flips every 6 ticks instead; the comparison is by reference to the array Init
            // built.
            if (Map == NPC.Spirit)
            {
                frame = Game.Timer / 6 % 2;
            }
            // Checked after the Spirit case, so a non-animated Spirit also stays on frame 0.
            if (!IsAnimated)
            {
                frame = 0;
            }
            // Default lift of 4 pixels above the tile; chests and graves sit flush at 0 and gates
            // are lifted by 2.
            int yOffset = 4;
            if (Map == NPC.Chest || Map == NPC.ChestOpened || Map == NPC.Grave)
            {
                yOffset = 0;
            }
            else if (Map == NPC.Gate)
            {
                yOffset = 2;
            }
            // Centering shifts the sprite 8 pixels right, half of a 16-pixel tile.
            int xOffset = 0;
            if (IsCentered)
            {
                xOffset = 8;
            }
            // Hides the sprite in two cases. A blinking NPC is hidden while Timer/3 is even, so it
            // is off for 3 ticks and on for 3. An NPC is also hidden while the readout is open at
            // Y 1 and the NPC's row is below 5, or open at Y 18 and the row is above 8.
            if ((IsBlinking && (Game.Timer / 3 % 2 == 0)) ||
                (Game.AreaMap.Readout.IsOpen &&
                 ((Game.AreaMap.Readout.Y == 1 && Position.Y < 5) ||
                  (Game.AreaMap.Readout.Y == 18 && Position.Y > 8))))
            {
                Emulator.ClearSprite(Sprite);
                return;
            }
            // The frame is set on every call, so a ChangeMap or a Blink ending shows up on the
            // next Update.
            Emulator.SetSprite(Sprite, Map[frame], Flip.None);
            // Example: tile (3, 5), centered, default lift gives pixel x = 3*16 + 8 = 56 and y =
            // 5*16 - 4 = 76.
            Emulator.MoveSprite(Sprite, Position.X * 16 + xOffset, Position.Y * 16 - yOffset);
        }

        /// <summary>
        /// Safe on an empty slot, but an index outside 0–15 throws.
        /// </summary>
        public static void Clear(int index)
        {
            if (all[index] != null)
            {
                all[index].Dispose();
                all[index] = null;
            }
        }

        /// <summary>
        /// Uses the table length, so it covers all sixteen slots.
        /// </summary>
        public static void ClearAll()
        {
            for (int i = 0; i < all.Length; ++i)
            {
                Clear(i);
            }
        }

        /// <summary>
        /// The slot must hold an NPC, since this dereferences it directly; the same holds for
        /// ChangeMap, Blink, StopBlinking and SetScript.
        /// </summary>
        public static void Center(int index)
        {
            all[index].IsCentered = true;
        }

        /// <summary>
        /// Takes effect at the next Update. A null map leaves the last drawn sprite in place,
        /// because Update returns before clearing.
        /// </summary>
        public static void ChangeMap(int index, SpriteMap[] map)
        {
            all[index].Map = map;
        }

        /// <summary>
        /// Slots 0–15 map to sprite numbers 5–20, so distinct slots never share a sprite.
        /// </summary>
        public int Sprite
        {
            get
            {
                return Index + 5;
            }
        }

        /// <summary>
        /// A new NPC starts with this false, so blinking does not carry over when a slot is reused.
        /// </summary>
        public bool IsBlinking { get; set; }

        public static void Blink(int index)
        {
            all[index].IsBlinking = true;
        }

        /// <summary>
        /// The sprite reappears at the next Update, unless the readout rule still hides it.
        /// </summary>
        public static void StopBlinking(int index)
        {
            all[index].IsBlinking = false;
        }

        /// <summary>
        /// Runs at most one script: the first NPC in slot order that stands on the tile and has a
        /// script. An NPC without a script on that tile does not block a later slot's NPC there.
        /// </summary>
        public static void InteractWith(int x, int y)
        {
            foreach (NPC npc in all)
            {
                if (npc != null && npc.Position == new CoordInt(x, y) && npc.Script != null)
                {
                    // Encounters are cleared before the script runs, so the script starts from a
                    // state with none pending.
                    Game.AreaMap.ClearEncounters();
                    npc.Script();
                    return;
                }
            }
        }

        /// <summary>
        /// Counts every registered NPC, including those with no sprite set or no script, so an
        /// undrawn NPC still occupies its tile.
        /// </summary>
        public static bool IsAt(int x, int y)
        {
            foreach (NPC npc in all)
            {
                if (npc != null && npc.Position == new CoordInt(x, y))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Replaces the action InteractWith will run; passing null makes InteractWith ignore this
        /// NPC while IsAt still reports it.
        /// </summary>
        public static void SetScript(int id, Action script)
        {
            all[id].Script = script;
        }
    }
}
