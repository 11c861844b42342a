/*
 * Hosts a DockRoot filling a resizable tool window, used as a floating container for dock tabs.
 * Each constructor numbers the window from a static counter shared by every instance and names its
 * root "UnDock" plus that number unless an identity is passed in; a tab given to the constructor
 * is added when the form loads. Activation and deactivation are passed on to the root's active
 * tabs, and closing the window empties the root except when the owner form closes or the
 * application exits. Window bounds, maximized state and the root's layout are saved to and
 * restored from XML.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Resources;

using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using System.Xml;

using Mirilix.Utilities.GUI;
using Mirilix.Framework.Dock;
using Mirilix.Redline;
using Mirilix.Utilities.Brand;

#endregion

namespace Mirilix.Redline.Dock
{
	using Redline = Mirilix.Framework.Redline;

	#region FormDockDialog
	/// <summary>
	/// Summary description for FormDockDialog.
	/// </summary>
	public class FormDockDialog : FormActivationBase, IRedlineControl
	{
		#region Private Members
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Static and never reset, so numbers are unique per process; every constructor increments
		/// it, including the one that is given an identity.
		/// </summary>
		private static int m_nIndex;
		private Redline m_refRedline;
		private int nMyIndex;
		private DockTab m_refDockTab;
		private DockRoot m_refRoot;
		#endregion

		#region Properties

		public DockRoot Root { get { return m_refRoot; } }

		#endregion

		#region Constructor & Dispose
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// FormDockDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(292, 331);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "FormDockDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Mirilix PDF Revu";
			this.Deactivate += new System.EventHandler(this.FormCancelDeactivate);
			this.Activated += new System.EventHandler(this.FormActivePlanViewActivate);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormDockDialogClosing);
			this.Load += new System.EventHandler(this.FormDockDialog_Load);
			this.ResumeLayout(false);

		}

		public FormDockDialog( DockTab pDockTab ) : base()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Pre-increment gives the first window number 1, so its root is named "UnDock1".
			nMyIndex = ++m_nIndex;

			m_refRoot = new DockRoot();
			m_refRoot.Identity = "UnDock" + nMyIndex.ToString();
			m_refRoot.Dock = System.Windows.Forms.DockStyle.Fill;
			Controls.Add( m_refRoot );

			m_refDockTab = pDockTab;

			this.Text = BrandManager.ProductNameShort;


		}

		public FormDockDialog() : base()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			nMyIndex = ++m_nIndex;

			m_refRoot = new DockRoot();
			m_refRoot.Identity = "UnDock" + nMyIndex.ToString();
			m_refRoot.Dock = System.Windows.Forms.DockStyle.Fill;
			Controls.Add( m_refRoot );

			m_refDockTab = null;

			this.Text = BrandManager.ProductNameShort;

		}

		/// <summary>
		/// The given identity replaces the generated name, yet a number is still drawn from the
		/// counter.
		/// </summary>
		public FormDockDialog( DockTab pDockTab, string pIdentity ) : base()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			nMyIndex = ++m_nIndex;

			m_refRoot = new DockRoot();
			m_refRoot.Identity = pIdentity;
			m_refRoot.Dock = System.Windows.Forms.DockStyle.Fill;
			Controls.Add( m_refRoot );

			m_refDockTab = pDockTab;

			this.Text = BrandManager.ProductNameShort;

		}

		#endregion

		/// <summary>
		/// Must run before the root needs the Redline, since the root only receives it through this
		/// call.
		/// </summary>
		public void SetRedline( Redline pRedline )
		{
			m_refRedline = pRedline;
			m_refRoot.SetRedline( m_refRedline );
		}

		#region IRedlineControl Interface

		#region User Settings
		/// <summary>
		/// X, Y, Width and Height are parsed as integers from the text of their child elements,
		/// while Maximized is optional and defaults to false. Location and size are set before
		/// maximizing so the restored normal bounds are the saved ones.
		/// </summary>
		public void LoadUserSettings( XmlNode pXmlNode )
		{
			XmlNode nWork;

			nWork = pXmlNode.SelectSingleNode( "X" );
			int x = Int32.Parse( nWork.FirstChild.Value );
			nWork = pXmlNode.SelectSingleNode( "Y" );
			int y = Int32.Parse( nWork.FirstChild.Value );
			nWork = pXmlNode.SelectSingleNode( "Width" );
			int w = Int32.Parse( nWork.FirstChild.Value );
			nWork = pXmlNode.SelectSingleNode( "Height" );
			int h = Int32.Parse( nWork.FirstChild.Value );

			nWork = pXmlNode.SelectSingleNode( "Maximized" );
			bool bMaximized = ( nWork != null &&  nWork.FirstChild.Value !=  null )
				? Boolean.Parse( nWork.FirstChild.Value )
				: false;

			Location = new System.Drawing.Point( x, y );
			Size = new Size( w, h );
			if( bMaximized )
				WindowState = System.Windows.Forms.FormWindowState.Maximized;

			nWork = pXmlNode.SelectSingleNode( "DockRoot" );
			m_refRoot.LoadUserSettings( nWork );

		}

		/// <summary>
		/// When the window is maximized or minimized, RestoreBounds is written so the saved size is
		/// the normal one; the maximized state is stored separately.
		/// </summary>
		public void SaveUserSettings( System.Xml.XmlTextWriter pXmlTextWriter )
		{
			pXmlTextWriter.WriteStartElement( "DockFloat" );
			Rectangle rBounds = ( WindowState == FormWindowState.Normal ) ? Bounds : RestoreBounds;
			pXmlTextWriter.WriteElementString( "X", rBounds.X.ToString() );
			pXmlTextWriter.WriteElementString( "Y", rBounds.Y.ToString() );
			pXmlTextWriter.WriteElementString( "Width", rBounds.Width.ToString() );
			pXmlTextWriter.WriteElementString( "Height", rBounds.Height.ToString() );
			pXmlTextWriter.WriteElementString( "Maximized", ( WindowState == FormWindowState.Maximized ).ToString() );

			m_refRoot.SaveUserSettings( pXmlTextWriter );

			pXmlTextWriter.WriteEndElement();

		}

		#endregion

		#endregion

		/// <summary>
		/// Tabs are removed only when the user or code closes this window itself; on owner closing
		/// or application exit the root keeps them.
		/// </summary>
		private void FormDockDialogClosing( object sender,
			System.Windows.Forms.FormClosingEventArgs e )
		{
			switch( e.CloseReason )
			{
				case CloseReason.FormOwnerClosing:
					break;
				case CloseReason.ApplicationExitCall:
					break;
				default:
					m_refRoot.RemoveAll();
					break;
			}
			
		}

		/// <summary>
		/// Adding the tab on Load rather than in the constructor lets the form exist first.
		/// </summary>
		private void FormDockDialog_Load( object sender, EventArgs e )
		{
			if( m_refDockTab != null )
			{
				m_refRoot.AddTabDefault( m_refDockTab, false );
			}
		}

		private void FormCancelDeactivate(object sender, System.EventArgs e)
		{
			List<DockTab> hTabs = m_refRoot.GetActiveTabs();
			foreach( DockTab hTab in hTabs )
			{
				hTab.OnUndockedFormDeactivate();
			}
		}

		private void FormActivePlanViewActivate(object sender,
			System.EventArgs e)
		{
			List<DockTab> hTabs = m_refRoot.GetActiveTabs();
			foreach( DockTab hTab in hTabs )
			{
				hTab.OnUndockedFormActivate();
			}
		}
	}
	#endregion
}
