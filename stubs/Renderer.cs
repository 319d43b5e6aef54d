// Stand-in for MDL.Draw's renderer, which no registry serves: it draws bonds as black lines and
// atoms other than carbon as their symbols, and nothing more.
using System;
using System.Drawing;
using System.Linq;
using MDL.Draw.Chemistry;
using MDL.Draw.Renderer;
using MDL.Draw.Renderer.Preferences;
using MDL.Draw.Rendering;

namespace MDL.Draw.Renderer.Preferences
{
  /// <summary>
  /// The display options that the renderer and the editor read.
  /// </summary>
  public class DisplayPreferences
  {
    public enum ScaleType { Stereo }

    public bool ColorAtomsByType { get; set; }
    public ImageDPI ImageDPI { get; set; }
    public ScaleType ScaleFit { get; set; }
    public HydrogenDisplayMode HydrogenDisplayMode { get; set; }
    public StructureScalingMode StructureScalingMode { get; set; }

    public void CopyTo(DisplayPreferences other)
    {
      other.ColorAtomsByType = ColorAtomsByType;
      other.ImageDPI = ImageDPI;
      other.ScaleFit = ScaleFit;
      other.HydrogenDisplayMode = HydrogenDisplayMode;
      other.StructureScalingMode = StructureScalingMode;
    }
  }

  // Its value is the dots per inch.
  public enum ImageDPI { }

  public enum HydrogenDisplayMode { Terminal }

  public enum StructureScalingMode { AutoScale }
}

namespace MDL.Draw.Rendering
{
  public enum StructureType { Native }
}

namespace MDL.Draw.Renderer
{
  /// <summary>
  /// Scales a molecule into a canvas and draws it.
  /// </summary>
  public class MoleculeRenderer
  {
    // Molfile units of one bond: the box is padded by half a bond on each side.
    const float BondLength = 1.5f;

    public DisplayPreferences prefs = new DisplayPreferences();
    int width, height;
    Molecule molecule;
    float scale;

    public void Resize(int width, int height)
    {
      this.width = width;
      this.height = height;
    }

    // The flag serves the maker's renderer only.
    public void AddMolecule(Molecule mol, bool update)
    {
      molecule = mol;
    }

    // A bond is drawn a fifth of an inch long, smaller only where the structure would not fit.
    public void ScaleMolecule()
    {
      var box = GetStructureBoundingBox();
      scale = Math.Min((int)prefs.ImageDPI / 5f / BondLength, Math.Min(width / box.Width, height / box.Height));
    }

    // Throws when the molecule has no atoms.
    public RectangleF GetStructureBoundingBox()
    {
      float left = molecule.Atoms.Min(a => a.X), right = molecule.Atoms.Max(a => a.X);
      float bottom = molecule.Atoms.Min(a => a.Y), top = molecule.Atoms.Max(a => a.Y);
      return RectangleF.FromLTRB(left - BondLength / 2, bottom - BondLength / 2, right + BondLength / 2, top + BondLength / 2);
    }

    public float screendistance(float distance)
    {
      return distance * scale;
    }

    // Draws the scaled molecule in the middle of the canvas; molfile y points up.
    internal void Draw(Graphics g)
    {
      var box = GetStructureBoundingBox();
      float dx = (width - screendistance(box.Width)) / 2, dy = (height - screendistance(box.Height)) / 2;
      Func<Atom, PointF> at = a => new PointF(dx + screendistance(a.X - box.Left), dy + screendistance(box.Bottom - a.Y));
      foreach (var b in molecule.Bonds)
      {
        g.DrawLine(Pens.Black, at(molecule.Atoms[b.First - 1]), at(molecule.Atoms[b.Second - 1]));
      }
      using (var font = new Font(FontFamily.GenericSansSerif, screendistance(BondLength) / 3, GraphicsUnit.Pixel))
      {
        foreach (var a in molecule.Atoms.Where(a => a.Symbol != "C"))
        {
          var size = g.MeasureString(a.Symbol, font);
          var p = at(a);
          p = new PointF(p.X - size.Width / 2, p.Y - size.Height / 2);
          g.FillRectangle(Brushes.White, new RectangleF(p, size));
          g.DrawString(a.Symbol, font, Brushes.Black, p);
        }
      }
    }
  }
}

namespace MDL.Draw.HeadlessRenderer
{
  /// <summary>
  /// Paints sketch bytes to a bitmap without a window.
  /// </summary>
  public class HeadlessRenderer
  {
    public DisplayPreferences Preferences { get; set; }

    public Bitmap PaintMolecule(byte[] skc, StructureType type, int width, int height)
    {
      var mol = MoleculeIO.ReadSkc(skc);
      var img = new Bitmap(width, height);
      using (var g = Graphics.FromImage(img))
      {
        g.Clear(Color.White);
        if (mol.Atoms.Count > 0)
        {
          var renderer = new MoleculeRenderer();
          Preferences.CopyTo(renderer.prefs);
          renderer.Resize(width, height);
          renderer.AddMolecule(mol, true);
          renderer.ScaleMolecule();
          renderer.Draw(g);
        }
      }
      return img;
    }
  }
}
