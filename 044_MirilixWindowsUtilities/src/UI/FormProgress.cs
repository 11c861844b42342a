/*
 * Shows a modal progress window that a background worker drives through IProgressCallback.
 * ProgressShow puts the worker on the thread pool with the form as its state, then shows the form
 * modally and returns once it has closed. The worker calls Begin, which waits until OnLoad signals
 * initEvent, then SetText, Increment or StepTo, each run on the UI thread through Invoke, and End
 * to close. Any close sets abortEvent, which IsAborting reports and the static helpers turn into
 * an exception. Result stays 1 when End closed the form and becomes 2 otherwise.
 */
using System;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.GUI;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using Mirilix.Core.Utilities.Properties;

namespace Mirilix.Windows.Utilities.UI
{
	/// <summary>
	/// Summary description for Status.
	/// </summary>
	public class FormProgress : System.Windows.Forms.Form, IProgressCallback
	{
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Label label;
		private System.Windows.Forms.ProgressBar progressBar;
		private System.ComponentModel.IContainer components;

		public delegate void RangeInvoker( int minimum, int maximum );
		public delegate void SetTextInvoker( string text );
		public delegate void IncrementInvoker( double val );
		public delegate void StepToInvoker( double val );

		/// <summary>
		/// Set only by DoEnd; OnClosing uses it to tell a finished run from a cancelled one.
		/// </summary>
		private bool reachedEnd = false;

		// | timer related |
		private System.Windows.Forms.Timer timerStep;
        private bool m_bEnableTimer;
	
		/// <summary>
		/// The worker is queued before ShowDialog, so it may start before the window exists; Begin
		/// waits on initEvent for that. If showing with the owner throws, the form is shown without
		/// one. The form returned is already closed; read Result.
		/// </summary>
		public static FormProgress ProgressShow( IWin32Window pOwner, WaitCallback pWCB, string pTitle )	// with ThreadPool
		{
			FormProgress fp = new FormProgress( pTitle );

			if ( pWCB != null )
			{
				ThreadPool.QueueUserWorkItem( pWCB, fp );
			}

			try
			{
				fp.ShowDialog( pOwner );
			}
			catch ( Exception )
			{
				fp.ShowDialog();
			}

			return fp;
		}

		/// <summary>
		/// As above, with the word the title shows after the percentage in the caller's language.
		/// </summary>
		public static FormProgress ProgressShow( IWin32Window pOwner, WaitCallback pWCB, string pTitle, string pMsgComplete )
		{
			FormProgress fp = new FormProgress( pTitle );
			fp.msgComplete = pMsgComplete;

			if ( pWCB != null )
			{
				ThreadPool.QueueUserWorkItem( pWCB, fp );
			}

			try
			{
				fp.ShowDialog( pOwner );
			}
			catch ( Exception )
			{
				fp.ShowDialog();
			}

			return fp;
		}

        /// <summary>
        /// For loops that poll the callback: a cancelled dialog makes this throw, which unwinds the
        /// caller. DoEvents pumps the calling thread's message queue. A null callback makes this do
        /// nothing.
        /// </summary>
        public static void Inc( IProgressCallback callback, int pIncVal )
        {
            if ( callback != null )
            {
                if ( callback.IsAborting )
                {
                    throw new Exception( Resources.ErrMsgUserCancel );
                }

                callback.Increment( pIncVal );

                Application.DoEvents();
            }
        }

        public static void SetText( IProgressCallback callback, string pText )
        {
            if ( callback != null )
            {
                if ( callback.IsAborting )
                {
                    throw new Exception( Resources.ErrMsgUserCancel );
                }
                callback.SetText( pText );

                Application.DoEvents();
            }
        }

        private string titleRoot = "";
        private string msgComplete = Resources.MsgComplete;
        /// <summary>
        /// Set once in OnLoad and waited on by Begin; abortEvent is set on closing and never reset.
        /// </summary>
        private ManualResetEvent initEvent = new ManualResetEvent( false );
        private ManualResetEvent abortEvent = new ManualResetEvent( false );
        /// <summary>
        /// Cleared on closing so that a later End does not Invoke onto a closed form.
        /// </summary>
        private bool requiresClose = true;

        public FormProgress( string pTitle )
        {
            m_bEnableTimer = true;
            EnableTextIndicator = false;
            
            InitializeComponent();

            this.Text = pTitle;
		}

        public bool EnableTimer
        {
            get { return m_bEnableTimer; }
            set { m_bEnableTimer = value; }
        }

		public bool EnableTextIndicator { get; set; }

		// plugin ui calls


        public void Begin( int minimum, int maximum )
        {
            try
            {
                // Blocks until OnLoad has run. Any exception, including an Invoke failure after
                // the form has gone, is swallowed.
                initEvent.WaitOne();
                Invoke( new RangeInvoker( DoBegin ), new object[] { minimum, maximum } );
            }
            catch ( Exception )       // be very tolerant - we do not wish to crash the program
            {
            }
        }

        public void SetText( string text )
        {
            try
            {
                Invoke( new SetTextInvoker( DoSetText ), new object[] { text } );
            }
            catch ( Exception )     // be very tolerant - we do not wish to crash the program
            {
            }
        }

        public void Increment( double val )
        {
            try
            {
                Invoke( new IncrementInvoker( DoIncrement ), new object[] { val } );
            }
            catch ( Exception )     // be very tolerant - we do not wish to crash the program
            {
            }
        }

