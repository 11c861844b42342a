/*
 * Modal SharePoint check-in dialog that collects a comment and whether the document stays checked
 * out, built on the framework Dialog, whose inherited OK and Cancel buttons and own controls take
 * their layout from resources.
 */
using Mirilix.Framework.Dialogs;
using Mirilix.Utilities;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DradeZa.DocumentManagementSystems
{
    public class DialogSharePointCheckInComments : Dialog
    {
        #region Instance Variables
        private IContainer components;
        private CheckBox checkBoxKeepCheckout;
        private TextBox textBoxComments;
        private GroupBox groupBoxCheckinComments;
        #endregion Instance Variables

        #region Constructor

        public DialogSharePointCheckInComments()
        {
            this.InitializeComponent();
        }


        #endregion Constructor

        #region Event/Delegate Methods

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (LocalizationUtil.IsInternational)
            {

                // In localized builds, an OK caption wider than the button widens it and moves it
                // left so that a 6-pixel gap to Cancel remains.
                var prefWidth = buttonOK.PreferredSize.Width;

                if (prefWidth > buttonOK.Width)
                {
                    buttonOK.Width = prefWidth;
                    buttonOK.Left = buttonCancel.Left - (buttonOK.Width + 6);
                }

            }
        }
        #endregion Event/Delegate Methods

        #region Properties
        public bool KeepCheckedOut
        {
            get
            {
                return this.checkBoxKeepCheckout.Checked;
            }
            set
            {
                this.checkBoxKeepCheckout.Checked = value;
            }
        }

        public void ForceCheckout()
        {
            // Ticks and locks the keep-checked-out box so the user cannot clear it; KeepCheckedOut
            // then reads true.
            this.checkBoxKeepCheckout.Checked = true;
            this.checkBoxKeepCheckout.Enabled = false;
        }

        public string CheckinComments
        {
            get
            {
                return this.textBoxComments.Text;
            }
        }
        #endregion Properties

        #region Class Methods
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Text, sizes and positions come from the resource file, and the group box is sent behind
        /// the OK and Cancel buttons in the z-order.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogSharePointCheckInComments));
            this.checkBoxKeepCheckout = new System.Windows.Forms.CheckBox();
            this.textBoxComments = new System.Windows.Forms.TextBox();
            this.groupBoxCheckinComments = new System.Windows.Forms.GroupBox();
            this.groupBoxCheckinComments.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // checkBoxKeepCheckout
            // 
            resources.ApplyResources(this.checkBoxKeepCheckout, "checkBoxKeepCheckout");
            this.checkBoxKeepCheckout.Name = "checkBoxKeepCheckout";
            this.checkBoxKeepCheckout.UseVisualStyleBackColor = true;
            // 
            // textBoxComments
            // 
            resources.ApplyResources(this.textBoxComments, "textBoxComments");
            this.textBoxComments.Name = "textBoxComments";
            // 
            // groupBoxCheckinComments
            // 
            resources.ApplyResources(this.groupBoxCheckinComments, "groupBoxCheckinComments");
            this.groupBoxCheckinComments.Controls.Add(this.textBoxComments);
            this.groupBoxCheckinComments.Controls.Add(this.checkBoxKeepCheckout);
            this.groupBoxCheckinComments.Name = "groupBoxCheckinComments";
            this.groupBoxCheckinComments.TabStop = false;
            // 
            // DialogSharePointCheckInComments
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxCheckinComments);
            this.Name = "DialogSharePointCheckInComments";
            this.Controls.SetChildIndex(this.groupBoxCheckinComments, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.groupBoxCheckinComments.ResumeLayout(false);
            this.groupBoxCheckinComments.PerformLayout();
            this.ResumeLayout(false);
            
        }
        #endregion Class Methods
    }
}
