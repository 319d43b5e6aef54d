/*
 * Editable editor control that shows the given molecule with the shared display preferences,
 * passed in as Base64 skc text that Program decodes after editing.
 */
using System;

using MDL.Draw.Chemistry;
using MDL.Draw.Chemistry.IO;

using MDL.Draw.Renderer;
using MDL.Draw.Renditor;
using MDL.Draw.Renderer.Preferences;

namespace AlveNex
{
  /// <summary>
  /// This Renditor interacts with our editor.
  /// </summary>
  class StructureEditor : Renditor
  {
    public StructureEditor(Molecule mol)
    {
      EditingEnabled = true;
      Preferences = Constants.GetPreferences();
      SketchString = Convert.ToBase64String(SkcWriter.GenerateSkcByteArray(mol));
    }
  }
}
