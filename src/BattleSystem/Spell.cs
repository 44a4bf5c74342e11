/*
 * Defines the table of battle spells and abilities and the routine each one runs in battle. Init
 * fills a static 256-slot array: every constructor call stores itself at its index, and Init then
 * links the upgrade chains by looking handles up with Get. A battle runs an entry through its
 * BattleUse delegate, passing the battle and the caster. Many routines first call tryCast or
 * tryStatEffect, which print the cast line, take HP as a fraction of the caster's MaxHP, and make
 * the routine return early when that fails. Effects then either change state at once or are built
 * as Halter, SFX, MethodCall and Line objects, and play() ends by calling Script.Play. Two static
 * counters keep boss state from one turn to the next.
 */
using System;
using System.Collections.Generic;
using VisionRiders.OFE;
using CalveVan.Audio;
using CalveVan.Characters;
using CalveVan.Items;
using CalveVan.Scripting;

using Debug = VisionRiders.OFE.Debug;

namespace CalveVan.BattleSystem
{
	/// <summary>
	/// One spell or monster ability. It holds its slot in All, the handle used by Get and by the
	/// text lookups, the localized name and description, and a cost. The cost is a fraction of the
	/// caster's MaxHP that tryCast turns into lost HP. BattleUse holds the routine that runs the
	/// spell.
	/// </summary>
	public class Spell
	{
	#region Fields

		/// <summary>
		/// Slot in All where the constructor stored this spell. Used indexes are 0–29, 48–62,
		/// 64–133 and 200–214, so All also holds null slots, and Get skips them.
		/// </summary>
		public int Index;

		/// <summary>
		/// Filled from the "Magic" text table using the handle as the key.
		/// </summary>
		public string     Name;
		/// <summary>
		/// Key for Get and for the text lookups. Handles need not be unique: "CounterAttack" is
		/// registered at 81 and again at 128, and Get returns the one at 81 because it scans All
		/// upward from slot 0.
		/// </summary>
		public string     Handle;
		/// <summary>
		/// Text-table entry under the handle plus "Desc", for example "Fire1Desc".
		/// </summary>
		public string     Description;
		/// <summary>
		/// Fraction of the caster's MaxHP that tryCast charges. It floors the product and raises it
		/// to 1 when the cost is above zero. For example, 0.15 with MaxHP 250 gives floor(37.5) =
		/// 37 HP. A cost of 0 skips both the charge and the low-HP refusal.
		/// </summary>
		public float      Cost;
		/// <summary>
		/// Set on GrenadeExplode and AirStrikeImpact, the two entries that other routines queue as
		/// delayed follow-ups.
		/// </summary>
		public bool       AlwaysGoesThrough;
		/// <summary>
		/// Set on MercHeal and on no other entry in Init.
		/// </summary>
		public bool       GoesFirst;
		/// <summary>
		/// Set on the tier 1 and tier 2 spells whose Upgrade Init links, and left at 0 on the other
		/// entries.
		/// </summary>
		public int        UpgradeCost;
		/// <summary>
		/// Lookup table by index. Init creates it, and the constructor writes into it, so it must
		/// exist before any Spell is constructed.
		/// </summary>
		public static Spell[] All;

		/// <summary>
		/// Boss heal counter. UseTalk1 sets it to 4 or 6 and UseMercHeal lowers it by one on each
		/// use. Its value selects which dialogue line MercHeal shows and when NoDefend is switched
		/// on or off.
		/// </summary>
		public static int NorthBossHealsLeft;
		/// <summary>
		/// Boss tactic state kept across turns. It is 0 until UseOmnisTactics first runs, then 1, 2
		/// or 3 for attack, defend or evade, and 9 once the survive branch has run.
		/// </summary>
		public static int OmnisTactics;

	#endregion
	#region Initialization

		/// <summary>
		/// Must run before Get, any BattleUse call or any spell constructor, because they all read
		/// or write All. Calling it again replaces the array, so earlier Spell instances are no
		/// longer reachable through Get.
		/// </summary>
		public static void Init()
		{
			// The highest index used below is 214. The constructor writes All[index] without a
			// range check, so an index of 256 or more would throw IndexOutOfRangeException.
			All = new Spell[256];
			// Each statement relies on the constructor storing the new instance in All, so nothing
			// keeps a local reference. The object initializer runs after the constructor, which
			// sets BattleUse and the costs on the instance already in the table. Element spells
			// cost 0.10, 0.15 and 0.20 of MaxHP for tiers 1 to 3.
			new Spell(0, "Fire1")      { BattleUse = UseFire1,      Cost = 0.10f, UpgradeCost = 350, };
			new Spell(1, "Fire2")      { BattleUse = UseFire2,      Cost = 0.15f, UpgradeCost = 5500, };
			new Spell(2, "Fire3")      { BattleUse = UseFire3,      Cost = 0.20f, };
			new Spell(3, "Wind1")      { BattleUse = UseWind1,      Cost = 0.10f, UpgradeCost = 200, };
			new Spell(4, "Wind2")      { BattleUse = UseWind2,      Cost = 0.15f, UpgradeCost = 5000, };
			new Spell(5, "Wind3")      { BattleUse = UseWind3,      Cost = 0.20f, };
			new Spell(6, "Lightning1") { BattleUse = UseLightning1, Cost = 0.10f, UpgradeCost = 200, };
			new Spell(7, "Lightning2") { BattleUse = UseLightning2, Cost = 0.15f, UpgradeCost = 5500, };
			new Spell(8, "Lightning3") { BattleUse = UseLightning3, Cost = 0.20f, };
			new Spell(9, "Water1")     { BattleUse = UseWater1,     Cost = 0.10f, UpgradeCost = 200, };
			new Spell(10, "Water2")    { BattleUse = UseWater2,     Cost = 0.15f, UpgradeCost = 5100, };
			new Spell(11, "Water3")    { BattleUse = UseWater3,     Cost = 0.20f, };
			new Spell(12, "Earth1")    { BattleUse = UseEarth1,     Cost = 0.10f, UpgradeCost = 200, };
			new Spell(13, "Earth2")    { BattleUse = UseEarth2,     Cost = 0.15f, UpgradeCost = 5200, };
			new Spell(14, "Earth3")    { BattleUse = UseEarth3,     Cost = 0.20f, };
			new Spell(15, "Ice1")      { BattleUse = UseIce1,       Cost = 0.10f, UpgradeCost = 200, };
			new Spell(16, "Ice2")      { BattleUse = UseIce2,       Cost = 0.15f, UpgradeCost = 5000, };
			new Spell(17, "Ice3")      { BattleUse = UseIce3,       Cost = 0.20f, };
			new Spell(18, "Fury1")     { BattleUse = UseFury1,      Cost = 0.10f, UpgradeCost = 110, };
			new Spell(19, "Fury2")     { BattleUse = UseFury2,      Cost = 0.15f, UpgradeCost = 2500, };
			new Spell(20, "Fury3")     { BattleUse = UseFury3,      Cost = 0.25f, };
			new Spell(21, "Barrier1")  { BattleUse = UseBarrier1,   Cost = 0.10f, UpgradeCost = 300, };
			new Spell(22, "Barrier2")  { BattleUse = UseBarrier2,   Cost = 0.15f, UpgradeCost = 3200, };
			new Spell(23, "Barrier3")  { BattleUse = UseBarrier3,   Cost = 0.25f, };
			new Spell(24, "Poison1")   { BattleUse = UsePoison1,    Cost = 0.15f, UpgradeCost = 1500, };
			new Spell(25, "Poison2")   { BattleUse = UsePoison2,    Cost = 0.20f, UpgradeCost = 6000, };
			new Spell(26, "Poison3")   { BattleUse = UsePoison3,    Cost = 0.25f, };
			new Spell(27, "Visible1")  { BattleUse = UseVisible1,   Cost = 0.10f, UpgradeCost = 450, };
			new Spell(28, "Visible2")  { BattleUse = UseVisible2,   Cost = 0.125f, UpgradeCost = 9000, };
			new Spell(29, "Visible3")  { BattleUse = UseVisible3,   Cost = 0.15f, };
			// Dark and Light tiers get no UpgradeCost and are not linked by Upgrade further down.
			new Spell(48, "Dark1")     { BattleUse = UseDark1,      Cost = 0.10f, };
			new Spell(49, "Dark2")     { BattleUse = UseDark2,      Cost = 0.15f, };
			new Spell(50, "Dark3")     { BattleUse = UseDark3,      Cost = 0.25f, };
			new Spell(51, "Light1")    { BattleUse = UseLight1,     Cost = 0.10f, };
			new Spell(52, "Light2")    { BattleUse = UseLight2,     Cost = 0.15f, };
			new Spell(53, "Light3")    { BattleUse = UseLight3,     Cost = 0.25f, };
			new Spell(54, "Cleanse1")  { BattleUse = UseCleanse1,   Cost = 0.10f, UpgradeCost = 1000, };
			new Spell(55, "Cleanse2")  { BattleUse = UseCleanse2,   Cost = 0.125f, UpgradeCost = 14000, };
			new Spell(56, "Cleanse3")  { BattleUse = UseCleanse3,   Cost = 0.15f, };
			// Sacrifice costs fall as the tier rises (0.40, 0.20, 0.10) while the healing grows.
			new Spell(57, "Sacrifice1") { BattleUse = UseSacrifice1, Cost = 0.40f, UpgradeCost = 1200, };
			new Spell(58, "Sacrifice2") { BattleUse = UseSacrifice2, Cost = 0.20f, UpgradeCost = 12000, };
			new Spell(59, "Sacrifice3") { BattleUse = UseSacrifice3, Cost = 0.10f, };
			new Spell(60, "Ragnarok")  { BattleUse = UseRagnarok,   Cost = 0.30f, };
			new Spell(61, "Regain")    { BattleUse = UseRegain,     Cost = 0.20f, };
			new Spell(62, "Divide")    { BattleUse = UseDivide,     Cost = 0.20f, };

			// The 200–214 block holds extra spells, including tier-4 elements that cost 0.05 and
			// pass power level 4 to elementalAttack.
			new Spell(200, "Swift1")         { BattleUse = UseSwift1, Cost = 0.10f, };
			new Spell(201, "Swift3")   { BattleUse = UseSwift3, Cost = 0.20f, };
			new Spell(202, "Sap1")     { BattleUse = UseSap1, Cost = 0.10f, };
			new Spell(203, "Weak1")    { BattleUse = UseWeak1, Cost = 0.10f, };
			new Spell(204, "Double")   { BattleUse = UseDouble, Cost = 0.10f, };
			new Spell(205, "HalfCast") { BattleUse = UseHalfCast, Cost = 0.20f, };
			new Spell(206, "Blind")    { BattleUse = UseBlind, Cost = 0.15f, };
			new Spell(207, "Triple")   { BattleUse = UseTriple, Cost = 0.01f, };
			new Spell(208, "Fire4")    { BattleUse = UseFire4,  Cost = 0.05f, };
			new Spell(209, "Ice4")     { BattleUse = UseIce4,  Cost = 0.05f, };
			new Spell(210, "Earth4")   { BattleUse = UseEarth4,  Cost = 0.05f, };
			new Spell(211, "Wind4")    { BattleUse = UseWind4,  Cost = 0.05f, };
			new Spell(212, "Water4")   { BattleUse = UseWater4,  Cost = 0.05f, };
			new Spell(213, "Lightning4"){ BattleUse = UseLightning4,  Cost = 0.05f, };
			// UseTriple charges through the "Triple" handle, so running this entry deducts
			// Triple's 0.01 share. The 0.10 here is what Get("RivalTriple").Cost reports. Charges
			// follow the handle string passed to tryCast, not the entry that was invoked.
			new Spell(214, "RivalTriple") { BattleUse = UseTriple,  Cost = 0.10f, };

			// Monster and boss abilities start here. Many of these cost 0, and tryCast then prints
			// the use line without taking HP.
			new Spell(64, "Screech")   { BattleUse = UseScreech,   Cost = 0.10f, };
			new Spell(65, "Dissolve")  { BattleUse = UseDissolve,  Cost = 0.00f, };
			new Spell(66, "Cannon")    { BattleUse = UseCannon,    Cost = 0.00f, };
			new Spell(67, "Sleep1")    { BattleUse = UseSleep1,    Cost = 0.50f, };
			new Spell(68, "Hiss")      { BattleUse = UseHiss,      Cost = 0.05f, };
			new Spell(69, "RoachJump") { BattleUse = UseRoachJump, Cost = 0.00f, };
			new Spell(70, "Steal")     { BattleUse = UseSteal,     Cost = 0.00f, };
			new Spell(71, "DirtRoll")  { BattleUse = UseDirtRoll,  Cost = 0.00f, };
			new Spell(72, "Scan")      { BattleUse = UseScan,      Cost = 0.05f, };
			new Spell(73, "Photosynth"){ BattleUse = UsePhotosynthesis,Cost = 0.00f, };
			new Spell(74, "Mortar")    { BattleUse = UseMortar,    Cost = 0.05f, };
			new Spell(75, "FirstAid")  { BattleUse = UseFirstAid,  Cost = 0.00f, };
			new Spell(76, "Death")     { BattleUse = UseDeath,     Cost = 0.10f, };
			new Spell(77, "ReviveAll")     { BattleUse = UseReviveAll,     Cost = 0.10f, };
			new Spell(78, "ReviveAllFree") { BattleUse = UseReviveAllFree, Cost = 0.00f, };
			new Spell(79, "Grenade")       { BattleUse = UseGrenade,       Cost = 0.00f, };
			// Queued by UseGrenade rather than chosen directly. Its routine deals damage without a
			// cost check.
			new Spell(80, "GrenadeExplode"){ BattleUse = UseGrenadeExplode,Cost = 0.00f,  AlwaysGoesThrough = true, };
			new Spell(81, "CounterAttack") { BattleUse = UseCounterAttack, Cost = 0.00f, };
			new Spell(82, "Mute")          { BattleUse = UseMute, Cost = 0.10f, };
			// GoesFirst appears only on this entry in the table.
			new Spell(83, "MercHeal")      { BattleUse = UseMercHeal,      Cost = 0.00f,  GoesFirst = true, };
			new Spell(84, "GoInvisible")     { BattleUse = UseGoInvisible,     Cost = 0.00f, };
			new Spell(85, "AirStrike")       { BattleUse = UseAirStrike,       Cost = 0.00f, };
			// Queued after the AirStrike announcement and given a new Enemy as its caster.
			new Spell(86, "AirStrikeImpact") { BattleUse = UseAirStrikeImpact, Cost = 0.00f,  AlwaysGoesThrough = true, };
			new Spell(87, "Reinforce")       { BattleUse = UseReinforce,       Cost = 0.00f, };
			new Spell(88, "Camo")            { BattleUse = UseCamo,            Cost = 0.00f, };
			// 0.25 / 10 is 0.025 of MaxHP. For MaxHP 400 that is 10 HP.
			new Spell(89, "Dispel")          { BattleUse = UseDispel,          Cost = 0.25f / 10f, };
			new Spell(90, "FlashBang")       { BattleUse = UseFlashBang,       Cost = 0.00f, };
			new Spell(91, "Nuke")            { BattleUse = UseNuke,            Cost = 0.00f, };
			new Spell(92, "Repair")          { BattleUse = UseRepair,          Cost = 0.00f, };
			new Spell(93, "RepairSelf")      { BattleUse = UseRepairSelf,      Cost = 0.00f, };
			new Spell(94, "Overload")        { BattleUse = UseOverload,        Cost = 0.00f, };
			new Spell(95, "Reboot")          { BattleUse = UseReboot,          Cost = 0.00f, };
			new Spell(96, "Gaze")            { BattleUse = UseGaze,            Cost = 0.20f, };
			new Spell(97, "CheapFury")       { BattleUse = UseCheapFury,       Cost = 0.01f, };
			new Spell(98, "CheapBarrier")    { BattleUse = UseCheapBarrier,    Cost = 0.01f, };
			new Spell(99, "CheapHaste")      { BattleUse = UseCheapHaste,      Cost = 0.01f, };
			new Spell(100, "DispelFree")     { BattleUse = UseDispelFree,      Cost = 0.00f, };
			new Spell(101, "Slow")           { BattleUse = UseSlow,            Cost = 0.10f, };
			// 0.10 / 10 is 0.01 of MaxHP, so MaxHP 300 costs 3 HP.
			new Spell(102, "Death2")         { BattleUse = UseDeath2,          Cost = 0.10f / 10f, };
			new Spell(103, "DirtRollBig")    { BattleUse = UseDirtRollBig,     Cost = 0.00f, };
			new Spell(104, "Sleep2")		 { BattleUse = UseSleep2,    Cost = 0.01f, };
			new Spell(105, "GasGrenade")     { BattleUse = UseGasGrenade,      Cost = 0.00f, };
			new Spell(106, "Medic")			 { BattleUse = UseMedic,      Cost = 0.00f, };
			new Spell(107, "MedicArrives")	 { BattleUse = UseMedicArrives,      Cost = 0.00f, };
			new Spell(108, "GeneralRage")    { BattleUse = UseGeneralRage,      Cost = 0.00f, };
			new Spell(109, "Suppress")       { BattleUse = UseSuppress,         Cost = 0.00f, };
			new Spell(110, "LoseProtection") { BattleUse = LoseProtection,		Cost = 0.00f, };
			new Spell(111, "CPU_Heal")		 { BattleUse = UseCPU_Heal,			Cost = 0.00f, };
			new Spell(112, "CPU_Attack")	 { BattleUse = UseCPU_Attack,		Cost = 0.10f, };
			new Spell(113, "CPU_Defense")	 { BattleUse = UseCPU_Defense,		Cost = 0.10f, };
			new Spell(114, "CPU_Inflict")	 { BattleUse = UseCPU_Inflict,		Cost = 0.10f, };
			new Spell(115, "OmnisCannon")	 { BattleUse = UseOmnisCannon,		Cost = 0.05f, };
			new Spell(116, "Talk1")			 { BattleUse = UseTalk1,			Cost = 0.00f, };
			new Spell(117, "OmnisNullify") { BattleUse = UseOmnisNullify, Cost = 0.01f, };
			new Spell(118, "OmnisChange")  { BattleUse = UseOmnisChange, Cost = 0.00f, };
			new Spell(119, "OmnisTactics") { BattleUse = UseOmnisTactics, Cost = 0.00f, };
			new Spell(120, "OmnisBarrier") { BattleUse = UseOmnisBarrier, Cost = 0.00f, };
			new Spell(121, "OmnisHeal")    { BattleUse = UseOmnisHeal,    Cost = 0.00f, };
			new Spell(122, "OmnisCast")    { BattleUse = UseOmnisCast,    Cost = 0.00f, };
			new Spell(123, "OmnisUltima")  { BattleUse = UseOmnisUltima,  Cost = 0.025f, };
			// Reuses UseCPU_Inflict, which picks the "OmnisInflict" handle and message when the
			// caster is a FinalB enemy.
			new Spell(124, "OmnisInflict") { BattleUse = UseCPU_Inflict,  Cost = 0.01f, };
			new Spell(125, "Scurry")       { BattleUse = UseScurry,       Cost = 0.10f, };
			new Spell(126, "RayCharge")    { BattleUse = UseRayCharge,    Cost = 0.00f, };
			new Spell(127, "Ray")          { BattleUse = UseRay,          Cost = 0.00f, };
			// Same handle as slot 81, so Get("CounterAttack") and the cost lookup inside
			// UseCounterAttack resolve to slot 81.
			new Spell(128, "CounterAttack"){ BattleUse = UseCounterAttack,Cost = 0.00f, };
			new Spell(129, "CounterMagic") { BattleUse = UseCounterMagic, Cost = 0.10f, };
			new Spell(130, "CounterDefend") { BattleUse = UseCounterDefend, Cost = 0.01f, };
			new Spell(131, "CounterItem")  { BattleUse = UseCounterItem,  Cost = 0.00f, };
			new Spell(132, "Appear")       { BattleUse = UseAppear,       Cost = 0.00f, };
			new Spell(133, "SoulBreak")    { BattleUse = UseSoulBreak,    Cost = 0.00f, };

			// Links are set after every spell is constructed because Get can only find registered
			// handles. A misspelled handle on the left would make Get return null and throw
			// NullReferenceException here.
			Get("Fire1"     ).Upgrade = Get("Fire2"     );
			Get("Fire2"     ).Upgrade = Get("Fire3"     );
			Get("Ice1"      ).Upgrade = Get("Ice2"      );
			Get("Ice2"      ).Upgrade = Get("Ice3"      );
			Get("Earth1"    ).Upgrade = Get("Earth2"    );
			Get("Earth2"    ).Upgrade = Get("Earth3"    );
			Get("Wind1"     ).Upgrade = Get("Wind2"     );
			Get("Wind2"     ).Upgrade = Get("Wind3"     );
			Get("Lightning1").Upgrade = Get("Lightning2");
			Get("Lightning2").Upgrade = Get("Lightning3");
			Get("Water1"    ).Upgrade = Get("Water2"    );
			Get("Water2"    ).Upgrade = Get("Water3"    );
			Get("Fury1"     ).Upgrade = Get("Fury2"     );
			Get("Fury2"     ).Upgrade = Get("Fury3"     );
			Get("Barrier1"  ).Upgrade = Get("Barrier2"  );
			Get("Barrier2"  ).Upgrade = Get("Barrier3"  );
			Get("Visible1"  ).Upgrade = Get("Visible2"  );
			Get("Visible2"  ).Upgrade = Get("Visible3"  );
			Get("Poison1"   ).Upgrade = Get("Poison2"   );
			Get("Poison2"   ).Upgrade = Get("Poison3"   );
			Get("Cleanse1"  ).Upgrade = Get("Cleanse2"  );
			Get("Cleanse2"  ).Upgrade = Get("Cleanse3"  );
			Get("Sacrifice1").Upgrade = Get("Sacrifice2");
			Get("Sacrifice2").Upgrade = Get("Sacrifice3");
		}

