/*
 * Holds one run's output paths and image size, and renders them as newline-joined key=value lines
 * that Program writes to the data file.
 */
using System.Collections.Generic;

namespace AlveNex
{
  class OutputData
  {
    public string PngPath { get; set; }
    public string SkcPath { get; set; }
    public string MolPath { get; set; }
    public int Width { get; set; }
    public int Height { get; set; }

    // Returns the data as "key=value" lines
    public string GetData()
    {
      var lines = new List<string>();
      lines.Add("PngPath=" + PngPath);
      lines.Add("SkcPath=" + SkcPath);
      lines.Add("MolPath=" + MolPath);
      lines.Add("Width=" + Width.ToString());
      lines.Add("Height=" + Height.ToString());
      // A path left unset gives an empty value, for example "MolPath=".
      return string.Join("\n", lines.ToArray());
    }
  }
}
