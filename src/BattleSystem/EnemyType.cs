/*
 * Builds a fixed roster of enemy kinds as static fields, each filled by Init from one table row
 * passed to the constructor. The constructor turns a level and a might into stats, experience,
 * money and loot with integer formulas. It parses the space-separated element columns through the
 * private elements helper and resolves each spell name with Spell.Get. Sprite offset, equipment
 * classes and invisibility are not touched by any row and keep their defaults. Invariable and
 * WithExtraHealth hand out member-by-member copies of a kind, with their one change made through
 * the copy.
 */
using System;
using System.Collections.Generic;
using VisionRiders.OFE.Graphics;
using CalveVan.Characters;

namespace CalveVan.BattleSystem
{
    /// <summary>
    /// A kind of enemy: what every enemy of that kind starts with.
    /// </summary>
    public class EnemyType
    {
        /// <summary>
        /// Each of these fields stays null until Init runs. Every run of Init replaces them with
        /// fresh instances, so code that kept an earlier instance goes on holding that earlier one.
        /// </summary>
        public static EnemyType Akhlut;
        public static EnemyType Android;
        public static EnemyType ArmorWing;
        public static EnemyType Automaton;
        public static EnemyType Banshee;
        public static EnemyType Barbegazi;
        public static EnemyType Beserker;
        public static EnemyType Bigweed;
        public static EnemyType Boss1;
        public static EnemyType Boss10;
        public static EnemyType Boss11;
        public static EnemyType Boss12;
        public static EnemyType Boss12a;
        public static EnemyType Boss12x;
        public static EnemyType Boss2;
        public static EnemyType Boss2a;
        public static EnemyType Boss3a;
        public static EnemyType Boss3b;
        public static EnemyType Boss3c;
        public static EnemyType Boss4;
        public static EnemyType Boss4x;
        public static EnemyType Boss5;
        public static EnemyType Boss6;
        public static EnemyType Boss7;
        public static EnemyType Boss8;
        public static EnemyType Boss9;
        public static EnemyType Brigand;
        public static EnemyType Bubble;
        public static EnemyType Bushweed;
        public static EnemyType Cherub;
        public static EnemyType DeadEater;
        public static EnemyType DeadRat;
        public static EnemyType DeadWing;
        public static EnemyType Defector;
        public static EnemyType DireRat;
        public static EnemyType DragonKin;
        public static EnemyType DreadWing;
        public static EnemyType Drone;
        public static EnemyType Droneweed;
        public static EnemyType DryBones;
        public static EnemyType Elite;
        public static EnemyType Emperor;
        public static EnemyType Enforcer;
        public static EnemyType EvaMirror;
        public static EnemyType FinalA;
        public static EnemyType FinalB;
        public static EnemyType FinalC;
        public static EnemyType FinalD;
        public static EnemyType FinalE;
        public static EnemyType FinalF;
        public static EnemyType Fireweed;
        public static EnemyType Firewheel;
        public static EnemyType Ghost;
        public static EnemyType GoldSlime;
        public static EnemyType GoldSlimeX;
        public static EnemyType Goop;
        public static EnemyType GoopX;
        public static EnemyType Grunt;
        public static EnemyType Headless;
        public static EnemyType Hob;
        public static EnemyType HonorGuard;
        public static EnemyType IceBoss;
        public static EnemyType Iceweed;
        public static EnemyType Icewheel;
        public static EnemyType Jellyfire;
        public static EnemyType Jellyfish;
        public static EnemyType Kobold;
        public static EnemyType KyneMirror;
        public static EnemyType Leafwheel;
        public static EnemyType Mimic;
        public static EnemyType Nisse;
        public static EnemyType Ooze;
        public static EnemyType OozeX;
        public static EnemyType Phantom;
        public static EnemyType Probe;
        public static EnemyType Rainbow;
        public static EnemyType Ranger;
        public static EnemyType Recon;
        public static EnemyType Renegade;
        public static EnemyType Roach;
        public static EnemyType Scout;
        public static EnemyType Seraph;
        public static EnemyType Skeleton;
        public static EnemyType Slime;
        public static EnemyType SlimeX;
        public static EnemyType SoelMirror;
        public static EnemyType SpecialOp;
        public static EnemyType TachiMirror;
        public static EnemyType Tank;
        public static EnemyType Tank2;
        public static EnemyType Tomte;
        public static EnemyType TomteMan;
        public static EnemyType Trooper;
        public static EnemyType WarTomte;
        public static EnemyType Warrior;
        public static EnemyType Watcher;
        public static EnemyType Waterbug;
        public static EnemyType Weedweed;
        public static EnemyType WildRat;
        public static EnemyType Wing;
        public static EnemyType Wingweed;
        public static EnemyType Wyrm;
        public static EnemyType WyrmLarva;

