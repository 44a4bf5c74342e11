using System;
using VisionRiders.OFE;

namespace CalveVan.BattleSystem
{
    /// <summary>
    /// The screen after a lost battle.
    /// </summary>
    public class GameOver : AppState
    {
        /// <summary>
        /// Runs when the party retreats after a lost battle.
        /// </summary>
        public static Action RetreatScript { get; set; }
    }
}