		/// <summary>
		/// The text lookups use the "Magic" section. The last step overwrites whatever spell
		/// already sat at that index, so a reused index keeps only the newer entry in All.
		/// </summary>
		public Spell(int index, string handle)
		{
			Handle = handle;
			Name = Game.String(handle, "Magic");
			Description = Game.String(handle + "Desc", "Magic");
			Index = index;
			All[index] = this;
		}

	#endregion
	#region Properties

		/// <summary>
		/// Routine run when the spell is used. It receives the battle and the caster, who may be
		/// Character.None. Some routines then fall back to Party.Leader for the name or strength,
		/// and tryCast charges nothing.
		/// </summary>
		public Action<Battle, Combatant> BattleUse
		{
			get;
			set;
		}

		/// <summary>
		/// Next tier in the chain, set at the end of Init. It is null for tier 3 and for spells
		/// with no chain.
		/// </summary>
		public Spell Upgrade
		{
			get;
			set;
		}

	#endregion
	#region Methods

		/// <summary>
		/// Linear scan over all 256 slots that skips nulls. It returns the first spell whose handle
		/// matches with string ==, which is case-sensitive, and null when none does. Callers that
		/// read .Cost from the result throw NullReferenceException on an unknown handle.
		/// </summary>
		public static Spell Get(string handle)
		{
			foreach (Spell spell in All)
				if (spell != null && spell.Handle == handle)
					return spell;

			return null;
		}

	#endregion
	#region Behavior
	#region Fight Magic
	#region  Offensive Element

		/// <summary>
		/// Tier 1 Fire. The numbers passed are the power level, a sound id, the element and the
		/// red, green and blue flash values. The HP cost and the damage come from elementalAttack.
		/// </summary>
		public static void UseFire1(Battle battle, Combatant caster)
		{
			elementalAttack(battle, caster, "Fire1",       1, 14, Element.Fire, 7, 2, 0);
		}
		public static void UseFire2(Battle battle, Combatant caster)
		{
			elementalAttack(battle, caster, "Fire2",       2, 14, Element.Fire, 7, 2, 0);
		}
		public static void UseFire3(Battle battle, Combatant caster)
		{
			elementalAttack(battle, caster, "Fire3",       3, 14, Element.Fire, 7, 2, 0);
		}
		/// <summary>
		/// Power level 4 makes elementalAttack use a bigger screen shake and force × 4 to force × 5
		/// as the damage range.
		/// </summary>
		public static void UseFire4(Battle battle, Combatant caster)
		{
			elementalAttack(battle, caster, "Fire4",       4, 14, Element.Fire, 7, 2, 0);
		}
		/// <summary>
		/// The Ice tiers share one sound id and flash colour and differ only in power level.
		/// </summary>
		public static void UseIce1(Battle battle, Combatant caster)
		{
			elementalAttack(battle, caster, "Ice1",        1, 10, Element.Ice, 7, 7, 3);
		}
		public static void UseIce2(Battle battle, Combatant caster)
		{
			elementalAttack(battle, caster, "Ice2",        2, 10, Element.Ice, 7, 7, 3);
		}
		public static void UseIce3(Battle battle, Combatant caster)
		{
			elementalAttack(battle, caster, "Ice3",        3, 10, Element.Ice, 7, 7, 3);
		}
		public static void UseIce4(Battle battle, Combatant caster)
		{
			elementalAttack(battle, caster, "Ice4",        4, 10, Element.Ice, 7, 7, 3);
		}
		public static void UseLightning1(Battle battle, Combatant caster)
		{
			elementalAttack(battle, caster, "Lightning1",  1, 19, Element.Lightning, 7, 5, 0);
		}
		public static void UseLightning2(Battle battle, Combatant caster)
		{
			elementalAttack(battle, caster, "Lightning2",  2, 19, Element.Lightning, 7, 5, 0);
		}
		public static void UseLightning3(Battle battle, Combatant caster)
		{
			elementalAttack(battle, caster, "Lightning3",  3, 19, Element.Lightning, 7, 5, 0);
		}
		public static void UseLightning4(Battle battle, Combatant caster)
		{
			elementalAttack(battle, caster, "Lightning4",  4, 19, Element.Lightning, 7, 5, 0);
		}
		public static void UseWater1(Battle battle, Combatant caster)
		{
			elementalAttack(battle, caster, "Water1",      1, 22, Element.Water, 2, 5, 3);
		}
		public static void UseWater2(Battle battle, Combatant caster)
		{
			elementalAttack(battle, caster, "Water2",      2, 22, Element.Water, 2, 5, 3);
		}
		public static void UseWater3(Battle battle, Combatant caster)
		{
			elementalAttack(battle, caster, "Water3",      3, 22, Element.Water, 2, 5, 3);
		}
		public static void UseWater4(Battle battle, Combatant caster)
		{
			elementalAttack(battle, caster, "Water4",      4, 22, Element.Water, 2, 5, 3);
		}
		public static void UseEarth1(Battle battle, Combatant caster)
		{
			elementalAttack(battle, caster, "Earth1",      1, 14, Element.Earth, 4, 2, 0);
		}
		public static void UseEarth2(Battle battle, Combatant caster)
		{
			elementalAttack(battle, caster, "Earth2",      2, 14, Element.Earth, 4, 2, 0);
		}
		public static void UseEarth3(Battle battle, Combatant caster)
		{
			elementalAttack(battle, caster, "Earth3",      3, 14, Element.Earth, 4, 2, 0);
		}
		public static void UseEarth4(Battle battle, Combatant caster)
		{
			elementalAttack(battle, caster, "Earth4",      4, 14, Element.Earth, 4, 2, 0);
		}
		public static void UseWind1(Battle battle, Combatant caster)
		{
			elementalAttack(battle, caster, "Wind1",       1, 9, Element.Wind, 4, 7, 1);
		}
		public static void UseWind2(Battle battle, Combatant caster)
		{
			elementalAttack(battle, caster, "Wind2",       2, 9, Element.Wind, 4, 7, 1);
		}
		public static void UseWind3(Battle battle, Combatant caster)
		{
			elementalAttack(battle, caster, "Wind3",       3, 9, Element.Wind, 4, 7, 1);
		}
		public static void UseWind4(Battle battle, Combatant caster)
		{
			elementalAttack(battle, caster, "Wind4",       4, 9, Element.Wind, 4, 7, 1);
		}
		public static void UseDark1(Battle battle, Combatant caster)
		{
			elementalAttack(battle, caster, "Dark1",       1, 9, Element.Dark, 4, 1, 2);
		}
		public static void UseDark2(Battle battle, Combatant caster)
		{
			elementalAttack(battle, caster, "Dark2",       2, 9, Element.Dark, 4, 1, 2);
		}
		public static void UseDark3(Battle battle, Combatant caster)
		{
			elementalAttack(battle, caster, "Dark3",       3, 9, Element.Dark, 4, 1, 2);
		}
		public static void UseDark4(Battle battle, Combatant caster)
		{
			elementalAttack(battle, caster, "Dark4",       4, 9, Element.Dark, 4, 1, 2);
		}
		public static void UseLight1(Battle battle, Combatant caster)
		{
			elementalAttack(battle, caster, "Light1",      1, 69, Element.Light, 7, 7, 2);
		}
		public static void UseLight2(Battle battle, Combatant caster)
		{
			elementalAttack(battle, caster, "Light2",      2, 69, Element.Light, 7, 7, 2);
		}
		public static void UseLight3(Battle battle, Combatant caster)
		{
			elementalAttack(battle, caster, "Light3",      3, 69, Element.Light, 7, 7, 2);
		}
		public static void UseLight4(Battle battle, Combatant caster)
		{
			elementalAttack(battle, caster, "Light4",      4, 69, Element.Light, 7, 7, 2);
		}

	#endregion
	#region Buff/Debuff

		/// <summary>
		/// Self buff. Self = true puts the effect on the caster's own side and strips that side's
		/// Weak. The STR bonus is a flat +6.
		/// </summary>
		public static void UseFury1(Battle battle, Combatant caster)
		{
			statusEffectSpell(battle, caster, true, "Fury1", "UseMagic", "FuryUse", true, "STRup", StatusEffect.Type.Fury, StatusEffect.Type.Weak, new Stats() { STR = 6, }, 1, 44, Element.None, 7,4,1);
		}
		public static void UseFury2(Battle battle, Combatant caster)
		{
			// The bonus is computed from the caster's STR before the cast runs. For example, STR
			// 40 gives +20.
			statusEffectSpell(battle, caster, true, "Fury2", "UseMagic", "FuryUse", true, "STRup", StatusEffect.Type.Fury, StatusEffect.Type.Weak, new Stats() { STR = caster.STR / 2, }, 2, 44, Element.None, 7,4,1);
		}
		public static void UseFury3(Battle battle, Combatant caster)
		{
			// STR plus a quarter of STR, so STR 40 gives +50, which more than doubles that STR.
			statusEffectSpell(battle, caster, true, "Fury3", "UseMagic", "FuryUse", true, "STRup", StatusEffect.Type.Fury, StatusEffect.Type.Weak, new Stats() { STR = caster.STR + caster.STR / 4, }, 3, 44, Element.None, 7,4,1);
		}

		public static void UseWeak1(Battle battle, Combatant caster)
		{
			// Self = false puts the effect on the opposing side, where it also clears Fury. STR
			// drops by a flat 12.
			statusEffectSpell(battle, caster, false, "Weak1", "UseMagic", "WeakUse", false, "STRdown", StatusEffect.Type.Weak, StatusEffect.Type.Fury, new Stats() { STR = -12, }, 1, 21, Element.Ailment, 4,5,1);
		}

		public static void UseBarrier1(Battle battle, Combatant caster)
		{
			// Adds CON +8 and removes Sap from the caster's side. On the player side,
			// statusEffectSpell first clears an existing Barrier before applying the new one.
			statusEffectSpell(battle, caster, true, "Barrier1", "UseMagic", "BarrierUse", true, "CONup", StatusEffect.Type.Barrier, StatusEffect.Type.Sap, new Stats() { CON = 8, }, 1, 46, Element.None, 4,5,1);
		}
		public static void UseBarrier2(Battle battle, Combatant caster)
		{
			// The bonus is LargestOf(8, CON / 2). For example, CON 30 passes 8 and 15, and CON 10
			// passes 8 and 5.
			statusEffectSpell(battle, caster, true, "Barrier2", "UseMagic", "BarrierUse", true, "CONup", StatusEffect.Type.Barrier, StatusEffect.Type.Sap, new Stats() { CON = Mather.LargestOf(8, caster.CON / 2), }, 2, 46, Element.None, 4,5,1);
		}
		public static void UseBarrier3(Battle battle, Combatant caster)
		{
			// Applies the AntiMagic effect type instead of Barrier and keeps Barrier2's CON
			// formula.
			statusEffectSpell(battle, caster, true, "Barrier3", "UseMagic", "BarrierUse", true, "AntiMagic", StatusEffect.Type.AntiMagic, StatusEffect.Type.Sap, new Stats() { CON = Mather.LargestOf(8, caster.CON / 2), }, 3, 46, Element.None, 4,5,1);
		}

