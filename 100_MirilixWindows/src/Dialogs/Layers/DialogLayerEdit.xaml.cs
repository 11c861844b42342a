/*
 * Code-behind for a BBWindow dialog whose constructor only calls InitializeComponent. All layout
 * comes from the markup, and no fields, commands or event handlers are defined here.
 */
using System.Windows;
using System.Windows.Controls;
using DradeZa.OptionalContent;
using Mirilix.Core.Localization;
using Mirilix.Windows.Dialogs.Layers;
using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.Layers
{
    /// <summary>
    /// Interaction logic for DialogLayerEdit.xaml
    /// </summary>
    public partial class DialogLayerEdit : BBWindow
    {
        public DialogLayerEdit()
        {
            InitializeComponent();
        }
    }
}
