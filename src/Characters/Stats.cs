/*
 * Holds four core stat values, with component-wise + and - so that one set can be added to or
 * taken from another. It also draws one-row gauges cell by cell through Emulator.Set.
 * DrawHealthBar is DrawBar with Color.None, which lets the fill ratio choose the palette.
 */
using VisionRiders.OFE;
using VisionRiders.OFE.Graphics;
using VisionRiders.OFE.Data;

using CalveVan.BattleSystem;
using CalveVan.Emulation;


namespace CalveVan.Characters
{
    [OFEdataSerialize]
    public struct Stats
    {

        // character's statistics...
        public int MaxHP;
        public int STR;
        public int CON;
        public int SPD;
        
        public static Stats Zero;


        public static void DrawHealthBar(int x, int y, int width, int hp, int max)
        {
            DrawBar(x, y, width, hp, max, Color.None);
        }


        /// <summary>
        /// Each cell has two halves, so the bar resolves width*2 steps. For example, width 10, fill
        /// 30 and max 100 give ratio 0.3 and filling 6: three full cells, seven empty cells, and
        /// palette 2 because the ratio is below 0.5. Fill 1 of 100 rounds to 0, is raised to 1, and
        /// draws one half cell on palette 4.
        /// </summary>
        public static void DrawBar(int x, int y, int width, int fill, int max, Color color)
        {
            float ratio = (float)fill / max;
            int filling = Mather.Round(ratio * width * 2);
            if (fill > 0 && filling < 1) { filling = 1; } // always at least a little
            // A bar that isn't full never shows every half filled, and any nonzero fill shows at
            // least one half.
            if (fill < max && filling == width * 2) { filling = (width * 2) - 1; } // always room for a little
            int palette = 0; // by default, full health...
            if ((color == Color.None && ratio < 0.25) || color == Color.Red) { palette = 4; }
            else if ((color == Color.None && ratio < 0.50) || color == Color.Yellow) { palette = 2; }

            for (int i = 0; i < width; i++)
            {
                // Offset 0 draws a full cell, offset 1 a half cell, and 6 an empty cell, with the
                // palette added to the first two.
                if (i * 2 < filling)
                {
                    if (i * 2 + 1 < filling)
                        Emulator.Set(x, y, 0 + palette, 3);
                    else
                        Emulator.Set(x, y, 1 + palette, 3);
                }
                else
                    Emulator.Set(x, y, 6, 3);

                x++;
            }
        }


        public static Stats operator +(Stats stat1, Stats stat2)
        {
            Stats result;
            result.MaxHP = stat1.MaxHP + stat2.MaxHP;
            result.STR = stat1.STR + stat2.STR;
            result.CON = stat1.CON + stat2.CON;
            result.SPD = stat1.SPD + stat2.SPD;
            return result;
        }

        public static Stats operator -(Stats stat1, Stats stat2)
        {
            Stats result;
            result.MaxHP = stat1.MaxHP - stat2.MaxHP;
            result.STR = stat1.STR - stat2.STR;
            result.CON = stat1.CON - stat2.CON;
            result.SPD = stat1.SPD - stat2.SPD;
            return result;
        }

    }

}
