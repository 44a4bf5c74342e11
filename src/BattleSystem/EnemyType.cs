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
        /// Makes every kind; EnemyGroup.Init stores them in its formations.
        /// </summary>
        public static void Init()
        {
            Akhlut = new EnemyType("Akhlut");
            Android = new EnemyType("Android");
            ArmorWing = new EnemyType("ArmorWing");
            Automaton = new EnemyType("Automaton");
            Banshee = new EnemyType("Banshee");
            Barbegazi = new EnemyType("Barbegazi");
            Beserker = new EnemyType("Beserker");
            Bigweed = new EnemyType("Bigweed");
            Boss1 = new EnemyType("Boss1");
            Boss10 = new EnemyType("Boss10");
            Boss11 = new EnemyType("Boss11");
            Boss12 = new EnemyType("Boss12");
            Boss12a = new EnemyType("Boss12a");
            Boss12x = new EnemyType("Boss12x");
            Boss2 = new EnemyType("Boss2");
            Boss2a = new EnemyType("Boss2a");
            Boss3a = new EnemyType("Boss3a");
            Boss3b = new EnemyType("Boss3b");
            Boss3c = new EnemyType("Boss3c");
            Boss4 = new EnemyType("Boss4");
            Boss4x = new EnemyType("Boss4x");
            Boss5 = new EnemyType("Boss5");
            Boss6 = new EnemyType("Boss6");
            Boss7 = new EnemyType("Boss7");
            Boss8 = new EnemyType("Boss8");
            Boss9 = new EnemyType("Boss9");
            Brigand = new EnemyType("Brigand");
            Bubble = new EnemyType("Bubble");
            Bushweed = new EnemyType("Bushweed");
            Cherub = new EnemyType("Cherub");
            DeadEater = new EnemyType("DeadEater");
            DeadRat = new EnemyType("DeadRat");
            DeadWing = new EnemyType("DeadWing");
            Defector = new EnemyType("Defector");
            DireRat = new EnemyType("DireRat");
            DragonKin = new EnemyType("DragonKin");
            DreadWing = new EnemyType("DreadWing");
            Drone = new EnemyType("Drone");
            Droneweed = new EnemyType("Droneweed");
            DryBones = new EnemyType("DryBones");
            Elite = new EnemyType("Elite");
            Emperor = new EnemyType("Emperor");
            Enforcer = new EnemyType("Enforcer");
            EvaMirror = new EnemyType("EvaMirror");
            FinalA = new EnemyType("FinalA");
            FinalB = new EnemyType("FinalB");
            FinalC = new EnemyType("FinalC");
            FinalD = new EnemyType("FinalD");
            FinalE = new EnemyType("FinalE");
            FinalF = new EnemyType("FinalF");
            Fireweed = new EnemyType("Fireweed");
            Firewheel = new EnemyType("Firewheel");
            Ghost = new EnemyType("Ghost");
            GoldSlime = new EnemyType("GoldSlime");
            GoldSlimeX = new EnemyType("GoldSlimeX");
            Goop = new EnemyType("Goop");
            GoopX = new EnemyType("GoopX");
            Grunt = new EnemyType("Grunt");
            Headless = new EnemyType("Headless");
            Hob = new EnemyType("Hob");
            HonorGuard = new EnemyType("HonorGuard");
            IceBoss = new EnemyType("IceBoss");
            Iceweed = new EnemyType("Iceweed");
            Icewheel = new EnemyType("Icewheel");
            Jellyfire = new EnemyType("Jellyfire");
            Jellyfish = new EnemyType("Jellyfish");
            Kobold = new EnemyType("Kobold");
            KyneMirror = new EnemyType("KyneMirror");
            Leafwheel = new EnemyType("Leafwheel");
            Mimic = new EnemyType("Mimic");
            Nisse = new EnemyType("Nisse");
            Ooze = new EnemyType("Ooze");
            OozeX = new EnemyType("OozeX");
            Phantom = new EnemyType("Phantom");
            Probe = new EnemyType("Probe");
            Rainbow = new EnemyType("Rainbow");
            Ranger = new EnemyType("Ranger");
            Recon = new EnemyType("Recon");
            Renegade = new EnemyType("Renegade");
            Roach = new EnemyType("Roach");
            Scout = new EnemyType("Scout");
            Seraph = new EnemyType("Seraph");
            Skeleton = new EnemyType("Skeleton");
            Slime = new EnemyType("Slime");
            SlimeX = new EnemyType("SlimeX");
            SoelMirror = new EnemyType("SoelMirror");
            SpecialOp = new EnemyType("SpecialOp");
            TachiMirror = new EnemyType("TachiMirror");
            Tank = new EnemyType("Tank");
            Tank2 = new EnemyType("Tank2");
            Tomte = new EnemyType("Tomte");
            TomteMan = new EnemyType("TomteMan");
            Trooper = new EnemyType("Trooper");
            WarTomte = new EnemyType("WarTomte");
            Warrior = new EnemyType("Warrior");
            Watcher = new EnemyType("Watcher");
            Waterbug = new EnemyType("Waterbug");
            Weedweed = new EnemyType("Weedweed");
            WildRat = new EnemyType("WildRat");
            Wing = new EnemyType("Wing");
            Wingweed = new EnemyType("Wingweed");
            Wyrm = new EnemyType("Wyrm");
            WyrmLarva = new EnemyType("WyrmLarva");
        }

        public EnemyType(string handle)
        {
            Name = Game.String(handle, "Enemies");
        }

        public string Name;
        public Stats Stats;
        public CoordInt NewSpriteOffset;
        public bool IsInvisible;
        public bool NoHPVariation;
        public int WeaponClass;
        public int ArmorClass;
        public Element AttackElement;
        public List<Element> Weaknesses = new List<Element>();
        public List<Element> Strengths = new List<Element>();
        public List<Element> Immunities = new List<Element>();
        public List<Element> Absorbs = new List<Element>();

        /// <summary>
        /// This kind without the random spread of MaxHP.
        /// </summary>
        public EnemyType Invariable()
        {
            EnemyType type = (EnemyType)MemberwiseClone();
            type.NoHPVariation = true;
            return type;
        }

        /// <summary>
        /// This kind with its MaxHP multiplied by the factor.
        /// </summary>
        public EnemyType WithExtraHealth(int factor)
        {
            EnemyType type = (EnemyType)MemberwiseClone();
            type.Stats.MaxHP *= factor;
            return type;
        }
    }
}
