/*
 * Describes one exported Navisworks object: its meshes, transformation matrix, world bounding box,
 * opacity and color. It also has a display name whose setter removes every character outside the
 * 7-bit ASCII range.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using Mirilix.Core.NORTEVEX;

namespace NavisworksRibbon.U3D
{
  public class Navisworks3DObject
  {
    public bool HasGeometry;
    public List<Mesh> Meshes = new List<Mesh>();
    protected string m_sDisplayName;
    public BBMatrix44 TransformationMatrix = new BBMatrix44();
    public BBBoundingBox WorldBoundingBox = new BBBoundingBox(BBVector3.MaxValue, BBVector3.MinValue);
    public float Opacity = 1.0f; // Transparency
    public Color ActiveColor = Color.Black;

    public Navisworks3DObject()
    {
      
    }

    public string DisplayName
    {
      get { return m_sDisplayName; }
      set { m_sDisplayName = EscapeXMLEntities(value); }
    }


    protected string EscapeXMLEntities(string inputString)
    {
      // Null and empty names are returned unchanged.
      if (string.IsNullOrEmpty(inputString))
      {
        return inputString;
      }
      // Removes each character above U+007F, so "Wänd" becomes "Wnd". ASCII characters, including
      // XML markup characters, are kept as they are.
      inputString = Regex.Replace(inputString, @"[^\u0000-\u007F]", string.Empty);
      return inputString;
    }
  }
}
