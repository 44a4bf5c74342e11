/*
 * Builds the overworld's visitable places and runs the scripted events that happen at each one.
 * Init fills the static 24 by 24 Map grid, plus the separate FinalShop, with Location objects.
 * Each object's fields describe its services, and its delegate fields point at the static handlers
 * below. Most handlers set the shared static parent to their location's handle, then queue Lines,
 * Cues, SFX and deferred MethodCalls chosen by Switch checks and inventory, and then start them
 * with Script.Play, usually through root so the visit menu reopens. Several handlers rewrite their
 * own Map entry (music, shop list, markup, name, ferry, chief option), so entries hold live state
 * until Init runs again. Chief handlers grant one-time stat boosts and call GetChiefBoost, which
 * also unlocks an achievement once all thirty chief switches are set.
 */
namespace CalveVan.Maps
{
    using System;
    using System.Collections.Generic;
    using CalveVan.Audio;
    using CalveVan.Characters;
    using CalveVan.Extras;
    using CalveVan.BattleSystem;
    using CalveVan.Items;
    using CalveVan.Scripting;
    using VisionRiders.OFE;
    using VisionRiders.OFE.Graphics;

    /// <summary>
    /// A location in the overworld map.
    /// </summary>
    public class Location
    {
        #region Properties

        /// <summary>
        /// These are the coordinates to MINV and MINS.
        /// </summary>
        public static Location[,] Map;

        /// <summary>
        /// The town's name.
        /// </summary>
        public string Name;

        /// <summary>
        /// The name of the school, should one exist.
        /// </summary>
        public string UniversityName;

        /// <summary>
        /// This location's music.
        /// </summary>
        public int Music;

        /// <summary>
        /// The message categorization Id to display when entering.
        /// </summary>
        public string Welcome;

        /// <summary>
        /// The method to run on enter.
        /// </summary>
        public Action Enter;

        /// <summary>
        /// The method to run on leave.
        /// </summary>
        public Action Leave;

        /// <summary>
        /// Whether this location can be revisited without restrictions.
        /// </summary>
        public bool Respawn;

        /// <summary>
        /// Whether the town has a tavern.
        /// </summary>
        public bool HasTavern = false;

        /// <summary>
        /// The amount it costs to stay in the tavern.
        /// </summary>
        public int TavernCost;

        /// <summary>
        /// Whether the town has a healer.
        /// </summary>
        public bool HasClinic = false;

        /// <summary>
        /// Whether the town has a university.
        /// </summary>
        public bool HasUniversity = false;

        /// <summary>
        /// The method to run when hearing the rumors.
        /// </summary>
        public Action GetNews = null;

        /// <summary>
        /// The method to run on search.
        /// </summary>
        public Action Search = null;

        /// <summary>
        /// The method to run on "See Chief."
        /// </summary>
        public Action SeeChief = null;

        /// <summary>
        /// The switch to check for the chief's boost.
        /// </summary>
        public string ChiefSwitch;

        /// <summary>
        /// Whether this can be dubbed a "Trading Post."
        /// </summary>
        public bool HasTradingPost;

        /// <summary>
        /// What the shop sells.
        /// </summary>
        public List<Item> Shop;

        /// <summary>
        /// The amount to markup the items in Shop by when selling the player the goods.
        /// </summary>
        public float ShopMarkup;

        /// <summary>
        /// Whether there's nothing here beside a shop -- so it's not part of the state's overworld if true.
        /// </summary>
        public bool IsJustShop = false;

        /// <summary>
        /// Whether the location pays a premium for goods sold at the trading post.
        /// </summary>
        public bool PaysExtraForSellingGoods = false;

        /// <summary>
        /// The method to run when taking the ferry.
        /// </summary>
        public Action<VisitLocation> Ferry;

        /// <summary>
        /// Whether this location's ferry or propeller vehicle can always be ridden, witout having to drop in the same square as it.
        /// </summary>
        public bool CanAlwaysRideFerry = false;

        /// <summary>
        /// Whether this location has a spaceship.
        /// </summary>
        public bool HasSpaceship = false;

        /// <summary>
        /// Whether to not reseat the angle when visiting this location (such as via a ferry user)
        /// </summary>
        public bool DoNotReorient = false;

        /// <summary>
        /// The location in the final shoppe, where all the best items are sold.
        /// </summary>
        public static Location FinalShop;

        /// <summary>
        /// The handle of the location whose lines are currently shown.
        /// </summary>
        private static string parent;

        #endregion

        #region Static Methods