		/// <summary>
		/// The opposing side's Barrier is cleared before statusEffectSpell runs its checks. The
		/// removal therefore happens even when the cast then stops because Sap is already present
		/// or the caster's HP is too low.
		/// </summary>
		public static void UseSap1(Battle battle, Combatant caster)
		{
			if (caster is Enemy)
				battle.ClearStatusEffectFromPlayer(StatusEffect.Type.Barrier);
			else if (caster is Character)
				battle.ClearStatusEffectFromEnemy(StatusEffect.Type.Barrier);

			statusEffectSpell(battle, caster, false, "Sap1", "UseMagic", "Sap1Use", false, "CONdown", StatusEffect.Type.Sap, StatusEffect.Type.Barrier, new Stats() { CON = -10, }, 1, 21, Element.Ailment, 4, 5, 1);
		}

		public static void UsePoison1(Battle battle, Combatant caster)
		{
			// Stats.Zero means no stat change. The opposing side loses Regain when the poison
			// lands.
			statusEffectSpell(battle, caster, false, "Poison1", "UseMagic", "PoisonUse", false, "Poison", StatusEffect.Type.Poison, StatusEffect.Type.Regain, Stats.Zero, 1, 21, Element.Poison, 1,7,1);
		}
		
		/// <summary>
		/// If the enemy has no buffs or no Poison, this casts the normal poison. Otherwise it
		/// only charges its cost and skips reapplying. Afterwards, with 50% odds, it strips one
		/// random good effect from the target side.
		/// </summary>
		public static void UsePoison2( Battle battle, Combatant caster )
		{
			// The full status cast runs unless the enemy side has both some buff and Poison. A
			// false return from statusEffectSpell, because the effect is already there or HP is
			// too low, ends the spell before the strip step.
			if ( !battle.EnemyHasAnyBuffs() || !battle.EnemyHasEffectType( StatusEffect.Type.Poison ) )
			{
				if ( !statusEffectSpell(battle, caster, false, "Poison2", "UseMagic", "PoisonUse", false, "Poison", StatusEffect.Type.Poison, StatusEffect.Type.Regain, Stats.Zero, 2, 21, Element.Poison, 1, 7, 1) )
					return;
			}
			else
			{
				// This path only charges and prints through tryCast, so it plays the sound and
				// flash by hand, as statusEffectSpell would have.
				if ( !tryCast( "Poison2", "UseMagic", battle, caster ) )
					return;
				Sound.Play( 21 );
				Game.Flash( 1, 7, 1, 0.5f );
			}								
			// The strip needs a real caster, at least one buff on the opposing side, and Next(2)
			// returning 0, which is a 1 in 2 chance.
			if ( caster != null && caster != Character.None && (caster is Character ? battle.EnemyHasAnyBuffs() : battle.PlayerHasAnyBuffs()) && Game.RNG.Next(2) == 0 )
			{
				// The capacity is only an initial size hint. Which list is scanned depends on the
				// caster's type just below.
				List<StatusEffect> goodEffects = new List<StatusEffect>(battle.EnemyEffects.Count);
				if(caster is Character)
				{
					foreach (StatusEffect effect in battle.EnemyEffects)
						if (effect.IsGood)
							goodEffects.Add(effect);
				}
				else
				{
					foreach (StatusEffect effect in battle.PlayerEffects)
						if (effect.IsGood)
							goodEffects.Add(effect);
				}

				new Halter();
				// Next(0, Count) picks an index from 0 to Count - 1, so each good effect found is
				// equally likely.
				StatusEffect remove = goodEffects[Game.RNG.Next(0, goodEffects.Count)];
				// The chosen effect is captured in the lambda. It is removed by its Effect type
				// when the MethodCall step runs, not at this point.
				if (caster is Character)
					new MethodCall(() => { battle.ClearStatusEffectFromEnemy(remove.Effect); });
				else
					new MethodCall(() => { battle.ClearStatusEffectFromPlayer(remove.Effect); });
				line("Poison2Remove", "$EFFECT$", remove.Name);
				play();
			}
		}

		/// <summary>
		/// Uses the same gate and charge split as UsePoison2. Afterwards, instead of a random
		/// strip, the whole opposing side's buffs are cleared.
		/// </summary>
		public static void UsePoison3( Battle battle, Combatant caster )
		{
			if ( !battle.EnemyHasAnyBuffs() || !battle.EnemyHasEffectType( StatusEffect.Type.Poison ) )
			{
				if ( !statusEffectSpell(battle, caster, false, "Poison3", "UseMagic", "PoisonUse", false, "Poison", StatusEffect.Type.Poison, StatusEffect.Type.Regain, Stats.Zero, 3, 21, Element.Poison, 1, 7, 1) )
					return;
			}
			else
			{
				if ( !tryCast( "Poison3", "UseMagic", battle, caster ) )
					return;
				Sound.Play(21);
				Game.Flash(1, 7, 1, 0.5f);
			}
			// For a character caster the enemy buffs are cleared at once, before the queued line
			// is shown. For an enemy caster, the branch below defers the clearing to a MethodCall
			// step.
			if ( caster != null && caster is Character && caster != Character.None && battle.EnemyHasAnyBuffs() )
			{
				battle.ClearBuffsFromEnemy();
				new Halter();
				line("Poison3Remove");
				play();
			}
			else if ( caster != null && caster is Enemy && battle.PlayerHasAnyBuffs() )
			{	
				new Halter();
				new MethodCall( () => { battle.ClearBuffsFromPlayer(); });
				line("Poison3Remove");
				play();
			}
		}

		/// <summary>
		/// Reveals invisible enemies in two passes. The first pass runs now: it restores each
		/// hidden living enemy's name and records whether anything was found. The second pass
		/// queues a sound, a deferred visibility change and a line for each enemy still flagged
		/// invisible.
		/// </summary>
		public static void UseVisible1(Battle battle, Combatant caster)
		{
			if ( !tryCast( "Visible1", "UseMagic", battle, caster ) )
				return;

			Game.Flash(6, 3, 3, 0.5f);
			new SFX(58);
			new Halter();
			
			bool   worked	  = false;
			foreach (Enemy enemy in battle.EnemyParty)
				if ( !enemy.IsDefeated && enemy.IsInvisible )
				{
					// The name is restored before the lines are built, so the VisibleWork text
					// below shows the real type name.
					enemy.Name = enemy.Type.Name;
					worked = true;
				}

			if ( !worked )
				line("VisibleDidntWork");
			else
			{
				foreach (Enemy enemy in battle.EnemyParty)
					if (enemy.IsInvisible)
					{
						Enemy reveal = enemy;
						new SFX(16);
						// The lambda checks the enemy's state again when its step runs, because
						// the enemy may have been defeated or revealed by then.
						new MethodCall(() =>
						{
							if (!reveal.IsDefeated && reveal.IsInvisible)
								reveal.IsInvisible = false;
						});
						line("VisibleWork", "$NAME$", reveal.Name);
					}		
			}
			play();
		}
		
		/// <summary>
		/// Same reveal as UseVisible1, plus one physical hit on each living enemy. The hit is
		/// queued after the reveal steps.
		/// </summary>
		public static void UseVisible2(Battle battle, Combatant caster)
		{
			if ( !tryCast( "Visible2", "UseMagic", battle, caster ) )
				return;

			Game.Flash(6, 3, 3, 0.5f);
			new SFX(58);
			new Halter();

			bool   worked	  = false;
			foreach (Enemy enemy in battle.EnemyParty)
				if ( !enemy.IsDefeated && enemy.IsInvisible )
				{
					enemy.Name = enemy.Type.Name;
					worked = true;
				}

			if ( !worked )
				line("VisibleDidntWork");
			else
			{
				foreach (Enemy enemy in battle.EnemyParty)
					if (enemy.IsInvisible)
					{
						Enemy reveal = enemy;
						new SFX(16);
						new MethodCall(() =>
						{
							if (!reveal.IsDefeated && reveal.IsInvisible)
								reveal.IsInvisible = false;
						});
						line("VisibleWork", "$NAME$", reveal.Name);
					}
				new SFX(7);
				new MethodCall(() =>
				{
					battle.Readout.LogBreak();
					if (caster != Character.None)
					{
						foreach (Enemy enemy in battle.EnemyParty)
							if (!enemy.IsDefeated)
							{
								// Potency is (STR / 3) × 2 with integer division and the maximum
								// is STR. For example, STR 31 gives 20 and 31. Both values are
								// taken when the step runs.
								int damage = battle.CalculateDamage(enemy, (caster.STR / 3) * 2, caster.STR, Element.Physical, false);
								battle.DealDamage(caster, enemy, damage, Element.Physical);
							}
						play();
					}
				});
			}
			play();
		}

		/// <summary>
		/// Extends the reveal with an instant-kill roll. The roll applies to enemies that are
		/// already visible, alive and not immune to Death. Killed enemies are shown in the second
		/// pass.
		/// </summary>
		public static void UseVisible3(Battle battle, Combatant caster)
		{
			if ( !tryCast( "Visible3", "UseMagic", battle, caster ) )
				return;

			Game.Flash(6, 3, 3, 0.5f);
			new SFX(58);
			new Halter();

			bool   worked	  = false;
			foreach (Enemy enemy in battle.EnemyParty)
				if ( !enemy.IsDefeated && enemy.IsInvisible )
				{
					enemy.Name = enemy.Type.Name;
					worked = true;
				}
				else if ( !enemy.IsDefeated && !enemy.IsImmuneTo(Element.Death) )
				{
					// The base chance comes from the difficulty table. It is halved for enemies
					// strong against Death and doubled for enemies weak to it. For example, Hard
					// 33 on a strong enemy becomes 16, and VeryHard 20 on a weak enemy becomes 40.
					// A difficulty value outside the five cases leaves the chance at 0.
					int chance = 0;
					switch ( Game.Difficulty )
					{
						case Difficulty.Beginner:	chance =  90;	break;
						case Difficulty.Easy:		chance =  66;	break;
						case Difficulty.Moderate:	chance =  50;	break;
						case Difficulty.Hard:		chance =  33;	break;
						case Difficulty.VeryHard:	chance =  20;	break;
					}
					if ( enemy.IsStrongAgainst(Element.Death) )
						chance = chance / 2;
					if ( enemy.IsWeakAgainst(Element.Death) )
						chance = chance * 2;
					// Next(100) ranges from 0 to 99 and the test is <=, so the success chance is
					// (chance + 1)%. For example, 50 gives 51%.
					if ( Game.RNG.Next(100) <= chance )
					{
						// HP is zeroed and the kill counted now, but IsDefeated is left false. The
						// second pass finds these enemies by that combination.
						enemy.HP = 0;
						++Game.Records.Kills;
						worked = true;
					}
				}

			if ( !worked )
				line("VisibleDidntWork");
			else
			{
				foreach (Enemy enemy in battle.EnemyParty)
					if (enemy.IsInvisible)
					{
						Enemy reveal = enemy;
						new SFX(16);
						new MethodCall(() =>
						{
							if (!reveal.IsDefeated && reveal.IsInvisible)
								reveal.IsInvisible = false;
						});
						line("VisibleWork", "$NAME$", reveal.Name);
					}
					else if (!enemy.IsDefeated && enemy.HP <= 0)
					{
						Enemy erase = enemy;
						new SFX(34);
						new MethodCall(() =>
						{
							erase.IsDefeated = true;
							--battle.EnemiesLeft;
						});
						line("VisibleDie", "$NAME$", erase.Name);
					}
			}
			play();
		}

		/// <summary>
		/// Removes one random status effect, good or bad, from battle.PlayerEffects regardless of
		/// which side cast the spell. With no effects present, it prints CleanseNoUse after
		/// charging the cost.
		/// </summary>
		public static void UseCleanse1(Battle battle, Combatant caster)
		{
			if ( !tryCast( "Cleanse1", "UseMagic", battle, caster ) )
				return;

			Game.Flash(7, 4, 3, 0.5f);
			new SFX(44);
			new Halter();
			List<StatusEffect> effects = new List<StatusEffect>(battle.PlayerEffects.Count);
			foreach (StatusEffect effect in battle.PlayerEffects)
				effects.Add(effect);

			if ( effects.Count > 0 )
			{
				// Next(0, Count) picks one of the copied effects uniformly. Removal is deferred to
				// the MethodCall step and done by effect type.
				StatusEffect remove = effects[Game.RNG.Next(0, effects.Count)];
				new MethodCall(() => { battle.ClearStatusEffectFromPlayer(remove.Effect); });
				line("CleanseUse", "$EFFECT$", remove.Name);
			}
			else
				line("CleanseNoUse");

			play();
		}

		/// <summary>
		/// Like Cleanse1, but it picks only from player effects whose IsGood is false, so buffs
		/// survive.
		/// </summary>
		public static void UseCleanse2(Battle battle, Combatant caster)
		{
			if ( !tryCast( "Cleanse2", "UseMagic", battle, caster ) )
				return;

			Game.Flash(7, 4, 3, 0.5f);
			new SFX(44);
			new Halter();
			List<StatusEffect> badEffects = new List<StatusEffect>(battle.PlayerEffects.Count);
			foreach (StatusEffect effect in battle.PlayerEffects)
				if ( !effect.IsGood )
					badEffects.Add(effect);
			
			if ( badEffects.Count > 0 )
			{
				StatusEffect remove = badEffects[Game.RNG.Next(0, badEffects.Count)];
				new MethodCall(() => { battle.ClearStatusEffectFromPlayer(remove.Effect); });
				line("CleanseUse", "$EFFECT$", remove.Name);
			}
			else
				line("CleanseNoUse");

			play();
		}

		/// <summary>
		/// Clears every debuff from the caster's own side. The caster's type is tested inside the
		/// lambda, when the step runs.
		/// </summary>
		public static void UseCleanse3(Battle battle, Combatant caster)
		{
			if ( !tryCast( "Cleanse3", "UseMagic", battle, caster ) )
				return;

			Game.Flash(7, 4, 3, 0.5f);
			new SFX(44);
			new Halter();
			new MethodCall(() => { if ( caster is Character ) battle.ClearDebuffsFromPlayer(); else battle.ClearDebuffsFromEnemy(); });
			line("CleanseAll");

			play();
		}

		/// <summary>
		/// Heals every other living member of Party.Members by a third of their MaxHP, capped at
		/// the HP they are missing. The healing runs inside the queued step, whichever side casts.
		/// </summary>
		public static void UseSacrifice1(Battle battle, Combatant caster)
		{
			if ( !tryCast( "Sacrifice1", "UseMagic", battle, caster ) )
				return;

			Game.Flash(4, 4, 3, 0.5f);
			new SFX(60);
			new Halter();
			new MethodCall(() =>
			{
				battle.Readout.LogBreak();
				int totalHeal = 0;
				foreach (Character member in Party.Members)
				{
					if ( member != null && !member.IsDefeated && member != caster )
					{
						// For example, MaxHP 300 at HP 250: the heal of 100 would overshoot, so it
						// drops to 50 and the HealFull line is used. A member already at full gets
						// 0 and no line.
						int heal = member.MaxHP / 3;
						if ( member.HP + heal > member.MaxHP )
						{
							heal = member.MaxHP - member.HP;
							if ( heal > 0 )
								battle.Readout.Queue(Game.String("HealFull", "Items").Replace("$NAME$", member.Name));
						}
						else
							battle.Readout.Queue(Game.String("Heal", "Items").Replace("$NAME$", member.Name).Replace("$AMOUNT$", heal.ToString()));
						member.HP += heal;
						totalHeal += heal;
					}
				}
				// If nobody gained HP, the SacrificeNoUse line replaces the heal sound.
				if ( totalHeal == 0 )
					battle.Readout.Queue(Game.String("SacrificeNoUse", "Magic"));
				else
					Sound.Play(Sound.Heal);
			});
			new Halter();
			play();
		}

		/// <summary>
		/// Refills every other living party member to MaxHP. Only members who were missing HP get a
		/// line and add to the total.
		/// </summary>
		public static void UseSacrifice2(Battle battle, Combatant caster)
		{
			if ( !tryCast( "Sacrifice2", "UseMagic", battle, caster ) )
				return;

			Game.Flash(4, 4, 3, 0.5f);
			new SFX(60);
			new Halter();
			new MethodCall(() =>
			{
				battle.Readout.LogBreak();
				int totalHeal = 0;
				foreach (Character member in Party.Members)
				{
					if ( member != null && !member.IsDefeated && member != caster )
					{
						int heal = member.MaxHP - member.HP;
						if ( heal > 0 )
						{
							battle.Readout.Queue(Game.String("HealFull", "Items").Replace("$NAME$", member.Name));
							member.HP += heal;
							totalHeal += heal;
						}
					}
				}
				if ( totalHeal == 0 )
					battle.Readout.Queue(Game.String("SacrificeNoUse", "Magic"));
				else
					Sound.Play(Sound.Heal);
			});
			new Halter();
			play();
		}

