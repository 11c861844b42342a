using System.Windows.Forms;
using DradeZa.Annotations;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Core.Application.ViewModels;

namespace Mirilix.Windows.Tabs.Model3D
{
    /// <summary>
    /// An enum to represent what the view is being dragged to.
    /// </summary>
    public enum ManageViewsDragTargetEnum
    {
        /// <summary>
        /// Drop target while reordering 3D views; unlike layers, views cannot be nested, so there
        /// is no Child value.
        /// </summary>
        None,
        /// <summary>
        /// A placeholder target drawn while dragging.
        /// </summary>
        Phantom,
        /// <summary>
        /// Drop places the view beside the target.
        /// </summary>
        Sibling
    }
}
