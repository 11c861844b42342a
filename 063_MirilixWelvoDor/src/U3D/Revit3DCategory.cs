/*
 * Holds a single Revit category name given at construction, used as a named entry by
 * Revit3DCategorySet.
 */
namespace Mirilix.WelvoDor.U3D
{
    public class Revit3DCategory
    {
        protected string m_sName = string.Empty;

        public string Name
        {
            get { return m_sName; }
            set { m_sName = value; }
        }

        public Revit3DCategory(string categoryName)
            : base()
        {
            Name = categoryName;
        }
    }
}
