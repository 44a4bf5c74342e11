using System;
using CalveVan.BattleSystem;
using CalveVan.Characters;
using CalveVan.Extras;
using CalveVan.Maps;
using CalveVan.Menus;
using CalveVan.Scripting;
using CalveVan.Title;
using VisionRiders.OFE;
using VisionRiders.OFE.Graphics;
using Xunit;

namespace CalveVan.Tests {

	public class BattleTests {

		// The commands: Attack (then the first enemy), Magic (then the first spell), Defend.
		static readonly string[] attack = { "Enter", "Enter" }, magic = { "Down", "Enter", "Enter" }, defend = { "Down", "Down", "Down", "Enter" };

		public BattleTests() {
			Play.Start();
		}

		/// <summary>A new game's hero on a blank sector, with nothing left over from other tests.</summary>
		static Character newGame() {
			Play.ClearLeftovers();
			Game.Rewind(new SaveGame());
			Game.RNG = new Random(1);
			Party.Map = new CoordInt(0, 0);
			Game.AreaMap.Set();
			Play.Step(30);
			return Character.Hero;
		}

		static Battle fight(params EnemyType[] enemies) {
			Battle battle = new Battle(false, enemies);
			battle.Set();
			return battle;
		}

		/// <summary>Steps until the party chooses again, then plays the keys.</summary>
		static void choose(Battle battle, params string[] keys) {
			for (int i = 0; i < 3000 && battle.State != Battle.Doing.Choosing && AppState.Current == battle; i++)
				Play.Step();
			if (keys.Length > 0)
				Play.Keys(keys);
		}

		[Fact]
		public void AnEncounterWonGivesTheFormationsExperienceAndMoneyAndReturnsToTheMap() {
			Character hero = newGame();
			hero.Stats.STR = 99;
			hero.Stats.SPD = 99;
			hero.EXP = Character.EXPForLevel(2) - 1;
			int victories = Game.Records.Victories;
			Party.NextEncounter = 1;
			Play.Keys("hold Down 16", "wait 4");
			Assert.NotEqual(AreaMap.Encounter.None, Game.AreaMap.CurrentEncounter);
			Play.Keys("Enter");
			Battle battle = Assert.IsType<Battle>(AppState.Current);

			choose(battle, attack);
			Assert.NotNull(Play.Until<AreaMap>(2000));
			// Enemy set 0 is the lone Bushweed.
			Assert.Equal(Character.EXPForLevel(2) - 1 + EnemyType.Bushweed.EXP, hero.EXP);
			Assert.Equal(2, hero.Level);
			Assert.Equal(EnemyType.Bushweed.Money, Party.Money);
			Assert.Equal(victories + 1, Game.Records.Victories);
		}

		[Fact]
		public void TheFirstVictoryIsNoticedOnTheMapSavedByTheMenuAndListedAfterAReload() {
			Character hero = newGame();
			hero.Stats.STR = 99;
			hero.Stats.SPD = 99;
			// Locked, in memory and in the file, beside a slot with a file of its own.
			Achievements.Battle1.isUnlocked = false;
			Game.SaveSlot = new SaveGame();
			Game.SaveSlot.SaveToUser("Victory");
			Achievements.Save();
			choose(fight(EnemyType.Bushweed), attack);
			Assert.NotNull(Play.Until<AreaMap>(2000));
			Play.Step(5);
			Assert.Empty(Achievements.NotificationQueue);
			Assert.True(Script.IsRunning);

			// Through the notice, then the menu's Save, two up from Status.
			Play.Keys("Enter", "Enter", "Enter", "Enter", "Tab", "Up", "Up", "Enter");
			// Forgotten in memory: the save slots read the file back.
			Achievements.Battle1.isUnlocked = false;
			new SaveSelect().Set();
			Play.Step(20);
			// The list, paged on to its 19th row, the first victory's: starred.
			Play.Keys("Down", "Down", "Down", "Down", "Enter", "wait 10", "Right", "Right", "Right", "Right");
			Assert.Equal(new CoordInt(12, 3), Screen.Tile(4, 7));
		}