        /// <summary>
        /// Makes every kind; EnemyGroup.Init stores them in its formations. Each row gives the
        /// kind's level, its might (the HP, experience and money multiplier of bosses), the
        /// elements it is weak to, strong against, immune to and absorbs, and the spells it may use.
        /// </summary>
        public static void Init()
        {
            // Worked example of the constructor's formulas: level 70 with might 1 gives MaxHP 218,
            // STR 73, CON 17, SPD 37, EXP 684 (2 + 70 + 4900 / 8 = 612), Money 563 and Loot 23.
            // The absorb column "Water" becomes one Element, and "Ice2 Water2" becomes two Spells.
            Akhlut      = new EnemyType("Akhlut",       70, 1, "Fire Lightning",  "Ice",               "",                     "Water",     "Ice2 Water2");
            // A column holding several names is split on spaces, so this row gives three
            // immunities. Every name must match an Element member exactly, because Enum.Parse is
            // case-sensitive and throws on an unknown name.
            Android     = new EnemyType("Android",      74, 1, "Lightning Water", "Physical",          "Poison Ailment Death", "",          "Cannon Repair");
            ArmorWing   = new EnemyType("ArmorWing",    71, 1, "Wind Lightning",  "Physical Piercing", "",                     "",          "Screech");
            Automaton   = new EnemyType("Automaton",    55, 1, "Lightning",       "Physical",          "Poison Ailment Death", "",          "Cannon RepairSelf");
            Banshee     = new EnemyType("Banshee",      93, 1, "Light",           "Dark",              "Death Sound",          "",          "Screech Death");
            Barbegazi   = new EnemyType("Barbegazi",    43, 1, "Fire",            "",                  "Ice",                  "",          "Ice1");
            Beserker    = new EnemyType("Beserker",     55, 1, "",                "",                  "",                     "",          "Fury1");
            // Level 90 with might 4 gives MaxHP (8 + 270) × 4 = 1112, but STR is still only 93.
            Bigweed     = new EnemyType("Bigweed",      90, 4, "Fire Ice",        "Water Wind",        "",                     "Earth",     "Photosynth DirtRollBig");
            // With might 4, each whole sum is multiplied after the level terms. Level 8 gives
            // MaxHP (8 + 24) × 4 = 128, EXP (2 + 8 + 8) × 4 = 72, Money (3 + 8 + 6) × 4 = 68 and
            // Loot 2 × 4 = 8, while STR 11, CON 2 and SPD 6 ignore might.
            Boss1       = new EnemyType("Boss1",         8, 4, "Fire",            "",                  "Death",                "",          "DirtRollBig");
            Boss10      = new EnemyType("Boss10",       78, 4, "Lightning",       "Physical",          "Poison Ailment Death", "",          "CPU_Heal CPU_Attack CPU_Defense CPU_Inflict");
            Boss11      = new EnemyType("Boss11",       86, 4, "Light",           "Dark",              "Death",                "",          "Dark2 Death");
            Boss12      = new EnemyType("Boss12",       96, 4, "Light",           "Dark",              "Death",                "",          "Dark3 Medic");
            Boss12a     = new EnemyType("Boss12a",      92, 2, "",                "",                  "Death",                "",          "FirstAid");
            Boss12x     = new EnemyType("Boss12x",      97, 4, "Light Fire",      "",                  "Death Poison",         "Dark",      "Dissolve Death2");
            Boss2       = new EnemyType("Boss2",        16, 4, "",                "",                  "Death",                "",          "Suppress Grenade");
            Boss2a      = new EnemyType("Boss2a",       13, 2, "",                "",                  "Death",                "",          "Grenade");
            // The constructor fills each list from its own column, so one element can sit in two
            // lists at once, as Fire does here as both a strength and an absorb.
            Boss3a      = new EnemyType("Boss3a",       20, 3, "Water",           "Fire",              "Death",                "Fire",      "Fire1");
            Boss3b      = new EnemyType("Boss3b",       20, 3, "Fire",            "Ice",               "Death",                "Ice",       "Ice1");
            Boss3c      = new EnemyType("Boss3c",       20, 3, "Earth",           "Lightning",         "Death",                "Lightning", "Lightning1");
            Boss4       = new EnemyType("Boss4",        26, 4, "Water Ice",       "Fire",              "Death",                "Fire",      "Fire1 Photosynth");
            Boss4x      = new EnemyType("Boss4x",       80, 4, "Water Ice",       "Fire",              "Death",                "Fire",      "Fire3");
            Boss5       = new EnemyType("Boss5",        33, 4, "Ice",             "Fire Wind",         "Death",                "",          "Fire2 Wind2");
            Boss6       = new EnemyType("Boss6",        46, 4, "Fire",            "Ice",               "Death",                "Ice",       "Ice2 Blind");
            Boss7       = new EnemyType("Boss7",        60, 4, "",                "Physical",          "Death",                "",          "GeneralRage Suppress");
            Boss8       = new EnemyType("Boss8",        60, 4, "Light",           "Dark",              "Death",                "",          "Dark2 Death");
            Boss9       = new EnemyType("Boss9",        66, 4, "Lightning",       "Piercing",          "Death",                "",          "Cannon Mortar");
            Brigand     = new EnemyType("Brigand",       5, 1, "",                "",                  "",                     "",          "Steal");
            Bubble      = new EnemyType("Bubble",       22, 1, "Lightning",       "Water",             "",                     "Water",     "Water1");
            // Level 0 is the lowest level in the table: MaxHP 8, STR 3, CON 0, SPD 2, EXP 2, Money
            // 3 and Loot 0.
            Bushweed    = new EnemyType("Bushweed",      0, 1, "Fire Ice",        "Water Wind",        "",                     "",          "Photosynth DirtRoll");
            Cherub      = new EnemyType("Cherub",       63, 1, "Dark",            "Light",             "",                     "Light",     "Light1 FirstAid");
            DeadEater   = new EnemyType("DeadEater",    85, 1, "Light Fire",      "Dark",              "Death Poison",         "",          "Dissolve Death");
            DeadRat     = new EnemyType("DeadRat",      55, 1, "Light Fire",      "",                  "Death Poison",         "",          "Hiss");
            DeadWing    = new EnemyType("DeadWing",     39, 1, "Light Fire",      "",                  "Death Poison",         "",          "Screech");
            Defector    = new EnemyType("Defector",     73, 1, "",                "",                  "",                     "",          "Steal Grenade");
            DireRat     = new EnemyType("DireRat",      34, 1, "",                "",                  "",                     "",          "Hiss");
            DragonKin   = new EnemyType("DragonKin",    29, 1, "Ice",             "Fire",              "",                     "",          "Fire2");
            DreadWing   = new EnemyType("DreadWing",    15, 1, "Wind",            "",                  "",                     "",          "Screech");
            Drone       = new EnemyType("Drone",        86, 1, "Lightning",       "Physical",          "Poison Ailment Death", "",          "RayCharge");
            Droneweed   = new EnemyType("Droneweed",    86, 1, "Fire",            "Lightning",         "",                     "Lightning", "Lightning2");
            // An empty spell column gives no Split entries, so Spells stays the empty list made by
            // its initializer and this kind has nothing to cast.
            DryBones    = new EnemyType("DryBones",     51, 1, "Light Fire",      "Piercing",          "Death Poison",         "",          "");
            Elite       = new EnemyType("Elite",        56, 1, "",                "",                  "",                     "",          "Suppress Grenade");
            Emperor     = new EnemyType("Emperor",      94, 4, "Light",           "Dark Physical",     "Death",                "",          "Dark3 Suppress");
            Enforcer    = new EnemyType("Enforcer",     36, 1, "",                "",                  "",                     "",          "FlashBang");
            EvaMirror   = new EnemyType("EvaMirror",    92, 1, "Dark",            "",                  "Death",                "",          "Camo");
            // The largest row: level 100 with might 6 gives MaxHP 308 × 6 = 1848, EXP (2 + 100 +
            // 1250) × 6 = 8112, Money (3 + 100 + 1000) × 6 = 6618 and Loot 33 × 6 = 198.
            FinalA      = new EnemyType("FinalA",      100, 6, "",                "",                  "Death",                "",          "OmnisTactics OmnisCast OmnisHeal");
            FinalB      = new EnemyType("FinalB",      100, 6, "",                "",                  "Death",                "",          "OmnisCannon OmnisInflict");
            FinalC      = new EnemyType("FinalC",      100, 6, "",                "",                  "Death",                "",          "OmnisBarrier OmnisNullify");
            FinalD      = new EnemyType("FinalD",      100, 6, "",                "",                  "Death",                "",          "OmnisChange CheapFury");
            FinalE      = new EnemyType("FinalE",      100, 6, "",                "",                  "Death",                "",          "CheapHaste CheapBarrier");
            FinalF      = new EnemyType("FinalF",      100, 6, "",                "",                  "Death",                "",          "OmnisUltima");
            Fireweed    = new EnemyType("Fireweed",     22, 1, "Water Ice",       "Fire",              "",                     "Fire",      "Fire1 Photosynth");
            Firewheel   = new EnemyType("Firewheel",    77, 1, "Water Ice",       "Fire",              "",                     "Fire",      "Fire2");
            Ghost       = new EnemyType("Ghost",        24, 1, "Light",           "Physical",          "Death Poison",         "",          "GoInvisible Screech");
            GoldSlime   = new EnemyType("GoldSlime",    68, 1, "",                "Physical",          "",                     "",          "Dissolve");
            GoldSlimeX  = new EnemyType("GoldSlimeX",   72, 4, "",                "Physical",          "",                     "",          "Dissolve");
            Goop        = new EnemyType("Goop",         40, 1, "Fire",            "Physical",          "",                     "Water",     "Dissolve");
            GoopX       = new EnemyType("GoopX",        51, 1, "Fire",            "Physical",          "",                     "Water",     "Dissolve");
            Grunt       = new EnemyType("Grunt",        40, 1, "",                "",                  "",                     "",          "Grenade");
            Headless    = new EnemyType("Headless",     43, 1, "Light",           "",                  "Death Poison",         "",          "Gaze");
            Hob         = new EnemyType("Hob",          92, 1, "",                "",                  "",                     "",          "Sleep2 Steal");
            // Might 2 doubles the level-82 sums: MaxHP (8 + 246) × 2 = 508 and EXP (2 + 82 + 840)
            // × 2 = 1848.
            HonorGuard  = new EnemyType("HonorGuard",   82, 2, "",                "Physical",          "",                     "",          "Suppress");
            // Level 45 with might 4 gives MaxHP 143 × 4 = 572, EXP (2 + 45 + 253) × 4 = 1200,
            // Money (3 + 45 + 202) × 4 = 1000 and Loot 15 × 4 = 60.
            IceBoss     = new EnemyType("IceBoss",      45, 4, "Fire",            "Ice Water",         "Death",                "Ice",       "Ice2");
            Iceweed     = new EnemyType("Iceweed",      40, 1, "Fire",            "Ice",               "",                     "Ice",       "Ice1");
            Icewheel    = new EnemyType("Icewheel",     84, 1, "Fire",            "Ice",               "",                     "Ice",       "Ice2");
            Jellyfire   = new EnemyType("Jellyfire",    59, 1, "Water",           "Fire",              "",                     "Fire",      "Fire2");
            Jellyfish   = new EnemyType("Jellyfish",    62, 1, "Lightning",       "Water",             "",                     "Water",     "Water2 Lightning1");
            Kobold      = new EnemyType("Kobold",       77, 1, "",                "",                  "",                     "",          "Steal");
            KyneMirror  = new EnemyType("KyneMirror",   92, 1, "Dark",            "",                  "Death",                "",          "Camo");
            Leafwheel   = new EnemyType("Leafwheel",    92, 1, "Fire",            "Earth",             "",                     "Earth",     "Earth2");
            Mimic       = new EnemyType("Mimic",        30, 2, "",                "Physical",          "Death",                "",          "Steal");
            Nisse       = new EnemyType("Nisse",        35, 1, "",                "",                  "",                     "",          "Sleep1");
            Ooze        = new EnemyType("Ooze",         14, 1, "Fire",            "Physical",          "",                     "",          "Dissolve");
            OozeX       = new EnemyType("OozeX",        23, 1, "Fire",            "Physical",          "",                     "",          "Dissolve");
            Phantom     = new EnemyType("Phantom",      85, 1, "Light",           "Physical",          "Death Poison",         "",          "Death GoInvisible");
            Probe       = new EnemyType("Probe",        15, 1, "Lightning",       "",                  "Poison Ailment Death", "",          "Scan RayCharge");
            // Spells keep the order in which their names are written in the row, so this list
            // holds its six spells from Fire2 to Lightning2 in that order.
            Rainbow     = new EnemyType("Rainbow",      90, 4, "",                "",                  "Death",                "",          "Fire2 Ice2 Water2 Wind2 Earth2 Lightning2");
            Ranger      = new EnemyType("Ranger",       87, 1, "",                "",                  "",                     "",          "Steal Mortar");
            Recon       = new EnemyType("Recon",        15, 1, "",                "",                  "",                     "",          "FlashBang Scan");
            Renegade    = new EnemyType("Renegade",     87, 1, "",                "",                  "",                     "",          "Steal Grenade");
            Roach       = new EnemyType("Roach",        10, 1, "",                "",                  "",                     "",          "RoachJump Hiss");
            Scout       = new EnemyType("Scout",        11, 1, "",                "",                  "",                     "",          "Grenade");
            Seraph      = new EnemyType("Seraph",       79, 1, "Dark",            "Light",             "",                     "Light",     "Light2 Regain");
            Skeleton    = new EnemyType("Skeleton",     24, 1, "Light Fire",      "Piercing",          "Death Poison",         "",          "");
            // Level 1 gives MaxHP 11, STR 4, CON 0 (1 / 4 truncates), SPD 2, EXP 3, Money 4 and
            // Loot 0.
            Slime       = new EnemyType("Slime",         1, 1, "Fire",            "",                  "",                     "",          "Dissolve");
            SlimeX      = new EnemyType("SlimeX",        3, 1, "Fire",            "Water",             "",                     "",          "Dissolve");
            SoelMirror  = new EnemyType("SoelMirror",   92, 1, "Dark",            "",                  "Death",                "",          "Camo");
            SpecialOp   = new EnemyType("SpecialOp",    73, 1, "",                "",                  "",                     "",          "AirStrike Camo");
            TachiMirror = new EnemyType("TachiMirror",  92, 1, "Dark",            "",                  "Death",                "",          "Camo");
            Tank        = new EnemyType("Tank",         88, 1, "Lightning",       "Physical Piercing", "Poison Ailment Death", "",          "Cannon Mortar");
            Tank2       = new EnemyType("Tank2",        91, 1, "Lightning",       "Physical Piercing", "Poison Ailment Death", "",          "Cannon Mortar");
            Tomte       = new EnemyType("Tomte",        11, 1, "",                "",                  "",                     "",          "Steal");
            TomteMan    = new EnemyType("TomteMan",     90, 4, "",                "",                  "",                     "",          "Sleep2 Steal");
            Trooper     = new EnemyType("Trooper",      54, 1, "",                "",                  "",                     "",          "Grenade GasGrenade");
            WarTomte    = new EnemyType("WarTomte",     54, 1, "",                "",                  "",                     "",          "Steal Fury1");
            Warrior     = new EnemyType("Warrior",      29, 1, "",                "",                  "",                     "",          "Fury1");
            Watcher     = new EnemyType("Watcher",      78, 1, "Lightning",       "",                  "Poison Ailment Death", "",          "Gaze Scan");
            Waterbug    = new EnemyType("Waterbug",     62, 1, "Lightning",       "Water",             "",                     "Water",     "Water2");
            Weedweed    = new EnemyType("Weedweed",     92, 1, "Fire Ice",        "Water Wind",        "",                     "Earth",     "Photosynth DirtRollBig");
            WildRat     = new EnemyType("WildRat",       3, 1, "",                "",                  "",                     "",          "");
            Wing        = new EnemyType("Wing",          8, 1, "Wind",            "",                  "",                     "",          "Screech");
            Wingweed    = new EnemyType("Wingweed",     78, 1, "Fire Ice",        "Wind",              "",                     "Wind",      "Wind2");
            Wyrm        = new EnemyType("Wyrm",         63, 1, "Ice",             "Fire",              "",                     "Fire",      "Fire2 Wind2");
            WyrmLarva   = new EnemyType("WyrmLarva",    15, 1, "Ice",             "Fire",              "",                     "",          "Fire1");
        }