        /// <summary>
        /// Initializes the Map data.
        /// </summary>
        public static void Init()
        {
            // A fresh array is created on every call to Init. Any Music, Shop, ShopMarkup, Name,
            // Ferry, HasClinic or SeeChief changes that handlers made to older entries are
            // dropped. Cells that are never assigned stay null. Init calls the constructor and
            // Item.Find many times, so Program.Strings and the item lookup must already be usable
            // when Init is called.
            Map = new Location[24, 24];  // Reset the main destinations.

            // Every block follows one pattern. The constructor loads the strings for the handle
            // and sets the defaults, and then only the fields that differ are assigned. The
            // ChiefSwitch strings given to chief towns run from 0xB000 to 0xB01D; they are the
            // same thirty switches that GetChiefBoost tests. Minas's Shop is left as the
            // constructor's empty list here because MinasEnter builds a new list on every entry.
            Location loc = new Location("Minas");  // MINS
            loc.Enter = new Action(MinasEnter);
            loc.SeeChief = new Action(MinasChief);
            loc.ChiefSwitch = "0xB000";
            loc.HasTavern = true;
            // TavernCost 1 replaces the constructor's default of 10. HunterCamp and Plous use 2,
            // and every other tavern town keeps 10.
            loc.TavernCost = 1;
            loc.HasClinic = true;
            loc.GetNews = new Action(MinasNews);
            // 0.8 is below the default of 1. MinasEnter replaces the shop list on each entry but
            // never touches this markup, so the value set here stays in force until Init runs
            // again.
            loc.ShopMarkup = 0.8f;
            loc.HasSpaceship = true;
            // The entry is stored after it has been configured. Later blocks write Map[x, y] = loc
            // = new Location(...) first and configure it afterwards; this has the same effect,
            // because the array holds a reference to the object.
            Map[10, 8] = loc;

            // HunterCamp keeps the empty default Shop and binds no Enter handler, so only the
            // rumor handler varies its text.
            loc = new Location("HunterCamp");
            loc.Music = 11;
            loc.HasTavern = true;
            loc.TavernCost = 2;
            loc.GetNews = new Action(HunterCampNews);
            Map[10, 9] = loc;

            // This is a chained assignment: Map[9, 8] and loc refer to the same new object before
            // any field is set. A markup of 2 is twice the default. Only WizardHut (2.5), Konst
            // (15) and DreamCity (30) are set higher in Init.
            Map[9, 8] = loc = new Location("TradingPost");
            loc.Music = 11;
            loc.GetNews = new Action(TradingPostNews);
            loc.HasTavern = true;
            loc.ShopMarkup = 2;
            // Each shop list is built from Item.Find lookups by name while Init runs. The List
            // keeps the order written here.
            loc.Shop = new List<Item>
            {
                Item.Find("FireScroll"),
                Item.Find("IceScroll"),
                Item.Find("WaterScroll"),
                Item.Find("LightningScroll"),
                Item.Find("WindScroll"),
                Item.Find("EarthScroll")
            };

            // Plous sets no Music, so it keeps the constructor's 6. It also keeps the default
            // markup of 1.
            loc = new Location("Plous");  // MAPTUP. Now MINC, since MAPTUP is somewhere else.
            loc.HasTavern = true;
            loc.SeeChief = new Action(PlousChief);
            loc.ChiefSwitch = "0xB001";
            loc.TavernCost = 2;
            loc.HasClinic = true;
            loc.Enter = new Action(PlousEnter);
            loc.GetNews = new Action(PlousNews);
            loc.Shop = new List<Item>
            {
                Item.Find("Heal1"),
                Item.Find("ThrowingStars"),
                Item.Find("LeatherShield"),
                Item.Find("LeatherGloves"),
                Item.Find("LeatherBoots")
            };
            Map[8, 9] = loc;

            // FishingVillage has a tavern but keeps the default TavernCost of 10.
            loc = new Location("FishingVillage");
            loc.Music = 11;
            loc.HasTavern = true;
            loc.GetNews = new Action(FishingVillageNews);
            loc.Shop = new List<Item>
            {
                Item.Find("Heal1"),
                Item.Find("Net"),
                Item.Find("Bait")
            };
            Map[7, 9] = loc;

            // Maltup's Music is not set here. MaltupEnter writes Map[6, 8].Music on every entry,
            // so the default only lasts until the first visit.
            loc = new Location("Maltup");  // MAP20
            loc.HasTavern = true;
            loc.Enter = new Action(MaltupEnter);
            loc.GetNews = new Action(MaltupNews);
            loc.SeeChief = new Action(MaltupChief);
            loc.ChiefSwitch = "0xB002";
            loc.HasClinic = true;
            loc.ShopMarkup = 1.1f;
            loc.Shop = new List<Item>()
            {
                Item.Find("Heal1"),
                Item.Find("ThrowingStars"),
                Item.Find("CombatKnife"),
                Item.Find("LeatherVest")
            };
            Map[6, 8] = loc;

            // HasTradingPost is set to false explicitly because the constructor defaults it to
            // true. LakesideFerryFerry chooses one of two positions inside this same cell, (8, 7),
            // from the party's Y position.
            loc = new Location("LakesideFerry");  // MAP1F
            loc.Music = 11;
            loc.Ferry = new Action<VisitLocation>(LakesideFerryFerry);
            loc.GetNews = new Action(LakesideFerryNews);
            loc.HasTradingPost = false;
            Map[8, 7] = loc;

            // Respawn is cleared, overriding the constructor's true. DigSiteNews is the only
            // handler here, and it pays out for a CursedArtifact.
            Map[9, 9] = loc = new Location("DigSite");
            loc.Music = 11;
            loc.HasTradingPost = false;
            loc.Respawn = false;
            loc.GetNews = new Action(DigSiteNews);

            // Addit gets a ChiefSwitch but no SeeChief delegate here. AdditEnter binds or clears
            // AdditChief on every entry according to switch 0x006B, so the chief option appears
            // only once that switch is set.
            Map[11, 8] = loc = new Location("Addit");  // MAP21
            loc.ChiefSwitch = "0xB008";
            loc.Enter = new Action(AdditEnter);
            loc.HasTavern = true;
            loc.GetNews = new Action(AdditNews);
            // AdditFerry charges 100, and its callback gives the party a FerryTicket and warps it
            // to cell (10, 10), which is Subta's cell below. SubtaFerry accepts the ticket as a
            // free ride back.
            loc.Ferry = new Action<VisitLocation>(AdditFerry);
            loc.ShopMarkup = 1.05f;
            loc.Shop = new List<Item>
            {
                Item.Find("Heal1"),
                Item.Find("Reborn1"),
                Item.Find("WoodenSword")
            };

            // Subta has no shop items and no Enter handler. Its ferry leads back to Addit's cell
            // (11, 8).
            Map[10, 10] = loc = new Location("Subta");  // MAP3A
            loc.Music = 11;
            loc.HasTavern = true;
            loc.GetNews = new Action(SubtaNews);
            loc.Ferry = new Action<VisitLocation>(SubtaFerry);

            // Pye keeps the default markup of 1. PyeChief raises the Hero's STR by one, the
            // smallest boost in this file.
            Map[9, 11] = loc = new Location("Pye");
            loc.HasTavern = true;
            loc.HasClinic = true;
            loc.GetNews = new Action(PyeNews);
            loc.SeeChief = new Action(PyeChief);
            loc.ChiefSwitch = "0xB003";
            loc.Shop = new List<Item>
            {
                Item.Find("Heal1"),
                Item.Find("CopperSword"),
                Item.Find("ShortSword"),
                Item.Find("LeatherVest"),
                Item.Find("LeatherArmor")
            };

            // GoraShop sells a single item. GoraShopEnter plays its long welcome only while
            // CheckAndThrow on 0x0005 returns false.
            Map[11, 10] = loc = new Location("GoraShop");
            loc.Music = 11;
            loc.Enter = new Action(GoraShopEnter);
            loc.HasTradingPost = false;
            loc.Respawn = false;
            loc.Shop = new List<Item> { Item.Find("PetWeedgora") };

            // The den is the first of five entries with a Leave handler; Pier, ToolShop,
            // HiddenOasis and Set are the others. Each one moves the party one step in Y and turns
            // it south. A markup of 0.7 is the lowest in Init, shared with SupplyDepot.
            Map[20, 17] = loc = new Location("SmugglersDen");
            loc.Music = 17;
            loc.Enter = new Action(SmugglersEnter);
            loc.Leave = new Action(SmugglersLeave);
            loc.GetNews = new Action(SmugglersNews);
            loc.Respawn = false;
            loc.ShopMarkup = 0.7f;
            loc.Shop = new List<Item>
            {
                Item.Find("Heal1"),
                Item.Find("Scan"),
                Item.Find("ThrowingStars"),
                Item.Find("CopperSword"),
                Item.Find("Club"),
                Item.Find("SapGloves"),
                Item.Find("LeatherVest")
            };

            // Until switch 0x005F is set, DivinChief pays a gift instead of talking. Its boost
            // also needs Girl to be in the party.
            Map[11, 6] = loc = new Location("Divin");  // MAPF0
            loc.HasTavern = true;
            loc.HasClinic = true;
            loc.Enter = new Action(DivinEnter);
            loc.SeeChief = new Action(DivinChief);
            loc.ChiefSwitch = "0xB004";
            loc.GetNews = new Action(DivinNews);
            loc.ShopMarkup = 0.9f;
            loc.Shop = new List<Item>
            {
                Item.Find("Heal2"),
                Item.Find("ShortBow"),
                Item.Find("IronLance"),
                Item.Find("CombatKnife"),
                Item.Find("Dagger"),
                Item.Find("LeatherArmor")
            };

            // Ekspon is one of the five entries flagged HasUniversity; Madricks, Lambda, Loggik
            // and Set are the others. UniversityName is loaded for every location by the
            // constructor, whatever this flag says.
            Map[9, 6] = loc = new Location("Ekspon");  // MAPF2
            loc.Enter = new Action(EksponEnter);
            loc.HasTavern = true;
            loc.HasClinic = true;
            loc.HasUniversity = true;
            loc.SeeChief = new Action(EksponChief);
            loc.ChiefSwitch = "0xB006";
            loc.GetNews = new Action(EksponNews);
            loc.ShopMarkup = 1.2f;
            loc.Shop = new List<Item>
            {
                Item.Find("Heal2"),
                Item.Find("Escape"),
                Item.Find("BattleAx"),
                Item.Find("WarHammer"),
                Item.Find("IronLance"),
                Item.Find("LeatherArmor"),
                Item.Find("Chainmail")
            };

            // Depending on switches, TimesEnter can end the visit at once.
            Map[9, 5] = loc = new Location("Times");  // MAPF3
            loc.Enter = new Action(TimesEnter);
            loc.HasTavern = true;
            loc.SeeChief = new Action(TimesChief);
            loc.ChiefSwitch = "0xB007";
            loc.GetNews = new Action(TimesNews);
            loc.Shop = new List<Item>
            {
                Item.Find("Heal2"),
                Item.Find("Escape"),
                Item.Find("Shawl"),
                Item.Find("FingerlessGloves"),
                Item.Find("WoodShield"),
                Item.Find("LeatherBoots"),
                Item.Find("Talisman")
            };

            // Kombu has no Ferry here. KombuEnter renames the entry and binds KombuFerry only when
            // switch 0xCF04 is set.
            Map[11, 7] = loc = new Location("Kombu");
            loc.Music = 11;
            loc.Enter = new Action(KombuEnter);
            loc.HasTavern = true;
            loc.GetNews = new Action(KombuNews);
            loc.ShopMarkup = 0.75f;
            loc.Shop = new List<Item>
            {
                Item.Find("Heal2"),
                Item.Find("Escape"),
                Item.Find("Scan"),
                Item.Find("Sextant")
            };

            // Sheperds has a clinic but no tavern. Its ten scrolls are the same list Parchant
            // sells, and WizardHut sells them with PhilosopherStone added.
            Map[7, 7] = loc = new Location("Sheperds");
            loc.Music = 11;
            loc.GetNews = new Action(SheperdsNews);
            loc.HasClinic = true;
            loc.ShopMarkup = 1.08f;
            loc.Shop = new List<Item>
            {
                Item.Find("VisibleScroll"),
                Item.Find("StrengthScroll"),
                Item.Find("DefenseScroll"),
                Item.Find("SpeedScroll"),
                Item.Find("FireScroll"),
                Item.Find("IceScroll"),
                Item.Find("WaterScroll"),
                Item.Find("LightningScroll"),
                Item.Find("WindScroll"),
                Item.Find("EarthScroll")
            };

            // SkarutFerry tests several switches before it offers its fare of 250, and on one path
            // it starts the mission that PierEnter continues.
            Map[6, 7] = loc = new Location("Skarut");
            loc.HasTavern = true;
            loc.SeeChief = new Action(SkarutChief);
            loc.ChiefSwitch = "0xB005";
            loc.GetNews = new Action(SkarutNews);
            loc.Ferry = new Action<VisitLocation>(SkarutFerry);
            loc.Shop = new List<Item>
            {
                Item.Find("Heal2"),
                Item.Find("Life1"),
                Item.Find("Escape"),
                Item.Find("BattleAx"),
                Item.Find("Raincoat"),
                Item.Find("Scarf")
            };

            // Divers binds only GetNews. DiverNews adds one line when Character.Ally is in the
            // party.
            Map[8, 6] = loc = new Location("Divers");  // MAPF5
            loc.GetNews = new Action(DiverNews);
            loc.Respawn = false;
            loc.Music = 11;
            loc.Shop = new List<Item>
            {
                Item.Find("Net"),
                Item.Find("Bait"),
                Item.Find("PearlArmor"),
                Item.Find("ThirdEye")
            };

            // Pier's Enter handler continues the ferry mission: it reacts to switch 0x0060, which
            // SkarutFerry throws.
            Map[10, 14] = loc = new Location("Pier");
            loc.Enter = new Action(PierEnter);
            loc.Music = 17;
            loc.HasTradingPost = false;
            loc.Leave = new Action(PierLeave);
            loc.GetNews = new Action(PierNews);
            loc.ShopMarkup = 1.1f;
            loc.Respawn = false;
            loc.Shop = new List<Item>
            {
                Item.Find("Heal2"),
                Item.Find("Antidote"),
                Item.Find("Net"),
                Item.Find("Bait")
            };

            // Obelus's chief, rumor and ferry handlers branch on holding the Translator item. The
            // handlers for Parchant, Prime, Madricks, Sehn, Dot, Bayou and Konst do the same.
            Map[4, 7] = loc = new Location("Obelus");
            loc.HasTavern = true;
            loc.HasClinic = true;
            loc.SeeChief = new Action(ObelusChief);
            loc.ChiefSwitch = "0xB009";
            loc.Ferry = new Action<VisitLocation>(ObelusFerry);
            loc.GetNews = new Action(ObelusNews);
            loc.ShopMarkup = 1.1f;
            loc.Shop = new List<Item>
            {
                Item.Find("Heal2"),
                Item.Find("Scan"),
                Item.Find("Antidote"),
                Item.Find("ShortBow"),
                Item.Find("VisibleScroll"),
                Item.Find("ArmingSword"),
                Item.Find("Rapier"),
                Item.Find("Chainmail"),
                Item.Find("Cuirass")
            };

            // Sehn has a tavern and a clinic but an empty Shop. SehnNews ends the visit when the
            // party lacks the Translator.
            Map[4, 8] = loc = new Location("Sehn");
            loc.Music = 11;
            loc.HasTavern = true;
            loc.HasClinic = true;
            loc.GetNews = new Action(SehnNews);

            // The trailing comma inside the initializer is legal C# and adds no element, so Dot's
            // shop has two items.
            Map[3, 8] = loc = new Location("Dot");
            loc.Music = 11;
            loc.GetNews = new Action(DotNews);
            loc.Shop = new List<Item>
            {
                Item.Find("Wine"),
                Item.Find("Antidote"),
            };

            // Parchant's chief adds 2 CON to Ally, and only when Ally is in the party and the
            // Translator is held.
            Map[3, 4] = loc = new Location("Parchant");
            loc.HasTavern = true;
            loc.HasClinic = true;
            loc.SeeChief = new Action(ParchantChief);
            loc.ChiefSwitch = "0xB00A";
            loc.GetNews = new Action(ParchantNews);
            loc.ShopMarkup = 0.9f;
            loc.Shop = new List<Item>
            {
                Item.Find("VisibleScroll"),
                Item.Find("StrengthScroll"),
                Item.Find("DefenseScroll"),
                Item.Find("SpeedScroll"),
                Item.Find("FireScroll"),
                Item.Find("IceScroll"),
                Item.Find("WaterScroll"),
                Item.Find("LightningScroll"),
                Item.Find("WindScroll"),
                Item.Find("EarthScroll")
            };

            // When the Translator is missing, Madricks's chief returns straight after the gift, so
            // the boost and GetChiefBoost are skipped.
            Map[2, 7] = loc = new Location("Madricks");  // MAPTUR
            loc.HasTavern = true;
            loc.HasUniversity = true;
            loc.SeeChief = new Action(MadricksChief);
            loc.ChiefSwitch = "0xB00C";
            loc.GetNews = new Action(MadricksNews);
            loc.Shop = new List<Item>
            {
                Item.Find("Heal2"),
                Item.Find("ArmingSword"),
                Item.Find("Rapier"),
                Item.Find("ShortBow"),
                Item.Find("KiteShield"),
                Item.Find("Purse")
            };

            // Prime binds Ferry through a lambda instead of new Action<VisitLocation>(...). Both
            // forms give a delegate that passes the VisitLocation on to PrimeFerry.
            Map[5, 4] = loc = new Location("Prime");  // MAPTUS
            loc.Enter = new Action(PrimeEnter);
            loc.HasTavern = true;
            loc.HasClinic = true;
            loc.SeeChief = new Action(PrimeChief);
            loc.ChiefSwitch = "0xB00B";
            loc.GetNews = new Action(PrimeNews);
            loc.Ferry = (l) => PrimeFerry(l);
            loc.ShopMarkup = 1.4f;
            loc.Shop = new List<Item>
            {
                Item.Find("ArmingSword"),
                Item.Find("Rapier"),
                Item.Find("Bandana"),
                Item.Find("Talisman"),
                Item.Find("Vambrace"),
                Item.Find("Aspis"),
                Item.Find("LeatherBoots")
            };

            // Bayou has neither a tavern nor a clinic, only a shop at 0.9 and a rumor page.
            Map[4, 5] = loc = new Location("Bayou");
            loc.Music = 11;
            loc.GetNews = new Action(BayouNews);
            loc.ShopMarkup = 0.9f;
            loc.Shop = new List<Item>
            {
                Item.Find("Heal2"),
                Item.Find("Scan"),
                Item.Find("ShortBow"),
                Item.Find("DowsingRod")
            };

            // Konst's markup of 15.0 is the second highest in Init, after DreamCity's 30.
            // KonstFerry leads to cell (2, 3), which is Tregun, and TregunFerry leads back to (2,
            // 5), which is Konst.
            Map[2, 5] = loc = new Location("Konst");
            loc.Music = 11;
            loc.HasTavern = true;
            loc.GetNews = new Action(KonstNews);
            loc.Ferry = (l) => KonstFerry(l);
            loc.ShopMarkup = 15.0f;
            loc.Shop = new List<Item>
            {
                Item.Find("Heal2"),
                Item.Find("Life1"),
                Item.Find("Wine"),
                Item.Find("Escape"),
                Item.Find("Talisman"),
                Item.Find("Shawl")
            };

            // ToolShop sits at (16, 10) and uses the same Leave steps as the den.
            Map[16, 10] = loc = new Location("ToolShop");
            loc.Music = 17;
            loc.GetNews = new Action(ToolShopNews);
            loc.Leave = new Action(ToolShopLeave);
            loc.Respawn = false;
            loc.ShopMarkup = 1.1f;
            loc.Shop = new List<Item>
            {
                Item.Find("Heal2"),
                Item.Find("Medicine"),
                Item.Find("ShortBow"),
                Item.Find("Escape"),
                Item.Find("Net"),
                Item.Find("Reborn1")
            };

            // Neggat's ferry, with a fare of 2000, leads to cell (5, 4), which is Prime.
            // PrimeFerry leads back to (5, 2), which is Neggat.
            Map[5, 2] = loc = new Location("Neggat");
            loc.HasTavern = true;
            loc.HasClinic = true;
            loc.SeeChief = new Action(NeggatChief);
            loc.GetNews = new Action(NeggatNews);
            loc.ChiefSwitch = "0xB00D";
            loc.Ferry = new Action<VisitLocation>(NeggatFerry);
            loc.ShopMarkup = 1.25f;
            loc.Shop = new List<Item>
            {
                Item.Find("Longbow"),
                Item.Find("Icicle"),
                Item.Find("Parka"),
                Item.Find("Cuirass")
            };

            // Posta's Ferry is not bound here. PostaEnter and PostaNews bind PostaFerry only after
            // switch 0x0089 is set, and only while the party holds no WaterShoes.
            Map[3, 2] = loc = new Location("Posta");  // MAPF4
            loc.Enter = new Action(PostaEnter);
            loc.HasTavern = true;
            loc.HasClinic = true;
            loc.GetNews = new Action(PostaNews);
            loc.SeeChief = new Action(PostaChief);
            loc.ChiefSwitch = "0xB00E";
            loc.Shop = new List<Item>
            {
                Item.Find("Heal3"),
                Item.Find("Life1"),
                Item.Find("Scan"),
                Item.Find("Parka"),
                Item.Find("Whistle"),
                Item.Find("CheapMagic"),
                Item.Find("Bait"),
                Item.Find("Net")
            };

            // TangeanNews ends with askAboutAbandonedVillage, which may switch parent to Abandoned
            // for two extra lines.
            Map[4, 2] = loc = new Location("Tangean");  // MAPTUQ
            loc.Music = 11;
            loc.HasTavern = true;
            loc.GetNews = new Action(TangeanNews);
            loc.ShopMarkup = 1.1f;
            loc.Shop = new List<Item>
            {
                Item.Find("Heal2"),
                Item.Find("Heal3"),
                Item.Find("Antidote"),
                Item.Find("Life1"),
                Item.Find("Reborn1")
            };

            // Exe's ShopMarkup stays at the default 1 here. ExeEnter overwrites it on every entry,
            // depending on whether a Voucher is held.
            Map[8, 1] = loc = new Location("Exe");
            loc.Music = 11;
            loc.GetNews = new Action(ExeNews);
            loc.Enter = new Action(ExeEnter);
            loc.Shop = new List<Item>
            {
                Item.Find("Life2"),
                Item.Find("SleepDust"),
                Item.Find("HumanCleaver"),
                Item.Find("Cloak"),
                Item.Find("Whistle"),
                Item.Find("Bandana"),
                Item.Find("IceRing"),
                Item.Find("WaterRing")
            };

            // Abandoned Village
            Map[6, 1] = loc = new Location("Abandoned");
            // The abandoned village has no shop, tavern or clinic. Search is bound, and
            // AbandonedSearch is where switch 0x0080 is tested with CheckAndThrow.
            loc.Music = 21;
            loc.Respawn = false;
            loc.HasTradingPost = false;
            loc.Enter = new Action(AbandonedEnter);
            loc.Search = new Action(AbandonedSearch);

            // KalkuluNews calls askAboutAbandonedVillage only when 0xCF05 and 0x0087 are both set.
            Map[7, 2] = loc = new Location("Kalkulu");
            loc.Music = 11;
            loc.GetNews = new Action(KalkuluNews);
            loc.ShopMarkup = 0.89f;
            loc.Shop = new List<Item>
            {
                Item.Find("Scan"),
                Item.Find("Longbow")
            };

            // The handle is spelled Raddik, while the handler is named RaddickNews. The handler
            // sets parent to Raddik, which matches this handle, so its lines come from the same
            // dialogue section.
            Map[7, 3] = loc = new Location("Raddik");
            loc.Music = 11;
            loc.HasTavern = true;
            loc.GetNews = new Action(RaddickNews);
            loc.Shop = new List<Item>
            {
                Item.Find("Heal2"),
                Item.Find("Heal3"),
                Item.Find("VisibleScroll"),
                Item.Find("ArmingSword"),
                Item.Find("Cuirass")
            };

            // LambdaEnter trades OreX1 for OreX2 on entry. Lambda's ferry goes to cell (11, 7),
            // which is Kombu, and KombuFerry goes back to (9, 4), which is Lambda.
            Map[9, 4] = loc = new Location("Lambda");
            loc.Enter = new Action(LambdaEnter);
            loc.HasTavern = true;
            loc.HasUniversity = true;
            loc.SeeChief = new Action(LambdaChief);
            loc.ChiefSwitch = "0xB00F";
            loc.GetNews = new Action(LambdaNews);
            loc.Ferry = new Action<VisitLocation>(LambdaFerry);
            loc.ShopMarkup = 1.4f;
            loc.Shop = new List<Item>
            {
                Item.Find("Heal3"),
                Item.Find("Life2"),
                Item.Find("Antidote"),
                Item.Find("DispelScroll"),
                Item.Find("Tomahawk"),
                Item.Find("KiteShield"),
                Item.Find("Cuirass")
            };

            // GetNews is bound after the Shop list here. The order of these assignments does not
            // matter, because nothing reads the entry while Init runs.
            Map[7, 0] = loc = new Location("BaseCamp");
            loc.Music = 11;
            loc.HasTavern = true;
            loc.HasClinic = true;
            loc.ShopMarkup = 1.2f;
            loc.Shop = new List<Item>
            {
                Item.Find("Heal2"),
                Item.Find("Heal3"),
                Item.Find("Life1"),
                Item.Find("Reborn1")
            };
            loc.GetNews = new Action(BaseCampNews);

            // The Enter handler is ShamanHutWelcome. It rewrites HasClinic on this entry every
            // time, according to whether Ally is in the party.
            Map[3, 3] = loc = new Location("ShamanHut");
            loc.Music = 11;
            loc.Respawn = false;
            loc.HasTradingPost = false;
            loc.Enter = new Action(ShamanHutWelcome);
            loc.GetNews = new Action(ShamanHutNews);

            // Grattan's ferry is free, with a cost of 0, and goes to cell (3, 2), which is Posta.
            // PostaFerry leads back to (2, 2).
            Map[2, 2] = loc = new Location("Grattan");
            loc.Music = 11;
            loc.HasClinic = true;
            loc.HasTavern = true;
            loc.GetNews = new Action(GrattanNews);
            loc.ShopMarkup = 0.9f;
            loc.Ferry = new Action<VisitLocation>(GrattanFerry);
            loc.Shop = new List<Item>
            {
                Item.Find("Heal2"),
                Item.Find("Heal3"),
                Item.Find("Life1"),
                Item.Find("Reborn1")
            };

            Map[0, 1] = loc = new Location("Lestan");
            loc.Music = 11;
            loc.HasTavern = true;
            loc.GetNews = new Action(LestanNews);
            loc.ShopMarkup = 1.1f;
            loc.Shop = new List<Item>
            {
                Item.Find("Heal3"),
                Item.Find("VisibleScroll"),
                Item.Find("Net"),
                Item.Find("Bait"),
                Item.Find("Snowball")
            };

            // The markup is 2 and the ferry fare is 1000. When the party has less money,
            // TregunFerry offers the same trip for nothing.
            Map[2, 3] = loc = new Location("Tregun");
            loc.Music = 11;
            loc.HasTavern = true;
            loc.GetNews = new Action(TregunNews);
            loc.Ferry = new Action<VisitLocation>(TregunFerry);
            loc.ShopMarkup = 2;
            loc.Shop = new List<Item>
            {
                Item.Find("Heal2"),
                Item.Find("Life1"),
                Item.Find("Life2"),
                Item.Find("Reborn1"),
                Item.Find("Reborn2")
            };

            // GeomChief adds 5 STR to Ally when Ally is present.
            Map[0, 4] = loc = new Location("Geom");
            loc.HasTavern = true;
            loc.HasClinic = true;
            loc.GetNews = new Action(GeomNews);
            loc.SeeChief = new Action(GeomChief);
            loc.ChiefSwitch = "0xB010";
            loc.Shop = new List<Item>
            {
                Item.Find("Heal2"),
                Item.Find("Khopesh"),
                Item.Find("PearlArmor")
            };

            Map[1, 7] = loc = new Location("Reol");
            loc.HasClinic = true;
            loc.HasTavern = true;
            loc.GetNews = new Action(ReolNews);
            loc.SeeChief = new Action(ReolChief);
            loc.ChiefSwitch = "0xB011";
            loc.ShopMarkup = 1.2f;
            loc.Shop = new List<Item>
            {
                Item.Find("Heal3"),
                Item.Find("Life1"),
                Item.Find("Claymore"),
                Item.Find("Glaive"),
                Item.Find("Tomahawk"),
                Item.Find("Lamellar"),
                Item.Find("TrenchCoat")
            };

            // Thorem gets no Shop and no markup here. ThoremEnter sets both on every entry, with a
            // markup of 100 until switch 0xCF09 is set.
            Map[1, 10] = loc = new Location("Thorem");  // MAP54
            loc.Enter = new Action(ThoremEnter);
            loc.HasTavern = true;
            loc.HasClinic = true;
            loc.GetNews = new Action(ThoremNews);
            loc.SeeChief = new Action(ThoremChief);
            loc.ChiefSwitch = "0xB014";

            // The markup of 1.15 is set here, but the Shop stays the constructor's empty list
            // until LoggikEnter fills it.
            Map[6, 10] = loc = new Location("Loggik");  // MAP53
            loc.Enter = new Action(LoggikEnter);
            loc.HasClinic = true;
            loc.HasTavern = true;
            loc.HasUniversity = true;
            loc.GetNews = new Action(LoggikNews);
            loc.SeeChief = new Action(LoggikChief);
            loc.ChiefSwitch = "0xB013";
            loc.ShopMarkup = 1.15f;

            // ZeroChief raises the MaxHP and HP of Hero, Ally and Girl by 20 each, and Rival's
            // only when Rival is in the party.
            Map[4, 9] = loc = new Location("Zero");  // MAP52
            loc.HasTavern = true;
            loc.GetNews = new Action(ZeroNews);
            loc.SeeChief = new Action(ZeroChief);
            loc.ChiefSwitch = "0xB012";
            loc.Shop = new List<Item>
            {
                Item.Find("Heal3"),
                Item.Find("LightningRing")
            };

            // AbcusEnter replaces this entry's markup on every entry, based on the Voucher check.
            Map[0, 10] = loc = new Location("Abcus");  // MAP56
            loc.Enter = new Action(AbcusEnter);
            loc.HasTavern = true;
            loc.GetNews = new Action(AbcusNews);
            loc.SeeChief = new Action(AbcusChief);
            loc.ChiefSwitch = "0xB015";
            loc.Shop = new List<Item>
            {
                Item.Find("Heal3"),
                Item.Find("Reborn1"),
                Item.Find("Scan"),
                Item.Find("DispelScroll"),
                Item.Find("SleepDust"),
                Item.Find("HumanCleaver"),
                Item.Find("Lamellar")
            };

            // SupplyDepot shares the lowest markup in Init, 0.7, with SmugglersDen.
            Map[1, 4] = loc = new Location("SupplyDepot");  // MAP51
            loc.Music = 11;
            loc.GetNews = new Action(SupplyDepotNews);
            loc.ShopMarkup = 0.7f;
            loc.Shop = new List<Item>
            {
                Item.Find("Heal3"),
                Item.Find("VisibleScroll"),
                Item.Find("Antidote"),
                Item.Find("Life1"),
                Item.Find("Reborn1"),
                Item.Find("Escape"),
                Item.Find("Scan")
            };

            Map[0, 6] = loc = new Location("Numba");  // MAP57
            loc.Music = 11;
            loc.HasTavern = true;
            loc.GetNews = new Action(NumbaNews);
            loc.Shop = new List<Item>
            {
                Item.Find("Heal3"),
                Item.Find("Claymore"),
                Item.Find("Lamellar"),
                Item.Find("TrenchCoat"),
                Item.Find("FireRing")
            };

            Map[2, 9] = loc = new Location("Graff");
            loc.Music = 11;
            loc.HasTavern = true;
            loc.GetNews = new Action(GraffNews);
            loc.Shop = new List<Item>
            {
                Item.Find("Heal3"),
                Item.Find("Poncho"),
                Item.Find("Gauntlet"),
                Item.Find("HeavyShield"),
                Item.Find("Sabaton"),
                Item.Find("ToothNecklace")
            };

            // OasisVillage's markup of 1.3 is set here and is never changed by a handler.
            Map[3, 10] = loc = new Location("OasisVillage");
            loc.Music = 11;
            loc.GetNews = new Action(OasisVillageNews);
            loc.HasTavern = true;
            loc.HasClinic = true;
            loc.ShopMarkup = 1.3f;
            loc.Shop = new List<Item>
            {
                Item.Find("Heal3"),
                Item.Find("Life1"),
                Item.Find("Antidote"),
                Item.Find("Clear1"),
                Item.Find("Escape"),
                Item.Find("Scan"),
                Item.Find("VisibleScroll")
            };

            // HasTradingPost false overrides the constructor's default. WizardHut has the full
            // scroll list plus PhilosopherStone, at a markup of 2.5.
            Map[2, 4] = loc = new Location("WizardHut");
            loc.Music = 11;
            loc.HasTradingPost = false;
            loc.Enter = new Action(WizardEnter);
            loc.GetNews = new Action(WizardNews);
            loc.ShopMarkup = 2.5f;
            loc.Shop = new List<Item>
            {
                Item.Find("PhilosopherStone"),
                Item.Find("VisibleScroll"),
                Item.Find("StrengthScroll"),
                Item.Find("DefenseScroll"),
                Item.Find("SpeedScroll"),
                Item.Find("FireScroll"),
                Item.Find("IceScroll"),
                Item.Find("WaterScroll"),
                Item.Find("LightningScroll"),
                Item.Find("WindScroll"),
                Item.Find("EarthScroll")
            };

            // Lighthouse has no shop. LighthouseNews restores the whole party once switch 0xC01B
            // is set.
            Map[5, 8] = loc = new Location("Lighthouse");
            loc.Music = 11;
            loc.HasTradingPost = false;
            loc.GetNews = new Action(LighthouseNews);

            // Hidden Oasis
            Map[18, 11] = loc = new Location("HiddenOasis");
            loc.Music = 17;
            loc.HasTradingPost = false;
            loc.Respawn = false;
            loc.HasTavern = true;
            loc.GetNews = new Action(HiddenOasisNews);
            loc.Leave = new Action(HiddenOasisLeave);

            // Set has a tavern, a clinic and a university but no shop items. SetChief either plays
            // Chief200 or sends the party to area map (14, 13).
            Map[8, 4] = loc = new Location("Set");
            loc.Enter = new Action(SetEnter);
            loc.Leave = new Action(SetLeave);
            loc.SeeChief = new Action(SetChief);
            loc.ChiefSwitch = "0xB01A";
            loc.GetNews = new Action(SetNews);
            loc.HasTavern = true;
            loc.HasClinic = true;
            loc.HasUniversity = true;

            Map[6, 3] = loc = new Location("Som");
            loc.HasClinic = true;
            loc.HasTavern = true;
            loc.SeeChief = new Action(SomChief);
            loc.ChiefSwitch = "0xB016";
            loc.GetNews = new Action(SomNews);
            loc.Shop = new List<Item>
            {
                Item.Find("Heal3"),
                Item.Find("Heal4"),
                Item.Find("Life1"),
                Item.Find("Life2"),
                Item.Find("Antidote"),
                Item.Find("Clear1"),
                Item.Find("Clear2"),
                Item.Find("Reborn1"),
                Item.Find("Reborn2"),
                Item.Find("DispelScroll"),
                Item.Find("Scan")
            };

            // Once 0x00CB is set, Kwotent's ferry costs 1500 and warps to cell (10, 4), which is
            // Trahend. TrahendFerry leads back to (8, 3), which is Kwotent.
            Map[8, 3] = loc = new Location("Kwotent");
            loc.HasClinic = true;
            loc.HasTavern = true;
            loc.Enter = new Action(KwotentEnter);
            loc.SeeChief = new Action(KwotentChief);
            loc.ChiefSwitch = "0xB019";
            loc.GetNews = new Action(KwotentNews);
            loc.Ferry = new Action<VisitLocation>(KwotentFerry);
            loc.ShopMarkup = 0.95f;
            loc.Shop = new List<Item>
            {
                Item.Find("Claymore"),
                Item.Find("LongSword"),
                Item.Find("Maul"),
                Item.Find("Glaive"),
                Item.Find("Pike"),
                Item.Find("Tomahawk"),
                Item.Find("Tonfa"),
                Item.Find("Longbow"),
                Item.Find("Crossbow")
            };

            Map[7, 4] = loc = new Location("Porduckt");
            loc.HasClinic = true;
            loc.HasTavern = true;
            loc.SeeChief = new Action(PorducktChief);
            loc.ChiefSwitch = "0xB018";
            loc.GetNews = new Action(PorducktNews);
            loc.ShopMarkup = 1.1f;
            loc.Shop = new List<Item>
            {
                Item.Find("Lamellar"),
                Item.Find("PlateMail"),
                Item.Find("PlateArmor"),
                Item.Find("TrenchCoat")
            };

            // Diffrey's fare of 5000 is the highest ferry fare in this file. It leads to cell (5,
            // 6), which is Addend, whose fare of 200 leads back to (7, 5).
            Map[7, 5] = loc = new Location("Diffrey");
            loc.HasTavern = true;
            loc.SeeChief = new Action(DiffreyChief);
            loc.ChiefSwitch = "0xB017";
            loc.GetNews = new Action(DiffreyNews);
            loc.Ferry = new Action<VisitLocation>(DiffreyFerry);
            loc.ShopMarkup = 0.95f;
            loc.Shop = new List<Item>
            {
                Item.Find("ToothNecklace"),
                Item.Find("LongCloak"),
                Item.Find("Gauntlet"),
                Item.Find("HeavyShield"),
                Item.Find("Sabaton"),
                Item.Find("WingedBoot"),
                Item.Find("Bandana"),
                Item.Find("CheapMagic"),
                Item.Find("WindRing")
            };

            Map[5, 6] = loc = new Location("Addend");
            loc.Music = 11;
            loc.HasTavern = true;
            loc.GetNews = new Action(AddendNews);
            loc.Ferry = new Action<VisitLocation>(AddendFerry);
            loc.ShopMarkup = 1.15f;
            loc.Shop = new List<Item>
            {
                Item.Find("Heal3"),
                Item.Find("Heal4"),
                Item.Find("Life1"),
                Item.Find("EarthRing")
            };

            // Before 0x00CE is set, IslandShrineSearch throws 0x00CA, which AddendNews reads.
            // After 0x00CE, if SleepDust is held, it sends the party into cells whose second index
            // is 21 or 22.
            Map[6, 6] = loc = new Location("IslandShrine");
            loc.Music = 11;
            loc.Respawn = false;
            loc.HasTradingPost = false;
            loc.Enter = new Action(IslandShrineEnter);
            loc.Search = new Action(IslandShrineSearch);

            Map[10, 4] = loc = new Location("Trahend");  // MAP76
            loc.HasTavern = true;
            loc.HasClinic = true;
            loc.GetNews = new Action(TrahendNews);
            loc.SeeChief = new Action(TrahendChief);
            loc.ChiefSwitch = "0xB01B";
            loc.Ferry = new Action<VisitLocation>(TrahendFerry);
            loc.ShopMarkup = 1.25f;
            loc.Shop = new List<Item>
            {
                Item.Find("Heal3"),
                Item.Find("Heal4"),
                Item.Find("Clear1"),
                Item.Find("DispelScroll"),
                Item.Find("Reborn2")
            };

            // Omina's fourteen scrolls form the longest shop list in Init.
            Map[10, 1] = loc = new Location("Omina");  // MAP74
            loc.HasTavern = true;
            loc.SeeChief = new Action(OminaChief);
            loc.ChiefSwitch = "0xB01C";
            loc.GetNews = new Action(OminaNews);
            loc.Shop = new List<Item>
            {
                Item.Find("VisibleScroll"),
                Item.Find("StrengthScroll"),
                Item.Find("DefenseScroll"),
                Item.Find("SpeedScroll"),
                Item.Find("DispelScroll"),
                Item.Find("DarkScroll"),
                Item.Find("LightScroll"),
                Item.Find("FireScroll"),
                Item.Find("IceScroll"),
                Item.Find("WaterScroll"),
                Item.Find("WindScroll"),
                Item.Find("EarthScroll"),
                Item.Find("LightningScroll"),
                Item.Find("PoisonScroll")
            };

            // Fator is the only entry with PaysExtraForSellingGoods set.
            Map[11, 3] = loc = new Location("Fator");
            loc.Music = 11;
            loc.HasTavern = true;
            loc.GetNews = new Action(FatorNews);
            loc.PaysExtraForSellingGoods = true;
            loc.ShopMarkup = 0.9f;
            loc.Shop = new List<Item>
            {
                Item.Find("Scan"),
                Item.Find("Longbow"),
                Item.Find("Crossbow"),
                Item.Find("Brigandine")
            };

            Map[9, 2] = loc = new Location("Linea");
            loc.Music = 11;
            loc.HasTavern = true;
            loc.HasClinic = true;
            loc.GetNews = new Action(LineaNews);
            loc.ShopMarkup = 1.1f;
            loc.Shop = new List<Item>
            {
                Item.Find("Heal4"),
                Item.Find("Life1"),
                Item.Find("Reborn1"),
                Item.Find("Antidote"),
                Item.Find("Clear1"),
                Item.Find("DispelScroll"),
                Item.Find("Escape"),
                Item.Find("Scan")
            };

            Map[10, 5] = loc = new Location("Logar");
            loc.HasTavern = true;
            loc.HasClinic = true;
            loc.SeeChief = new Action(LogarChief);
            loc.ChiefSwitch = "0xB01D";
            loc.GetNews = new Action(LogarNews);
            loc.Shop = new List<Item>
            {
                Item.Find("Heal4"),
                Item.Find("Escape"),
                Item.Find("Sprout"),
                Item.Find("Trident"),
                Item.Find("MorningStar"),
                Item.Find("Whip"),
                Item.Find("PlateArmor"),
                Item.Find("Brigandine")
            };
            
            // FinalShop is kept in its own static field, not in Map. IsJustShop and DoNotReorient
            // are set only on this entry. loc still refers to it while the next statements
            // configure it.
            FinalShop = loc = new Location("Final");
            loc.Music = 26;
            loc.Respawn = false;
            loc.DoNotReorient = true;
            loc.IsJustShop = true;
            loc.Shop = new List<Item>
            {
                Item.Find("Heal4"),
                Item.Find("Life2"),
                Item.Find("Clear2"),
                Item.Find("DispelScroll"),
                Item.Find("Reborn2"),
                Item.Find("Escape"),
                Item.Find("Scan"),
                Item.Find("SleepDust"),
                Item.Find("Crossbow")
            };

            // NotMinas is configured before its cell is assigned. It has a SeeChief handler but no
            // ChiefSwitch, and NotMinasChief changes no stats.
            loc = new Location("NotMinas");
            loc.HasTavern = true;
            loc.GetNews = new Action(NotMinasNews);
            loc.SeeChief = new Action(NotMinasChief);
            loc.Shop = new List<Item>
            {
                Item.Find("Heal4"),
                Item.Find("Life1"),
                Item.Find("Life2"),
                Item.Find("Clear2"),
                Item.Find("DispelScroll"),
                Item.Find("Escape"),
                Item.Find("Crossbow")
            };
            Map[5, 21] = loc;  // MPIM
            
            // The markup of 30 is the highest in Init. DreamCityEnter fills the Shop on entry, so
            // the list stays empty until then.
            loc = new Location("DreamCity");  // MINC
            loc.HasTavern = true;
            loc.HasClinic = true;
            loc.GetNews = new Action(DreamCityNews);
            loc.ShopMarkup = 30;
            loc.Enter = new Action(DreamCityEnter);
            Map[6, 21] = loc;
            
            // DRMS (Dream Ship)
            loc = new Location("DreamPort");
            // CanAlwaysRideFerry is set only on DreamPort. (5, 22) is also one of the four cells
            // IslandShrineSearch can warp to.
            loc.Music = 11;
            loc.Ferry = new Action<VisitLocation>(DreamPortFerry);
            loc.CanAlwaysRideFerry = true;
            Map[5, 22] = loc;
        }

