using System;

namespace DradeZa.Tools.ParsePDF.PanelValues
{
  /// <summary>
  /// PDF object value kinds
  /// </summary>
  internal enum ValueTypeEnu
  {
    Name = 0,
    String = 1,
    Number = 2,
    Bool = 3,
    Array = 4,
    Dictionary = 5,
    Stream = 6,
    Pointer = 7
  }
}