        public void StepTo( double val )
        {
            try
            {
                Invoke( new StepToInvoker( DoStepTo ), new object[] { val } );
            }
            catch ( Exception )     // be very tolerant - we do not wish to crash the program
            {
            }
        }

        public bool IsAborting
        {
            // A zero-timeout poll, so it reports the flag without blocking.
            get { return abortEvent.WaitOne( 0, false ); }
        }

		private int m_eResult = 1;

		public int Result
		{
			get{ return m_eResult; }
			set{ m_eResult = value;}
		}

        public void End()
        {
            if ( requiresClose && Visible )
            {
                Invoke( new MethodInvoker( DoEnd ) );
            }
        }

        public void DoInvoke( ProgressCallbackHandler pHandler )
        {
            Invoke( pHandler );
        }

        // deeds

		private void DoSetText( string text ) 
		{
			label.Text = text;
			labelText = text;
		}

		private void DoIncrement( double val ) 
		{
			// The value is truncated, so Increment(2.7) advances 2.
			progressBar.Increment( (int)val );
            UpdateStatusText();
		}

        private void DoStepTo( double val )
        {
            // Values above Maximum are ignored; a value below Minimum throws from the bar and is
            // swallowed by StepTo.
            if ( val <= progressBar.Maximum )
            {
                progressBar.Value = ((int)val);
                UpdateStatusText();
            }
        }

		private void DoBegin( int minimum, int maximum ) 
		{
            reachedEnd = false;

            cancelButton.Enabled = true;
            timerStep.Enabled = m_bEnableTimer;
            ControlBox = true;

            progressBar.Minimum = minimum;
            progressBar.Maximum = maximum;
            progressBar.Value = minimum;
            // The caption at Begin becomes the fixed root that UpdateStatusText adds the
            // percentage to.
            titleRoot = this.Text;
		}

		private void DoEnd() 
		{
			reachedEnd = true;
			Close();
		}

        protected override void OnLoad( EventArgs e )
        {
            base.OnLoad( e );

            // The close box stays off until DoBegin turns it back on, so the user cannot close the
            // form before the worker has set the range.
            ControlBox = false;
            
            initEvent.Set();
        }

        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        protected override void OnClosing( System.ComponentModel.CancelEventArgs e )
        {
            if ( !reachedEnd )
            {
                m_eResult = 2;
            }

            timerStep.Enabled = false;
            requiresClose = false;
            // Every close, by End, by the Cancel button or by the close box, signals the worker
            // through IsAborting.
            AbortWork();

            base.OnClosing( e );
        }

        // ----------------------------

		private void UpdateStatusText()
		{
			// With Minimum 0, Maximum 1000 and Value 250, the caption becomes "title - 25.0% "
			// followed by msgComplete.
			Text = this.titleRoot + string.Format( " - {0:0.0}% " + msgComplete, ((double)((progressBar.Value - progressBar.Minimum)*100)/(double)(progressBar.Maximum - progressBar.Minimum)) );
		}

		private void AbortWork()
		{
			abortEvent.Set();
		}
		
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormProgress));
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.label = new System.Windows.Forms.Label();
			this.cancelButton = new System.Windows.Forms.Button();
			this.timerStep = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// progressBar
			// 
			this.progressBar.AccessibleDescription = null;
			this.progressBar.AccessibleName = null;
			resources.ApplyResources(this.progressBar, "progressBar");
			this.progressBar.BackgroundImage = null;
			this.progressBar.Font = null;
			this.progressBar.Maximum = 1000;
			this.progressBar.Name = "progressBar";
			this.progressBar.Step = 1;
			// 
			// label
			// 
			this.label.AccessibleDescription = null;
			this.label.AccessibleName = null;
			resources.ApplyResources(this.label, "label");
			this.label.Font = null;
			this.label.Name = "label";
			// 
			// cancelButton
			// 
			this.cancelButton.AccessibleDescription = null;
			this.cancelButton.AccessibleName = null;
			resources.ApplyResources(this.cancelButton, "cancelButton");
			this.cancelButton.BackgroundImage = null;
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Font = null;
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// timerStep
			// 
			this.timerStep.Interval = 500;
			this.timerStep.Tick += new System.EventHandler(this.timerStep_Tick);
			// 
			// FormProgress
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.BackgroundImage = null;
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.label);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = null;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormProgress";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The designer gives this button DialogResult.Cancel, which closes the modal form on its
		/// own and so reaches OnClosing; added handlers run as well.
		/// </summary>
		private void cancelButton_Click( object sender, EventArgs e )
		{
		}

		private void timerStep_Tick(object sender, EventArgs e)
		{
            if ( EnableTextIndicator )
            {
                DoTextIncrement();
            }
            else
            {
                // Every 500 ms tick advances the bar by 1, stopping 3 short of Maximum so the
                // timer alone never fills the bar.
                if ( progressBar.Value < ( progressBar.Maximum - 3 ) )
                {
                    DoIncrement( 1 );
                }
            }
		}

		private void DoTextIncrement()
		{
            // The dots cycle through none, one, two and three; after three are shown, the next
            // tick starts again from none.
            label.Text = labelText + " " + pointIndicator;
			if( pointIndicator.Length == 3 )
            {
				pointIndicator = string.Empty;
            }
			else
            {
				pointIndicator += ".";
            }
		}
		
		private string labelText = string.Empty;
		private string pointIndicator = string.Empty;

		public void AddCancelHandler( EventHandler pEventHandler )
		{
			cancelButton.Click += pEventHandler;
		}

		public bool AutoEllipsis
		{
			set{ label.AutoEllipsis = value; }
		}
	}
}
