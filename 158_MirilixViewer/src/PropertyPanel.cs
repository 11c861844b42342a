/*
 * Base user control for property panels that hooks the core's color-update event when a core
 * exists and unhooks it on dispose; subclasses react by overriding OnColorUpdate.
 */
using System.Windows.Forms;
using System.Media;

using DradeZa;
using Mirilix.Windows;
using Mirilix.Framework;
using Mirilix.Windows.UI;

namespace Mirilix.Viewer
{
	using Redline = Mirilix.Framework.Redline;

	public class PropertyPanel : UserControl
	{
		#region Component Designer generated code

		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
		}

		#endregion

		public PropertyPanel()
		{
			InitializeComponent();
			// Without a core instance no handler is attached, and Dispose skips the unhook the
			// same way.
			if( Redline.Core != null )
			{
				Redline.Core.OnColorUpdate += OnColorUpdate;
			}
		}

		public virtual void RefreshDisplay() { ; }

		public virtual void OnColorUpdate() {}

		protected override void Dispose( bool disposing )
		{
			if( disposing && Redline.Core != null )
			{
				Redline.Core.OnColorUpdate -= OnColorUpdate;
			}
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
	}
}