		/// <summary>
		/// Refills every other member to MaxHP and revives those defeated, raising PartyMembersLeft
		/// for each. The two flags are set and read inside the same lambda, so they describe the
		/// state when the step runs.
		/// </summary>
		public static void UseSacrifice3(Battle battle, Combatant caster)
		{
			if ( !tryCast( "Sacrifice3", "UseMagic", battle, caster ) )
				return;

			Game.Flash(4, 4, 3, 0.5f);
			new SFX(60);
			new Halter();
			bool anyRevived = false;
			bool anyHealed = false;
			new MethodCall(() =>
			{
				foreach ( Character member in Party.Members )
				{
					if ( member != null && member != caster )
					{
						if ( member.HP < member.MaxHP )
						{
							// Defeated members count here too, so a revived member comes back at
							// full HP.
							member.HP = member.MaxHP;
							anyHealed = true;
						}
						if ( member.IsDefeated )
						{
							member.IsDefeated = false;
							++battle.PartyMembersLeft;
							anyRevived = true;
						}
					}
				}
				if ( anyRevived )
					Sound.Play(55);
				else if ( anyHealed )
					Sound.Play(Sound.Heal);

				battle.Readout.LogBreak();
				if ( anyHealed )
					battle.Readout.Queue(Game.String("Sacrifice3Use", "Magic").Replace("$NAME$", caster.Name));
				else
					battle.Readout.Queue(Game.String("SacrificeNoUse", "Magic"));
			});
			play();
		}

		/// <summary>
		/// Self buff with no opposite effect to remove (null) and no stat change. It runs at tier
		/// 1, so on the caster's own side it lasts 3 to 6 turns, or 6 to 9 for Character.None.
		/// </summary>
		public static void UseDouble(Battle battle, Combatant caster)
		{
			statusEffectSpell(battle, caster, true, "Double", "UseMagic", "DoubleUse", true, "Double", StatusEffect.Type.Double, null, Stats.Zero, 1, 33, Element.None, 6,3,3);
		}

		public static void UseTriple(Battle battle, Combatant caster)
		{
			// Charges by the "Triple" handle, which RivalTriple also runs through.
			statusEffectSpell(battle, caster, true, "Triple", "UseMagic", "TripleUse", true, "Triple", StatusEffect.Type.Triple, null, Stats.Zero, 1, 33, Element.None, 6,3,3);
		}

		public static void UseMute(Battle battle, Combatant caster)
		{
			// Tier 2 duration, so 4 to 8 turns, placed on the opposing side.
			statusEffectSpell(battle, caster, false, "Mute", "UseMagic", "MuteUse", false, "Mute", StatusEffect.Type.Mute, null, Stats.Zero, 2, 21, Element.Mute, 4,4,2);
		}

		/// <summary>
		/// Everything happens at once, without queued steps or play(). Potency is STR × 3 and the
		/// maximum STR × 4 for each offensive target; defeated targets are not filtered out here.
		/// </summary>
		public static void UseRagnarok(Battle battle, Combatant caster)
		{
			if ( !tryCast( "Ragnarok", "UseMagic", battle, caster ) )
				return;

			Sound.Play(49);
			Game.Flash(8, 0, 0, 0.75f);
			Game.Shake(10, 0.75f);
			battle.Readout.Queue(Game.String("RagnarokUse", "Magic"));
			foreach ( Combatant target in getOffensiveTargets(battle, caster) )
			{
				int damage = battle.CalculateDamage(target, caster.STR * 3, caster.STR * 4, Element.None, true);
				battle.DealDamage(caster, target, damage, Element.None);
			}
		}

		/// <summary>
		/// Works only when the caster's own side has no Regain. The deferred step then clears that
		/// side's Poison and applies Regain for Next(10, 15), which is 10 to 14.
		/// </summary>
		public static void UseRegain(Battle battle, Combatant caster)
		{
			if ( !tryCast( "Regain", "UseMagic", battle, caster ) )
				return;

			Sound.Play(70);
			Game.Flash(7, 7, 3, 0.75f);
			new Halter();
			if ( caster != null && ( (caster is Character && !battle.PlayerHasEffectType(StatusEffect.Type.Regain)) || (caster is Enemy && !battle.EnemyHasEffectType(StatusEffect.Type.Regain)) ) )
			{
				new MethodCall(() =>
				{
					if (caster is Character)
					{
						battle.ClearStatusEffectFromPlayer(StatusEffect.Type.Poison);
						battle.ApplyStatusEffectToPlayer(new StatusEffect( "Regain", true, StatusEffect.Type.Regain, Element.None, Game.RNG.Next(10, 15) ));
					}
					else if (caster is Enemy)
					{
						battle.ClearStatusEffectFromEnemy(StatusEffect.Type.Poison);
						battle.ApplyStatusEffectToEnemy(new StatusEffect( "Regain", true, StatusEffect.Type.Regain, Element.None, Game.RNG.Next(10, 15) ));
					}
				});
				line("RegainUse");
			}
			else
				line("EffectFail");

			play();
		}

		/// <summary>
		/// Brings each living target above half its MaxHP down to exactly half. For example, HP 90
		/// of MaxHP 100 takes 40 damage and ends at 50. Targets at or below half get the
		/// DivideNoEffect line.
		/// </summary>
		public static void UseDivide(Battle battle, Combatant caster)
		{
			if ( !tryCast( "Divide", "UseMagic", battle, caster ) )
				return;

			Sound.Play(71);
			Game.Flash(3, 3, 3, 0.75f);
			foreach ( Combatant target in getOffensiveTargets(battle, caster) )
				if ( !target.IsDefeated && target.HP > target.MaxHP / 2 )
				{
					int damage = target.HP - target.MaxHP / 2;
					battle.DealDamage(caster, target, damage, Element.Division);
				}
				else if ( !target.IsDefeated )
					battle.Readout.Queue(Game.String("DivideNoEffect", "Magic").Replace("$NAME$", target.Name));
		}

		public static void UseSwift1( Battle battle, Combatant caster )
		{
			// SPD +10 at tier 1, removing Slow from the caster's own side.
			statusEffectSpell(battle, caster, true, "Swift1", "UseMagic", "Swift1Use", true, "SPDup", StatusEffect.Type.Fast, StatusEffect.Type.Slow, new Stats() { SPD = 10, }, 1, 44, Element.None, 1,6,3);
		}

		public static void UseSwift3( Battle battle, Combatant caster )
		{
			// SPD +150 with the tier 3 duration of 7 to 11 turns.
			statusEffectSpell(battle, caster, true, "Swift3", "UseMagic", "Swift3Use", true, "SPDup", StatusEffect.Type.Fast, StatusEffect.Type.Slow, new Stats() { SPD = 150, }, 3, 44, Element.None, 1,6,3);
		}

		public static void UseSlow(Battle battle, Combatant caster)
		{
			// The penalty is half the caster's own SPD, not the target's. For example, caster SPD
			// 30 gives -15 on the opposing side.
			statusEffectSpell(battle, caster, false, "Slow", "UseMagic", "SlowUse", false, "SPDdown", StatusEffect.Type.Slow, StatusEffect.Type.Fast, new Stats() { SPD = -caster.SPD/2, }, 2, 22, Element.Ailment, 4,5,1);
		}

		/// <summary>
		/// Clears HalfCast from the caster's side and applies a new one for 7 to 11 turns, so
		/// casting again restarts the duration. While it is present, tryCast halves that side's
		/// costs.
		/// </summary>
		public static void UseHalfCast( Battle battle, Combatant caster )
		{
			if ( !tryCast( "HalfCast", "UseMagic", battle, caster ) )
				return;

			Sound.Play(44);
			Game.Flash(5, 1, 3, 0.5f);
			new Halter();
			if ( caster is Enemy )
			{
				battle.ClearStatusEffectFromEnemy( StatusEffect.Type.HalfCast );
				battle.ApplyStatusEffectToEnemy( new StatusEffect("HalfCast", true, StatusEffect.Type.HalfCast, Element.None, Game.RNG.Next(7, 12)) );
				line( "HalfCastUse" );
			}
			else
			{
				battle.ClearStatusEffectFromPlayer( StatusEffect.Type.HalfCast );
				battle.ApplyStatusEffectToPlayer( new StatusEffect("HalfCast", true, StatusEffect.Type.HalfCast, Element.None, Game.RNG.Next(7, 12)) );
				line( "HalfCastUse" );
			}
			play();
		}

	#endregion
	#region Cast Away Suit

		/// <summary>
		/// An enemy caster queues an empty action followed by AirStrikeImpact. The impact's caster
		/// is a new Enemy built from the caster's type, so it lands one queued action later.
		/// </summary>
		public static void UseAirStrike(Battle battle, Combatant caster)
		{
			new SFX(42);
			line("AirStrikeUse", "$NAME$", caster.Name);
			if ( caster is Enemy )
			{
				battle.QueueEnemyAction(null, null);
				battle.QueueEnemyAction(new Enemy(((Enemy)caster).Type, true), Get("AirStrikeImpact"));
			}
			play();
		}

		/// <summary>
		/// Queued by UseAirStrike. It has no cost check. Damage is the caster's Attack × 6 to × 7
		/// against each offensive target, computed when the MethodCall step runs.
		/// </summary>
		public static void UseAirStrikeImpact(Battle battle, Combatant caster)
		{
			new SFX(57);
			line("AirStrikeImpact10");
			new SFX(25);
			line("AirStrikeImpact20");
			new SFX(4);
			new MethodCall(() =>
			{
			Game.Shake(7, 0.75f);
			battle.Readout.LogBreak();
			foreach ( Combatant target in getOffensiveTargets(battle, caster) )
			{
				int damage = battle.CalculateDamage(target, caster.Attack * 6, caster.Attack * 7, Element.Piercing, false);
				battle.DealDamage(caster, target, damage, Element.Piercing);
			}
			});
			new Halter();
			play();
		}

		/// <summary>
		/// Makes the caster visible again and, for an enemy, restores its type name. Both happen
		/// inside the step, which also builds the AppearUse line.
		/// </summary>
		public static void UseAppear(Battle battle, Combatant caster)
		{
			if ( !tryCast( "Appear", "UseAbility", battle, caster ) )
				return;

			if ( caster.IsInvisible )
			{
				new SFX(16);
				new MethodCall(() =>
				{
					caster.IsInvisible = false;
					if ( caster is Enemy )
						caster.Name = ((Enemy)caster).Type.Name;
					line("AppearUse", "$NAME$", caster.Name);
				});
			}
			else
				line("AppearNoUse", "$NAME$", caster.Name);

			play();
		}

		/// <summary>
		/// The Blind effect goes to the side opposite the caster when the step runs and lasts
		/// Next(3, 7), which is 3 to 6.
		/// </summary>
		public static void UseBlind(Battle battle, Combatant caster)
		{
			if ( !tryCast( "Blind", "UseAbility", battle, caster ) )
				return;

			new SFX(21);
			new Halter();
			new MethodCall(() =>
			{
				if ( caster is Character )
					battle.ApplyStatusEffectToEnemy( new StatusEffect("Blind", false, StatusEffect.Type.Blind, Element.Dark, Game.RNG.Next(3, 7)) );
				else if ( caster is Enemy )
					battle.ApplyStatusEffectToPlayer( new StatusEffect("Blind", false, StatusEffect.Type.Blind, Element.Dark, Game.RNG.Next(3, 7)) );
				});
			line("BlindUse");
			play();
		}

		/// <summary>
		/// Resets the caster's elemental profile. The six elements are removed from both
		/// collections and then added back as immunities. One element chosen by Next(6), from 0 to
		/// 5, is then moved from immunity to weakness. The caster ends immune to five of the six
		/// and weak to the sixth.
		/// </summary>
		public static void UseCamo(Battle battle, Combatant caster)
		{
			if ( !tryCast( "Camo", "UseAbility", battle, caster ) )
				return;

			Sound.Play(44);
			Game.Flash(3, 3, 1, 0.5f);

			caster.Immunities.Remove(Element.Fire);
			caster.Immunities.Remove(Element.Water);
			caster.Immunities.Remove(Element.Ice);
			caster.Immunities.Remove(Element.Lightning);
			caster.Immunities.Remove(Element.Wind);
			caster.Immunities.Remove(Element.Earth);
			caster.Weaknesses.Remove(Element.Fire);
			caster.Weaknesses.Remove(Element.Water);
			caster.Weaknesses.Remove(Element.Ice);
			caster.Weaknesses.Remove(Element.Lightning);
			caster.Weaknesses.Remove(Element.Wind);
			caster.Weaknesses.Remove(Element.Earth);

			caster.Immunities.Add(Element.Fire);
			caster.Immunities.Add(Element.Water);
			caster.Immunities.Add(Element.Ice);
			caster.Immunities.Add(Element.Lightning);
			caster.Immunities.Add(Element.Wind);
			caster.Immunities.Add(Element.Earth);

			switch ( Game.RNG.Next(6) )
			{
				case 0:
					Debug.Log("Enemy changed weakness to Fire!");
					caster.Weaknesses.Add(Element.Fire);
					caster.Immunities.Remove(Element.Fire);
					break;
				case 1:
					Debug.Log("Enemy changed weakness to Ice!");
					caster.Weaknesses.Add(Element.Ice);
					caster.Immunities.Remove(Element.Ice);
					break;
				case 2:
					Debug.Log("Enemy changed weakness to Water!");
					caster.Weaknesses.Add(Element.Water);
					caster.Immunities.Remove(Element.Water);
					break;
				case 3:
					Debug.Log("Enemy changed weakness to Fire!");
					caster.Weaknesses.Add(Element.Lightning);
					caster.Immunities.Remove(Element.Lightning);
					break;
				case 4:
					Debug.Log("Enemy changed weakness to Wind!");
					caster.Weaknesses.Add(Element.Wind);
					caster.Immunities.Remove(Element.Wind);
					break;
				case 5:
					Debug.Log("Enemy changed weakness to Earth!");
					caster.Weaknesses.Add(Element.Earth);
					caster.Immunities.Remove(Element.Earth);
					break;
			}

			new Halter();
			line("CamoUse", "$NAME$", caster.Name);
			play();
		}

		public static void UseCannon(Battle battle, Combatant caster)
		{
			// Passes the cost explicitly, which gives the same value the four-argument overload
			// would look up.
			if ( !tryCast( "Cannon", "UseAbility", battle, caster, Get("Cannon").Cost ) )
				return;

			Sound.Play(14);
			Game.Shake(7, 0.5f);
				
			foreach ( Combatant target in getOffensiveTargets(battle, caster) )
			{
				// Potency is Attack plus half of it and the maximum is Attack × 2. For example,
				// Attack 20 gives 30 and 40.
				int damage = battle.CalculateDamage(target, caster.Attack + caster.Attack / 2, caster.Attack * 2, Element.Piercing, false);
				battle.DealDamage(caster, target, damage, Element.Piercing);
			}
		}

		/// <summary>
		/// The barrier goes to the enemy side whatever the caster's type. It is AntiMagic with CON
		/// raised by byte.MaxValue (255) for 6 turns, or 999 turns when the numeric difficulty is 1
		/// or more.
		/// </summary>
		public static void UseCheapBarrier( Battle battle, Combatant caster )
		{
			if ( !tryCast( "CheapBarrier", "UseMagic", battle, caster ) )
				return;

			new SFX( 46 );
			Game.Flash( 4, 5, 1, 0.5f );

			StatusEffect barrier = new StatusEffect( "Omnipotent", true, StatusEffect.Type.AntiMagic, Element.None, 6 );
			barrier.Buff.CON = byte.MaxValue;

			if ( (int)Game.Difficulty >= 1 )
				barrier.Duration = 999;

			battle.ApplyStatusEffectToEnemy( barrier );

			new Halter();
			line( "CheapBarrierUse10" );
			line( "CheapBarrierUse20", "$NAME$", caster.Name );
			play();
		}

		/// <summary>
		/// The STR bonus follows the difficulty table, 70 up to 150, and lasts 999 turns on the
		/// enemy side. A difficulty outside the five cases leaves the bonus at 0.
		/// </summary>
		public static void UseCheapFury( Battle battle, Combatant caster )
		{
			if ( !tryCast( "CheapFury", "UseMagic", battle, caster ) )
				return;

			new SFX( 44 );
			Game.Flash( 7, 4, 1, 0.5f );

			StatusEffect fury = new StatusEffect( "Omniscient", true, StatusEffect.Type.Fury, Element.None, 999 );
			switch ( Game.Difficulty )
			{
				case Difficulty.Beginner:
				case Difficulty.Easy:
					fury.Buff.STR = 70;
					break;
				case Difficulty.Moderate:
					fury.Buff.STR = 80;
					break;
				case Difficulty.Hard:
					fury.Buff.STR = 100;
					break;
				case Difficulty.VeryHard:
					fury.Buff.STR = 150;
					break;
			}

			battle.ApplyStatusEffectToEnemy( fury );

			new Halter();
			line( "CheapFuryUse10" );
			line( "CheapFuryUse20", "$NAME$", caster.Name );
			play();
		}

