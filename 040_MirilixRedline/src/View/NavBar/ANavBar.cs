/*
 * Base toolbar control that the package toolbar builds on. It keeps the Redline instance passed to
 * SetRedline and subscribes to its color-update event. It also supplies shared profile handling:
 * RefreshProfileDropDown rebuilds the profile split button's menu from the option manager's
 * profiles, and DoProfileClick opens the profile management dialog. Subclasses provide the button
 * by overriding ProfileButton. The base returns null, so the base drop-down refresh does nothing,
 * and RefreshDisplay, UpdateSizes and the settings methods are empty hooks. SetRedline must run
 * before the profile methods, because they read m_oRedline.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

using Mirilix.Utilities.Xml.Support;
using Mirilix.Redline.Dialogs.Profiles;
using Mirilix.Redline.Support.Preferences;
using Mirilix.Redline.Support;
using Mirilix.Redline.Properties;

using Mirilix.Utilities.GUI;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Redline.View;
using Mirilix.Redline.Interfaces;
using Mirilix.Redline.View.PropertyPanel.Previous;

namespace Mirilix.Redline.View.NavBar
{
    public partial class ANavBar : UserControl, IRedlineControl
    {
        /// <summary>
        /// Null until SetRedline assigns it.
        /// </summary>
        protected Redline m_oRedline;

        #region Window GUI
        public ANavBar()
        {
            InitializeComponent();
        }
        protected void DoProfileClick()
        {
            // A false return cancels the click without showing anything, so the dialog opens only
            // once Redline has switched back to its default interaction mode.
            if (!m_oRedline.SetDefaultInteractionModeAndClearInputFlags())
            {
                return;
            }
            DialogManageProfiles ManageProfiles;
            // The using block disposes the modal dialog after ShowDialog returns, and Redline is
            // passed as its owner window.
            using (ManageProfiles = new DialogManageProfiles(m_oRedline))
            {
                ManageProfiles.ShowDialog(m_oRedline);
            }
        }
        internal virtual void RefreshDisplay() { }
        public virtual void UpdateSizes() { }
        #endregion
        #region General Functions
        /// <summary>
        /// Null means this toolbar has no profile button. RefreshProfileDropDown and OnColorUpdate
        /// both read this override.
        /// </summary>
        internal virtual ToolStripSplitButton ProfileButton { get { return null; } }
        /// <summary>Fills the ToolStripMenuItems</summary>
        internal void RefreshProfileDropDown()
        {
            ToolStripSplitButton ProfileButton = this.ProfileButton;
            if (ProfileButton == null) { return; }
            // Clearing first makes repeated calls rebuild the menu rather than append to it. With
            // two profiles the result is: profile 1, profile 2, separator, Add.
            ProfileButton.DropDown.Items.Clear();

            List<ProfileItem> oProfiles = m_oRedline.UserManager.OptionManager.ProfileCollection.Profiles;
            ProfileItem oActiveProfile = m_oRedline.UserManager.OptionManager.ProfileCollection.ActiveProfile;
            ToolStripMenuItem menuItem;
            foreach (ProfileItem oProfile in oProfiles)
            {
                menuItem = new ToolStripMenuItem(oProfile.DisplayName);
                menuItem.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
                // The Tag keeps the ProfileItem this entry stands for, and every entry's click
                // goes to the same document-manager handler.
                menuItem.Tag = oProfile;
                menuItem.Click += new EventHandler(m_oRedline.DockContainer.DocumentManager.profileMenuItem_Click);
                // Only the profile that compares equal to ActiveProfile gets the check mark.
                if (oProfile == oActiveProfile)
                {
                    menuItem.Checked = true;
                }
                ProfileButton.DropDownItems.Add(menuItem);
            }
            ProfileButton.DropDownItems.Add(new ToolStripSeparator());
            ToolStripMenuItem addMenu = new ToolStripMenuItem(Resources.AddMenu, Resources.add);
            addMenu.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
            addMenu.Click += new EventHandler(m_oRedline.DockContainer.DocumentManager.btnAddProfile_Click);
            ProfileButton.DropDownItems.Add(addMenu);
        }
        #endregion
        #region Functions
        public virtual void SetRedline(Redline pRedline)
        {
            m_oRedline = pRedline;
            // Each call adds one more subscription, so calling SetRedline twice makes
            // OnColorUpdate run twice per color change.
            m_oRedline.OnColorUpdate += new Redline.RedlineHandler(OnColorUpdate);
        }
        /// <summary>Handles OnColorUpdate component</summary>
        protected internal virtual void OnColorUpdate()
        {
            ColorUtil.UpdateSplitButton(ProfileButton);
        }
        public virtual void LoadUserSettings(XmlNode pXmlNode)
        {
            return;
        }
        public virtual void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
            return;
        }
        #endregion
    }
}
