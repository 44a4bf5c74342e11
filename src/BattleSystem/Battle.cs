/*
 * Runs a turn-based fight as an AppState. Setup builds the standing party, queues the enemies'
 * arrival lines and starts round one, and from then on Update drives everything each frame. Each
 * round moves through pre-round scripts, a menu where every standing member picks a Turn, and an
 * acting phase where the pooled turns run in speed order, one per Advance. Update only calls
 * Advance once the readout has finished scrolling, no script is waiting and a short pause has
 * passed, so every line a turn queues is shown before the next turn runs. Status effects belong to
 * a whole side rather than to one combatant. When a side falls or the party escapes, the state
 * becomes Over and the next Advance pays out or ends the game, then returns to the map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VisionRiders.OFE;
using CalveVan.Audio;
using CalveVan.Characters;
using CalveVan.Emulation;
using CalveVan.Extras;
using CalveVan.Items;
using CalveVan.Maps;
using CalveVan.Menus;
using CalveVan.Scripting;

namespace CalveVan.BattleSystem
{
    /// <summary>
    /// A fight between the party and a group of enemies. Each round the standing members choose
    /// what to do, then everyone acts in order of speed. Text and scripts play in the readout, and
    /// the battle goes on a moment after they are done, or at once on Select.
    /// </summary>
    public class Battle : AppState
    {
        /// <summary>
        /// The phases of a round, in order: PreRoundScripts, then Choosing, then Acting, then back
        /// to PreRoundScripts through endRound and beginRound. Over is entered from the acting
        /// phase on a win, a loss or an escape, and the next Advance after it leaves the battle.
        /// </summary>
        public enum Doing { PreRoundScripts, Choosing, Acting, Over }

        /// <summary>
        /// Stays None until win, lose or Escape sets it; leave reads it to decide between game
        /// over, the win hook and the loss hook.
        /// </summary>
        private enum Outcome { None, Won, Lost, Escaped }

        /// <summary>
        /// What one combatant does in a round. A queued enemy turn may have no actor: an empty turn.
        /// </summary>
        private class Turn
        {
            /// <summary>
            /// Null only for an empty queued turn. Every other turn has an actor, and act sorts
            /// those turns by the actor's SPD.
            /// </summary>
            public Combatant Actor;
            /// <summary>
            /// One of "Attack", "Magic", "Items", "Defend" or "Escape". A null command, as in a
            /// turn built for a sleeping or immobilized side, falls to the CantMove line in
            /// nextTurn.
            /// </summary>
            public string Command;
            /// <summary>
            /// Only attacks use it. If it has fallen by the time the turn runs, attack picks
            /// another standing target at random.
            /// </summary>
            public Combatant Target;
            /// <summary>
            /// A bare spell, used by enemy casts and queued turns. It has no slot, so it never
            /// marks usage or earns spell EXP.
            /// </summary>
            public Spell Spell;
            /// <summary>
            /// A party member's spell slot. Casting through it sets WasUsedThisBattle, which is
            /// what lets win grant that slot spell EXP.
            /// </summary>
            public SpellSlot Magic;
            public ItemSlot Item;
            /// <summary>
            /// A queued turn sorts to the front and still runs after its caster has fallen.
            /// </summary>
            public bool Queued;
        }

        public static bool IsForced;

        /// <summary>
        /// Set to the game's total playtime at the moment of each victory.
        /// </summary>
        public static TimeSpan VictoryAt { get; set; }

        /// <summary>
        /// Consumed by the next battle's Setup, which clears it before calling it, so a hook that
        /// sets a new OnStart keeps that one for a later battle.
        /// </summary>
        public static Action<Battle> OnStart { get; set; }

        private const int pauseFor = 40;    // updates the finished text stays before the battle goes on
        /// <summary>
        /// Compared with &gt;=, so exactly 999 damage from a party member counts.
        /// </summary>
        private const int bigHit = 999;     // damage of one hit that earns BigHit

        private bool isAmbush;
        private Character[] party;          // the members, without the empty (null) slots
        private AppState returnTo;          // where the party goes back to
        private Outcome outcome;
        /// <summary>
        /// Updates left before Advance runs. It is refilled to pauseFor while text is scrolling and
        /// after each advance, and Select skips it.
        /// </summary>
        private int pause;
        /// <summary>
        /// The turns of the current round. During Choosing they hold the party's picks in member
        /// order; act then adds the enemy turns, sorts the list, and nextTurn takes from the front.
        /// </summary>
        private List<Turn> turns = new List<Turn>();
        /// <summary>
        /// Turns added by QueueEnemyAction. Each round act dequeues at most one, so several queued
        /// casts spread over that many rounds.
        /// </summary>
        private Queue<Turn> enemyQueue = new Queue<Turn>();
        /// <summary>
        /// Filled in act from the round's Defend turns before anyone acts, so a defender's damage
        /// is halved for the whole round, even against turns that come before its own. It is
        /// cleared at the start of each round.
        /// </summary>
        private List<Combatant> defending = new List<Combatant>();

        // The list the current party member chooses from
        private int chooser;
        /// <summary>
        /// Which list is open: "Command" or the command whose target, spell or item is being
        /// picked.
        /// </summary>
        private string picking;
        /// <summary>
        /// The objects behind the menu rows: command strings, Enemy, SpellSlot or ItemSlot. Their
        /// indexes line up one to one with options, which holds the text shown.
        /// </summary>
        private List<object> choices = new List<object>();
        private List<string> options = new List<string>();
        /// <summary>
        /// The highlighted row is selected. top is the first of the five rows the menu window
        /// shows.
        /// </summary>
        private int selected;
        private int top;

        public Battle(bool isAmbush, EnemyType[] enemies)
        {
            this.isAmbush = isAmbush;
            // Each EnemyType becomes its own Enemy, so two entries of the same type are two
            // separate combatants.
            EnemyParty = Array.ConvertAll(enemies, type => new Enemy(type));
            Readout = new Readout(19);
            Readout.Indent = 1;
        }

        #region Properties

        public int MusicTrack { get; set; } = 4;
        public bool CanEscape { get; set; } = true;
        public Action OnWin { get; set; }
        public Action OnLoss { get; set; }
        public Readout Readout { get; private set; }
        public Doing State { get; private set; }
        public int Round { get; private set; }
        public Enemy[] EnemyParty { get; private set; }
        /// <summary>
        /// The party's leader, read from Party each time rather than stored.
        /// </summary>
        public Character PlayerRep { get { return Party.Leader; } }
        /// <summary>
        /// Decreased by DealDamage when an enemy falls. The win check in nextTurn reads IsDefeated
        /// directly, not this count.
        /// </summary>
        public int EnemiesLeft { get; set; }
        /// <summary>
        /// Counted up in Setup for each standing member and decreased in DealDamage when one falls.
        /// The loss check in nextTurn reads IsDefeated directly.
        /// </summary>
        public int PartyMembersLeft { get; set; }
        /// <summary>
        /// Effects on the whole party. Any member's command, hit chance or damage taken is judged
        /// by this one list.
        /// </summary>
        public List<StatusEffect> PlayerEffects { get; } = new List<StatusEffect>();
        public List<StatusEffect> EnemyEffects { get; } = new List<StatusEffect>();
        /// <summary>
        /// When true, CalculateDamage skips the halving for defenders.
        /// </summary>
        public bool NoDefend { get; set; }
        /// <summary>
        /// Starts as the sum of the enemies' EXP. Anything may change it before a win, and each
        /// standing member receives the whole amount.
        /// </summary>
        public int Experience { get; set; }
        public int BaseEnemyEXP { get; private set; }

        #endregion

        #region Setup and Close

        protected override void Setup()
        {
            base.Setup();

            // A battle entered from a VisitLocation goes back there; any other battle goes back to
            // the area map.
            returnTo = Previous is VisitLocation ? Previous : Game.AreaMap;
            Emulator.ClearAllSprites();
            Readout.Clear();
            Readout.SnapOpen();
            Music.Play(MusicTrack);

            EnemiesLeft = EnemyParty.Length;
            // Null slots and Character.None are dropped here, so every later loop over party sees
            // only real members, and the sprite and text rows follow this filtered order.
            party = Array.FindAll(Party.Members, member => member != null && member != Character.None);
            foreach (Character member in party)
            {
                // Clears what a previous battle left on the members: their effects and the
                // per-battle spell usage that decides spell EXP.
                member.ResetEffects();
                foreach (SpellSlot slot in member.Magic)
                    slot.WasUsedThisBattle = false;
                if (!member.IsDefeated)
                    PartyMembersLeft++;
            }
            foreach (Enemy enemy in EnemyParty)
            {
                BaseEnemyEXP += enemy.Type.EXP;
                // These lines are shown during round one's pre-round phase, because Update waits
                // for the readout to finish before it calls Advance.
                Readout.Queue(line("Appears", enemy));
            }
            Experience = BaseEnemyEXP;
            if (isAmbush)
                Readout.Queue(Game.String("Ambush", "Battle"));

            // The hook is one-shot; the lines it queues play before the first round.
            if (OnStart != null)
            {
                Action<Battle> start = OnStart;
                OnStart = null;
                start(this);
            }
            // Round becomes 1 here, which is the round beginChoosing checks for an ambush.
            beginRound();
        }

        protected override void Close()
        {
            base.Close();
            Emulator.ClearAllSprites();
        }

        #endregion

        #region Game Loop

        public override void Update(float seconds)
        {
            base.Update(seconds);

            // Recomputed every frame from the party's effects; leave resets it when the battle
            // ends.
            Party.IsDeaf = PlayerHasEffectType(StatusEffect.Type.Deaf);
            foreach (Character member in party)
                member.UpdateSpriteEffects();
            // Counts each enemy's blink down one per update until 0.
            foreach (Enemy enemy in EnemyParty)
                if (enemy.BlinkFor > 0)
                    enemy.BlinkFor--;
            display();
            Readout.Update();

            // Order matters below. Menu input comes first and blocks everything else. Then a
            // script waiting for a resume, then scrolling text. Only after that does the pause
            // count down before a script step or an Advance.
            if (State == Doing.Choosing)
            {
                choose();
                return;
            }
            if (Script.IsWaitingForResume)
            {
                Script.CheckForResume();
                return;
            }
            if (!Readout.IsFinishedScrolling)
            {
                // Kept at full while text scrolls, so the countdown starts fresh once the last
                // line is out.
                pause = pauseFor;
                if (Controls.PressedSelect)
                    Readout.FinishScrolling();
                return;
            }
            if (pause > 0 && !Controls.PressedSelect)
            {
                pause--;
                return;
            }
            // Refilled before stepping, so the next step also waits a full pause after its text is
            // done.
            pause = pauseFor;
            if (Script.IsRunning)
                Script.Next();
            else
                Advance();
        }

        /// <summary>
        /// Goes on with the battle once the scripts have ended and the text has been shown.
        /// </summary>
        public void Advance()
        {
            // Choosing is absent because the menu input in choose moves the battle on from that
            // phase, and Update never reaches Advance while choosing.
            switch (State)
            {
                case Doing.PreRoundScripts:
                    beginChoosing();
                    break;
                case Doing.Acting:
                    nextTurn();
                    break;
                case Doing.Over:
                    leave();
                    break;
            }
        }

        private void display()
        {
            Emulator.Clear();
            Emulator.Window(2, 0, 28, 7);
            // Enemy row i follows the EnemyParty index, so fallen enemies leave a blank row. Names
            // show while BlinkFor % 4 is 0 or 1 and hide at 2 or 3, so the count of 16 set by a
            // hit makes four blinks over 16 updates.
            for (int i = 0; i < EnemyParty.Length; i++)
                if (!EnemyParty[i].IsDefeated && EnemyParty[i].BlinkFor % 4 < 2)
                    Emulator.Print(4, 1 + i, EnemyParty[i].Name);

            Emulator.Window(2, 7, 28, 5);
            for (int s = 0; s < party.Length; s++)
            {
                Character member = party[s];
                // Same blink rule as the enemies, driven by the member's BattleFlash, which
                // DealDamage sets to 16.
                if (member.BattleFlash % 4 < 2)
                    Emulator.Print(4, 8 + s, member.Name);
                Emulator.Print(16, 8 + s, Game.String("HP", "Battle") + member.HP.ToString().PadLeft(4) + "/" + member.MaxHP.ToString().PadLeft(4));
                if (State == Doing.Choosing && s == chooser)
                    Emulator.Print(3, 8 + s, ">");
                // The members stand at the right of the enemies, hopping and ducking by BattleHeight.
                if (member.IsDefeated || member.Sprite[0] == null)
                    Emulator.ClearSprite(1 + s);
                else
                {
                    Emulator.SetSprite(1 + s, member.Sprite[0]);
                    // Each member sits 16 pixels below the one before, and subtracting
                    // BattleHeight lifts the sprite.
                    Emulator.MoveSprite(1 + s, 216, 8 + s * 16 - member.BattleHeight);
                }
            }

            if (State == Doing.Choosing)
            {
                Emulator.Window(2, 12, 28, 7);
                // At most five options are printed, from top onward.
                for (int i = top; i < options.Count && i < top + 5; i++)
                    Emulator.Print(6, 13 + i - top, options[i]);
                // The pointer follows the highlighted row's place within the window, that row
                // being converted at 8 per row, and it is pulled left by Menu.CursorBounce.
                Emulator.MoveSprite(0, 32 - Menu.CursorBounce, (13 + selected - top) * 8);
            }
        }

        #endregion

        #region Rounds

        /// <summary>
        /// The worn items' round hooks queue their lines here; while the battle is doing its
        /// pre-round scripts, Script.Play leaves starting them to the battle.
        /// </summary>
        private void beginRound()
        {
            // Counted up before choosing, so the first round is 1.
            Round++;
            State = Doing.PreRoundScripts;
            // Defend lasts one round: the list empties before the next round's picks are made.
            defending.Clear();
            foreach (Character member in party)
                if (!member.IsDefeated)
                    foreach (ItemSlot slot in worn(member))
                        slot.Item.OnRoundBegin?.Invoke(member, slot, this);
            Script.Play();
        }

        /// <summary>
        /// An ambush takes the first round from the party, and Sleep or Immobilize keep it still.
        /// </summary>
        private void beginChoosing()
        {
            // State is Choosing from here on, even when a sleep, an immobilize or an ambush goes
            // straight to act.
            turns.Clear();
            State = Doing.Choosing;
            chooser = -1;
            // Sleep or Immobilize on the party's side stops every member. Each standing one gets
            // an empty turn, which shows the CantMove line when its place comes. The enemies still
            // act.
            if (PlayerHasEffectType(StatusEffect.Type.Sleep) || PlayerHasEffectType(StatusEffect.Type.Immobilize))
            {
                foreach (Character member in party)
                    if (!member.IsDefeated)
                        turns.Add(new Turn { Actor = member });
                act();
            }
            else if (isAmbush && Round == 1)
                act();
            else
                nextChooser();
        }

        private void nextChooser()
        {
            // Defeated members are skipped. Once past the last member, all picks are made and the
            // round begins.
            do
                chooser++;
            while (chooser < party.Length && party[chooser].IsDefeated);

            if (chooser < party.Length)
                pick("Command");
            else
                act();
        }

        /// <summary>
        /// A queued enemy turn goes first and takes the place of that enemy's own; then everyone
        /// acts by speed, spells that go first ahead of the rest.
        /// </summary>
        private void act()
        {
            Emulator.ClearSprite(0);
            // Collected before any turn runs, so defending already counts against enemies faster
            // than the defender.
            foreach (Turn turn in turns)
                if (turn.Command == "Defend")
                    defending.Add(turn.Actor);

            // Only the oldest queued turn is used. The enemy it names skips its usual turn this
            // round, and the remaining queued turns wait for later rounds.
            Turn queued = enemyQueue.Count > 0 ? enemyQueue.Dequeue() : null;
            if (queued != null)
                turns.Add(queued);
            foreach (Enemy enemy in EnemyParty)
                if (!enemy.IsDefeated && (queued == null || queued.Actor != enemy))
                    turns.Add(enemyTurn(enemy));

            // Queued turns and spells that go first get int.MaxValue and everyone else their SPD.
            // Because || binds tighter than ?:, the key for a queued turn never reads Actor, which
            // may be null. OrderByDescending is stable, so ties keep the insertion order: party
            // turns in member order, then the queued turn, then enemies in EnemyParty order.
            turns = turns.OrderByDescending(turn => turn.Queued || (turn.Magic?.Spell ?? turn.Spell)?.GoesFirst == true ? int.MaxValue : turn.Actor.SPD).ToList();
            State = Doing.Acting;
            nextTurn();
        }

        private Turn enemyTurn(Enemy enemy)
        {
            // Effects are side-wide, so sleep or immobilize on the enemy side idles every enemy,
            // and each gets an empty turn.
            if (EnemyHasEffectType(StatusEffect.Type.Sleep) || EnemyHasEffectType(StatusEffect.Type.Immobilize))
                return new Turn { Actor = enemy };
            // One turn in three an enemy with spells casts one of them.
            if (enemy.Type.Spells.Count > 0 && !EnemyHasEffectType(StatusEffect.Type.Mute) && Game.RNG.Next(3) == 0)
                return new Turn { Actor = enemy, Command = "Magic", Spell = enemy.Type.Spells[Game.RNG.Next(enemy.Type.Spells.Count)] };
            return new Turn { Actor = enemy, Command = "Attack" };
        }

        /// <summary>
        /// The outcome is checked before each turn, so nothing needs doing after one.
        /// </summary>
        private void nextTurn()
        {
            // Checked before every turn, so a side is beaten as soon as its last member falls, and
            // any turns left in the list are dropped. Enemies are checked first.
            if (Array.TrueForAll(EnemyParty, enemy => enemy.IsDefeated))
            {
                win();
                return;
            }
            if (Array.TrueForAll(party, member => member.IsDefeated))
            {
                lose();
                return;
            }
            if (turns.Count == 0)
            {
                endRound();
                return;
            }

            Turn turn = turns[0];
            turns.RemoveAt(0);
            // A queued turn still comes when its caster has fallen.
            if (turn.Actor != null && turn.Actor.IsDefeated && !turn.Queued)
            {
                nextTurn();
                return;
            }

            Readout.LogBreak();
            (turn.Actor as Character)?.Jump(3);
            switch (turn.Command)
            {
                case "Attack":
                    attack(turn.Actor, turn.Target);
                    break;
                case "Magic":
                    // A party cast goes through its slot and marks it used for spell EXP. A bare
                    // Spell is an enemy or queued cast.
                    if (turn.Magic != null)
                    {
                        turn.Magic.WasUsedThisBattle = true;
                        turn.Magic.Spell.BattleUse(this, turn.Actor);
                    }
                    else
                        turn.Spell?.BattleUse(this, turn.Actor);
                    break;
                case "Items":
                    // The item's own BattleUse gets the slot and the battle, and is left to spend
                    // or keep the item.
                    turn.Item.Item.BattleUse(turn.Item, this);
                    break;
                // The halving was already set up in act. This only shows the line.
                case "Defend":
                    Readout.Queue(line("Defends", turn.Actor));
                    break;
                case "Escape":
                    escape(turn.Actor);
                    break;
                default:
                    // Empty turns land here. A turn without an actor shows nothing.
                    if (turn.Actor != null)
                        Readout.Queue(line("CantMove", turn.Actor));
                    break;
            }
        }

        /// <summary>
        /// Poison and Regain work on their side, every effect loses a turn, the spent ones wear
        /// off, and the worn items' round-end hooks run.
        /// </summary>
        private void endRound()
        {
            // Each side's effects work on that side's standing combatants. The party goes first.
            wearOn(PlayerEffects, party);
            wearOn(EnemyEffects, EnemyParty);
            foreach (Character member in party)
                if (!member.IsDefeated)
                    foreach (ItemSlot slot in worn(member))
                        slot.Item.OnRoundEnd?.Invoke(member, slot, this);
            beginRound();
        }

        private void wearOn(List<StatusEffect> effects, Combatant[] side)
        {
            // Each effect works once on every standing member of the side, and then its duration
            // drops by one per round, however many it touched.
            foreach (StatusEffect effect in effects)
            {
                foreach (Combatant one in side)
                    if (!one.IsDefeated)
                    {
                        // A sixteenth of MaxHP a round, and poison leaves at least 1 HP.
                        if (effect.Effect == StatusEffect.Type.Poison)
                            one.HP = Mather.LargestOf(1, one.HP - Mather.LargestOf(1, one.MaxHP / 16));
                        else if (effect.Effect == StatusEffect.Type.Regain)
                            one.HP = Mather.SmallestOf(one.MaxHP, one.HP + Mather.LargestOf(1, one.MaxHP / 16));
                    }
                effect.Duration--;
                if (effect.Duration <= 0)
                    Readout.Queue(effect.WearOff ?? Game.String("WearOff", "Battle").Replace("$EFFECT$", effect.Name));
            }
            // Spent effects are removed only after the loop, since the list can't change while
            // foreach walks it.
            effects.RemoveAll(effect => effect.Duration <= 0);
        }

        #endregion

        #region Choosing

        /// <summary>
        /// Fills the list for the command, the target, the spell or the item.
        /// </summary>
        private void pick(string what)
        {
            // The list is always built for the member at chooser, so chooser must point at a
            // standing member before this is called.
            Character member = party[chooser];
            picking = what;
            choices.Clear();
            options.Clear();
            switch (what)
            {
                case "Command":
                    // Escape is offered only when CanEscape; the order here is the order of the
                    // rows.
                    choices.AddRange(new[] { "Attack", "Magic", "Items", "Defend" });
                    if (CanEscape)
                        choices.Add("Escape");
                    foreach (string command in choices)
                        options.Add(Game.String(command, "Battle"));
                    break;
                case "Attack":
                    // Only standing enemies can be targeted, so the indexes of choices no longer
                    // match EnemyParty.
                    foreach (Enemy enemy in EnemyParty)
                        if (!enemy.IsDefeated)
                        {
                            choices.Add(enemy);
                            options.Add(enemy.Name);
                        }
                    break;
                case "Magic":
                    // Every slot is listed, used or not. Whether the spell can be cast is left to
                    // its BattleUse.
                    foreach (SpellSlot slot in member.Magic)
                    {
                        choices.Add(slot);
                        options.Add(slot.Spell.Name);
                    }
                    break;
                case "Items":
                    foreach (ItemSlot slot in usableItems(member))
                    {
                        choices.Add(slot);
                        options.Add(slot.Item.Name);
                    }
                    break;
            }
            // Each new list opens at its first row.
            selected = 0;
            top = 0;
            // The pointer sprite is set again on every pick, because act clears slot 0 when acting
            // begins.
            Emulator.SetSprite(0, Menu.Pointer);
        }

        /// <summary>
        /// The bag's items and the member's own gear that can be used in battle.
        /// </summary>
        private static List<ItemSlot> usableItems(Character member)
        {
            // The bag's items come first, then the member's worn gear. Only slots whose item has a
            // BattleUse are kept, and both parts are filtered the same way.
            List<ItemSlot> slots = Party.Inventory.Contents.FindAll(slot => slot.Item.BattleUse != null);
            slots.AddRange(Array.FindAll(worn(member), slot => slot.Item.BattleUse != null));
            return slots;
        }

        private void choose()
        {
            // Up and down move the highlight and wrap around within 0 and the count through
            // Mather.Wrap.
            if (Controls.PressedUp || Controls.PressedDown)
            {
                Sound.Play(Sound.MenuMove);
                selected = Mather.Wrap(selected + (Controls.PressedUp ? -1 : 1), 0, choices.Count);
                // Keeps the highlight within the five rows shown. Example: with top 0, moving to
                // row 5 gives max(0, 1) = 1, then min(5, 1) = 1, so rows 1 to 5 show. Jumping to
                // row 7 with top 0 gives top 3.
                top = Mather.SmallestOf(selected, Mather.LargestOf(top, selected - 4));
            }
            else if (Controls.PressedSelect)
                chosen(choices[selected]);
            else if (Controls.PressedCancel)
            {
                Sound.Play(Sound.Cancel);
                // Back to the commands, or to the member who chose before.
                if (picking == "Command" && turns.Count > 0)
                {
                    // The last turn's actor is the member who chose before, because turns only
                    // holds the party's picks in member order during choosing.
                    chooser = Array.IndexOf(party, turns[turns.Count - 1].Actor);
                    turns.RemoveAt(turns.Count - 1);
                }
                pick("Command");
            }
        }

        private void chosen(object choice)
        {
            Character member = party[chooser];
            if (picking == "Command")
            {
                string command = (string)choice;
                // Pinned commands, magic without spells or under Mute, and items without any are refused.
                if (command == "Attack" && PlayerHasEffectType(StatusEffect.Type.PinnedAttack)
                    || command == "Defend" && PlayerHasEffectType(StatusEffect.Type.PinnedDefend)
                    || command == "Magic" && (PlayerHasEffectType(StatusEffect.Type.PinnedMagic) || PlayerHasEffectType(StatusEffect.Type.Mute) || member.Magic.Count == 0)
                    || command == "Items" && (PlayerHasEffectType(StatusEffect.Type.PinnedItems) || usableItems(member).Count == 0))
                {
                    Sound.Play(Sound.MenuInvalid);
                    return;
                }
                Sound.Play(Sound.MenuSelect);
                // Defend and Escape need no target, so they become a turn at once.
                if (command == "Defend" || command == "Escape")
                {
                    turns.Add(new Turn { Actor = member, Command = command });
                    nextChooser();
                }
                else
                    pick(command);
                return;
            }
            Sound.Play(Sound.MenuSelect);
            // Only the field matching the choice's type is filled; the as casts leave the others
            // null. Target is null for spells and items.
            turns.Add(new Turn { Actor = member, Command = picking, Target = choice as Enemy, Magic = choice as SpellSlot, Item = choice as ItemSlot });
            nextChooser();
        }

        #endregion

        #region Acting

        private void attack(Combatant attacker, Combatant target)
        {
            // A fallen target gives way to another one on the same side.
            if (target == null || target.IsDefeated)
            {
                // The fallback looks at the side opposite the attacker: enemies for a party
                // member, the party for an enemy. It picks one of the standing ones at random.
                Combatant[] others = Array.FindAll(attacker is Character ? (Combatant[])EnemyParty : party, one => !one.IsDefeated);
                if (others.Length == 0)
                    return;
                target = others[Game.RNG.Next(others.Length)];
            }
            Readout.Queue(line("Attacks", attacker));
            // A party member's attack plays their weapon item's sound; an enemy's plays a fixed
            // sound.
            Sound.Play(attacker is Character ? ((Character)attacker).Weapon.Item.Sound : 7);
            if (CalculateHit(attacker, target))
                DealDamage(attacker, target, CalculateDamage(target, attacker.Attack, attacker.Attack + attacker.Attack / 4, attacker.AttackElement), attacker.AttackElement);
            else
                Readout.Queue(Game.String("Miss", "Battle"));
        }

        /// <summary>
        /// Half the time, and more for a member faster than the fastest enemy.
        /// </summary>
        private void escape(Combatant member)
        {
            // Only standing enemies count toward the fastest speed. With none standing it stays 0.
            int fastest = 0;
            foreach (Enemy enemy in EnemyParty)
                if (!enemy.IsDefeated)
                    fastest = Mather.LargestOf(fastest, enemy.SPD);
            // Example: a member with SPD 30 against a fastest enemy of 20 succeeds on rolls 0 to
            // 59 out of 100, 60 percent. A chance of 100 or more always succeeds, and one of 0 or
            // less never does.
            if (Game.RNG.Next(100) < 50 + member.SPD - fastest)
            {
                Sound.Play(16);
                Readout.Queue(Game.String("Escaped", "Battle"));
                Escape();
            }
            else
                Readout.Queue(Game.String("NoEscape", "Battle"));
        }

        /// <summary>
        /// The party gets away once the text has been shown.
        /// </summary>
        public void Escape()
        {
            // Counted here, so an escape started from outside the battle is recorded too. Any
            // turns left in the round are not run, because Advance in the Over state leaves.
            Game.Records.Retreats++;
            outcome = Outcome.Escaped;
            State = Doing.Over;
        }

        public bool CalculateHit(Combatant attacker, Combatant target)
        {
            // An invisible target is always missed, and no roll is made.
            if (target.IsInvisible)
                return false;
            // Example: attacker SPD 10 against target SPD 20 gives 80. Blind on the attacker's
            // side halves that to 40, so a roll of 0 to 39 out of 100 hits.
            int chance = 90 + attacker.SPD - target.SPD;
            if (attacker is Character ? PlayerHasEffectType(StatusEffect.Type.Blind) : EnemyHasEffectType(StatusEffect.Type.Blind))
                chance /= 2;
            return Game.RNG.Next(100) < chance;
        }

        /// <summary>
        /// A roll from potency to maximum less the target's defense (half of it against magic),
        /// doubled on a weakness and halved on a strength, when defending, and against magic under
        /// AntiMagic. It is at least 1, 0 when the target is immune, and negative when it absorbs.
        /// </summary>
        public int CalculateDamage(Combatant target, int potency, int maximum, Element element, bool isMagic = false)
        {
            if (target == null || target.IsImmuneTo(element))
                return 0;
            // The + 1 makes maximum reachable, since Random.Next's upper bound is exclusive.
            // LargestOf keeps the upper bound from falling below potency, which would make Next
            // throw. Example: potency 20, maximum 25, Defense 10 gives 10 to 15 for a weapon, or
            // 15 to 20 as magic with half the defense.
            int damage = Game.RNG.Next(potency, Mather.LargestOf(potency, maximum) + 1) - (isMagic ? target.Defense / 2 : target.Defense);
            if (target.IsWeakAgainst(element))
                damage *= 2;
            if (target.IsStrongAgainst(element))
                damage /= 2;
            // Being in defending counts only for this round, and NoDefend turns the halving off.
            if (defending.Contains(target) && !NoDefend)
                damage /= 2;
            if (isMagic && (target is Character ? PlayerHasEffectType(StatusEffect.Type.AntiMagic) : EnemyHasEffectType(StatusEffect.Type.AntiMagic)))
                damage /= 2;
            // The floor of 1 comes after all the halving, so a roll below the target's defense
            // still does 1.
            damage = Mather.LargestOf(1, damage);
            return target.Absorbs.Contains(element) ? -damage : damage;
        }

        /// <summary>
        /// Empty slots (null or Character.None) and fallen targets are passed over; a fallen
        /// member's worn items may bring them back.
        /// </summary>
        public void DealDamage(Combatant attacker, Combatant target, int damage, Element element)
        {
            // No text is shown for a target that can't be hit.
            if (target == null || target == Character.None || target.IsDefeated)
                return;
            if (damage <= 0)
            {
                if (damage == 0)
                    Readout.Queue(line("Unharmed", target));
                else
                {
                    // Damage is negative here, so subtracting heals. Example: -12 at HP 90 of 100
                    // gives 102, capped to 100; the line still reports 12.
                    target.HP = Mather.SmallestOf(target.MaxHP, target.HP - damage);
                    Readout.Queue(line("Absorbs", target).Replace("$AMOUNT$", (-damage).ToString()));
                }
                return;
            }

            target.HP -= damage;
            Readout.Queue(line("Damage", target).Replace("$AMOUNT$", damage.ToString()));
            // Only a party member's hit counts, and an attacker that is null or an enemy never
            // does.
            if (attacker is Character && damage >= bigHit)
                Achievements.BigHit.Unlock();
            // An enemy blinks its name. A member ducks and flashes its name. Both counters start
            // at 16, which display turns into four blinks.
            if (target is Enemy)
                ((Enemy)target).BlinkFor = 16;
            else
            {
                ((Character)target).Duck(3);
                ((Character)target).BattleFlash = 16;
            }
            if (target.HP > 0)
                return;

            // Overkill is clamped to 0 before the fall is recorded.
            target.HP = 0;
            target.IsDefeated = true;
            if (target is Enemy)
            {
                EnemiesLeft--;
                Game.Records.Kills++;
                Readout.Queue(line("Defeated", target));
            }
            else
            {
                PartyMembersLeft--;
                Game.Records.Deaths++;
                Readout.Queue(line("Falls", target));
                // Every worn slot's death hook runs after the member is marked defeated, so a hook
                // that brings the member back has the final say.
                foreach (ItemSlot slot in worn((Character)target))
                    slot.Item.OnWearerDeath?.Invoke(target, slot, this);
            }
        }

        /// <summary>
        /// Adds a turn for the enemy side; each round the oldest queued one goes first. A null
        /// enemy makes an empty turn.
        /// </summary>
        public void QueueEnemyAction(Enemy enemy, Spell spell)
        {
            // Queued is what sorts the turn first and lets it run after its caster falls.
            enemyQueue.Enqueue(new Turn { Actor = enemy, Command = "Magic", Spell = spell, Queued = true });
        }

        #endregion

        #region Status Effects

        /// <summary>
        /// An ailment misses a party that is wholly immune to its element.
        /// </summary>
        public void ApplyStatusEffectToPlayer(StatusEffect effect)
        {
            // Good effects are always added. Effects are not merged, so adding one of a type
            // already present gives two that wear off apart.
            if (effect.IsGood || !Party.IsImmuneTo(effect.Element))
                PlayerEffects.Add(effect);
        }

        public void ApplyStatusEffectToEnemy(StatusEffect effect)
        {
            // An ailment is added if at least one standing enemy is not immune to its element.
            // Fallen enemies are ignored in that test.
            if (effect.IsGood || !Array.TrueForAll(EnemyParty, enemy => enemy.IsDefeated || enemy.IsImmuneTo(effect.Element)))
                EnemyEffects.Add(effect);
        }

        public void ClearStatusEffectFromPlayer(StatusEffect.Type type)
        {
            // Removes every effect of the type, including duplicates added separately.
            PlayerEffects.RemoveAll(effect => effect.Effect == type);
        }

        public void ClearStatusEffectFromEnemy(StatusEffect.Type type)
        {
            EnemyEffects.RemoveAll(effect => effect.Effect == type);
        }

        public void ClearBuffsFromPlayer()
        {
            PlayerEffects.RemoveAll(effect => effect.IsGood);
        }

        public void ClearBuffsFromEnemy()
        {
            EnemyEffects.RemoveAll(effect => effect.IsGood);
        }

        public void ClearDebuffsFromPlayer()
        {
            PlayerEffects.RemoveAll(effect => !effect.IsGood);
        }

        public void ClearDebuffsFromEnemy()
        {
            EnemyEffects.RemoveAll(effect => !effect.IsGood);
        }

        public bool PlayerHasEffectType(StatusEffect.Type type)
        {
            return PlayerEffects.Exists(effect => effect.Effect == type);
        }

        public bool EnemyHasEffectType(StatusEffect.Type type)
        {
            return EnemyEffects.Exists(effect => effect.Effect == type);
        }

        public bool PlayerHasAnyBuffs()
        {
            return PlayerEffects.Exists(effect => effect.IsGood);
        }

        public bool EnemyHasAnyBuffs()
        {
            return EnemyEffects.Exists(effect => effect.IsGood);
        }

        public bool PlayerHasAnyAilments()
        {
            return PlayerEffects.Exists(effect => !effect.IsGood);
        }

        #endregion

        #region Ending

        /// <summary>
        /// The standing members share nothing: each gains the whole experience, and the spells
        /// they used gain it too, growing into their upgrades.
        /// </summary>
        private void win()
        {
            // The next Advance sees Over and leaves, once the payout lines below have been shown.
            outcome = Outcome.Won;
            State = Doing.Over;
            Game.Records.Victories++;
            Achievements.Battle1.Unlock();
            Achievements.Battle50.Advance();
            Achievements.Battle250.Advance();
            Achievements.Battle1000.Advance();
            Achievements.Battle3000.Advance();
            Music.Play(5);
            // Stamps the playtime of this victory into the static VictoryAt.
            VictoryAt = Game.TotalPlaytime;

            int money = 0;
            int loot = 0;
            // Money and loot add up over every enemy in the party. All are defeated by the time
            // win is called.
            foreach (Enemy enemy in EnemyParty)
            {
                money += enemy.Type.Money;
                loot += enemy.Type.Loot;
            }
            Readout.LogBreak();
            Readout.Queue(Game.String("Victory", "Battle"));
            Readout.Queue(Game.String("EXP", "Battle").Replace("$AMOUNT$", Experience.ToString()));
            Readout.Queue(Game.String("Money", "Battle").Replace("$AMOUNT$", money.ToString()));
            // The money line is queued whatever the amount, but the loot line only when there is
            // loot.
            Party.GetMoney(money);
            if (loot > 0)
            {
                Readout.Queue(Game.String("Loot", "Battle").Replace("$AMOUNT$", loot.ToString()));
                Party.Loot += loot;
                Game.Records.TotalLoot += loot;
            }

            foreach (Character member in party)
            {
                if (member.IsDefeated)
                    continue;
                member.EXP += Experience;
                // Several levels can be gained at once. The loop stops at MaxLevel even when EXP
                // still exceeds Next.
                while (member.Level < Character.MaxLevel && member.EXP >= member.Next)
                {
                    member.LevelUp();
                    Readout.Queue(line("LevelUp", member).Replace("$LEVEL$", member.Level.ToString()));
                }
                // Unlocked for each standing member who ends the battle at the top level, not only
                // on reaching it.
                if (member.Level >= Character.MaxLevel)
                    Achievements.Max.Unlock();
                foreach (SpellSlot slot in member.Magic)
                    if (slot.WasUsedThisBattle && slot.Spell.Upgrade != null)
                    {
                        slot.EXP += Experience;
                        // At most one upgrade per slot per battle. The slot's EXP starts again
                        // from 0 under the new spell.
                        if (slot.EXP >= slot.UpgradeCost)
                        {
                            Readout.Queue(line("SpellUp", member).Replace("$SPELL$", slot.Spell.Name).Replace("$UPGRADE$", slot.Spell.Upgrade.Name));
                            slot.Spell = slot.Spell.Upgrade;
                            slot.EXP = 0;
                            Achievements.LeveledMagic.Unlock();
                            // Reaching a spell that has no further upgrade unlocks FullMagic.
                            if (slot.Spell.Upgrade == null)
                                Achievements.FullMagic.Unlock();
                        }
                    }
            }
        }

        private void lose()
        {
            outcome = Outcome.Lost;
            State = Doing.Over;
            // Music stops here; a loss that goes on through OnLoss only resumes music when it
            // returns to the area map.
            Music.Stop();
            Readout.LogBreak();
            Readout.Queue(Game.String("Defeat", "Battle"));
        }

        /// <summary>
        /// A loss with OnLoss goes on with the story, the fallen back on their feet with 1 HP;
        /// without it, the game is over.
        /// </summary>
        private void leave()
        {
            // Update sets IsDeaf from the party's effects on every frame, so it has to be cleared
            // once the battle stops updating.
            Party.IsDeaf = false;
            if (outcome == Outcome.Lost && OnLoss == null)
            {
                new GameOver().Set();
                return;
            }
            // A loss only reaches here when OnLoss is set, and then the fallen stand again with 1
            // HP.
            if (outcome == Outcome.Lost)
                foreach (Character member in party)
                    if (member.IsDefeated)
                    {
                        member.IsDefeated = false;
                        member.HP = 1;
                    }

            // The state switch comes before the HP clamp and the hooks, so OnWin and OnLoss run
            // after the party is back at returnTo.
            returnTo.Set();
            // The buffs are gone, so HP comes down to the plain MaxHP.
            foreach (Character member in party)
                if (member.HP > member.MaxHP)
                    member.HP = member.MaxHP;
            // An escape calls neither hook, and like a loss it resumes the area map's music when
            // going back there.
            if (outcome == Outcome.Won)
                OnWin?.Invoke();
            else
            {
                if (returnTo == Game.AreaMap)
                    Game.AreaMap.ResumeMusic();
                if (outcome == Outcome.Lost)
                    OnLoss();
            }
        }

        #endregion

        private static ItemSlot[] worn(Character member)
        {
            // Always four slots in this order: weapon, armor, then the two accessories. The round
            // hooks, the death hook and usableItems all walk them in this order.
            return new[] { member.Weapon, member.Armor, member.Accessory1, member.Accessory2 };
        }

        private static string line(string handle, Combatant who)
        {
            // Looks up a battle text by handle and fills in the combatant's name; the callers fill
            // in any other placeholders.
            return Game.String(handle, "Battle").Replace("$NAME$", who.Name);
        }
    }
}