		[Fact]
		public void ASpellCostsItsShareOfMaxHPAndIsRefusedWhenHPIsTooLow() {
			Character hero = newGame();
			hero.Stats.MaxHP = hero.HP = 50;
			hero.Learn(Spell.Get("Fire1"));
			Battle battle = fight(EnemyType.Boss1);
			battle.ApplyStatusEffectToEnemy(new StatusEffect("Sleep", false, StatusEffect.Type.Sleep, Element.None, 9));

			choose(battle, magic);
			choose(battle);
			// Fire 1 costs a tenth of MaxHP.
			Assert.Equal(45, hero.HP);
			Enemy boss = battle.EnemyParty[0];
			Assert.True(boss.HP < boss.MaxHP);

			// Paying all that is left is refused: nothing is spent and nothing is hit.
			int bossHP = boss.HP;
			hero.HP = 5;
			choose(battle, magic);
			choose(battle);
			Assert.Equal(5, hero.HP);
			Assert.Equal(bossHP, boss.HP);
		}

		[Fact]
		public void DefendHalvesTheDamageTakenThatRound() {
			Character hero = newGame();
			hero.Stats.SPD = 99;
			Battle battle = fight(EnemyType.Bushweed);
			choose(battle);
			int open = battle.CalculateDamage(hero, 21, 21, Element.Physical);

			choose(battle, defend);
			Assert.Equal(Battle.Doing.Acting, battle.State);
			Assert.Equal(open / 2, battle.CalculateDamage(hero, 21, 21, Element.Physical));
			choose(battle);
			Assert.Equal(open, battle.CalculateDamage(hero, 21, 21, Element.Physical));
		}

		[Fact]
		public void AStatusEffectBuffsItsSideAndEndsAfterItsTurns() {
			Character hero = newGame();
			Battle battle = fight(EnemyType.Boss1);
			battle.ApplyStatusEffectToEnemy(new StatusEffect("Sleep", false, StatusEffect.Type.Sleep, Element.None, 9));
			int attack = hero.Attack;
			battle.ApplyStatusEffectToPlayer(new StatusEffect("STRup", true, StatusEffect.Type.Fury, Element.None, 2) { Buff = new Stats { STR = 5 } });
			Assert.Equal(attack + 5, hero.Attack);

			choose(battle, defend);
			choose(battle);
			Assert.Equal(attack + 5, hero.Attack);
			Assert.True(battle.PlayerHasEffectType(StatusEffect.Type.Fury));

			choose(battle, defend);
			choose(battle);
			Assert.False(battle.PlayerHasEffectType(StatusEffect.Type.Fury));
			Assert.Equal(attack, hero.Attack);
		}

		[Fact]
		public void LevelsStopAtTheCapWhichUnlocksMax() {
			Character hero = newGame();
			hero.Stats.STR = 99;
			hero.Stats.SPD = 99;
			hero.EXP = Character.EXPForLevel(Character.MaxLevel + 2);
			Achievements.Max.isUnlocked = false;
			choose(fight(EnemyType.Bushweed), attack);
			Assert.NotNull(Play.Until<AreaMap>(2000));
			Assert.Equal(Character.MaxLevel, hero.Level);
			Assert.True(Achievements.Max.isUnlocked);
		}

