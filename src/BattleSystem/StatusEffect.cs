/*
 * Holds one status effect: a display name looked up by handle, whether it helps, its kind, its
 * element and its duration.
 */
using System;
using VisionRiders.OFE.Data;
using VisionRiders.OFE.Graphics;
using VisionRiders.OFE.Input;
using CalveVan.Characters;

namespace CalveVan.BattleSystem
{
	public class StatusEffect
	{
		public enum Type { AntiMagic, Bait, Barrier, Blind, Deaf, Double, Drunk, Fast, Fury, HalfCast, Immobilize, MaxHPdown, MaxHPup, Mute, Panic, PinnedAttack, PinnedDefend, PinnedItems, PinnedMagic, Poison, Regain, Sap, Sleep, Slow, Triple, Weak }


		public string Name;
		public string WearOff;
		public bool IsGood;
		public StatusEffect.Type Effect;
		public int Duration;
		/// <summary>
		/// The constructor sets neither WearOff nor Buff; callers must assign them.
		/// </summary>
		public Stats Buff;
		public Element Element;


		public static void Init()
		{
		}


		public StatusEffect(string handle, bool isGood, Type effect, Element element, int duration)
		{
			// The handle is resolved in the Status strings, and only the looked-up text is stored.
			this.Name = Game.String(handle, "Status");
			this.IsGood = isGood;
			this.Effect = effect;
			this.Duration = duration;

			Element = element;
		}
	}
}
