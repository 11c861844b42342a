/*
 * Provides the toolbar for the start tab, which holds only a profiles split button aligned to the
 * right. The constructor styles the strip and removes the button in Reader mode, ProfileButton
 * returns null in that mode to match, and UpdateSizes sets the bar's height from the strip.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Mirilix.Windows;
using Mirilix.Windows.View.DocumentTab;
using Mirilix.Windows.Properties;

using Mirilix.Framework;
using static Mirilix.Framework.Redline;

using Mirilix.Utilities.GUI.Support;

using Mirilix.Studio.Client;

namespace Mirilix.Windows.View.NavBar
{
	/// <summary>
	/// A navbar specific to the start tab.
	/// </summary>
	public class StartNavBar : ANavBar
	{
		/// <summary>
		/// Required designer variable
		/// </summary>
		private System.ComponentModel.IContainer components;
		private ColorUtil.MirilixToolStrip toolStrip;
		private NorraReltripSplitButton toolStripSplitButtonProfiles;

		#region Constructors
		/// <summary>
		/// Constructor of the StartNavBar
		/// </summary>
		public StartNavBar()
		{
			InitializeComponent();

			this.toolStrip.Renderer = ColorUtil.BB_RENDERER_TOOLBAR;
			this.toolStrip.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
			this.toolStrip.BackColor = System.Drawing.Color.Transparent;

			// Revu.Application is checked for null first, so the bar can be constructed before an
			// application exists; the button then stays in the strip.
			if (Revu.Application != null && Revu.Application.Reader)
			{
				this.toolStrip.Items.Remove(this.toolStripSplitButtonProfiles);
			}
		}
		#endregion Constructors

		protected internal override void OnColorUpdate()
		{
			base.OnColorUpdate();

			// Only the overflow drop-down colour is reapplied after a colour change.
			this.toolStrip.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
		}

		internal override ToolStripSplitButton ProfileButton
		{
			get
			{
				// Unlike the constructor, this reads Revu.Application without a null check.
				if (Revu.Application.Reader)
				{
					return null;
				}
				return this.toolStripSplitButtonProfiles;
			}
		}

		private void OnProfilesButtonClick(object sender, EventArgs e)
		{
			this.DoProfileClick();
		}

		public override void UpdateSizes()
		{
			// Only the height is adjusted; the width is left to the bar's layout.
			this.Height = this.toolStrip.PreferredSize.Height;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed, otherwise false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Generated Code

		/// <summary>
		/// Required method for the designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(StartNavBar));
			this.toolStrip = new Mirilix.Utilities.GUI.Support.ColorUtil.MirilixToolStrip();
			this.toolStripSplitButtonProfiles = new Mirilix.Utilities.GUI.Support.NorraReltripSplitButton();
			this.toolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStrip
			// 
			this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSplitButtonProfiles});
			this.toolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
			resources.ApplyResources(this.toolStrip, "toolStrip");
			this.toolStrip.Name = "toolStrip";
			// 
			// toolStripSplitButtonProfiles
			// 
			this.toolStripSplitButtonProfiles.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.toolStripSplitButtonProfiles.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripSplitButtonProfiles.Image = global::Mirilix.Windows.Properties.Resources.profile;
			resources.ApplyResources(this.toolStripSplitButtonProfiles, "toolStripSplitButtonProfiles");
			this.toolStripSplitButtonProfiles.Name = "toolStripSplitButtonProfiles";
			this.toolStripSplitButtonProfiles.ButtonClick += this.OnProfilesButtonClick;
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.toolStrip);
			this.Name = "StartNavBar";
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion Generated Code
        
	}
}
