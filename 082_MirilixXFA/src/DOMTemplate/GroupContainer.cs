using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.Interfaces;

namespace Mirilix.XFA.DOMTemplate
{
    /// <summary>
    /// Collects a group of exclGroup and field elements together in a specified layout. Such a group is not addressable in a given data structure.<para>
    /// Element: subform</para><para>
    /// XFA default name: subform
    /// </para><para>
    /// Subform: subform
    /// </para><para>
    /// XFA default name: subform
    /// </para>
    /// </summary>
    abstract class GroupContainer : Container
    {
        /// <summary>
        /// Passes the parent on, so locale inheritance works the same as for any container.
        /// </summary>
        public GroupContainer(Container parent) : base(parent) { }
        public GroupContainer() : base(null) { }
    }
}
