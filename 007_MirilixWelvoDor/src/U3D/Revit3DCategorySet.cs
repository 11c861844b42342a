/*
 * Keeps categories in a dictionary keyed by name, so each name maps to a single Revit3DCategory.
 * AddCategory checks whether the name exists before inserting it, and GetCategory returns null
 * rather than throwing when a name is absent.
 */
using System.Collections.Generic;

namespace Mirilix.WelvoDor.U3D
{
    public class Revit3DCategorySet
    {
        /// <summary>
        /// Keys use the default ordinal string comparer, so "Walls" and "walls" are separate
        /// entries.
        /// </summary>
        protected Dictionary<string, Revit3DCategory> m_oCategories;
        public Dictionary<string, Revit3DCategory> Categories => m_oCategories;

        public Revit3DCategorySet()
        {
            m_oCategories = new Dictionary<string, Revit3DCategory>();
        }

        public void AddCategory(string categoryName)
        {
            // A repeated name is ignored, so the first object stays and Dictionary.Add never sees
            // a duplicate key.
            if (CategoryExists(categoryName))
                return;

            Revit3DCategory category = new Revit3DCategory(categoryName);
            m_oCategories.Add(categoryName, category);
            return;
        }

        public Revit3DCategory GetCategory(string categoryName)
        {
            if (CategoryExists(categoryName))
                return m_oCategories[categoryName];

            return null;
        }

        public bool CategoryExists(string categoryName)
        {
            return m_oCategories.ContainsKey(categoryName);
        }
    }
}
