/*
 * Loads a structure from the .mol or skc file named by the first argument and, with --edit, lets
 * the user change it in a StructureEditor window. It then writes a PNG image, both skc and mol
 * forms, and a key=value data file next to the input. In edit mode WriteOutImageAndClose runs from
 * the EditorReturned handler, and its Application.Exit ends the loop started by Application.Run.
 * FindStructureSize measures the drawing on a trial renderer to size the image.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using MDL.Draw;
using MDL.Draw.Chemistry;
using MDL.Draw.Chemistry.IO;

using MDL.Draw.HeadlessRenderer;
using MDL.Draw.Renditor;
using MDL.Draw.Renderer;
using MDL.Draw.Renderer.Preferences;
using MDL.Draw.Rendering;

namespace AlveNex
{
  class Program
  {
    [STAThread]
    static void Main(string[] args)
    {
      var path = args[0];
      // Only an exact second argument "--edit" turns on editing; any other extra arguments are
      // ignored.
      var edit = args.Length > 1 && args[1] == "--edit";

      Console.Out.WriteLine(DateTime.Now.ToString("s") + " AlveNex command running with path: " + path);

      // Load either a skc or a mol.
      Molecule mol = null;
      var extension = System.IO.Path.GetExtension(path);
      // The comparison is case-sensitive, so a file ending in .MOL is read as skc bytes.
      if (extension == ".mol")
      {
        string molString = File.ReadAllText(path);
        MoleculeIO io = new MoleculeIO();
        mol = io.ReadMoleculeFromString(molString);
      }
      else
      {
        byte[] lBytes = File.ReadAllBytes(path);
        mol = MoleculeIO.ReadSkc(lBytes);
      }

      if (edit)
      {
        var renditor = new StructureEditor(mol);
        Console.Out.WriteLine(DateTime.Now.ToString("s") + " AlveNex: start editing");

        // Event handlers connected to the Editor events must be of the
        // MDL.Draw.Renditor.EditorReturnedHandler() delegate type.

        renditor.EditorReturned += delegate (object sender, EditorReturnedEventArgs e)
        {
          // When Validated is false the edit was cancelled: CANCELLED is printed and the process
          // exits with code 0 without writing any file.
          if (e.Validated)
          {
            Console.Out.WriteLine(DateTime.Now.ToString("s") + " AlveNex: end editing, writing out data and image...");

            // Read the edited sketch back and write out the image and data.
            mol = MoleculeIO.ReadSkc(Convert.FromBase64String(renditor.SketchString));
            // SketchString holds Base64 skc text, so it is decoded into bytes before being parsed
            // into the molecule that gets written out.
            WriteOutImageAndClose(path, mol);

          }
          else
          {
            Console.Out.WriteLine("CANCELLED");
            Environment.Exit(0);
          }
        };
        renditor.FireEditor();
        // Blocks on the editor's form until the handler ends the process or the application.
        Application.Run(renditor.FindForm());
      }
      else
      {
        WriteOutImageAndClose(path, mol);
      }
    }

    private static void WriteOutImageAndClose(string path, Molecule mol)
    {
      Console.Out.WriteLine(DateTime.Now.ToString("s") + " AlveNex: writing out image and closing...");

      OutputData lOutData = new OutputData();

      // Write out the .png next to the input file
      string basePath = System.IO.Path.GetDirectoryName(path);
      string fileName = System.IO.Path.GetFileName(path);
      // Output names extend the full input name, so input a.mol gives a.mol_img.png in the same
      // folder.
      lOutData.PngPath = System.IO.Path.Combine(basePath, fileName + "_img.png");

      // The skc bytes feed the renderer and are also saved, so the image and the saved sketch come
      // from the same serialization.
      byte[] skcBytes = SkcWriter.GenerateSkcByteArray(mol);
      string mstring = mol.MolfileString;

      HeadlessRenderer r = new HeadlessRenderer();
      r.Preferences = Constants.GetPreferences();

      int width, height;
      FindStructureSize(mol, r.Preferences, out width, out height);
      Bitmap img = r.PaintMolecule(skcBytes, StructureType.Native, width, height);
      lOutData.Width = width;
      lOutData.Height = height;
      img.Save(lOutData.PngPath, ImageFormat.Png);

      Console.Out.WriteLine(DateTime.Now.ToString("s") + " AlveNex: img written, writing img path and closing; that's all folks!");

      // Save the original version we got (skc or mol) and also store the other one
      if (System.IO.Path.GetExtension(path) == ".mol")
      {
        // The input file is overwritten with the regenerated content, so after editing it holds
        // the edited structure.
        File.WriteAllText(path, mstring);
        lOutData.MolPath = path;
        lOutData.SkcPath = System.IO.Path.Combine(basePath, fileName + "_sketch.skc");
        File.WriteAllBytes(lOutData.SkcPath, skcBytes);
      }
      else
      {
        File.WriteAllBytes(path, skcBytes);
        lOutData.SkcPath = path;
        lOutData.MolPath = System.IO.Path.Combine(basePath, fileName + "_molstring.mol");
        File.WriteAllText(lOutData.MolPath, mstring);
      }

      // Write the data file next to the input and print its path.
      var dataPath = System.IO.Path.Combine(basePath, fileName + "_data.txt");
      System.IO.File.WriteAllText(dataPath, lOutData.GetData());
      // The data file path is the last line printed, telling the caller where the results are.
      Console.Out.WriteLine(dataPath);

      Application.Exit();
    }


    private static void FindStructureSize(Molecule molecule, DisplayPreferences prefs, out int width, out int height)
    {
      // Any exception while measuring gives a 200 by 200 image instead of failing the run.
      try
      {
        molecule = molecule.Copy;
        var rendTest = new MoleculeRenderer();
        prefs.CopyTo(rendTest.prefs);
        // A 2000 by 2000 trial canvas with AutoScale lets the renderer choose a scale;
        // screendistance then turns the bounding box into pixels at that scale.
        rendTest.Resize(2000, 2000);
        rendTest.prefs.StructureScalingMode = StructureScalingMode.AutoScale;

        Fragment.PerceiveFragments(molecule);
        Fragment.UpdateFragmentGroup(molecule, true);

        rendTest.AddMolecule(molecule, true);
        rendTest.ScaleMolecule();
        var sbb = rendTest.GetStructureBoundingBox();
        width = (int) rendTest.screendistance(sbb.Width);
        height = (int) rendTest.screendistance(sbb.Height);

        if (width < 0 && height < 0)
        {
          // It should never come to this, but fall back to the unscaled bounding box
          width = (int)sbb.Width;
          height = (int)sbb.Height;
        }
      }
      catch
      {
        // Fall back to a default size
        width = height = 200;
      }
    }
  }
}
