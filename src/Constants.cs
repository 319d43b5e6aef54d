using MDL.Draw.Renderer;
using MDL.Draw.Renderer.Preferences;

namespace AlveNex
{
  // Used in Program.cs, by StructureEditor (as its "Preferences") and by FindStructureSize.

  /// <summary>
  /// Static constants for the display options used when rendering and editing structures.
  /// </summary>
  static class Constants
  {
    /// <summary>
    /// The image DPI is the same 300 as DPI; a const may refer to one declared after it.
    /// </summary>
    public const ImageDPI ImgDPI = (ImageDPI)DPI;
    public const int DPI = 300;

    /// <summary>
    /// Returns a new instance on each call, so callers may change theirs without affecting others.
    /// </summary>
    public static DisplayPreferences GetPreferences()
    {
      return new DisplayPreferences()
      {
        ColorAtomsByType = false,
        ImageDPI = ImgDPI,
        ScaleFit = DisplayPreferences.ScaleType.Stereo,
        HydrogenDisplayMode = HydrogenDisplayMode.Terminal
      };
    }
  }
}
