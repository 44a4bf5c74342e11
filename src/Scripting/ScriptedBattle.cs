/*
 * Queues a battle against fixed enemies. Performing it counts the battle in the records, sets a
 * Battle with the music, escape rule and win and loss actions, then calls Next at once.
 */
using CalveVan.Audio;
using CalveVan.BattleSystem;
using System;

namespace CalveVan.Scripting
{
	public struct ScriptedBattle : IDirection
	{
		public int Music;
		public EnemyType[] Enemies;
		public bool CanEscape;
		public Action OnWin;
		public Action OnLoss;

		public ScriptedBattle(int music, bool isEscapable, Action victoryDo, Action defeatDo, params EnemyType[] enemies)
		{
			Music = music;
			CanEscape = isEscapable;
			OnWin = victoryDo;
			OnLoss = defeatDo;
			Enemies = enemies;
			Script.Add(this);
		}
		public void Perform()
		{
			Game.Records.Battles++;
			var battle = new Battle(false, Enemies);
			battle.MusicTrack = Music;
			battle.CanEscape = CanEscape;
			battle.OnWin = OnWin;
			battle.OnLoss = OnLoss;
			battle.Set();
			Script.Next();
		}
	}
}
