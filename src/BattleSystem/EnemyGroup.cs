/*
 * Builds a static table of fixed enemy rosters, grouped into numbered sets. Init allocates a
 * 128-slot array of lists and then calls the private helper make once per roster. Each make call
 * wraps its EnemyType arguments in a new EnemyGroup and appends it to the list at the given slot,
 * creating that list on first use. An EnemyGroup only holds its ordered EnemyType array, and
 * GroupSet is the shared state that readers index first by set number and then by position in the
 * list. Init must run before GroupSet is read, because the field is null until then; afterwards
 * only slots 0 through 93 hold lists.
 */
using System.Collections.Generic;

namespace CalveVan.BattleSystem
{
	/// <summary>
	/// Holds one ordered roster of enemy types; apart from the static table code below, an instance
	/// carries nothing but the array handed to its constructor.
	/// </summary>
	public class EnemyGroup
	{
		/// <summary>
		/// Entries keep the order of the arguments given to make or the constructor, so the same
		/// types in a different order form a different array. A type may repeat within one array.
		/// In the table built by Init, every group has between one and five entries.
		/// </summary>
		public EnemyType[] Enemies;


		/// <summary>
		/// Because the parameter is params, a call that lists separate EnemyType arguments receives
		/// a fresh array built at the call site, so every make call yields an independent array. A
		/// caller that passes an existing array instead hands over that very array. A call with no
		/// arguments yields an empty array.
		/// </summary>
		public EnemyGroup(params EnemyType[] enemies)
		{
			// The reference is stored as given, with no copy and no null or length check. Later
			// writes to the passed array show through Enemies, and an explicit null leaves Enemies
			// null.
			Enemies = enemies;
		}


			#region Init


		/// <summary>
		/// Outer index is a set number, and each inner list holds that set's groups in the order
		/// make added them. The field stays null until Init runs. Init replaces the whole array, so
		/// a second call rebuilds the table from empty rather than appending to it. References
		/// taken from the earlier array keep their old contents.
		/// </summary>
		public static List<EnemyGroup>[] GroupSet;
		
		
		/// <summary>
		/// Appends one group to set number set, with no range check. A value below 0 or above 127
		/// makes the array access throw IndexOutOfRangeException. A call made before Init has
		/// allocated GroupSet throws NullReferenceException. Init allocates the array first and
		/// only then calls this helper.
		/// </summary>
		private static void make(int set, params EnemyType[] enemies)
		{
			// Slots in a freshly allocated array start out null, so the first make call for a set
			// creates its list and later calls reuse it. A set that never receives a call stays
			// null rather than holding an empty list.
			if (GroupSet[set] == null)
				GroupSet[set] = new List<EnemyGroup>();
			// Add appends, so a group's list index equals its rank among the make calls for that
			// set. In set 3, for example, the second call adds Bushweed, Slime, Slime, Bushweed;
			// that group ends up at GroupSet[3][1] with Enemies.Length 4, and the set finishes
			// with Count 6.
			GroupSet[set].Add(new EnemyGroup(enemies));
		}

