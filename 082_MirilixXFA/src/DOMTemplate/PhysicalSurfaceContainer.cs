namespace Mirilix.XFA.DOMTemplate
{
    /// <summary> <para>
    /// Defines characteristics of physical presentation such as location and margins.
    /// </para>
    /// <para>
    ///    Element: pageArea
    /// </para>
    /// <para>
    /// XFA default name: pageArea
    /// </para>
    /// <para>
    /// Subform: area
    /// </para>
    /// <para>
    /// XFA default name: area
    /// </para>
    /// </summary>
    abstract class PhysicalSurfaceContainer : Container
    {
        /// <summary>
        /// Passes the parent on, so locale inheritance works the same as for any container.
        /// </summary>
        public PhysicalSurfaceContainer(Container parent) : base(parent) { }
        public PhysicalSurfaceContainer() : base(null) { }
    }
}
