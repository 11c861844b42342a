/*
 * Hosts a WinForms document previewer inside a WPF batch-signing window. The previewer comes from
 * the view model: each DataContext change detaches the MouseEnter handler from the previous
 * previewer, attaches it to the new one and places it in the previewWinForms host. ZoomCommand
 * zooms around the cursor, and MouseEnter gives the previewer focus so it receives input.
 */
namespace Mirilix.Windows.Dialogs.BatchSign
{
    using Mirilix.Core.Utilities;
    using Mirilix.Core.Utilities.Eventing;
    using System;
    using System.Drawing;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Forms;
    using System.Windows.Forms.Integration;
    using Mirilix.Windows.UI.WPF.Controls;
    using Control = System.Windows.Forms.Control;

    /// <summary>
    /// Interaction logic for DialogBatchSignAndSeal.xaml
    /// </summary>
    public partial class DialogBatchSignSetupBatchPage : BBWindow
    {
        private IBatchSignDocumentPreviewControl _batchSignPreviewer;
        private DialogBatchSignAndSealViewModel _vm;

        public DialogBatchSignSetupBatchPage()
        {
            // Caps the window at the primary screen's maximized size.
            this.MaxHeight = SystemParameters.MaximizedPrimaryScreenHeight;
            this.MaxWidth = SystemParameters.MaximizedPrimaryScreenWidth;
            // The command parameter must be a bool, as it is cast and passed straight to Zoom;
            // Control.MousePosition is in screen coordinates, hence the PointToClient conversion.
            this.ZoomCommand = new RelayCommand<object>((boolValue) =>
            {
                System.Drawing.Point mousePos = this._batchSignPreviewer.PointToClient(Control.MousePosition);
                this._batchSignPreviewer.Zoom((bool)boolValue, mousePos);
            }, null);
            this.InitializeComponent();
            this.DataContextChanged += this.BatchSignSetupBatchPage_DataContextChanged;
        }

        public IBBCommand ZoomCommand { get; }

        private void BatchSignSetupBatchPage_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Unsubscribing first stops the previous previewer from still calling this window's
            // handler.
            if (this._batchSignPreviewer != null)
            {
                this._batchSignPreviewer.MouseEnter -= this.BatchSignPreviewer_MouseEnter;
            }

            this._vm = e.NewValue as DialogBatchSignAndSealViewModel;
            // If the new context is not this view model, the previous previewer stays hosted.
            if (this._vm is not null)
            {
                this._batchSignPreviewer = this._vm.Previewer;
                this._batchSignPreviewer.MouseEnter += this.BatchSignPreviewer_MouseEnter;
                // The previewer must also be a WinForms Control, or this cast throws.
                this.previewWinForms.Child = (Control)this._batchSignPreviewer;
            }
        }

        private void BatchSignPreviewer_MouseEnter(object sender, EventArgs e)
        {
            (sender as BatchSignDocumentPreviewControl)?.Focus();
        }

        private void _batchSignPreviewer_MouseLeave(object sender, EventArgs e)
        {
            if (sender is BatchSignDocumentPreviewControl previewControl)
            {
                previewControl.Enabled = false;
                previewControl.Enabled = true;
            }
        }
    }
}
