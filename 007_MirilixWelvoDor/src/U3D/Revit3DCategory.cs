/*
 * Holds a category name, which starts as an empty string and is then replaced by whatever the
 * constructor receives, including null.
 */
using System;

namespace Mirilix.WelvoDor.U3D
{
    public class Revit3DCategory
    {
        public string Name { get => m_sName; set => m_sName = value; }

        protected String m_sName = String.Empty;

        public Revit3DCategory(string categoryName)
        {
            Name = categoryName;
        }
    }
}