        /// <summary>
        /// Builds a location given its resource handle.
        /// </summary>
        /// <param name="handle">The resource handle (the key in Dialogue/Visit/X/X).</param>
        public Location(string handle)
        {
            // All three strings are fetched in the same (key, handle, "Visit") shape that line and
            // Game.String use elsewhere, so the handle must match the dialogue section the
            // location's handlers read.
            this.Name = Program.Strings.Get("Name", handle, "Visit");
            this.UniversityName = Program.Strings.Get("University", handle, "Visit");
            this.Welcome = Program.Strings.Get("Welcome", handle, "Visit");
            // These defaults apply to every location until Init overrides them. Music 6 is also
            // the track that MinasEnter, MaltupEnter and SetEnter store again in their default
            // branches.
            this.Music = 6;
            this.Respawn = true;
            this.HasTradingPost = true;
            this.TavernCost = 10;
            // Shop starts as an empty list rather than null. Entries that get no shop block, such
            // as Subta, Sehn, Set, or Thorem before its first entry, still hold a list.
            this.Shop = new List<Item>();
            this.ShopMarkup = 1;
        }

        /// <summary>
        /// Runs when entering Minas.
        /// </summary>
        public static void MinasEnter()
        {
            // parent must be set before the first line call, because line looks up its text
            // straight away using parent.
            parent = "Minas";
            // With 0x004E set and 0xCF02 unset, track 20 is stored on Minas's own entry and cued.
            // Otherwise 6 is stored, and a cue is queued only when Music.TrackMostRecentlyPlayed
            // is not already 6, so a track already playing is not cued again.
            if (Switch.Check("0x004E") && !Switch.Check("0xCF02"))
            {
                Map[10, 8].Music = 20;
                new Cue(20);
            }
            else
            {
                Map[10, 8].Music = 6;
                if (CalveVan.Audio.Music.TrackMostRecentlyPlayed != 6)
                {
                    new Cue(6);
                }
            }

            // The shop is built again on every entry in four tiers, each adding one healing item.
            // Without 0xCF02 it sells Heal1 only. With 0xCF02 but not 0x0088 it adds Heal2.
            // Without 0x00DF it also adds Heal3. Otherwise it sells Heal1 to Heal4. For example,
            // 0xCF02 and 0x0088 set with 0x00DF unset selects the third list.
            if (!Switch.Check("0xCF02"))
            {
                Map[10, 8].Shop = new List<Item>()
                {
                    Item.Find("Heal1"),
                    Item.Find("ThrowingStars"),
                    Item.Find("FlintKnife"),
                    Item.Find("HuntingSpear"),
                    Item.Find("CopperSword"),
                    Item.Find("Tunic")
                };
            }
            else if (!Switch.Check("0x0088"))
            {
                Map[10, 8].Shop = new List<Item>()
                {
                    Item.Find("Heal1"),
                    Item.Find("Heal2"),
                    Item.Find("ThrowingStars"),
                    Item.Find("FlintKnife"),
                    Item.Find("HuntingSpear"),
                    Item.Find("CopperSword"),
                    Item.Find("Tunic")
                };
            }
            else if (!Switch.Check("0x00DF"))
            {
                Map[10, 8].Shop = new List<Item>()
                {
                    Item.Find("Heal1"),
                    Item.Find("Heal2"),
                    Item.Find("Heal3"),
                    Item.Find("ThrowingStars"),
                    Item.Find("FlintKnife"),
                    Item.Find("HuntingSpear"),
                    Item.Find("CopperSword"),
                    Item.Find("Tunic")
                };
            }
            else
            {
                Map[10, 8].Shop = new List<Item>()
                {
                    Item.Find("Heal1"),
                    Item.Find("Heal2"),
                    Item.Find("Heal3"),
                    Item.Find("Heal4"),
                    Item.Find("ThrowingStars"),
                    Item.Find("FlintKnife"),
                    Item.Find("HuntingSpear"),
                    Item.Find("CopperSword"),
                    Item.Find("Tunic")
                };
            }

            // While 0x0030 is set and 0x004E is not, the visit ends in a scene: four lines, cue
            // 255, then a deferred move to area map (5, 12), position (7, 13), facing north.
            // Otherwise one welcome line is picked by checking 0x009B, 0x0088 and 0x004E in that
            // order, with Welcome1 as the fallback.
            if (Switch.Check("0x0030") && !Switch.Check("0x004E"))
            {
                new Cue(19);
                line("Welcome10");
                line("Welcome11");
                line("Welcome12");
                line("Welcome13");
                new Cue(255);
                // The move is wrapped in a MethodCall so that it runs after the queued lines and
                // cue have played, not while the script is being built.
                new MethodCall(() =>
                {
                    Party.Map = new CoordInt(5, 12);
                    Party.MapPosition = new CoordInt(7, 13);
                    Game.AreaMap.BlankFor(16);
                    Game.AreaMap.Set();
                    Party.Facing = (int)Direction.North;
                });
                // The method returns without calling root, so no visit menu is reopened after the
                // scene.
                Script.Play();
                return;
            }
            else if (Switch.Check("0x009B"))
            {
                line("Welcome3");
            }
            else if (Switch.Check("0x0088"))
            {
                line("Welcome2");
            }
            else if (Switch.Check("0x004E"))
            {
                line("Welcome4");
            }
            else
            {
                line("Welcome1");
            }

            // root queues OpenRootMenu when the current AppState is a VisitLocation, then starts
            // the script.
            root();
        }

        /// <summary>
        /// The rumors of Minas.
        /// </summary>
        public static void MinasNews()
        {
            parent = "Minas";
            // The else-if chain is tested from the top, and only the first switch found set
            // chooses the lines. 0xCF07 outranks every other switch here, and 0xCF09 only adds
            // News63 inside that branch.
            if (Switch.Check("0xCF07"))
            {
                line("News60");
                line("News61");
                if (Switch.Check("0xCF09"))
                {
                    line("News63");
                }
            }
            else if (Switch.Check("0x009B"))
            {
                line("News40");
                line("News41");
                line("News42");
                line("News43");
            }
            else if (Switch.Check("0x0088"))
            {
                line("News30");
                line("News31");
                line("News32");
            }
            else if (Switch.Check("0x004E"))
            {
                line("News20");
                line("News21");
                line("News22");
                line("News23");
                line("News24");
            }
            else if (Switch.Check("0x0014"))
            {
                line("News10");
                line("News11");
                line("News12");
            }
            else
            {
                line("News1");
                line("News2");
                // The free Heal1 is given on the run where CheckAndThrow of 0x000A returns false.
                // AddNew runs at once, while the sound and News3 are only queued.
                if (!Switch.CheckAndThrow("0x000A"))
                {
                    Party.Inventory.AddNew(Item.Find("Heal1"));
                    new SFX(Sound.Receive);
                    line("News3");
                }
            }

            root();
        }

        /// <summary>
        /// Runs when seeing the chief of Minas.
        /// </summary>
        public static void MinasChief()
        {
            parent = "Minas";
            // The chief's text is picked by the first unset switch, tested in the order 0x004E,
            // 0x0088, 0x009B. For example, with 0x004E and 0x0088 set and 0x009B unset, ChiefC
            // plays.
            if (!Switch.Check("0x004E"))
            {
                line("ChiefA");
            }
            else if (!Switch.Check("0x0088"))
            {
                line("ChiefB");
            }
            else if (!Switch.Check("0x009B"))
            {
                line("ChiefC");
            }
            else
            {
                line("ChiefD");
            }

            // Every path ends by moving the party to area map (5, 12), position (7, 12), facing
            // north, with no root call. Seeing this chief therefore always leaves the visit
            // screen, and no stat boost is given here.
            new MethodCall(() =>
            {
                Party.Map = new CoordInt(5, 12);
                Party.MapPosition = new CoordInt(7, 12);
                Game.AreaMap.BlankFor(8);
                Game.AreaMap.Set();
                Party.Facing = (int)Direction.North;
            });
            Script.Play();
        }
        
        /// <summary>
        /// The news at the Hunter Camp.
        /// </summary>
        public static void HunterCampNews()
        {
            parent = "HunterCamp";

            // The tests run in the order 0xCF05, 0x004E, 0x0030. The three default lines play only
            // when none of them is set.
            if (Switch.Check("0xCF05"))
            {
                line("News30");
                line("News31");
            }
            else if (Switch.Check("0x004E"))
            {
                line("News20");
            }
            else if (Switch.Check("0x0030"))
            {
                line("News10");
                line("News11");
            }
            else
            {
                line("News1");
                line("News2");
                line("News3");
            }

            root();
        }

        /// <summary>
        /// The news at the Dig Site.
        /// </summary>
        public static void DigSiteNews()
        {
            parent = "DigSite";

            // The reward depends on holding the item, not on a switch. One payment of 3500 is made
            // per visit however many artifacts are held, because DropAll removes them all.
            if (Party.Inventory.Contains(Item.Find("CursedArtifact")))
            {
                line("Prize100");
                line("Prize110");
                line("Prize120");
                line("Prize130");
                // The money and the item removal are deferred until after Prize130 plays.
                // ForceDraw is called in the same step so the visit screen can show the new total.
                new MethodCall(() =>
                {
                    Party.GetMoney(3500);
                    Party.Inventory.DropAll(Item.Find("CursedArtifact"));
                    VisitLocation.ForceDraw();
                });
                new SFX(Sound.Receive);
                line("Prize140");
            }
            else
            {
                line("News100");
                line("News110");
                line("News120");
                line("News130");
            }

            root();
        }

        /// <summary>
        /// The news at the trading post.
        /// </summary>
        public static void TradingPostNews()
        {
            parent = "TradingPost";

            // 0x0088 outranks 0x004F. Inside the 0x004F branch, 0x0050 picks between one line
            // (News13) and two (News11, News12).
            if (Switch.Check("0x0088"))
            {
                line("News20");
                line("News21");
            }
            else if (Switch.Check("0x004F"))
            {
                line("News10");
                if (!Switch.Check("0x0050"))
                {
                    line("News13");
                }
                else
                {
                    line("News11");
                    line("News12");
                }
            }
            else
            {
                line("News1");
                line("News2");
                line("News3");
                line("News4");
            }

            root();
        }

        /// <summary>
        /// When Addit mode is entered.
        /// </summary>
        public static void AdditEnter()
        {
            parent = "Addit";
            // Without 0x006B the chief option is removed by nulling SeeChief, and the music is 11.
            // With 0x006B set, AdditChief is bound and the music is 6. Both values are written to
            // Map[11, 8], this location's own entry, so they last until the next entry or until
            // Init runs again.
            if (!Switch.Check("0x006B"))
            {
                new Cue(11);
                line("Welcome1");
                Map[11, 8].SeeChief = null;
                Map[11, 8].Music = 11;
            }
            else
            {
                new Cue(6);
                line("Welcome2");
                Map[11, 8].SeeChief = new Action(AdditChief);
                Map[11, 8].Music = 6;
            }
            root();
        }

        /// <summary>
        /// Runs when talking to the Addit chief.
        /// </summary>
        public static void AdditChief()
        {
            parent = "Addit";
            new Cue(2);
            line("ChiefEnter");
            // 0x0090 picks between two talks, and both end with Chief13.
            if (!Switch.Check("0x0090"))
            {
                line("Chief10");
                line("Chief11");
                line("Chief12");

                // The Life3 gift needs 0x0088 set and 0x009B unset. Because && stops at the first
                // false operand, CheckAndThrow of 0x009E is reached only inside that window, so a
                // visit outside it leaves the gift for later.
                if (Switch.Check("0x0088") && !Switch.Check("0x009B") && !Switch.CheckAndThrow("0x009E"))
                {
                    line("ChiefX10");
                    line("ChiefX11");
                    new SFX(Sound.Receive);
                    // AddNew changes the inventory straight away, while the sound and the lines
                    // around it are only queued.
                    Party.Inventory.AddNew(Item.Find("Life3"));
                    line("ChiefX12");
                }

                line("Chief13");
            }
            else
            {
                line("Chief20");
                line("Chief21");
                line("Chief22");
                if (!Switch.Check("0xCF09"))
                {
                    line("Chief23a");
                }
                else
                {
                    line("Chief23b");
                }
                line("Chief13");
            }

            // The boost is gated on 0xB008, this location's ChiefSwitch. On the run where
            // CheckAndThrow returns false, Girl gains 15 MaxHP and 15 HP at once. Otherwise only
            // cue 6 is queued.
            if (!Switch.CheckAndThrow("0xB008"))
            {
                new Cue(12);
                line("ChiefBoost10");
                line("ChiefBoost20");
                
                new Cue(12);
                line("ChiefBoost30");
                line("ChiefBoost40");
                Character.Girl.Stats.MaxHP += 15;
                Character.Girl.HP += 15;
            }
            else
            {
                new Cue(6);
            }

            // This is called on every visit, with or without a boost. It refreshes
            // Party.ChiefBoost and may unlock the chiefs achievement.
            Location.GetChiefBoost();

            root();
        }

        /// <summary>
        /// The ferry at Addit.
        /// </summary>
        /// <param name="location">The visit location, in this case Addit</param>
        public static void AdditFerry(VisitLocation location)
        {
            // Costs 100 and runs additTakeFerry when the ride is taken.
            location.GoToFerry(Game.String("Ferry1", "Addit", "Visit"), 100, additTakeFerry);
        }

        /// <summary>
        /// The method that runs when the ferry is about to be taken.
        /// </summary>
        private static void additTakeFerry()
        {
            // This runs as the ferry callback. The ticket is added and the party turned south at
            // once. stopMusic queues the music stop. The deferred step then sets the area map,
            // rewinds the music and warps to cell (10, 10), which is Subta, at position (7, 7).
            parent = "Addit";
            line("Boarding1");
            // SubtaFerry checks for this FerryTicket to offer the free return trip.
            Party.Inventory.AddNew(Item.Find("FerryTicket"));
            Party.Facing = (int)Direction.South;
            stopMusic();
            new MethodCall(() =>
            {
                Game.AreaMap.Set();
                Game.AreaMap.RewindMusic();
                Party.WarpTo(10, 10, 7, 7);
            });
            // There is no root call, because the party leaves the visit screen through the warp.
            Script.Play();
        }

        /// <summary>
        /// The rumor page of Addit.
        /// </summary>
        public static void AdditNews()
        {
            parent = "Addit";
            // Inside the 0xCF03 branch, the window where 0x0088 is set and 0x009B is not shows
            // News30 and News31. Otherwise News22 plays, followed by News23a or News23b depending
            // on 0x0090.
            if (Switch.Check("0xCF09"))
            {
                line("News40");
                line("News41");
                line("News42");
            }
            else if (Switch.Check("0xCF03"))
            {
                line("News20");
                line("News21");
                if (Switch.Check("0x0088") && !Switch.Check("0x009B"))
                {
                    line("News30");
                    line("News31");
                }
                else
                {
                    line("News22");
                    if (!Switch.Check("0x0090"))
                    {
                        line("News23a");
                    }
                    else 
                    {
                        line("News23b");
                    }
                }
            }
            else if (Switch.Check("0x004E"))
            {
                line("News10");
                line("News11");
                line("News12");
            }
            else
            {
                line("News1");
                line("News2");
                line("News3");
            }
            
            root();
        }

        /// <summary>
        /// The ferry at Subta.
        /// </summary>
        /// <param name="location">The visit location to update.</param>
        public static void SubtaFerry(VisitLocation location)
        {
            // Holding any FerryTicket makes the trip free through subtaFreeFerry. Without one it
            // costs 75 and goes to cell (11, 8), which is Addit, at position (7, 5). Both paths
            // arrive at the same cell and position.
            if (Party.Inventory.Contains(Item.Find("FerryTicket")))
            {
                location.GoToFerry(Game.String("Ferry2", "Subta", "Visit"), 0, subtaFreeFerry);
            }
            else
            {
                location.GoToFerry(Game.String("Ferry1", "Subta", "Visit"), 75, new CoordInt(11, 8), new CoordInt(7, 5));
            }
        }

        /// <summary>
        /// The method that runs when the ferry is taken from a village with no ferry at all (the FerryTicket). Not the one to use in an updated ferry.
        /// </summary>
        private static void subtaFreeFerry()
        {
            // parent is not set here, because this callback queues no lines.
            stopMusic();
            new MethodCall(() =>
            {
                // Every ticket is dropped when the warp runs, so one ride uses them all even if
                // several were collected.
                Party.Inventory.DropAll(Item.Find("FerryTicket"));
                Game.AreaMap.Set();
                Party.WarpTo(11, 8, 7, 5);
                Party.Facing = (int)Direction.South;
            });
            Script.Play();
        }
        
        /// <summary>
        /// The rumor page of Subta.
        /// </summary>
        public static void SubtaNews()
        {
            parent = "Subta";
            // These three lines open every visit. The rest is chosen by the first unset switch of
            // 0x004E and 0x009B.
            line("News1");
            line("News3");
            line("News4");
            
            if (!Switch.Check("0x004E"))
            {
                line("News5");
                line("News6");
            }
            else if (!Switch.Check("0x009B"))
            {
                line("News10");
            }
            else
            {
                line("News20");
                line("News21");
            }
            
            root();
        }

        /// <summary>
        /// Pye's chief.
        /// </summary>
        public static void PyeChief()
        {
            parent = "Pye";
            new Cue(2);
            line("ChiefEnter");
            // The highest tier is tested first: 0x009B, then 0x0088, then 0x004E, with the A lines
            // as the fallback.
            if (Switch.Check("0x009B"))
            {
                line("ChiefD10");
                line("ChiefD20");
                line("ChiefD30");
                line("ChiefD40");
                line("ChiefD50");
            }
            else if (Switch.Check("0x0088"))
            {
                line("ChiefC10");
                line("ChiefC20");
                line("ChiefC30");
                line("ChiefC40");
                line("ChiefC50");
                line("ChiefC60");
                line("ChiefC70");
            }
            else if (Switch.Check("0x004E"))
            {
                line("ChiefB20");
                line("ChiefB30");
                line("ChiefB40");
                line("ChiefB50");
                line("ChiefB60");
                line("ChiefB70");
                line("ChiefB80");
            }
            else
            {
                line("ChiefA20");
                line("ChiefA30");
                line("ChiefA40");
                line("ChiefA50");
                line("ChiefA60");
            }

            // On the run where CheckAndThrow of 0xB003 returns false, Hero's STR rises by one.
            // There is no Party.Includes check, so the boost applies even when Hero is not in the
            // party.
            if (!Switch.CheckAndThrow("0xB003"))
            {
                new Cue(12);
                line("ChiefBoost");
                Character.Hero.Stats.STR++;
            }
            else
            {
                new Cue(6);
            }

            Location.GetChiefBoost();

            root();
        }

