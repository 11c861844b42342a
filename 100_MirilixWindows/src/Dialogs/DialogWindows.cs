using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Interop;
using DradeZa;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs
{
    /// <summary>
    /// A dialog window in the program's dialog style whose content is its view model (its data context), shown
    /// through the view model's data template.
    /// </summary>
    public class ViewModelWindow : BBWindow
    {
        public ViewModelWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gives the window the dialog style and its view model (the data context) as content; a window of this
        /// kind has no markup of its own, so this is all its code-behind's call loads.
        /// </summary>
        protected void InitializeComponent()
        {
            Style = System.Windows.Application.Current?.TryFindResource("DialogWindow") as Style;
            SetBinding(ContentProperty, new Binding());
        }
    }

    /// <summary>
    /// The licence agreement dialog's view model; the dialog service shows it in <see cref="DialogEULA"/>.
    /// </summary>
    public class DialogEULAViewModel : WindowViewModel
    {
    }

    /// <summary>
    /// The window of <see cref="DialogEULAViewModel"/>: a dialog window showing its view model.
    /// </summary>
    public class DialogEULA : ViewModelWindow
    {
    }

    /// <summary>
    /// The share-file dialog's view model; the dialog service shows it in <see cref="DialogShareFile"/>.
    /// </summary>
    public class DialogShareFileViewModel : WindowViewModel
    {
    }

    /// <summary>
    /// The window of <see cref="DialogShareFileViewModel"/>: a dialog window showing its view model.
    /// </summary>
    public class DialogShareFile : ViewModelWindow
    {
    }

    /// <summary>
    /// The favourites editor's view model; the dialog service shows it in <see cref="DialogEditFavorites"/>.
    /// </summary>
    public class DialogEditFavoritesViewModel : WindowViewModel
    {
    }

    /// <summary>
    /// The view model of a document's properties dialog: the document and the tab the dialog opens on.
    /// </summary>
    public class DialogDocumentPropertiesViewModel : WindowViewModel
    {
        /// <summary>
        /// The tabs of the dialog.
        /// </summary>
        public enum DialogDocumentPropertiesTab
        {
            General,
            Settings,
            Security,
            Fonts,
            Custom,
            Metadata
        }

        public DialogDocumentPropertiesViewModel(Document pDocument, DialogDocumentPropertiesTab pTab)
        {
            Document = pDocument;
            SelectedTab = pTab;
        }

        /// <summary>
        /// The document whose properties are shown.
        /// </summary>
        public Document Document { get; }

        /// <summary>
        /// The tab shown.
        /// </summary>
        public DialogDocumentPropertiesTab SelectedTab { get; set; }
    }

    /// <summary>
    /// The e-mail template editor: a dialog window showing its view model (the template list it is given as
    /// data context). The prompts it raises are owned by it, so it serves as their WinForms owner too.
    /// </summary>
    public class DialogEmailTemplate : ViewModelWindow, System.Windows.Forms.IWin32Window
    {
        /// <summary>
        /// The window's handle, for the WinForms prompts it owns.
        /// </summary>
        public IntPtr Handle => new WindowInteropHelper(this).Handle;
    }

    /// <summary>
    /// The window of <see cref="DialogDocumentPropertiesViewModel"/>: a dialog window showing its view model.
    /// </summary>
    public class DialogDocumentProperties : ViewModelWindow
    {
    }

    /// <summary>
    /// The window of <see cref="DialogEditDMSViewModel"/>: a dialog window showing its view model.
    /// </summary>
    public class DialogEditDMS : ViewModelWindow
    {
    }
}
