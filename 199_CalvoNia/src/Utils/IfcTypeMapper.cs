using System;
using System.Collections.Generic;
using System.IO;

namespace CalvoNia.Utils
{
    /// <summary>
    /// Maps Revit categories to IFC entity types, read from an IFC export layers file
    /// (exportlayers-ifc-IAI.txt). Each line is "category TAB subcategory TAB IFC class [TAB IFC type]";
    /// lines starting with # are comments. Only whole-category lines (empty subcategory) are kept,
    /// keyed by the category name without whitespace ("StructuralColumns" -> "IfcColumn").
    /// A missing file gives an empty map.
    /// </summary>
    public class IfcTypeMapper : Dictionary<string, string>
    {
        public IfcTypeMapper(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return;
            }

            foreach (string line in File.ReadAllLines(fileName))
            {
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
                {
                    continue;
                }

                string[] columns = line.Split('\t');
                if (columns.Length < 3 || columns[1].Trim().Length > 0 || columns[2].Trim().Length == 0)
                {
                    continue;
                }

                string category = string.Concat(columns[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
                this[category] = columns[2].Trim();
            }
        }
    }
}
