/*
 * Code-behind for the hyperlink-creation window. Besides loading the XAML, it supplies the view
 * model with the default hyperlink annotation's data as a template.
 */
using Mirilix.Core.Localization;
using DradeZa.Annotations;
using Mirilix.Windows.UI.WPF.Controls;
using System.Windows;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    /// <summary>
    /// Interaction logic for DialogCreateHyperlinks.xaml
    /// </summary>
    public partial class DialogCreateHyperlinks : ViewModelWindow
    {
        public DialogCreateHyperlinks()
        {
            InitializeComponent();

            AnnotationHyperlink tempLink = Revu.Application.DefaultsManager.GetDefaultAnnotation("AddLink") as AnnotationHyperlink;
            // The result is null when no "AddLink" default exists or when it is not an
            // AnnotationHyperlink. It is stored statically, so every view model instance shares
            // it.
            DialogCreateHyperlinksViewModel.TempLink = tempLink?.GetData(false, false);
        }
    }
}
