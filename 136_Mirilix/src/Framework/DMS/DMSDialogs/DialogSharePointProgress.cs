using DradeZa.JavaScript;
using Mirilix.Framework.Dialogs;
using System;
using System.Windows.Forms;
using DradeZa.Util;
using System.Threading;

namespace Mirilix.Framework.DMS.DMSDialogs
{
    public partial class DialogSharePointProgress : DialogWait
    {
        #region Properties
        /// <summary>
        /// One dialog and one reset event are created lazily and reused by every call.
        /// </summary>
        private static DialogSharePointProgress s_Dialog;

        private static bool s_bShowingDialog;

        private static ManualResetEvent s_manResetEvent;

        private static volatile bool s_handlerInvoked;
        #endregion

        #region Public DialogSharePointProgress
        public DialogSharePointProgress()
        {
            InitializeComponent();

            m_bShowOK = false;
            m_bShowCancel = false;
        }
        #endregion

        #region RunProgress
        /// <summary>
        /// Static call to run a progress resolver in its own thread and update the label with progress in the UI thread.
        /// </summary>
        public static DialogResult RunProgress( DradeZa.Handler pHandler, bool pHideProgressDialog = false )
        {
            if( s_bShowingDialog ) {
                // If showing the dialog is already true, this means this method was called by the current dialog-run method
                // This being the case, we just invoke our function right now, since we don't need to show the dialog again
                pHandler.Invoke();
            } else {
                try {
                    // Prevent showing the dialog again
                    s_bShowingDialog = true;

                    s_handlerInvoked = false;

                    if( s_Dialog == null ) {
                        s_Dialog = new DialogSharePointProgress();
                    }

                    if( s_manResetEvent == null ) {
                        s_manResetEvent = new ManualResetEvent( false );
                    } else {
                        s_manResetEvent.Reset();
                    }

                    // When the dialog is hidden, or the call comes from a non-UI thread, the
                    // handler runs synchronously on the calling thread and no dialog is shown.
                    if( pHideProgressDialog || Redline.Core.GetInvoker().InvokeRequired ) {
                        RunHandlerSeparateThread( pHandler );

                        return DialogResult.OK;
                    } else {
                        Thread handlerThread = new Thread( pState => {
                            try {
                                RunHandlerSeparateThread( pState );
                            } catch( Exception threadEx ) {
                                DradeZa.Util.PDFUtil.Report.Err( threadEx );
                            }
                        } ) {
                            IsBackground = true
                        };
                        // Start running the function in another thread
                        handlerThread.Start( pHandler );

                        // Wait a little for the function to run, to eliminate the dialog flash if the function finishes quickly
                        s_manResetEvent.WaitOne( 1000 );

                        // The handler finished within the one-second wait, so the dialog never
                        // flashes.
                        if( s_handlerInvoked ) {
                            return DialogResult.OK;
                        }

                        return s_Dialog.ShowDialog( Redline.Core.Container.ParentWindow );
                    }
                } catch( Exception ex ) {
                    // Errors are reported rather than rethrown, and the method still returns OK.
                    // The finally block re-allows showing the dialog.
                    DradeZa.Util.PDFUtil.Report.Err( ex );
                } finally {
                    s_bShowingDialog = false;
                }
            }

            return DialogResult.OK;
        }

        /// <summary>
        /// Marks completion in order: first the flag, then the event, then closing the dialog. The
        /// flag is set before Set so the waiting thread sees it after waking.
        /// </summary>
        private static void RunHandlerSeparateThread( object pState )
        {
            DradeZa.Handler pHandler = pState as DradeZa.Handler;

            try {
                pHandler.Invoke();
            } finally {
                s_handlerInvoked = true;

                s_manResetEvent.Set();

                if( s_Dialog.Visible ) {
                    if( s_Dialog.InvokeRequired ) {
                        s_Dialog.BeginInvoke( new MethodInvoker( s_Dialog.DestroyDialog ) );
                    } else {
                        s_Dialog.DestroyDialog();
                    }
                }
            }
        }

        internal void DestroyDialog()
        {
            StopTimer();
            // Setting DialogResult on a modal form closes it.
            DialogResult = DialogResult.OK;
        }

        protected override void OnShown( EventArgs e )
        {
            base.OnShown( e );

            // Covers the handler finishing after the one-second wait but before the dialog
            // appeared; without this check the dialog would stay open.
            if( s_handlerInvoked ) {
                DestroyDialog();
            }
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
    }
}