        /// <summary>
        /// Pye's news bulletin.
        /// </summary>
        public static void PyeNews()
        {
            parent = "Pye";

            // Eight tiers are tested from the top. For example, with 0x004E and 0x004F both set
            // and 0x0088 unset, News40 and News41 play, because 0x004F is tested before 0x004E.
            if (Switch.Check("0xCF09"))
            {
                line("News70");
                line("News71");
                line("News72");
            }
            else if (Switch.Check("0x009B"))
            {
                line("News60");
                line("News61");
            }
            else if (Switch.Check("0x0088"))
            {
                line("News50");
                line("News51");
                line("News52");
            }
            else if (Switch.Check("0x004F"))
            {
                line("News40");
                line("News41");
            }
            else if (Switch.Check("0x004E"))
            {
                line("News30");
                line("News31");
                line("News32");
                line("News33");
            }
            else if (Switch.Check("0x0030"))
            {
                line("News20");
                line("News21");
                line("News22");
            }
            else if (Switch.Check("0x0014"))
            {
                line("News10");
                line("News11");
                line("News12");
            }
            else
            {
                line("News1");
                line("News2");
                line("News3");
            }

            root();
        }
        
        /// <summary>
        /// When Maltup becomes Plous is entered.
        /// </summary>
        public static void PlousEnter()
        {
            // Plous always shows Welcome1; no switch changes its entry.
            parent = "Plous";
            line("Welcome1");
            root();
        }

        /// <summary>
        /// Plous's news bulletin.
        /// </summary>
        public static void PlousNews()
        {
            parent = "Plous";

            // Seven tiers are tested in the order 0xCF09, 0x009B, 0x0088, 0x004E, 0x0030, 0x0014,
            // with the default pair as the fallback.
            if (Switch.Check("0xCF09"))
            {
                line("News60");
                line("News61");
                line("News62");
            }
            else if (Switch.Check("0x009B"))
            {
                line("News50");
                line("News51");
            }
            else if (Switch.Check("0x0088"))
            {
                line("News40");
                line("News41");
                line("News42");
            }
            else if (Switch.Check("0x004E"))
            {
                line("News30");
                line("News31");
                line("News32");
            }
            else if (Switch.Check("0x0030"))
            {
                line("News20");
                line("News21");
                line("News22");
                line("News23");
            }
            else if (Switch.Check("0x0014"))
            {
                line("News10");
                line("News11");
            }
            else
            {
                line("News1");
                line("News2");
            }

            root();
        }

        /// <summary>
        /// Plous's chief.
        /// </summary>
        public static void PlousChief()
        {
            // The cue is queued before parent is set. This does no harm, because parent is private
            // to this class and only line reads it.
            new Cue(2);
            parent = "Plous";
            line("Chief1");
            if (Switch.Check("0x009B"))
            {
                line("Chief30");
                line("Chief31");
                line("Chief32");
                line("Chief5");
            }
            else if (Switch.Check("0x0088"))
            {
                line("Chief20");
                line("Chief21");
                line("Chief22");
                line("Chief23");
            }
            else if (Switch.Check("0x004E"))
            {
                line("Chief10");
                line("Chief11");
                line("Chief12");
                line("Chief13");
                line("Chief5");
            }
            else
            {
                line("Chief2");
                line("Chief3");
                line("Chief4");
                line("Chief5");
            }
            // Cue 6 is queued on every path before the boost check, and the boost path queues cue
            // 12 after it.
            new Cue(6);

            // Hero gains 5 MaxHP and 5 HP on the run where CheckAndThrow of 0xB001 returns false.
            // There is no else branch, so other visits queue no further cue.
            if (!Switch.CheckAndThrow("0xB001"))
            {
                new Cue(12);
                line("ChiefBoost");
                Character.Hero.Stats.MaxHP += 5;
                Character.Hero.HP += 5;
            }

            Location.GetChiefBoost();
            root();
        }

        /// <summary>
        /// The rumor story at the fishing village.
        /// </summary>
        public static void FishingVillageNews()
        {
            parent = "FishingVillage";
            // The window where 0x0030 is set and 0x004E is not replaces the story with three
            // lines. Outside it, News2 plays, followed by one story chosen by 0xCF09, 0xCF07 and
            // 0xCF03 in that order.
            if (Switch.Check("0x0030") && !Switch.Check("0x004E"))
            {
                line("News10");
                line("News11");
                line("News12");
            }
            else
            {
                line("News2");
                if (Switch.Check("0xCF09"))
                {
                    line("Story400");
                    line("Story410");
                    line("Story420");
                    line("Story430");
                    line("Story440");
                    line("Story450");
                    line("Story460");
                }
                else if (Switch.Check("0xCF07"))
                {
                    line("Story300");
                    line("Story310");
                    line("Story320");
                    line("Story330");
                    line("Story340");
                    line("Story350");
                    line("Story360");
                    line("StoryEnd");
                }
                else if (Switch.Check("0xCF03"))
                {
                    line("Story200");
                    line("Story210");
                    line("Story220");
                    line("Story230");
                    line("Story240");
                    line("Story250");
                    line("StoryEnd");
                }
                else
                {
                    line("Story100");
                    line("Story110");
                    line("Story120");
                    line("Story130");
                    line("Story140");
                    line("Story150");
                    line("StoryEnd");
                }
            }
            root();
        }

        /// <summary>
        /// Entering Maltup.
        /// </summary>
        public static void MaltupEnter()
        {
            parent = "Maltup";
            // Music 6 is stored and cued first. The 0x0088 branch may then change both to 11 while
            // 0x009C is unset, so the stored track matches the last cue.
            Map[6, 8].Music = 6;
            new Cue(6);

            if (Switch.Check("0x0088"))
            {
                if (!Switch.Check("0x009C"))
                {
                    Map[6, 8].Music = 11;
                    new Cue(11);
                }
                line("Welcome5");
            }
            else
            {
                if (Switch.Check("0x004E"))
                {
                    // The first entry after 0x004E is set, when CheckAndThrow of 0x004F returns
                    // false, cues 20 and swaps the FatherDied note for MaltupDestroyed. Later
                    // entries cue 255 instead.
                    if (!Switch.CheckAndThrow("0x004F"))
                    {
                        new Cue(20);
                        Party.RemoveNote("FatherDied");
                        Party.AddNote("MaltupDestroyed");
                        line("Welcome4a");
                        line("Welcome4b");
                    }
                    else
                    {
                        new Cue(255);
                    }
                    line("Welcome4c");
                    if (!Switch.Check("0x0050"))
                    {
                        line("Welcome4d");
                        line("Welcome4e");
                    }
                    // This branch and the 0x0030 branch end the visit. stopMusic and a deferred
                    // AreaMap.Set are queued, and the method returns without root, so Maltup
                    // cannot be browsed in those states.
                    stopMusic();
                    new MethodCall(() =>
                    {
                        Game.AreaMap.Set();
                    });
                    Script.Play();
                    return;
                }
                else if (Switch.Check("0x0030"))
                {
                    new Cue(255);
                    line("Welcome3");
                    stopMusic();
                    new MethodCall(() =>
                    {
                        Game.AreaMap.Set();
                    });
                    Script.Play();
                    return;
                }
                else if (Switch.Check("0x0014"))
                {
                    line("Welcome2");
                }
                else
                {
                    line("Welcome1");
                }
            }

            root();
        }

        /// <summary>
        /// Maltup's chief.
        /// </summary>
        public static void MaltupChief()
        {
            parent = "Maltup";
            // 0x009C is thrown in the 0x0088 branch below, so a later visit after 0x0088 takes
            // this shorter branch.
            if (Switch.Check("0x009C"))
            {
                new Cue(2);
                line("ChiefC10");
                line("ChiefD10");
                line("ChiefD20");
                line("ChiefD30");
            }
            else if (Switch.Check("0x0088"))
            {
                // The switch is thrown while the script is being built, before any line plays.
                // MaltupEnter reads it to stop using music 11.
                Switch.Throw("0x009C");
                line("ChiefC10");
                line("ChiefC20");
                line("ChiefC30");
                line("ChiefC40");
                new Cue(2);
                // This is deferred so Maltup's stored music goes back to 6 at this point in the
                // dialogue, after cue 2.
                new MethodCall(() => { Map[6, 8].Music = 6; });
                line("ChiefC50");
                line("ChiefC60");
                line("ChiefC70");

                // ChiefC70b plays only when both 0x009B and 0x0091 are unset.
                if (!Switch.Check("0x009B") && !Switch.Check("0x0091"))
                {
                    line("ChiefC70b");
                }

                line("ChiefC80");
            }
            else
            {
                // With 0x0014 set and 0x0088 unset, the chief says two lines and the method
                // returns early. On that path neither the boost nor GetChiefBoost runs.
                if (Switch.Check("0x0014"))
                {
                    line("ChiefB10");
                    line("ChiefB20");
                    root();
                    return;
                }
                
                new Cue(2);
                line("ChiefA10");
                line("ChiefA20");
                line("ChiefA30");
                line("ChiefA40");
                line("ChiefA50");
            }

            // Hero gains 2 SPD, with no party check. 0x004F, the switch MaltupEnter throws on its
            // first 0x004E entry, picks between the two boost texts.
            if (!Switch.CheckAndThrow("0xB002"))
            {
                new Cue(12);
                if (!Switch.Check("0x004F"))
                {
                    line("ChiefBoostA");
                }
                else
                {
                    line("ChiefBoostB");
                }
                Character.Hero.Stats.SPD += 2;
            }
            else
            {
                new Cue(6);
            }

            Location.GetChiefBoost();
            root();
        }

        /// <summary>
        /// Maltup's news bulletin.
        /// </summary>
        public static void MaltupNews()
        {
            // The tiers are 0x009C, 0x0088 and 0x0014, with four opening lines as the fallback.
            if (Switch.Check("0x009C"))
            {
                line("News30");
                line("News31");
                line("News32");
                line("News33");
            }
            else if (Switch.Check("0x0088"))
            {
                line("News20");
                line("News21");
                line("News22");
            }
            else if (Switch.Check("0x0014"))
            {
                line("News10");
                line("News11");
            }
            else
            {
                line("News1");
                line("News2");
                line("News3");
                line("News4");
            }
            
            root();
        }

        /// <summary>
        /// Run when using the ferry at Lakeside Ferry.
        /// </summary>
        /// <param name="location">The visit location, in this case the Lakeside Ferry.</param>
        public static void LakesideFerryFerry(VisitLocation location)
        {
            parent = "LakesideFerry";

            // Until 0xCF02 is set, the ferry is refused with two lines and root.
            if (!Switch.Check("0xCF02"))
            {
                line("NoFerry1");
                line("NoFerry2");
                root();
                return;
            }

            // The party's Y position picks the spot inside this same cell, (8, 7). Below 5 it goes
            // to position (9, 9) with the FerryA text; otherwise it goes to (7, 3) with FerryB.
            // For example, Y = 3 takes the first branch. The fare is 20 either way.
            if (Party.MapPosition.Y < 5)
            {
                // While 0x0088 is set and 0x009B is not, two extra lines play first. The ferry
                // prompt, now using the Ferry120 text, is deferred into a MethodCall so it opens
                // only after those lines, and the method returns without root.
                if (Switch.Check("0x0088") && !Switch.Check("0x009B"))
                {
                    line("Ferry100");
                    line("Ferry110");
                    new MethodCall(() =>
                    {
                        location.GoToFerry(Game.String("Ferry120", "LakesideFerry", "Visit"), 20, new CoordInt(8, 7), new CoordInt(9, 9));
                    });
                    Script.Play();
                    return;
                }
                location.GoToFerry(Game.String("FerryA", "LakesideFerry", "Visit"), 20, new CoordInt(8, 7), new CoordInt(9, 9));
            }
            else
            {
                // This mirrors the branch above, but for parties at Y of 5 or more, so the
                // deferred prompt targets position (7, 3).
                if (Switch.Check("0x0088") && !Switch.Check("0x009B"))
                {
                    line("Ferry100");
                    line("Ferry110");
                    new MethodCall(() =>
                    {
                        location.GoToFerry(Game.String("Ferry120", "LakesideFerry", "Visit"), 20, new CoordInt(8, 7), new CoordInt(7, 3));
                    });
                    Script.Play();
                    return;
                }
                location.GoToFerry(Game.String("FerryB", "LakesideFerry", "Visit"), 20, new CoordInt(8, 7), new CoordInt(7, 3));
            }
        }

        /// <summary>
        /// The anecdote at the ferry.
        /// </summary>
        public static void LakesideFerryNews()
        {
            parent = "LakesideFerry";
            // The Y < 5 test that LakesideFerryFerry uses takes precedence over every switch here.
            if (Party.MapPosition.Y < 5)
            {
                line("NewsA100");
                line("NewsA110");
            }
            else if (!Switch.Check("0xCF02"))
            {
                line("News1");
                line("News2");
                // 0x0014 only swaps the third line, from News3 to News3b.
                if (Switch.Check("0x0014"))
                {
                    line("News3b");
                }
                else
                {
                    line("News3");
                }
            }
            else if (!Switch.Check("0x0088"))
            {
                // From 0xCF02 until 0x0088 is set the 100-series plays. After that, News100 is
                // kept and the 300-series follows.
                line("News100");
                line("News110");
                line("News120");
            }
            else
            {
                line("News100");
                line("News300");
                line("News310");
                line("News320");
                line("News330");
            }

            root();
        }

        /// <summary>
        /// Runs at the shack where you buy cool gear (final).
        /// </summary>
        public static void GoraShopEnter()
        {
            parent = "GoraShop";
            // The six-line welcome plays on the run where CheckAndThrow of 0x0005 returns false.
            // Later visits get the two-line version.
            if (!Switch.CheckAndThrow("0x0005"))
            {
                line("Welcome100");
                line("Welcome110");
                line("Welcome120");
                line("Welcome130");
                line("Welcome140");
                line("Welcome150");
            }
            else
            {
                line("Welcome200");
                line("Welcome210");
            }

            root();
        }

        /// <summary>
        /// When you enter the hidden smugglers' den, but before you leave Pier.
        /// </summary>
        public static void SmugglersEnter()
        {
            parent = "SmugglersDen";
            // 0x0030 replaces the two-line welcome with one line.
            if (Switch.Check("0x0030"))
            {
                line("Welcome200");
            }
            else
            {
                line("Welcome100");
                line("Welcome110");
            }
            root();
        }

        /// <summary>
        /// Leave smugglers den
        /// </summary>
        public static void SmugglersLeave()
        {
            // Leave handlers queue no dialogue. They add one to the party's MapPosition Y and face
            // the party south, so it stands one step further in Y than where it entered. They run
            // no Script.Play of their own.
            Party.MapPosition.Y++;
            Party.Facing = (int)Direction.South;
        }

        /// <summary>
        /// The news bulletin at the den.
        /// </summary>
        public static void SmugglersNews()
        {
            parent = "SmugglersDen";
            // 0x009C and 0x009B must both be set for the 300-series. Otherwise 0x0030 decides
            // between the 200 and 100 series.
            if (Switch.Check("0x009C") && Switch.Check("0x009B"))
            {
                line("News300");
                line("News310");
                line("News320");
                line("News330");
            }
            else if (Switch.Check("0x0030"))
            {
                line("News200");
                line("News210");
            }
            else
            {
                line("News100");
                line("News110");
                line("News120");
            }
            root();
        }
        
        /// <summary>
        /// When Divin is entered.
        /// </summary>
        public static void DivinEnter()
        {
            parent = "Divin";
            // The first entry, when CheckAndThrow of 0x005E returns false, plays a long scene.
            // Girl's CurrentTitle is set to 2 straight away, before any of the queued lines play.
            // Cues 6, 2, 19, 255, 2 and 6 are placed between the lines so each group plays under
            // its own cue.
            if (!Switch.CheckAndThrow("0x005E"))
            {
                Character.Girl.CurrentTitle = 2;
                new Cue(6);
                line("Return100");
                line("Return110");
                new Cue(2);
                line("Return130");
                line("Return150");
                new Cue(19);
                line("Return160");
                line("Return180");
                line("Return190");
                line("Return195");
                new Cue(255);
                line("Return200");
                new Cue(2);
                line("Return210");
                line("Return220");
                line("Return230");
                line("Return240");
                line("Return250");
                new Cue(6);
            }
            else
            {
                line("Welcome1");
            }

            root();
        }

        /// <summary>
        /// When Divin's chief is seen.
        /// </summary>
        public static void DivinChief()
        {
            parent = "Divin";
            // Until 0x005F is set, the chief does not talk. VisitLocation.GiftForChief is added to
            // Money in a deferred step between the two lines, and ForceDraw is called in that step
            // so the new total can be shown.
            if (!Switch.Check("0x005F"))
            {
                line("ChiefLater100");
                new MethodCall(() =>
                {
                    Party.Money += VisitLocation.GiftForChief;
                    VisitLocation.ForceDraw();
                });
                line("ChiefLater110");
            }
            else
            {
                new Cue(2);
                line("ChiefEnter");
                line("Chief100");
                // The talk tiers are 0x009B, then 0x0088, with the 110 to 140 lines as the
                // fallback.
                if (Switch.Check("0x009B"))
                {
                    line("Chief300");
                    line("Chief310");
                    line("Chief320");
                    line("Chief330");
                }
                else if (Switch.Check("0x0088"))
                {
                    line("Chief200");
                    line("Chief210");
                    line("Chief220");
                    line("Chief230");
                    line("Chief240");
                    line("Chief250");
                    line("Chief260");
                }
                else
                {
                    line("Chief110");
                    line("Chief120");
                    line("Chief130");
                    line("Chief140");
                }

                // Party.Includes is tested first, so CheckAndThrow of 0xB004 is reached only when
                // Girl is in the party. A visit without her leaves the boost for later. Girl gains
                // 3 SPD.
                if (Party.Includes(Character.Girl) && !Switch.CheckAndThrow("0xB004"))
                {
                    Character.Girl.Stats.SPD += 3;
                    new Cue(12);
                    line("ChiefBoost");
                }
                else
                {
                    new Cue(6);
                }

                // This sits inside the talking branch, so the gift path never calls GetChiefBoost.
                Location.GetChiefBoost();
            }
            
            root();
        }

        /// <summary>
        /// Divin's news bulletin.
        /// </summary>
        public static void DivinNews()
        {
            parent = "Divin";
            // 0xCF09 outranks 0x009B, which outranks 0x0088.
            if (Switch.Check("0xCF09"))
            {
                line("News400");
                line("News410");
                line("News420");
                line("News430");
            }
            else if (Switch.Check("0x009B"))
            {
                line("News300");
                line("News310");
            }
            else if (Switch.Check("0x0088"))
            {
                line("News200");
                line("News210");
                line("News220");
                line("News230");
            }
            else
            {
                line("News100");
                line("News110");
                line("News140");
            }
            root();
        }

        /// <summary>
        /// When Ekspon is entered.
        /// </summary>
        public static void EksponEnter()
        {
            parent = "Ekspon";
            // 0xCF07 allows a normal visit whatever else is set. Otherwise 0x009B or 0x0088 plays
            // a short scene under cue 255. A deferred step then rewinds the music, sets the area
            // map and faces the party south, and the method returns without root, so the visit
            // closes.
            if (Switch.Check("0xCF07"))
            {
                line("Welcome40");
            }
            else
            {
                if (Switch.Check("0x009B"))
                {
                    new Cue(255);
                    line("Welcome30");
                    line("Welcome31");
                    line("Welcome32");
                    new MethodCall(() =>
                    {
                        Game.AreaMap.RewindMusic();
                        Game.AreaMap.Set();
                        Party.Facing = (int)Direction.South;
                    });
                    Script.Play();
                    return;
                }
                else if (Switch.Check("0x0088"))
                {
                    new Cue(255);
                    line("Welcome20");
                    line("Welcome21");
                    new MethodCall(() =>
                    {
                        Game.AreaMap.RewindMusic();
                        Game.AreaMap.Set();
                        Party.Facing = (int)Direction.South;
                    });
                    Script.Play();
                    return;
                }
                else
                {
                    line("Welcome10");
                }
            }

            root();
        }

        /// <summary>
        /// Talking to Ekspon's chief.
        /// </summary>
        public static void EksponChief()
        {
            parent = "Ekspon";
            new Cue(2);
            line("ChiefEnter");
            // Only 0x009B chooses between the two six-line talks.
            if (Switch.Check("0x009B"))
            {
                line("Chief200");
                line("Chief210");
                line("Chief220");
                line("Chief230");
                line("Chief240");
                line("Chief250");
            }
            else
            {
                line("Chief100");
                line("Chief110");
                line("Chief120");
                line("Chief130");
                line("Chief140");
                line("Chief150");
            }

            // Ally gains 3 STR. As in DivinChief, the && order means the boost waits for a visit
            // with Ally in the party.
            if (Party.Includes(Character.Ally) && !Switch.CheckAndThrow("0xB006"))
            {
                new Cue(12);
                line("ChiefBoost");
                Character.Ally.Stats.STR += 3;
            }
            else
            {
                new Cue(6);
            }

            Location.GetChiefBoost();
            root();
        }

        /// <summary>
        /// Ekspon's news bulletin.
        /// </summary>
        public static void EksponNews()
        {
            parent = "Ekspon";
            // 0x009B is tested before 0xCF03 here.
            if (Switch.Check("0x009B"))
            {
                line("News300");
                line("News310");
                line("News320");
            }
            else if (Switch.Check("0xCF03"))
            {
                line("News200");
                line("News210");
                line("News220");
            }
            else
            {
                line("News100");
                line("News110");
                line("News120");
            }
            root();
        }

