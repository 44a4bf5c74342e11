using VisionRiders.OFE;
using CalveVan.Scripting;

namespace CalveVan.Title
{
  /// <summary>
  /// Scrolling text: the opening of a new game and the end credits.
  /// </summary>
  public class Crawl : AppState
  {
    /// <summary>
    /// The opening of a new game; it ends on the area map with the opening scene.
    /// </summary>
    public static void Opening()
    {
      Game.AreaMap.InitialSet();
      Scene.Opening();
    }

    /// <summary>
    /// The end credits; they end at the title screen.
    /// </summary>
    public static void Credits()
    {
      new TitleScreen().Set();
    }
  }
}
