using Mirilix.Core.Utilities;

namespace DradeZa
{
    /// <summary>
    /// Tab set handed to the framework by RegisterDockTabs; it adds no tabs of its own.
    /// </summary>
    public class DockTabs : Mirilix.Framework.Dock.ADockTabs
    {
        public DockTabs() : base()
        {
        }//end ctor


    }//end class
}//end namespace
