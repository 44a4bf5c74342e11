using System;
using VisionRiders.OFE;
using CalveVan.Audio;
using CalveVan.Characters;
using CalveVan.Emulation;
using CalveVan.Menus;
using CalveVan.Scripting;
using CalveVan.Title;

namespace CalveVan.BattleSystem
{
    /// <summary>
    /// The screen after a lost battle: retreat to the safe point or give up.
    /// </summary>
    public class GameOver : AppState
    {
        /// <summary>
        /// Runs when the party retreats after a lost battle.
        /// </summary>
        public static Action RetreatScript { get; set; }

        Menu menu;

        protected override void Setup()
        {
            base.Setup();

            Game.Records.Defeats++;
            Emulator.Clear();
            Emulator.ClearAllSprites();
            Emulator.PrintCenter(16, 8, Game.String("Title", "GameOver"));
            Music.Play(9);

            menu = new Menu(12, 16, choose, "Retreat", "GiveUp");
        }

        protected override void Close()
        {
            base.Close();
            menu.Dispose();
        }

        public override void Update(float seconds)
        {
            base.Update(seconds);
            menu.Update();
        }

        /// <summary>
        /// A retreat puts the party at its safe point with everyone's HP restored, then runs the
        /// retreat script once.
        /// </summary>
        void choose(string option)
        {
            Sound.Play();
            if (option == "GiveUp")
            {
                new TitleScreen().Set();
                return;
            }

            foreach (Character member in Party.Members)
                if (member != null)
                {
                    member.IsDefeated = false;
                    member.HP = member.MaxHP;
                }
            Script.Flush();
            Party.WarpTo(Party.SafePointSector.X, Party.SafePointSector.Y, Party.SafePointTile.X, Party.SafePointTile.Y);
            Game.AreaMap.Set();
            Game.AreaMap.ResumeMusic();

            if (RetreatScript != null)
            {
                Action retreat = RetreatScript;
                RetreatScript = null;
                retreat();
            }
        }
    }
}
