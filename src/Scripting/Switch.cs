/*
 * Keeps a set of string handles, called switches, each of which is either thrown or not. Throw
 * adds a handle once, Unthrow removes it, Check tests it, and CheckAndThrow tests and marks in one
 * step. The constants are the handles the game passes in, but any string works, because every
 * method compares by plain string equality. Init must run before any other member, since every
 * method reads the list it creates.
 */
using System.Collections.Generic;

namespace CalveVan.Scripting
{
	public static class Switch
	{
		/// <summary>
		/// This field is public and mutable, so code outside can add to it directly and skip the
		/// duplicate check in Throw. No member here reads the order of entries.
		/// </summary>
		public static List<string> Switches;
		/// <summary>
		/// Replaces the list with a new empty one, so any reference taken to the old list no longer
		/// sees later changes.
		/// </summary>
		public static void Init()
		{
			Switches = new List<string>();
		}
		/// <summary>
		/// Empties the existing list in place, unlike Init, so references to it stay current.
		/// </summary>
		public static void FlushAll()
		{
			Switches.Clear();
		}
		/// <summary>
		/// Keeps entries unique: throwing an already thrown handle leaves the list unchanged.
		/// </summary>
		public static void Throw(string handle)
		{
			if (!Switches.Contains(handle))
			{
				Switches.Add(handle);
			}
		}
		/// <summary>
		/// Removes every copy of the handle, so a duplicate added straight to Switches is cleared
		/// too. A handle that was never thrown leaves the list unchanged.
		/// </summary>
		public static void Unthrow(string handle)
		{
			Switches.RemoveAll(a => a == handle);
		}
		/// <summary>
		/// Contains scans the list, so the cost grows with the number of thrown switches. Matching
		/// is ordinal and case-sensitive, so a handle spelt with different letter case is a
		/// different switch.
		/// </summary>
		public static bool Check(string handle)
		{
			if (Switches.Contains(handle))
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Returns whether the handle was already thrown, and throws it either way, which suits
		/// one-time events. On a fresh list, CheckAndThrow(FirstTimeShopping) returns false and
		/// adds the handle, and every later call returns true.
		/// </summary>
		public static bool CheckAndThrow(string handle)
		{
			if (!Check(handle))
			{
				Throw(handle);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Each constant is only a handle string. Two names with equal values would be one switch,
		/// so a new handle needs a value no other constant uses. Changing a value detaches it from
		/// entries already thrown under the old text.
		/// </summary>
		public const string EnteredWorldMap = "0x0000";
		public const string FirstTimeShopping = "0x0001";
		public const string EnteredFirstMagicCave = "0x0004";
		public const string FoundGoraShop = "0x0005";
		public const string GotHerbFromOldWoman = "0x000A";
		public const string TalkedToGirlFirstTime = "0x0010";
		public const string GirlJoinedFirstTime = "0x0011";
		public const string GirlPointedOutShallows = "0x0012";
		public const string SawTheBoat = "0x0013";
		public const string TalkedToRivalInForest = "0x0014";
		public const string HelpedLostGuyInForest = "0x0015";
		public const string WasWarnedAboutProbe = "0x0016";
		public const string EscapedDungeon = "0x0030";
		public const string MetBoyfriend = "0x0031";
		public const string NamedBoyfriend = "0x0032";
		public const string RescuedAlly = "0x0033";
		public const string LearnedAboutCantUseMagic = "0x0034";
		public const string HeardAboutWarriorWhoTriedToEscape = "0x0035";
		public const string MagicIsLocked = "0x0036";
		public const string ItemsAreLocked = "0x0037";
		public const string FoughtGuards = "0x0038";
		public const string TalkedAboutPoisoningWaterSupply = "0x0039";
		public const string TalkedAboutWorkingTogetherAgain = "0x003A";
		public const string RecoveredEquipment = "0x003B";
		public const string OpenedCellGate = "0x003C";
		public const string FatherDied = "0x004E";
		public const string MaltupDestroyed = "0x004F";
		public const string ReunitedParty = "0x0050";
		public const string TalkedToRivalInTunnel = "0x0051";
		public const string GaveOldManHisGlasses = "0x0052";
		public const string LeftTunnel = "0x0053";
		public const string FoundFathersSoulGem = "0x0054";
		public const string EnteredDivinVillage = "0x005E";
		public const string LeftDivinVillage = "0x005F";
		public const string HeardHarbormasterNeedsHelp = "0x0060";
		public const string GotMissionFromHarbormaster = "0x0061";
		public const string EnteredUnderworld = "0x0062";
		public const string GotRewardFromFisherman = "0x0064";
		public const string GotTreasureFromFisherman = "0x0065";
		public const string OpenedCursedChest = "0x0066";
		public const string ApproachedChest = "0x0067";
		public const string FinishedMissionForHarbormaster = "0x006B";
		public const string TraveledToNorthernContinent = "0x006C";
		public const string TalkedToWarriorOnBeach = "0x0070";
		public const string WasWarnedAboutMercenary = "0x0071";
		public const string RivalFellOffMountainPass = "0x0072";
		public const string TalkedToDragonkinInPass = "0x0073";
		public const string GaveDragonkinMedicine = "0x0074";
		public const string LostTranslator = "0x007A";
		public const string TalkedToPassBossOnce = "0x007B";
		public const string SearchedAbandonedVillage = "0x0080";
		public const string WasWarnedAboutOptionalMiniDungeon = "0x0081";
		public const string GotNewsAtShamanHut = "0x0082";
		public const string EnteredFrigidNorth = "0x0083";
		public const string EnteredSnowStorm = "0x0084";
		public const string ConfrontedAlly = "0x0085";
		public const string ReachedEndOfFrigidNorth = "0x0086";
		public const string EnteredNothernSpaceship = "0x0087";
		public const string MustReturnHomeAfterFrigidNorth = "0x0088";
		public const string HeardAboutGhostVillage = "0x0089";
		public const string PlunderedGhostShip = "0x008A";
		public const string ForgaveMaltupSoldier = "0x008B";
		/// <summary>
		/// The wave handles are independent, so throwing SecondWaveComplete does not throw
		/// FirstWaveComplete.
		/// </summary>
		public const string HeroIsChief = "0x0090";
		public const string FirstWaveComplete = "0x0091";
		public const string SecondWaveComplete = "0x0092";
		public const string ThirdWaveComplete = "0x0093";
		public const string FourthWaveComplete = "0x0094";
		public const string FifthWaveComplete = "0x0095";
		public const string SixthWaveComplete = "0x0096";
		public const string SeventhWaveComplete = "0x0097";
		public const string EigthWaveComplete = "0x0098";
		public const string SiegeHasBegun = "0x009A";
		public const string SiegeWasLifted = "0x009B";
		public const string AlliedWithMaltup = "0x009C";
		public const string MaltupArrived = "0x009D";
		public const string AdditChiefSecretGift = "0x009E";
		public const string KnowWayThroughDesert = "0x00A0";
		public const string BoughtSteakSauce = "0x00A1";
		public const string TalkedToSoldierInDesert = "0x00A2";
		public const string TalkedToRivalInDesert = "0x00A3";
		public const string SawMachinesInDesert = "0x00A4";
		public const string EnteredThoremVillage = "0x00A5";
		public const string EnteredAbcusVillage = "0x00A6";
		public const string FoundItemHiddenInSnow = "0x00A7";
		public const string HeardAboutDesertMiniboss = "0x00A8";
		public const string GotRewardForDesertMiniboss = "0x00A9";
		public const string GotPrizeFromOasisFan = "0x00AA";
		public const string RanErrandForBoyfriendLookAlike = "0x00AC";
		/// <summary>
		/// BridgeConvo1 to BridgeConvo16 are sixteen separate switches. Nothing here relates them,
		/// so testing the whole series takes one Check per handle.
		/// </summary>
		public const string BridgeConvo1 = "0x00B0";
		public const string BridgeConvo2 = "0x00B1";
		public const string BridgeConvo3 = "0x00B2";
		public const string BridgeConvo4 = "0x00B3";
		public const string BridgeConvo5 = "0x00B4";
		public const string BridgeConvo6 = "0x00B5";
		public const string BridgeConvo7 = "0x00B6";
		public const string BridgeConvo8 = "0x00B7";
		public const string BridgeConvo9 = "0x00B8";
		public const string BridgeConvo10 = "0x00B9";
		public const string BridgeConvo11 = "0x00BA";
		public const string BridgeConvo12 = "0x00BB";
		public const string BridgeConvo13 = "0x00BC";
		public const string BridgeConvo14 = "0x00BD";
		public const string BridgeConvo15 = "0x00BE";
		public const string BridgeConvo16 = "0x00BF";
		public const string SearchedIslandShrine = "0x00CA";
		public const string TheNovarTookSet = "0x00CB";
		public const string GotMoneyFromSetWarrior = "0x00CC";
		public const string DiscussedWhatToDoAfterTheFallOfSet = "0x00CD";
		public const string LearnedAboutIslandShrine = "0x00CE";
		public const string BrokeIntoFortress = "0x00D0";
		public const string TalkedToHidingGuardInFortress = "0x00D1";
		public const string UnlockedFortressGate = "0x00D2";
		public const string GotLockedInFortressBasement = "0x00D3";
		public const string TalkedToRivalInFortress = "0x00D4";
		public const string SawPoolInFortress = "0x00D5";
		public const string FoundTreasureInPool = "0x00D6";
		public const string FoundWoodenSwordInDirt = "0x00D7";
		public const string RealizedWhatWaterShoesDo = "0x00D8";
		public const string EscapedFortress = "0x00DF";
		/// <summary>
		/// As with the BridgeConvo series, the seven FakeChest handles are independent switches.
		/// </summary>
		public const string FakeChest1 = "0x00E0";
		public const string FakeChest2 = "0x00E1";
		public const string FakeChest3 = "0x00E2";
		public const string FakeChest4 = "0x00E3";
		public const string FakeChest5 = "0x00E4";
		public const string FakeChest6 = "0x00E5";
		public const string FakeChest7 = "0x00E6";
		public const string TalkedToEmperor = "0x00F0";
		public const string TalkedToRivalAtGrotto = "0x00F1";
		public const string PromisedRideToDragonkin = "0x00F2";
		/// <summary>
		/// GrottoMimic1 to GrottoMimic4, like the other numbered series, share nothing in Switch
		/// beyond a common name stem.
		/// </summary>
		public const string GrottoMimic1 = "0x00FA";
		public const string GrottoMimic2 = "0x00FB";
		public const string GrottoMimic3 = "0x00FC";
		public const string GrottoMimic4 = "0x00FD";
		public const string BeenToSpace = "0x0100";
		public const string SetOffAlarmInSpace = "0x0101";
		public const string ArrivedAtCenterRoomInSpace = "0x0102";
		public const string ThrewLeftSwitchToDisableOmnis = "0x0103";
		public const string CanGoOutAirlock = "0x0104";
		public const string SawMapWithAlly = "0x0105";
		public const string SawMap = "0x0106";
		public const string ThrewRightSwitchToDisableOmnis = "0x0107";
		public const string SawScreenWithAlly = "0x0108";
		public const string SawScreenWithRival = "0x0109";
		public const string AllyOnLeft = "0x010A";
		public const string LearnedAboutLostNovarVillage = "0x010B";
		public const string FoundLostNovarVillage = "0x010C";
		public const string RivalSacrificedSelf = "0x010D";
		public const string WatchingEnding = "0x011F";

		/// <summary>
		/// The blank lines group constants for reading only and change nothing at run time.
		/// </summary>
		public const string GraduatedFromUniversity = "0xA010";

		/// <summary>
		/// The Boost constants are ordinary switches too; Switch gives them no special meaning and
		/// no lookup by prefix.
		/// </summary>
		public const string MinasBoost = "0xB000";
		public const string PlousBoost = "0xB001";
		public const string MaltupBoost = "0xB002";
		public const string PyeBoost = "0xB003";
		public const string DivinBoost = "0xB004";
		public const string SkarutBoost = "0xB005";
		public const string EksponBoost = "0xB006";
		public const string TimesBoost = "0xB007";
		public const string AdditBoost = "0xB008";
		public const string ObelusBoost = "0xB009";
		public const string ParchantBoost = "0xB00A";
		public const string PrimeBoost = "0xB00B";
		public const string MadricksBoost = "0xB00C";
		public const string NeggatBoost = "0xB00D";
		public const string PostaBoost = "0xB00E";
		public const string LambdaBoost = "0xB00F";
		public const string GeomBoost = "0xB010";
		public const string ReolBoost = "0xB011";
		public const string ZeroBoost = "0xB012";
		public const string LoggikBoost = "0xB013";
		public const string ThoremBoost = "0xB014";
		public const string AbcusBoost = "0xB015";
		public const string SomBoost = "0xB016";
		public const string DiffreyBoost = "0xB017";
		public const string PorducktBoost = "0xB018";
		public const string KwotentBoost = "0xB019";
		public const string SetBoost = "0xB01A";
		public const string TrahendBoost = "0xB01B";
		public const string OminaBoost = "0xB01C";
		public const string LogarBoost = "0xB01D";
		/// <summary>
		/// As with all the constants here, the string value of a Learned handle, not its name, is
		/// what is stored in Switches.
		/// </summary>
		public const string LearnedFire = "0xB030";
		public const string LearnedWater = "0xB031";
		public const string LearnedIce = "0xB032";
		public const string LearnedLightning = "0xB033";
		public const string LearnedEarth = "0xB034";
		public const string LearnedWind = "0xB035";
		public const string LearnedFury = "0xB036";
		public const string LearnedBarrier = "0xB037";
		public const string LearnedPoison = "0xB038";
		public const string LearnedVisible = "0xB039";
		public const string LearnedSacrifice = "0xB03A";
		public const string LearnedCleanse = "0xB03B";
		/// <summary>
		/// The treasure quest handles come in Initiated and Completed pairs for quests 1 to 4.
		/// Switch does not enforce that one is thrown before the other.
		/// </summary>
		public const string HeardAboutTreasureQuest = "0xB050";
		public const string InitiatedTreasureQuest1 = "0xB051";
		public const string CompletedTreasureQuest1 = "0xB052";
		public const string InitiatedTreasureQuest2 = "0xB053";
		public const string CompletedTreasureQuest2 = "0xB054";
		public const string InitiatedTreasureQuest3 = "0xB055";
		public const string CompletedTreasureQuest3 = "0xB056";
		public const string InitiatedTreasureQuest4 = "0xB057";
		public const string CompletedTreasureQuest4 = "0xB058";
		/// <summary>
		/// BuriedTreasure1 to BuriedTreasure21 are 21 independent switches, so counting those found
		/// takes 21 calls to Check.
		/// </summary>
		public const string BuriedTreasure1 = "0xB05A";
		public const string BuriedTreasure2 = "0xB05B";
		public const string BuriedTreasure3 = "0xB05C";
		public const string BuriedTreasure4 = "0xB05D";
		public const string BuriedTreasure5 = "0xB05E";
		public const string BuriedTreasure6 = "0xB05F";
		public const string BuriedTreasure7 = "0xB060";
		public const string BuriedTreasure8 = "0xB061";
		public const string BuriedTreasure9 = "0xB062";
		public const string BuriedTreasure10 = "0xB063";
		public const string BuriedTreasure11 = "0xB064";
		public const string BuriedTreasure12 = "0xB065";
		public const string BuriedTreasure13 = "0xB066";
		public const string BuriedTreasure14 = "0xB067";
		public const string BuriedTreasure15 = "0xB068";
		public const string BuriedTreasure16 = "0xB069";
		public const string BuriedTreasure17 = "0xB06A";
		public const string BuriedTreasure18 = "0xB06B";
		public const string BuriedTreasure19 = "0xB06C";
		public const string BuriedTreasure20 = "0xB06D";
		public const string BuriedTreasure21 = "0xB06E";

		/// <summary>
		/// CheckAndThrow fits victories that should be recorded once, since it returns true on
		/// every repeat.
		/// </summary>
		public const string DefeatedCaveBandit = "0xC001";
		public const string ForestMinibossProbe = "0xC002";
		public const string ForestMiniboss1 = "0xC003";
		public const string ForestMiniboss2 = "0xC004";
		public const string ForestMiniboss3 = "0xC005";
		public const string DungeonMiniboss1 = "0xC006";
		public const string DungeonMiniboss2 = "0xC007";
		public const string DungeonMiniboss3 = "0xC008";
		public const string DungeonMiniboss4 = "0xC009";
		public const string DungeonMiniboss5 = "0xC00A";
		public const string TunnelMiniboss1 = "0xC00B";
		public const string TunnelMiniboss2 = "0xC00C";
		public const string TunnelMiniboss3 = "0xC00D";
		public const string TunnelMiniboss4 = "0xC00E";
		public const string ShipMiniboss1 = "0xC00F";
		public const string ShipMiniboss2 = "0xC010";
		public const string ShipMiniboss3 = "0xC011";
		public const string PassMiniboss1 = "0xC012";
		public const string PassMiniboss2 = "0xC013";
		public const string PassMiniboss3 = "0xC014";
		public const string PassMiniboss4 = "0xC015";
		public const string NorthMiniboss1 = "0xC016";
		public const string NorthMiniboss2 = "0xC017";
		public const string NorthMiniboss3 = "0xC018";
		public const string NorthMiniboss4 = "0xC019";
		public const string DefeatedIceShipSpirit = "0xC01A";
		public const string DesertMiniboss1 = "0xC01B";
		public const string BridgeMiniboss1 = "0xC01C";
		public const string BridgeMiniboss2 = "0xC01D";
		public const string BridgeMiniboss3 = "0xC01E";
		public const string BridgeMiniboss4 = "0xC01F";
		public const string BridgeMiniboss5 = "0xC020";
		public const string DefeatedCacheMonsters = "0xC021";
		public const string FortressMiniboss1 = "0xC022";
		public const string FortressMiniboss2 = "0xC023";
		public const string FortressMiniboss3 = "0xC024";
		public const string FortressMiniboss4 = "0xC025";
		public const string FortressMiniboss5 = "0xC026";
		public const string FortressMiniboss6 = "0xC027";
		public const string GrottoMiniboss1 = "0xC028";
		public const string GrottoMiniboss2 = "0xC029";
		public const string ArmorMiniboss1 = "0xC02A";
		public const string ArmorMiniboss2 = "0xC02B";
		public const string ArmorMiniboss3 = "0xC02C";
		public const string FinalMiniboss1 = "0x002D";
		public const string OptionalBoss1 = "0xC500";
		public const string OptionalBoss2 = "0xC501";
		public const string DefeatedForestBoss = "0xCF00";
		public const string DungeonBoss = "0xCF01";
		public const string DefeatedTunnelBoss = "0xCF02";
		public const string DefeatedShipBoss = "0xCF03";
		public const string DefeatedMountainBoss = "0xCF04";
		public const string DefeatedIceBoss = "0xCF05";
		public const string DefeatedBridgeBoss = "0xCF06";
		public const string DefeatedDesertBoss = "0xCF07";
		public const string DefeatedCastleBoss = "0xCF08";
		public const string DefeatedGrottoBoss = "0xCF09";
		public const string DefeatedSpaceBoss = "0xCF0A";
		public const string DefeatedFinalBoss = "0xCF0B";
	}
}
