/*
 * Chooses one of three styles by which view-model interface the item implements: root directory,
 * directory or file.
 */
using System.Windows;
using System.Windows.Controls;

using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Windows.View.Studio
{
    public class DocumentItemStyleSelector : StyleSelector
    {
        public Style Root { get; set; }

        public Style Directory { get; set; }

        public Style File { get; set; }
               

        public override Style SelectStyle(object item, DependencyObject container)
        {
            // Checks run in this order and the first match wins, which decides the style for an
            // item implementing more than one interface.
            if (item is IRootDirectoryViewModel)
            {
                return Root;
            }
            if (item is IDirectoryViewModel)
            {
                return Directory;
            }
            if (item is IFileViewModel)
            {
                return File;
            }

            // Items matching none of the interfaces get no selected style.
            return null;
        }
    }
}