        /// <summary>
        /// Skarut's chief.
        /// </summary>
        public static void SkarutChief()
        {
            parent = "Skarut";
            new Cue(2);
            line("ChiefEnter");
            // The tier is the first unset switch among 0x006B, 0x0088 and 0x009B. Chief140 closes
            // three of the four talks.
            if (!Switch.Check("0x006B"))
            {
                line("Chief100");
                line("Chief110");
                line("Chief120");
                line("Chief130");
                line("Chief140");
            }
            else if (!Switch.Check("0x0088"))
            {
                line("Chief200");
                line("Chief210");
                line("Chief220");
                line("Chief140");
            }
            else if (!Switch.Check("0x009B"))
            {
                line("Chief300");
                line("Chief310");
                line("Chief320");
                line("Chief330");
                line("Chief340");
            }
            else
            {
                line("Chief400");
                line("Chief410");
                line("Chief420");
                line("Chief140");
            }

            // Ally gains 8 MaxHP and 8 HP, only when Ally is present.
            if (Party.Includes(Character.Ally) && !Switch.CheckAndThrow("0xB005"))
            {
                new Cue(12);
                line("ChiefBoost");
                Character.Ally.Stats.MaxHP += 8;
                Character.Ally.HP += 8;
            }
            else
            {
                new Cue(6);
            }

            Location.GetChiefBoost();
            root();
        }

        /// <summary>
        /// Skarut's news bulletin.
        /// </summary>
        public static void SkarutNews()
        {
            parent = "Skarut";
            // Five tiers are chosen by the first unset switch of 0x006B, 0x0088, 0x009B and
            // 0xCF09. News150 ends every tier.
            if (!Switch.Check("0x006B"))
            {
                line("News100");
                line("News110");
                line("News120");
                line("News130");
                line("News140");
                line("News150");
            }
            else if (!Switch.Check("0x0088"))
            {
                line("News200");
                line("News210");
                line("News220");
                line("News140");
                line("News150");
            }
            else if (!Switch.Check("0x009B"))
            {
                line("News300");
                line("News310");
                line("News320");
                line("News330");
                line("News150");
            }
            else if (!Switch.Check("0xCF09"))
            {
                line("News400");
                line("News410");
                line("News140");
                line("News150");
            }
            else
            {
                line("News500");
                line("News510");
                line("News520");
                line("News140");
                line("News150");
            }

            root();
        }

        /// <summary>
        /// The ferry at Skarut.
        /// </summary>
        /// <param name="location">The visit location, in this case Skarut.</param>
        public static void SkarutFerry(VisitLocation location)
        {
            parent = "Skarut";

            // Until 0x005F is set, the ferry is refused with one line.
            if (!Switch.Check("0x005F"))
            {
                line("NotYet100");
                root();
                return;
            }

            // With 0x006B set the fare is 250. While 0x006C is unset, the ride runs
            // Scene.TalkingOnTheBoat as its callback. After that, it goes straight to cell (4, 7),
            // which is Obelus, at position (8, 3).
            if (Switch.Check("0x006B"))
            {
                if (!Switch.Check("0x006C"))
                {
                    location.GoToFerry(Game.String("Ferry1", "Skarut", "Visit"), 250, Scene.TalkingOnTheBoat);
                }
                else
                {
                    location.GoToFerry(Game.String("Ferry1", "Skarut", "Visit"), 250, new CoordInt(4, 7), new CoordInt(8, 3));
                }
            }
            else
            {
                // Without 0x006B there is no ride. While 0x0061 is unset, four lines play, the
                // NeedShip note is swapped for NoFerry and 0x0060 is thrown. PierEnter reacts to
                // 0x0060 and throws 0x0061, after which this branch shows only Ferry200.
                if (!Switch.Check("0x0061"))
                {
                    line("Ferry100");
                    line("Ferry110");
                    line("Ferry120");
                    line("Ferry130");
                    Party.RemoveNote("NeedShip");
                    Party.AddNote("NoFerry");
                    Switch.Throw("0x0060");
                }
                else
                {
                    line("Ferry200");
                }
                root();
            }
        }

        /// <summary>
        /// Times is entered.
        /// </summary>
        public static void TimesEnter()
        {
            parent = "Times";
            // With 0x0088 set and 0xCF07 unset, one line plays under cue 255 and the deferred step
            // returns the party to the area map. There is no root call, so the visit ends.
            if (Switch.Check("0x0088") && !Switch.Check("0xCF07"))
            {
                new Cue(255);
                line("Welcome20");
                new MethodCall(() =>
                {
                    Game.AreaMap.RewindMusic();
                    Game.AreaMap.Set();
                });
                Script.Play();
            }
            else
            {                    
                line("Welcome10");
                root();
            }
        }

        /// <summary>
        /// Times chief is talked to.
        /// </summary>
        public static void TimesChief()
        {
            parent = "Times";
            new Cue(2);
            line("ChiefEnter");
            line("Chief100");
            line("Chief110");
            // 0x009B swaps the middle pair of lines. Chief100, Chief110 and Chief140 play every
            // time.
            if (Switch.Check("0x009B"))
            {
                line("Chief200");
                line("Chief210");
            }
            else
            {
                line("Chief120");
                line("Chief130");
            }
            line("Chief140");

            // Girl gains 2 STR, with no party check.
            if (!Switch.CheckAndThrow("0xB007"))
            {
                new Cue(12);
                line("ChiefBoost");
                Character.Girl.Stats.STR += 2;
            }
            else
            {
                new Cue(6);
            }

            Location.GetChiefBoost();
            root();
        }

        /// <summary>
        /// Times news bulletin.
        /// </summary>
        public static void TimesNews()
        {
            parent = "Times";
            if (!Switch.Check("0xCF09"))
            {
                line("News100");
                line("News110");
            }
            else
            {
                line("News200");
                line("News210");    
            }
            line("News120");
            // 0xB007 is Times's own ChiefSwitch, so this line changes once TimesChief's boost
            // branch has been reached.
            if (Switch.Check("0xB007"))
            {
                line("News130");
            }
            else
            {
                line("News140");
            }
            line("News150");
            line("News160");
            root();
        }

        /// <summary>
        /// Reception at Kombu.
        /// </summary>
        public static void KombuEnter()
        {
            parent = "Kombu";
            // The name and the ferry are rewritten on every entry from 0xCF04. Unset gives NameA
            // and no ferry; set gives NameB and KombuFerry. ForceDraw follows each change so the
            // new name can be shown before the welcome plays.
            if (!Switch.Check("0xCF04"))
            {
                Map[11, 7].Name = Game.String("NameA", "Kombu", "Visit");
                Map[11, 7].Ferry = null;
                VisitLocation.ForceDraw();
                line("Welcome1");
            }
            else
            {
                Map[11, 7].Name = Game.String("NameB", "Kombu", "Visit");
                Map[11, 7].Ferry = new Action<VisitLocation>(KombuFerry);
                VisitLocation.ForceDraw();
                line("Welcome2");
            }
            root();
        }

        /// <summary>
        /// The news bulletin at Kombu.
        /// </summary>
        public static void KombuNews()
        {
            parent = "Kombu";
            if (!Switch.Check("0xCF04"))
            {
                line("News100");
                line("News110");
                line("News120");
                line("News130");
                line("News400");
                line("News420");
                line("News430");
            }
            else
            {
                line("News200");
                // Inside 0xCF04, the 300-series plays only in the window where 0x0088 is set and
                // 0x009B is not. Otherwise News210 plays, plus News220 when 0x009B is set,
                // followed by the shared closing lines.
                if (!Switch.Check("0x0088") || Switch.Check("0x009B"))
                {
                    line("News210");
                    if (Switch.Check("0x009B"))
                    {
                        line("News220");
                    }
                    line("News400");
                    line("News420");
                    line("News430");
                }
                else
                {
                    line("News300");
                    line("News310");
                    line("News320");
                }
            }
            
            root();
        }

        /// <summary>
        /// The ferry at Kombu.
        /// </summary>
        /// <param name="location">The visit location, in this case Kombu.</param>
        public static void KombuFerry(VisitLocation location)
        {
            // The fare is 500, to cell (9, 4), which is Lambda, at position (5, 9).
            location.GoToFerry(Game.String("Ferry100", "Kombu", "Visit"), 500, new CoordInt(9, 4), new CoordInt(5, 9));
        }

        /// <summary>
        /// The news bulletin at Sheperd's.
        /// </summary>       
        public static void SheperdsNews()
        {
            parent = "Sheperds";
            // 0x0088 replaces the first lines and drops the last two.
            if (!Switch.Check("0x0088"))
            {
                line("News100");
                line("News110");
                line("News120");
                line("News130");
                line("News140");
                line("News150");
                line("News160");
            }
            else
            {
                line("News200");
                line("News210");
                line("News220");
                line("News120");
                line("News130");
                line("News140");
            }
            root();
        }

        /// <summary>
        /// Divers news bulletin.
        /// </summary>
        public static void DiverNews()
        {
            parent = "Divers";
            line("News100");
            line("News110");
            // News120 is added only when Ally is in the party.
            if (Party.Includes(Character.Ally))
            {
                line("News120");
            }
            root();
        }
        
        /// <summary>
        /// Entering Pier.
        /// </summary>
        public static void PierEnter()
        {
            parent = "Pier";
            line("Welcome10");
            // Two one-time missions are tested in order, and at most one runs per entry. The first
            // needs 0x0060, which SkarutFerry throws. CheckAndThrow of 0x0061 is reached only when
            // 0x0060 is set, and its false result plays the mission and swaps the notes to
            // FerryMission.
            if (Switch.Check("0x0060") && !Switch.CheckAndThrow("0x0061"))
            {
                line("Mission100");
                line("Mission110");
                line("Mission120");
                line("Mission130");
                line("Mission140");
                line("Mission150");
                line("Mission160");
                line("Mission170");
                Party.RemoveNote("NeedShip");
                Party.RemoveNote("NoFerry");
                Party.AddNote("FerryMission");
            }
            else if (Switch.Check("0xCF03") && !Switch.CheckAndThrow("0x006B"))
            {
                line("Mission500");
                line("Mission510");
                line("Mission520");
                line("Mission530");
                line("Mission550");
                line("Mission560");
                line("Mission570");
                Party.RemoveNote("FerryMissionDone");
                Party.AddNote("TakeFerry");
            }
            root();
        }

        /// <summary>
        /// News in Pier.
        /// </summary>
        public static void PierNews()
        {
            parent = "Pier";
            line("News100");
            // 0x006B outranks 0x0061, with News110 as the fallback.
            if (Switch.Check("0x006B"))
            {
                line("News300");
            }
            else if (Switch.Check("0x0061"))
            {
                line("News200");
                line("News210");
                line("News220");
            }
            else
            {
                line("News110");
            }
            
            root();
        }
        
        /// <summary>
        /// Leaving Pier.
        /// </summary>
        public static void PierLeave()
        {
            // These are the same two steps as SmugglersLeave in the other order, and the order has
            // no effect.
            Party.Facing = (int)Direction.South;
            Party.MapPosition.Y++;
        }

        /// <summary>
        /// Seeing the chief at Obelus.
        /// </summary>
        public static void ObelusChief()
        {
            parent = "Obelus";
            new Cue(2);
            line("ChiefEnter");
            // Without the Translator, the chief pays GiftForChief in a deferred step and says
            // ChiefNoTalk. The boost and GetChiefBoost sit inside the else branch, so they are
            // skipped.
            if (!Party.Inventory.Contains(Item.Find("Translator")))
            {
                new MethodCall(() =>
                {
                    Party.Money += VisitLocation.GiftForChief;
                    VisitLocation.ForceDraw();
                });
                line("ChiefNoTalk");
            }
            else
            {
                // Game.SaveSlot.Complete takes precedence over every story switch for the chief's
                // talk.
                if (Game.SaveSlot.Complete)
                {
                    line("Chief100");
                    line("Chief200");
                    line("Chief210");
                    line("Chief220");
                }
                else
                {
                    line("Chief100");
                    if (Switch.Check("0xCF09"))
                    {
                        line("Chief110e");
                    }
                    else if (Switch.Check("0xCF07"))
                    {
                        line("Chief110d");
                    }
                    else if (Switch.Check("0x009B"))
                    {
                        line("Chief110c");
                    }
                    else if (Switch.Check("0xCF05"))
                    {
                        line("Chief110b");
                    }
                    else
                    {
                        line("Chief110a");
                    }
                    line("Chief120");
                    line("Chief130");
                }
                
                // Ally gains 2 SPD when present.
                if (Party.Includes(Character.Ally) && !Switch.CheckAndThrow("0xB009"))
                {
                    new Cue(12);
                    line("ChiefBoost");
                    Character.Ally.Stats.SPD += 2;
                }
                else
                {
                    new Cue(6);
                }
                Location.GetChiefBoost();
            }
            root();
        }

        /// <summary>
        /// The news bulletin at Obelus.
        /// </summary>
        public static void ObelusNews()
        {
            parent = "Obelus";
            // The Translator is tested first, then 0xCF09. Inside that branch, the 300-series
            // needs 0x0070 set and no LoveLetter held; RaddickNews removes every LoveLetter, which
            // opens this branch. The save slot's Complete flag picks News320a or News320b.
            if (!Party.Inventory.Contains(Item.Find("Translator")))
            {
                line("NoNews");
            }
            else if (Switch.Check("0xCF09"))
            {
                line("News200");
                line("News210");
                line("News220");
                if (Switch.Check("0x0070") && !Party.Inventory.Contains(Item.Find("LoveLetter")))
                {
                    line("News300");
                    line("News310");
                    if (!Game.SaveSlot.Complete)
                    {
                        line("News320a");
                    }
                    else
                    {
                        line("News320b");
                    }
                    line("News330");
                }
            }
            else
            {
                line("News100");
                line("News110");
                if (Switch.Check("0xCF05"))
                {
                    line("News120b");
                }
                else
                {
                    line("News120a");
                }
                line("News130");
            }
            root();
        }

        /// <summary>
        /// Runs when taking the ferry at Obelus.
        /// </summary>
        /// <param name="location">The visit location, in this case Obelus</param>
        public static void ObelusFerry(VisitLocation location)
        {
            // The fare is 500, to cell (6, 7), which is Skarut, at position (6, 7). parent is set
            // only on the refusal path, because the ferry path names Obelus in Game.String
            // directly.
            if (Party.Inventory.Contains(Item.Find("Translator")))
            {
                location.GoToFerry(Game.String("FerryA", "Obelus", "Visit"), 500, new CoordInt(6, 7), new CoordInt(6, 7));
            }
            else
            {
                parent = "Obelus";
                line("FerryB");
                root();
            }
        }

        /// <summary>
        /// The chief at Parchant.
        /// </summary>
        public static void ParchantChief()
        {
            parent = "Parchant";
            new Cue(2);
            line("ChiefEnter");

            // This has the same shape as ObelusChief: the no-Translator branch gives the gift and
            // skips the boost. Ally gains 2 CON when present.
            if (!Party.Inventory.Contains(Item.Find("Translator")))
            {
                new MethodCall(() =>
                {
                    Party.Money += VisitLocation.GiftForChief;
                    VisitLocation.ForceDraw();
                });
                line("ChiefNoTalk");
            }
            else
            {
                line("Chief100");
                if (Switch.Check("0xCF09"))
                {
                    line("Chief200");
                    line("Chief210");
                }
                else
                {
                    line("Chief110");
                    line("Chief120");
                    line("Chief130");
                }
                line("Chief140");

                if (Party.Includes(Character.Ally) && !Switch.CheckAndThrow("0xB00A"))
                {
                    new Cue(12);
                    line("ChiefBoost");
                    Character.Ally.Stats.CON += 2;
                }
                else
                {
                    new Cue(6);
                }

                Location.GetChiefBoost();
            }

            root();
        }

        /// <summary>
        /// Parchant's news bulletin.
        /// </summary>
        public static void ParchantNews()
        {
            parent = "Parchant";
            // The Translator check comes before 0xCF09 and 0x009B.
            if (!Party.Inventory.Contains(Item.Find("Translator")))
            {
                line("NoNews");
            }
            else if (Switch.Check("0xCF09"))
            {
                line("News300");
                line("News310");
                line("News320");
            }
            else if (Switch.Check("0x009B"))
            {
                line("News200");
                line("News210");
                line("News220");
                line("News230");
            }
            else
            {
                line("News100");
                line("News110");
                line("News120");
            }
            root();
        }

        /// <summary>
        /// Prime entered.
        /// </summary>
        public static void PrimeEnter()
        {
            parent = "Prime";

            // 0x009B swaps the single welcome line.
            if (Switch.Check("0x009B"))
            {
                line("Welcome20");
            }
            else
            {
                line("Welcome10");
            }

            root();
        }
        
        /// <summary>
        /// The chief at Prime.
        /// </summary>
        public static void PrimeChief()
        {
            parent = "Prime";
            new Cue(2);
            line("ChiefEnter");

            // Unlike Obelus and Parchant, the boost test comes after the whole if-else chain, so
            // it also runs after the no-Translator gift. Girl gains 2 CON when present.
            if (!Party.Inventory.Contains(Item.Find("Translator")))
            {
                new MethodCall(() =>
                {
                    Party.Money += VisitLocation.GiftForChief;
                    VisitLocation.ForceDraw();
                });
                line("ChiefNoTalk");
            }
            else if (Switch.Check("0xCF09"))
            {
                line("Chief300");
                line("Chief310");
                line("Chief320");
                line("Chief330");
                line("Chief340");
                line("Chief350");
            }
            else if (Switch.Check("0x009B"))
            {
                line("Chief200");
                line("Chief210");
                line("Chief220");
                line("Chief230");
                line("Chief240");
                line("Chief250");
            }
            else
            {
                line("Chief100");
                line("Chief110");
                line("Chief120");
                line("Chief130");
                line("Chief140");
                line("Chief150");
            }

            if (Party.Includes(Character.Girl) && !Switch.CheckAndThrow("0xB00B"))
            {
                new Cue(12);
                line("ChiefBoost");
                Character.Girl.Stats.CON += 2;
            }
            else
            {
                new Cue(6);
            }

            Location.GetChiefBoost();

            root();
        }

        /// <summary>
        /// Prime's news bulletin.
        /// </summary>
        public static void PrimeNews()
        {
            parent = "Prime";
            // Without the Translator, the method returns right after root.
            if (!Party.Inventory.Contains(Item.Find("Translator")))
            {
                line("NoNews");
                root();
                return;
            }

            if (Switch.Check("0xCF09"))
            {
                line("News300");
                line("News310");
                line("News320");
            }
            else if (Switch.Check("0x009B"))
            {
                line("News200");
                line("News220");
                line("News230");
            }
            else
            {
                line("News100");
                line("News120");
            }
            line("News130");
            line("News140");
            // News150 plays while 0xB032 is unset.
            if (!Switch.Check("0xB032"))
            {
                line("News150");
            }

            root();
        }

        /// <summary>
        /// Prime's spaceship.
        /// </summary>
        /// <param name="loc">The visit location, in this case Prime.</param>
        public static void PrimeFerry(VisitLocation loc)
        {
            parent = "Prime";
            // Until 0x0083 is set, three refusal lines play, followed by root.
            if (!Switch.Check("0x0083"))
            {
                line("Ferry100");
                line("Ferry110");
                line("Ferry120");
                root();
                return;
            }

            line("Ferry200");
            line("Ferry210");
            // The prompt is deferred behind two lines. The fare is 2800, to cell (5, 2), which is
            // Neggat, at position (4, 9). No root call follows.
            new MethodCall(() => loc.GoToFerry(Game.String("Ferry220", "Prime", "Visit"), 2800, new CoordInt(5, 2), new CoordInt(4, 9)));
            Script.Play();
        }

        /// <summary>
        /// Madrick's chief.
        /// </summary>
        public static void MadricksChief()
        {
            parent = "Madricks";
            new Cue(2);
            line("ChiefEnter");

            // Without the Translator, the method returns straight after the gift, so there is no
            // boost and no GetChiefBoost.
            if (!Party.Inventory.Contains(Item.Find("Translator")))
            {
                new MethodCall(() =>
                {
                    Party.Money += VisitLocation.GiftForChief;
                    VisitLocation.ForceDraw();
                });
                line("ChiefNoTalk");
                root();
                return;
            }

            if (Switch.Check("0xCF09"))
            {
                line("Chief200");
                line("Chief210");
                line("Chief220");
                line("Chief230");
                line("Chief140");
            }
            else
            {
                if (!Switch.Check("0x0090"))
                {
                    line("Chief100");
                }
                else
                {
                    line("Chief100a");
                }
                line("Chief110");
                line("Chief120");
                line("Chief130");
                line("Chief140");
            }

            // This is the only Hero boost in this file gated on Party.Includes(Character.Hero).
            // Hero gains 12 MaxHP and 12 HP.
            if (Party.Includes(Character.Hero) && !Switch.CheckAndThrow("0xB00C"))
            {
                new Cue(12);
                line("ChiefBoost");
                Character.Hero.Stats.MaxHP += 12;
                Character.Hero.HP += 12;
            }
            else
            {
                new Cue(6);
            }

            Location.GetChiefBoost();
            root();
        }

        /// <summary>
        /// Madricks news bulletin.
        /// </summary>
        public static void MadricksNews()
        {
            parent = "Madricks";
            // Without the Translator, News200 and News210 play instead of a NoNews line. News130
            // to News150 close every other tier.
            if (!Party.Inventory.Contains(Item.Find("Translator")))
            {
                line("News200");
                line("News210");
            }
            else if (Switch.Check("0xCF09"))
            {
                line("News400");
                line("News410");
                line("News420");
                line("News430");
                line("News440");
                line("News120");
                line("News130");
                line("News140");
                line("News150");
            }
            else if (Switch.Check("0x009B"))
            {
                line("News300");
                line("News310");
                line("News320");
                line("News330");
                line("News130");
                line("News140");
                line("News150");
            }
            else
            {
                line("News100");
                line("News110");
                line("News120");
                line("News130");
                line("News140");
                line("News150");
            }
            root();
        }

        /// <summary>
        /// Sehn's news bulletin.
        /// </summary>
        public static void SehnNews()
        {
            parent = "Sehn";
            // Without the Translator, two lines play and the visit ends. The deferred step rewinds
            // the music, sets the area map and faces the party south, and root is not called.
            if (!Party.Inventory.Contains(Item.Find("Translator")))
            {
                line("NoNews100");
                line("NoNews110");
                new MethodCall(() =>
                {
                    Game.AreaMap.RewindMusic();
                    Game.AreaMap.Set();
                    Party.Facing = (int)Direction.South;
                });
                Script.Play();
                return;
            }

            line("News100");
            line("News110");
            // 0x009B inserts News200 between the fixed lines.
            if (Switch.Check("0x009B"))
            {
                line("News200");
            }
            line("News120");
            line("News130");

            root();
        }

