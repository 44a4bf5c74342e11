using System;
using System.Collections.Generic;
using VisionRiders.OFE;
using CalveVan.Audio;
using CalveVan.Emulation;
using CalveVan.Scripting;

namespace CalveVan.Title
{
  /// <summary>
  /// Scrolling text: the opening of a new game and the end credits. The text rises from below
  /// the screen one pixel every few updates; Select skips to the end.
  /// </summary>
  public class Crawl : AppState
  {
    const int updatesPerPixel = 2;
    const int entries = 10;

    List<string> rows;
    int track;
    Action after;
    int timer, scroll, printed;

    Crawl(string section, int track, Action after)
    {
      // One blank row between entries; each entry is broken up to fit the screen.
      rows = new List<string>();
      for (int i = 1; i <= entries; i++)
      {
        rows.AddRange(Readout.BreakUpLine(Program.Strings.Get((i * 10).ToString(), section, "Crawl"), 28));
        rows.Add("");
      }
      this.track = track;
      this.after = after;
    }

    /// <summary>
    /// The opening of a new game; it ends on the area map with the opening scene.
    /// </summary>
    public static void Opening()
    {
      new Crawl("Opening", 0, delegate
      {
        Game.AreaMap.InitialSet();
        Scene.Opening();
      }).Set();
    }

    /// <summary>
    /// The end credits; they end at the title screen.
    /// </summary>
    public static void Credits()
    {
      new Crawl("Credits", 30, () => new TitleScreen().Set()).Set();
    }

    protected override void Setup()
    {
      base.Setup();

      Emulator.Clear();
      Emulator.ClearAllSprites();
      Music.Play(track);
    }

    public override void Update(float seconds)
    {
      base.Update(seconds);

      // Done once the last row has gone off the top of the 28-row screen.
      if (Controls.PressedSelect || scroll >= (rows.Count + 28) * 8)
      {
        Emulator.Shift(512, 448);
        after();
        return;
      }

      timer++;
      if (timer % updatesPerPixel == 0)
        scroll++;

      // Row r is printed just below the screen, at row 28 + r, as it is about to come into view;
      // the map wraps, so it takes the place of a row that has already gone off the top.
      while (printed < rows.Count && printed * 8 <= scroll)
      {
        Emulator.Fill(0, 28 + printed, 32, 1);
        Emulator.PrintCenter(16, 28 + printed, rows[printed]);
        printed++;
      }

      Emulator.Shift(512, 448 + scroll);
    }
  }
}
