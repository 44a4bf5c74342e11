using System;
using System.Collections.Generic;
using VisionRiders.OFE;
using CalveVan.Characters;
using CalveVan.Scripting;

namespace CalveVan.BattleSystem
{
    /// <summary>
    /// A fight between the party and a group of enemies.
    /// </summary>
    public class Battle : AppState
    {
        public enum Doing { PreRoundScripts, Choosing, Acting, Over }

        public static bool IsForced;

        public static TimeSpan VictoryAt { get; set; }

        public static Action<Battle> OnStart { get; set; }

        public Battle(bool isAmbush, EnemyType[] enemies)
        {
            EnemyParty = Array.ConvertAll(enemies, type => new Enemy(type));
            Readout = new Readout(20);
        }

        public int MusicTrack { get; set; } = 4;
        public bool CanEscape { get; set; } = true;
        public Action OnWin { get; set; }
        public Action OnLoss { get; set; }
        public Readout Readout { get; private set; }
        public Doing State { get; private set; }
        public int Round { get; private set; }
        public Enemy[] EnemyParty { get; private set; }
        public Character PlayerRep { get { return Party.Leader; } }
        public int EnemiesLeft { get; set; }
        public int PartyMembersLeft { get; set; }
        public List<StatusEffect> PlayerEffects { get; } = new List<StatusEffect>();
        public List<StatusEffect> EnemyEffects { get; } = new List<StatusEffect>();
        public bool NoDefend { get; set; }
        public int Experience { get; set; }
        public int BaseEnemyEXP { get; private set; }

        public void Advance() { }
        public void Escape() { }
        public int CalculateDamage(Combatant target, int potency, int evading, Element element, bool isMagic = false) { return 0; }
        public bool CalculateHit(Combatant attacker, Combatant target) { return true; }
        public void DealDamage(Combatant attacker, Combatant target, int damage, Element element) { }
        public void QueueEnemyAction(Enemy enemy, Spell spell) { }
        public void ApplyStatusEffectToPlayer(StatusEffect effect) { }
        public void ApplyStatusEffectToEnemy(StatusEffect effect) { }
        public void ClearStatusEffectFromPlayer(StatusEffect.Type type) { }
        public void ClearStatusEffectFromEnemy(StatusEffect.Type type) { }
        public void ClearBuffsFromPlayer() { }
        public void ClearBuffsFromEnemy() { }
        public void ClearDebuffsFromPlayer() { }
        public void ClearDebuffsFromEnemy() { }
        public bool PlayerHasEffectType(StatusEffect.Type type) { return false; }
        public bool EnemyHasEffectType(StatusEffect.Type type) { return false; }
        public bool PlayerHasAnyBuffs() { return false; }
        public bool EnemyHasAnyBuffs() { return false; }
        public bool PlayerHasAnyAilments() { return false; }
    }
}
