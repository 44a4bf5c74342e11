/*
 * Plays a logo that builds up over eight steps of tile strips, holds for two seconds or until
 * select is pressed, plays back down, then switches to the title screen.
 */
using VisionRiders.OFE;
using VisionRiders.OFE.Graphics;
using CalveVan.Emulation;
using CalveVan.Audio;

namespace CalveVan.Title
{
  class VreLogo : AppState
  {
    /// <summary>
    /// Tile set mounted in Setup, so it must be assigned before this state starts.
    /// </summary>
    public static Texture Tiles;

    const int totalSteps = 8;
    const int framesPerStep = 4;
    const float holdSeconds = 2;

    /// <summary>
    /// step counts the strips shown, with 0 meaning blank; timer counts Update calls since the last
    /// change.
    /// </summary>
    int step, timer;
    bool isDone;

    protected override void Setup()
    {
      base.Setup();
      
      Emulator.Clear(31, 0);
      Emulator.ClearAllSprites();
      Emulator.SetBGColor(new Color8(7, 7, 3));

      Music.Stop();

      Emulator.MountTileSet(Tiles);
    }

    void Display()
    {
      if (step == 0)
      {
        Emulator.Clear(31, 0);
        return;
      }

      // Each step shows the next 24-by-4 block of tile rows, so step 3 reads rows 8 to 11.
      Emulator.SetMap(4, 12, SpriteMap.FromRectangle(0, (step - 1) * 4, 24, 4));
    }

    public override void Update(float seconds)
    {
      timer++;

      // Step 0 waits three times as long (12 calls), both before the first strip and before
      // leaving.
      if (step < totalSteps && ((step != 0 && timer >= framesPerStep) || (step == 0 && timer >= framesPerStep * 3)))
      {
        if (isDone && step <= 0)
        {
          (new TitleScreen()).Set();
          return;
        }

        if (!isDone)
        {
          step++;
        }
        else
        {
          step--;
        }
        Display();
        timer = 0;
        return;
      }
      // The hold lasts holdSeconds times Core.SetLPS calls, so with an SetLPS of 60 it is 120.
      if ((step == totalSteps && timer == holdSeconds * Core.SetLPS) || (!isDone && Controls.PressedSelect))
      {
        isDone = true;
        step--;
        timer = 0;
      }
    }
  }
}