		[Fact]
		public void ALostBattleEndsTheGameAndThePartyRetreatsToItsSafePointOrGivesUp() {
			Character hero = newGame();
			bool retreated = false;
			GameOver.RetreatScript = () => retreated = true;
			Party.SafePointSector = new CoordInt(1, 2);
			Party.SafePointTile = new CoordInt(3, 4);
			int defeats = Game.Records.Defeats;
			// Too slow ever to dodge, and one blow from falling.
			hero.Stats.SPD = -99;
			hero.HP = 1;
			choose(fight(EnemyType.Boss1), defend);
			Assert.NotNull(Play.Until<GameOver>(2000));
			Assert.Equal(defeats + 1, Game.Records.Defeats);

			Play.Keys("Enter");
			Assert.IsType<AreaMap>(AppState.Current);
			Assert.Equal(new CoordInt(1, 2), Party.Map);
			Assert.Equal(new CoordInt(3, 4), Party.MapPosition);
			Assert.False(hero.IsDefeated);
			Assert.Equal(hero.MaxHP, hero.HP);
			Assert.True(retreated);
			Assert.Null(GameOver.RetreatScript);

			hero.HP = 1;
			choose(fight(EnemyType.Boss1), defend);
			Assert.NotNull(Play.Until<GameOver>(2000));
			Play.Keys("Down", "Enter");
			Assert.IsType<TitleScreen>(AppState.Current);
			// A new game after giving up starts with the hero on his feet.
			Game.Rewind(new SaveGame());
			Assert.False(hero.IsDefeated);
		}

		[Fact]
		public void AQueuedEnemyTurnGoesFirstAndASlimesDissolveCanEndTheGame() {
			Character hero = newGame();
			hero.Stats.STR = 99;
			hero.Stats.SPD = 99;
			hero.HP = 1;
			Battle battle = fight(EnemyType.Slime);
			battle.QueueEnemyAction(battle.EnemyParty[0], Spell.Get("Dissolve"));
			choose(battle, attack);
			Assert.NotNull(Play.Until<GameOver>(2000));
		}

		/// <summary>A sturdy hero facing sleeping enemies that keep a buff, the first of them casting the spell.</summary>
		static Battle enemyCasts(string spell, params EnemyType[] enemies) {
			Character hero = newGame();
			hero.Stats.MaxHP = hero.HP = 500;
			Battle battle = fight(enemies);
			battle.ApplyStatusEffectToEnemy(new StatusEffect("Sleep", false, StatusEffect.Type.Sleep, Element.None, 9));
			battle.ApplyStatusEffectToEnemy(new StatusEffect("STRup", true, StatusEffect.Type.Fury, Element.None, 9));
			battle.QueueEnemyAction(battle.EnemyParty[0], Spell.Get(spell));
			return battle;
		}

		[Fact]
		public void AnEnemysPoison2StripsNothingFromAPartyWithoutBuffs() {
			Battle battle = enemyCasts("Poison2", EnemyType.Bushweed);
			choose(battle, defend);
			choose(battle);
			Assert.True(battle.PlayerHasEffectType(StatusEffect.Type.Poison));
			Assert.True(battle.EnemyHasEffectType(StatusEffect.Type.Fury));
		}

		[Fact]
		public void DissolveHealsEachOfTheCastersSideItsWholeShare() {
			Battle battle = enemyCasts("Dissolve", EnemyType.Slime, EnemyType.Slime);
			Enemy caster = battle.EnemyParty[0], low = battle.EnemyParty[1];
			caster.Stats.STR = 60;
			low.Stats.MaxHP = 200;
			low.HP = 1;
			choose(battle, defend);
			choose(battle);
			// The caster, nearly whole, takes little; the other still gets half of what the hero lost.
			Assert.Equal(caster.MaxHP, caster.HP);
			Assert.Equal(1 + (500 - Character.Hero.HP) / 2, low.HP);
		}

		[Fact]
		public void AMiniBossWonRunsItsWinScript() {
			Character hero = newGame();
			hero.Stats.STR = 99;
			hero.Stats.SPD = 99;
			// The spirit at 3,4 of sector 4,17 is a mini-boss: a slime with double health.
			Party.Map = new CoordInt(4, 17);
			Party.MapPosition = new CoordInt(3, 5);
			Party.Facing = 8;
			Game.AreaMap.Set();
			Play.Step(30);
			Play.Keys("Enter", "wait 60", "Enter");
			Battle battle = Assert.IsType<Battle>(AppState.Current);

			choose(battle, attack);
			Assert.NotNull(Play.Until<AreaMap>(2000));
			Assert.True(Switch.Check("0xC003"));
		}

	}

}