        /// <summary>
        /// Dot's news bulletin.
        /// </summary>
        public static void DotNews()
        {
            parent = "Dot";
            if (!Party.Inventory.Contains(Item.Find("Translator")))
            {
                line("News200");
                line("News210");
                // Game.RNG.Next(2) == 0 picks one of two endings on each call, so repeat visits
                // can differ.
                if (Game.RNG.Next(2) == 0)
                {
                    line("News220a");
                }
                else
                {
                    line("News220b");
                }
            }
            else
            {
                line("News100");
                line("News110");
                line("News120");
            }
            root();
        }

        /// <summary>
        /// Bayou's news bulletin.
        /// </summary>
        public static void BayouNews()
        {
            parent = "Bayou";
            // Without the Translator, the method returns right after root.
            if (!Party.Inventory.Contains(Item.Find("Translator")))
            {
                line("NoNews");
                root();
                return;
            }

            line("News100");
            // 0x0088 swaps the middle lines, and 0xCF09 adds News300 only inside that branch.
            if (!Switch.Check("0x0088"))
            {
                line("News110");
                line("News120");
                line("News130");
                line("News140");
            }
            else
            {
                line("News200");
                line("News140");
                if (Switch.Check("0xCF09"))
                {
                    line("News300");
                }
            }

            root();
        }

        /// <summary>
        /// Konst news bulletin.
        /// </summary>
        public static void KonstNews()
        {
            parent = "Konst";
            // Without the Translator, GetMoney(1) runs straight away while the Receive sound and
            // the lines are only queued. No switch guards this, so it repeats on every such visit.
            if (!Party.Inventory.Contains(Item.Find("Translator")))
            {
                line("NoNews100");
                new SFX(Sound.Receive);
                line("NoNews110");
                Party.GetMoney(1);
                root();
                return;
            }

            if (!Switch.Check("0x009B"))
            {
                line("News100");
                line("News110");
                line("News120");
                line("News130");
                line("News140");
            }
            else
            {
                line("News200");
                line("News210");
                line("News120");
                line("News130");
                line("News140");
            }

            root();
        }

        /// <summary>
        /// Konst travels.
        /// </summary>
        public static void KonstFerry(VisitLocation loc)
        {
            // The fare is 1000, to cell (2, 3), which is Tregun, at position (11, 9). Without the
            // Translator, parent is set only for the refusal line.
            if (Party.Inventory.Contains(Item.Find("Translator")))
            {
                loc.GoToFerry(Game.String("Ferry100", "Konst", "Visit"), 1000, new CoordInt(2, 3), new CoordInt(11, 9));
            }
            else
            {
                parent = "Konst";
                line("Ferry200");
                root();
            }
        }

        /// <summary>
        /// Leaving the tool shop.
        /// </summary>
        public static void ToolShopLeave()
        {
            // These are the same steps as the other Leave handlers: one step in Y, facing south.
            Party.MapPosition.Y++;
            Party.Facing = (int)Direction.South;
        }

        /// <summary>
        /// The van news.
        /// </summary>
        public static void ToolShopNews()
        {
            parent = "ToolShop";
            // 0xCF09 is tested first. Then either 0xCF04 or holding the Translator gives the
            // 100-series. Otherwise the Lost note is swapped for LostHint, which happens on every
            // such visit.
            if (Switch.Check("0xCF09"))
            {
                line("News100");
                line("News300");
                line("News310");
                line("News320");
            }
            else if (Switch.Check("0xCF04") || Party.Inventory.Contains(Item.Find("Translator")))
            {
                line("News100");
                line("News110");
                line("News120");
                line("News130");
                line("News140");
            }
            else
            {
                Party.RemoveNote("Lost");
                Party.AddNote("LostHint");
                line("News200");
                line("News210");
                line("News220");
                line("News230");
            }
            root();
        }

        /// <summary>
        /// Neggat's chief.
        /// </summary>
        public static void NeggatChief()
        {
            parent = "Neggat";
            new Cue(2);
            line("ChiefEnter");

            // 0x00CB picks between two four-line talks.
            if (!Switch.Check("0x00CB"))
            {
                line("Chief100");
                line("Chief110");
                line("Chief120");
                line("Chief130");
            }
            else
            {
                line("Chief200");
                line("Chief210");
                line("Chief220");
                line("Chief230");
            }

            // Girl gains 4 SPD when present.
            if (Party.Includes(Character.Girl) && !Switch.CheckAndThrow("0xB00D"))
            {
                new Cue(12);
                line("ChiefBoost");
                Character.Girl.Stats.SPD += 4;
            }
            else
            {
                new Cue(6);
            }

            Location.GetChiefBoost();
            root();
        }

        /// <summary>
        /// Neggat's news bulletin.
        /// </summary>
        public static void NeggatNews()
        {
            parent = "Neggat";
            line("News100");

            // News100 opens every tier. The rest is chosen by the first unset switch of 0x0083 and
            // 0xCF09.
            if (!Switch.Check("0x0083"))
            {
                line("News110");
                line("News120");
                line("News130");
                line("News140");
                line("News150");
            }
            else if (!Switch.Check("0xCF09"))
            {
                line("News200");
                line("News210");
            }
            else
            {
                line("News200");
                line("News300");
            }

            // askAboutAbandonedVillage may leave parent set to Abandoned. root does not read
            // parent, so calling it next is unaffected.
            askAboutAbandonedVillage();

            root();
        }

        /// <summary>
        /// Neggat's ferry.
        /// </summary>
        /// <param name="loc">The visit location, in this case Neggat.</param>
        public static void NeggatFerry(VisitLocation loc)
        {
            parent = "Neggat";
            line("Ferry100");
            // After Ferry100 the prompt is deferred. The fare is 2000, to cell (5, 4), which is
            // Prime, at position (5, 9).
            new MethodCall(() => loc.GoToFerry(Game.String("Ferry110", "Neggat", "Visit"), 2000, new CoordInt(5, 4), new CoordInt(5, 9)));
            Script.Play();
        }

        /// <summary>
        /// Posta's entry.
        /// </summary>
        public static void PostaEnter()
        {
            parent = "Posta";
            // This is worked out again on every entry. PostaFerry is bound only when 0x0089 is set
            // and no WaterShoes are held; otherwise Ferry is cleared. Getting WaterShoes therefore
            // removes the ferry on the next entry.
            if (Switch.Check("0x0089") && !Party.Inventory.Contains(Item.Find("WaterShoes")))
            {
                 Map[3, 2].Ferry = new Action<VisitLocation>(PostaFerry); 
            }
            else
            {
                Map[3, 2].Ferry = null;
            }
            line("Welcome100");
            root();
        }

        /// <summary>
        /// Posta's chief.
        /// </summary>
        public static void PostaChief()
        {
            parent = "Posta";
            new Cue(2);
            line("ChiefEnter");
            // 0xCF09 swaps the first and last lines of the talk. Chief110 and Chief120 play every
            // time.
            if (!Switch.Check("0xCF09"))
            {
                line("Chief100");
            }
            else
            {
                line("Chief100b");
            }
            line("Chief110");
            line("Chief120");
            if (!Switch.Check("0xCF09"))
            {
                line("Chief130");
            }
            else
            {
                line("Chief130b");
            }

            // Girl gains 3 STR when present.
            if (Party.Includes(Character.Girl) && !Switch.CheckAndThrow("0xB00E"))
            {
                new Cue(12);
                line("ChiefBoost");
                Character.Girl.Stats.STR += 3;
            }
            else
            {
                new Cue(6);
            }

            Location.GetChiefBoost();

            root();
        }

        /// <summary>
        /// Posta's news bulletin.
        /// </summary>
        public static void PostaNews()
        {
            parent = "Posta";
            if (!Switch.Check("0x009B"))
            {
                line("News100");
                line("News110");
                line("News120");
            }
            else if (!Switch.Check("0xCF09"))
            {
                line("News300");
                line("News310");
                line("News320");
            }
            else
            {
                line("News300");
                line("News400");
                line("News410");
            }

            // This block runs at most once. It needs 0x0080, which AbandonedSearch's first search
            // sets, with 0x0089 and 0xC01A unset, and then throws 0x0089 itself.
            if (Switch.Check("0x0080") && !Switch.Check("0x0089") && !Switch.Check("0xC01A"))
            {
                line("News200");
                line("News210");
                line("News220");
                line("News230");
                Switch.Throw("0x0089");
                // The ferry is bound straight away when no WaterShoes are held, so it is usable
                // without leaving and entering again. PostaEnter keeps it in step on later
                // entries.
                if (!Party.Inventory.Contains(Item.Find("WaterShoes")))
                {
                    line("News240");
                    Map[3, 2].Ferry = new Action<VisitLocation>(PostaFerry);
                }
                else
                {
                    line("News240B");
                }
            }

            root();
        }

        /// <summary>
        /// Posta's ferry.
        /// </summary>
        /// <param name="loc">The visit location, in this case Posta.</param>
        public static void PostaFerry(VisitLocation loc)
        {
            // The fare is 4000, to cell (2, 2), which is Grattan, at position (12, 6).
            loc.GoToFerry(Game.String("Ferry100", "Posta", "Visit"), 4000, new CoordInt(2, 2), new CoordInt(12, 6));
        }
        
        /// <summary>
        /// Grattan's news bulletin.
        /// </summary>
        public static void GrattanNews()
        {
            parent = "Grattan";
            line("News100");
            if (!Switch.Check("0xCF09"))
            {
                line("News110");
            }
            else
            {
                line("News300");
                line("News310");
            }

            // The 200-series follows PostaNews's 0x0089 and stops once 0xC01A is set.
            if (!Switch.Check("0xC01A") && Switch.Check("0x0089"))
            {
                line("News200");
                line("News210");
                line("News220");
            }

            root();
        }

        /// <summary>
        /// Grattan's ferry.
        /// </summary>
        public static void GrattanFerry(VisitLocation loc)
        {
            // This is a free ride to cell (3, 2), which is Posta, at position (3, 5).
            loc.GoToFerry(Game.String("Ferry100", "Grattan", "Visit"), 0, new CoordInt(3, 2), new CoordInt(3, 5));
        }

        /// <summary>
        /// Lestan's news.
        /// </summary>
        public static void LestanNews()
        {
            parent = "Lestan";
            // 0xCF09 only swaps the first line.
            if (!Switch.Check("0xCF09"))
            {
                line("News100");
            }
            else
            {
                line("News100b");
            }
            line("News110");
            line("News120");
            line("News130");
            line("News140");
            line("News150");
            root();
        }

        /// <summary>
        /// University when entered.
        /// </summary>
        public static void LambdaEnter()
        {
            parent = "Lambda";
            line("Welcome10");

            // Holding OreX1 swaps all of it for a single AddNew of OreX2, because DropAll removes
            // every OreX1. Uni30 plays only when Ally is present.
            if (Party.Inventory.Contains(Item.Find("OreX1")))
            {
                Party.Inventory.DropAll(Item.Find("OreX1"));
                Party.Inventory.AddNew(Item.Find("OreX2"));
                line("Uni10");
                line("Uni20");
                if (Party.Includes(Character.Ally))
                {
                    line("Uni30");
                }
            }

            root();
        }

        /// <summary>
        /// Chief at Lambda.
        /// </summary>
        public static void LambdaChief()
        {
            parent = "Lambda";
            new Cue(2);
            line("ChiefEnter");

            line("Chief100");
            line("Chief110");
            line("Chief120");
            // 0x00CB inserts Chief125 before the closing line.
            if (Switch.Check("0x00CB"))
            {
                line("Chief125");
            }
            line("Chief130");
            
            // Ally gains 12 MaxHP and 12 HP when present.
            if (Party.Includes(Character.Ally) && !Switch.CheckAndThrow("0xB00F"))
            {
                new Cue(12);
                line("ChiefBoost");
                Character.Ally.Stats.MaxHP += 12;
                Character.Ally.HP += 12;
            }
            else
            {
                new Cue(6);
            }

            Location.GetChiefBoost();

            root();
        }

        /// <summary>
        /// Lambda news.
        /// </summary>
        public static void LambdaNews()
        {
            parent = "Lambda";
            if (!Switch.Check("0x00CB"))
            {
                line("News100");
                line("News110");
                line("News130");
                line("News140");
            }
            else
            {
                line("News200");
                line("News210");
                line("News220");
                line("News230");
                line("News240");
            }
            // The village lines, if any, play after Lambda's rumors.
            askAboutAbandonedVillage();
            root();
        }

        /// <summary>
        /// Lambda's ferry.
        /// </summary>
        /// <param name="location">The visit location, in this case Lambda.</param>
        public static void LambdaFerry(VisitLocation location)
        {
            // The fare is 1000, to cell (11, 7), which is Kombu, at position (13, 6).
            location.GoToFerry(Game.String("Ferry100", "Lambda", "Visit"), 1000, new CoordInt(11, 7), new CoordInt(13, 6));
        }

        /// <summary>
        /// Tangean's news bulletin.
        /// </summary>
        public static void TangeanNews()
        {
            parent = "Tangean";
            line("News100");
            // 0x009B swaps the middle lines, and the village question is asked last.
            if (!Switch.Check("0x009B"))
            {
                line("News110");
                line("News120");
                line("News130");
                line("News140");
            }
            else
            {
                line("News200");
                line("News210");
            }
            askAboutAbandonedVillage();
            root();
        }

        /// <summary>
        /// Enter Abandoned Village.
        /// </summary>
        public static void AbandonedEnter()
        {
            parent = "Abandoned";
            // 0x0080 is the switch AbandonedSearch tests, so the welcome gets shorter once that
            // search has happened.
            if (!Switch.Check("0x0080"))
            {
                line("Welcome100");
                line("Welcome110");
                line("Welcome120");
            }
            else
            {
                line("Welcome200");
            }
            root();
        }

        /// <summary>
        /// Search the abandoned village.
        /// </summary>
        public static void AbandonedSearch()
        {
            parent = "Abandoned";
            // The first search, when CheckAndThrow of 0x0080 returns false, adds NumberSequence
            // straight away and queues six lines with the Receive sound before the last one. Later
            // searches get News500. The same switch enables askAboutAbandonedVillage and the
            // PostaNews block.
            if (!Switch.CheckAndThrow("0x0080"))
            {
                Party.Inventory.AddNew(Item.Find("NumberSequence"));
                line("News100");
                line("News110");
                line("News130");
                line("News140");
                line("News150");
                new SFX(Sound.Receive);
                line("News160");
            }
            else
            {
                line("News500");
            }

            root();
        }

        /// <summary>
        /// Asking the locals about the abandoned village.
        /// </summary>
        static void askAboutAbandonedVillage()
        {
            // This plays two lines only in the window after 0x0080 and before 0x0089. It leaves
            // parent set to Abandoned, so any line queued afterwards would read from that section.
            // Every caller here calls only root after it.
            if (Switch.Check("0x0080") && !Switch.Check("0x0089"))
            {
                parent = "Abandoned";
                line("Ask100");
                line("Ask110");
            }
        }

        /// <summary>
        /// Kalkulu news.
        /// </summary>
        public static void KalkuluNews()
        {
            parent = "Kalkulu";
            line("News100");
            line("News110");
            line("News120");
            line("News130");
            // Before 0xCF05, Destination100 plays. After it, 0x0087 adds News200 and the village
            // question.
            if (!Switch.Check("0xCF05"))
            {
                line("Destination100");
            }
            else if (Switch.Check("0x0087"))
            {
                line("News200");
                askAboutAbandonedVillage();
            }
            root();
        }

        /// <summary>
        /// Raddick news.
        /// </summary>
        public static void RaddickNews()
        {
            parent = "Raddik";

            // 0x00CB swaps the opening lines. News120 and News130 always follow.
            if (!Switch.Check("0x00CB"))
            {
                line("News100");
                line("News110");
            }
            else
            {
                line("News200");
                line("News210");
                line("News220");
            }

            line("News120");
            line("News130");

            // Holding a LoveLetter swaps all of them for a Locket straight away, then the note is
            // read. Losing the letter here is what ObelusNews's 300-series tests. The village
            // question is asked only when no letter is held.
            if (Party.Inventory.Contains(Item.Find("LoveLetter")))
            {
                Party.Inventory.DropAll(Item.Find("LoveLetter"));
                Party.Inventory.AddNew(Item.Find("Locket"));

                line("Note100");
                line("Note110");
                line("Note120");
                line("Note130");
                line("Note140");
                line("Note150");
                line("Note160");
                new SFX(Sound.Receive);
                line("Note170");
                line("Note180");
                line("Note190");
                line("Note210");
            }
            else
            {
                askAboutAbandonedVillage();
            }

            root();
        }

        /// <summary>
        /// When you enter Exe.
        /// </summary>
        public static void ExeEnter()
        {
            parent = "Exe";

            // The markup is reset on every entry: 1.42 with a Voucher and 4.21 without. If the
            // markup multiplies the list price, an item listed at 100 costs about 142 or 421.
            if (Party.Inventory.Contains(Item.Find("Voucher")))
            {
                Map[8, 1].ShopMarkup = 1.42f;
            }
            else
            {
                Map[8, 1].ShopMarkup = 4.21f;
            }

            // 0x00F0 swaps the single welcome line.
            if (!Switch.Check("0x00F0"))
            {
                line("Welcome100");
            }
            else
            {
                line("Welcome200");
            }

            root();
        }

        /// <summary>
        /// News at Exe.
        /// </summary>
        public static void ExeNews()
        {
            parent = "Exe";
            // 0x00F0 selects the four-line rumor page.
            if (Switch.Check("0x00F0"))
            {
                line("News200");
                line("News210");
                line("News220");
                line("News230");
            }
            else
            {
                line("News100");
            }

            root();
        }

        /// <summary>
        /// Rumors at BaseCamp.
        /// </summary>
        public static void BaseCampNews()
        {
            parent = "BaseCamp";

            // Before 0x0087, the 200 lines are added while 0xCF05 is unset. After 0x0087, 0x0090
            // picks the ending.
            if (!Switch.Check("0x0087"))
            {
                line("News100");
                line("News110");
                line("News120");
                if (!Switch.Check("0xCF05"))
                {
                    line("News200");
                    line("News210");
                }
            }
            else
            {
                line("News300");
                if (!Switch.Check("0x0090"))
                {
                    line("News310a");
                }
                else
                {
                    line("News310b");
                }
            }

            root();
        }

        /// <summary>
        /// Entering the shaman's hut.
        /// </summary>
        public static void ShamanHutWelcome()
        {
            parent = "ShamanHut";

            // Once 0xC501 is set, which happens at the end of the ShamanHutNews battle, the hut
            // only plays two lines and returns the party to the area map without root.
            if (Switch.Check("0xC501"))
            {
                new Cue(255);
                line("Welcome300");
                line("Welcome310");
                new MethodCall(() =>
                {
                    Game.AreaMap.RewindMusic();
                    Game.AreaMap.Set();
                });
                Script.Play();
                return;
            }

            // The clinic flag on this entry is rewritten on every visit from whether Ally is
            // present.
            if (Party.Includes(Character.Ally))
            {
                line("Welcome100");
                Map[3, 3].HasClinic = true;
            }
            else
            {
                line("Welcome200");
                Map[3, 3].HasClinic = false;
            }

            root();
        }

        /// <summary>
        /// News at the shaman hut.
        /// </summary>
        public static void ShamanHutNews()
        {
            parent = "ShamanHut";

            // The first reading, when CheckAndThrow of 0x0082 returns false, tells the long story.
            // Its ending depends on whether AmuletRebirth is held.
            if (!Switch.CheckAndThrow("0x0082"))
            {
                line("News100");
                line("News110");
                line("News120");
                line("News130");
                line("News140");
                line("News150");
                line("News160");
                line("News170");

                if (!Party.Inventory.Contains(Item.Find("AmuletRebirth")))
                {
                    line("News180");
                }
                else
                {
                    line("News180b");
                }
                
                line("News190");
                line("News200");
            }
            else
            {
                // On later readings while AmuletRebirth is held, a scripted battle is set up
                // against two Firewheels with WithExtraHealth(2) on either side of Boss4x. The
                // lambda queues the aftermath.
                if (Party.Inventory.Contains(Item.Find("AmuletRebirth")))
                {
                    line("News400");
                    line("News410");
                    line("News420");
                    new Cue(255);

                    line("News430");
                    line("News440");

                    new ScriptedBattle(14, false, () =>
                    {
                        // parent is set again inside the lambda, so its lines come from ShamanHut
                        // whenever the lambda runs.
                        parent = "ShamanHut";
                        Game.AreaMap.DisplayParty = false;
                        new Cue(255);

                        line("News500");
                        line("News510");
                        line("News520");
                        line("News530");

                        new SFX(Sound.Receive);
                        line("News540");
                        // 0xC501 is thrown here. ShamanHutWelcome reads it to close the hut on
                        // later entries.
                        Switch.Throw("0xC501");
                        Party.Inventory.AddNew(Item.Find("FreeDie"));
                        // The deferred step turns the party south, rewinds the music, sets the
                        // area map and shows the party again, undoing DisplayParty = false from
                        // above.
                        new MethodCall(() =>
                        {
                            Party.Facing = (int)Direction.South;
                            Game.AreaMap.RewindMusic();
                            Game.AreaMap.Set(); 
                            Game.AreaMap.DisplayParty = true;
                        });
                        new Cue(3);
                        Script.Play();
                    }, null, new EnemyType[] { EnemyType.Firewheel.WithExtraHealth(2), EnemyType.Boss4x, EnemyType.Firewheel.WithExtraHealth(2) });
                    // return skips root. Without the amulet, later readings fall through to the
                    // 300-series and root.
                    Script.Play();
                    return;
                }

                line("News300");
                line("News310");
                line("News320");
                line("News330");
            }

            root();
        }

        /// <summary>
        /// News at Geom.
        /// </summary>
        public static void GeomNews()
        {
            parent = "Geom";
            line("News100");
            if (!Switch.Check("0xCF09"))
            {
                line("News110");
            }
            else
            {
                line("News110b");
            }
            line("News120");
            line("News130");
            line("News140");
            line("News150");
            line("News160");
            line("News170");
            line("News180");
            // 0x00DF swaps the final line, and 0xCF09 swaps the second.
            if (Switch.Check("0x00DF"))
            {
                line("News190b");
            }
            else
            {
                line("News190a");
            }
            root();
        }

