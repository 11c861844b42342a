/*
 * Base navigation bar control that follows the application color scheme and gives subclasses hooks
 * for refreshing, resizing and a profile button. It subscribes to the core's color update event in
 * the constructor and unsubscribes in Dispose, each only when the core exists.
 */
using Mirilix.Framework;
using DradeZa;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.Tools;
using Mirilix.Redline.Dialogs.Profiles;
using System.ComponentModel;
using System.Windows.Forms;

namespace Mirilix.Windows.View.NavBar
{
	using Redline = Mirilix.Framework.Redline;
	public class ANavBar : UserControl
	{
		private IContainer components;

		public ANavBar()
		{
			InitializeComponent();
			this.BackColor = ColorUtil.BB_COLOR_TABLE.FrameBackground;
			if (Redline.Core != null)
			{
				Redline.Core.OnColorUpdate += OnColorUpdate;
			}
		}

		/// <summary>
		/// The profile manager dialog opens only if switching to the default interaction succeeds.
		/// </summary>
		protected void DoProfileClick()
		{
			if (Redline.Core.InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				using (DialogManageProfiles dialog = new DialogManageProfiles())
				{
					dialog.ShowDialog(Redline.Core.ParentWindow);
				}
			}
		}

		internal virtual void RefreshDisplay()
		{
		}

		public virtual void UpdateSizes()
		{
		}

		/// <summary>
		/// Null unless a subclass overrides it, in which case the profile button update and the
		/// color update skip the button.
		/// </summary>
		internal virtual ToolStripSplitButton ProfileButton
		{
			get
			{
				return null;
			}
		}

		internal void UpdateProfileButton()
		{
			ToolStripSplitButton profileButton = ProfileButton;
			if (profileButton != null)
			{
				ToolbarManager.UpdateProfileButton(profileButton);
			}
		}

		/// <summary>
		/// Restyles the profile button when there is one, then reapplies the frame background
		/// color.
		/// </summary>
		protected internal virtual void OnColorUpdate()
		{
			if (ProfileButton != null)
			{
				ColorUtil.UpdateSplitButton(ProfileButton);
			}
			this.BackColor = ColorUtil.BB_COLOR_TABLE.FrameBackground;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && Redline.Core != null)
			{
				Redline.Core.OnColorUpdate -= OnColorUpdate;
			}
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
			base.AutoScaleMode = AutoScaleMode.Font;
		}
	}
}
