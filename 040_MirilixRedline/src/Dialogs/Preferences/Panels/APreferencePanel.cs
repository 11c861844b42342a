using System;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace Mirilix.Redline.Dialogs.Preferences.Panels
{
    using DradeZa.Forms;
    using DradeZa.Annotations;
    using Mirilix.Redline.Support.SpellCheck;
    using Mirilix.Utilities;
    using DradeZa.Actions;
    using Mirilix.Redline.Properties;

    /// <summary>
    /// This is the base class for Preference Panels
    /// </summary>
    public class APreferencePanel : UserControl, IRedlineControl
    {
        private IContainer components = null;
		/// <summary>
		/// Set by SetRedline and null until then. Overrides that use it must run after SetRedline.
		/// </summary>
		protected Redline m_oRedline;

        #region Windows Designer Code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(APreferencePanel));
            this.SuspendLayout();
            // 
            // APreferencePanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "APreferencePanel";
            this.ResumeLayout(false);

        }

        #endregion

        public APreferencePanel() : base()
        {
            InitializeComponent();
        }

        #region -- Public Virtual Properties -- 
        /// <summary>
        /// Get the 'category' of this preferance panel. You need to override this
        /// function if you are already overriding 'ToString()' function.
        /// </summary>
        /// <returns>The 'category' of this preferance panel.</returns>
        public virtual string Category
        {
            get
            {
                // Subclasses override this. ToString returns it, so it also labels the panel in
                // the category tree.
                return "Default";
            }
        }
        #endregion


        #region -- Public Virtual Functions -- 
        /// <summary>
        /// Load any settings that you wish to show in the UI. This function
        /// is called when the user opens the 'preferences' dialog.
        /// </summary>
        internal virtual void LoadSettings()
        {
        }

        /// <summary>
        /// Load any settings that you wish from the user's input to the 
        /// PreferenceKeg so that Redline can save later. This function is called 
        /// if the user clicks the 'default' button and 'OK' button of the 
        /// 'preferences' button.
        /// </summary>
        internal virtual void SaveSettings()
        {
        }

        /// <summary>
        /// Clean up settings that you wish that the user changed but didn't commit.
        /// </summary>
        internal virtual void CancelSettings()
        {
        }

        /// <summary>
        /// Validate settings that the user is inputting. This function is called when
        /// the user clicks the 'default' button and 'OK' button of the 'preferences' dialog.
        /// It you return false, the changed would be discarded and 'SaveSettings' would not
        /// be called.
        /// </summary>
        /// <returns></returns>
        internal virtual bool ValidateSettings()
        {
            // Accepts everything by default, so SaveSettings follows unless an override returns
            // false.
            return true;
        }

        /// <summary>
        /// String that is displayed by the category tree view.
        /// </summary>
        /// <returns>Category.</returns>
        public override string ToString()
        {
            // Overriding Category changes the tree label as well. Overriding ToString instead
            // leaves Category at its default.
            return Category;
        }

        /// <summary>
        /// The Redline object that is calling conrols
        /// </summary>
        /// <param name="pRedline"></param>
        public void SetRedline(Redline pRedline)
        {
            // Subclasses read this reference, for example to reach the spelling tools or show
            // error messages.
            m_oRedline = pRedline;
        }
        #endregion

        #region Default un-needed interface implementation
        /// <summary>
        /// Default does nothing
        /// </summary>
        /// <param name="pXmlNode"></param>
        public void LoadUserSettings(XmlNode pXmlNode)
        {
        }

        /// <summary>
        /// Default does nothing
        /// </summary>
        /// <param name="pXmlTextWriter"></param>
        public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
        }
        #endregion
    }
}