		/// <summary>
		/// Raises the enemy side's SPD by 255 for 999 turns.
		/// </summary>
		public static void UseCheapHaste( Battle battle, Combatant caster )
		{
			if ( !tryCast( "CheapHaste", "UseMagic", battle, caster ) )
				return;

			new SFX( 33 );
			Game.Flash( 1, 6, 3, 0.5f );

			StatusEffect haste = new StatusEffect( "Omnipresent", true, StatusEffect.Type.Fast, Element.None, 999 );
			haste.Buff.SPD = byte.MaxValue;

			battle.ApplyStatusEffectToEnemy( haste );

			new Halter();
			line( "CheapHasteUse10" );
			line( "CheapHasteUse20", "$NAME$", caster.Name );
			play();
		}

		/// <summary>
		/// Potency and maximum are rounded from 1.4× and 1.5× Attack. For example, Attack 20 gives
		/// 28 and 30.
		/// </summary>
		public static void UseCounterAttack(Battle battle, Combatant caster)
		{
			if ( !tryCast( "CounterAttack", "UseAbility", battle, caster ) )
				return;

			Game.Shake(3, 0.25f);
			Sound.Play(9);
			foreach (Combatant enemy in getOffensiveTargets(battle, caster))
				if (!enemy.IsDefeated)
				{
					int damage = battle.CalculateDamage(enemy, Mather.Round(caster.Attack * 1.4f), Mather.Round(caster.Attack * 1.5f), Element.Physical, false);
					battle.DealDamage(caster, enemy, damage, Element.Physical);
				}
		}

		/// <summary>
		/// Gives the enemy side a Barrier lasting Next(2, 4), which is 2 or 3 turns, with CON
		/// raised by twice the caster's CON. It is skipped when a Barrier is already there.
		/// </summary>
		public static void UseCounterDefend(Battle battle, Combatant caster)
		{
			if ( !tryCast( "CounterDefend", "UseAbility", battle, caster ) )
				return;

			new SFX(46);
			new Halter();
			if (!battle.EnemyHasEffectType(StatusEffect.Type.Barrier))
			{
				line("CounterDefendUse");
				StatusEffect barrier = new StatusEffect( "CONup", true, StatusEffect.Type.Barrier, Element.None, Game.RNG.Next(2, 4) );
				barrier.Buff.CON = caster.CON * 2;
				battle.ApplyStatusEffectToEnemy( barrier );
			}
			else
				line("CounterDefendNoUse");
			play();
		}

		public static void UseCounterItem(Battle battle, Combatant caster)
		{
			if ( !tryCast( "CounterItem", "UseAbility", battle, caster ) )
				return;

			Sound.Play(Sound.Heal);
			new Halter();
			new MethodCall(() =>
			{
				// Next(90, 110) heals 90 to 109, capped at what the caster is missing. At full HP
				// the FirstAidNoNeed line is used.
				int heal = Game.RNG.Next(90, 110);
				if ( caster.HP + heal > caster.MaxHP )
					heal = caster.MaxHP - caster.HP;
				caster.HP += heal;
				battle.Readout.LogBreak();
				if ( heal > 0 )
					battle.Readout.Queue(Game.String("FirstAidUse", "Magic").Replace("$NAME$", caster.Name).Replace("$AMOUNT$", heal.ToString()));
				else
					battle.Readout.Queue(Game.String("FirstAidNoNeed", "Magic").Replace("$NAME$", caster.Name));
			});
			play();
		}

		public static void UseCounterMagic(Battle battle, Combatant caster)
		{
			// A tier 3 elemental hit with Element.None, so the damage range is force × 2 to force
			// × 3.
			elementalAttack(battle, caster, "CounterMagic", 3, 4,  Element.None, 2,2,4);
		}

		/// <summary>
		/// Next(100) &lt; chance succeeds exactly chance percent of the time, for example 33% on
		/// Moderate. A living party member is picked at random. Unless they are immune to Death,
		/// the queued step zeroes them, marks them defeated and records the death.
		/// </summary>
		public static void UseDeath(Battle battle, Combatant caster)
		{
			if ( !tryCast( "Death", "UseMagic", battle, caster ) )
				return;
			
			new Halter();
			int chance = 0;
			switch ( Game.Difficulty )
			{
				case Difficulty.Beginner:	chance =  2;		break;
				case Difficulty.Easy:		chance =  10;	break;
				case Difficulty.Moderate:	chance =  33;	break;
				case Difficulty.Hard:		chance =  50;	break;
				case Difficulty.VeryHard:	chance =  75;	break;
			}
			if ( Game.RNG.Next(100) < chance )
			{
				List<Combatant> targets = new List<Combatant>(5);
				foreach (Character member in Party.Members)
					if ( member != null && !member.IsDefeated )
						targets.Add(member);
					
				int who = Game.RNG.Next(targets.Count);
				new SFX(35);
				if ( !targets[who].Immunities.Contains(Element.Death) )
				{
					// The lambda captures the list and the index, so the kill falls on the member
					// picked now, even if the party changes before the step runs.
					new MethodCall(() => {targets[who].HP = 0; targets[who].IsDefeated = true; --battle.PartyMembersLeft; ++Game.Records.Deaths; });
					line( "DeathWork", "$NAME$", targets[who].Name );
				}
				else
					line( "DeathDidntWork" );
			}
			else
				line( "DeathDidntWork" );
			play();
		}

		/// <summary>
		/// Same as UseDeath with higher odds. A chance of 100 always passes, because Next(100)
		/// returns at most 99.
		/// </summary>
		public static void UseDeath2(Battle battle, Combatant caster)
		{
			if ( !tryCast( "Death2", "UseMagic", battle, caster ) )
				return;
			
			new Halter();
			int chance = 0;
			switch ( Game.Difficulty )
			{
				case Difficulty.Beginner:	chance =  25;	break;
				case Difficulty.Easy:		chance =  50;	break;
				case Difficulty.Moderate:	chance =  100;	break;
				case Difficulty.Hard:		chance =  100;	break;
				case Difficulty.VeryHard:	chance =  100;	break;
			}
			if ( Game.RNG.Next(100) < chance )
			{
				List<Combatant> targets = new List<Combatant>(5);
				foreach (Character member in Party.Members)
					if ( member != null && !member.IsDefeated )
						targets.Add(member);
					
				int who = Game.RNG.Next(targets.Count);
				new SFX(35);
				if ( !targets[who].Immunities.Contains(Element.Death) )
				{
					new MethodCall(() => {targets[who].HP = 0; targets[who].IsDefeated = true; --battle.PartyMembersLeft; ++Game.Records.Deaths; });
					line( "DeathWork", "$NAME$", targets[who].Name );
				}
				else
					line( "DeathDidntWork" );
			}
			else
				line( "DeathDidntWork" );
			play();
		}

		/// <summary>
		/// The buff clearing happens at once, before the queued line is shown. An enemy caster
		/// clears the player side and a character caster clears the enemy side.
		/// </summary>
		public static void UseDispel(Battle battle, Combatant caster)
		{
			if ( !tryCast( "Dispel", "UseMagic", battle, caster ) )
				return;
			
			new SFX(21);
			new Halter();
			if (caster is Enemy)
			{
				line("DispelEnemyUse");
				battle.ClearBuffsFromPlayer();
			}
			else if (caster is Character)
			{
				line("DispelPlayerUse");
				battle.ClearBuffsFromEnemy();
			}
			play();
		}

		/// <summary>
		/// Same as UseDispel, but its 0 cost means tryCast takes no HP.
		/// </summary>
		public static void UseDispelFree(Battle battle, Combatant caster)
		{
			if ( !tryCast( "DispelFree", "UseMagic", battle, caster ) )
				return;
			
			new SFX(21);
			new Halter();
			if (caster is Enemy)
			{
				line("DispelEnemyUse");
				battle.ClearBuffsFromPlayer();
			}
			else if (caster is Character)
			{
				line("DispelPlayerUse");
				battle.ClearBuffsFromEnemy();
			}
			play();
		}

		/// <summary>
		/// Shows a message only, with no cost check and no effect.
		/// </summary>
		public static void UseDirtRoll(Battle battle, Combatant caster)
		{
			new SFX( 51 );
			line( "DirtRollUse", "$NAME$", caster.Name );
			play();
		}

		/// <summary>
		/// Damage is applied at once, 1.4× to 1.6× Attack against each non-null living target. It
		/// has no cost check.
		/// </summary>
		public static void UseDirtRollBig(Battle battle, Combatant caster)
		{
			Game.Shake(7, 0.5f);
			new SFX( 51 );
			battle.Readout.LogBreak();
			battle.Readout.Queue(Game.String("DirtRollUse", "Magic").Replace("$NAME$", caster.Name));
			foreach (Combatant enemy in getOffensiveTargets(battle, caster))
				if (enemy != null && !enemy.IsDefeated)
				{
					int damage = battle.CalculateDamage(enemy, Mather.Round(caster.Attack * 1.4f), Mather.Round(caster.Attack * 1.6f), Element.None, false);
					battle.DealDamage(caster, enemy, damage, Element.None);
				}
			play();
		}

		/// <summary>
		/// Each hit is capped at the target's current HP, so sapped counts only HP that could
		/// actually be removed.
		/// </summary>
		public static void UseDissolve(Battle battle, Combatant caster)
		{
			if ( !tryCast( "Dissolve", "UseAbility", battle, caster, Get("Dissolve").Cost ) )
				return;

			// The heal step runs later and reads sapped, EnemiesLeft or PartyMembersLeft at that
			// point.
			int sapped = 0;	
			Sound.Play(8);
			foreach ( Combatant target in getOffensiveTargets(battle, caster) )
				if (target != null && !target.IsDefeated)
				{
					int damage = battle.CalculateDamage(target, caster.STR, caster.STR + caster.STR / 4, Element.None, true);
					if ( damage > target.HP )
						damage = target.HP;
					sapped += damage;
					battle.DealDamage(caster, target, damage, Element.None);
				}
			new Halter();
			new MethodCall(() => { if ( sapped > 0 )
			{
				Sound.Play( Sound.Heal );
				// The total is split evenly across the caster's remaining side, whom it heals;
				// each one's share is capped at its own MaxHP.
				int heal = sapped / (caster is Enemy ? battle.EnemiesLeft : battle.PartyMembersLeft);
				battle.Readout.LogBreak();
				battle.Readout.Queue( Game.String("DissolveUse", "Magic").Replace("$AMOUNT$", heal.ToString()));
				foreach ( Combatant target in getDefensiveTargets(battle, caster) )
					if (target != null && !target.IsDefeated)
						target.HP += Mather.SmallestOf(heal, target.MaxHP - target.HP);
			} });
			play();
		}
		
		/// <summary>
		/// Heals each living enemy by Next(MaxHP / 10, MaxHP / 8) of the caster's MaxHP. For
		/// example, MaxHP 400 gives 40 to 49, capped at each enemy's missing HP. HP changes at
		/// once. The lines are joined with newlines, and the leading newline is trimmed before one
		/// Line is made.
		/// </summary>
		public static void UseFirstAid(Battle battle, Combatant caster)
		{
			if ( !tryCast( "FirstAid", "UseAbility", battle, caster ) )
				return;

			Sound.Play(Sound.Heal);
			string output = string.Empty;
			foreach (Enemy enemy in battle.EnemyParty)
				if ( !enemy.IsDefeated )
				{
					int heal = Game.RNG.Next(caster.MaxHP / 10, caster.MaxHP / 8);
					if ( enemy.HP + heal > enemy.MaxHP )
						heal = enemy.MaxHP - enemy.HP;
					enemy.HP += heal;
					if ( heal > 0 )
						output = output + "\n" + Game.String("FirstAidUse", "Magic").Replace("$NAME$", enemy.Name).Replace("$AMOUNT$", heal.ToString());
					else
						output = output + "\n" + Game.String("FirstAidNoNeed", "Magic").Replace("$NAME$", enemy.Name);
				}
			output = output.TrimStart('\n');
			new Line(output);
			play();
		}

		/// <summary>
		/// Queues the throw and explosion, then one outcome. When Difficulty is above 0, Next(3)
		/// can also pick case 2, which blinds and stuns; otherwise only blind or stun is possible.
		/// Blind lasts 3 to 10 turns and stun 2.
		/// </summary>
		public static void UseFlashBang(Battle battle, Combatant caster)
		{
			new SFX(53);
			line("FlashBangUse", "$NAME$", caster.Name);
			new SFX(19);
			new MethodCall(() =>{ Game.Flash(7,7,3,0.1f); });
			line("FlashBangExplode");
			int which = 0;
			if ( Game.Difficulty > 0 )
				which = Game.RNG.Next(3);
			else
				which = Game.RNG.Next(2);
			switch ( which )
			{
				case 0:
					new MethodCall(() => { battle.ApplyStatusEffectToPlayer( new StatusEffect("Blind", false, StatusEffect.Type.Blind, Element.Dark, Game.RNG.Next(3,11)) ); });
					line("FlashBangBlind");
					break;
				case 1:
					new MethodCall(() => { battle.ApplyStatusEffectToPlayer( new StatusEffect("Stun", false, StatusEffect.Type.Immobilize, Element.None, 2) ); });
					line("FlashBangStun");
					break;
				case 2:
					new MethodCall(() => { battle.ApplyStatusEffectToPlayer( new StatusEffect("Blind", false, StatusEffect.Type.Blind, Element.Dark,  Game.RNG.Next(3,11)) ); });
					line("FlashBangBlind");
					new MethodCall(() => { battle.ApplyStatusEffectToPlayer( new StatusEffect("Stun", false, StatusEffect.Type.Immobilize, Element.None, 2) ); });
					line("FlashBangStun");
					break;
			}
			play();
		}

		/// <summary>
		/// No cost check. When the step runs, the player side loses Regain and gains Blind for 3 to
		/// 10 turns and Poison for 10 to 19.
		/// </summary>
		public static void UseGasGrenade(Battle battle, Combatant caster)
		{
			new SFX(53);
			line("GasGrenadeUse", "$NAME$", caster.Name);
			new MethodCall(() =>{ Sound.Play(19); Game.Flash(2,7,0,0.1f); });
			new MethodCall(() =>
			{
				battle.ClearStatusEffectFromPlayer( StatusEffect.Type.Regain );
				battle.ApplyStatusEffectToPlayer( new StatusEffect("Blind", false, StatusEffect.Type.Blind, Element.Dark, Game.RNG.Next(3,11)) );
				battle.ApplyStatusEffectToPlayer( new StatusEffect("Poison", false, StatusEffect.Type.Poison, Element.Poison, Game.RNG.Next(10,20)) );
			});
			line("GasGrenadeSmoke");
			play();
		}

		public static void UseGaze(Battle battle, Combatant caster)
		{
			if ( !tryCast( "Gaze", "UseAbility", battle, caster ) )
				return;

			new SFX(64);
			new Halter();
			// Succeeds with certainty at numeric difficulty 1 or more, 66% at 0, and 50% at -1 or
			// below. On success a random living member is set to 1 HP when the step runs.
			if ( ( (int)Game.Difficulty >= 1 ) || ( (int)Game.Difficulty == 0 && Game.RNG.Next(100) < 66 ) || ( (int)Game.Difficulty <= -1 && Game.RNG.Next(100) < 50 ) )
			{
				List<Combatant> goodTargets = new List<Combatant>(5);
				foreach (Character member in Party.Members)
					if ( member != null && !member.IsDefeated )
						goodTargets.Add(member);

				Combatant target = goodTargets[Game.RNG.Next(goodTargets.Count)];
				new SFX(38);
				new MethodCall(() => { target.HP = 1; });
				line("GazeUse", "$NAME$", target.Name);
			}
			else
				line( "GazeNoUse" );
			play();
		}

		/// <summary>
		/// Changes the caster's Stats at once, so the changes persist on that caster. Next(7) picks
		/// one of seven taunts. At CON 150 or more, CON drops to 100, strengths are cleared and
		/// Physical and Piercing become weaknesses; below that, CON loses 20. STR gains 75 either
		/// way.
		/// </summary>
		public static void UseGeneralRage(Battle battle, Combatant caster)
		{
			battle.NoDefend = true;
			switch ( Game.RNG.Next(7) )
			{
				case 0: line("GeneralRage10"); break;
				case 1: line("GeneralRage20"); break;
				case 2: line("GeneralRage30"); break;
				case 3: line("GeneralRage40"); break;
				case 4: line("GeneralRage50"); break;
				case 5: line("GeneralRage60"); break;
				case 6: line("GeneralRage70"); break;
			}
			line("GeneralRageUse", "$NAME$", caster.Name);
			if ( caster.Stats.CON >= 150 )
			{
				caster.Weaknesses.Add(Element.Physical);
				caster.Weaknesses.Add(Element.Piercing);
				caster.Strengths.Clear();
				caster.Stats.CON = 100;
			}
			else
				caster.Stats.CON -= 20;
			caster.Stats.STR += 75;
			Debug.Log("STR up to " + caster.STR + "\nCON down to " + caster.CON);
			play();
		}

