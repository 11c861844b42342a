/*
 * Keeps Revit3DCategory objects in a dictionary keyed by category name, with the default
 * case-sensitive string comparison. AddCategory skips names already present, and GetCategory
 * returns null for unknown names.
 */
namespace Mirilix.WelvoDor.U3D
{
    using System.Collections.Generic;

    public class Revit3DCategorySet
    {
        protected Dictionary<string, Revit3DCategory> m_oCategories = null;
        /// <summary>
        /// Returns the dictionary itself, so callers can add or remove entries without going
        /// through AddCategory.
        /// </summary>
        public Dictionary<string, Revit3DCategory> Categories
        {
            get { return m_oCategories; }
        }

        public Revit3DCategorySet()
        {
            m_oCategories = new Dictionary<string, Revit3DCategory>();
        }

        public void AddCategory(string categoryName)
        {
            // Adding a name twice keeps the first object; a null name throws ArgumentNullException
            // from ContainsKey.
            if (CategoryExists(categoryName))
                return;

            Revit3DCategory rvtCategory = new Revit3DCategory(categoryName);

            m_oCategories.Add(categoryName, rvtCategory);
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