        /// <summary>
        /// The stats, experience, money and loot grow with the level; Spell.Init must have run.
        /// </summary>
        public EnemyType(string handle, int level, int might, string weaknesses, string strengths, string immunities, string absorbs, string spells)
        {
            // Name holds whatever Game.String returns for the handle in the "Enemies" group. The
            // handle itself is not stored.
            Name = Game.String(handle, "Enemies");
            // Only MaxHP and the three rewards scale with might. STR, CON and SPD come from the
            // level alone, so a boss row matches an ordinary kind of the same level in those
            // stats.
            Stats.MaxHP = (8 + level * 3) * might;
            Stats.STR = 3 + level;
            // Integer division truncates, so CON rises once every four levels: levels 0 to 3 give
            // 0, and level 70 gives 17.
            Stats.CON = level / 4;
            // SPD rises once every two levels, for example 2 + 15 / 2 = 9 at level 15.
            Stats.SPD = 2 + level / 2;
            // level * level is computed before the division, so this quadratic term outgrows the
            // linear part. At level 40 it adds 1600 / 8 = 200 to 42, giving 242 before might.
            EXP = (2 + level + level * level / 8) * might;
            // Same shape with a divisor of 10: level 40 gives 3 + 40 + 160 = 203 before might.
            Money = (3 + level + level * level / 10) * might;
            // The division runs before the multiplication, so the level is truncated first: level
            // 20 with might 3 gives 6 × 3 = 18.
            Loot = level / 3 * might;
            // Every kind starts with a physical attack, because no column of a row sets this.
            AttackElement = Element.Physical;
            // Each call builds a new list, so two kinds that name the same element never share one
            // list object.
            Weaknesses = elements(weaknesses);
            Strengths = elements(strengths);
            Immunities = elements(immunities);
            Absorbs = elements(absorbs);
            // Field initializers run before the constructor body, so Spells already exists here.
            // Spell.Get is called once per name, in row order.
            foreach (string spell in spells.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                Spells.Add(Spell.Get(spell));
        }

        /// <summary>
        /// Splits on single spaces and drops empty pieces, so an empty column gives an empty list
        /// and doubled spaces add nothing. Each piece goes through Enum.Parse&lt;Element&gt;.
        /// </summary>
        private static List<Element> elements(string names)
        {
            // The first name that does not parse throws out of the constructor, and so out of
            // Init. That stops Init at that row, and the fields of later rows are left unassigned.
            return new List<Element>(Array.ConvertAll(names.Split(' ', StringSplitOptions.RemoveEmptyEntries), Enum.Parse<Element>));
        }

        public string Name;
        public Stats Stats;
        /// <summary>
        /// Neither the constructor nor any row sets this. It keeps its default unless code that
        /// holds the kind assigns it.
        /// </summary>
        public CoordInt NewSpriteOffset;
        /// <summary>
        /// No row sets this, so every kind that Init makes starts with it false.
        /// </summary>
        public bool IsInvisible;
        /// <summary>
        /// Within this type, only Invariable sets this, and it sets it on the copy it returns.
        /// </summary>
        public bool NoHPVariation;
        /// <summary>
        /// Zero for every kind that Init makes, because the constructor leaves both classes unset.
        /// </summary>
        public int WeaponClass;
        public int ArmorClass;
        public Element AttackElement;
        public List<Element> Weaknesses;
        public List<Element> Strengths;
        public List<Element> Immunities;
        public List<Element> Absorbs;
        /// <summary>
        /// EXP, Money and Loot are fixed at construction. WithExtraHealth scales MaxHP alone, so a
        /// kind with extra health gives the same rewards.
        /// </summary>
        public int EXP;
        public int Money;
        public int Loot;

        /// <summary>
        /// What the kind may cast on its turn instead of attacking.
        /// </summary>
        public List<Spell> Spells = new List<Spell>();

        /// <summary>
        /// This kind without the random spread of MaxHP.
        /// </summary>
        public EnemyType Invariable()
        {
            // MemberwiseClone copies each field as it stands. The copy's element lists and Spells
            // therefore refer to the same list objects as this kind's.
            EnemyType type = (EnemyType)MemberwiseClone();
            // The flag is set through the copy, so the static instance's own NoHPVariation field
            // is not assigned here.
            type.NoHPVariation = true;
            return type;
        }

        /// <summary>
        /// This kind with its MaxHP multiplied by the factor.
        /// </summary>
        public EnemyType WithExtraHealth(int factor)
        {
            // Each call returns a new object, so the two methods chain:
            // Boss1.Invariable().WithExtraHealth(3) yields a kind with NoHPVariation set.
            EnemyType type = (EnemyType)MemberwiseClone();
            // Nothing bounds the factor: 3 turns Boss1's 128 into 384, 1 leaves it at 128, and 0
            // gives 0.
            type.Stats.MaxHP *= factor;
            return type;
        }
    }
}