		public static void UseGrenade(Battle battle, Combatant caster)
		{
			// This sound plays before the cost check, so it is heard even when the cast fails.
			Sound.Play(54);
			if ( !tryCast( "Grenade", "UseAbility", battle, caster, Get("Grenade").Cost ) )
				return;

			if ( caster is Enemy )
				battle.QueueEnemyAction( new Enemy(((Enemy)caster).Type, true), Get("GrenadeExplode") );
			new Halter();
			new SFX(53);
			line("GrenadeUse");
			play();
		}

		/// <summary>
		/// No cost check. Damage is applied at once, 5× to 6× the caster's Attack as Piercing,
		/// against each offensive target.
		/// </summary>
		public static void UseGrenadeExplode(Battle battle, Combatant caster)
		{
			battle.Readout.LogBreak();
			battle.Readout.Queue(Game.String("GrenadeExplode", "Magic"));
			Sound.Play(4);
			Game.Shake(5, 0.5f);
				
			foreach ( Combatant target in getOffensiveTargets(battle, caster) )
			{
				int damage = battle.CalculateDamage(target, caster.Attack * 5, caster.Attack * 6, Element.Piercing, false);
				battle.DealDamage(caster, target, damage, Element.Piercing);
			}
		}

		public static void UseHiss(Battle battle, Combatant caster)
		{
			if ( !tryCast( "Hiss", "UseAbility", battle, caster, Get("Hiss").Cost ) )
				return;

			Sound.Play(20);
			foreach ( Combatant target in getOffensiveTargets(battle, caster) )
			{
				// Potency is STR and the maximum STR × 2.
				int damage = battle.CalculateDamage(target, caster.STR, caster.STR * 2, Element.None, true);
				battle.DealDamage(caster, target, damage, Element.None);
			}
		}

		/// <summary>
		/// Queues an empty action, then MedicArrives with a new Enemy of type Boss12a as its
		/// caster.
		/// </summary>
		public static void UseMedic(Battle battle, Combatant caster)
		{
			new SFX(42);
			line("MedicUse10", "$NAME$", caster.Name);
			line("MedicUse20");
			battle.QueueEnemyAction(null, null);
			battle.QueueEnemyAction(new Enemy(EnemyType.Boss12a, true), Get("MedicArrives"));
			play();
		}

		public static void UseMedicArrives(Battle battle, Combatant caster)
		{
			new SFX(32);
			line("MedicArrives");
			new SFX(Sound.Heal);
			new MethodCall(() =>
			{
				battle.Readout.LogBreak();
			string output = string.Empty;
			foreach (Enemy enemy in battle.EnemyParty)
				if ( !enemy.IsDefeated )
				{
					int heal = 0;
					switch ( Game.Difficulty )
					{
						// The heal depends on difficulty. For example, MaxHP 600 on Hard gives
						// Next(400, 450), which is 400 to 449. Easy and Moderate share a range,
						// and VeryHard heals the full MaxHP. Every heal is capped at the HP
						// missing.
						case Difficulty.Beginner:	heal = Game.RNG.Next(enemy.MaxHP / 5, enemy.MaxHP / 4);		break;
						case Difficulty.Easy:
						case Difficulty.Moderate:	heal = Game.RNG.Next(enemy.MaxHP / 2, enemy.MaxHP / 3 * 2);	break;
						case Difficulty.Hard:		heal = Game.RNG.Next(enemy.MaxHP / 3 * 2, enemy.MaxHP / 4 * 3);	break;
						case Difficulty.VeryHard:	heal = enemy.MaxHP;															break;
					}
					if ( enemy.HP + heal > enemy.MaxHP )
						heal = enemy.MaxHP - enemy.HP;
					enemy.HP += heal;
					output = output + "\n" + Game.String("MedicHeal").Replace("$NAME$", enemy.Name);
				}
			output = output.TrimStart('\n');
			battle.Readout.Queue(output);
			});
			play();
		}

		public static void UseMortar(Battle battle, Combatant caster)
		{
			// The use line comes from "MortarUse" instead of "UseMagic".
			if ( !tryCast( "Mortar", "MortarUse", battle, caster ) )
				return;

			Sound.Play(26);
			new Halter();
			new SFX(25);
			line("MortarIncoming");
			new MethodCall(() =>
			{
				battle.Readout.LogBreak();
				foreach ( Character member in Party.Members )
				{
					// Stops the incoming sound queued above before playing the impact. Damage is
					// 2× to 3× the caster's STR for each entry in Party.Members.
					Sound.Stop(25);
					Sound.Play(4);
					int damage = battle.CalculateDamage(member, caster.STR * 2, caster.STR * 3, Element.Piercing, false);
					battle.DealDamage(caster, member, damage, Element.Piercing);
				}
			});
			play();
		}

		/// <summary>
		/// No cost check. It refills the caster and picks a line from NorthBossHealsLeft: 3 turns
		/// NoDefend on and 2 turns it off. The counter drops by one on each use, and values outside
		/// 1 to 6 show no extra line.
		/// </summary>
		public static void UseMercHeal(Battle battle, Combatant caster)
		{
			new SFX(Sound.Heal);
			line("MercHealUse10", "$NAME$", caster.Name);
			line("MercHealUse20", "$NAME$", caster.Name);
			caster.HP = caster.MaxHP;

			switch ( NorthBossHealsLeft )
			{
				case 6:	line("MercHeal10");	break;
				case 5:	line("MercHeal20");	break;
				case 4:	line("MercHeal30");	break;
				case 3:	battle.NoDefend = true;
						line("MercHeal40");	break;
				case 2:	battle.NoDefend = false;
						line("MercHeal50");	break;
				case 1:	line("MercHeal60");	break;
			}
			--NorthBossHealsLeft;
			play();
		}

		public static void UseNuke(Battle battle, Combatant caster)
		{
			new SFX(26);
			line("NukeUse10", "$NAME$", caster.Name);
			new SFX(28);
			new MethodCall(() =>
			{
			Game.Flash(8, 8, 3, 0.5f);
			Game.Shake(25, 0.5f);
				battle.ClearStatusEffectFromPlayer( StatusEffect.Type.Regain );			
				foreach ( Character member in Party.Members )
					if ( member != null && !member.IsDefeated )
					{
						// Whether a member survives depends on their HP fraction against a
						// difficulty threshold. For example, 40 of 100 is 0.40, below Hard's 0.50,
						// so HP becomes 0. Survivors drop to 1 HP. On Beginner, nobody falls below
						// 1.
						float hpPercent = (float)member.HP / member.MaxHP;
						bool  survives = true;
						if ( Game.Difficulty != Difficulty.Beginner )
							if ( Game.Difficulty == Difficulty.Easy && hpPercent < 0.25f )
								survives = false;
							else if ( Game.Difficulty == Difficulty.Moderate && hpPercent < 0.33f  )
								survives = false;
							else if ( Game.Difficulty == Difficulty.Hard && hpPercent < 0.50f  )
								survives = false;
							else if ( Game.Difficulty == Difficulty.VeryHard && hpPercent < 0.66f  )
								survives = false;
						
						if ( !survives )
							member.HP = 0;
						else
							member.HP = 1;
					}
			});
			line("NukeUse20");
			// The Poison check runs now, not in the step. If applied, the poison lasts 999 turns.
			if ( (int)Game.Difficulty >= -1 && !battle.PlayerHasEffectType(StatusEffect.Type.Poison) )
			{
				new SFX(21);
				new MethodCall(() =>
				{
					StatusEffect poison = new StatusEffect( "Poison", false, StatusEffect.Type.Poison, Element.None, 999 );
					battle.ApplyStatusEffectToPlayer( poison );
				});
				line("NukeUse30");
			}
			if ( caster is Enemy )
			{
				// Overload comes next, then a gap of empty actions before Reboot. The gap is 2 at
				// numeric difficulty 2 or more, and one more for each of ≤1, ≤0 and ≤-1.
				// Difficulty 0 therefore gives 4 empty actions.
				battle.QueueEnemyAction((Enemy)caster, Get("Overload"));
				battle.QueueEnemyAction(null, null);
				battle.QueueEnemyAction(null, null);
				if ( (int)Game.Difficulty <= 1 )
					battle.QueueEnemyAction(null, null);
				if ( (int)Game.Difficulty <= 0 )
					battle.QueueEnemyAction(null, null);
				if ( (int)Game.Difficulty <= -1 )
					battle.QueueEnemyAction(null, null);
				battle.QueueEnemyAction((Enemy)caster, Get("Reboot"));
			}
			play();
		}

		/// <summary>
		/// Drops CON to 0 and removes the Physical strength. UseReboot restores both.
		/// </summary>
		public static void UseOverload(Battle battle, Combatant caster)
		{
			new SFX(21);
			line("Overload100", "$NAME$", caster.Name);
			caster.Stats.CON = 0;
			caster.Strengths.Remove(Element.Physical);
			play();
		}

		public static void UsePhotosynthesis(Battle battle, Combatant caster)
		{
			if ( !tryCast( "Photosynth", "UseAbility", battle, caster, Get("Photosynth").Cost ) )
				return;

			Sound.Play(Sound.Heal);
			// A tenth of MaxHP, at least 1. For example, MaxHP 95 heals 9. HP is then capped at
			// MaxHP.
			int heal = caster.MaxHP / 10;
			if ( heal < 1 )
				heal = 1;
			battle.Readout.Queue(Game.String("PhotosynthUse", "Magic").Replace("$AMOUNT$", heal.ToString()));
			caster.HP += heal;
			if ( caster.HP > caster.MaxHP )
				caster.HP = caster.MaxHP;
		}

		public static void UseRayCharge(Battle battle, Combatant caster)
		{
			// Queues Ray for the same enemy. It runs as a separate action after the charge
			// message.
			if ( caster is Enemy )
				battle.QueueEnemyAction( (Enemy)caster, Get("Ray") );
			new SFX(37);
			new Line(Game.String("RayChargeUse10", "Magic").Replace("$NAME$", caster.Name));
			line("RayChargeUse20");
			play();
		}

		public static void UseRay(Battle battle, Combatant caster)
		{
			new Line(Game.String("RayUse", "Magic").Replace("$NAME$", caster.Name));
			new SFX(38);
			new MethodCall(() =>
			{
				Game.Shake(2, 1.5f);
				battle.Readout.LogBreak();
				foreach ( Combatant target in getOffensiveTargets(battle, caster) )
				{
					// Fixed potency 50 and maximum 60, independent of the caster's stats.
					int damage = battle.CalculateDamage(target, 50, 60, Element.None, true);
					battle.DealDamage(caster, target, damage, Element.None);
				}
			});
			play();
		}

		public static void UseReinforce(Battle battle, Combatant caster)
		{
			new SFX(42);
			line("ReinforceUse", "$NAME$", caster.Name);
			new SFX(32);
			// The step revives every defeated enemy at full HP and raises EnemiesLeft for each.
			new MethodCall(() =>
			{
				foreach ( Enemy enemy in battle.EnemyParty )
					if ( enemy.IsDefeated )
					{
						enemy.IsDefeated = false;
						enemy.HP = enemy.MaxHP;
						++battle.EnemiesLeft;
					}
			});
			line("ReinforceArrive");
			play();
		}

		public static void UseReviveAll(Battle battle, Combatant caster)
		{
			if ( !tryCast( "ReviveAll", "UseMagic", battle, caster ) )
				return;

			new SFX(60);
			new Halter();
			// For each defeated enemy, queues a revive at full HP. The revive also lowers
			// Game.Records.Kills, taking back the kill counted for that enemy.
			foreach ( Enemy enemy in battle.EnemyParty )
				if ( enemy.IsDefeated )
				{
					Enemy revive = enemy;
					new SFX(48);
					new MethodCall(() =>
					{
						revive.IsDefeated = false;
						revive.HP = revive.MaxHP;
						++battle.EnemiesLeft;
						--Game.Records.Kills;
					});
					line("ReviveAllUse", "$NAME$", enemy.Name);
				}
			play();
		}

		public static void UseReviveAllFree(Battle battle, Combatant caster)
		{
			// Same as UseReviveAll, with a cost of 0.
			if ( !tryCast( "ReviveAllFree", "UseMagic", battle, caster ) )
				return;

			new SFX(60);
			new Halter();
			foreach ( Enemy enemy in battle.EnemyParty )
				if ( enemy.IsDefeated )
				{
					Enemy revive = enemy;
					new SFX(48);
					new MethodCall(() =>
					{
						revive.IsDefeated = false;
						revive.HP = revive.MaxHP;
						++battle.EnemiesLeft;
						--Game.Records.Kills;
					});
					line("ReviveAllUse", "$NAME$", enemy.Name);
				}
			play();
		}

		public static void UseRoachJump(Battle battle, Combatant caster)
		{
			// Clears Panic before reapplying it, so the 2-turn duration starts over.
			battle.ClearStatusEffectFromPlayer(StatusEffect.Type.Panic);
			battle.Readout.LogBreak();
			Sound.Play(40);
			battle.Readout.Queue(Game.String("RoachJumpUse", "Magic").Replace("$NAME$", caster.Name));
			battle.ApplyStatusEffectToPlayer(new StatusEffect("Panic", false, StatusEffect.Type.Panic, Element.None, 2));
		}

		public static void UseScreech(Battle battle, Combatant caster)
		{
			if ( !tryCast( "Screech", "UseAbility", battle, caster, Get("Screech").Cost ) )
				return;

			Sound.Play(18);
			new Halter();
			if ( !Party.IsDeaf )
			{
				// Next(100) <= 40 gives a 41% chance. The Deaf check comes first, so a deaf party
				// only gets the ScreechAlreadyDeaf line.
				if ( Game.RNG.Next(100) <= 40 )
				{
					line("ScreechWorked");
					battle.ApplyStatusEffectToPlayer( new StatusEffect("Deaf", false, StatusEffect.Type.Deaf, Element.Sound, 5) );
				}
				else
					line("ScreechDidntWork");
			}
			else
				line("ScreechAlreadyDeaf");
			play();
		}

		public static void UseScurry(Battle battle, Combatant caster)
		{
			if ( !tryCast( "Scurry", "UseAbility", battle, caster ) )
				return;

			battle.ClearStatusEffectFromEnemy( StatusEffect.Type.Fast );
			new SFX(33);
			new Halter();
			new MethodCall(() =>
			{
				StatusEffect haste = new StatusEffect( "Scurry", true, StatusEffect.Type.Fast, Element.None, Game.RNG.Next(3, 5) );
				haste.Buff.SPD = 99;
				battle.ApplyStatusEffectToEnemy( haste );
			});
			line("ScurryUse");
			play();
		}

		public static void UseSleep1(Battle battle, Combatant caster)
		{
			if ( !tryCast( "Sleep1", "UseMagic", battle, caster, Get("Sleep1").Cost ) )
				return;

			Game.Flash(7, 7, 3, 0.5f);
			Sound.Play(21);
			// The sleep roll only happens for an enemy caster. Next(100) <= 50 gives 51% and Sleep
			// lasts 2 turns. Any other caster gets the SleepAlreadyAsleep line.
			if ( !battle.PlayerHasEffectType(StatusEffect.Type.Sleep) && caster is Enemy )
			{
				if (Game.RNG.Next(100) <= 50)
				{
					battle.Readout.Queue(Game.String("SleepWorked", "Magic"));
					battle.ApplyStatusEffectToPlayer( new StatusEffect("Sleep", false, StatusEffect.Type.Sleep, Element.None, 2) );
				}
				else
					battle.Readout.Queue(Game.String("SleepDidntWork", "Magic"));
			}
			else
				battle.Readout.Queue(Game.String("SleepAlreadyAsleep", "Magic"));
		}

		public static void UseSleep2(Battle battle, Combatant caster)
		{
			if ( !tryCast( "Sleep2", "UseMagic", battle, caster ) )
				return;

			Game.Flash(7, 7, 3, 0.5f);
			Sound.Play(21);
			if ( !battle.PlayerHasEffectType(StatusEffect.Type.Sleep) && caster is Enemy )
			{
				// Next(100) <= 90 gives 91%, and Sleep lasts 3 turns.
				if (Game.RNG.Next(100) <= 90)
				{
					battle.Readout.Queue(Game.String("SleepWorked", "Magic"));
					battle.ApplyStatusEffectToPlayer( new StatusEffect("Sleep", false, StatusEffect.Type.Sleep, Element.None, 3) );
				}
				else
					battle.Readout.Queue(Game.String("SleepDidntWork", "Magic"));
			}
			else
				battle.Readout.Queue(Game.String("SleepAlreadyAsleep", "Magic"));
		}

