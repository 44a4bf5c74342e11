using VisionRiders.OFE;
using CalveVan.Emulation;

namespace CalveVan.Title
{
  /// <summary>
  /// Shown instead of the logo when the new graphics are off: the title for two seconds, or until
  /// Select, then the title screen.
  /// </summary>
  public class Intro : AppState
  {
    const int holdFor = 120;

    int timer;

    protected override void Setup()
    {
      base.Setup();

      Emulator.Clear();
      Emulator.ClearAllSprites();
      Emulator.PrintCenter(16, 13, Program.Strings.Get("Title", "Program"));
      timer = 0;
    }

    public override void Update(float seconds)
    {
      base.Update(seconds);

      timer++;
      if (timer >= holdFor || Controls.PressedSelect)
        new TitleScreen().Set();
    }
  }
}
