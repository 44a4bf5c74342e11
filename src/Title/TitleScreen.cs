/*
 * Shows the title over the program's tile sheet with the title music and a two-option menu. Update
 * feeds the menu, which calls choose with the option picked. Close disposes the menu that Setup
 * made, so each entry to this screen builds a fresh one.
 */
using VisionRiders.OFE;
using CalveVan.Audio;
using CalveVan.Emulation;
using CalveVan.Menus;

namespace CalveVan.Title
{
  /// <summary>
  /// The title, with a menu leading to the save slots and to the sound test.
  /// </summary>
  public class TitleScreen : AppState
  {
    Menu menu;

    protected override void Setup()
    {
      base.Setup();

      Emulator.MountTileSet(Program.Tiles);
      Emulator.Clear();
      Emulator.ClearAllSprites();
      Emulator.PrintCenter(16, 8, Program.Strings.Get("Title", "Program"));

      Music.Play(1);

      menu = new Menu(12, 16, choose, "Start", "SoundTest");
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

    void choose(string option)
    {
      Sound.Play();
      // Any option other than "Start" leads to the sound test.
      if (option == "Start")
        new SaveSelect().Set();
      else
        new SoundTest().Set();
    }
  }
}
