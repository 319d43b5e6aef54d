// Stand-in for MDL.Draw's structure editor, which no registry serves: the window shows the sketch
// as its molfile text, to be edited as text, with OK and Cancel.
using System;
using System.Drawing;
using System.Windows.Forms;
using MDL.Draw.Chemistry;
using MDL.Draw.Chemistry.IO;
using MDL.Draw.Renderer.Preferences;

namespace MDL.Draw.Renditor
{
  public delegate void EditorReturnedHandler(object sender, EditorReturnedEventArgs e);

  /// <summary>
  /// Tells whether the edit was accepted.
  /// </summary>
  public class EditorReturnedEventArgs : EventArgs
  {
    public bool Validated { get; set; }
  }

  /// <summary>
  /// Holds a sketch and opens the editor on it.
  /// </summary>
  public class Renditor : UserControl
  {
    public bool EditingEnabled { get; set; }
    public DisplayPreferences Preferences { get; set; }
    // The Base64 text of the sketch bytes.
    public string SketchString { get; set; }
    public event EditorReturnedHandler EditorReturned;

    // Shows the editor window and returns at once; the caller runs the message loop.
    public void FireEditor()
    {
      var molfile = MoleculeIO.ReadSkc(Convert.FromBase64String(SketchString)).MolfileString;
      var text = new TextBox
      {
        Multiline = true,
        AcceptsReturn = true,
        ReadOnly = !EditingEnabled,
        Dock = DockStyle.Fill,
        Font = new Font(FontFamily.GenericMonospace, 10),
        Text = molfile.Replace("\n", "\r\n")
      };
      var ok = new Button { Text = "OK", Dock = DockStyle.Bottom };
      var cancel = new Button { Text = "Cancel", Dock = DockStyle.Bottom };
      var form = new Form { Text = "Editor", Width = 640, Height = 480 };
      form.Controls.AddRange(new Control[] { text, ok, cancel });
      var validated = false;
      ok.Click += delegate
      {
        var mol = new MoleculeIO().ReadMoleculeFromString(text.Text);
        SketchString = Convert.ToBase64String(SkcWriter.GenerateSkcByteArray(mol));
        validated = true;
        form.Close();
      };
      cancel.Click += delegate { form.Close(); };
      // Cancel and closing the window both return an edit that is not validated.
      form.FormClosed += delegate { EditorReturned(this, new EditorReturnedEventArgs { Validated = validated }); };
      form.Show();
    }
  }
}