        /// <summary>
        /// Geom's chief.
        /// </summary>
        public static void GeomChief()
        {
            parent = "Geom";
            new Cue(2);
            line("ChiefEnter");

            // 0x009B picks the opening line, and 0xCF09 picks the closing part.
            if (!Switch.Check("0x009B"))
            {
                line("Chief100a");
            }
            else
            {
                line("Chief100b");
            }

            line("Chief110");

            if (Switch.Check("0xCF09"))
            {
                line("Chief200");
                line("Chief210");
            }
            else
            {
                line("Chief120");
            }

            // Ally gains 5 STR when present.
            if (Party.Includes(Character.Ally) && !Switch.CheckAndThrow("0xB010"))
            {
                new Cue(12);
                line("ChiefBoost");
                Character.Ally.Stats.STR += 5;
            }
            else
            {
                new Cue(6);
            }

            Location.GetChiefBoost();
            root();
        }

        /// <summary>
        /// Reol's rumors: three fixed lines, then a tier chosen by the first unset switch of 0xCF07
        /// and 0xCF09.
        /// </summary>
        public static void ReolNews()
        {
            parent = "Reol";
            line("News100");
            line("News110");
            line("News120");
            if (!Switch.Check("0xCF07"))
            {
                line("News130");
                line("News140");
            }
            else if (!Switch.Check("0xCF09"))
            {
                line("News200");
                line("News210");
                line("News220");
            }
            else
            {
                line("News300");
                line("News310");
                line("News320");
            }

            root();
        }

        /// <summary>
        /// Reol's chief inserts Chief130b or Chief130a by testing 0xCF09 and then 0xCF07, and
        /// neither line when both are unset. Hero gains 5 SPD once through 0xB011, with no party
        /// check.
        /// </summary>
        public static void ReolChief()
        {
            parent = "Reol";
            new Cue(2);
            line("ChiefEnter");
            line("Chief100");
            line("Chief110");
            line("Chief120");
            if (Switch.Check("0xCF09"))
            {
                line("Chief130b");
            }
            else if (Switch.Check("0xCF07"))
            {
                line("Chief130a");
            }

            line("Chief140");
            if (!Switch.CheckAndThrow("0xB011"))
            {
                new Cue(12);
                line("ChiefBoost");
                Character.Hero.Stats.SPD += 5;
            }
            else
            {
                new Cue(6);
            }

            Location.GetChiefBoost();
            root();
        }

        /// <summary>
        /// Thorem's entry rebuilds the shop and markup every time. Before 0xCF09 the three-item
        /// list has a markup of 100. After it, Heal3 replaces Heal1 and the markup drops to 1.
        /// </summary>
        public static void ThoremEnter()
        {
            parent = "Thorem";

            if (!Switch.Check("0xCF09"))
            {
                Map[1, 10].ShopMarkup = 100;
                Map[1, 10].Shop = new List<Item>()
                {
                    Item.Find("Heal1"),
                    Item.Find("FlintKnife"),
                    Item.Find("Tunic")
                };
            }
            else
            {
                Map[1, 10].ShopMarkup = 1;
                Map[1, 10].Shop = new List<Item>()
                {
                    Item.Find("Heal3"),
                    Item.Find("FlintKnife"),
                    Item.Find("Tunic")
                };
            }

            // The two-line welcome plays on the run where CheckAndThrow of 0x00A5 returns false.
            // Later entries play Welcome200.
            if (!Switch.CheckAndThrow("0x00A5"))
            {
                line("Welcome100");
                line("Welcome110");
            }
            else
            {
                line("Welcome200");
            }

            root();
        }

        /// <summary>
        /// Thorem's rumors: two fixed lines, then four tiers chosen by the first unset switch of
        /// 0xCF07, 0x00CB and 0xCF09.
        /// </summary>
        public static void ThoremNews()
        {
            parent = "Thorem";
            line("News100");
            line("News110");
            if (!Switch.Check("0xCF07"))
            {
                line("News120");
                line("News130");
                line("News140");
                line("News150");
            }
            else if (!Switch.Check("0x00CB"))
            {
                line("News120");
                line("News130");
                line("News200");
                line("News210");
            }
            else if (!Switch.Check("0xCF09"))
            {
                line("News120");
                line("News130");
                line("News300");
                line("News310");
            }
            else
            {
                line("News400");
                line("News410");
                line("News420");
            }
            root();
        }

        /// <summary>
        /// Thorem's chief: 0xCF09 picks the talk, and Ally gains 5 CON when present.
        /// </summary>
        public static void ThoremChief()
        {
            parent = "Thorem";
            new Cue(2);
            line("ChiefEnter");
            if (!Switch.Check("0xCF09"))
            {
                line("Chief110");
                line("Chief120");
                line("Chief160");
                line("Chief170");
                line("Chief180");
            }
            else
            {
                line("Chief200");
                line("Chief210");
                line("Chief220");
            }

            if (Party.Includes(Character.Ally) && !Switch.CheckAndThrow("0xB014"))
            {
                new Cue(12);
                line("ChiefBoost");
                Character.Ally.Stats.CON += 5;
            }
            else
            {
                new Cue(6);
            }

            Location.GetChiefBoost();

            root();
        }

        /// <summary>
        /// Loggik's shop is rebuilt on every entry, and 0xCF09 adds SMG to the same seven items.
        /// parent is set only after this, which is fine because the shop code queues no lines.
        /// </summary>
        public static void LoggikEnter()
        {
            if (!Switch.Check("0xCF09"))
            {
                Map[6, 10].Shop = new List<Item>()
                {
                    Item.Find("Heal3"),
                    Item.Find("Reborn1"),
                    Item.Find("Reborn2"),
                    Item.Find("Claymore"),
                    Item.Find("Maul"),
                    Item.Find("Glaive"),
                    Item.Find("PlateMail")
                };
            }
            else
            {
                Map[6, 10].Shop = new List<Item>()
                {
                    Item.Find("Heal3"),
                    Item.Find("Reborn1"),
                    Item.Find("Reborn2"),
                    Item.Find("SMG"),
                    Item.Find("Claymore"),
                    Item.Find("Maul"),
                    Item.Find("Glaive"),
                    Item.Find("PlateMail")
                };
            }

            parent = "Loggik";
            line("Welcome");
            root();
        }

        public static void LoggikNews()
        {
            parent = "Loggik";

            if (!Switch.Check("0xCF09"))
            {
                line("News100");
                line("News110");
                // This is a strict test. With Money at 101 the party is charged 16, leaving 85
                // when the step runs; at exactly 100 nothing is charged. The check reads Money
                // now, while the deduction waits in the MethodCall.
                if (Party.Money > 100)
                {
                    new SFX(41);
                    new MethodCall(() =>
                    {
                        Party.Money -= 16;
                        VisitLocation.ForceDraw();
                    });
                    line("News120");
                }
                line("News140");

                if (!Switch.Check("0xCF07"))
                {
                    line("News150");
                    line("News160");
                    line("News170");
                    line("News180");
                    line("News190");
                }
                else
                {
                    line("News300");
                }

                // CheckAndThrow of 0x00A0 is the left operand, so it is evaluated on every visit
                // before this branch, whatever 0xCF07 holds. The notes are swapped only when it
                // returns false and 0xCF07 is unset.
                if (!Switch.CheckAndThrow("0x00A0") && !Switch.Check("0xCF07"))
                {
                    Party.RemoveNote("Landing");
                    Party.RemoveNote("NoWayThrough");
                    Party.AddNote("WayThrough");
                }
            }
            else
            {
                line("News400");
                line("News410");
                line("News420");
                line("News430");
                line("News440");
            }

            root();
        }

        /// <summary>
        /// Loggik's chief: the talk is chosen by 0xCF07, and Girl gains 12 MaxHP and 12 HP when
        /// present.
        /// </summary>
        public static void LoggikChief()
        {
            parent = "Loggik";
            new Cue(2);
            line("ChiefEnter");
            line("Chief100");
            if (!Switch.Check("0xCF07"))
            {
                line("Chief110");
                line("Chief120");
                line("Chief130");
                line("Chief140");
                line("Chief150");
                line("Chief160");
            }
            else
            {
                line("Chief200");
                line("Chief210");
                line("Chief220");
                line("Chief230");
            }

            if (Party.Includes(Character.Girl) && !Switch.CheckAndThrow("0xB013"))
            {
                new Cue(12);
                line("ChiefBoost");
                Character.Girl.Stats.MaxHP += 12;
                Character.Girl.HP += 12;
            }
            else
            {
                new Cue(6);
            }

            Location.GetChiefBoost();

            root();
        }

        /// <summary>
        /// Zero's rumors: six fixed lines, plus News160 while 0xCF07 is unset.
        /// </summary>
        public static void ZeroNews()
        {
            parent = "Zero";
            line("News100");
            line("News110");
            line("News120");
            line("News130");
            line("News140");
            line("News150");
            if (!Switch.Check("0xCF07"))
            {
                line("News160");
            }

            root();
        }

        /// <summary>
        /// Zero's chief has two talks, chosen by CheckAndThrow of 0xB012. GetChiefBoost runs after
        /// either one.
        /// </summary>
        public static void ZeroChief()
        {
            parent = "Zero";
            // All stat changes run straight away, before the lines are queued. Hero, Ally and Girl
            // each gain 20 MaxHP and 20 HP with no party check; Rival gains the same only when in
            // the party.
            if (!Switch.CheckAndThrow("0xB012"))
            {
                Character.Hero.Stats.MaxHP += 20;
                Character.Hero.HP += 20;
                Character.Ally.Stats.MaxHP += 20;
                Character.Ally.HP += 20;
                Character.Girl.Stats.MaxHP += 20;
                Character.Girl.HP += 20;
                if (Party.Includes(Character.Rival))
                {
                    Character.Rival.Stats.MaxHP += 20;
                    Character.Rival.HP += 20;
                }

                line("Chief100");
                line("Chief105");
                line("Chief110");
                new Cue(2);
                line("Chief120");
                line("Chief130");
                line("Chief150");
                line("Chief190");
                if (!Switch.Check("0xCF09"))
                {
                    line("Chief200");
                    line("Chief210");
                }
                line("Chief220");
                new Cue(12);
                line("Chief230");
                line("Chief240");
                line("Chief260");
            }
            else
            {
                new Cue(2);
                line("Chief900");
                line("Chief910");
                if (!Switch.Check("0x00F0"))
                {
                    line("Chief920");
                }
                else
                {
                    line("Chief920b");
                }
                line("Chief930");
            }

            Location.GetChiefBoost();

            root();
        }

        /// <summary>
        /// Abcus's entry sets the markup to 1.287 with a Voucher or 2.91 without, before parent is
        /// set. Ratio-wise, the Voucher price is about 44 percent of the other.
        /// </summary>
        public static void AbcusEnter()
        {
            if (Party.Inventory.Contains(Item.Find("Voucher")))
            {
                Map[0, 10].ShopMarkup = 1.287f;
            }
            else
            {
                Map[0, 10].ShopMarkup = 2.91f;
            }

            parent = "Abcus";
            // The four-line welcome plays on the run where CheckAndThrow of 0x00A6 returns false.
            if (!Switch.CheckAndThrow("0x00A6"))
            {
                line("Welcome100");
                line("Welcome110");
                line("Welcome120");
                line("Welcome130");
            }
            else
            {
                line("Welcome200");
            }

            root();
        }

        /// <summary>
        /// Abcus's rumors are chosen by 0x00F0. Inside that branch, 0xCF09 picks the middle line.
        /// </summary>
        public static void AbcusNews()
        {
            parent = "Abcus";
            if (!Switch.Check("0x00F0"))
            {
                line("News100");
                line("News110");
                line("News120");
                line("News130");
                line("News140");
            }
            else
            {
                line("News200");
                if (!Switch.Check("0xCF09"))
                {
                    line("News210a");
                }
                else
                {
                    line("News210b");
                }
                line("News220");
            }

            root();
        }

        /// <summary>
        /// Abcus's chief: 0x00F0 swaps the opening and closing lines of an otherwise fixed talk.
        /// </summary>
        public static void AbcusChief()
        {
            parent = "Abcus";
            new Cue(2);
            line("ChiefEnter");

            if (!Switch.Check("0x00F0"))
            {
                line("Chief100");
            }
            else
            {
                line("Chief100b");
            }

            line("Chief110");
            line("Chief120");
            line("Chief130");
            line("Chief140");

            if (!Switch.Check("0x00F0"))
            {
                line("Chief150");
                line("Chief160");
            }
            else
            {
                line("Chief160b");
            }

            if (!Switch.CheckAndThrow("0xB015"))
            {
                new Cue(12);
                line("ChiefBoost");

                // The boost adds 500 EXP to every magic entry whose Spell.Upgrade is not null, for
                // Hero, Ally and Girl whether or not they are in the party. For example, a
                // character with three spells, two of which have an upgrade, gets two entries
                // raised by 500.
                foreach (Character c in new[] { Character.Hero, Character.Ally, Character.Girl })
                {
                    foreach (var magic in c.Magic)
                    {
                        if (magic.Spell.Upgrade != null)
                        {
                            magic.EXP += 500;
                        }
                    }
                }
            }
            else
            {
                new Cue(6);
            }

            Location.GetChiefBoost();

            root();
        }

        /// <summary>
        /// Tregun's rumors: News100, then 0xCF09 picks the tier. News140 needs 0x009B and applies
        /// only before 0xCF09.
        /// </summary>
        public static void TregunNews()
        {
            parent = "Tregun";
            line("News100");
            if (!Switch.Check("0xCF09"))
            {
                line("News110");
                line("News120");
                line("News130");
                if (Switch.Check("0x009B"))
                {
                    line("News140");
                }
            }
            else
            {
                line("News200");
                line("News210");
                line("News220");
            }
            root();
        }

        /// <summary>
        /// Tregun's ferry goes to cell (2, 5), which is Konst, at position (4, 6).
        /// </summary>
        public static void TregunFerry(VisitLocation loc)
        {
            // With at least 1000 money the normal fare of 1000 is offered. With less, Ferry200 is
            // shown with $COST$ replaced by 1000, and the same trip is then offered at a cost of
            // 0. For example, 999 money takes the free path.
            if (Party.Money >= 1000)
            {
                loc.GoToFerry(Game.String("Ferry100", "Tregun", "Visit"), 1000, new CoordInt(2, 5), new CoordInt(4, 6));
            }
            else
            {
                parent = "Tregun";
                // new Line is built directly instead of calling line, because the text needs the
                // $COST$ substitution. This Line reads its text from Game.String, not from parent.
                new Line(Game.String("Ferry200", "Tregun", "Visit").Replace("$COST$", 1000.ToString()));
                new MethodCall(() => loc.GoToFerry(Game.String("Ferry210", "Tregun", "Visit"), 0, new CoordInt(2, 5), new CoordInt(4, 6)));
                Script.Play();
            }
        }

        /// <summary>
        /// SupplyDepot's rumors: three fixed lines, then 0xCF09 picks the tier. News160 needs Ally
        /// and applies only before 0xCF09.
        /// </summary>
        public static void SupplyDepotNews()
        {
            parent = "SupplyDepot";
            line("News100");
            line("News110");
            line("News120");
            if (!Switch.Check("0xCF09"))
            {
                line("News130");
                line("News140");
                if (Party.Includes(Character.Ally))
                {
                    line("News160");
                }
            }
            else
            {
                line("News200");
                line("News210");
            }
            root();
        }

        /// <summary>
        /// Numba's rumors: before 0xCF07, four fixed lines. After it, 0x00CB and 0xCF09 each choose
        /// one of two lines.
        /// </summary>
        public static void NumbaNews()
        {
            parent = "Numba";
            if (!Switch.Check("0xCF07"))
            {
                line("News100");
                line("News110");
                line("News120");
                line("News130");
            }
            else
            {
                line("News200");
                if (!Switch.Check("0x00CB"))
                {
                    line("News210a");
                }
                else
                {
                    line("News210b");
                }

                if (!Switch.Check("0xCF09"))
                {
                    line("News220a");
                }
                else
                {
                    line("News220b");
                }
            }

            root();
        }

        public static void GraffNews()
        {
            parent = "Graff";

            if (!Switch.Check("0xCF07"))
            {
                line("News100");
                line("News110");
            }
            else if (!Switch.Check("0xCF09"))
            {
                line("News200");
                line("News210");
            }
            else
            {
                line("News200");
                line("News300");
                line("News310");
            }

            // Party.KnowsAnyMagic adds three lines after any tier, and 0xCF09 picks the first of
            // them.
            if (Party.KnowsAnyMagic)
            {
                if (!Switch.Check("0xCF09"))
                {
                    line("News120a");
                }
                else
                {
                    line("News120b");
                }

                line("News130");
                line("News140");
            }

            root();
        }

        /// <summary>
        /// OasisVillage's rumors are chosen by the first unset switch of 0xCF07 and 0xCF09. News120
        /// also needs 0xC01B unset.
        /// </summary>
        public static void OasisVillageNews()
        {
            parent = "OasisVillage";
            line("News100");
            if (!Switch.Check("0xCF07"))
            {
                line("News110");
                if (!Switch.Check("0xC01B"))
                {
                    line("News120");
                }
                line("News130");
                line("News140");
                line("News150");
                line("News160");
                line("News170");
            }
            else if (!Switch.Check("0xCF09"))
            {
                line("News200");
                line("News210");
                line("News170");
            }
            else
            {
                line("News200");
                line("News300");
                line("News310");
            }

            root();
        }

        /// <summary>
        /// WizardHut's entry always plays the same three welcome lines.
        /// </summary>
        public static void WizardEnter()
        {
            parent = "WizardHut";
            line("Welcome100");
            line("Welcome110");
            line("Welcome120");
            root();
        }

        public static void WizardNews()
        {
            parent = "WizardHut";
            line("News100");
            line("News110");
            line("News120");
            line("News130");
            line("News140");
            line("News150");
            line("News160");
            root();
        }

        public static void LighthouseNews()
        {
            parent = "Lighthouse";

            // Before 0xC01B, 0x00A8 is thrown on every visit and five lines play.
            if (!Switch.Check("0xC01B"))
            {
                Switch.Throw("0x00A8");
                line("News100");
                line("News110");
                line("News120");
                line("News130");
                line("News140");
            }
            else
            {
                // After 0xC01B, AntiDark is given once, when CheckAndThrow of 0x00A9 returns
                // false. AddNew runs straight away, after the Receive sound and News220 have been
                // queued. The heal that follows runs on every visit.
                if (!Switch.CheckAndThrow("0x00A9"))
                {
                    line("News200");
                    line("News210");
                    new SFX(Sound.Receive);
                    line("News220");
                    Party.Inventory.AddNew(Item.Find("AntiDark"));
                }
                line("News300");
                new SFX(Sound.Heal);
                
                line("News310");
                line("News320");
            
                // Null slots in Party.Members are skipped. Each member has IsDefeated cleared and
                // is raised to MaxHP only when below it, so HP already above MaxHP is left as it
                // is. All of this happens straight away, before the heal sound and lines play.
                foreach (var character in Party.Members)
                {
                    if (character == null)
                    {
                        continue;
                    }

                    character.IsDefeated = false;
                    if (character.HP < character.MaxHP)
                    {
                        character.HP = character.MaxHP;
                    }
                }
            }

            root();
        }

        /// <summary>
        /// These are the same Leave steps as the den: one step in Y, facing south.
        /// </summary>
        public static void HiddenOasisLeave()
        {
            Party.MapPosition.Y++;
            Party.Facing = (int)Direction.South;
        }

        /// <summary>
        /// HiddenOasis's rumors: 0xCF07 only swaps News120 and News130 for their b versions.
        /// </summary>
        public static void HiddenOasisNews()
        {
            parent = "HiddenOasis";
            line("News100");
            if (!Switch.Check("0xCF07"))
            {
                line("News120");
                line("News130");
            }
            else
            {
                line("News120b");
                line("News130b");
            }
            line("News140");
            line("News150");
            line("News160");
            line("News170");
            root();
        }

        /// <summary>
        /// Set's entry stores and cues music 25 when either 0xCF09 or 0x00CB is set, and 6
        /// otherwise, so the stored track always matches the cue. 0xCF09 outranks 0x00CB for the
        /// welcome line.
        /// </summary>
        public static void SetEnter()
        {
            parent = "Set";
            if (Switch.Check("0xCF09"))
            {
                Map[8, 4].Music = 25;
                new Cue(25);
                line("Welcome30");
            }
            else if (Switch.Check("0x00CB"))
            {
                Map[8, 4].Music = 25;
                new Cue(25);
                line("Welcome20");
            }
            else
            {
                Map[8, 4].Music = 6;
                new Cue(6);
                line("Welcome10");
            }
            root();
        }

        /// <summary>
        /// These are the same Leave steps as the den: one step in Y, facing south.
        /// </summary>
        public static void SetLeave()
        {
            Party.MapPosition.Y++;
            Party.Facing = (int)Direction.South;
        }

        /// <summary>
        /// With 0x00CB the chief says only Chief200. Otherwise one line plays, then a deferred move
        /// to area map (14, 13), position (7, 12), facing north, with no root. This handler has no
        /// stat boost and no GetChiefBoost call.
        /// </summary>
        public static void SetChief()
        {
            parent = "Set";
            if (Switch.Check("0x00CB"))
            {
                line("Chief200");
                root();
                return;
            }

            line("Chief100");
            new MethodCall(() =>
            {
                Party.Map = new CoordInt(14, 13);
                Party.MapPosition = new CoordInt(7, 12);
                Game.AreaMap.BlankFor(8);
                Game.AreaMap.Set();
                Party.Facing = (int)Direction.North;
            });
            Script.Play();
        }

        /// <summary>
        /// Set's rumors: tiers 0xCF09, then 0x00CB, with the 100-series as the fallback.
        /// </summary>
        public static void SetNews()
        {
            parent = "Set";
            if (Switch.Check("0xCF09"))
            {
                line("News300");
                line("News310");
                line("News320");
                line("News330");
                line("News340");
            }
            else if (Switch.Check("0x00CB"))
            {
                line("News200");
                line("News210");
                line("News220");
                line("News230");
                line("News240");
                line("News250");
                line("News260");
            }
            else
            {
                line("News100");
                line("News110");
                line("News120");
                line("News130");
            }
            root();
        }

        /// <summary>
        /// Som's rumors: 0xCF09 swaps the second line, and the other four are fixed.
        /// </summary>
        public static void SomNews()
        {
            parent = "Som";
            line("News100");
            if (!Switch.Check("0xCF09"))
            {
                line("News110");    
            }
            else
            {
                line("News200");
            }
            line("News140");
            line("News150");
            line("News160");
            root();
        }