		/// <summary>
		/// Refills GroupSet from scratch with a fixed table. Sets run contiguously from 0 to 93 and
		/// each receives at least one group, so afterwards GroupSet[n] is a non-empty list for n
		/// from 0 to 93 and null for n from 94 to 127. Nothing here checks for duplicates or evens
		/// out set sizes; both occur below.
		/// </summary>
		public static void Init()
		{
			// The 128 slots exceed the 94 sets filled below, which leaves 34 null slots for any
			// caller that indexes past 93. Adding a set numbered above 127 needs this length
			// raised first, or make will throw.
			GroupSet = new List<EnemyGroup>[128];


			// [0] Intro
			make(0,	EnemyType.Bushweed);


			// [1] -
			make(1, EnemyType.Bushweed);
			// Set 1 ends up with three groups, so GroupSet[1].Count is 3. As here, a type may
			// appear more than once within a single group.
			make(1, EnemyType.Bushweed, EnemyType.Bushweed);
			make(1, EnemyType.Slime);


			// [2] 10
			make(2, EnemyType.Bushweed, EnemyType.Bushweed);
			// Only the first argument of make decides the set; the section comments are not read
			// by the code. A call copied under the wrong heading with a stale number would land
			// silently in another set. Set 2 has five groups, and this one sits at GroupSet[2][1].
			make(2, EnemyType.Bushweed, EnemyType.Bushweed, EnemyType.Bushweed);

			make(2, EnemyType.Slime);
			make(2, EnemyType.Slime, EnemyType.Slime);
			make(2, EnemyType.Slime, EnemyType.Bushweed);


			// [3] 20
			make(3, EnemyType.Bushweed, EnemyType.Bushweed, EnemyType.Bushweed);
			make(3, EnemyType.Bushweed, EnemyType.Slime, EnemyType.Slime, EnemyType.Bushweed);

			make(3, EnemyType.Slime, EnemyType.Slime);
			// This Slime, SlimeX, Slime roster is added again in each of sets 3 through 7. Every
			// call builds its own EnemyGroup and array, so editing one set's entry leaves the
			// copies in the other sets unchanged.
			make(3, EnemyType.Slime, EnemyType.SlimeX, EnemyType.Slime);

			make(3, EnemyType.WildRat);
			// This repeats the previous call exactly, so set 3 holds two separate but equal
			// WildRat groups. A selection that treats list entries equally would land on this
			// roster twice as often as on one listed only once.
			make(3, EnemyType.WildRat);


			// [4] 30
			make(4, EnemyType.Slime, EnemyType.WildRat, EnemyType.Bushweed);
			make(4, EnemyType.Bushweed, EnemyType.Slime, EnemyType.WildRat, EnemyType.Bushweed);

			// The first group in the table with five members, the largest size any group here
			// reaches.
			make(4, EnemyType.Bushweed, EnemyType.Bushweed, EnemyType.Bushweed, EnemyType.Bushweed, EnemyType.Bushweed);

			make(4, EnemyType.Slime, EnemyType.Slime, EnemyType.Slime);
			make(4, EnemyType.Slime, EnemyType.Slime, EnemyType.Slime, EnemyType.Slime);
			make(4, EnemyType.Slime, EnemyType.SlimeX, EnemyType.Slime);

			make(4, EnemyType.WildRat);
			make(4, EnemyType.WildRat, EnemyType.WildRat);
			// Set 4 finishes with nine groups, at indexes 0 through 8; this is the last of them.
			make(4, EnemyType.Bushweed, EnemyType.WildRat, EnemyType.WildRat, EnemyType.Bushweed);


			// [5] 40
			make(5, EnemyType.Slime, EnemyType.Slime, EnemyType.Slime);
			make(5, EnemyType.Slime, EnemyType.Slime, EnemyType.Slime, EnemyType.Slime);

			make(5, EnemyType.WildRat, EnemyType.WildRat, EnemyType.WildRat, EnemyType.WildRat);
			make(5, EnemyType.WildRat, EnemyType.WildRat);

			make(5, EnemyType.Slime, EnemyType.WildRat, EnemyType.WildRat, EnemyType.Slime);
			make(5, EnemyType.Slime, EnemyType.WildRat, EnemyType.WildRat, EnemyType.Slime, EnemyType.Bushweed);

			make(5, EnemyType.Brigand);
			make(5, EnemyType.Brigand, EnemyType.Brigand);

			// Set 5 also finishes with nine groups; this is the set's third copy, in sets 3 to 5,
			// of the Slime, SlimeX, Slime roster.
			make(5, EnemyType.Slime, EnemyType.SlimeX, EnemyType.Slime);


			// [6] 50
			make(6, EnemyType.Slime, EnemyType.Slime, EnemyType.Slime, EnemyType.Slime);

			make(6, EnemyType.WildRat, EnemyType.WildRat);
			make(6, EnemyType.Slime, EnemyType.WildRat, EnemyType.WildRat, EnemyType.Slime);

			make(6, EnemyType.Slime, EnemyType.Brigand, EnemyType.Slime);
			make(6, EnemyType.Brigand, EnemyType.WildRat);
			make(6, EnemyType.Brigand, EnemyType.Brigand);
			make(6, EnemyType.Brigand, EnemyType.Brigand, EnemyType.Brigand);

			// Same roster as an entry a few calls earlier in this set, so Slime, Brigand, Slime
			// sits at two positions in set 6 and is counted twice in its ten groups.
			make(6, EnemyType.Slime, EnemyType.Brigand, EnemyType.Slime);
			make(6, EnemyType.Slime, EnemyType.Brigand, EnemyType.Brigand, EnemyType.Slime);

			// Tenth and last group of set 6, so GroupSet[6].Count is 10. Set 7 below receives only
			// one make call, so its list always has Count 1.
			make(6, EnemyType.Slime, EnemyType.SlimeX, EnemyType.Slime);


			// [7] 60
			make(7, EnemyType.Slime, EnemyType.SlimeX, EnemyType.Slime);


			// [8] 70
			make(8, EnemyType.Slime);
			// Set 8 holds just two groups, each with a single enemy; index 0 is Slime and index 1
			// is this one.
			make(8, EnemyType.Wing);


			// [9] 80
			make(9, EnemyType.WildRat);
			make(9, EnemyType.Slime);
			make(9, EnemyType.Slime, EnemyType.Slime);
			make(9, EnemyType.Slime, EnemyType.Slime, EnemyType.Slime);
			make(9, EnemyType.Wing);
			make(9, EnemyType.Wing, EnemyType.Wing, EnemyType.Wing);
			make(9, EnemyType.Wing, EnemyType.Slime, EnemyType.Wing);


			// [10] 90
			make(10,EnemyType.Roach);
			make(10,EnemyType.Wing, EnemyType.WildRat, EnemyType.Wing);
			make(10,EnemyType.Slime, EnemyType.WildRat, EnemyType.Slime);
			make(10,EnemyType.Wing, EnemyType.SlimeX, EnemyType.Wing);
			make(10,EnemyType.SlimeX, EnemyType.SlimeX);


			// [11] 100
			make(11,EnemyType.Roach);
			make(11,EnemyType.Roach, EnemyType.Roach);
			make(11,EnemyType.Scout);
			// Four members, mirrored end to end; the array keeps exactly this order.
			make(11,EnemyType.Roach, EnemyType.WildRat, EnemyType.WildRat, EnemyType.Roach);
			make(11,EnemyType.Tomte);
			make(11,EnemyType.Tomte, EnemyType.Tomte);


			// [12] 110
			make(12,EnemyType.Tomte);
			// Repeats the call just above, giving set 12 two equal single-Tomte groups at indexes
			// 0 and 1.
			make(12,EnemyType.Tomte);
			make(12,EnemyType.Tomte, EnemyType.Tomte);
			make(12,EnemyType.Roach, EnemyType.Tomte, EnemyType.Roach);
			make(12,EnemyType.Wing, EnemyType.Roach);
			// A five-member group made of five different types, unlike the repeated-type groups
			// around it.
			make(12,EnemyType.Tomte, EnemyType.WildRat, EnemyType.SlimeX, EnemyType.Roach, EnemyType.Wing);
			make(12,EnemyType.Wing, EnemyType.WildRat, EnemyType.SlimeX, EnemyType.Wing);


			// [13] 120
			make(13,EnemyType.Scout);
			make(13,EnemyType.Scout, EnemyType.Scout);
			make(13,EnemyType.Roach, EnemyType.Scout, EnemyType.Roach);
			make(13,EnemyType.Roach, EnemyType.Tomte, EnemyType.Tomte, EnemyType.Roach);
			make(13,EnemyType.Roach, EnemyType.Tomte, EnemyType.Roach);
			make(13,EnemyType.WildRat, EnemyType.WildRat, EnemyType.WildRat, EnemyType.WildRat, EnemyType.WildRat);


			// [14] 130
			make(14,EnemyType.Scout, EnemyType.Scout);
			// Identical to a group in set 13, and the same roster is added once more in set 19;
			// each call still creates a distinct instance.
			make(14,EnemyType.Roach, EnemyType.Scout, EnemyType.Roach);
			make(14,EnemyType.Ooze);
			make(14,EnemyType.Roach, EnemyType.Ooze, EnemyType.Roach);
			// Matches a group already added to set 13, so sets 13 and 14 each hold their own copy
			// of it.
			make(14,EnemyType.Roach, EnemyType.Tomte, EnemyType.Tomte, EnemyType.Roach);
			make(14,EnemyType.Scout, EnemyType.Tomte);


			// [15] 140
			make(15,EnemyType.Wing, EnemyType.DreadWing, EnemyType.Wing);
			make(15,EnemyType.Recon, EnemyType.Recon);
			make(15,EnemyType.Scout, EnemyType.Scout, EnemyType.Scout);
			make(15,EnemyType.DreadWing);
			make(15,EnemyType.Probe);
			make(15,EnemyType.Probe, EnemyType.Probe);
			make(15,EnemyType.DreadWing, EnemyType.DreadWing);
			make(15,EnemyType.Tomte, EnemyType.DreadWing, EnemyType.Tomte);
			make(15,EnemyType.Ooze, EnemyType.Ooze, EnemyType.Ooze);
			make(15,EnemyType.Tomte, EnemyType.Ooze, EnemyType.Ooze, EnemyType.Tomte);
			make(15,EnemyType.Roach, EnemyType.Ooze, EnemyType.DreadWing, EnemyType.Roach);
			make(15,EnemyType.Roach, EnemyType.Ooze, EnemyType.DreadWing, EnemyType.Tomte);
			make(15,EnemyType.Scout, EnemyType.Ooze, EnemyType.Scout);
			// Last of the 14 groups in set 15, so valid list indexes for that set run from 0 to
			// 13.
			make(15,EnemyType.WyrmLarva);


			// [16] 150
			make(16,EnemyType.Probe, EnemyType.Probe, EnemyType.Probe);
			make(16,EnemyType.DreadWing, EnemyType.DreadWing, EnemyType.Probe, EnemyType.Probe);
			make(16,EnemyType.DreadWing, EnemyType.DreadWing, EnemyType.DreadWing);
			make(16,EnemyType.Tomte, EnemyType.DreadWing, EnemyType.DreadWing, EnemyType.DreadWing, EnemyType.Roach);
			make(16,EnemyType.Tomte, EnemyType.Tomte, EnemyType.Tomte, EnemyType.Tomte, EnemyType.Tomte);
			make(16,EnemyType.WyrmLarva);
			make(16,EnemyType.WyrmLarva, EnemyType.WyrmLarva);
			make(16,EnemyType.Ooze, EnemyType.WyrmLarva, EnemyType.Roach);
			make(16,EnemyType.Tomte, EnemyType.WyrmLarva, EnemyType.Tomte);
			// Closes set 16 at ten groups.
			make(16,EnemyType.Tomte, EnemyType.WyrmLarva, EnemyType.DreadWing);


			// [17] 160
			make(17,EnemyType.Ooze, EnemyType.Ooze, EnemyType.Ooze, EnemyType.Ooze, EnemyType.Ooze);
			make(17,EnemyType.DreadWing, EnemyType.DreadWing, EnemyType.DreadWing, EnemyType.DreadWing, EnemyType.DreadWing);
			make(17,EnemyType.DreadWing, EnemyType.DreadWing, EnemyType.WyrmLarva, EnemyType.DreadWing, EnemyType.DreadWing);
			make(17,EnemyType.Scout, EnemyType.Scout, EnemyType.Scout, EnemyType.Scout, EnemyType.Scout);
			make(17,EnemyType.Recon, EnemyType.Recon, EnemyType.Recon, EnemyType.Recon, EnemyType.Recon);
			make(17,EnemyType.Probe, EnemyType.Probe, EnemyType.Probe, EnemyType.Probe, EnemyType.Probe);
			make(17,EnemyType.Roach, EnemyType.Roach, EnemyType.Roach, EnemyType.Roach, EnemyType.Roach);
			// Set 17 has eight groups; all but this last one have five members.
			make(17,EnemyType.WyrmLarva, EnemyType.WyrmLarva, EnemyType.WyrmLarva);


			// [18] 170
			make(18,EnemyType.Ooze, EnemyType.Probe, EnemyType.Probe, EnemyType.Ooze);
			make(18,EnemyType.Probe, EnemyType.Probe, EnemyType.Recon, EnemyType.Recon);
			make(18,EnemyType.WyrmLarva, EnemyType.WyrmLarva, EnemyType.WyrmLarva);
			make(18,EnemyType.Tomte, EnemyType.WyrmLarva, EnemyType.WyrmLarva);
			make(18,EnemyType.DreadWing, EnemyType.WyrmLarva, EnemyType.WyrmLarva, EnemyType.Ooze);


			// [19] 180
			make(19,EnemyType.Probe);
			make(19,EnemyType.Wing, EnemyType.Roach, EnemyType.Wing);
			make(19,EnemyType.Wing, EnemyType.Ooze, EnemyType.Wing);
			make(19,EnemyType.Tomte, EnemyType.Wing, EnemyType.Tomte, EnemyType.Wing);
			make(19,EnemyType.Recon);
			// Set 19 repeats a roster from sets 13 and 14 here; duplicates across sets are
			// independent objects.
			make(19,EnemyType.Roach, EnemyType.Scout, EnemyType.Roach);


			// [20] 190
			make(20,EnemyType.Recon);
			make(20,EnemyType.Recon, EnemyType.Probe);
			make(20,EnemyType.Scout, EnemyType.Scout);
			make(20,EnemyType.Scout, EnemyType.Scout, EnemyType.Scout);
			make(20,EnemyType.Probe, EnemyType.Probe, EnemyType.Tomte);
			make(20,EnemyType.Ooze, EnemyType.Ooze);
			make(20,EnemyType.Scout, EnemyType.Ooze, EnemyType.Scout);
			// Single-member group; the same lone roster also appears in sets 15, 16 and 20.
			make(20,EnemyType.WyrmLarva);


			// [21] 200
			make(21,EnemyType.Probe, EnemyType.Probe, EnemyType.Recon);
			make(21,EnemyType.Recon, EnemyType.Recon, EnemyType.Recon);
			make(21,EnemyType.Scout, EnemyType.Scout, EnemyType.Scout, EnemyType.Scout);
			make(21,EnemyType.WyrmLarva, EnemyType.WyrmLarva);
			make(21,EnemyType.Ooze, EnemyType.Tomte, EnemyType.WyrmLarva);
			make(21,EnemyType.Tomte, EnemyType.Tomte, EnemyType.WyrmLarva, EnemyType.Tomte, EnemyType.Tomte);


			// [22] 210
			make(22,EnemyType.Bubble);
			make(22,EnemyType.Bubble, EnemyType.Bubble, EnemyType.Bubble);
			make(22,EnemyType.Probe, EnemyType.Recon, EnemyType.Probe);
			make(22,EnemyType.Fireweed);
			make(22,EnemyType.Tomte, EnemyType.WyrmLarva, EnemyType.WyrmLarva, EnemyType.WyrmLarva, EnemyType.Tomte);


			// [23] 220
			make(23,EnemyType.Bubble);
			make(23,EnemyType.Bubble, EnemyType.Bubble, EnemyType.Bubble);
			make(23,EnemyType.Ooze, EnemyType.OozeX, EnemyType.Ooze);


			// [24] 230
			make(24,EnemyType.Bubble, EnemyType.Bubble, EnemyType.Bubble);
			make(24,EnemyType.Skeleton);
			make(24,EnemyType.Ghost);
			// Identical to the last group of set 23; the two sets do not share an instance.
			make(24,EnemyType.Ooze, EnemyType.OozeX, EnemyType.Ooze);


			// [25] 240
			make(25,EnemyType.Bubble, EnemyType.OozeX, EnemyType.Bubble);
			make(25,EnemyType.Ghost, EnemyType.Skeleton);
			make(25,EnemyType.Skeleton, EnemyType.Skeleton);
			make(25,EnemyType.Ghost, EnemyType.OozeX);


			// [26] 250
			make(26,EnemyType.Ghost, EnemyType.Ghost);
			// Same roster as the first group of set 25.
			make(26,EnemyType.Bubble, EnemyType.OozeX, EnemyType.Bubble);
			make(26,EnemyType.Skeleton, EnemyType.Skeleton, EnemyType.Skeleton);
			make(26,EnemyType.Fireweed);
			make(26,EnemyType.Fireweed, EnemyType.Fireweed);


			// [27] 260
			make(27,EnemyType.Bubble, EnemyType.Skeleton, EnemyType.Ghost, EnemyType.Bubble);
			make(27,EnemyType.Bubble, EnemyType.Fireweed, EnemyType.Fireweed, EnemyType.Bubble);
			make(27,EnemyType.Fireweed, EnemyType.Fireweed, EnemyType.Fireweed);
			make(27,EnemyType.Fireweed, EnemyType.Ghost, EnemyType.Fireweed);
			make(27,EnemyType.Fireweed, EnemyType.Skeleton, EnemyType.Fireweed);
			make(27,EnemyType.Bubble, EnemyType.Fireweed, EnemyType.Skeleton, EnemyType.Fireweed, EnemyType.Bubble);
			// Set 27 ends with seven groups; its second group has the same members as groups in
			// sets 31, 32 and 53.
			make(27,EnemyType.Bubble, EnemyType.Ghost, EnemyType.Skeleton, EnemyType.Ghost, EnemyType.Bubble);


			// [28] 270
			make(28,EnemyType.Roach, EnemyType.Roach, EnemyType.Roach, EnemyType.Roach, EnemyType.Roach);
			make(28,EnemyType.Roach, EnemyType.Roach, EnemyType.Ghost, EnemyType.Roach, EnemyType.Roach);
			make(28,EnemyType.Roach, EnemyType.Roach, EnemyType.Skeleton, EnemyType.Roach, EnemyType.Roach);
			make(28,EnemyType.Roach, EnemyType.Bubble, EnemyType.Bubble, EnemyType.Bubble, EnemyType.Roach);


			// [29] 280
			make(29,EnemyType.DragonKin);
			make(29,EnemyType.Warrior);
			make(29,EnemyType.Scout, EnemyType.Warrior, EnemyType.Scout);
			make(29,EnemyType.Tomte, EnemyType.DragonKin);
			make(29,EnemyType.Fireweed, EnemyType.Fireweed, EnemyType.Fireweed);
			// Single OozeX, after OozeX has appeared only inside larger groups in earlier sets.
			make(29,EnemyType.OozeX);


			// [30] 290
			make(30,EnemyType.DragonKin);
			make(30,EnemyType.DragonKin, EnemyType.DragonKin);
			make(30,EnemyType.WyrmLarva, EnemyType.DragonKin, EnemyType.WyrmLarva);
			make(30,EnemyType.Warrior);
			make(30,EnemyType.Warrior, EnemyType.Warrior);
			make(30,EnemyType.OozeX, EnemyType.OozeX, EnemyType.OozeX);
			make(30,EnemyType.Bubble, EnemyType.Bubble, EnemyType.Bubble);
			// Five of one type, closing set 30 at eight groups.
			make(30,EnemyType.Recon, EnemyType.Recon, EnemyType.Recon, EnemyType.Recon, EnemyType.Recon);


			// [31] 300
			make(31,EnemyType.Bubble, EnemyType.OozeX, EnemyType.OozeX, EnemyType.Bubble);
			make(31,EnemyType.Bubble, EnemyType.Warrior, EnemyType.Bubble);
			make(31,EnemyType.Bubble, EnemyType.DragonKin, EnemyType.Bubble);
			make(31,EnemyType.DragonKin, EnemyType.DragonKin);
			make(31,EnemyType.Bubble, EnemyType.Fireweed, EnemyType.Fireweed, EnemyType.Bubble);
			make(31,EnemyType.Bubble, EnemyType.Recon, EnemyType.Bubble);


			// [32] 310
			make(32,EnemyType.Bubble, EnemyType.Fireweed, EnemyType.Fireweed, EnemyType.Bubble);
			make(32,EnemyType.Warrior, EnemyType.Warrior, EnemyType.Warrior);
			make(32,EnemyType.Fireweed, EnemyType.Warrior, EnemyType.Fireweed);
			make(32,EnemyType.Bubble, EnemyType.Fireweed, EnemyType.OozeX, EnemyType.Fireweed, EnemyType.Bubble);
			// Set 32 opens with a roster equal to one in set 31; this call is the set's fifth and
			// last.
			make(32,EnemyType.OozeX, EnemyType.DragonKin, EnemyType.OozeX);


			// [33] 320
			make(33,EnemyType.Fireweed, EnemyType.OozeX, EnemyType.Fireweed);
			make(33,EnemyType.Fireweed, EnemyType.Skeleton, EnemyType.Fireweed);
			make(33,EnemyType.Fireweed, EnemyType.Ghost, EnemyType.Fireweed);
			make(33,EnemyType.Bubble, EnemyType.Skeleton, EnemyType.Skeleton, EnemyType.Bubble);
			make(33,EnemyType.Bubble, EnemyType.Ghost, EnemyType.Ghost, EnemyType.Bubble);
			make(33,EnemyType.Bubble, EnemyType.Skeleton, EnemyType.Ghost, EnemyType.Bubble);
			make(33,EnemyType.Skeleton, EnemyType.Skeleton, EnemyType.Skeleton, EnemyType.Skeleton);
			make(33,EnemyType.DreadWing, EnemyType.Ghost, EnemyType.DreadWing);
			// Set 33 finishes with nine groups.
			make(33,EnemyType.DreadWing, EnemyType.Skeleton, EnemyType.DreadWing);


			// [34] 330
			make(34,EnemyType.Fireweed, EnemyType.OozeX, EnemyType.Fireweed);
			make(34,EnemyType.Fireweed, EnemyType.Fireweed, EnemyType.Fireweed);
			make(34,EnemyType.DireRat);
			// Set 34 has four groups; DireRat is used for the first time in the table in this set.
			make(34,EnemyType.Bubble, EnemyType.DireRat, EnemyType.Bubble);


			// [35] 340
			make(35,EnemyType.Nisse);
			make(35,EnemyType.DireRat);
			make(35,EnemyType.DragonKin, EnemyType.DragonKin);


			// [36] 350
			make(36,EnemyType.Tomte, EnemyType.Nisse, EnemyType.Tomte);
			make(36,EnemyType.Nisse, EnemyType.Fireweed, EnemyType.Nisse);
			make(36,EnemyType.Nisse, EnemyType.OozeX, EnemyType.Nisse);
			make(36,EnemyType.DireRat, EnemyType.DireRat);
			make(36,EnemyType.Enforcer);
			make(36,EnemyType.DragonKin, EnemyType.DragonKin, EnemyType.DragonKin);


			// [37] 360
			make(37,EnemyType.DireRat, EnemyType.Warrior, EnemyType.DireRat);
			make(37,EnemyType.DireRat, EnemyType.DireRat, EnemyType.DireRat);
			make(37,EnemyType.Warrior, EnemyType.Warrior, EnemyType.Warrior);
			make(37,EnemyType.Nisse, EnemyType.DragonKin, EnemyType.DragonKin, EnemyType.DragonKin, EnemyType.Nisse);
			make(37,EnemyType.Nisse, EnemyType.Nisse, EnemyType.Nisse);
			make(37,EnemyType.Nisse, EnemyType.DireRat);
			make(37,EnemyType.Enforcer, EnemyType.Enforcer);
			// Set 37 ends with eight groups. This three-member roster is added again in sets 38
			// and 44.
			make(37,EnemyType.Nisse, EnemyType.Enforcer, EnemyType.Nisse);


			// [38] 370
			make(38,EnemyType.Nisse, EnemyType.Warrior, EnemyType.Warrior, EnemyType.Nisse);
			make(38,EnemyType.Nisse, EnemyType.Nisse, EnemyType.Nisse);
			make(38,EnemyType.Nisse, EnemyType.DragonKin, EnemyType.DragonKin, EnemyType.Nisse);
			make(38,EnemyType.Nisse, EnemyType.DragonKin, EnemyType.DireRat, EnemyType.Nisse);
			make(38,EnemyType.Nisse, EnemyType.DragonKin, EnemyType.Bubble);
			make(38,EnemyType.Bubble, EnemyType.Warrior, EnemyType.Nisse);
			make(38,EnemyType.Nisse, EnemyType.Enforcer, EnemyType.Nisse);
			// Five members, closing set 38 at eight groups.
			make(38,EnemyType.Bubble, EnemyType.Nisse, EnemyType.Enforcer, EnemyType.Nisse, EnemyType.Bubble);


			// [39] 380
			make(39,EnemyType.DeadWing);
			make(39,EnemyType.DeadWing, EnemyType.DeadWing);
			make(39,EnemyType.DeadWing, EnemyType.Ghost, EnemyType.DeadWing);
			make(39,EnemyType.DeadWing, EnemyType.Skeleton, EnemyType.DeadWing);
			// Five of one type, in the same way as the five-WildRat group in set 13.
			make(39,EnemyType.DireRat, EnemyType.DireRat, EnemyType.DireRat, EnemyType.DireRat, EnemyType.DireRat);
			make(39,EnemyType.DeadWing, EnemyType.Probe, EnemyType.Probe, EnemyType.DeadWing);
			make(39,EnemyType.Nisse, EnemyType.DeadWing, EnemyType.Nisse);
			make(39,EnemyType.Nisse, EnemyType.DireRat, EnemyType.Nisse);


			// [40] 390
			make(40,EnemyType.Iceweed);
			make(40,EnemyType.Goop);
			make(40,EnemyType.Nisse, EnemyType.Iceweed);
			// Set 40 has four groups, all with one or two members.
			make(40,EnemyType.Grunt);


			// [41] 400
			make(41,EnemyType.Iceweed, EnemyType.Goop, EnemyType.Iceweed);
			make(41,EnemyType.Iceweed, EnemyType.Iceweed, EnemyType.Iceweed);
			make(41,EnemyType.Iceweed, EnemyType.DragonKin, EnemyType.Iceweed);
			make(41,EnemyType.Bubble, EnemyType.Iceweed, EnemyType.Bubble);
			make(41,EnemyType.Iceweed, EnemyType.Enforcer, EnemyType.Iceweed);
			make(41,EnemyType.Nisse, EnemyType.Goop, EnemyType.Nisse);
			// Closes set 41 at seven groups.
			make(41,EnemyType.Grunt, EnemyType.Grunt);


			// [42] 410
			make(42,EnemyType.Enforcer, EnemyType.Iceweed, EnemyType.Enforcer);
			make(42,EnemyType.Enforcer, EnemyType.Enforcer, EnemyType.Enforcer);
			make(42,EnemyType.Iceweed, EnemyType.Goop, EnemyType.Iceweed);
			make(42,EnemyType.Enforcer, EnemyType.Goop, EnemyType.Enforcer);
			make(42,EnemyType.Goop, EnemyType.Goop);


			// [43] 420
			make(43,EnemyType.Barbegazi);
			make(43,EnemyType.Goop, EnemyType.Goop);
			make(43,EnemyType.Iceweed, EnemyType.Goop, EnemyType.Iceweed);
			make(43,EnemyType.Iceweed, EnemyType.Iceweed, EnemyType.Iceweed, EnemyType.Iceweed);
			make(43,EnemyType.Iceweed, EnemyType.Headless, EnemyType.Iceweed);
			make(43,EnemyType.Nisse, EnemyType.Nisse, EnemyType.Nisse, EnemyType.Nisse);


			// [44] 430
			make(44,EnemyType.Nisse, EnemyType.Nisse, EnemyType.Nisse);
			// Same roster as entries in sets 37 and 38.
			make(44,EnemyType.Nisse, EnemyType.Enforcer, EnemyType.Nisse);
			make(44,EnemyType.Nisse, EnemyType.Enforcer, EnemyType.Enforcer, EnemyType.Nisse);
			make(44,EnemyType.Enforcer, EnemyType.Enforcer, EnemyType.Enforcer);
			make(44,EnemyType.Nisse, EnemyType.Grunt, EnemyType.Grunt, EnemyType.Grunt, EnemyType.Nisse);
			make(44,EnemyType.Nisse, EnemyType.DragonKin, EnemyType.DragonKin, EnemyType.DragonKin, EnemyType.Nisse);


			// [45] 440
			make(45,EnemyType.Barbegazi);
			// Set 45 has only two groups, so any index above 1 is out of range for its list.
			make(45,EnemyType.Barbegazi, EnemyType.Barbegazi);


			// [46] 450
			make(46,EnemyType.Barbegazi);
			make(46,EnemyType.Goop, EnemyType.Barbegazi, EnemyType.Goop);
			make(46,EnemyType.Iceweed, EnemyType.Iceweed, EnemyType.Iceweed);
			make(46,EnemyType.Iceweed, EnemyType.Barbegazi, EnemyType.Iceweed);
			make(46,EnemyType.Goop, EnemyType.Goop);
			make(46,EnemyType.Enforcer, EnemyType.Enforcer, EnemyType.Iceweed, EnemyType.Enforcer, EnemyType.Enforcer);
			make(46,EnemyType.Nisse, EnemyType.Goop, EnemyType.Nisse);


			// [47] 460
			make(47,EnemyType.Barbegazi, EnemyType.Barbegazi);
			make(47,EnemyType.Goop, EnemyType.Barbegazi, EnemyType.Goop);
			make(47,EnemyType.DragonKin, EnemyType.Barbegazi, EnemyType.DragonKin);
			make(47,EnemyType.Enforcer, EnemyType.Barbegazi, EnemyType.Enforcer);
			make(47,EnemyType.Nisse, EnemyType.Barbegazi, EnemyType.Nisse);


			// [48] 470
			make(48,EnemyType.Barbegazi, EnemyType.Barbegazi, EnemyType.Barbegazi);
			make(48,EnemyType.Goop, EnemyType.Barbegazi, EnemyType.Goop);
			make(48,EnemyType.Nisse, EnemyType.DragonKin, EnemyType.Barbegazi, EnemyType.DragonKin, EnemyType.Nisse);
			make(48,EnemyType.Iceweed, EnemyType.Iceweed, EnemyType.Barbegazi, EnemyType.Iceweed, EnemyType.Iceweed);
			make(48,EnemyType.Enforcer, EnemyType.Barbegazi, EnemyType.Barbegazi, EnemyType.Barbegazi, EnemyType.Enforcer);
			make(48,EnemyType.Iceweed, EnemyType.Headless, EnemyType.Iceweed);
			make(48,EnemyType.Nisse, EnemyType.Headless, EnemyType.Nisse);
			// Set 48 ends with eight groups.
			make(48,EnemyType.Iceweed, EnemyType.Nisse, EnemyType.Enforcer);


			// [49] 480
			make(49,EnemyType.Enforcer, EnemyType.Barbegazi, EnemyType.Barbegazi, EnemyType.Barbegazi, EnemyType.Enforcer);
			make(49,EnemyType.Headless, EnemyType.Headless, EnemyType.Headless);
			make(49,EnemyType.Enforcer, EnemyType.Enforcer, EnemyType.Enforcer, EnemyType.Enforcer, EnemyType.Enforcer);
			make(49,EnemyType.Barbegazi, EnemyType.Headless, EnemyType.Barbegazi);
			make(49,EnemyType.Goop, EnemyType.Barbegazi, EnemyType.Barbegazi, EnemyType.Goop);
			make(49,EnemyType.Nisse, EnemyType.Nisse, EnemyType.Nisse, EnemyType.Nisse);


			// [50] 490
			make(50,EnemyType.Nisse, EnemyType.Nisse, EnemyType.Nisse, EnemyType.Nisse, EnemyType.Nisse);
			make(50,EnemyType.Nisse, EnemyType.Barbegazi, EnemyType.Barbegazi, EnemyType.Nisse);
			// Five members of five different types, the last of set 50's three groups.
			make(50,EnemyType.Nisse, EnemyType.Goop, EnemyType.Barbegazi, EnemyType.Enforcer, EnemyType.Iceweed);


			// [51] 500
			make(51,EnemyType.Headless, EnemyType.Headless, EnemyType.Headless);
			make(51,EnemyType.GoopX);
			make(51,EnemyType.DryBones);
			// A lone Headless, after the three-Headless group at index 0 of this set.
			make(51,EnemyType.Headless);


			// [52] 510
			make(52,EnemyType.DryBones, EnemyType.Headless, EnemyType.DryBones);
			make(52,EnemyType.Goop, EnemyType.DryBones, EnemyType.Goop);
			make(52,EnemyType.Goop, EnemyType.Headless, EnemyType.Goop);
			make(52,EnemyType.Goop, EnemyType.GoopX, EnemyType.Goop);

			make(52,EnemyType.GoopX, EnemyType.GoopX);


			// [53] 520
			make(53,EnemyType.Nisse, EnemyType.DragonKin, EnemyType.Nisse);
			// Every type used in set 53 already appears in earlier sets, and its last group
			// repeats a roster from sets 27, 31 and 32.
			make(53,EnemyType.Enforcer);
			make(53,EnemyType.Warrior, EnemyType.Warrior, EnemyType.Warrior);
			make(53,EnemyType.Bubble, EnemyType.Warrior, EnemyType.Bubble);
			make(53,EnemyType.Bubble, EnemyType.Nisse, EnemyType.Bubble);
			make(53,EnemyType.Bubble, EnemyType.Fireweed, EnemyType.Fireweed, EnemyType.Bubble);


			// [54] 530
			make(54,EnemyType.Trooper);
			make(54,EnemyType.WarTomte, EnemyType.WarTomte);
			make(54,EnemyType.DryBones);
			make(54,EnemyType.Grunt, EnemyType.Trooper, EnemyType.Grunt);


			// [55] 540
			make(55,EnemyType.Grunt, EnemyType.Automaton, EnemyType.Grunt);
			make(55,EnemyType.DeadRat, EnemyType.DeadRat);
			make(55,EnemyType.DeadRat, EnemyType.DryBones, EnemyType.DeadRat);
			make(55,EnemyType.WarTomte, EnemyType.DeadRat, EnemyType.WarTomte);
			// Identical to the last group of set 54.
			make(55,EnemyType.Grunt, EnemyType.Trooper, EnemyType.Grunt);
			make(55,EnemyType.Beserker);
			// The same roster is added again to set 56.
			make(55,EnemyType.WarTomte, EnemyType.Beserker, EnemyType.WarTomte);


			// [56] 550
			make(56,EnemyType.Trooper, EnemyType.Trooper);
			make(56,EnemyType.Grunt, EnemyType.Trooper, EnemyType.Trooper, EnemyType.Grunt);
			make(56,EnemyType.WarTomte, EnemyType.DeadRat, EnemyType.DeadRat, EnemyType.WarTomte);
			make(56,EnemyType.Automaton, EnemyType.Automaton);
			make(56,EnemyType.Elite, EnemyType.Elite, EnemyType.Elite);
			make(56,EnemyType.WarTomte, EnemyType.Beserker, EnemyType.WarTomte);


			// [57] 560
			make(57,EnemyType.WarTomte, EnemyType.Elite, EnemyType.Elite, EnemyType.Elite, EnemyType.WarTomte);
			make(57,EnemyType.Trooper, EnemyType.Automaton, EnemyType.Trooper);
			make(57,EnemyType.WarTomte, EnemyType.GoopX, EnemyType.WarTomte);
			make(57,EnemyType.WarTomte, EnemyType.Beserker, EnemyType.Beserker, EnemyType.Beserker, EnemyType.WarTomte);


			// [58] 570
			make(58,EnemyType.Barbegazi, EnemyType.Beserker, EnemyType.Barbegazi);
			make(58,EnemyType.WarTomte, EnemyType.Barbegazi, EnemyType.Beserker, EnemyType.Barbegazi, EnemyType.WarTomte);
			// Identical to the last group of set 57.
			make(58,EnemyType.WarTomte, EnemyType.Beserker, EnemyType.Beserker, EnemyType.Beserker, EnemyType.WarTomte);
			make(58,EnemyType.Trooper, EnemyType.Automaton, EnemyType.Trooper);


			// [59] 580
			make(59,EnemyType.Jellyfire);


			// [60] 590
			make(60,EnemyType.WarTomte, EnemyType.Jellyfire, EnemyType.WarTomte);
			// Set 59 above receives a single call, so its list holds one group with one member.
			make(60,EnemyType.Jellyfire, EnemyType.Beserker, EnemyType.Jellyfire);
			make(60,EnemyType.Jellyfire, EnemyType.GoopX, EnemyType.Jellyfire);
			make(60,EnemyType.Jellyfire, EnemyType.WarTomte, EnemyType.Elite, EnemyType.WarTomte, EnemyType.Jellyfire);
			// Trooper, Automaton, Trooper is added to sets 57, 58, 60 and 61, as separate
			// instances.
			make(60,EnemyType.Trooper, EnemyType.Automaton, EnemyType.Trooper);


			// [61] 600
			make(61,EnemyType.Trooper, EnemyType.Trooper, EnemyType.Trooper, EnemyType.Trooper);
			make(61,EnemyType.Trooper, EnemyType.Automaton, EnemyType.Trooper);
			make(61,EnemyType.Jellyfire, EnemyType.Jellyfire, EnemyType.WarTomte, EnemyType.Jellyfire, EnemyType.Jellyfire);
			make(61,EnemyType.Automaton, EnemyType.Automaton, EnemyType.Automaton);
			make(61,EnemyType.Trooper, EnemyType.Automaton, EnemyType.Automaton, EnemyType.Automaton, EnemyType.Trooper);


			// [62] 610
			make(62,EnemyType.Jellyfish);
			// Same one-member roster as the only group of set 59.
			make(62,EnemyType.Jellyfire);
			make(62,EnemyType.Jellyfish, EnemyType.WarTomte, EnemyType.Jellyfish);
			make(62,EnemyType.Jellyfish, EnemyType.Jellyfire, EnemyType.Jellyfish);
			make(62,EnemyType.Jellyfish, EnemyType.Jellyfish);
			make(62,EnemyType.Waterbug);


			// [63] 620
			make(63,EnemyType.Jellyfish, EnemyType.Wyrm, EnemyType.Jellyfish);
			make(63,EnemyType.Jellyfire, EnemyType.Wyrm, EnemyType.Jellyfire);
			make(63,EnemyType.Jellyfish, EnemyType.Elite, EnemyType.Elite, EnemyType.Elite, EnemyType.Jellyfish);
			make(63,EnemyType.Beserker, EnemyType.Wyrm, EnemyType.Beserker);
			make(63,EnemyType.Cherub);
			make(63,EnemyType.Waterbug, EnemyType.Jellyfish, EnemyType.Jellyfire, EnemyType.Waterbug);


			// [64] 630
			make(64,EnemyType.Cherub);
			make(64,EnemyType.Jellyfish, EnemyType.Cherub, EnemyType.Jellyfish);
			make(64,EnemyType.Jellyfire, EnemyType.Cherub, EnemyType.Jellyfire);
			make(64,EnemyType.Jellyfire, EnemyType.Cherub, EnemyType.Jellyfish);
			make(64,EnemyType.Beserker, EnemyType.Cherub, EnemyType.Beserker);
			make(64,EnemyType.Jellyfire, EnemyType.Wyrm, EnemyType.Jellyfire);
			// Closes set 64 at seven groups.
			make(64,EnemyType.Waterbug, EnemyType.Jellyfish, EnemyType.Elite, EnemyType.Jellyfire, EnemyType.Waterbug);


			// [65] 640
			make(65,EnemyType.Elite, EnemyType.Elite, EnemyType.Elite, EnemyType.Elite, EnemyType.Elite);
			make(65,EnemyType.Beserker, EnemyType.Wyrm, EnemyType.Wyrm, EnemyType.Beserker);
			make(65,EnemyType.WarTomte, EnemyType.Jellyfish, EnemyType.Cherub, EnemyType.Jellyfish, EnemyType.WarTomte);
			make(65,EnemyType.Cherub, EnemyType.Cherub);
			make(65,EnemyType.Waterbug, EnemyType.Jellyfish, EnemyType.Cherub, EnemyType.Jellyfire, EnemyType.Waterbug);


			// [66] 650
			make(66,EnemyType.Cherub, EnemyType.Cherub, EnemyType.Cherub);
			// Identical to a group in set 67; the all-Cherub group that opens this set also
			// reappears there.
			make(66,EnemyType.Elite, EnemyType.Elite, EnemyType.Cherub, EnemyType.Elite, EnemyType.Elite);
			make(66,EnemyType.Waterbug, EnemyType.Waterbug, EnemyType.Waterbug);
			make(66,EnemyType.Waterbug, EnemyType.Cherub, EnemyType.Waterbug);
			make(66,EnemyType.Waterbug, EnemyType.Elite, EnemyType.Cherub, EnemyType.Elite, EnemyType.Waterbug);


			// [67] 660
			make(67,EnemyType.Cherub, EnemyType.Cherub, EnemyType.Cherub);
			// Five of one type; set 73 adds the same roster again.
			make(67,EnemyType.Waterbug, EnemyType.Waterbug, EnemyType.Waterbug, EnemyType.Waterbug, EnemyType.Waterbug);
			make(67,EnemyType.Elite, EnemyType.Elite, EnemyType.Cherub, EnemyType.Elite, EnemyType.Elite);
			make(67,EnemyType.Jellyfish, EnemyType.Jellyfire, EnemyType.Cherub, EnemyType.Jellyfire, EnemyType.Jellyfish);
			make(67,EnemyType.Jellyfish, EnemyType.Cherub, EnemyType.Jellyfish);


			// [68] 670
			make(68,EnemyType.WarTomte, EnemyType.Cherub, EnemyType.WarTomte);
			make(68,EnemyType.Waterbug, EnemyType.WarTomte, EnemyType.Waterbug);
			make(68,EnemyType.Jellyfish, EnemyType.Jellyfire, EnemyType.Jellyfish);
			// A lone GoldSlime; the same single-member group is also added to sets 69 and 74.
			make(68,EnemyType.GoldSlime);


			// [69] 680
			make(69,EnemyType.Waterbug, EnemyType.WarTomte, EnemyType.Cherub, EnemyType.WarTomte, EnemyType.Waterbug);
			make(69,EnemyType.Trooper, EnemyType.Automaton, EnemyType.Automaton, EnemyType.Trooper);
			make(69,EnemyType.Waterbug, EnemyType.Automaton, EnemyType.Automaton, EnemyType.Waterbug);
			make(69,EnemyType.Jellyfish, EnemyType.Jellyfire, EnemyType.Automaton, EnemyType.Jellyfire, EnemyType.Jellyfish);
			make(69,EnemyType.GoldSlime);
			make(69,EnemyType.Cherub, EnemyType.GoldSlime, EnemyType.Cherub);
			// Set 69 ends with seven groups.
			make(69,EnemyType.Jellyfire, EnemyType.Wyrm, EnemyType.Jellyfire);


			// [70] 690
			make(70,EnemyType.Akhlut);
			make(70,EnemyType.Jellyfire, EnemyType.Akhlut, EnemyType.Jellyfire);
			make(70,EnemyType.Wyrm, EnemyType.Akhlut, EnemyType.Wyrm);
			make(70,EnemyType.Waterbug, EnemyType.Akhlut, EnemyType.Waterbug);
			make(70,EnemyType.Waterbug, EnemyType.GoldSlime, EnemyType.Waterbug);
			// Closes set 70 at six groups.
			make(70,EnemyType.WarTomte, EnemyType.Akhlut, EnemyType.WarTomte);


			// [71] 700
			make(71,EnemyType.ArmorWing);
			make(71,EnemyType.DeadRat, EnemyType.ArmorWing, EnemyType.DeadRat);
			make(71,EnemyType.Wyrm);
			make(71,EnemyType.WarTomte, EnemyType.WarTomte, EnemyType.WarTomte);
			make(71,EnemyType.Jellyfire, EnemyType.ArmorWing, EnemyType.Jellyfire);


			// [72] 710
			make(72,EnemyType.Cherub, EnemyType.ArmorWing, EnemyType.Cherub);
			make(72,EnemyType.ArmorWing, EnemyType.ArmorWing, EnemyType.ArmorWing);
			make(72,EnemyType.ArmorWing, EnemyType.DryBones, EnemyType.ArmorWing);
			make(72,EnemyType.ArmorWing, EnemyType.Wyrm, EnemyType.ArmorWing);
			make(72,EnemyType.WarTomte, EnemyType.ArmorWing, EnemyType.ArmorWing, EnemyType.WarTomte);
			// Five different types in one group.
			make(72,EnemyType.WarTomte, EnemyType.Automaton, EnemyType.ArmorWing, EnemyType.Jellyfire, EnemyType.Jellyfish);


			// [73] 720
			make(73,EnemyType.SpecialOp);
			make(73,EnemyType.Defector);
			make(73,EnemyType.Jellyfish, EnemyType.WarTomte, EnemyType.WarTomte, EnemyType.Jellyfire);
			make(73,EnemyType.Jellyfish, EnemyType.Automaton, EnemyType.Jellyfish);
			make(73,EnemyType.Waterbug, EnemyType.Waterbug, EnemyType.Waterbug, EnemyType.Waterbug, EnemyType.Waterbug);


			// [74] 730
			make(74,EnemyType.GoldSlime);
			make(74,EnemyType.Defector, EnemyType.SpecialOp);
			make(74,EnemyType.Android);
			make(74,EnemyType.Automaton, EnemyType.Defector, EnemyType.Automaton);
			make(74,EnemyType.Jellyfire, EnemyType.Automaton, EnemyType.SpecialOp, EnemyType.Defector);
			make(74,EnemyType.Waterbug, EnemyType.SpecialOp, EnemyType.Defector, EnemyType.Waterbug);


			// [75] 740
			make(75,EnemyType.Waterbug, EnemyType.GoldSlime, EnemyType.Waterbug);
			make(75,EnemyType.Automaton, EnemyType.Android, EnemyType.Automaton);
			make(75,EnemyType.Automaton, EnemyType.SpecialOp, EnemyType.SpecialOp, EnemyType.Automaton);
			make(75,EnemyType.Automaton, EnemyType.Defector, EnemyType.Defector, EnemyType.Automaton);
			make(75,EnemyType.Jellyfish, EnemyType.Jellyfire, EnemyType.Android, EnemyType.Jellyfire, EnemyType.Jellyfish);
			make(75,EnemyType.Jellyfish, EnemyType.Jellyfire, EnemyType.Defector, EnemyType.Jellyfire, EnemyType.Jellyfish);
			// Set 75 ends with seven groups, the last three sharing the same outer members and
			// differing only in the middle one.
			make(75,EnemyType.Jellyfish, EnemyType.Jellyfire, EnemyType.SpecialOp, EnemyType.Jellyfire, EnemyType.Jellyfish);


			// [76] 750
			make(76,EnemyType.Defector, EnemyType.Defector, EnemyType.Defector);
			make(76,EnemyType.Defector, EnemyType.Android, EnemyType.Defector);
			make(76,EnemyType.Defector, EnemyType.Defector, EnemyType.SpecialOp, EnemyType.SpecialOp);
			make(76,EnemyType.SpecialOp, EnemyType.Android, EnemyType.Android, EnemyType.Defector);
			make(76,EnemyType.Jellyfire, EnemyType.SpecialOp, EnemyType.Android, EnemyType.Defector, EnemyType.Jellyfish);


			// [77] 760
			make(77,EnemyType.Kobold, EnemyType.GoldSlime, EnemyType.Kobold);
			make(77,EnemyType.Firewheel, EnemyType.Wyrm, EnemyType.Firewheel);
			make(77,EnemyType.Waterbug, EnemyType.Firewheel, EnemyType.Waterbug);
			make(77,EnemyType.Jellyfire, EnemyType.Firewheel, EnemyType.Jellyfire);
			make(77,EnemyType.Jellyfire, EnemyType.Jellyfish, EnemyType.Wyrm, EnemyType.Jellyfish, EnemyType.Jellyfire);


			// [78] 770
			make(78,EnemyType.Kobold, EnemyType.GoldSlime, EnemyType.Kobold);
			// This roster recurs in set 80, and the group before it recurs in sets 77 to 79.
			make(78,EnemyType.Kobold, EnemyType.Watcher, EnemyType.Kobold);
			make(78,EnemyType.Jellyfire, EnemyType.Jellyfish, EnemyType.Kobold, EnemyType.Jellyfish, EnemyType.Jellyfire);
			make(78,EnemyType.Wingweed);
			make(78,EnemyType.Firewheel);


			// [79] 780
			make(79,EnemyType.Wingweed);
			make(79,EnemyType.Wingweed, EnemyType.Wingweed);
			make(79,EnemyType.Seraph);
			make(79,EnemyType.Kobold, EnemyType.Firewheel, EnemyType.Kobold);
			make(79,EnemyType.Kobold, EnemyType.Wingweed, EnemyType.Kobold);
			make(79,EnemyType.Kobold, EnemyType.GoldSlime, EnemyType.Kobold);


			// [80] 790
			make(80,EnemyType.Wingweed, EnemyType.Seraph, EnemyType.Wingweed);
			make(80,EnemyType.Kobold, EnemyType.Seraph, EnemyType.Kobold);
			make(80,EnemyType.Cherub, EnemyType.Seraph, EnemyType.Cherub);
			make(80,EnemyType.Kobold, EnemyType.Watcher, EnemyType.Kobold);
			make(80,EnemyType.Watcher, EnemyType.Wingweed, EnemyType.Watcher);
			make(80,EnemyType.Firewheel, EnemyType.Watcher, EnemyType.Firewheel);


			// [81] 800
			make(81,EnemyType.Wingweed, EnemyType.Wingweed, EnemyType.Wingweed);
			make(81,EnemyType.Watcher, EnemyType.GoldSlime, EnemyType.Watcher);
			make(81,EnemyType.Watcher, EnemyType.Firewheel, EnemyType.Wingweed, EnemyType.Watcher);
			make(81,EnemyType.Kobold, EnemyType.Wingweed, EnemyType.Seraph, EnemyType.Wingweed, EnemyType.Kobold);
			make(81,EnemyType.Firewheel, EnemyType.Firewheel, EnemyType.Firewheel);


			// [82] 810
			make(82,EnemyType.Seraph, EnemyType.Seraph);
			make(82,EnemyType.Seraph, EnemyType.GoldSlime, EnemyType.Seraph);
			// Same five-member roster as a group in set 81.
			make(82,EnemyType.Kobold, EnemyType.Wingweed, EnemyType.Seraph, EnemyType.Wingweed, EnemyType.Kobold);
			make(82,EnemyType.Watcher, EnemyType.Kobold, EnemyType.Seraph, EnemyType.Kobold, EnemyType.Watcher);
			make(82,EnemyType.Kobold, EnemyType.Watcher, EnemyType.Seraph, EnemyType.Firewheel, EnemyType.Kobold);


			// [83] 820
			make(83,EnemyType.Kobold, EnemyType.Kobold, EnemyType.Kobold);
			make(83,EnemyType.Kobold, EnemyType.Wingweed, EnemyType.Wingweed, EnemyType.Kobold);
			make(83,EnemyType.Firewheel, EnemyType.Firewheel, EnemyType.Wyrm, EnemyType.Firewheel, EnemyType.Firewheel);
			make(83,EnemyType.Wyrm, EnemyType.Seraph, EnemyType.Wyrm);
			make(83,EnemyType.Firewheel, EnemyType.Wingweed, EnemyType.Seraph, EnemyType.Wyrm, EnemyType.Kobold);
			make(83,EnemyType.SpecialOp, EnemyType.SpecialOp, EnemyType.Android, EnemyType.Defector, EnemyType.Defector);
			// Set 83 ends with seven groups.
			make(83,EnemyType.Kobold, EnemyType.Defector, EnemyType.Defector, EnemyType.Defector, EnemyType.Kobold);


			// [84] 830
			make(84,EnemyType.Icewheel, EnemyType.Firewheel, EnemyType.Firewheel, EnemyType.Icewheel);
			make(84,EnemyType.Icewheel, EnemyType.Seraph, EnemyType.Icewheel);
			make(84,EnemyType.Firewheel, EnemyType.Seraph, EnemyType.Firewheel);


			// [85] 840
			make(85,EnemyType.Icewheel, EnemyType.Firewheel, EnemyType.Seraph, EnemyType.Firewheel, EnemyType.Icewheel);
			make(85,EnemyType.Icewheel, EnemyType.Firewheel, EnemyType.Phantom, EnemyType.Firewheel, EnemyType.Icewheel);
			make(85,EnemyType.DeadEater, EnemyType.Phantom, EnemyType.DeadEater);
			make(85,EnemyType.Phantom, EnemyType.Seraph, EnemyType.Phantom);
			make(85,EnemyType.Watcher, EnemyType.Phantom, EnemyType.Watcher);
			// Five different types; set 85 finishes with six groups.
			make(85,EnemyType.Firewheel, EnemyType.Watcher, EnemyType.Phantom, EnemyType.Seraph, EnemyType.Icewheel);


			// [86] 850
			make(86,EnemyType.Drone);
			make(86,EnemyType.Droneweed);
			// Set 86 holds three groups.
			make(86,EnemyType.Droneweed, EnemyType.Drone, EnemyType.Droneweed);


			// [87] 860
			make(87,EnemyType.Drone, EnemyType.Drone);
			make(87,EnemyType.Drone, EnemyType.Ranger, EnemyType.Drone);
			make(87,EnemyType.Droneweed, EnemyType.Renegade, EnemyType.Droneweed);
			make(87,EnemyType.Renegade, EnemyType.Ranger);


			// [88] 870
			make(88,EnemyType.Ranger, EnemyType.Ranger, EnemyType.Ranger);
			make(88,EnemyType.Renegade, EnemyType.Renegade, EnemyType.Renegade);
			make(88,EnemyType.Droneweed, EnemyType.Drone, EnemyType.Drone, EnemyType.Drone, EnemyType.Droneweed);
			make(88,EnemyType.Tank);
			// Closes set 88 at five groups.
			make(88,EnemyType.Drone, EnemyType.Ranger, EnemyType.Renegade, EnemyType.Droneweed);


			// [89] 880
			make(89,EnemyType.Renegade, EnemyType.Tank, EnemyType.Ranger);
			make(89,EnemyType.Droneweed, EnemyType.Drone, EnemyType.Ranger, EnemyType.Drone, EnemyType.Droneweed);
			make(89,EnemyType.Droneweed, EnemyType.Drone, EnemyType.Renegade, EnemyType.Drone, EnemyType.Droneweed);
			make(89,EnemyType.Tank, EnemyType.Tank);
			make(89,EnemyType.Renegade, EnemyType.Renegade, EnemyType.Renegade, EnemyType.Renegade);
			make(89,EnemyType.Ranger, EnemyType.Ranger, EnemyType.Ranger, EnemyType.Ranger);
			// Set 89 finishes with seven groups.
			make(89,EnemyType.Renegade, EnemyType.Ranger, EnemyType.Ranger, EnemyType.Renegade);


			// [90] 890
			make(90,EnemyType.Drone, EnemyType.Drone, EnemyType.Drone);
			// Set 90 has two groups. This one is identical to the first group of set 91.
			make(90,EnemyType.Drone, EnemyType.Drone, EnemyType.Drone, EnemyType.Drone, EnemyType.Drone);


			// [91] 900
			make(91,EnemyType.Drone, EnemyType.Drone, EnemyType.Drone, EnemyType.Drone, EnemyType.Drone);
			make(91,EnemyType.Droneweed, EnemyType.Droneweed, EnemyType.Droneweed, EnemyType.Droneweed, EnemyType.Droneweed);
			// Same roster as the first group of set 89.
			make(91,EnemyType.Renegade, EnemyType.Tank, EnemyType.Ranger);

			// Fourth and last group of set 91.
			make(91,EnemyType.Tank2);


			// [92] 910
			make(92,EnemyType.Weedweed);
			make(92,EnemyType.Weedweed, EnemyType.Leafwheel, EnemyType.Weedweed);
			make(92,EnemyType.Leafwheel);
			make(92,EnemyType.Leafwheel, EnemyType.Firewheel, EnemyType.Icewheel);
			make(92,EnemyType.Hob, EnemyType.Leafwheel, EnemyType.Hob);
			make(92,EnemyType.TachiMirror, EnemyType.EvaMirror, EnemyType.SoelMirror);
			// A one-member group, closing set 92 at seven groups.
			make(92,EnemyType.KyneMirror);


			// [93] 920
			make(93,EnemyType.Banshee);
			make(93,EnemyType.Leafwheel, EnemyType.Banshee, EnemyType.Leafwheel);
			make(93,EnemyType.Hob, EnemyType.Banshee, EnemyType.Hob);
			make(93,EnemyType.Weedweed, EnemyType.Leafwheel, EnemyType.Weedweed);
			// Last call in Init. Set 93 ends with five groups, and this one combines five types
			// that each appeared alone or in other groups earlier in the table. Sets numbered
			// above 93 are never filled.
			make(93,EnemyType.Bushweed, EnemyType.Iceweed, EnemyType.Wingweed, EnemyType.Fireweed, EnemyType.Droneweed);
		}


			#endregion
	}
}