		public static void UseSteal(Battle battle, Combatant caster)
		{
			if ( !tryCast( "Steal", "UseAbility", battle, caster, Get("Steal").Cost ) )
				return;

			if ( Party.Loot > 0 )
			{
				Sound.Play(41);
				// Next(1, bound) yields 1 to bound - 1, where the bound is at least 10. For
				// example, Loot 200 gives a bound of 40, so 1 to 39. With Loot 3 the draw of 1 to
				// 9 is capped at 3.
				int howMuch = Game.RNG.Next(1, Mather.LargestOf(10, Party.Loot / 5));
				if ( howMuch < 1 )
					howMuch = 1;
				else if ( howMuch > Party.Loot )
					howMuch = Party.Loot;
				Party.Loot -= howMuch;
				battle.Readout.Queue(Game.String("StealWork", "Magic").Replace("$NAME$", caster.Name).Replace("$AMOUNT$", howMuch.ToString()));
			}
			else
				battle.Readout.Queue(Game.String("StealDidntWork", "Magic"));
		}

		public static void UseScan(Battle battle, Combatant caster)
		{
			if ( !tryCast( "Scan", "UseAbility", battle, caster, Get("Scan").Cost ) )
				return;

			Sound.Play(36);
			battle.Readout.Queue(Game.String("ScanUse", "Magic"));
			foreach ( Enemy enemy in battle.EnemyParty )
				enemy.Stats.STR += Game.RNG.Next(enemy.STR / 4, enemy.STR / 2 + 1);
		}

		public static void UseReboot(Battle battle, Combatant caster)
		{
			new SFX(44);
			line("Reboot100", "$NAME$", caster.Name);
			// Undoes UseOverload: CON is set to 255 and the Physical strength is added back when
			// missing.
			caster.Stats.CON = 255;
			if ( !caster.Strengths.Contains(Element.Physical) )
				caster.Strengths.Add(Element.Physical);
			play();
		}

		public static void UseRepair(Battle battle, Combatant caster)
		{
			if ( !tryCast( "Repair", "UseAbility", battle, caster ) )
				return;

			Sound.Play(Sound.Heal);
			string output = string.Empty;
			foreach (Enemy enemy in battle.EnemyParty)
				if ( !enemy.IsDefeated )
				{
					// Next(300, 1000) heals 300 to 999 per living enemy, capped at missing HP. HP
					// changes before the lines are queued.
					int heal = Game.RNG.Next(300, 1000);
					if ( enemy.HP + heal > enemy.MaxHP )
						heal = enemy.MaxHP - enemy.HP;
					enemy.HP += heal;
					if ( heal > 0 )
						output = output + "\n" + Game.String("FirstAidUse", "Magic").Replace("$NAME$", enemy.Name).Replace("$AMOUNT$", heal.ToString());
					else
						output = output + "\n" + Game.String("FirstAidNoNeed", "Magic").Replace("$NAME$", enemy.Name);
				}
			output = output.TrimStart('\n');
			new Line(" " + output);
			play();
		}
		
		public static void UseRepairSelf(Battle battle, Combatant caster)
		{
			// The refill happens at once, before the queued lines are shown.
			if ( caster.HP < caster.MaxHP )
				caster.HP = caster.MaxHP;
			new SFX(36);
			line("RepairSelfUse10", "$NAME$", caster.Name);
			new SFX(Sound.Heal);
			line("RepairSelfUse20", "$NAME$", caster.Name);
			play();
		}

		public static void UseGoInvisible(Battle battle, Combatant caster)
		{
			if ( !tryCast( "GoInvisible", "UseAbility", battle, caster ) )
				return;

			// The visibility change is deferred to the step. An already invisible caster gets the
			// GoInvisibleNoUse line.
			if ( !caster.IsInvisible )
			{
				new SFX(16);
				new MethodCall(() => { caster.IsInvisible = true; });
				line("GoInvisibleUse", "$NAME$", caster.Name);
			}
			else
				line("GoInvisibleNoUse", "$NAME$", caster.Name);

			play();
		}

		public static void UseSoulBreak(Battle battle, Combatant caster)
		{
			if ( !tryCast( "SoulBreak", "UseAbility", battle, caster ) )
				return;

			new SFX(23);
			new Halter();
			new SFX(61);
			line("SoulBreakUse");
			// For each party member wearing the SoulGem in Accessory1, the accessory goes to
			// Party.Inventory and the slot is reassigned to Item.None.
			foreach ( Character member in Party.Members )
				if ( member != null && member.Accessory1.Item == Item.Find("SoulGem") )
				{
					Party.Inventory.Add(member.Accessory1);
					member.Accessory1.Assign(Item.None);
				}
			play();
		}

		public static void UseSuppress(Battle battle, Combatant caster)
		{
			new SFX(13);
			line("SuppressUse", "$NAME$", caster.Name);
			int which = 0;
			// At numeric difficulty -1 or higher Next(4) also allows case 3, which pins item use.
			// Each pin lasts Next(2, 4), which is 2 or 3 turns.
			if ( (int)Game.Difficulty >= -1 )
				which = Game.RNG.Next(4);
			else
				which = Game.RNG.Next(3);
			switch ( which )
			{
				case 0:
					new MethodCall(() => { battle.ApplyStatusEffectToPlayer( new StatusEffect("Pinned", false, StatusEffect.Type.PinnedAttack, Element.None, Game.RNG.Next(2,4)) ); });
					line("SuppressAttack");
					break;
				case 1:
					new MethodCall(() => { battle.ApplyStatusEffectToPlayer( new StatusEffect("Pinned", false, StatusEffect.Type.PinnedDefend, Element.None, Game.RNG.Next(2,4)) ); });
					line("SuppressDefend");
					break;
				case 2:
					new MethodCall(() => { battle.ApplyStatusEffectToPlayer( new StatusEffect("Pinned", false, StatusEffect.Type.PinnedMagic, Element.None, Game.RNG.Next(2,4)) ); });
					line("SuppressMagic");
					break;
				case 3:
					new MethodCall(() => { battle.ApplyStatusEffectToPlayer( new StatusEffect("Pinned", false, StatusEffect.Type.PinnedItems, Element.None, Game.RNG.Next(2,4)) ); });
					line("SuppressItem");
					break;
			}
			play();
		}

		public static void UseTalk1(Battle battle, Combatant caster)
		{
			// A negative numeric difficulty starts the counter at 4, so the first MercHeal shows
			// the case-4 line and skips the first two.
			if ( (int)Game.Difficulty < 0 )
				NorthBossHealsLeft = 4;
			else	
				NorthBossHealsLeft = 6;
			line("Line100");
			line("Line110");
			line("Line120");
			play();
		}

		public static void LoseProtection(Battle battle, Combatant caster)
		{
			line("LoseProtection");
			// Sets CON to 60 and removes four immunities from the caster at once.
			caster.Stats.CON = 60;
			caster.Immunities.Remove(Element.AntiHuman);
			caster.Immunities.Remove(Element.None);
			caster.Immunities.Remove(Element.Physical);
			caster.Immunities.Remove(Element.Piercing);
			play();
		}

		public static void UseCPU_Attack(Battle battle, Combatant caster)
		{
			if ( !tryCast( "CPU_Attack", "UseProgram", battle, caster ) )
				return;

			new Halter();
			new SFX(4);
			// The step sets every living party member to 1 HP.
			new MethodCall(() =>
			{
				Game.Shake(7, 0.5f);
				foreach ( Character member in Party.Members )
					if ( member != null && !member.IsDefeated )
						member.HP = 1;
			});
			line("CPU_AttackUse");
			play();
		}

		public static void UseCPU_Heal(Battle battle, Combatant caster)
		{
			if ( !tryCast( "CPU_Heal", "UseProgram", battle, caster ) )
				return;
			
			new Halter();
			new SFX(20);
			new MethodCall(() =>
			{
				// Adds a third of MaxHP to each other living enemy, capped at MaxHP. The caster
				// itself is skipped.
				foreach ( Enemy enemy in battle.EnemyParty )
					if ( !enemy.IsDefeated && enemy != caster )
					{
						enemy.HP += enemy.MaxHP / 3;
						if ( enemy.HP > enemy.MaxHP )
							enemy.HP = enemy.MaxHP;
					}
			});
			line("CPU_HealUse");
			play();
		}

		public static void UseCPU_Defense(Battle battle, Combatant caster)
		{
			if ( !tryCast( "CPU_Defense", "UseProgram", battle, caster ) )
				return;

			new Halter();
			new SFX(29);
			new MethodCall(() =>
			{
				// Clears the enemy side's debuffs, then adds Fury, a defense effect and Fast for
				// 10 turns, each only if that type is missing. The boosts follow the difficulty
				// table. The defense effect is AntiMagic unless the numeric difficulty is -1 or
				// below, when it is Barrier.
				battle.ClearDebuffsFromEnemy();
				int attackUp = 0;
				int defendUp = 0;
				switch ( Game.Difficulty )
				{
					case Difficulty.Beginner:	attackUp = 10;	defendUp = 5;		break;
					case Difficulty.Easy:		attackUp = 25;	defendUp = 15;		break;
					case Difficulty.Moderate:	attackUp = 33;	defendUp = 25;		break;
					case Difficulty.Hard:		attackUp = 50;	defendUp = 50;		break;
					case Difficulty.VeryHard:	attackUp = 75;	defendUp = 100;		break;
				}
				if ( !battle.EnemyHasEffectType(StatusEffect.Type.Fury) )
				{
					StatusEffect fury = new StatusEffect( "STRup", true, StatusEffect.Type.Fury, Element.None, 10 );
					fury.Buff.STR = attackUp;
					battle.ApplyStatusEffectToEnemy( fury );
				}
				if ( !battle.EnemyHasEffectType(StatusEffect.Type.Barrier) && !battle.EnemyHasEffectType(StatusEffect.Type.AntiMagic) )
				{
					StatusEffect barrier = new StatusEffect( "CONup", true, StatusEffect.Type.AntiMagic, Element.None, 10 );
					if ( (int)Game.Difficulty <= -1 )
						barrier = new StatusEffect( "CONup", true, StatusEffect.Type.Barrier, Element.None, 10 );
					barrier.Buff.CON = defendUp;
					battle.ApplyStatusEffectToEnemy( barrier );
				}
				if ( !battle.EnemyHasEffectType(StatusEffect.Type.Fast) )
				{
					StatusEffect fast = new StatusEffect( "SPDup", true, StatusEffect.Type.Fast, Element.None, 10 );
					fast.Buff.SPD = 50;
					battle.ApplyStatusEffectToEnemy( fast );
				}
			});
			line("CPU_DefenseUse");
			play();
		}

		public static void UseCPU_Inflict(Battle battle, Combatant caster)
		{
			// A FinalB caster charges and announces through the "OmnisInflict" handle. Other
			// casters go through "CPU_Inflict".
			if ( (caster is Enemy) && ((Enemy)caster).Type == EnemyType.FinalB )
			{
				if ( !tryCast( "OmnisInflict", "UseAbility", battle, caster ) )
					return;
			}
			else if ( !tryCast( "CPU_Inflict", "UseProgram", battle, caster ) )
				return;

			new Halter();
			new SFX(21);
			new MethodCall(() =>
			{
				// At numeric difficulty 0 or higher, a non-FinalB caster clears every player buff.
				// Otherwise only Regain is removed.
				if ( (int)Game.Difficulty >= 0 && ((Enemy)caster).Type != EnemyType.FinalB )
					battle.ClearBuffsFromPlayer();
				else
					battle.ClearStatusEffectFromPlayer(StatusEffect.Type.Regain);
				// Mute lasts 3 turns, or byte.MaxValue (255) at numeric difficulty 2 or more.
				// Poison lasts 8 turns, or 255 from difficulty 1. Each is added only if the player
				// side does not already have it.
				if ( !battle.PlayerHasEffectType(StatusEffect.Type.Mute) )
				{
					StatusEffect mute = new StatusEffect( "Mute", false, StatusEffect.Type.Mute, Element.Mute, 3 );
					if ( (int)Game.Difficulty >= 2 )
						mute.Duration = byte.MaxValue;
					battle.ApplyStatusEffectToPlayer( mute );
				}
				if ( !battle.PlayerHasEffectType(StatusEffect.Type.Poison) )
				{
					StatusEffect poison = new StatusEffect( "Poison", false, StatusEffect.Type.Poison, Element.Poison, 8 );
					if ( (int)Game.Difficulty >= 1 )
						poison.Duration = byte.MaxValue;
					battle.ApplyStatusEffectToPlayer( poison );
				}
				// MaxHPup is cleared unconditionally. MaxHPdown is added only at difficulty 0 or
				// more: -100 for 8 turns, or -200 for 255 turns at difficulty 1 and above.
				battle.ClearStatusEffectFromPlayer( StatusEffect.Type.MaxHPup );
				if ( !battle.PlayerHasEffectType(StatusEffect.Type.MaxHPdown) && (int)Game.Difficulty >= 0 )
				{
					StatusEffect maxHP = new StatusEffect( "HPdown", false, StatusEffect.Type.MaxHPdown, Element.Ailment, 8 );
					maxHP.Buff.MaxHP = -100;
					if ( (int)Game.Difficulty >= 1 )
					{
						maxHP.Duration = byte.MaxValue;
						maxHP.Buff.MaxHP *= 2;
					}
					battle.ApplyStatusEffectToPlayer( maxHP );
				}
			});
			line("CPU_InflictUse");
			play();
		}

		public static void UseOmnisCannon(Battle battle, Combatant caster)
		{
			if ( !tryCast( "OmnisCannon", "UseAbility", battle, caster ) )
				return;

			new SFX(37);
			new Halter();
			new SFX(28);
			new MethodCall(() =>
			{
				// The step sets every living member to 1 HP. If more than one was alive, one of
				// them is picked at random and killed unless immune to Death. A lone survivor
				// keeps 1 HP.
				Game.Shake(50, 1.0f);
				Game.Flash(8, 1, 1, 1.0f);
				List<Character> targets = new List<Character>(8);
				foreach ( Character member in Party.Members )
					if ( member != null && !member.IsDefeated )
					{
						member.HP = 1;
						targets.Add(member);
					}
				if ( targets.Count > 1 )
				{
					Character victim = targets[Game.RNG.Next(targets.Count)];
					if ( !victim.Immunities.Contains(Element.Death) )
					{
						victim.HP = 0;
						victim.IsDefeated = true;
						--battle.PartyMembersLeft;
						++Game.Records.Deaths;
					}
					else
						victim.HP = 1;
				}
			});
			line("OmnisCannonUse");
			play();
		}

		public static void UseOmnisNullify(Battle battle, Combatant caster)
		{
			if ( !tryCast( "OmnisNullify", "UseAbility", battle, caster ) )
				return;

			Game.Flash(7, 7, 3, 0.5f);
			new SFX(11);
			new Halter();
			new SFX(44);
			// Two queued steps, each with its own line: the enemy side's debuffs are cleared, then
			// the player side's buffs.
			new MethodCall(() =>
			{
				battle.ClearDebuffsFromEnemy();
			});
			line("OmnisNullifyUse10");
			new SFX(21);
			new MethodCall(() =>
			{
				battle.ClearBuffsFromPlayer();
			});
			line("OmnisNullifyUse20");
			play();
		}

		public static void UseOmnisChange(Battle battle, Combatant caster)
		{
			// Weaknesses are cleared now and replaced by one element picked by Next(6), covering
			// cases 0 to 5.
			caster.Weaknesses.Clear();
			new SFX(44);
			line("OmnisChangeUse");
			switch ( Game.RNG.Next(6) )
			{
				case 0:		line("OmnisChangeFire");		caster.Weaknesses.Add(Element.Fire);			break;
				case 1:		line("OmnisChangeWater");		caster.Weaknesses.Add(Element.Water);			break;
				case 2:		line("OmnisChangeIce");			caster.Weaknesses.Add(Element.Ice);				break;
				case 3:		line("OmnisChangeLightning");	caster.Weaknesses.Add(Element.Lightning);		break;
				case 4:		line("OmnisChangeWind");		caster.Weaknesses.Add(Element.Wind);			break;
				case 5:		line("OmnisChangeEarth");		caster.Weaknesses.Add(Element.Earth);			break;
			}
			play();
		}

		public static void UseOmnisBarrier(Battle battle, Combatant caster)
		{
			Game.Flash(2, 1, 4, 0.5f);
			new SFX(56);
			new MethodCall(() =>
			{
				// The check runs when the step does. AntiMagic lasting 20 turns is added only if
				// the enemy side lacks it.
				if ( !battle.EnemyHasEffectType(StatusEffect.Type.AntiMagic) )
					battle.ApplyStatusEffectToEnemy( new StatusEffect("OmnisBarrier", true, StatusEffect.Type.AntiMagic, Element.None, 20) );
			});
			line("OmnisBarrierUse10");
			play();
		}