        /// <summary>
        /// Som's chief: the talk is chosen by the first unset switch of 0x00CB and 0xCF09, and Ally
        /// gains 3 SPD when present.
        /// </summary>
        public static void SomChief()
        {
            parent = "Som";
            new Cue(2);
            line("ChiefEnter");
            line("Chief100");
            if (!Switch.Check("0x00CB"))
            {
                line("Chief110");
                line("Chief120");
                line("Chief130");
            }
            else if (!Switch.Check("0xCF09"))
            {
                line("Chief200");
                line("Chief210");
            }
            else
            {
                line("Chief300");
                line("Chief310");
                line("Chief320");
                line("Chief210");
            }
            line("Chief140");
            if (Party.Includes(Character.Ally) && !Switch.CheckAndThrow("0xB016"))
            {
                new Cue(12);
                line("ChiefBoost");
                Character.Ally.Stats.SPD += 3;
            }
            else
            {
                new Cue(6);
            }

            Location.GetChiefBoost();
            root();
        }

        /// <summary>
        /// Porduckt's rumors: four fixed lines. Once 0x00CB is set, 0xCF09 picks between two extra
        /// blocks.
        /// </summary>
        public static void PorducktNews()
        {
            parent = "Porduckt";
            line("News110");
            line("News120");
            line("News130");
            line("News140");
            if (Switch.Check("0x00CB"))
            {
                if (!Switch.Check("0xCF09"))
                {
                    line("News200");
                    line("News210");
                }
                else
                {
                    line("News300");
                    line("News310");
                    line("News320");
                }
            }
            root();
        }

        /// <summary>
        /// Porduckt's chief: the talk is chosen like Som's. Girl gains 2 CON when present, with an
        /// extra ChiefGain line.
        /// </summary>
        public static void PorducktChief()
        {
            parent = "Porduckt";
            new Cue(2);
            line("ChiefEnter");
            line("Chief110");
            if (!Switch.Check("0x00CB"))
            {
                line("Chief120");
                line("Chief140");
            }
            else if (!Switch.Check("0xCF09"))
            {
                line("Chief200");
                line("Chief210");
                line("Chief220");
            }
            else
            {
                line("Chief300");
                line("Chief310");
                line("Chief320");
            }
            line("Chief150");
            if (Party.Includes(Character.Girl) && !Switch.CheckAndThrow("0xB018"))
            {
                new Cue(12);
                line("ChiefBoost");
                line("ChiefGain");
                Character.Girl.Stats.CON += 2;
            }
            else
            {
                new Cue(6);
            }

            Location.GetChiefBoost();

            root();
        }

        /// <summary>
        /// Kwotent's entry: 0x00CB swaps the welcome line.
        /// </summary>
        public static void KwotentEnter()
        {
            parent = "Kwotent";
            if (!Switch.Check("0x00CB"))
            {
                line("Welcome100");
            }
            else
            {
                line("Welcome200");
            }
            root();
        }

        /// <summary>
        /// Kwotent's rumors: 0x00CB picks the tier, and inside it 0xCF09 picks the last line.
        /// </summary>
        public static void KwotentNews()
        {
            parent = "Kwotent";
            if (!Switch.Check("0x00CB"))
            {
                line("News100");
                line("News110");
                line("News140");
                line("News150");
                line("News160");
            }
            else
            {
                line("News200");
                line("News210");
                line("News220");
                if (!Switch.Check("0xCF09"))
                {
                    line("News230");
                }
                else
                {
                    line("News300");
                }
            }
            root();
        }

        /// <summary>
        /// Kwotent's chief: the talk is chosen by the first unset switch of 0x00CB and 0xCF09. Hero
        /// gains 4 STR once, with no party check.
        /// </summary>
        public static void KwotentChief()
        {
            parent = "Kwotent";
            new Cue(2);
            line("ChiefEnter");
            if (!Switch.Check("0x00CB"))
            {
                line("Chief100");
                line("Chief110");
                line("Chief130");
                line("Chief140");
            }
            else if (!Switch.Check("0xCF09"))
            {
                line("Chief200");
                line("Chief210");
                line("Chief220");
                line("Chief230");
                line("Chief240");
            }
            else
            {
                line("Chief300");
                line("Chief310");
                line("Chief320");
                line("Chief330");
                line("Chief340");
            }
            if (!Switch.CheckAndThrow("0xB019"))
            {
                new Cue(12);
                line("ChiefBoost");
                Character.Hero.Stats.STR += 4;
            }
            else
            {
                new Cue(6);
            }

            Location.GetChiefBoost();
            root();
        }

        /// <summary>
        /// Kwotent's ferry is refused until 0x00CB is set. After that, one line plays and a
        /// deferred prompt offers the fare of 1500, with kwotentTakeFerry as the callback.
        /// </summary>
        public static void KwotentFerry(VisitLocation loc)
        {
            parent = "Kwotent";
            if (!Switch.Check("0x00CB"))
            {
                line("Ferry100");
                line("Ferry110");
                root();
                return;
            }

            line("Ferry210");
            new MethodCall(() => loc.GoToFerry(Game.String("Ferry220", "Kwotent", "Visit"), 1500, kwotentTakeFerry));
            Script.Play();
        }

        /// <summary>
        /// The ride's callback plays Ferry300 and stopMusic, then in one deferred step turns the
        /// party south, sets the area map and warps to cell (10, 4), which is Trahend, at position
        /// (12, 6).
        /// </summary>
        private static void kwotentTakeFerry()
        {
            parent = "Kwotent";
            line("Ferry300");
            stopMusic();
            new MethodCall(() =>
            {
                Party.Facing = (int)Direction.South;
                Game.AreaMap.Set();
                Party.WarpTo(10, 4, 12, 6);
            });
            Script.Play();
        }

        /// <summary>
        /// Diffrey's rumors: News100, then 0x00CB picks the tier. 0xCF09 inserts News300 inside it.
        /// </summary>
        public static void DiffreyNews()
        {
            parent = "Diffrey";
            line("News100");
            if (!Switch.Check("0x00CB"))
            {
                line("News110");
                line("News120");
                line("News130");
            }
            else
            {
                line("News200");
                line("News210");
                if (Switch.Check("0xCF09"))
                {
                    line("News300");
                }
                line("News220");
            }
            root();
        }

        /// <summary>
        /// Diffrey's chief: the talk is chosen by the first unset switch of 0x00CB and 0xCF09. Hero
        /// gains 5 SPD once, with no party check.
        /// </summary>
        public static void DiffreyChief()
        {
            parent = "Diffrey";
            new Cue(2);
            line("ChiefEnter");
            line("Chief100");
            if (!Switch.Check("0x00CB"))
            {
                line("Chief110");
                line("Chief120");
            }
            else if (!Switch.Check("0xCF09"))
            {
                line("Chief200");
                line("Chief210");
                line("Chief220");
            }
            else
            {
                line("Chief300");
                line("Chief310");
                line("Chief320");
                line("Chief330");
            }
            line("Chief150");
            if (!Switch.CheckAndThrow("0xB017"))
            {
                new Cue(12);
                line("ChiefBoost");
                Character.Hero.Stats.SPD += 5;
            }
            else
            {
                new Cue(6);
            }

            Location.GetChiefBoost();
            root();
        }

        /// <summary>
        /// Diffrey's ferry has a fare of 5000 and goes to cell (5, 6), which is Addend, at position
        /// (9, 3).
        /// </summary>
        public static void DiffreyFerry(VisitLocation loc)
        {
            loc.GoToFerry(Game.String("Ferry100", "Diffrey", "Visit"), 5000, new CoordInt(5, 6), new CoordInt(9, 3));
        }

        public static void AddendNews()
        {
            parent = "Addend";
            line("News100");
            line("News110");
            if (!Switch.Check("0x00CB"))
            {
                line("News120");
            }
            else
            {
                line("News120b");
            }
            // The 200-series shows after IslandShrineSearch throws 0x00CA and until 0x00CE is set.
            if (Switch.Check("0x00CA") && !Switch.Check("0x00CE"))
            {
                line("News200");
                line("News210");
                line("News220");
                line("News230");
            }
            root();
        }

        /// <summary>
        /// Addend's ferry has a fare of 200 and goes to cell (7, 5), which is Diffrey, at position
        /// (8, 4).
        /// </summary>
        public static void AddendFerry(VisitLocation loc)
        {
            loc.GoToFerry(Game.String("Ferry100", "Addend", "Visit"), 200, new CoordInt(7, 5), new CoordInt(8, 4));
        }

        public static void IslandShrineEnter()
        {
            parent = "IslandShrine";
            line("Welcome100");
            root();
        }

        public static void IslandShrineSearch()
        {
            parent = "IslandShrine";
            // Before 0x00CE, each search throws 0x00CA and plays four lines.
            if (!Switch.Check("0x00CE"))
            {
                Switch.Throw("0x00CA");
                line("Search100");
                line("Search110");
                line("Search120");
                line("Search130");
            }
            else
            {
                // With 0x00CE set and SleepDust held, the party sleeps. Cue 13 is queued and every
                // non-null member is healed to MaxHP straight away.
                if (Party.Inventory.Contains(Item.Find("SleepDust")))
                {
                    line("Sleep100");
                    new Cue(13);
                    foreach (var character in Party.Members)
                    {
                        if (character != null)
                        {
                            character.HP = character.MaxHP;
                        }
                    }

                    // Party.Rest is drawn now, while the script is being built, not when the warp
                    // runs.
                    Party.Rest = Game.RNG.Next(15, 25);
                    new MethodCall(() =>
                    {
                        Game.AreaMap.Set();
                        Party.Facing = (int)Direction.South;
                        // The destination is drawn when the deferred step runs. 0 goes to (6, 21),
                        // DreamCity; 1 to (5, 21), NotMinas; 2 to (6, 22), a cell Init leaves
                        // unset; 3 to (5, 22), DreamPort. Sleep110 plays after the warp, and then
                        // music 3 is set.
                        switch (Game.RNG.Next(4))
                        {
                            case 0: 
                                Party.WarpTo(6, 21, 9, 6);
                                break;
                            case 1: 
                                Party.WarpTo(5, 21, 7, 2);
                                break;
                            case 2: 
                                Party.WarpTo(6, 22, 9, 9);
                                break;
                            case 3: 
                                Party.WarpTo(5, 22, 8, 5);
                                break;
                        }
                        Game.AreaMap.BlankFor(320);
                        Game.AreaMap.SetMusic(255);
                    });
                    line("Sleep110");
                    new MethodCall(() =>
                    {
                        Game.AreaMap.SetMusic(3);
                    });
                    Script.Play();
                    return;
                }

                // Without SleepDust, two lines play, followed by root.
                line("NoSleep100");
                line("NoSleep110");
            }

            root();
        }

        /// <summary>
        /// Trahend's rumors: four fixed lines, then 0xCF09 picks the last pair.
        /// </summary>
        public static void TrahendNews()
        {
            parent = "Trahend";
            line("News100");
            line("News110");
            line("News130");
            line("News140");
            if (!Switch.Check("0xCF09"))
            {
                line("News200");
                line("News210");
            }
            else
            {
                line("News300");
                line("News310");
            }

            root();
        }

        public static void TrahendChief()
        {
            parent = "Trahend";
            // While 0x00CB is set and 0xCF08 is not, the chief is busy. GiftForChief is paid in a
            // deferred step, and no boost or GetChiefBoost follows.
            if (Switch.Check("0x00CB") && !Switch.Check("0xCF08"))
            {
                line("ChiefBusy100");
                line("ChiefBusy110");
                new MethodCall(() =>
                {
                    Party.Money += VisitLocation.GiftForChief;
                    VisitLocation.ForceDraw();
                });
                line("ChiefBusy120");
            }
            else
            {
                new Cue(2);
                line("ChiefEnter");
                line("Chief100");
                line("Chief110");
                line("Chief120");
                if (!Switch.Check("0xCF09"))
                {
                    line("Chief130a");
                }
                else
                {
                    line("Chief130b");
                }
                line("Chief140");
                line("Chief150");

                if (Party.Includes(Character.Ally) && !Switch.CheckAndThrow("0xB01B"))
                {
                    new Cue(12);
                    line("ChiefBoost");
                    // Ally gains 20 HP only; MaxHP is not raised.
                    Character.Ally.HP += 20;
                }
                else
                {
                    new Cue(6);
                }

                Location.GetChiefBoost();
            }
            root();
        }

        /// <summary>
        /// Trahend's ferry has a fare of 1500 and goes to cell (8, 3), which is Kwotent, at
        /// position (8, 10).
        /// </summary>
        public static void TrahendFerry(VisitLocation loc)
        {
            loc.GoToFerry(Game.String("Ferry100", "Trahend", "Visit"), 1500, new CoordInt(8, 3), new CoordInt(8, 10));
        }

        /// <summary>
        /// Omina's rumors: 0xCF09 inserts News200 among fixed lines.
        /// </summary>
        public static void OminaNews()
        {
            parent = "Omina";
            line("News100");
            line("News110");
            if (Switch.Check("0xCF09"))
            {
                line("News200");
            }
            line("News120");
            line("News130");
            root();
        }

        public static void OminaChief()
        {
            parent = "Omina";
            // This has the same busy test as TrahendChief, with the gift and no boost.
            if (Switch.Check("0x00CB") && !Switch.Check("0xCF08"))
            {
                line("ChiefAway100");
                new MethodCall(() =>
                {
                    Party.Money += VisitLocation.GiftForChief;
                    VisitLocation.ForceDraw();
                });
                line("ChiefAway110");
            }
            else
            {
                new Cue(2);
                line("ChiefEnter");
                line("Chief100");
                if (!Switch.Check("0xCF09"))
                {
                    line("Chief110");
                    line("Chief130");
                    line("Chief140");
                    line("Chief150");
                }
                else
                {
                    line("Chief200");
                    line("Chief210");
                    line("Chief220");
                }

                if (Party.Includes(Character.Girl) && !Switch.CheckAndThrow("0xB01C"))
                {
                    new Cue(12);
                    line("ChiefBoost");
                    // Girl gains 25 HP only, when present; MaxHP is not raised.
                    Character.Girl.HP += 25;
                }
                else
                {
                    new Cue(6);
                }

                Location.GetChiefBoost();
            }
            root();
        }

        /// <summary>
        /// Fator's rumors: five fixed lines with no switch tests.
        /// </summary>
        public static void FatorNews()
        {
            parent = "Fator";
            line("News100");
            line("News110");
            line("News130");
            line("News140");
            line("News150");
            root();
        }

        public static void LineaNews()
        {
            parent = "Linea";
            line("News100");
            // 0x00DF picks the tier, and inside it 0xCF09 adds News210.
            if (!Switch.Check("0x00DF"))
            {
                line("News110");
                line("News120");
                line("News130");
                line("News140");
                line("News150");
            }
            else
            {
                line("News200");
                if (Switch.Check("0xCF09"))
                {
                    line("News210");
                }
            }
            root();
        }

        /// <summary>
        /// Logar's chief: a fixed five-line talk. Hero gains 50 HP once, with no party check and no
        /// MaxHP change.
        /// </summary>
        public static void LogarChief()
        {
            parent = "Logar";
            new Cue(2);
            line("ChiefEnter");
            line("Chief100");
            line("Chief110");
            line("Chief120");
            line("Chief130");
            line("Chief140");
            if (!Switch.CheckAndThrow("0xB01D"))
            {
                new Cue(12);
                line("ChiefBoost");
                Character.Hero.HP += 50;
            }
            else
            {
                new Cue(6);
            }
            
            Location.GetChiefBoost();
            root();
        }

        /// <summary>
        /// Logar's rumors: three fixed lines.
        /// </summary>
        public static void LogarNews()
        {
            parent = "Logar";
            line("News100");
            line("News110");
            line("News120");
            root();
        }

        /// <summary>
        /// NotMinas's rumors: two fixed lines.
        /// </summary>
        public static void NotMinasNews()
        {
            parent = "NotMinas";
            line("News100");
            line("News110");
            root();
        }

        /// <summary>
        /// NotMinas's chief plays cue 12 and the boost line on every visit, but changes no stats
        /// and calls neither CheckAndThrow nor GetChiefBoost.
        /// </summary>
        public static void NotMinasChief()
        {
            parent = "NotMinas";
            new Cue(2);
            line("ChiefEnter");
            line("Chief100");
            line("Chief110");
            line("Chief120");
            line("Chief130");
            new Cue(12);
            line("ChiefBoost");
            root();
        }

        public static void DreamCityEnter()
        {
            parent = "DreamCity";
            // The shop is rebuilt on every entry. A complete save slot puts Life3 in front of the
            // same four items.
            if (!Game.SaveSlot.Complete)
            {
                Map[6, 21].Shop = new List<Item>()
                {
                    Item.Find("WalkingStick"),
                    Item.Find("DoubleScroll"),
                    Item.Find("EXPx2"),
                    Item.Find("Headband")
                };
            }
            else
            {
                Map[6, 21].Shop = new List<Item>()
                {
                    Item.Find("Life3"),
                    Item.Find("WalkingStick"),
                    Item.Find("DoubleScroll"),
                    Item.Find("EXPx2"),
                    Item.Find("Headband")
                };
            }
            line("Welcome");
            root();
        }

        /// <summary>
        /// DreamCity's rumors: three fixed lines.
        /// </summary>
        public static void DreamCityNews()
        {
            parent = "DreamCity";
            line("News100");
            line("News110");
            line("News120");
            root();
        }

        public static void DreamPortFerry(VisitLocation location)
        {
            // This is a free ride. Its callback queues cue 13, then one deferred step that heals
            // every non-null member to MaxHP, sets Party.Rest from Game.RNG.Next(15, 25) and warps
            // to cell (6, 6), which is IslandShrine, at position (11, 4). Unlike
            // IslandShrineSearch, the heal and the Rest draw here happen when the step runs.
            // WakeUp100 follows, then music 3 and the Dreamer achievement unlock.
            parent = "DreamPort";
            location.GoToFerry(Game.String("Ferry100", "DreamPort", "Visit"), 0, () =>
            {
                new Cue(13);
                new MethodCall(() =>
                {
                    foreach (Character c in Party.Members)
                    {
                        if (c != null)
                        {
                            c.HP = c.MaxHP;
                        }
                    }
                    Party.Rest = Game.RNG.Next(15, 25);
                    Game.AreaMap.Set();
                    Party.Facing = (int)Direction.South;
                    Party.WarpTo(6, 6, 11, 4);
                    Game.AreaMap.BlankFor(320);
                    Game.AreaMap.SetMusic(255);
                });
                line("WakeUp100");
                new MethodCall(() =>
                {
                    Game.AreaMap.SetMusic(3);
                    Achievements.Dreamer.Unlock();
                });
                Script.Play();
            });
        }

        /// <summary>
        /// Gets a chief boost.
        /// </summary>
        public static void GetChiefBoost()
        {
            // A battle count is drawn from Game.RNG.Next(7, 13) and passed to the overload below.
            // Most chief handlers call this form after their boost check.
            GetChiefBoost(Game.RNG.Next(7, 13));
        }

        /// <summary>
        /// Gets a chief boost.
        /// </summary>
        /// <param name="battles">The battles.</param>
        public static void GetChiefBoost(int battles)
        {
            // Through this method Party.ChiefBoost only goes up, except that a value of 1 always
            // overwrites it. For example, with ChiefBoost at 10, a draw of 8 leaves it at 10, a
            // draw of 12 stores 12, and a call with 1 stores 1.
            if (battles > Party.ChiefBoost || battles == 1)
            {
                Party.ChiefBoost = battles;
            }

            // The condition lists every switch from 0xB000 to 0xB01D, thirty in all, matching the
            // ChiefSwitch strings set in Init. Once all are set, the unlock is called again on
            // every later call.
            if (Switch.Check("0xB015") &&
                Switch.Check("0xB008") &&
                Switch.Check("0xB017") &&
                Switch.Check("0xB004") &&
                Switch.Check("0xB006") &&
                Switch.Check("0xB010") &&
                Switch.Check("0xB019") &&
                Switch.Check("0xB00F") &&
                Switch.Check("0xB01D") &&
                Switch.Check("0xB013") &&
                Switch.Check("0xB00C") &&
                Switch.Check("0xB002") &&
                Switch.Check("0xB000") &&
                Switch.Check("0xB00D") &&
                Switch.Check("0xB009") &&
                Switch.Check("0xB01C") &&
                Switch.Check("0xB00A") &&
                Switch.Check("0xB001") &&
                Switch.Check("0xB018") &&
                Switch.Check("0xB00E") &&
                Switch.Check("0xB00B") &&
                Switch.Check("0xB003") &&
                Switch.Check("0xB011") &&
                Switch.Check("0xB01A") &&
                Switch.Check("0xB005") &&
                Switch.Check("0xB016") &&
                Switch.Check("0xB014") &&
                Switch.Check("0xB007") &&
                Switch.Check("0xB01B") &&
                Switch.Check("0xB012"))
            {
                Achievements.Chiefs.Unlock();
            }
        }

        /// <summary>
        /// Creates a line for the current location.
        /// </summary>
        /// <param name="line">The line's handle.</param>
        private static void line(string line)
        {
            // This forwards to the overload below with the path (parent, "Visit"), so the text is
            // looked up now from whatever parent holds at the moment of the call.
            Location.line(line, parent, "Visit");
        }

        /// <summary>
        /// Creates a line with a custom parent.
        /// </summary>
        /// <param name="line">The handle.</param>
        /// <param name="parent">The path to select the appropriate dialogue from.</param>
        private static void line(string line, params string[] parent)
        {
            // The parameter named parent hides the static field of the same name, so this overload
            // reads only the path it is given. The Line is created here and played when
            // Script.Play reaches it.
            new Line(Program.Strings.Get(line, parent));
        }

        /// <summary>
        /// Creates a root menu to return to, if applicable.
        /// </summary>
        private static void root()
        {
            // When the current AppState is a VisitLocation, a deferred call to its OpenRootMenu is
            // queued after everything the handler queued. Script.Play runs in either case.
            // Handlers that send the party to the area map skip root and call Script.Play
            // themselves.
            if (AppState.Current is VisitLocation)
            {
                new MethodCall((AppState.Current as VisitLocation).OpenRootMenu);
            }

            Script.Play();
        }

        /// <summary>
        /// Stops the BGM and such.
        /// </summary>
        private static void stopMusic()
        {
            // This only queues a step. The music stops and the area map's music is rewound when
            // the script reaches this point, not when stopMusic is called.
            new MethodCall(() =>
            {
                CalveVan.Audio.Music.Stop(); 
                Game.AreaMap.RewindMusic();
            });
        }

        #endregion
    }
}
