/*
 * Queues a sound step when built; performing it plays the sound at its volume and advances at
 * once.
 */
using System;
using CalveVan.Audio;

namespace CalveVan.Scripting
{
	public struct SFX : IDirection
	{
		public int Index;
		public float Volume;
		public SFX(int sound) : this(sound, 1f)
		{
		}
		public SFX(int sound, float volume)
		{
			Index = sound;
			Volume = volume;
			Script.Add(this);
		}
		public void Perform()
		{
			Sound.Play(Index, Volume);
			Script.Next();
		}
	}
}