		public static void UseOmnisHeal(Battle battle, Combatant caster)
		{
			new SFX(Sound.Heal);
			line("OmnisHealUse10");
			// The heal range depends on difficulty, for example 200 to 499 on Moderate. HP is
			// capped at MaxHP, but the line reports the rolled amount.
			int heal = 0;
			switch ( Game.Difficulty )
			{
				case Difficulty.Beginner:	heal = Game.RNG.Next(50,  200);		break;
				case Difficulty.Easy:		heal = Game.RNG.Next(100, 250);		break;
				case Difficulty.Moderate:	heal = Game.RNG.Next(200, 500);		break;
				case Difficulty.Hard:		heal = Game.RNG.Next(300, 500);		break;
				case Difficulty.VeryHard:	heal = Game.RNG.Next(400, 600);		break;
			}
			caster.HP += heal;
			if ( caster.HP > caster.MaxHP )
				caster.HP = caster.MaxHP;
			line("OmnisHealUse20", "$AMOUNT$", heal.ToString());
			play();
		}

		/// <summary>
		/// Each use first resets STR, CON, SPD and NoDefend to the baseline. Above a third of MaxHP
		/// it keeps or rotates a tactic; at or below, it switches to survive mode. For example,
		/// MaxHP 900 gives a threshold of 300, so HP 300 already triggers survive.
		/// </summary>
		public static void UseOmnisTactics(Battle battle, Combatant caster)
		{
			line("OmnisTacticsUse");

			// Default settings
			caster.Stats.STR = 100;
			caster.Stats.CON = 30;
			caster.Stats.SPD = 55;
			battle.NoDefend = false;

			if ( caster.HP > ( caster.MaxHP / 3 ) )
			{
				// Choose random tactic, or continue the current tactic
				if ( OmnisTactics == 0 )
					OmnisTactics = Game.RNG.Next(3) + 1;
				else if ( Game.RNG.Next(2) == 0 )
					OmnisTactics = Mather.Wrap(OmnisTactics + 1, 1, 4);
				else
					OmnisTactics = Mather.Wrap(OmnisTactics - 1, 1, 4);

				switch ( OmnisTactics )
				{
					case 1:	// Attack
						line("OmnisTacticsAttack");
						caster.Stats.STR = 200;
						battle.NoDefend = true;
						break;
					case 2:	// Defend
						line("OmnisTacticsDefend");
						caster.Stats.STR = 50;
						caster.Stats.CON = 255;
						break;
					case 3:	// Evade
						line("OmnisTacticsEvade");
						caster.Stats.SPD = 255;
						break;
				}
			}
			else // Survive
			{
				line("OmnisTacticsSurvive");
				battle.NoDefend = true;
				OmnisTactics = 9;
				caster.Stats.STR = 150;
				caster.Stats.CON = 10;
				caster.Stats.SPD = 70;
			}
			play();
		}

		public static void UseOmnisCast(Battle battle, Combatant caster)
		{
			// The tier 3 spell runs with a new FinalB enemy as caster. Cost and strength therefore
			// come from that new object, not from the caller.
			Enemy finalSuit = new Enemy(EnemyType.FinalB, true);
			// Next(8) returns 0 to 7, each with a case here, so the default branch is not reached.
			switch ( Game.RNG.Next(8) )
			{
				default:	return;
				case 0:		UseLight3	(battle, finalSuit);	break;
				case 1:		UseDark3	(battle, finalSuit);	break;
				case 2:		UseFire3	(battle, finalSuit);	break;
				case 3:		UseWater3	(battle, finalSuit);	break;
				case 4:		UseIce3		(battle, finalSuit);	break;
				case 5:		UseWind3	(battle, finalSuit);	break;
				case 6:		UseEarth3	(battle, finalSuit);	break;
				case 7:		UseLightning3(battle, finalSuit);	break;
			}
		}

		public static void UseOmnisUltima(Battle battle, Combatant caster)
		{
			if ( !tryCast( "OmnisUltima", "UseInvoke", battle, caster ) )
				return;

			Sound.Play(26);
			new Halter();
			new SFX(4);
			new MethodCall(() =>
			{
				battle.Readout.LogBreak();
				// At numeric difficulty -1 or higher, the player's buffs are cleared before the
				// damage. Potency and maximum follow the difficulty table: 200 to 300 on Beginner
				// and 450 to 650 on VeryHard.
				if ( (int)Game.Difficulty >= -1 )
				{
					battle.Readout.Queue(Game.String("OmnisUltimaUse", "Magic"));
					battle.ClearBuffsFromPlayer();
				}
				Game.Shake(100, 1.0f);
				Game.Flash(7, 7, 3, 1.0f);
				foreach ( Character member in Party.Members )
					if ( member != null && !member.IsDefeated )
					{
						int damage = 0;
						switch ( Game.Difficulty )
						{
							case Difficulty.Beginner:	damage = battle.CalculateDamage(member, 200,   300, Element.None, true);	break;
							case Difficulty.Easy:
							case Difficulty.Moderate:
							case Difficulty.Hard:		damage = battle.CalculateDamage(member, 350,   450, Element.None, true);	break;
							case Difficulty.VeryHard:	damage = battle.CalculateDamage(member, 450,   650, Element.None, true);	break;
						}
						battle.DealDamage(caster, member, damage, Element.None);
					}
			});
			play();
		}

	#endregion
	#region Guards

		/// <summary>
		/// Looks up the cost by handle, so the handle must be registered or Get returns null and
		/// .Cost throws.
		/// </summary>
		private static bool tryCast(string handle, string message, Battle battle, Combatant caster)
		{
			return tryCast(handle, message, battle, caster, Get(handle).Cost);
		}

		/// <summary>
		/// Character.None casts for free under the party leader's name. For others, the cost is
		/// floor(MaxHP × cost), at least 1 when cost &gt; 0. It is halved by HalfCast on the
		/// caster's side and again by a CheapMagic Accessory1. An enemy caster pays half on Hard
		/// and nothing on VeryHard. For example, MaxHP 250 at 0.15 gives 37, then 18 with HalfCast,
		/// then 9 with CheapMagic.
		/// </summary>
		private static bool tryCast(string handle, string message, Battle battle, Combatant caster, float cost)
		{
			if ( caster == Character.None )
			{
				battle.Readout.LogBreak();
				battle.Readout.Queue(Game.String(message, "Magic").Replace("$NAME$", Party.Leader.Name).Replace("$SPELL$", Game.String(handle, "Magic")));
				return true;
			}
			battle.Readout.LogBreak();
			battle.Readout.Queue(Game.String(message, "Magic").Replace("$NAME$", caster.Name).Replace("$SPELL$", Game.String(handle, "Magic")));
			int lostHP = (int)Math.Floor(caster.MaxHP * cost);
			if ( lostHP < 1 && cost > 0 )
				lostHP = 1;
			// Integer halving can take a cost of 1 down to 0. The casting check below then passes
			// and no HP is taken.
			if ( ((caster is Enemy) && battle.EnemyHasEffectType(StatusEffect.Type.HalfCast)) || ((caster is Character) && battle.PlayerHasEffectType(StatusEffect.Type.HalfCast)) )
				lostHP /= 2;
			if ( caster is Character && ((Character)caster).Accessory1.Item == Item.Find("CheapMagic") )
				lostHP /= 2;
			if ( caster is Enemy )
			{
				if ( Game.Difficulty == Difficulty.Hard )
				{
					lostHP /= 2;
					if ( lostHP < 1 && cost > 0 )
						lostHP = 1;
				}
				else if ( Game.Difficulty == Difficulty.VeryHard )
					lostHP = 0;
			}
			// The test is <=, so a cast that would leave the caster at exactly 0 HP is refused.
			// For example, HP 37 against a 37 cost fails. A character with an AlwaysCast item in
			// Party.Inventory casts anyway and is left at 1 HP.
			if ( caster.HP <= lostHP && cost > 0 )
			{
				if ( caster is Character && Party.Inventory.Contains(Item.Find("AlwaysCast")) )
				{
					caster.HP = 1;
					return true;
				}
				else
				{
					Sound.Play(56);
					battle.Readout.Queue(Game.String("CantCast", "Magic"));
					return false;
				}
			}
			else
			{
				if ( cost > 0 )
					caster.HP -= lostHP;
				return true;
			}
		}

		/// <summary>
		/// Looks up the cost by handle, like the tryCast overload.
		/// </summary>
		private static bool tryStatEffect(string handle, string message, Battle battle, Combatant caster, bool self, StatusEffect.Type effect)
		{
			return tryStatEffect(handle, message, battle, caster, self, effect, Get(handle).Cost);
		}

		private static bool tryStatEffect(string handle, string message, Battle battle, Combatant caster, bool self, StatusEffect.Type effect, float cost)
		{
			// Chooses the side that will receive the effect. That is the player side when a
			// character casts on itself or an enemy casts on its foes; otherwise it is the enemy
			// side. On the player side, an existing AntiMagic also blocks a new Barrier. A blocked
			// cast prints the failure without charging HP.
			if ( (caster  is Character && self) || (caster is Enemy && !self) )
			{
				if ( battle.PlayerHasEffectType(effect) || ( effect == StatusEffect.Type.Barrier && battle.PlayerHasEffectType(StatusEffect.Type.AntiMagic) ) )
				{
					failCastEffect(handle, message, battle, caster);
					return false;
				}
			}
			else if ( battle.EnemyHasEffectType(effect) )
			{
				failCastEffect(handle, message, battle, caster);
				return false;
			}
			return tryCast(handle, message, battle, caster, cost);
		}

		/// <summary>
		/// Prints the cast line and the EffectFail line without touching the caster's HP.
		/// </summary>
		private static void failCastEffect(string handle, string message, Battle battle, Combatant caster)
		{
			battle.Readout.LogBreak();
			battle.Readout.Queue(Game.String(message, "Magic").Replace("$NAME$", caster.Name).Replace("$SPELL$", Game.String(handle, "Magic")));
			battle.Readout.Queue(Game.String("EffectFail", "Magic"));
		}

		/// <summary>
		/// A character caster, including Character.None when it is a Character, gets the battle's
		/// enemy array as is, defeated enemies included. Other casters get a new array of the
		/// non-null party members. Callers filter out defeated targets where needed.
		/// </summary>
		private static Combatant[] getOffensiveTargets(Battle battle, Combatant caster)
		{
			if (caster is Character)
				return battle.EnemyParty;
			List<Combatant> group = new List<Combatant>(Party.Members.Length);
			foreach (Character member in Party.Members)
				if (member != null)
					group.Add(member);
			return group.ToArray();
		}

		/// <summary>
		/// Mirror of getOffensiveTargets: a character caster gets the non-null party members, and
		/// others get the battle's enemy array.
		/// </summary>
		private static Combatant[] getDefensiveTargets(Battle battle, Combatant caster)
		{
			if (caster is Character)
			{
				List<Combatant> group = new List<Combatant>(Party.Members.Length);
				foreach (Character member in Party.Members)
					if (member != null)
						group.Add(member);
				return group.ToArray();
			}
			return battle.EnemyParty;
		}

		/// <summary>
		/// Charges the cost, plays the sound and flash, then deals damage at once with no queued
		/// steps or play(). The shake is size 5 for power level 4, size 1 for other enemy casters,
		/// and none for a character below tier 4.
		/// </summary>
		private static void elementalAttack(Battle battle, Combatant caster, string spell, int powerLevel, int sound, Element element, int red, int green, int blue)
		{
			if ( !tryCast( spell, "UseMagic", battle, caster, Get(spell).Cost ) )
				return;

			Sound.Play(sound);
			Game.Flash(red, green, blue, 0.5f);
			if ( powerLevel == 4 )
				Game.Shake(5, 0.5f);
			else if ( caster is Enemy )
				Game.Shake(1, 0.5f);
			// Force is the caster's STR, or the party leader's STR for Character.None. A character
			// wearing an accessory whose AttackElement matches the element gets +50%, so STR 40
			// becomes 60.
			int force = caster.STR;
			if ( caster == Character.None )
				force = Party.Leader.STR;
			if ( caster != Character.None && caster is Character && (((Character)caster).Accessory1.Item.AttackElement == element || ((Character)caster).Accessory2.Item.AttackElement == element) )
				force += force / 2;
			
			int potency = 0;
			int maximum = 0;
			switch ( powerLevel )
			{
				// Worked example with force 40: tier 1 gives potency 44 and maximum 62, tier 2
				// gives 60 and 93, tier 3 gives 80 and 120, and tier 4 gives 160 and 200. Any
				// other tier leaves both at 0.
				case 1:	potency = force + force / 10;			maximum = force + force / 2 + 2;		break;
				case 2:	potency = force + force / 2;			maximum = force * 2 + force / 3;		break;
				case 3:	potency = force * 2;					maximum = force * 3;					break;
				case 4:	potency = force * 4;					maximum = force * 5;					break;
			}

			// Each non-null target that is not defeated takes CalculateDamage for the tier's
			// potency and maximum. Every target uses the same potency and maximum.
			foreach (Combatant target in getOffensiveTargets(battle, caster))
				if (target != null && !target.IsDefeated)
				{
					int damage = battle.CalculateDamage(target, potency, maximum, element, true);
					battle.DealDamage(caster, target, damage, element);
				}
		}

		/// <summary>
		/// Returns false without effect when tryStatEffect blocks or the cost cannot be paid.
		/// Duration comes from Next with an exclusive upper bound: tier 1 gives 3 to 6, tier 2
		/// gives 4 to 8, tier 3 gives 7 to 11, and tier 4 gives 255. Character.None gets 6 to 9 at
		/// any tier. An unlisted tier leaves 0.
		/// </summary>
		private static bool statusEffectSpell(Battle battle, Combatant caster, bool self, string spell, string useMessage, string successMessage, bool isGood, string effectName, StatusEffect.Type effectType, StatusEffect.Type? effectRemove, Stats buff, int powerLevel, int sound, Element element, int red, int green, int blue)
		{
			if (tryStatEffect(spell, useMessage, battle, caster, self, effectType, Get(spell).Cost))
			{
				Game.Flash(red, green, blue, 0.5f);
				Sound.Play(sound);

				int duration = 0;
				if ( caster == Character.None )
					duration = Game.RNG.Next(6, 10);
				else
					switch ( powerLevel )
					{
						case 1:		duration = Game.RNG.Next(3, 07);	break;
						case 2:		duration = Game.RNG.Next(4, 09);	break;
						case 3:		duration = Game.RNG.Next(7, 12);	break;
						case 4:		duration = byte.MaxValue;			break;
					}

				battle.Readout.Queue(Game.String(successMessage, "Magic"));
				StatusEffect effect = new StatusEffect(effectName, isGood, effectType, element, duration);
				effect.Buff = buff;

				// Uses the same side choice as tryStatEffect. On the player side an existing
				// Barrier is cleared first, so a new one replaces it. The opposite effect, when
				// given, is cleared after the new one is applied.
				if ( (caster is Character && self) || (caster is Enemy && !self) )
				{
					if ( effectType == StatusEffect.Type.Barrier )
						battle.ClearStatusEffectFromPlayer(StatusEffect.Type.Barrier);
					battle.ApplyStatusEffectToPlayer(effect);
					if (effectRemove != null)
						battle.ClearStatusEffectFromPlayer(effectRemove.Value);
				}
				else
				{
					battle.ApplyStatusEffectToEnemy(effect);
					if (effectRemove != null)
						battle.ClearStatusEffectFromEnemy(effectRemove.Value);
				}

				return true;
			}
			return false;
		}

		/// <summary>
		/// Creates a Line from the "Magic" text for the handle, with no replacements.
		/// </summary>
		private static void line(string handle)
		{
			new Line(Game.String(handle, "Magic"));
		}

		private static void line(string handle, params string[] replace)
		{
			// Replacements come as token/value pairs. For example, line("VisibleWork", "$NAME$",
			// name) swaps each $NAME$ for the name. An odd count throws ArgumentException before
			// any text is looked up.
			if (replace.Length % 2 == 1)
				throw new ArgumentException("You must provide the replacement strings in pairs.");
			string output = Game.String(handle, "Magic");
			for (int i = 0; i + 1 < replace.Length; i += 2)
				output = output.Replace(replace[i], replace[i + 1]);
			new Line(output);
		}
		
		/// <summary>
		/// Starts the script with whatever steps the calling routine has built since the last
		/// play().
		/// </summary>
		private static void play()
		{
			Script.Play();
		}

	#endregion
	#endregion
	#endregion
	}
}
